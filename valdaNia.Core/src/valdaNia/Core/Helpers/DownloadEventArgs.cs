/*
 * Event data for one download, holding the remote address, the target path, the byte counts, the
 * cancel and timeout flags and the time of the event, all set once in the constructor because the
 * setters are private.
 */
using System;

namespace valdaNia.Core.Helpers
{
    public class DownloadEventArgs : DownloadProgressEventArgs
    {
        /// <summary>
        /// The byte counts go to the base and are also stored in this class's own DownloadedBytes
        /// and DownloadSize, which hide the base properties; a reference typed as
        /// DownloadProgressEventArgs reads the base copies, and those have public setters.
        /// </summary>
        public DownloadEventArgs(System.Uri remoteUri, string targetPath, long downloadSize, long downloadedBytes, bool isCanceled, bool isTimedout, System.DateTime eventTime)
            : base(downloadedBytes, downloadSize)
        {
            RemoteUri = remoteUri;
            TargetPath = targetPath;
            IsCanceled = isCanceled;
            DownloadSize = downloadSize;
            DownloadedBytes = downloadedBytes;
            IsTimedout = isTimedout;
            EventTime = eventTime;
        }
		public Uri RemoteUri { get { return _remoteUri; } private set { _remoteUri = value; } }
		public bool IsCanceled { get { return _isCanceled; } private set { _isCanceled = value; } }
		public bool IsTimedout { get { return _isTimedout; } private set { _isTimedout = value; } }
		public string TargetPath { get { return _targetPath; } private set { _targetPath = value; } }
		public long DownloadedBytes { get { return _downloadedBytes; } private set { _downloadedBytes = value; } }
		public long DownloadSize { get { return _downloadSize; } private set { _downloadSize = value; } }
		public DateTime EventTime { get { return _eventTime; } private set { _eventTime = value; } }

		private System.Uri _remoteUri;
		private bool _isCanceled;
		private bool _isTimedout;
		private string _targetPath;
		private long _downloadedBytes;
		private long _downloadSize;
		private System.DateTime _eventTime;
	}
}

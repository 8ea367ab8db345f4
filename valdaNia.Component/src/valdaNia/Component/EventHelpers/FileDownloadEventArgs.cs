/*
 * Carries download progress to handlers: the total size, the bytes received so far and a status.
 * Handlers can only read these values, while the component sets them through the internal setters,
 * so an instance can be updated after it is built.
 */
using System;

namespace valdaNia.Component.EventHelpers
{
    public sealed class FileDownloadEventArgs : EventArgs
    {
		private long downloadSize;

		private long downloadedBytes;

		private DownloadStatus status;

		/// <summary>
		/// Each argument goes through its matching setter, so building an instance and updating it
		/// later store values the same way.
		/// </summary>
		internal FileDownloadEventArgs(long downloadSize, long downloadedBytes, DownloadStatus status)
        {
			SetDownloadSize(downloadSize);
			SetDownloadedBytes(downloadedBytes);
			SetStatus(status);
        }

        public long DownloadSize
        {
            get
            {
				return downloadSize;
            }
        }

        internal void SetDownloadSize(long value)
        {
			downloadSize = value;
        }

        public long DownloadedBytes
        {
            get
            {
				return downloadedBytes;
            }
        }

        internal void SetDownloadedBytes(long value)
        {
			downloadedBytes = value;
        }

        public DownloadStatus Status
        {
            get
            {
				return status;
            }
        }

        internal void SetStatus(DownloadStatus obj)
        {
			status = obj;
        }
		
    }
}

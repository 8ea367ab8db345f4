/*
 * Event data holding the bytes downloaded so far and the expected total size, both writable after
 * construction and used by DownloadManager's DownloadProgress event.
 */
using System;

namespace valdaNia.Core.Helpers
{
	public class DownloadProgressEventArgs : EventArgs
	{
		public DownloadProgressEventArgs(long downloadedBytes, long downloadSize)
		{
			DownloadSize = downloadSize;
			DownloadedBytes = downloadedBytes;
		}

		public long DownloadedBytes { get { return _downloadedBytes; } set { _downloadedBytes = value; } }
		public long DownloadSize { get { return _downloadSize; } set { _downloadSize = value; } }

		private long _downloadedBytes;
		private long _downloadSize;
	}
}

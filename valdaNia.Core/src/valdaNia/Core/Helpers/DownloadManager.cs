/*
 * Serves COM download requests by taking a free Downloader from a pool and running
 * URLDownloadToFile for it on a BackgroundWorker, optionally blocking the caller until it finishes
 * or times out. A shared count of active downloads decides when StartingDownloads fires (a worker
 * starts while none is active) and when FinishedDownloads fires (the count drops back to zero).
 * Both events go through the InvokeHelper of MacroManager. Downloaders report byte totals back
 * through ReportStart and ReportProgress, and each Downloader is removed and disposed once its
 * download ends.
 */
namespace valdaNia.Core.Helpers
{
	using valdaNia.Core.ComInterop.Interfaces;
	using valdaNia.Core.Logic;
	using valdaNia.Core.WinApi.Declarations;
	using System;
	using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
	using System.Threading;

	public class DownloadManager : IDownloadManager
    {
		/// <summary>
		/// Held by ReportProgress, so that updating the totals and raising DownloadProgress happen
		/// as one unit per call.
		/// </summary>
		private object _syncObj = new object();

		public event DownloadProgressEventHandler DownloadProgress;
		public event FinishedDownloadsEventHandler FinishedDownloads;
		public event StartingDownloadsEventHandler StartingDownloads;

		public List<Downloader> Downloaders { get { return _downloaders; } }
		public int DownloadingCount { get { return _downloadingCount; } }
		public long TotalDownloadSize { get { return _totalDownloadSize; } }
		public long TotalDownloadedBytes { get { return _totalDownloadedBytes; } }
		public bool ShouldAbortAll { get { return _shouldAbortAll; } }
		public object PostData { get { return _postData; } set { _postData = value; } }

		private List<Downloader> _downloaders = new List<Downloader>();
		/// <summary>
		/// Incremented in DoWork only after the status callback is registered, and decremented in
		/// RunWorkerCompleted after a normal completion.
		/// </summary>
		private int _downloadingCount = 0;
		private long _totalDownloadedBytes = 0;
		private long _totalDownloadSize = 0;
		/// <summary>
		/// Value to indicate that aborting all downloaders is called;
		/// </summary>
		private bool _shouldAbortAll = false;
		private object _postData = null;

		public DownloadManager()
        {
        }

        /// <summary>
        /// Always returns 0, because hResult is never changed; failures are reported through the
        /// log and, unless errors are ignored, through the player's DeferredException.
        /// </summary>
        public int Download(System.Runtime.InteropServices.ComTypes.IMoniker pmk,
            System.Runtime.InteropServices.ComTypes.IBindCtx pbc,
            uint dwBindVerb,
            int grfBINDF,
            IntPtr pBindInfo,
            string pszHeaders,
            string pszRedir,
            uint uiCP)
        {
			int hResult = 0;
			string urlString;
			// The moniker's display name is used as the URL for everything that follows.
			pmk.GetDisplayName(pbc, null, out urlString);

			// Takes the first Downloader with IsFree set; a null result means every pooled
			// downloader is busy.
			var currentCallback = _downloaders.Find(x => x.IsFree);
			if (currentCallback == null)
			{
				string temp = string.Format(StringResources.ConnectionToURLFailed, StringResources.AllBuffersInUse, string.Format(
					StringResources.WhenDownloadingURL, urlString));
				Logger.WriteLog(temp);
				if (!MacroManager.Instance.Player.IgnoreErrors)
				{
					MacroManager.Instance.Player.DeferredException = new PlayerException(temp);
				}
			}
			else
			{
				// A downloader flagged ShouldCancel is taken out of the pool and disposed without
				// downloading, and the URL is shown in the status text.
				if (currentCallback.ShouldCancel)
				{
					Logger.WriteLog(StringResources.WhenDownloadingURL, urlString);

					MacroManager.Instance.StatusText = string.Format(StringResources.WhenDownloadingURL, urlString);

					RemoveDownloader(currentCallback);
				}
				else
				{
					// new Uri throws on a malformed string, and nothing here catches that, so it
					// leaves Download.
					Uri url = new Uri(urlString);

					Logger.WriteLog(StringResources.StartingURLViaUrlMon, url);

					BackgroundWorker worker = new BackgroundWorker();
					try
					{
						worker.WorkerSupportsCancellation = true;
						worker.DoWork += delegate (object sender, DoWorkEventArgs e)
						{
							// The first worker that runs while no download is active resets the
							// totals and raises StartingDownloads through InvokeHelper.
							if (_downloadingCount == 0)
							{
								MacroManager.Instance.InvokeHelper.Invoke(delegate ()
								{
									OnStartingDownloads();
								});
							}

							var asyncData = e.Argument as DownloadHandle;

							// Removes any cached copy of the URL so that the file is fetched
							// again; the ANSI copy of the string is freed straight after.
							IntPtr moniker = Marshal.StringToHGlobalAnsi(asyncData.Downloader.RemoteUri.OriginalString);
							WinInetDll.DeleteUrlCacheEntry(moniker);
							Marshal.FreeHGlobal(moniker);

							System.Runtime.InteropServices.ComTypes.IBindCtx ipBindCtx = asyncData.Bind;
							// CreateBindCtx replaces the value taken from asyncData.Bind, so the
							// callback is registered on a new bind context and not on the pbc
							// given to Download.
							Ole32Dll.CreateBindCtx(0, out ipBindCtx);
							IBindStatusCallback previousCallback;
							IntPtr hr = UrlMonDll.RegisterBindStatusCallback(ipBindCtx, asyncData.Downloader, out previousCallback, 0);

							// E_FAIL while a previous callback exists means the context already
							// holds one under "_BSCB_Holder_"; it is revoked and registration is
							// tried exactly once more.
							if (hr == (IntPtr)unchecked((int)0x80004005)) //E_FAIL
							{
								if (previousCallback != null)
								{
									// try to revoke it
									ipBindCtx.RevokeObjectParam("_BSCB_Holder_");
									hr = UrlMonDll.RegisterBindStatusCallback(ipBindCtx, asyncData.Downloader, out previousCallback, 0);
								}
							}

							// Throwing here ends DoWork before the count is incremented, and
							// RunWorkerCompleted then takes the e.Error path.
							if ((hr) != IntPtr.Zero)
							{
								throw new InvalidOperationException(StringResources.FailedToRegisterStatusCallback);
							}

							asyncData.Downloader.PreviousCallback = previousCallback;
							asyncData.Downloader.IsFree = false;
							Interlocked.Increment(ref _downloadingCount);

							string absoluteUrl = asyncData.Downloader.RemoteUri.AbsoluteUri;
							string path = asyncData.Downloader.TempPath;

							// Progress from URLDownloadToFile goes to the Downloader through this
							// COM pointer to its IBindStatusCallback.
							IntPtr pstrmCallBack = Marshal.GetComInterfaceForObject(asyncData.Downloader, typeof(IBindStatusCallback));
							Exception exception = null;
							try
							{
								// Blocks the worker thread for the whole transfer; an exception is
								// kept in the result and does not fail the worker.
								UrlMonDll.URLDownloadToFile(null, absoluteUrl, path, 0, pstrmCallBack);
							}
							catch (Exception ex)
							{
								exception = ex;
							}

							e.Result = new ProgressInfo(exception, asyncData.Downloader);
							if (e.Cancel)
							{
								asyncData.Downloader.IsCanceled = true;
							}
						};
						worker.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
						{
							// The error path logs and removes the downloader, then returns without
							// decrementing the count or raising FinishedDownloads.
							if (e.Error != null)
							{
								Logger.WriteLog(e.Error.ToString());
								RemoveDownloader(currentCallback);
								return;
							}

							ProgressInfo result = e.Result as ProgressInfo;

							if (result.Exception != null)
							{
								result.Exception.ToString();
							}
							// Each Downloader serves one download: it is told the download is
							// complete, then removed from the pool and disposed.
							result.Callback.OnDownloadComplete();

							RemoveDownloader(result.Callback);

							Interlocked.Decrement(ref _downloadingCount);

							// The download that brings the count to zero triggers
							// HandleFinishDownloads.
							if (_downloadingCount == 0)
							{
								MacroManager.Instance.InvokeHelper.Invoke(new Action(() => HandleFinishDownloads()));
							}
						};

						// Marking the downloader busy before the worker starts keeps the next
						// Download call's Find from picking it again.
						currentCallback.RemoteUri = url;
						currentCallback.IsFree = false;
						worker.RunWorkerAsync(new DownloadHandle(pbc, currentCallback));

						// When ShouldWait is set, the caller blocks until the worker is idle or
						// until TimeoutDownload is reached; on timeout the downloader is marked
						// canceled and the worker is asked to cancel, and IsTimedout records
						// whether the wait ran out.
						if (currentCallback.ShouldWait)
						{
							var isCompleted = MacroManager.Instance.WaitHelper.WaitUntil(() => !worker.IsBusy,
								MacroManager.Instance.Player.TimeoutDownload, true, true, false);
							if (!isCompleted && worker.IsBusy)
							{
								currentCallback.IsCanceled = true;
								worker.CancelAsync();
							}

							currentCallback.IsTimedout = !isCompleted;
						}
					}
					finally
					{
						if (worker != null) worker.Dispose();
					}
				}
			}

			return hResult;
		}

		public void RemoveDownloader(Downloader callback)
		{
			if (callback != null)
			{
				_downloaders.Remove(callback);
				callback.Dispose();
				callback = null;
			}
		}

		/// <summary>
		/// Clears UseDownloadManager on the player only while no macro is playing or paused, then
		/// raises FinishedDownloads.
		/// </summary>
		private void HandleFinishDownloads()
        {
            if (!MacroManager.Instance.IsPlayingOrPaused())
                MacroManager.Instance.Player.UseDownloadManager = false;

            FinishedDownloads?.Invoke(this, EventArgs.Empty);
        }

		private void OnStartingDownloads()
		{
			// Totals are cleared at the start of each batch, so progress covers only the downloads
			// that overlap in time.
			_totalDownloadedBytes = _totalDownloadSize = 0;

			if (StartingDownloads != null)
				StartingDownloads(this, EventArgs.Empty);
		}

		/// <summary>
		/// The flag stays set until Reset is called; only downloaders that are in the pool now are
		/// marked canceled.
		/// </summary>
		public void AbortAll()
		{
			_shouldAbortAll = true;
			foreach (Downloader downloader in _downloaders)
			{
				downloader.IsCanceled = true;
			}
		}

        /// <summary>
        /// Removes all downloaders that are free.
        /// </summary>
        public bool RemoveIdle()
        {
            //check if there is any free downloaders
            if (_downloaders.Count == _downloadingCount)
            {
                return false;
            }

            // The loop runs backwards so that removing an item doesn't shift the indices that are
            // still to be visited. True is returned even if no downloader turns out to be free.
            for (var i = _downloaders.Count - 1; i >= 0; i--)
            {
                var downloader = _downloaders[i];
                if (downloader.IsFree)
                {
                    RemoveDownloader(downloader);
                }
            }

            return true;
        }

		/// <summary>
		/// Clears the abort flag and the totals but leaves the pool and the active count untouched.
		/// </summary>
		public void Reset()
		{
			_shouldAbortAll = false;
			_totalDownloadedBytes = 0;
			_totalDownloadSize = 0;
		}

		/// <summary>
		/// Each start adds its size to the total, e.g. starts of 1000 and 500 bytes give
		/// TotalDownloadSize 1500.
		/// </summary>
		public void ReportStart(Uri remoteUri, string targetPath, long downloadSize)
		{
			Interlocked.Add(ref _totalDownloadSize, downloadSize);

			if (DownloadProgress != null)
			{
				DownloadProgress(this, new DownloadProgressEventArgs(TotalDownloadedBytes, TotalDownloadSize));
			}
		}

		/// <summary>
		/// The size replaces the total while the bytes are added, so downloadedBytes must be an
		/// increment: (100, 2000) then (50, 2000) leaves 150 of 2000. Handlers run inside the lock.
		/// </summary>
		public void ReportProgress(long downloadedBytes, long downloadSize)
		{
			lock (_syncObj)
			{
				Interlocked.Exchange(ref _totalDownloadSize, downloadSize);
				Interlocked.Add(ref _totalDownloadedBytes, downloadedBytes);

				if (DownloadProgress != null)
				{
					DownloadProgress(this, new DownloadProgressEventArgs(TotalDownloadedBytes, TotalDownloadSize));
				}
			}
		}

		/// <summary>
		/// Passed as the worker argument, pairing the caller's bind context with the downloader to
		/// use.
		/// </summary>
		private class DownloadHandle
		{
			private System.Runtime.InteropServices.ComTypes.IBindCtx _bind;
			private Downloader _downloader;

			public DownloadHandle(System.Runtime.InteropServices.ComTypes.IBindCtx bind, Downloader downloader)
			{
				Bind = bind;
				Downloader = downloader;
			}

			public System.Runtime.InteropServices.ComTypes.IBindCtx Bind { get { return _bind; } set { _bind = value; } }
			public Downloader Downloader { get { return _downloader; } set { _downloader = value; } }
		}

		/// <summary>
		/// Result of DoWork: the exception URLDownloadToFile threw, or null, plus the downloader
		/// that ran.
		/// </summary>
		private class ProgressInfo
		{
			private Exception _exception;
			private Downloader _callback;

			public ProgressInfo(Exception exception, Downloader callback)
			{
				Exception = exception;
				Callback = callback;
			}

			public Exception Exception { get { return _exception; } set { _exception = value; } }
			public Downloader Callback { get { return _callback; } set { _callback = value; } }
		}
	}
}

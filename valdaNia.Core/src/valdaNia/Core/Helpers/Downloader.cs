/*
 * Receives URL moniker binding callbacks for one download and turns them into a file at a chosen
 * target path. OnStartBinding keeps the binding, and OnResponse takes a file name from the
 * Content-Disposition header. OnProgress records the cache file, sends the start report and
 * forwards byte deltas to the shared DownloadManager. OnStopBinding moves the temporary file, or
 * copies the cache file, to TargetPath when the transfer completed. Cancel, reached from
 * OnProgress, a failed TargetPath lookup or Dispose, aborts the binding and settles the temporary
 * file, while OnDownloadComplete separately raises DownloadFinished with the totals.
 */
using valdaNia.Core.ComInterop;
using valdaNia.Core.ComInterop.Enums;
using valdaNia.Core.ComInterop.Interfaces;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace valdaNia.Core.Helpers
{
	public class Downloader : IBindStatusCallback, IDisposable, IHttpNegotiate
	{
		public Downloader(string targetFolder, string targetFileName, DownloadManager manager)
		{
			TargetFolder = targetFolder;
			TargetFileName = targetFileName;
			IsFree = true;
			m_DownloadManager = manager;
		}

		#region Private Fields

		/// <summary>
		/// Static, so every Downloader shares this lock and Cancel calls on different downloads run
		/// one at a time.
		/// </summary>
		private static object m_sObject = new object();
		/// <summary>
		/// Per-instance lock, so overlapping OnStopBinding calls on one downloader run one at a
		/// time.
		/// </summary>
		private object m_ObjectStopBinding = new object();
		private object m_IntegrityCheck = new object();
		private DownloadManager m_DownloadManager;

		#endregion

		#region Public Events

		public event DownloadCompleteEventHandler DownloadFinished;
		public event DownloadCompleteEventHandler DownloadStarted;

		#endregion

		#region Public Properties

		public Exception ThrownException { get; set; }
		/// <summary>
		/// When set, OnStartBinding sends it an OnStopBinding call before this object records the
		/// new binding.
		/// </summary>
		public IBindStatusCallback PreviousCallback { get; set; }
		public bool IsFree { get; set; } = true;
		public string CacheFileName { get; set; }
		public Uri RemoteUri { get; set; }

		/// <summary>
		/// Prefers the name stored from the response headers; if that is null or empty, it caches
		/// the last path segment of RemoteUri, e.g. /files/a.zip gives a.zip.
		/// </summary>
		private string GetFileName()
		{
			if (string.IsNullOrEmpty(m_FileName))
			{
				m_FileName = Path.GetFileName(RemoteUri.LocalPath);
			}
			return m_FileName;
		}

		private void SetFileName(string fileName)
		{
			m_FileName = fileName;
		}

		/// <summary>
		/// Built once: a random name in the target folder, or in the downloads folder when no
		/// folder is given or it equals the resource string. The empty file is created at once to
		/// reserve the name, and a system temp file is used if that throws, so the first read of
		/// this property creates a file.
		/// </summary>
		public string TempPath
		{
			get
			{
				if (m_TempPath == null)
				{
					string text = TargetFolder;

					if (string.IsNullOrEmpty(text) || text == ResFetch.GetResString(105010))
					{
						text = MacroManager.Instance.Directories.FolderDownloads;
					}
					else
					{
						text = Environment.ExpandEnvironmentVariables(text);
					}

					m_TempPath = Path.Combine(text, Path.GetRandomFileName());
					try
					{
						using (File.Create(m_TempPath))
						{
						}
					}
					catch (Exception)
					{
						m_TempPath = Path.GetTempFileName();
					}
				}
				return m_TempPath;
			}
		}

		/// <summary>
		/// Computed once from the folder, the requested name and the base name and extension of
		/// GetFileName, then cached. A header file name therefore only counts if OnResponse runs
		/// before the first read, and a failure from GetSaveAsFileName is kept in ThrownException
		/// and cancels the download.
		/// </summary>
		public string TargetPath
		{
			get
			{
				if (string.IsNullOrEmpty(m_TargetPath))
				{
					string text = Path.GetExtension(GetFileName());
					string FileName = Path.ChangeExtension(GetFileName(), null);
					Exception ex = null;
					m_TargetPath = StringUtils.GetSaveAsFileName(TargetFolder, TargetFileName, MacroManager.Instance.Directories.FolderDownloads, FileName, text, out ex);
					if (ex != null)
					{
						ThrownException = ex;
						Cancel();
					}
				}
				return m_TargetPath;
			}
			set
			{
				m_TargetPath = value;
			}
		}

		public string TargetFolder
		{
			private get;
			set;
		}

		public string TargetFileName
		{
			private get;
			set;
		}

		public bool IsComplete { get; set; }

		public bool IsCanceled { get; set; }

		public bool ShouldCancel { get; set; }

		public bool ShouldWait { get; set; }
		public long DownloadedBytes { get; private set; }
		public long DownloadSize { get; private set; }
		public bool IsTimedout { get; set; }
		public DateTime StartTime { get; private set; } = default(DateTime);
		public DateTime EndTime { get; private set; } = default(DateTime);

		#endregion

		#region Helper Functions

		/// <summary>
		/// For "Content-Disposition: attachment; filename=\"a.pdf\"" the line splits at ':', the
		/// value at ';' and the part at '=', giving a.pdf after dequoting and GetLeafName. Only a
		/// plain filename parameter matches, the last match wins, and the result is empty when none
		/// is found.
		/// </summary>
		private string GetFileNameFromHeaders(string szResponseHeaders)
		{
			string[] array = new string[3]
			{"\r\n", "\n", "\r"};
			string[] array2;
			string result = string.Empty;

			if (!string.IsNullOrEmpty(szResponseHeaders))
			{
				string[] array3 = szResponseHeaders.Split(array, StringSplitOptions.RemoveEmptyEntries);
				foreach (string str in array3)
				{
					array2 = new string[2];
					array2 = str.Split(new char[1] { ':' });

					if (array2[0].Equals("Content-Disposition", StringComparison.OrdinalIgnoreCase))
					{
						string[] array4 = array2[1].Split(new char[1] { ';' });
						foreach (string str2 in array4)
						{
							string[] array5 = str2.Split(new char[1] { '=' });
							if (array5[0].Trim().Equals("filename", StringComparison.OrdinalIgnoreCase))
							{
								result = GetLeafName(StringUtils.DequoteString(array5[1].Trim()));
							}
						}
					}
				}
			}
			return result;
		}

		private static string GetLeafName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}
			// Drops any directory or drive part, so "..\\dir/a.txt" gives "a.txt"; a leaf made
			// only of dots and spaces, such as "..", yields an empty string.
			int index = name.LastIndexOfAny(new char[3] { '\\', '/', ':' });
			string leaf = index >= 0 ? name.Substring(index + 1) : name;
			if (leaf.Trim().Trim('.').Length == 0)
			{
				return string.Empty;
			}
			return leaf;
		}

		/// <summary>
		/// Stamps StartTime in UTC, reports the expected size to the manager, then raises
		/// DownloadStarted with zero bytes received.
		/// </summary>
		private void ReportDownloadStarted(long size)
		{
			StartTime = DateTime.UtcNow;
			m_DownloadManager.ReportStart(RemoteUri, TargetPath, size);
			DownloadCompleteEventHandler progressEvent = DownloadStarted;
			progressEvent?.Invoke(this, new DownloadEventArgs(RemoteUri, TargetPath, size, 0L, IsCanceled, false, StartTime));
		}

		/// <summary>
		/// Aborts and releases the binding once, nulling it so later calls skip this step. It then
		/// settles the temporary file: moved to TargetPath when RemoteUri is known, deleted
		/// otherwise. Failures are only logged, and IsCanceled is set in every case.
		/// </summary>
		private void Cancel()
		{
			lock (m_sObject)
			{
				if (m_binding != null)
				{
					m_binding.Abort();
					Marshal.ReleaseComObject(m_binding);
					m_binding = null;
				}
				try
				{
					if (!m_Renamed && File.Exists(TempPath))
					{
						// Set before the move, so a failed move is not retried by a later Cancel.
						m_Renamed = true;
						if (RemoteUri != null)
						{
							File.Move(TempPath, TargetPath);
						}
						else
						{
							File.Delete(TempPath);
						}
					}
				}
				catch (Exception)
				{
					Logger.WriteLog("Failed to rename {0} to {1}.", TempPath, TargetPath);
				}
				IsCanceled = true;
			}
		}

		#endregion

		/// <summary>
		/// Reports TargetPath if the file reached it, otherwise the temporary path, along with
		/// size, bytes, cancel and timeout flags.
		/// </summary>
		public void OnDownloadComplete()
		{
			EndTime = DateTime.UtcNow;
			string text = File.Exists(TargetPath) ? TargetPath : TempPath;
			Logger.WriteLog("Bytes downloaded {0} from {1} to {2}.", DownloadedBytes.ToString(), RemoteUri, text);
			this.DownloadFinished?.Invoke(this, new DownloadEventArgs(RemoteUri, text, DownloadSize, DownloadedBytes, IsCanceled, IsTimedout, EndTime));
		}

		#region IBindStatusCallback implementation

		/// <summary>
		/// Resets the counters and marks the downloader busy; the binding is kept so Cancel can
		/// abort it.
		/// </summary>
		public IntPtr OnStartBinding(uint dwReserved, IBinding pib)
		{
			if (PreviousCallback != null)
			{
				PreviousCallback.OnStopBinding(new IntPtr(200), null);
			}
			DownloadedBytes = 0L;
			IsComplete = false;
			IsFree = false;
			m_binding = pib;
			return IntPtr.Zero;
		}

		/// <summary>
		/// Reports no priority: pnPriority is zero and a negative, failing HRESULT is returned.
		/// </summary>
		public IntPtr GetPriority(out int pnPriority)
		{
			pnPriority = 0;
			return new IntPtr(-2147467263L);
		}

		public IntPtr OnLowResource(uint reserved)
		{
			return new IntPtr(-2147467263L);
		}

		/// <summary>
		/// A status text carrying the cache file name is stored, and the begin-data status fixes
		/// DownloadSize and triggers the start report.
		/// </summary>
		public IntPtr OnProgress(uint ulProgress, uint ulProgressMax, BindStatus ulStatusCode, string szStatusText)
		{
			if (ulStatusCode == BindStatus.BINDSTATUS_CACHEFILENAMEAVAILABLE)
			{
				CacheFileName = szStatusText;
			}
			if (ulStatusCode == BindStatus.BINDSTATUS_BEGINDOWNLOADDATA)
			{
				DownloadSize = ulProgressMax;
				ReportDownloadStarted(ulProgressMax);
			}
			if (ulProgress > 0)
			{
				if (ulProgressMax != DownloadSize)
				{
					DownloadSize = ulProgressMax;
				}
				// Sends only the increase since the last callback, e.g. 10240 after 4096 reports
				// 6144 bytes.
				m_DownloadManager.ReportProgress(ulProgress - DownloadedBytes, DownloadSize);
			}
			DownloadedBytes = ulProgress;
			// A manager-wide abort or a local cancel aborts the binding and returns a negative
			// HRESULT so the transfer stops.
			if (m_DownloadManager.ShouldAbortAll || IsCanceled)
			{
				Cancel();
				return new IntPtr(-2147467260L);
			}
			return IntPtr.Zero;
		}

		public IntPtr OnStopBinding(IntPtr hresult, string szError)
		{
			lock (m_ObjectStopBinding)
			{
				// Complete needs no cancel, a non-negative HRESULT and a byte count equal to the
				// expected size, so a reported size of 5000 with 4096 bytes received leaves the
				// files untouched.
				IsComplete = (!IsCanceled && (int)hresult.ToInt64() >= 0 && DownloadedBytes == DownloadSize);
				if (IsComplete)
				{
					if (System.IO.File.Exists(TempPath))
					{
						try
						{
							// An existing target is moved aside to a .valdania_backup file,
							// replacing any older backup, rather than being overwritten.
							if (System.IO.File.Exists(TargetPath))
							{
								string text = Path.ChangeExtension(TargetPath, ".valdania_backup");
								if (System.IO.File.Exists(text))
								{
									System.IO.File.Delete(text);
								}
								System.IO.File.Move(TargetPath, text);
							}
							System.IO.File.Move(TempPath, TargetPath);
						}
						catch (Exception)
						{
							Logger.WriteLog("Failed to rename {0} to {1}.", TempPath, TargetPath);
						}
					}
					else if (System.IO.File.Exists(CacheFileName))
					{
						// An existing target is kept; the cache copy is only made when nothing is
						// there yet.
						if (!System.IO.File.Exists(TargetPath))
						{
							try
							{
								System.IO.File.Copy(CacheFileName, TargetPath);
							}
							catch (Exception)
							{
								Logger.WriteLog("Failed to rename {0} to {1}.", CacheFileName, TargetPath);
							}
						}
						// The URL is marshalled as an ANSI string for DeleteUrlCacheEntry and
						// freed right after, dropping the cached copy once it has been copied out.
						IntPtr intPtr = Marshal.StringToHGlobalAnsi(RemoteUri.OriginalString);
						WinInetDll.DeleteUrlCacheEntry(intPtr);
						Marshal.FreeHGlobal(intPtr);
					}
				}
			}
			return IntPtr.Zero;
		}

		public IntPtr GetBindInfo(out BINDF grfBINDF, ref IntPtr pbindinfo)
		{
			// Asks for the newest version rather than a cached one; pbindinfo is left as given.
			grfBINDF = BINDF.BINDF_GETNEWESTVERSION;
			return IntPtr.Zero;
		}

		public IntPtr OnDataAvailable(BSCF grfBSCF, uint dwSize, ref FORMATETC pformatetc, ref STGMEDIUM pstgmed)
		{
			return new IntPtr(-2147467263L);
		}

		public IntPtr OnObjectAvailable(ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] object punk)
		{
			return new IntPtr(-2147467263L);
		}
		#endregion IBindStatusCallback implementation

		#region IDisposable implementation

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Cancel runs only on the first call, so a finished download is not touched again.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!m_disposed)
			{
				Cancel();
				m_disposed = true;
			}
		}

		#endregion

		#region State

		private bool m_disposed;
		private string m_FileName;
		private string m_TargetPath;
		private string m_TempPath;
		private IBinding m_binding;
		private bool m_Renamed;

		#endregion State

		public int BeginningTransaction(string szURL, string szHeaders, uint dwReserved, out string pszAdditionalHeaders)
		{
			pszAdditionalHeaders = null;
			return 0;
		}

		/// <summary>
		/// Stores the header file name even when empty, which makes GetFileName fall back to the
		/// URL path.
		/// </summary>
		public int OnResponse(uint dwResponseCode, string szResponseHeaders, string szRequestHeaders, out string pszAdditionalRequestHeaders)
		{
			pszAdditionalRequestHeaders = null;
			string fw = GetFileNameFromHeaders(szResponseHeaders);
			SetFileName(fw);
			return 0;
		}
	}
}

using System;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.IEObserver
{
	/// <summary>
	/// IE9DownloadWatcher is a BaseIEDialogWatcher implementation watching download dialog events
	/// in Internet Explorer 9
	/// </summary>
	public class IE9DownloadWatcher : BaseIEDialogWatcher
	{
		public IE9DownloadWatcher(MacroManager macroManager) : base(macroManager)
		{
		}

		
		private IntPtr _downloadDetectedHandler;
		private IntPtr _beforeDownloadHandler;
		private EventHandler<DialogShownEventArgs> _downloadStarted;
		private EventHandler<DialogShownEventArgs> _beforeDownloadDialog;

		/// <summary>
		/// Occurs when download has started
		/// </summary>
		public event EventHandler<DialogShownEventArgs> DownloadStarted
		{
			add { _downloadStarted += value; }
			remove { _downloadStarted -= value; }
		}

		/// <summary>
		/// Occurs when before download dialog if compatibility view is on
		/// </summary>
		public event EventHandler<DialogShownEventArgs> BeforeDownloadDialog
		{
			add { _beforeDownloadDialog += value; }
			remove { _beforeDownloadDialog -= value; }
		}

		// In fact Download Watcher does not use base's DialogShown event

		/// <summary>
		/// Makes browser watcher monitor slef dialogs based on the specified handler and percents of completion.
		/// </summary>
		public new void StartWatching()
		{
			// The handles found in the previous session are cleared so that both searches run
			// again.
			_downloadDetectedHandler = IntPtr.Zero;
			_beforeDownloadHandler = IntPtr.Zero;
			// StartWatching hides the base method rather than overriding it, so a call through a
			// BaseIEDialogWatcher reference skips these resets.
			base.StartWatching();
		}

		/// <summary>
		/// Finds the notification bar.
		/// </summary>
		/// <returns></returns>
		public IntPtr FindNotificationBar()
		{
			// Get HWND for the Notification bar
			IntPtr hIEBar = User32Dll.FindWindowEx(MacroManager.WebBrowserHwnd, IntPtr.Zero, "Notification Bar", null);
// Validate HWND
			if (User32Dll.IsWindow(hIEBar))
			{
				// Get HWND for the visible bar
				if (User32Dll.IsWindowVisible(hIEBar))
				{
					
                    // A visible bar counts as a download only when a file name can be read from
                    // it.
                    NotificationBarWrapper notificationBar = new NotificationBarWrapper(new WindowWrapper(hIEBar));
                    var ie9FileName = notificationBar.GetIE9DownloadFileName();
                    if (ie9FileName == string.Empty)
                    {
                        return IntPtr.Zero;
                    }
            		return hIEBar;
				}
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Finds the before download dialog.
		/// </summary>
		/// <returns></returns>
		public IntPtr FindBeforeDownloadDialog()
		{
			var hWnd = IntPtr.Zero;

			// Check for the before download dialog window
			hWnd = User32Dll.FindWindowEx(IntPtr.Zero, hWnd, "#32770", IEResourceHelper.BeforeDownloadDialogTitle);
			if (hWnd == IntPtr.Zero)
			{
				return hWnd;
			}
			uint retUnsafePid = 0;
			User32Dll.GetWindowThreadProcessId(MacroManager.WebBrowserHwnd, out retUnsafePid);
			uint retFileDlgPid = 0;
			User32Dll.GetWindowThreadProcessId(hWnd, out retFileDlgPid);
// Validate before download dialog box
			if (User32Dll.IsWindow(hWnd) && retFileDlgPid == retUnsafePid)
			{
				return hWnd;
			}

			return IntPtr.Zero;
		}
 
		private void OnDownloadStarted(IntPtr hwnd)
		{
			if (_downloadStarted != null)
			{
				_downloadStarted(this, new DialogShownEventArgs(hwnd));
			}
		}

		private void OnBeforeDownloadDialog(IntPtr hwnd)
		{
			if (_beforeDownloadDialog != null)
			{
				_beforeDownloadDialog(this, new DialogShownEventArgs(hwnd));
			}
		}

		/// <summary>
		/// Handles internal Tick event. 
		/// </summary>
		protected override void HandleTick()
		{
			// Ticks arrive on a timer thread, so the whole handler is re-run on the UI thread
			// before the bar's window is read.
			if (MacroManager.InvokeHelper.InvokeRequired)
			{
				MacroManager.InvokeHelper.Invoke(new Action(HandleTick));
				return;
			}
			// Allow retries depending on timeout
			if (++_detectionAttempts >= GetInternalTimout())
			{
				// Disable detection if max tries or timeout have been reached
				_detectionTimer.Enabled = false;
			}
			if (_downloadDetectedHandler == IntPtr.Zero)
			{
				_downloadDetectedHandler = FindNotificationBar();
				if (_downloadDetectedHandler != IntPtr.Zero)
				{
					// Finding the download bar ends detection; the before-download search below
					// still runs on this same tick.
					_detectionTimer.Enabled = false;
					OnDownloadStarted(_downloadDetectedHandler);
				}
			}

			// The before-download dialog is searched for only with a 64-bit frame. It does not
			// stop the timer, and it fires at most once per session.
			if (IEUtils.Is64BitIEFrame())
			{
				if (_beforeDownloadHandler == IntPtr.Zero)
				{
					_beforeDownloadHandler = FindBeforeDownloadDialog();
					if (_beforeDownloadHandler != IntPtr.Zero)
					{
						OnBeforeDownloadDialog(_beforeDownloadHandler);
					}
				}
			}
		}

		protected override string GetWindowText()
		{
			// The base dialog search is unused because HandleTick is fully overridden.
			return null;
		}
	}
}

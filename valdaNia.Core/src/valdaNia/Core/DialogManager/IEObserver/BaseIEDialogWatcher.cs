using System;
using System.Timers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.IEObserver
{
	/// <summary>
	/// Base IE dialog wachter class
	/// </summary>
	public abstract class BaseIEDialogWatcher
	{
		private EventHandler<DialogShownEventArgs> _dialogShown;

		/// <summary>
		/// Internal timer
		/// </summary>
		protected Timer _detectionTimer = new Timer();

		/// <summary>
		/// Internal attempts counter
		/// </summary>
		protected int _detectionAttempts;

		/// <summary>
		/// Denotes if window which displays the dialog box belongs to the same process
		/// that runs the macro (iexplore.exe). If not specified then watcher assumes same
		/// process is true
		/// </summary>
		protected bool IsSameProcess = true;

		private MacroManager _macroManager;

		/// <summary>
		/// Occurs when dialog was shown
		/// </summary>
		public event EventHandler<DialogShownEventArgs> DialogShown
		{
			add { _dialogShown += value; }
			remove { _dialogShown -= value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseIEDialogWatcher"/> class.
		/// </summary>
		/// <param name="macroManager">The macro manager.</param>
		protected BaseIEDialogWatcher(MacroManager macroManager)
		{
			MacroManager = macroManager;
			// The timer ticks every 100 ms; GetInternalTimout converts the page timeout into that
			// many ticks.
			_detectionTimer.Interval = 100;
			_detectionTimer.Elapsed += OnTick;
		}

		/// <summary>
		/// Gets the macro manager owning this browser watcher.
		/// </summary>
		public MacroManager MacroManager
		{
			get { return _macroManager; }
			set { _macroManager = value; }
		}

		internal int GetInternalTimout()
		{
			// Example: a TimeoutPage of 5000 gives 50 attempts, which is 5 s at 100 ms per tick.
			return MacroManager.Player.TimeoutPage/100;
		}

		/// <summary>
		/// Makes browser watcher monitor slef dialogs based on the specified handler and percents of completion.
		/// </summary>
		public void StartWatching()
		{
			// Resetting here gives each watch session the full timeout again.
			_detectionAttempts = 0;
			_detectionTimer.Enabled = true;
		}

		/// <summary>
		/// Makes browse watcher stop monitoring dialogs.
		/// </summary>
		public void StopWatching()
		{
			if (_detectionTimer.Enabled)
			{
				_detectionTimer.Enabled = false;
			}
		}

		private void OnTick(object source, ElapsedEventArgs e)
		{
			// Elapsed is raised on a thread-pool thread, so HandleTick does not run on the UI
			// thread unless an override marshals it.
			HandleTick();
		}

		/// <summary>
		/// Raises the <see cref="E:DialogShown"/> event. If no listeners are registered, the method is noop.
		/// </summary>
		/// <param name="hwnd">The HWND.</param>
		protected void OnDialogShown(IntPtr hwnd)
		{
			if (_dialogShown != null)
			{
				_dialogShown(this, new DialogShownEventArgs(hwnd));
			}
		}

		/// <summary>
		/// Handles internal Tick event
		/// </summary>
		protected virtual void HandleTick()
		{
			// The timer is disabled once the limit is reached, but this last tick still searches
			// for the dialog.
			if (++_detectionAttempts >= GetInternalTimout())
			{
				_detectionTimer.Enabled = false;
			}

			IntPtr hWnd = IntPtr.Zero;
			string windowText = GetWindowText();

			// Check for dialog window with specific text
			hWnd = User32Dll.FindWindowEx(IntPtr.Zero, hWnd, "#32770", windowText);
			// Verify for 0 - not foud
			if (hWnd == IntPtr.Zero)
			{
				return;
			}
			bool verifyDialogWindow;
			uint retUnsafePid;
			User32Dll.GetWindowThreadProcessId(MacroManager.WebBrowserHwnd, out retUnsafePid);
			uint retFileDlgPid;
			User32Dll.GetWindowThreadProcessId(hWnd, out retFileDlgPid);
			// When IsSameProcess is set, a dialog whose title matches but belongs to another
			// process is ignored.
			if (IsSameProcess)
			{
				verifyDialogWindow = retFileDlgPid == retUnsafePid;
			}
			else
			{
				verifyDialogWindow = true;
			}

			if (User32Dll.IsWindow(hWnd) && verifyDialogWindow)
			{
				// The timer stops before the event is raised, so only one DialogShown fires per
				// StartWatching.
				_detectionTimer.Enabled = false;
				OnDialogShown(hWnd);

			}
		}

		/// <summary>
		/// Gets the window text of the dialog to detect
		/// </summary>
		/// <returns></returns>
		protected abstract string GetWindowText();

		/// <summary>
		/// DialogShown event arguments. Provides window handle of the dialog shown
		/// </summary>
		public class DialogShownEventArgs : EventArgs
		{
			private IntPtr _dialogHwnd;

			/// <summary>
			/// Initializes a new instance of the <see cref="DialogShownEventArgs"/> class.
			/// </summary>
			/// <param name="hwnd">The HWND.</param>
			public DialogShownEventArgs(IntPtr hwnd)
			{
				DialogHwnd = hwnd;
			}

			/// <summary>
			/// Gets the dialog window handle
			/// </summary>
			/// <value>The dialog HWND.</value>
			public IntPtr DialogHwnd
			{
				get { return _dialogHwnd; }
				private set { _dialogHwnd = value; }
			}
		}
	}
}

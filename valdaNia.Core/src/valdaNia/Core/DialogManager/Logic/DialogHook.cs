using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.IEObserver;
using valdaNia.Core.ComInterop.Interfaces.Internal;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.Logic
{
	/// <summary>
	/// Provides thread safe dialog boxes hook control
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class DialogHook
	{
		/// <summary>
		/// sync object
		/// </summary>
		private readonly System.Object _syncLock = new object();

		/// <summary>
		/// sync object for the list of handled dialogs
		/// </summary>
		private static readonly System.Object _listSyncLock = new object();

		/// <summary>
		/// Handles of the dialog windows already passed to handling
		/// </summary>
		private static readonly List<IntPtr> _listWithDialogHandless = new List<IntPtr>();

		/// <summary>
		/// Indicates is hook set
		/// </summary>
		private bool _isHook;

		/// <summary>
		/// Occurs when dialog window is appeared
		/// </summary>
		public event EventHandler<DialogShowEventArgs> DialogShow;

		/// <summary>
		/// Occurs when dialog window is closed
		/// </summary>
		public event EventHandler<DialogClosedEventArgs> DialogClosed;

        /// <summary>
        /// Occurs when exception is appeared
        /// </summary>
		public event EventHandler<HandleMacroExceptionEventArgs> HandleMacroExceptions;

		/// <summary>
		/// Indicates is recording process now
		/// </summary>
		private bool _isRecording;

		/// <summary>
		/// Indicates is dialog handling suspended
		/// </summary>
		private bool _isSuspended;

		/// <summary>
		/// Information page timeout value
		/// </summary>
		private int _timeoutPage;

		/// <summary>
		/// Playback delay value, object
		/// </summary>
		private int _playbackDelay;

		/// <summary>
		/// No alert window appeared flag
		/// </summary>
		private bool _silenceMode;

		/// <summary>
		/// Dialog control settings read from specified file
		/// </summary>
		private DialogSettings _dialogSettings;

		/// <summary>
		/// Mmacro manager UI  interface, for launch macroses
		/// </summary>
		private IMacroManagerUI _macroManagerUI;

		/// <summary>
		/// Invoke helper property
		/// </summary>
		private InvokeHelper _invokeHelper;

		/// <summary>
		/// Recording flag, used to send to WinHook
		/// </summary>
		[ComVisible(false)]
		public bool IsRecording
		{
			get
			{
				return _isRecording;
			}
			set
			{
				_isRecording = value;
				// Recording forces handled dialogs to center-screen placement; turning recording
				// off resets placement to default, discarding any placement set elsewhere.
				DialogSettings.HookDialogPlacement = _isRecording ? HookDialogPlacement.CenterScreen : HookDialogPlacement.Hidden;
			}
		}

		/// <summary>
		/// Suspension flag, used to send to WinHook
		/// </summary>
		[ComVisible(false)]
		public bool IsSuspended
		{
			get
			{
				return _isSuspended;
			}
			set
			{
				_isSuspended = value;
			}
		}

		/// <summary>
		/// "Web Page Generation" dialog window timeout, in milliseconds
		/// </summary>
		[ComVisible(false)]
		public int TimeoutPage
		{
			get
			{
				return _timeoutPage;
			}
			set
			{
				_timeoutPage = value;
			}
		}

		/// <summary>
		/// Timeout, in milliseconds, that the macro waits at the end of current action
		/// </summary>
		[ComVisible(false)]
		public int PlaybackDelay
		{
			get
			{
				return _playbackDelay;
			}
			set
			{
				_playbackDelay = value;
			}
		}

		/// <summary>
		/// True if dialog window shouldn't display
		/// </summary>
		[ComVisible(false)]
		public bool SilentMode
		{
			get
			{
				return _silenceMode;
			}
			set
			{
				_silenceMode = value;
			}
		}

		/// <summary>
		/// Dialog control setting from file
		/// </summary>
		[ComVisible(false)]
		public DialogSettings DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
				_dialogSettings = value;
			}
		}

		/// <summary>
		/// valdaNia for Internet Explorer UI interface
		/// </summary>
		[ComVisible(false)]
		public IMacroManagerUI MacroManagerUI
		{
			get
			{
				return _macroManagerUI;
			}
			set
			{
				_macroManagerUI = value;
			}
		}

		/// <summary>
		/// Invoke helper property
		/// </summary>
		[ComVisible(false)]
		public InvokeHelper InvokeHelper
		{
			get
			{
				return _invokeHelper;
			}
			set
			{
				_invokeHelper = value;
			}
		}

		/// <summary>
		/// The macro manager that owns this hook; handlers reach the player through it
		/// </summary>
		[ComVisible(false)]
		public MacroManager MacroManager { get; private set; }

		/// <summary>
		/// True if the hook is removed again when playback ends (ResetSynchronizingHwnd)
		/// </summary>
		[ComVisible(false)]
		public bool ShouldUninstallHook { get; set; }

		/// <summary>
		/// Watchers poll for the browser's own dialogs that the native hook does not report. They
		/// exist from IE9 on, and are null before.
		/// </summary>
		[ComVisible(false)]
		public IESaveDialogWatcher SaveDialogWatcher { get; private set; }

		[ComVisible(false)]
		public IEObserver.IE9DownloadWatcher IE9DownloadWatcher { get; private set; }

		[ComVisible(false)]
		public IEUploadDialogWatcher IEUploadDialogWatcher { get; private set; }

		[ComVisible(false)]
		public IECredentialXamlDialogWatcher IECredentialXamlDialogWatcher { get; private set; }

		[ComVisible(false)]
		public IEPrintDialogWatcher IEPrintDialogWatcher { get; private set; }

		[ComVisible(false)]
		public IESavePrintOutputDialogWatcher IESavePrintOutputDialogWatcher { get; private set; }

		/// <summary>
		/// Initializes a new instance of the DialogHook class
		/// </summary>
		/// <param name="macroManager">The owning macro manager</param>
		public DialogHook(MacroManager macroManager)
		{
			MacroManager = macroManager;
			InvokeHelper = macroManager.InvokeHelper;
			DialogSettings = new DialogSettings();

			if (IsIE9OrLater())
			{
				SaveDialogWatcher = new IESaveDialogWatcher(macroManager);
				IE9DownloadWatcher = new IEObserver.IE9DownloadWatcher(macroManager);
				IEUploadDialogWatcher = new IEUploadDialogWatcher(macroManager);
				IECredentialXamlDialogWatcher = new IECredentialXamlDialogWatcher(macroManager);
				IEPrintDialogWatcher = new IEPrintDialogWatcher(macroManager);
				IESavePrintOutputDialogWatcher = new IESavePrintOutputDialogWatcher(macroManager);

				// A dialog found by a watcher goes the way of one reported by the native hook.
				SaveDialogWatcher.DialogShown += OnWatcherDialogShown;
				IEUploadDialogWatcher.DialogShown += OnWatcherDialogShown;
				IECredentialXamlDialogWatcher.DialogShown += OnWatcherDialogShown;
				IEPrintDialogWatcher.DialogShown += OnWatcherDialogShown;
				IESavePrintOutputDialogWatcher.DialogShown += OnWatcherDialogShown;
				IE9DownloadWatcher.BeforeDownloadDialog += OnWatcherDialogShown;
				// The notification bar is handled through the window that holds it.
				IE9DownloadWatcher.DownloadStarted += (sender, e) =>
					InvokeHandleExceptions(() => HandleDialog(new WindowWrapper(e.DialogHwnd).Parent));
			}
		}

		/// <summary>
		/// Without a registered Internet Explorer (the version cannot be read) there is no IE9 and
		/// so no watcher.
		/// </summary>
		private static bool IsIE9OrLater()
		{
			try
			{
				return IEUtils.IEVersionMajor >= 9;
			}
			catch (InvalidOperationException)
			{
				return false;
			}
		}

		private void OnWatcherDialogShown(object sender, BaseIEDialogWatcher.DialogShownEventArgs e)
		{
			InvokeHandleExceptions(() => HandleDialog(e.DialogHwnd));
		}

		/// <summary>
		/// Playback installs the hook with the window that synchronizes the handlers
		/// </summary>
		public void SetSynchronizingHwnd(IntPtr hWnd)
		{
			Install(hWnd);
		}

		/// <summary>
		/// Playback has ended: the hook is removed when ShouldUninstallHook is set
		/// </summary>
		public void ResetSynchronizingHwnd()
		{
			if (ShouldUninstallHook)
			{
				Uninstall();
			}
		}

		/// <summary>
		/// Installs hook procedure
		/// </summary>
		/// <param name="hWnd">Dialog window handle</param>
		public void Install(IntPtr hWnd)
		{
			lock (_syncLock)
			{
				// Repeated Install calls are ignored while the hook is set; the window handle
				// argument is not used.
				if (!_isHook)
				{
					object obj = this;
					// Passes this object to the native hook so it can call back into
					// OnDialogNotify, scoped to the current process id.
					WinHookDev(ref obj, "e5344f4415934e5291b0c724fc1d175f", Process.GetCurrentProcess().Id, null);
					// Set only after the native call returns, so a throwing install leaves the
					// hook marked as not installed and a later Install retries.
					_isHook = true;
				}
			}
		}

		/// <summary>
		/// Uninstalls hook procedure
		/// </summary>
		public void Uninstall()
		{
			lock (_syncLock)
			{
				if (_isHook)
				{
					// Uninstall does not clear the list of handled dialog handles, so a handle
					// seen before is still skipped after reinstalling.
					WinUnHookDev();
					_isHook = false;
				}
			}
		}

		/// <summary>
		/// Takes the dialog window handle and starts new handling thread
		/// </summary>
		/// <param name="nCode">The message identifier</param>
		/// <param name="wParam">The dialog window handle</param>
		/// <param name="lParam">The LParam parameter</param>
		public void OnDialogNotify(object nCode, object wParam, object lParam)
		{
			// The handle arrives boxed as a 32-bit integer; unboxing straight to IntPtr would
			// throw, so it goes through Int32 first.
			var windowHandle = (IntPtr)(Int32)wParam;
			// Runs only if someone subscribes to HandleMacroExceptions; with no subscriber the
			// notification is dropped and the dialog is not handled.
			InvokeHandleExceptions(() =>
			{
				lock (_listSyncLock)
				{
					// A handle is handled once only. The list is static and never pruned, so it is
					// shared by all instances and grows for the process lifetime.
					if (!_listWithDialogHandless.Contains(windowHandle))
					{
						_listWithDialogHandless.Add(windowHandle);
						// Called under the list lock; HandleDialog only filters and starts a
						// thread, so the lock is not held while the dialog is processed.
						HandleDialog(windowHandle);
					}
				}
			});
		}

		// Windows API
		[DllImport("imsys.dll", EntryPoint=@"InSys", CallingConvention=CallingConvention.StdCall, PreserveSig=true, SetLastError=false, CharSet=CharSet.Ansi, ExactSpelling=true)]
		private static extern int WinHookDev([In] [MarshalAs(UnmanagedType.Interface)] ref object p_Param2, [In] [MarshalAs(UnmanagedType.LPStr)] string p_Param3, [In] [MarshalAs(UnmanagedType.I4)] Int32 p_Param4, [In] [MarshalAs(UnmanagedType.LPStr)] string p_Param5);
		[DllImport("imsys.dll", EntryPoint = @"UnSys", CallingConvention = CallingConvention.StdCall, PreserveSig = true, SetLastError = false, CharSet = CharSet.Ansi, ExactSpelling = true)]
		private static extern void WinUnHookDev();

		/// <summary>
		/// Creates new <code>DialogHookThread</code> instance and starts windows processing
		/// </summary>
		/// <param name="dialogHandle"></param>
		private void HandleDialog(IntPtr dialogHandle)
		{
			var dialogWindow = new WindowWrapper(dialogHandle);
			// Windows with no class name are skipped before any prefix test.
			if (string.IsNullOrEmpty(dialogWindow.ClassName))
			{
				return;
			}
			// Filter out ValdaNia windows
			if (dialogWindow.ClassName.StartsWith("valdania"))
			{
				return;
			}
			// Skip windows titled with the product name
			if (dialogWindow.WindowText == AssemblyHelper.AssemblyProduct)
			{
				return;
			}
			// In silent mode the parent-window check is skipped, so dialogs owned by the product's
			// own windows are still handled.
			if (!SilentMode)
			{
				var parentWindow = new WindowWrapper(dialogWindow.Parent);
				// Skip dialogs owned by an own window whose title doesn't start with the product name
				if (parentWindow.ClassName.StartsWith("valdania") && !parentWindow.WindowText.StartsWith(AssemblyHelper.AssemblyProduct))
				{
					return;
				}
			}
			// Each accepted dialog gets its own thread, so several dialogs can be processed at
			// once.
			var hookThread = new DialogHookThread(this, dialogHandle);
			hookThread.Start();
		}

		/// <summary>
		/// Fires when dialog window is shown
		/// </summary>
		/// <param name="dialogHandler">The handler created for the dialog</param>
		/// <param name="dialogType">Dialog type</param>
		/// <param name="dialogSubType">Dialog subtype</param>
		/// <param name="dialogParams">Dialog params; a subscriber may replace them</param>
		internal void RaiseDialogShow(BaseDialogHandler dialogHandler, DialogType dialogType, int dialogSubType, ref object dialogParams)
		{
			// Raised on the dialog handler thread, not the UI thread; subscribers must marshal as
			// needed.
			if (DialogShow!=null)
			{
				var args = new DialogShowEventArgs(this, dialogHandler, dialogType, dialogSubType, dialogParams);
				DialogShow(this, args);
				dialogParams = args.Parameters;
			}
		}

		/// <summary>
		/// Called by each handler once it knows its dialog: hands the settings to the DialogShow
		/// subscribers and takes back the ones to use
		/// </summary>
		internal void SetDefaultDialogParams(BaseDialogHandler dialogHandler, DialogType dialogType, int dialogSubType, ref object dialogParams)
		{
			RaiseDialogShow(dialogHandler, dialogType, dialogSubType, ref dialogParams);
		}

		internal void On_DialogHandlerCreated(BaseDialogHandler dialogHandler, DialogType dialogType, int dialogSubType, ref object dialogParams)
		{
			RaiseDialogShow(dialogHandler, dialogType, dialogSubType, ref dialogParams);
		}

		/// <summary>
		/// Fires when dialog window is closed
		/// </summary>
		/// <param name="dialogHandler">The handler of the dialog</param>
		/// <param name="dialogType">Dialog type</param>
		/// <param name="dialogSubType">Dialog subtype</param>
		/// <param name="dialogParams">Dialog params</param>
		internal void RaiseDialogClosed(BaseDialogHandler dialogHandler, DialogType dialogType, int dialogSubType, object dialogParams)
		{
			if (DialogClosed != null)
			{
				DialogClosed(this, new DialogClosedEventArgs(this, dialogHandler, dialogType, dialogSubType, dialogParams));
			}
		}

		/// <summary>
		/// Passes the action to the exception handling subscribers
		/// </summary>
		/// <param name="action">Action to run</param>
		internal void InvokeHandleExceptions(Action action)
		{
			if (HandleMacroExceptions!= null)
			{
				// The subscriber decides whether and where the action runs.
				HandleMacroExceptions(this, new HandleMacroExceptionEventArgs(action));
			}
			else
			{
				// Without a subscriber the owning player runs the action and reports its errors.
				MacroManager.Player.HandleMacroExceptions(action, false, true);
			}
		}
	}
}

/*
 * Hooks dialog windows in the current process and hands each new dialog to a DialogWatcher.
 * Install passes this COM-visible object, a callback name from the string table and the process id
 * to the native InstallHook. OnDialogNotify queues work on the automation host, and a static
 * handle list, shared by all instances, ensures each dialog handle reaches ProcessDialog only
 * once. ProcessDialog filters windows by class name and caption before starting a watcher. The
 * RaiseDialogShow and RaiseDialogClosed methods forward dialog activity to subscribers through
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.Logic
{
	/// <summary>
	/// The native hook receives this object as an interface, so the class must be visible to COM.
	/// </summary>
	[ComVisible(true)]
	public sealed class DialogHook
	{
		/// <summary>
		/// The int this returns is discarded by Install.
		/// </summary>
		[DllImport("imsys.dll", EntryPoint = "InstallHook", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern int InstallHook([In][MarshalAs(UnmanagedType.Interface)] ref object target, [In][MarshalAs(UnmanagedType.LPStr)] string callbackName, [In][MarshalAs(UnmanagedType.I4)] int processId, [In][MarshalAs(UnmanagedType.LPStr)] string reserved);

		[DllImport("imsys.dll", EntryPoint = "UninstallHook", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
		private static extern void UninstallHook();

		/// <summary>
		/// Read and written only while syncInstall is held.
		/// </summary>
		private bool isInstalled;

		private object syncInstall = new object();

		private static object syncProcess = new object();

		/// <summary>
		/// Nothing in this class removes entries, so a later window that reuses an earlier handle
		/// value is never processed.
		/// </summary>
		private static List<IntPtr> processedDialogs = new List<IntPtr>();

		private bool isRecording;

		private bool isSuspended;

		private bool silentMode;

		private DialogState3 dialogSettings;

		private MacroManagerUi macroManagerUI;

		private MacroHost macroManager;

		private WindowWaitMonitor saveDialogWatcher;

		private Ie9DownloadMonitor ie9DownloadWatcher;

		public bool IsRecording
		{
			get
			{
				return this.isRecording;
			}
			set
			{
				this.isRecording = value;
				// Needs DialogSettings to be non-null; the constructor creates it, but the
				// DialogSettings setter can replace it with null.
				this.DialogSettings.SetDialogHook(this.isRecording ? DialogHook2.Recording : DialogHook2.None);
			}
		}

		public bool IsSuspended
		{
			get
			{
				return this.isSuspended;
			}
			set
			{
				this.isSuspended = value;
			}
		}

		public bool SilentMode
		{
			get
			{
				return this.silentMode;
			}
			set
			{
				this.silentMode = value;
			}
		}

		public DialogState3 DialogSettings
		{
			get
			{
				return this.dialogSettings;
			}
			set
			{
				this.dialogSettings = value;
			}
		}

		public MacroManagerUi MacroManagerUI
		{
			get
			{
				return this.macroManagerUI;
			}
			set
			{
				this.macroManagerUI = value;
			}
		}

		public MacroHost MacroManager
		{
			get
			{
				return this.macroManager;
			}
			set
			{
				this.macroManager = value;
			}
		}

		/// <summary>
		/// Calls GetTabManager on every access and does not cache the result.
		/// </summary>
		public ControlInvoker InvokeHelper
		{
			get
			{
				return MacroManager.GetTabManager();
			}
		}

		public WindowWaitMonitor SaveDialogWatcher
		{
			get
			{
				return this.saveDialogWatcher;
			}
			set
			{
				this.saveDialogWatcher = value;
			}
		}

		public Ie9DownloadMonitor IE9DownloadWatcher
		{
			get
			{
				return this.ie9DownloadWatcher;
			}
			set
			{
				this.ie9DownloadWatcher = value;
			}
		}

		public event EventHandler<DialogEventArgs> DialogShow;

		public event EventHandler<DialogClosedEventArgs> DialogClosed;

		public DialogHook(MacroHost macroManager)
		{
			MacroManager = macroManager;
			// Created here so the IsRecording setter has settings to update.
			DialogSettings = new DialogState3();
		}

		public void OnDialogNotify(object nCode, object wParam, object lParam)
		{
			// wParam must be a boxed int; any other boxed type makes the unboxing throw
			// InvalidCastException.
			IntPtr dialogHandle = (IntPtr)(int)wParam;
			MacroManager.GetAutomationHost().Enqueue((Action)delegate
			{
				bool flag = false;
				// The check and the add are one locked step. If two notifications arrive for the
				// same handle, only the first adds it and processes it.
				lock (syncProcess)
				{
					flag = !processedDialogs.Contains(dialogHandle);
					if (flag)
					{
						processedDialogs.Add(dialogHandle);
					}
				}
				if (flag)
				{
					// Runs outside the lock so slow dialog processing does not block other
					// notifications.
					ProcessDialog(dialogHandle);
				}
			}, false, true);
		}

		internal void Install(IntPtr handle)
		{
			// The hook is never installed for the sidebar product kind, and this check runs before
			// the lock is taken.
			if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar)
			{
				return;
			}
			Monitor.Enter(syncInstall);
			try
			{
				// Repeat calls do nothing, so the native hook is installed at most once per
				// instance.
				if (isInstalled)
				{
					return;
				}
				// The ref parameter needs a variable, so this object is first copied into a local.
				object obj = this;
				InstallHook(ref obj, StringTable.Get(-1313127687), Process.GetCurrentProcess().Id, null);
				// Set only if InstallHook returns without throwing; its return code is not
				// checked.
				isInstalled = true;
			}
			finally
			{
				Monitor.Exit(syncInstall);
			}
		}

		internal void Uninstall()
		{
			if (MacroHost.GetProductKind() == BrowserKind.valdaNiaSidebar)
			{
				return;
			}
			Monitor.Enter(syncInstall);
			try
			{
				// Skips the native call when Install never succeeded, which keeps Uninstall
				// idempotent.
				if (!isInstalled)
				{
					return;
				}
				UninstallHook();
				isInstalled = false;
			}
			finally
			{
				Monitor.Exit(syncInstall);
			}
		}

		internal void RaiseDialogShow(DialogHandlerBase handler, DialogType dialogType, int hwnd, ref object Params)
		{
			// The current browser is set before any subscriber runs, even when there are no
			// subscribers.
			MacroManager.GetAutomationHost().SetCurrentBrowser(MacroManager.GetBrowser());
			if (DialogShow != null)
			{
				DialogShow(this, new DialogEventArgs(this, handler, dialogType, hwnd, Params));
			}
		}

		internal void RaiseDialogClosed(DialogHandlerBase handler, DialogType dialogType, int hwnd, object Params)
		{
			if (DialogClosed != null)
			{
				DialogClosed(this, new DialogClosedEventArgs(this, handler, dialogType, hwnd, Params));
			}
		}

		private void ProcessDialog(IntPtr dialogHandle)
		{
			WindowWrapper dialogWindow = new WindowWrapper(dialogHandle);
			if (string.IsNullOrEmpty(dialogWindow.GetClassName()))
			{
				return;
			}
			// Dialogs whose class name starts with this table string are ignored, as are dialogs
			// whose caption equals the product name.
			if (dialogWindow.GetClassName().StartsWith(StringTable.Get(-1313127742)))
			{
				return;
			}
			if (dialogWindow.GetText() == AssemblyInfoProvider.GetProduct())
			{
				return;
			}
			if (!SilentMode)
			{
				// Outside silent mode, a dialog whose parent class starts with that prefix is
				// skipped unless the parent's caption starts with the product name.
				WindowWrapper dialogWindow2 = new WindowWrapper(dialogWindow.GetParent());
				if (dialogWindow2.GetClassName().StartsWith(StringTable.Get(-1313127742)))
				{
					if (!dialogWindow2.GetText().StartsWith(AssemblyInfoProvider.GetProduct()))
					{
						return;
					}
				}
			}
			// Each accepted dialog gets its own new watcher, started right away.
			DialogWatcher dialogWatcher = new DialogWatcher(this, dialogHandle);
			dialogWatcher.Start();
		}
	}
}

using System;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Exceptions;
using valdaNia.Core.Helpers;
using Constants = valdaNia.Core.DialogManager.Logic.BaseDialogHandler.Constants;

namespace valdaNia.Core.DialogManager.Logic
{
	/// <summary>
	/// Enables to create new dialog window handling thread
	/// </summary>
	public class DialogHookThread
	{
		/// <summary>
		/// Dialog window handling thread
		/// </summary>
		private Thread _dialogHandlerThread;

		/// <summary>
		/// Number of dialog handler threads are running
		/// </summary>
		private static int _threadCount;

		/// <summary>
		/// Initializes a new instance of the DialogHookThread class
		/// </summary>
		/// <param name="dialogHook">DialogHook owner</param>
		/// <param name="dialogHwnd">Dialog window handle</param>
		public DialogHookThread(DialogHook dialogHook, IntPtr dialogHwnd)
		{
			DialogHook = dialogHook;
			DialogHwnd = dialogHwnd;
		}

		/// <summary>
		/// Gets the value of dialog hook
		/// </summary>
		public DialogHook DialogHook { get; private set; }

		/// <summary>
		/// Gets the value of window dialog handle
		/// </summary>
		public IntPtr DialogHwnd { get; private set; }

		/// <summary>
		/// Gets the number of dialog handler threads are running
		/// </summary>
		public static int ThreadCount
		{
			get
			{
				return _threadCount;
			}
			private set
			{
				_threadCount = value;
			}
		}

		/// <summary>
		/// Creates a new DialogHandlerThread and starts it.
		/// </summary>
		public void Start()
		{
			// Start reuses the same Thread object, so a second Start call throws because a thread
			// cannot be started twice.
			if (_dialogHandlerThread == null)
			{
				_dialogHandlerThread = new Thread(DialogHandlerEntryPoint);
				// Handlers run on an STA thread, which Windows Forms and COM calls on the dialog
				// need.
				_dialogHandlerThread.SetApartmentState(ApartmentState.STA);
			}
			_dialogHandlerThread.Start(this);
		}

		/// <summary>
		/// Entry point for processing dialog window
		/// </summary>
		/// <param name="dialogHookObject">DialogHookThread object</param>
		private static void DialogHandlerEntryPoint(object dialogHookObject)
		{
			var dialogWindow = dialogHookObject as DialogHookThread;
			if (dialogWindow == null)
			{
				throw new NullReferenceException();
			}
			// A suspended hook drops the dialog; its handle is already recorded, so the same
			// window is not offered again.
			if (dialogWindow.DialogHook.IsSuspended)
			{
				return;
			}

			dialogWindow.DialogHook.InvokeHandleExceptions(() =>
			{
				// The count covers only the time inside the action, so it stays balanced even when
				// handling throws.
				Interlocked.Increment(ref _threadCount);

				try
				{
					// Begin processing dialog
					HandleDialog(dialogWindow);
				}
				catch (Exception ex)
				{
					if (!(ex is DialogManagerException))
					{
						// Any failure reaches the exception subscribers as a
						// DialogManagerException with the original as inner exception.
						throw new DialogManagerException(ex.Message, ex);
					}

					throw;
				}
				finally
				{
					Interlocked.Decrement(ref _threadCount);
				}
			});
			
		}

		/// <summary>
		/// Entry point for processing dialog window
		/// </summary>
		/// <param name="dialogHook"><code>DialogHookThread</code> object</param>
		private static void HandleDialog(DialogHookThread dialogHook)
		{
			BaseDialogHandler dialogHandler = null;
			var dialogWindow = new WindowWrapper(dialogHook.DialogHwnd);
			// Only standard dialog class #32770 and the browser's web page dialog frame get
			// handlers; other classes are ignored.
			switch (dialogWindow.ClassName)
			{
				case "#32770" :
					dialogHandler = dialogHook.DialogClass32770(dialogWindow);
					break;
				case "Internet Explorer_TridentDlgFrame":
					dialogHandler = dialogHook.DialogTridentDlgFrame(dialogWindow);
					break; 
				case Constants.CredentialDialogXamlClass:
					dialogHandler = dialogHook.DialogCredentialXaml(dialogWindow);
					break;
				default:
					// The window that holds the download notification bar
					dialogHandler = dialogHook.DialogNotificationBar(dialogWindow);
					break;
			}
			if (dialogHandler == null)
			{
				return;
			}
			// Polls every 50 ms while pumping messages until the window is destroyed, so the
			// closed event fires after the dialog is gone.
			do
			{
				// Put the thread into the Ready state
				Thread.Sleep(50);
				Application.DoEvents();
			} while (dialogWindow.IsWindow());
			// Raise dialog window is closed event
			dialogHook.DialogHook.RaiseDialogClosed(dialogHandler, dialogHandler.DialogType, dialogHandler.DialogSubType, dialogHandler.DialogParams);
		}

		private BaseDialogHandler DialogClass32770(WindowWrapper dialogWindow)
		{
			BaseDialogHandler handler = null;
			// Checks run in this order and the first match wins, so more specific dialog types
			// must come before broader ones.
			if (SaveDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new SaveDialogHandler(dialogWindow, DialogHook);
			}
			else if (PrintDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new PrintDialogHandler(dialogWindow, DialogHook);
			}
			else if (DownloadDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new DownloadDialogHandler(dialogWindow, DialogHook);
			}
			else if (LoginDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new LoginDialogHandler(dialogWindow, DialogHook);
			}
			else if (SecurityDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new SecurityDialogHandler(dialogWindow, DialogHook);
			}
			else if (JSDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new JSDialogHandler(dialogWindow, DialogHook);
			}
			else if (ErrorDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new ErrorDialogHandler(dialogWindow, DialogHook);
			}
			else if (ProgressDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new ProgressDialogHandler(dialogWindow, DialogHook);
			}
			else if (Environment.OSVersion.Version.Major >= 6)
			{
				const string progressOperationWindowTitle = @"#32770";
				var dlgHandle = dialogWindow.GetChildWindow(IntPtr.Zero, progressOperationWindowTitle, null);
				if (dlgHandle != IntPtr.Zero)
				{
					// Short wait so the nested dialog's buttons exist before they are counted.
					Thread.Sleep(100);
					var dlgWindow = new WindowWrapper(dlgHandle);
					// Exactly two buttons in the nested dialog is taken as the login prompt; any
					// other count leaves the window unhandled.
					if (dlgWindow.CountVistaControls(@"Button") == 2)
					{
						// Ask Windows Login dialog
						handler = new LoginDialogHandler(dialogWindow, DialogHook);
					}
				}
			}
			
			if (handler != null)
			{
				if (DialogHook.DialogSettings.HookDialogPlacement == HookDialogPlacement.CenterScreen)
				{
					// Placement is applied before Execute so the dialog is moved while it is being
					// handled.
					dialogWindow.PlaceOutside();
				}
				handler.Execute();
			}
			return handler;
		}

		private BaseDialogHandler DialogCredentialXaml(WindowWrapper dialogWindow)
		{
			BaseDialogHandler handler = null;
			// The certificate prompt is the credential prompt with a view-certificate link.
			if (CertificateXamlDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new CertificateXamlDialogHandler(dialogWindow, DialogHook);
			}
			else if (LoginXamlDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new LoginXamlDialogHandler(dialogWindow, DialogHook);
			}
			if (handler != null)
			{
				handler.Execute();
			}
			return handler;
		}

		private BaseDialogHandler DialogNotificationBar(WindowWrapper dialogWindow)
		{
			BaseDialogHandler handler = null;
			if (DialogHook.IE9DownloadWatcher != null && DownloadDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new DownloadDialogHandler(dialogWindow, DialogHook);
				handler.Execute();
			}
			return handler;
		}

		private BaseDialogHandler DialogTridentDlgFrame(WindowWrapper dialogWindow)
		{
			BaseDialogHandler handler = null;
			// The error check comes first so an error page in the frame is not treated as a
			// general web page dialog.
			if (ErrorDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new ErrorDialogHandler(dialogWindow, DialogHook);
			}
			else if(WebPageDialogHandler.IsThisDialogType(dialogWindow))
			{
				handler = new WebPageDialogHandler(dialogWindow, DialogHook);
			}
			if (handler != null)
			{
				if (DialogHook.DialogSettings.HookDialogPlacement == HookDialogPlacement.CenterScreen)
				{
					dialogWindow.PlaceOutside();
				}
				handler.Execute();
			}
			return handler;
		}
	}
}

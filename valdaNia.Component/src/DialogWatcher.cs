/*
 * Handles one native dialog window, identified by a hook handle, on a dedicated STA thread. The
 * thread sorts the window by its title into one of three handler factories. Each factory tries its
 * recognisers in a fixed order, and a chosen handler may close the window before it runs. The
 * thread then waits until the window is gone or hidden, or until the automation timeout passes,
 * and raises the hook's dialog-closed event with the handler's details. A static counter shared by
 * all watchers is raised and lowered around each handling pass. Errors leave the thread as
 * EngineException2 or CancelException.
 */
using System;
using valdaNia.Core.DialogManager.Logic;
using System.Threading;

internal sealed class DialogWatcher
{
	private Thread thread;

	/// <summary>
	/// Shared by every watcher instance and changed only through Interlocked, so concurrent watcher
	/// threads keep it consistent; it equals the number of handling passes running right now.
	/// </summary>
	private static int activeCount;

	private DialogHook dialogHook;

	private IntPtr hookHandle;

	public DialogHook GetDialogHook()
	{
		return dialogHook;
	}

	private void SetDialogHook(DialogHook dialogHook)
	{
		this.dialogHook = dialogHook;
	}

	public IntPtr GetHookHandle()
	{
		return hookHandle;
	}

	private void SetHookHandle(IntPtr hookHandle)
	{
		this.hookHandle = hookHandle;
	}

	public static int GetActiveCount()
	{
		return activeCount;
	}

	public void Start()
	{
		// The thread is created only on the first call, because the apartment state can be set
		// only before the thread starts.
		if (thread == null)
		{
			thread = new Thread(ThreadProc)
			{
				Name = StringTable.Get(-1313127727)
			};
			thread.SetApartmentState(ApartmentState.STA);
		}
		// Passes the instance as state so the static thread procedure can reach its hook and
		// handle.
		thread.Start(this);
	}

	private static void ThreadProc(object state)
	{
		// Marks the work as bound to this OS thread; window and STA COM work depend on the
		// thread's identity.
		Thread.BeginThreadAffinity();
		DialogWatcher watcher = state as DialogWatcher;
		if (watcher == null)
		{
			throw new NullReferenceException();
		}
		// A suspended hook means the window is left alone and no event is raised.
		if (watcher.GetDialogHook().IsSuspended)
		{
			return;
		}
		ExecutionContext macroManager = watcher.GetDialogHook().MacroManager.GetAutomationHost();
		macroManager.RunGuarded(delegate
		{
			Exception ex = null;
			// Wraps the hook handle for the whole pass; the outer finally disposes it whether
			// handling succeeds or throws.
			NativeHandleScope scope = new NativeHandleScope(watcher.GetHookHandle());
			try
			{
				Interlocked.Increment(ref activeCount);
				try
				{
					HandleWindow(watcher);
				}
				catch (Exception ex2)
				{
					ex = ex2;
					// Engine and cancel exceptions pass through unchanged; any other exception is
					// wrapped with its message and kept as the inner exception, so callers see
					// only these two types.
					if ((ex is EngineException2) || ex is CancelException)
					{
						throw;
					}
					throw new EngineException2(ex.Message, ex);
				}
				finally
				{
					// Lowered in a finally so the counter stays balanced even when handling
					// throws.
					Interlocked.Decrement(ref activeCount);
				}
			}
			finally
			{
				if (scope != null)
				{
					((IDisposable)scope).Dispose();
				}
			}
		}, false, true);
		Thread.EndThreadAffinity();
	}

	private static void HandleWindow(DialogWatcher watcher)
	{
		WindowWrapper dialog = new WindowWrapper(watcher.GetHookHandle());
		DialogHandlerBase handler = null;
		// The title alone picks the factory, and the comparison is exact. A title matching none of
		// the three strings, or a factory that recognises nothing, ends the pass without waiting
		// or raising an event.
		string title = dialog.GetTitle();
		if (title == StringTable.Get(-1313128006))
		{
			handler = watcher.CreateDialogHandler(dialog);
		}
		else if (title == StringTable.Get(-1313127753))
		{
			handler = watcher.CreateDownloadHandler(dialog);
		}
		else if (title == StringTable.Get(-1313127975))
		{
			handler = watcher.CreateFileHandler(dialog);
		}
		if (handler == null)
		{
			return;
		}
		MacroHost macroManager = watcher.GetDialogHook().MacroManager;
		// The predicate turns true once the dialog no longer exists or is no longer visible, so
		// this waits for the dialog to close, up to the automation host's timeout.
		macroManager.GetEventRouter().WaitUntil(delegate
		{
			if (dialog.Exists() && dialog.IsVisible())
			{
				return false;
			}
			return true;
		}, macroManager.GetAutomationHost().GetTimeout(), false, true);
		watcher.GetDialogHook().RaiseDialogClosed(handler, handler.DialogType(), handler.Flags(), handler.DialogParams());
	}

	private DialogHandlerBase CreateDialogHandler(WindowWrapper dialog)
	{
		DialogHandlerBase handler = null;
		// The first recogniser that matches wins. A window that passes both the download check and
		// the login check therefore gets a DownloadDialogHandler.
		if (SaveDialogController.IsSaveSupported(dialog))
		{
			handler = new SaveDialogController(dialog, GetDialogHook());
		}
		else if (PrintDialog.IsPrintDialogWindow(dialog))
		{
			handler = new PrintDialog(dialog, GetDialogHook());
		}
		else if (DownloadDialogHandler.IsDownloadDialog(dialog))
		{
			handler = new DownloadDialogHandler(dialog, GetDialogHook());
		}
		else if (LoginDialogHandler.IsLoginDialog(dialog))
		{
			handler = new LoginDialogHandler(dialog, GetDialogHook());
		}
		else if (DialogContext.IsMatch(dialog))
		{
			handler = new DialogContext(dialog, GetDialogHook());
		}
		else if (JsDialogHandler.IsJsDialog(dialog))
		{
			handler = new JsDialogHandler(dialog, GetDialogHook());
		}
		else if (ErrorDialogHandler.CanHandle(dialog))
		{
			handler = new ErrorDialogHandler(dialog, GetDialogHook());
		}
		else if (EnvironmentCheck.IsApplicable())
		{
			// Fallback check: it finds a child window, waits 100 ms for it to settle, and treats
			// the dialog as a login dialog only when that child holds exactly two controls of the
			// given kind.
			IntPtr window = dialog.FindChild(IntPtr.Zero, StringTable.Get(-1313128282), null);
			if (window != IntPtr.Zero)
			{
				Thread.Sleep(100);
				WindowWrapper result = new WindowWrapper(window);
				if (result.CountControls(StringTable.Get(-1313127825)) == 2)
				{
					handler = new LoginDialogHandler(dialog, GetDialogHook());
				}
			}
		}
		if (handler != null)
		{
			// In CloseCurrent mode the dialog window is closed before the handler processes it.
			if (GetDialogHook().DialogSettings.GetCloseMode() == DialogHook2.CloseCurrent)
			{
				dialog.Close();
			}
			handler.Process();
		}
		return handler;
	}

	private DialogHandlerBase CreateDownloadHandler(WindowWrapper dialog)
	{
		DialogHandlerBase handler = null;
		if (WebPageDialogHandler2.IsTargetWindow(dialog))
		{
			handler = new WebPageDialogHandler2(dialog, GetDialogHook());
		}
		else if (ErrorDialogHandler.CanHandle(dialog))
		{
			handler = new ErrorDialogHandler(dialog, GetDialogHook());
		}
		if (handler != null)
		{
			if (GetDialogHook().DialogSettings.GetCloseMode() == DialogHook2.CloseCurrent)
			{
				dialog.Close();
			}
			handler.Process();
		}
		return handler;
	}

	/// <summary>
	/// Only the download recogniser is tried here, and the window is never closed first, whatever
	/// the close mode.
	/// </summary>
	private DialogHandlerBase CreateFileHandler(WindowWrapper dialog)
	{
		DialogHandlerBase handler = null;
		if (DownloadDialogHandler.IsDownloadDialog(dialog))
		{
			handler = new DownloadDialogHandler(dialog, GetDialogHook());
		}
		if (handler != null)
		{
			handler.Process();
		}
		return handler;
	}
}

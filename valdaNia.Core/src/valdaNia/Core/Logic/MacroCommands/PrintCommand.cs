/*
 * Runs the browser's print command and blocks until a dialog closes or the page timeout runs out.
 * ShowPrintDialog is public and static, so it can be called without a command instance. DoPlay
 * wraps it and turns one COM error into a playback error.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class PrintCommand : Command
	{
		#region class Constants

		public static class Constants
		{
			public const string CommandName = "PRINT";

			public const string MsgWebBrowserNotInitialized = "Failed to run a command because no page have been opened in the web browser.";
		}

		#endregion

		#region Overrides

		public override string Name
		{
			get { return Localization.GetString(41605); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41900), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		#endregion

		public static void ShowPrintDialog()
		{
			bool printCompleted = false;

			DialogHook dlgHook = MacroManager.Instance.DialogHook;

			// The flag is set when any dialog closes, not only a print dialog. The captured local
			// lets the waiting loop see the change.
			EventHandler<DialogClosedEventArgs> eh =
				(s, e) =>
				{
					printCompleted = true;
				};

			dlgHook.DialogClosed += eh;
			try
			{
				MacroManager.Instance.WebBrowser.ExecWB(
					SHDocVw.OLECMDID.OLECMDID_PRINT,
					SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT);

				MacroManager.Instance.WaitHelper.WaitUntil(() => printCompleted, MacroManager.Instance.Player.TimeoutPage);
			}
			finally
			{
				// Unsubscribing in finally removes the handler even when ExecWB or the wait
				// throws, so handlers do not pile up on the shared hook.
				dlgHook.DialogClosed -= eh;
			}
		}

		protected override void DoPlay()
		{
			try
			{
				ShowPrintDialog();
			}
			catch (COMException ex) when (ex.ErrorCode == -2147221248)
			{
				throw new MacroPlaybackException(this, Constants.MsgWebBrowserNotInitialized, -1900, true);
			}
		}
	}
}

/*
 * Prints the current browser page through ExecWB and blocks until the dialog hook reports that a
 * dialog has closed.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.WindowManager;
using SHDocVw;

internal sealed class PrintPageCommand : PageStep
{
	private sealed class DialogState
	{
		public bool dialogClosed;

		public void OnDialogClosed(object sender, DialogClosedEventArgs e)
		{
			dialogClosed = true;
		}

		public bool IsDialogClosed()
		{
			return dialogClosed;
		}
	}

	public override string GetName()
	{
		return StringTable.act(-1313126869);
	}

	protected override Regex CreatePattern()
	{
		return new Regex(StringTable.act(-1313114207), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
	}

	public static void PrintPage()
	{
		DialogState state = default(DialogState);
		state = new DialogState();
		// The handler is attached before ExecWB so that a close raised during the print call is
		// not missed. It is detached in finally even when the call or the wait throws.
		MacroHost.GetInstance().GetDialogHook().DialogClosed += state.OnDialogClosed;
		try
		{
			object optionalIn = Type.Missing;
			object optionalOut = Type.Missing;
			MacroHost.GetInstance().GetBrowser().ExecWB(OLECMDID.OLECMDID_PRINT, OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref optionalIn, ref optionalOut);
			MacroHost.GetInstance().GetEventRouter().WaitUntil(() => state.IsDialogClosed(), MacroHost.GetInstance().GetAutomationHost().ako(), true, true);
			return;
		}
		finally
		{
			MacroHost.GetInstance().GetDialogHook().DialogClosed -= state.OnDialogClosed;
		}
	}

	protected override void Execute()
	{
		// Only COM error -2147221248 (0x80040100) from printing becomes SaveAsException code
		// -1900; other errors pass through unchanged.
		try
		{
			PrintPage();
		}
		catch (COMException ex) when (ex.ErrorCode == -2147221248)
		{
			throw new SaveAsException(this, StringTable.act(-1313144720), -1900, true);
		}
	}
}

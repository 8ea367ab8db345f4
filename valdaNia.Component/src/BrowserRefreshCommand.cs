/*
 * Refreshes the host browser: it waits for the browser to go idle, calls Refresh, pauses briefly
 * and then waits for idle again, using the host's event router for every wait.
 */
using System.Text.RegularExpressions;
using SHDocVw;

internal sealed class BrowserRefreshCommand : PageStep
{
	private sealed class RefreshState
	{
		public WebBrowserClass browser;
		public BrowserNavigator dialogWaiter;

		public bool IsBrowserNotBusy()
		{
			return !dialogWaiter.IsBusy(browser);
		}

		public bool IsBrowserLoaded()
		{
			return !dialogWaiter.IsBusy(browser);
		}
	}

	public override string GetName()
	{
		return StringTable.act(-1313141254);
	}

	protected override Regex CreatePattern()
	{
		return new Regex(StringTable.act(-1313114207), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
	}

	protected override void Execute()
	{
		RefreshState state = default(RefreshState);
		state = new RefreshState();
		state.browser = MacroHost.GetInstance().GetBrowser();
		state.dialogWaiter = MacroHost.GetInstance().GetEventRouter();
		state.dialogWaiter.WaitUntil(state.IsBrowserNotBusy, MacroHost.GetInstance().GetAutomationHost().ako(), true, true);
		state.browser.Refresh();
		// The 50.0 pause lets the refresh begin before the second idle check runs, so that check
		// is not satisfied by the state from before the refresh.
		state.dialogWaiter.WaitFor(50.0, true);
		state.dialogWaiter.WaitUntil(state.IsBrowserLoaded, MacroHost.GetInstance().GetAutomationHost().ako(), true, true);
	}
}

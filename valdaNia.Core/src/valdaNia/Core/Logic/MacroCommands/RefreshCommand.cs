/*
 * Refreshes the current page. It first waits, up to the page timeout, for the browser to stop
 * being busy. After the refresh it waits again, so the next command runs only once the reloaded
 * page is ready.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic.MacroCommands
{
	public class RefreshCommand : Command
	{
		public override string Name
		{
			get { return Localization.GetString(41500); }
		}

		protected override Regex Regex
		{
			get { return new Regex(Localization.GetString(41900), RegexOptions.CultureInvariant | RegexOptions.IgnoreCase); }
		}

		protected override void DoPlay()
		{
			var webBrowser = MacroManager.Instance.WebBrowser;
			var waitHelper = MacroManager.Instance.WaitHelper;

			waitHelper.WaitUntil(() => !waitHelper.IsBusy(webBrowser), MacroManager.Instance.Player.TimeoutPage);

			webBrowser.Refresh();

			// The short pause gives the refresh time to make the browser busy. Without it, the
			// idle check below could pass before the reload starts.
			waitHelper.Wait(50, true);
			waitHelper.WaitUntil(() => !waitHelper.IsBusy(webBrowser), MacroManager.Instance.Player.TimeoutPage);
		}
	}
}

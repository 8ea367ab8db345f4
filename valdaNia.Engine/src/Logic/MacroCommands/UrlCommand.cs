/*
 * Handles the URL GOTO macro command. Url reads the matched address, expands macro variables in it
 * and caches the result. DoPlay navigates the shared WebBrowserClass to that address, blocks until
 * the page has loaded, and then resets the player's frame number to 0.
 */
using System.Text.RegularExpressions;
using valdaNia.Engine.Helpers;
using SHDocVw;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class UrlCommand : Command
    {
        private string _url;

        public UrlCommand() : base() {}
        public UrlCommand(string arguments) : base(arguments) {}

        public override string Name
        {
            get { return UrlCommand.Constants.CommandName; }
        }

        protected override Regex Regex
        {
            // Each value runs up to the next whitespace, and spaces around = are allowed, so "url
            // goto = page.htm NEWWINDOW=YES" matches regardless of case.
            get { return new Regex(@"URL GOTO *= *([^\s]*)(?: *NEWWINDOW *= *([^\s]*))?", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }
        public string Url
        {
            get 
            {
                // An empty result is not cached, so the next read repeats both the lookup and the
                // expansion.
                if (string.IsNullOrEmpty(_url))
                {
                    _url = Parameters[1].Value;
                    _url = MacroManager.Instance.Player.Variables.ExpandVariables(_url);
				}
				return _url;
			}
		}
        protected override void DoPlay()
        {
            // An address that is empty after expansion makes the command do nothing.
            if (!string.IsNullOrEmpty(this.Url))
            {
                WebBrowserClass wb = MacroManager.Instance.WebBrowser;
                // Missing.Value tells the COM Navigate call to use its defaults for the flags,
                // target frame, headers and post data.
                object no = System.Reflection.Missing.Value;
                object target = System.Reflection.Missing.Value;
                object headers = System.Reflection.Missing.Value;
                object postData = System.Reflection.Missing.Value;

                wb.Navigate(this.Url, ref no, ref target, ref headers, ref postData);

                WebBrowserWaitHelper.WaitUntilLoaded(wb);

                // The reset happens only after WaitUntilLoaded has returned.
                MacroManager.Instance.Player.FrameNumber = 0;
            }
        }

        #region Constants
        public static class Constants
        {
            public const string CommandName = "URL";
        }
        #endregion
    }
}

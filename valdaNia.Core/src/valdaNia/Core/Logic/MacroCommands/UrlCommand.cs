/*
 * Implements the URL GOTO command. The Url property takes the target from the command text,
 * expands macro variables and restores reserved characters. DoPlay waits for any current page load
 * to finish, navigates the shared browser, waits for the new page and then resets the player's
 * frame number to 0.
 */
using System;
using System.Text.RegularExpressions;
using SHDocVw;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands {
      public class UrlCommand : Command {
          public UrlCommand()
          {
          }

          public UrlCommand(string arguments)
              : base(arguments)
          {
          }

            /// <summary>
            /// Upper bound on the expanded URL length; a longer value makes the Url getter throw.
            /// </summary>
            private const int MaxUrlLength = 2083;

            private string _url;

            #region Properties

            public override string Name {
                get { return "URL"; }
            }

            protected override Regex Regex {
                get {
                    return new Regex(@"^URL\s+GOTO=(.+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                }
            }

            public string Url {
                get {
                    // The expanded value is cached after the first read. If expansion yields an
                    // empty string, the cache stays empty and these steps run again on the next
                    // read.
                    if (string.IsNullOrEmpty(this._url)) {
                        this._url = GetParameters()[1].Value;
                        this._url = MacroManager.Instance.Player.Variables.ExpandVariables(this._url, false);
                        this._url = StringUtils.RestoreReservedCharacters(this._url, false);
                    }

					// The check runs on every read, after expansion, including both reads in
					// DoPlay. A short variable reference that expands past the limit is therefore
					// still rejected.
					if (this._url.Length > MaxUrlLength) {
						throw new BadParameterException(string.Format("The URL is {0}-character long and this exceeds the maximum allowed length (which is {1} characters).", this._url.Length, MaxUrlLength));
					}

                    return this._url;
                }
            }

            #endregion

            #region Methods

            protected override void DoPlay() {
                // An empty URL skips the wait and the navigation, so the command does nothing.
                if (!string.IsNullOrEmpty(Url)) {
                    WebBrowserClass browser = MacroManager.Instance.WebBrowser;
                    var waitHelper = MacroManager.Instance.WaitHelper;
                    MacroPlayer player = MacroManager.Instance.Player;

                    // Waits up to the player's page timeout for any load in progress to finish
                    // before the new navigation starts.
                    waitHelper.WaitUntil(() => waitHelper.IsPageLoaded(browser), player.TimeoutPage, true, true, true);

                    if (MacroManager.HostAppType == HostAppType.IEPluginOld || MacroManager.HostAppType == HostAppType.IEPluginNew) {
                        //Implementation of garbage clean-up before navigating the new page. A workaround for an access violation error, it may be caused by a .Net bug
                        //or a WebBrowser compatibility issue described in the following article: http://support.microsoft.com/kb/831051
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }

                    browser.Navigate(Url);
                    waitHelper.WaitPageLoad(browser, true);
                    player.FrameNumber = 0;
                }
            }
            #endregion Methods
      }
}

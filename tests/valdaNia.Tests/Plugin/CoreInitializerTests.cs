using System;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SHDocVw;
using valdaNia.Core.ComInterop.Interfaces;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic;
using valdaNia.Sidebar.Content.Logic;
using Xunit;

namespace valdaNia.Tests.Plugin
{
    /// <summary>
    /// The in-browser sidebar as the browser starts it: the bar is created and sited with the
    /// browser, which starts its CoreInitializer on the engine; TAB commands then reach the
    /// core's handlers through the player. The browser's own setting says whether tabbed browsing
    /// is on. The engine is let go afterwards, with the browser the core attached to it.
    /// </summary>
    [Collection("MacroManager")]
    public class CoreInitializerTests
    {
        private const string TabbedBrowsingKey = "Software\\Microsoft\\Internet Explorer\\TabbedBrowsing";

        /// <summary>
        /// The core looks for the active tab's window 500 ms after it starts, through the frame's
        /// windows, which only the browser has (user32 answers nothing here). That lookup is let
        /// run before the plays, so it does not land in the middle of one.
        /// </summary>
        private static void LetActiveTabLookupRun()
        {
            DateTime until = DateTime.UtcNow.AddMilliseconds(700);
            while (DateTime.UtcNow < until)
            {
                try
                {
                    Application.DoEvents();
                }
                catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
                {
                }
                Thread.Sleep(20);
            }
        }

        private static int Play(string macroText)
        {
            var manager = MacroManager.Instance;
            manager.Mode = PlayRecordMode.Playing;
            try
            {
                return manager.Player.Play(Macro.FromString(macroText));
            }
            finally
            {
                manager.Mode = PlayRecordMode.None;
            }
        }

        [Fact]
        public void TabbedBrowsingOff_OpenCloseAndOtherTabsAreRefused_FirstTabAndCloseOthersPassQuietly()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(TabbedBrowsingKey))
            {
                key.SetValue("Enabled", 0, RegistryValueKind.DWord);
            }
            var browser = new WebBrowserClass();
            var bar = new SidebarWindow();
            try
            {
                ((IObjectWithSite)bar).SetSite(new BrowserSite(browser));
                // Sited with its tab's browser, the bar's core attached it to the engine.
                Assert.Same(browser, MacroManager.Instance.WebBrowser);
                LetActiveTabLookupRun();

                foreach (var refused in new[] { "TAB OPEN", "TAB CLOSE", "TAB T=2" })
                {
                    Assert.Equal(-1040, Play(refused));
                    Assert.Contains("Tabbed browsing disabled", MacroManager.Instance.Player.ErrorText);
                }
                // Tab 1 is the only tab there is without tabbed browsing, and there are no others to close.
                Assert.Equal((int)MacroErrorCodes.Ok, Play("TAB T=1"));
                Assert.Equal((int)MacroErrorCodes.Ok, Play("TAB CLOSEALLOTHERS"));

                // The closed bar's core no longer answers the engine's tab requests.
                ((IObjectWithSite)bar).SetSite(null);
                Assert.Equal((int)MacroErrorCodes.Ok, Play("TAB OPEN"));
            }
            finally
            {
                ((IObjectWithSite)bar).SetSite(null);
                bar.Dispose();
                MacroManager.Instance.Dispose();
                using (var key = Registry.CurrentUser.CreateSubKey(TabbedBrowsingKey))
                {
                    key.DeleteValue("Enabled", false);
                }
            }
        }
    }
}

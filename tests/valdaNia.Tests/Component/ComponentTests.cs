using System;
using System.ComponentModel;
using System.IO;
using valdaNia.Component;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic;
using Xunit;

namespace valdaNia.Tests.Component
{
    /// <summary>
    /// The embeddable control as a program embeds it. Its licence check refuses every key here, so
    /// the playing tests begin behind it: the control is built by its private constructor, the one
    /// Create calls once the key has passed. It hosts its tabbed browser, whose browser (the
    /// stand-in) is the one the engine drives.
    /// </summary>
    [Collection("MacroManager")]
    public class ComponentTests
    {
        private static valdaNiaControl CreateBehindLicenceCheck()
        {
            return (valdaNiaControl)Activator.CreateInstance(typeof(valdaNiaControl), true);
        }

        [Fact]
        public void CreateRefusesAKeyThatIsNotTheLicence()
        {
            Assert.Throws<LicenseException>(() => valdaNiaControl.Create("VALDANIA-0000-0000-0000"));
        }

        [Fact]
        public void PlayedMacroTextNavigatesToALocalPageAndExtractsAValue()
        {
            string page = Path.Combine(Path.GetTempPath(), "valdaNia-component-" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(page, "<html><body><p>Total</p><span id=\"price\">42 EUR</span></body></html>");
            try
            {
                using (valdaNiaControl control = CreateBehindLicenceCheck())
                {
                    int result = control.Play("!MACRO:URL GOTO=" + new Uri(page).AbsoluteUri + "\nTAG POS=1 TYPE=SPAN ATTR=ID:price EXTRACT=TXT");

                    Assert.Equal(1, result);
                    Assert.Equal(new[] { "42 EUR" }, control.ExtractedValues);
                    Assert.Equal(new Uri(page).AbsoluteUri, MacroManager.Instance.WebBrowser.LocationURL);
                    Assert.Equal(PlaybackModes.Idle, control.PlayerMode);
                    Assert.Contains("PLAYLOOP", control.PerformanceData.Keys);
                }
            }
            finally
            {
                File.Delete(page);
            }
        }

        [Fact]
        public void TabCommandsOpenAndSwitchTheTabsWhoseBrowserTheEngineDrives()
        {
            string first = Path.Combine(Path.GetTempPath(), "valdaNia-tab1-" + Guid.NewGuid().ToString("N") + ".html");
            string second = Path.Combine(Path.GetTempPath(), "valdaNia-tab2-" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(first, "<html><body>first</body></html>");
            File.WriteAllText(second, "<html><body>second</body></html>");
            try
            {
                using (valdaNiaControl control = CreateBehindLicenceCheck())
                {
                    int result = control.Play("!MACRO:URL GOTO=" + new Uri(first).AbsoluteUri + "\nTAB OPEN\nTAB T=2\nURL GOTO=" + new Uri(second).AbsoluteUri);
                    SHDocVw.WebBrowserClass secondTab = MacroManager.Instance.WebBrowser;

                    Assert.Equal(1, result);
                    Assert.Equal(new Uri(second).AbsoluteUri, secondTab.LocationURL);
                    Assert.Equal(1, control.Play("!MACRO:TAB T=1"));
                    Assert.NotSame(secondTab, MacroManager.Instance.WebBrowser);
                    Assert.Equal(new Uri(first).AbsoluteUri, MacroManager.Instance.WebBrowser.LocationURL);
                    Assert.Equal(1, MacroManager.Instance.TabNumber);
                }
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void PlayAnswersBusyWhilePlayingAndNotFoundForAnUnknownMacro()
        {
            using (valdaNiaControl control = CreateBehindLicenceCheck())
            {
                string raised = null;
                int errors = 0;
                control.MacroErrorOccurred += (sender, e) => { raised = control.ErrorText; errors++; };

                Assert.Equal(-1110, control.Play("no-such-macro"));
                Assert.Equal(-1110, control.ErrorCode);
                Assert.Contains("no-such-macro.iim", raised);
                // The miss leaves no player handler behind, so the next error is raised once.
                Assert.Equal(-1200, control.Play("!MACRO:SET !TIMEOUT_STEP abc"));
                Assert.Equal(2, errors);

                MacroManager.Instance.Mode = PlayRecordMode.Playing;
                try
                {
                    Assert.Equal(-99, control.Play("no-such-macro"));
                }
                finally
                {
                    MacroManager.Instance.Mode = PlayRecordMode.None;
                }
            }
        }

        [Fact]
        public void MacroTextWithASyntaxErrorIsReportedAsABadMacroFileIs()
        {
            using (valdaNiaControl control = CreateBehindLicenceCheck())
            {
                int raised = 0;
                control.MacroErrorOccurred += (sender, e) => raised++;

                Assert.Equal(-1100, control.Play("!MACRO:FOO BAR=1"));
                Assert.Equal(-1100, control.ErrorCode);
                Assert.Equal(-1200, control.Play("!MACRO:SET !TIMEOUT_STEP abc"));
                Assert.Equal(2, raised);
            }
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using valdaNia.Core.Logic;

namespace valdaNia.TabbedBrowser.WinUI {
    /// <summary>
    /// A strip of tabs with one CustomWebBrowser each. The browser of the selected tab is the one
    /// the engine drives: it is handed to MacroManager.Instance as its WebBrowser whenever the
    /// selection changes. The player's TAB OPEN, TAB T=n, TAB CLOSE and TAB CLOSEALLOTHERS act on
    /// this strip (tab indexes are zero-based there).
    /// </summary>
    public class TabBrowserControl : UserControl {
        private readonly TabControl tabControl;

        private readonly MacroPlayer player;

        /// <summary>
        /// Raised when the status text of the selected tab's browser changes, and when another tab
        /// is selected.
        /// </summary>
        public event EventHandler UpdateBrowserStatus;

        public TabBrowserControl() {
            tabControl = new TabControl {
                Parent = this,
                Dock = DockStyle.Fill
            };
            tabControl.SelectedIndexChanged += TabControl_SelectedIndexChanged;
            player = MacroManager.Instance.Player;
            player.TabOpen += Player_TabOpen;
            player.TabSwitch += Player_TabSwitch;
            player.TabGetNumber += Player_TabGetNumber;
            player.TabClose += Player_TabClose;
            player.TabCloseOthers += Player_TabCloseOthers;
            AddTab();
            OnActiveTabChanged();
        }

        public CustomWebBrowser ActiveWebBrowser {
            get { return tabControl.SelectedTab == null ? null : (CustomWebBrowser)tabControl.SelectedTab.Controls[0]; }
        }

        public string StatusText {
            get { return ActiveWebBrowser == null ? string.Empty : ActiveWebBrowser.StatusText; }
        }

        private void AddTab() {
            CustomWebBrowser browser = new CustomWebBrowser {
                Dock = DockStyle.Fill
            };
            browser.StatusTextChanged += Browser_StatusTextChanged;
            TabPage tabPage = new TabPage();
            tabPage.Controls.Add(browser);
            tabControl.TabPages.Add(tabPage);
        }

        private void CloseTab(TabPage tabPage) {
            tabControl.TabPages.Remove(tabPage);
            tabPage.Dispose();
        }

        /// <summary>
        /// Hands the selected tab's browser, and this control's thread, to the engine.
        /// </summary>
        private void OnActiveTabChanged() {
            CustomWebBrowser browser = ActiveWebBrowser;
            if (browser == null) {
                return;
            }
            MacroManager manager = MacroManager.Instance;
            manager.InvokeHelper.SynchronizingControl = this;
            manager.WebBrowserHwnd = browser.Handle;
            manager.WebBrowser = browser.ActiveXInstance;
            UpdateBrowserStatus?.Invoke(this, EventArgs.Empty);
        }

        private void TabControl_SelectedIndexChanged(object sender, EventArgs e) {
            OnActiveTabChanged();
        }

        private void Browser_StatusTextChanged(object sender, EventArgs e) {
            if (sender == ActiveWebBrowser) {
                UpdateBrowserStatus?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Player_TabOpen(object sender, TabEventArgs e) {
            AddTab();
        }

        /// <summary>
        /// A number past the last tab leaves the selection as it is.
        /// </summary>
        private void Player_TabSwitch(object sender, TabSwitchEventArgs e) {
            if (e.TabNumber >= 0 && e.TabNumber < tabControl.TabCount) {
                tabControl.SelectedIndex = e.TabNumber;
            }
        }

        private void Player_TabGetNumber(object sender, TabGetNumberEventArgs e) {
            e.TabNumber = tabControl.SelectedIndex;
        }

        /// <summary>
        /// The last tab stays open.
        /// </summary>
        private void Player_TabClose(object sender, TabEventArgs e) {
            if (tabControl.TabCount > 1) {
                CloseTab(tabControl.SelectedTab);
            }
        }

        private void Player_TabCloseOthers(object sender, TabEventArgs e) {
            TabPage selected = tabControl.SelectedTab;
            foreach (TabPage tabPage in tabControl.TabPages.Cast<TabPage>().ToList()) {
                if (tabPage != selected) {
                    CloseTab(tabPage);
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                player.TabOpen -= Player_TabOpen;
                player.TabSwitch -= Player_TabSwitch;
                player.TabGetNumber -= Player_TabGetNumber;
                player.TabClose -= Player_TabClose;
                player.TabCloseOthers -= Player_TabCloseOthers;
            }
            base.Dispose(disposing);
        }
    }
}

using System;
using Microsoft.Win32;

namespace valdaNia.Sidebar.Content.Helpers
{
    /// <summary>
    /// The tabs of one browser frame window, for the TAB commands: how many there are, which one
    /// is active, activating and closing them. It hands on to the sidebar program's WindowAccessor,
    /// which reaches the frame's tab row through Active Accessibility; a fresh accessor is taken
    /// for each call, because the tab row changes as tabs open and close.
    /// </summary>
    public class IETabWrapper
    {
        private readonly IntPtr ieFrameHwnd;

        public IETabWrapper(IntPtr ieFrameHwnd)
        {
            this.ieFrameHwnd = ieFrameHwnd;
        }

        /// <summary>
        /// The browser's own switch (Internet Options, Tabs): on unless the user turned it off.
        /// </summary>
        public bool IsTabbedBrowsingEnabled
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Internet Explorer\\TabbedBrowsing"))
                {
                    return key == null || Convert.ToInt32(key.GetValue("Enabled", 1)) != 0;
                }
            }
        }

        /// <summary>Without tabbed browsing the frame has no tab row: its one page is the one tab.</summary>
        public int GetTabCount()
        {
            return this.IsTabbedBrowsingEnabled ? new WindowAccessor(this.ieFrameHwnd).GetLastChildIndex() : 1;
        }

        /// <summary>Zero-based; -1 when no tab is selected.</summary>
        public int GetActiveTabIndex()
        {
            return this.IsTabbedBrowsingEnabled ? new WindowAccessor(this.ieFrameHwnd).IndexOfSelectedChild() : 0;
        }

        public void ActivateTab(int index)
        {
            new WindowAccessor(this.ieFrameHwnd).ClickChildByIndex(index);
        }

        /// <summary>Invokes the close button of the tab with the zero-based index.</summary>
        public void CloseTab(int index)
        {
            new WindowAccessor(this.ieFrameHwnd).InvokeChildByIndex(index);
        }

        /// <summary>The browser's "close other tabs" key, Ctrl+Alt+F4, sent to the frame.</summary>
        public void CloseOtherTabs()
        {
            new WindowAccessor(this.ieFrameHwnd).PressF4();
        }
    }
}

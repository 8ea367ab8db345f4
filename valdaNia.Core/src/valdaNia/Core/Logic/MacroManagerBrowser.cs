using System;
using SHDocVw;
using valdaNia.Core.Loc;

namespace valdaNia.Core.Logic
{
    /// <summary>
    /// The other half of MacroManager: the browser-attached notification and the string lookup.
    /// </summary>
    public partial class MacroManager
    {
        private Localization localization;

        public Localization Localization
        {
            get { return localization ?? (localization = new Localization()); }
        }

        /// <summary>
        /// Tells the subscribers (the player's page-load waits among them) that the browser was
        /// replaced; a null new browser means the old one is only detached.
        /// </summary>
        protected internal virtual void OnNewBrowserAttached(WebBrowserClass oldWebBrowser, IntPtr oldWebBrowserHwnd, WebBrowserClass newWebBrowser, IntPtr newWebBrowserHwnd)
        {
            if (newBrowserAttached != null)
            {
                newBrowserAttached(this, new NewBrowserAttachedEventArgs(oldWebBrowser, oldWebBrowserHwnd, newWebBrowser, newWebBrowserHwnd));
            }
        }
    }
}

using System;
using SHDocVw;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Sidebar.Content.Logic
{
    public partial class CoreInitializer
    {
        /// <summary>
        /// Hooks the browser's events onto this class's handlers (attach) or lets them go. The quit
        /// handler made for a browser is kept in quitHandlers, so the same one is removed again.
        /// </summary>
        internal void HookBrowserEvents(WebBrowserClass browser, bool attach)
        {
            if (attach)
            {
                DWebBrowserEvents2_OnQuitEventHandler quitHandler = new DWebBrowserEvents2_OnQuitEventHandler(this.OnQuit);
                this.quitHandlers[browser] = quitHandler;
                browser.OnQuit += quitHandler;
                browser.BeforeNavigate2 += new DWebBrowserEvents2_BeforeNavigate2EventHandler(this.OnBeforeNavigate2);
                browser.NavigateComplete2 += new DWebBrowserEvents2_NavigateComplete2EventHandler(this.OnNavigateComplete2);
                browser.WindowStateChanged += new DWebBrowserEvents2_WindowStateChangedEventHandler(this.OnWindowStateChanged);
            }
            else
            {
                DWebBrowserEvents2_OnQuitEventHandler quitHandler;
                if (this.quitHandlers.TryGetValue(browser, out quitHandler))
                {
                    browser.OnQuit -= quitHandler;
                    this.quitHandlers.Remove(browser);
                }
                browser.BeforeNavigate2 -= new DWebBrowserEvents2_BeforeNavigate2EventHandler(this.OnBeforeNavigate2);
                browser.NavigateComplete2 -= new DWebBrowserEvents2_NavigateComplete2EventHandler(this.OnNavigateComplete2);
                browser.WindowStateChanged -= new DWebBrowserEvents2_WindowStateChangedEventHandler(this.OnWindowStateChanged);
            }
        }

        /// <summary>
        /// The content window of the active tab while it is still there; zero once its tab is
        /// closed, so there is nothing to reattach to.
        /// </summary>
        internal IntPtr GetLiveTabHandle(IntPtr activeTabHandle)
        {
            if (activeTabHandle == IntPtr.Zero || !User32Dll.IsWindow(activeTabHandle))
                return IntPtr.Zero;
            return activeTabHandle;
        }
    }
}

using SHDocVw;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// The page-load half of WaitHelper: the browser event wiring that feeds the pending-document
    /// count, and the wait entry points the commands call.
    /// </summary>
    public partial class WaitHelper
    {
        /// <summary>
        /// True while the browser is still busy with a navigation.
        /// </summary>
        public bool IsBusy(IWebBrowser2 webBrowser)
        {
            return IsBrowserBusy(webBrowser);
        }

        /// <summary>
        /// True once the page of the browser has loaded (no documents pending), so that URL GOTO
        /// first waits for the current page before it navigates.
        /// </summary>
        public bool IsPageLoaded(IWebBrowser2 webBrowser)
        {
            return IsEventComplete(webBrowser);
        }

        /// <summary>
        /// Waits until the browser has loaded its page (see WaitUntilLoadedImpl).
        /// </summary>
        public bool WaitPageLoad(WebBrowserClass webBrowser, bool showProgress)
        {
            return WaitUntilLoadedImpl(webBrowser, showProgress);
        }

        public bool WaitForPageToLoad(WebBrowserClass webBrowser, bool showProgress)
        {
            return WaitUntilLoadedImpl(webBrowser, showProgress);
        }

        /// <summary>
        /// The wait before a command is replayed: the interval, drawn as step progressBase of a
        /// progress that ends at progressMax.
        /// </summary>
        public bool WaitDocReadiness(double interval, int progressBase, double progressMax)
        {
            return WaitUntilLoadedImpl(interval, progressBase, progressMax);
        }

        void WebBrowserClassAttach(WebBrowserClass webBrowser)
        {
            WebBrowserClassRemove();
            webBrowser.BeforeNavigate2 += WebBrowser2_BeforeNavigate2Event;
            webBrowser.NavigateComplete2 += WebBrowser2_NavigateComplete2;
            webBrowser.NavigateError += WebBrowser2_NavigateError;
            // Every download the page starts keeps a document pending until it completes.
            webBrowser.DownloadBegin += WebBrowser2_DocumentComplete;
            webBrowser.DownloadComplete += WebBrowser2_DocumentCompleteDecrement;
        }

        void WebBrowserClassDetach(WebBrowserClass webBrowser)
        {
            webBrowser.BeforeNavigate2 -= WebBrowser2_BeforeNavigate2Event;
            webBrowser.NavigateComplete2 -= WebBrowser2_NavigateComplete2;
            webBrowser.NavigateError -= WebBrowser2_NavigateError;
            webBrowser.DownloadBegin -= WebBrowser2_DocumentComplete;
            webBrowser.DownloadComplete -= WebBrowser2_DocumentCompleteDecrement;
            WebBrowserClassRemove();
        }

        void WebBrowser2_BeforeNavigate2Event(object sender, ref object url, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel)
        {
            WebBrowser2_BeforeNavigate(sender, ref url, ref flags, ref targetFrameName, ref postData, ref headers, ref cancel);
            WebBrowser2_BeforeNavigate2(sender, ref url);
        }
    }
}

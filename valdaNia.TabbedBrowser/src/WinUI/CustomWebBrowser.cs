using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SHDocVw;

namespace valdaNia.TabbedBrowser.WinUI {
    /// <summary>
    /// The browser control of one tab. It hosts the browser object the engine drives
    /// (ActiveXInstance, a WebBrowserClass) and keeps the state a tab shows: the status text and
    /// whether there is a page to go back to. Here the browser object is the stand-in
    /// WebBrowserClass of stubs/SHDocVw, which renders nothing, so the control paints only its
    /// background.
    /// </summary>
    public class CustomWebBrowser : Control {
        private readonly WebBrowserClass activeXInstance;

        private int pagesLoaded;

        private bool canGoBack;

        /// <summary>
        /// Raised when the browser starts and ends loading a page, the points where its status
        /// text changes.
        /// </summary>
        public event EventHandler StatusTextChanged;

        public CustomWebBrowser() {
            activeXInstance = new WebBrowserClass();
            activeXInstance.BeforeNavigate2 += ActiveXInstance_BeforeNavigate2;
            activeXInstance.NavigateComplete2 += ActiveXInstance_NavigateComplete2;
            activeXInstance.DocumentComplete += ActiveXInstance_DocumentComplete;
        }

        /// <summary>
        /// The browser object of this tab, as the engine takes it (MacroManager.WebBrowser).
        /// </summary>
        public WebBrowserClass ActiveXInstance {
            get { return activeXInstance; }
        }

        public string StatusText {
            get { return activeXInstance.StatusText ?? string.Empty; }
        }

        /// <summary>
        /// True once a second page has loaded in this tab. Going back through the history (here or
        /// by the engine) is not counted, so a GoBack that finds no page clears it.
        /// </summary>
        public bool CanGoBack {
            get { return canGoBack; }
        }

        public void Navigate(string url) {
            object flags = null, targetFrameName = null, postData = null, headers = null;
            activeXInstance.Navigate(url, ref flags, ref targetFrameName, ref postData, ref headers);
        }

        /// <summary>
        /// With no page to go back to, the browser is left as it is.
        /// </summary>
        public void GoBack() {
            if (!canGoBack) {
                return;
            }
            try {
                activeXInstance.GoBack();
            } catch (COMException) {
                canGoBack = false;
            }
        }

        private void ActiveXInstance_BeforeNavigate2(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel) {
            if (pDisp == activeXInstance) {
                StatusTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ActiveXInstance_NavigateComplete2(object pDisp, ref object URL) {
            if (pDisp == activeXInstance) {
                pagesLoaded++;
                canGoBack = pagesLoaded > 1;
            }
        }

        private void ActiveXInstance_DocumentComplete(object pDisp, ref object URL) {
            if (pDisp == activeXInstance) {
                StatusTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                activeXInstance.BeforeNavigate2 -= ActiveXInstance_BeforeNavigate2;
                activeXInstance.NavigateComplete2 -= ActiveXInstance_NavigateComplete2;
                activeXInstance.DocumentComplete -= ActiveXInstance_DocumentComplete;
            }
            base.Dispose(disposing);
        }
    }
}

using System;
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

        private string statusText = string.Empty;

        private bool canGoBack;

        public event EventHandler StatusTextChanged;

        public CustomWebBrowser() {
            activeXInstance = new WebBrowserClass();
            activeXInstance.StatusTextChange += OnStatusTextChange;
            activeXInstance.CommandStateChange += OnCommandStateChange;
        }

        /// <summary>
        /// The browser object of this tab, as the engine takes it (MacroManager.WebBrowser).
        /// </summary>
        public WebBrowserClass ActiveXInstance {
            get { return activeXInstance; }
        }

        public string StatusText {
            get { return statusText; }
        }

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
            if (CanGoBack) {
                activeXInstance.GoBack();
            }
        }

        private void OnStatusTextChange(string text) {
            statusText = text ?? string.Empty;
            StatusTextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The browser reports with CSC_NAVIGATEBACK whether its history allows going back.
        /// </summary>
        private void OnCommandStateChange(int command, bool enable) {
            if (command == (int)CommandStateChangeConstants.CSC_NAVIGATEBACK) {
                canGoBack = enable;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                activeXInstance.StatusTextChange -= OnStatusTextChange;
                activeXInstance.CommandStateChange -= OnCommandStateChange;
            }
            base.Dispose(disposing);
        }
    }
}

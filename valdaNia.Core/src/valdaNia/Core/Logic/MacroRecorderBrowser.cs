using System;
using mshtml;
using SHDocVw;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic
{
    /// <summary>
    /// How clicks are recorded: by the element's identifying attribute, or (Expert) by all of
    /// its attributes.
    /// </summary>
    public enum RecordClickMode
    {
        Conventional,
        Expert
    }

    /// <summary>
    /// The browser half of MacroRecorder: hooks the browser's navigation events to the recorder's
    /// handlers and the page's click and change events through AttachBrowserEvents.
    /// </summary>
    public partial class MacroRecorder
    {
        private void AttachRecorder(WebBrowserClass webBrowser, RecordClickMode clickMode, IntPtr webBrowserHwnd, IntPtr recorderHwnd)
        {
            if (webBrowser == null)
                return;

            webBrowser.BeforeNavigate2 += OnBrowserBeforeNavigate2;
            webBrowser.DocumentComplete += OnBrowserDocumentComplete;
            this.AttachBrowserEvents(webBrowser);
        }

        private void DetachRecorder(WebBrowserClass webBrowser, RecordClickMode clickMode)
        {
            this.DetachDocumentEvents();
            if (webBrowser == null)
                return;

            webBrowser.BeforeNavigate2 -= OnBrowserBeforeNavigate2;
            webBrowser.DocumentComplete -= OnBrowserDocumentComplete;
        }

        private void OnBrowserBeforeNavigate2(object pDisp, ref object url, ref object flags, ref object targetFrameName, ref object postData, ref object headers, ref bool cancel)
        {
            this.OnBeforeNavigate(url as string, flags is int ? (int)flags : 0, targetFrameName as string, ref postData, headers as string, ref cancel);
        }

        /// <summary>
        /// Only the top document's completion (sent by the browser itself) counts as window 0,
        /// frame 0; the completions of frames are left out.
        /// </summary>
        private void OnBrowserDocumentComplete(object pDisp, ref object url)
        {
            bool topDocument = ReferenceEquals(pDisp, MacroManager.Instance.WebBrowser);
            this.OnDocumentComplete(0, topDocument ? 0 : 1);
        }
    }
}

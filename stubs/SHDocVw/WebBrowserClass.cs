// Stand-in for the browser control (SHDocVw.WebBrowserClass): declarations; behaviour follows.
using System;

namespace SHDocVw
{
    public class WebBrowserClass : IWebBrowser2
    {
        public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;
        public event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
        public event DWebBrowserEvents2_DownloadBeginEventHandler DownloadBegin;
        public event DWebBrowserEvents2_DownloadCompleteEventHandler DownloadComplete;
        public event DWebBrowserEvents2_WindowStateChangedEventHandler WindowStateChanged;
        public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

        public object Document => null;
        public object Application => this;
        public bool Busy => false;
        public string LocationURL => "";
        public string LocationName => "";
        public tagREADYSTATE ReadyState => tagREADYSTATE.READYSTATE_UNINITIALIZED;
        public int HWND => 0;
        public int Width { get; set; }
        public int Height { get; set; }
        public bool FullScreen { get; set; }
        public bool TheaterMode { get; set; }
        public bool Resizable { get; set; }
        public string StatusText { get; set; }

        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers) => throw new NotImplementedException();
        public void Navigate(string URL) => throw new NotImplementedException();
        public void GoBack() => throw new NotImplementedException();
        public void GoForward() => throw new NotImplementedException();
        public void Refresh() => throw new NotImplementedException();
        public void Stop() { }
        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut) => throw new NotImplementedException();
        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, object pvaIn, object pvaOut) => ExecWB(cmdID, cmdexecopt, ref pvaIn, ref pvaOut);
        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt) => ExecWB(cmdID, cmdexecopt, null, null);
        public void PutProperty(string Property, object vtValue) { }
        public object GetProperty(string Property) => null;
        public void ClientToWindow(ref int pcx, ref int pcy) { }
        public void ShowBrowserBar(ref object pvaClsid, ref object pvarShow, ref object pvarSize) { }
    }
}

// Stand-in for the browser's SHDocVw COM interop (Interop.SHDocVw): the automation interface, the
// event delegate types and the enums the project's code names. The browser itself is WebBrowserClass.cs.
namespace SHDocVw
{
    public interface IWebBrowser2
    {
        object Document { get; }

        bool Busy { get; }

        string LocationURL { get; }
    }

    public enum OLECMDID
    {
        OLECMDID_SAVEAS = 4,
        OLECMDID_PRINT = 6,
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_DODEFAULT = 0,
        OLECMDEXECOPT_PROMPTUSER = 1,
        OLECMDEXECOPT_DONTPROMPTUSER = 2,
    }

    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4,
    }

    /// <summary>The commands whose state CommandStateChange reports.</summary>
    public enum CommandStateChangeConstants
    {
        CSC_UPDATECOMMANDS = -1,
        CSC_NAVIGATEFORWARD = 1,
        CSC_NAVIGATEBACK = 2,
    }

    public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object pDisp, ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers, ref bool Cancel);

    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object pDisp, ref object URL);

    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);

    public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object pDisp, ref object URL, ref object Frame, ref object StatusCode, ref bool Cancel);

    public delegate void DWebBrowserEvents2_NewWindow3EventHandler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl);

    public delegate void DWebBrowserEvents2_DownloadBeginEventHandler();

    public delegate void DWebBrowserEvents2_DownloadCompleteEventHandler();

    public delegate void DWebBrowserEvents2_WindowStateChangedEventHandler(uint dwWindowStateFlags, uint dwValidFlagsMask);

    public delegate void DWebBrowserEvents2_OnQuitEventHandler();

    public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(string Text);

    public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler(int Command, bool Enable);
}

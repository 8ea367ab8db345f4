// Stand-in for the valdaNia scripting interface's COM class (coclass of IvaldaNiaScripting, registered
// by the product's installer). The real one starts and commands a browser program, which is not
// rebuilt here: every call reports that no browser could be opened, so the editor's play path runs
// to its own error handling. Compiled into valdaNiaEditor (the interface is internal there).
namespace valdaNiaEditor
{
    internal class valdaNiaApp : IvaldaNiaScripting
    {
        private const int BrowserNotStarted = -1;
        private const string NoBrowser = "No browser program is available to the scripting interface here.";

        public int iimInit(object commandLine, bool openNewBrowser, object user, object password, object domain, int timeout) { return BrowserNotStarted; }
        public int iimOpen(object commandLine, bool openNewBrowser, int timeout) { return BrowserNotStarted; }
        public int iimDisplay(string inText, int timeout) { return BrowserNotStarted; }
        public int iimPlay(string inText, int timeout) { return BrowserNotStarted; }
        public int iimPlayCode(string code, int timeout) { return BrowserNotStarted; }
        public int iimExit(int timeout) { return BrowserNotStarted; }
        public int iimClose(int timeout) { return BrowserNotStarted; }
        public int iimSet(string var, string value) { return BrowserNotStarted; }
        public string iimGetLastError() { return NoBrowser; }
        public string iimGetErrorText() { return NoBrowser; }
        public string iimGetLastExtract(int index) { return string.Empty; }
        public string iimGetExtract(int index) { return string.Empty; }
        public long iimGetInterfaceVersion() { return 0; }
        public int iimTakeBrowserScreenshot(string path, int mode, int timeout) { return BrowserNotStarted; }
        public int iimGetLastPerformance(int index, out object name, out object value) { name = null; value = null; return BrowserNotStarted; }
        public string iimGetPerformance() { return string.Empty; }
        public int iimGetStopwatch(int index, out object label, out object timer) { label = null; timer = null; return BrowserNotStarted; }
        public ulong iimGetBrowserPid() { return 0; }
    }
}

// The browser's part in the example host: the site it gives its bars.
using System;
using SHDocVw;
using valdaNia.Core.WinApi.Declarations;

/// <summary>The browser's site for its bars: serves the browser of the tab (SID_SWebBrowserApp).</summary>
public sealed class BrowserSite : valdaNia.Core.ComInterop.Interfaces.IServiceProvider
{
    private readonly WebBrowserClass browser;

    public BrowserSite(WebBrowserClass browser)
    {
        this.browser = browser;
    }

    public int QueryService(ref Guid guidService, ref Guid riid, out object ppvObject)
    {
        ppvObject = guidService == ExplorerGUIDs.IID_IWebBrowserApp ? browser : null;
        return ppvObject != null ? 0 : unchecked((int)0x80004002);
    }
}

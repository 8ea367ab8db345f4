/*
 * Acts as an OLE client site for a web browser control so the host can supply ambient flags. The
 * constructor builds a BrowserOptions set, and GetAmbientValue reports its flags under dispatch id
 * -5512. AttachToBrowser and DetachFromBrowser set or clear the site, then notify the control that
 * this ambient property changed. The other client-site calls either accept and do nothing or
 * report E_NOTIMPL.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using SHDocVw;
using valdaNia.Core.Helpers.ComInterop;

[ComVisible(true)]
public sealed class BrowserClientSite : IOleClientSite
{
    BrowserOptions documentSettings;

    /// <summary>
    /// Starts from an options object built with an empty string, enables one option and clears the
    /// rest. Replacing it later through SetDocumentSettings changes what GetAmbientValue returns.
    /// NotifyAmbientPropertyChange must then be called for an attached browser to be told.
    /// </summary>
    public BrowserClientSite()
    {
        var settings = new BrowserOptions(string.Empty);

        settings.SetOption112(true);
        settings.SetOption384(false);
        settings.SetOption4096(false);
        settings.SetOption8192(false);
        settings.SetOption16384(false);
        settings.SetOption1073741824(false);
        settings.SetOptionMinValue(false);
        settings.SetText(string.Empty);
        this.SetDocumentSettings(settings);
    }

    public BrowserOptions GetDocumentSettings()
    {
        return this.documentSettings;
    }

    public void SetDocumentSettings(BrowserOptions value)
    {
        this.documentSettings = value;
    }

    /// <summary>
    /// Memeber-DispId mapping for Ambients
    /// </summary>
    /// <returns></returns>
    [DispId(-5512)]
    public int GetAmbientValue()
    {
        // Read on every call rather than cached, so whichever settings object is current decides
        // the value.
        return this.GetDocumentSettings().GetFlags();
    }

    /// <summary>
    /// Returns S_OK without saving anything. ShowObject, OnShowWindow and RequestNewObjectLayout
    /// likewise accept the call and do nothing.
    /// </summary>
    public Int32 SaveObject()
    {
        return 0;
    }

    public Int32 GetMoniker(UInt32 assign, UInt32 whichMoniker, out IMoniker moniker)
    {
        moniker = null;
        return -2147467263; // E_NOTIMPL
    }

    public Int32 GetContainer(out IOleContainer oleContainer)
    {
        oleContainer = this as IOleContainer;
        return 0;
    }

    public Int32 ShowObject()
    {
        return 0;
    }

    public Int32 OnShowWindow(bool show)
    {
        return 0;
    }

    public Int32 RequestNewObjectLayout()
    {
        return 0;
    }

    public void DetachFromBrowser(WebBrowserClass browser)
    {
        // Browsers that do not expose IOleObject are left untouched and no notification is sent.
        IOleObject oleObject = browser as IOleObject;
        if (oleObject != null)
        {
            oleObject.SetClientSite(null);
            this.NotifyAmbientPropertyChange(browser);
        }
    }

    public void AttachToBrowser(WebBrowserClass browser)
    {
        IOleObject oleObject = browser as IOleObject;
        if (oleObject != null)
        {
            oleObject.SetClientSite(this);
            this.NotifyAmbientPropertyChange(browser);
        }
    }

    public void NotifyAmbientPropertyChange(WebBrowserClass browser)
    {
        // The notification goes through the browser's Application object and is skipped when that
        // object does not expose IOleControl.
        IOleControl control = browser.Application as IOleControl;
        if (control != null)
        {
            control.OnAmbientPropertyChange(-5512);
        }
    }
}

/*
 * Opens an IE-based browser window, finds its WebBrowser object and tags that window so it can be
 * watched and later closed. LaunchBrowser starts mshta.exe with inline HTML holding a full-window
 * iframe, then polls for the new process's frame window and its browser object. AttachToWindow
 * takes an existing window instead. Both record the window handle and browser object, then store
 * the watch hook as a window property and set an "opened" status. Close and
 * ReleaseBrowserProperties undo this in reverse.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;
using SHDocVw;

public sealed class BrowserLauncher
{
    WebBrowserClass m_WebBrowser;
    IntPtr m_Hwnd = IntPtr.Zero;
    IntPtr m_WatchHook = IntPtr.Zero;

    public BrowserLauncher(IntPtr WatchHook) {
        m_WatchHook = WatchHook;
    }

    /// <summary>
    /// Passing attempt 0 means 20 tries. Each failed try sleeps 500 ms, so the default gives up
    /// after about 10 s, plus the initial 500 ms idle wait. On failure the process is killed and
    /// null is returned.
    /// </summary>
    public WebBrowserClass LaunchBrowser(bool extCheck, bool forceIeEngine, bool powerShellHostIframe, int attempt) {
        string browserOpenCmd = @"<!DOCTYPE html><html><body><iframe id=""browser""";
        browserOpenCmd += extCheck ? @"  src={}" : String.Empty;
        browserOpenCmd += forceIeEngine ? @"  x-ua-compatible=""ie=edge""" : String.Empty;
        browserOpenCmd += powerShellHostIframe ? @"  allow=""microphone; geolocation""" : String.Empty;
        browserOpenCmd += @" style=""position:fixed; top:0; left:0; bottom:0; right:0;"" border=""no""/></body></html>";
        ProcessStartInfo psi = new ProcessStartInfo
        {
            FileName = "mshta.exe",
            Arguments = browserOpenCmd,
            UseShellExecute = true,
        };

        // A 64-bit process swaps the executable for the path returned by GetIE64Path when IEUtils
        // reports that the IE frame is not 64-bit.
        if (Environment.Is64BitProcess && !IEUtils.Is64BitIEFrame()) {
            psi.FileName = IEUtils.GetIE64Path();
        }

        attempt = (attempt == 0) ? 20 : attempt;

        Process browserProcess = Process.Start(psi);
        browserProcess.WaitForInputIdle(500);

        for (int i = 0; i < attempt; i++)
        {
            // Exceptions are swallowed because the frame window may not exist yet; the loop
            // retries until a browser object is obtained.
            try {
                m_Hwnd = IEUtils.GetIEFrameHwndByProcessId((uint)browserProcess.Id);
                m_WebBrowser = IEUtils.GetWebBrowserFromHwnd(m_Hwnd, false);
            } catch (Exception) {
            }

            if (m_WebBrowser != null)
                break;

            Thread.Sleep(500);
        }

        // check error
        if (m_Hwnd == IntPtr.Zero || m_WebBrowser == null) {
            // Kill throws if the process has already exited or cannot be ended; both cases are
            // ignored, since null is returned either way.
            try   {
                browserProcess.Kill();
            }
            catch (Win32Exception) {}
            catch (InvalidOperationException) {
            }

            // return error
            return null;
        }

        SetWatchHookToWebBrowser();

        return m_WebBrowser; // return success
    }


    /// <summary>
    /// A zero handle throws ArgumentNullException. If no browser is found, null is returned, but
    /// m_Hwnd keeps the given handle and no hook is set.
    /// </summary>
    public WebBrowserClass AttachToWindow(IntPtr hwnd)
    {
        if (hwnd == IntPtr.Zero)        {
            throw new ArgumentNullException();
        }

        m_Hwnd = hwnd;

        m_WebBrowser = IEUtils.GetWebBrowserFromHwnd(hwnd, true);
        
        if (m_WebBrowser == null)
        {
            return null;
        }

        if (m_WebBrowser != null) {
            SetWatchHookToWebBrowser();
        }

        return m_WebBrowser;
    }

    /// <summary>
    /// Clearing m_Hwnd makes repeated calls do nothing. PostMessage only queues WM_CLOSE, so the
    /// window may still exist when this returns.
    /// </summary>
    public void Close() {
        if (m_Hwnd != IntPtr.Zero) {
            ReleaseBrowserProperties();
            User32Dll.PostMessage(m_Hwnd, Constants.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            m_Hwnd = IntPtr.Zero;
        }
    }

    public void ReleaseBrowserProperties()
    {
        try
        {
            // Failures are ignored because the browser may already be gone; the hook property is
            // removed regardless.
            m_WebBrowser.PutProperty(Constants.PROP_STATUS, Constants.PST_REQUEST_CLOSE);
        }
        catch (Exception)
        {
        }

        User32Dll.RemoveProp(m_Hwnd, Constants.PROP_HOOK);
    }

    void SetWatchHookToWebBrowser()
    {
        User32Dll.SetProp(m_Hwnd, Constants.PROP_HOOK, m_WatchHook);
        m_WebBrowser.PutProperty(Constants.PROP_STATUS, Constants.PST_OPENED);
    }
}

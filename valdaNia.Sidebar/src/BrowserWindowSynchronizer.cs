/*
 * Keeps the host form attached to the left edge of the browser window and mirrors window state
 * between the two. A 200 ms timer polls the browser, marshals itself onto the UI thread through
 * the macro manager's InvokeHelper, and copies the browser state to the form. It also repositions
 * the form, or moves it to a neighbouring screen when the browser goes maximized or full screen.
 * In the other direction, the form's move, resize and activate events push its position and state
 * to the browser. The suspended flag stops polling. Following only happens while the ready-state
 * flag is set and the browser is visible in the normal state.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using valdaNia.Core.Logic;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.WinAPI.Constants;

/// <summary>
/// BrowserWindowSynchronizer class keeps HostForm in step with the browser window
/// </summary>
public sealed class BrowserWindowSynchronizer
{
    /// <summary>
    /// Elapsed fires on a thread-pool thread, so the handler re-invokes itself on the UI thread
    /// before touching forms.
    /// </summary>
    private System.Timers.Timer m_activityTimer;

    /// <summary>
    /// Last host state acted on; SyncWindowState compares against it so ShowWindow is sent only on
    /// a change.
    /// </summary>
    private FormWindowState m_prevState;
    /// <summary>
    /// Last browser state seen by the timer; it makes the screen relocation run only on the
    /// transition into maximized.
    /// </summary>
    private FormWindowState m_prevWbWindowState;
    private HostForm m_AppControlWindow;
    private bool m_Suspended;
    private bool m_HackForReadyState;
    /// <summary>
    /// Taken only in Dispose, around unhooking events and disabling the timer.
    /// </summary>
    private readonly object m_timerLocker = new object();

    #region Construction

    public BrowserWindowSynchronizer(HostForm appControlWindow)
    {
        SetAppControlWindow(appControlWindow);
        SetSuspended(false);

        // Set minimized state to avoid all actions until 
        // window is foreground
        m_prevState = FormWindowState.Minimized;
        m_prevWbWindowState = FormWindowState.Minimized;

        HostForm().Activated += acWindow_Activated;
        HostForm().LocationChanged += acWindow_LocationChanged;
        HostForm().SizeChanged += acWindow_SizeChanged;

        // Polling starts at once. A tick before a macro manager exists falls into the catch in the
        // handler and returns.
        m_activityTimer = new System.Timers.Timer { Interval = 200 };
        m_activityTimer.Elapsed += m_activityTimer_Elapsed;
        m_activityTimer.Enabled = true;
    }

    public HostForm HostForm()
    {
        return m_AppControlWindow;
    }

    private void SetAppControlWindow(HostForm appControlWindow)
    {
        m_AppControlWindow = appControlWindow;
    }
    #endregion


    #region Windows Geometry

    public bool IsSuspended()
    {
        return m_Suspended;
    }

    public void SetSuspended(bool suspended)
    {
        m_Suspended = suspended;
    }

    // Macro manager object
    internal MacroManager GetMacroManager()
    {
        return (HostForm() == null) ? null : HostForm().GetMacroManager();
    }

    // Window handle getter
    public IntPtr GetBrowserHandle()
    {
        return (GetMacroManager() == null)
            ? IntPtr.Zero
            : GetMacroManager().WebBrowserHwnd;
    }


    // Is window maximized
    internal bool IsBrowserFullScreen() {
        try {
            var wb = GetMacroManager().WebBrowser;
            // Theater mode counts as full screen. A COMException from the browser object is
            // rethrown unchanged.
            return wb != null && (wb.FullScreen || wb.TheaterMode);
        }
        catch (System.Runtime.InteropServices.COMException) {
            throw;
        }
    }

    internal bool IsBrowserShown()
    {
        // A zero or stale handle fails IsWindow, so the later checks never run on it.
        return User32Dll.IsWindow(GetBrowserHandle())
            && User32Dll.IsWindowVisible(GetBrowserHandle())
            && WinFormsUtils.GetWindowState(GetBrowserHandle()) == FormWindowState.Normal
            && !IsBrowserFullScreen();
    }

    internal bool IsFollowingBrowser()
    {
        return m_HackForReadyState && IsBrowserShown();
    }

    internal void SetFollowBrowser(bool hack)
    {
        m_HackForReadyState = hack;
    }

    protected void Dispose(bool disposing)
    {
        if (disposing)
        {
            // freeup managed objects
            lock (m_timerLocker)
            {
                if (HostForm() != null)
                {
                    HostForm().Activated -= acWindow_Activated;
                    HostForm().LocationChanged -= acWindow_LocationChanged;
                    HostForm().SizeChanged -= acWindow_SizeChanged;
                }

                if (m_activityTimer != null) {
                    // The timer is only disabled here, not disposed.
                    m_activityTimer.Enabled = false;
                }
            }
        }
    }


    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    // Synchro sidebar <-> browser pars
    public void PositionHostForm(bool forTestPane)
    {
        // Example with forTestPane: working area left 0, host width 300, browser from 100 to 1100.
        // recLeft is 300 and wRight is 1100+300-100 = 1300, capped at the working area's right
        // edge. The browser then spans 300–1300. The host is then placed at browser left minus its
        // own width, with the browser's top and height.
        if (GetMacroManager() == null || !IsFollowingBrowser())
            return;

        // Get browser rectangle
        Rectangle newWbWindowRect = WinFormsUtils.GetWindowRect(GetBrowserHandle());

        if (forTestPane)
        {
            // Set new browser rectangle
            var desktopBounds = Screen.FromHandle(GetBrowserHandle());

            if (newWbWindowRect.Left < desktopBounds.WorkingArea.Left + HostForm().Width) {
                int recLeft = desktopBounds.WorkingArea.Left + HostForm().Width;
                int wRight = newWbWindowRect.Right + (desktopBounds.WorkingArea.Left + HostForm().Width)
                            - newWbWindowRect.Left;
                newWbWindowRect = new Rectangle(recLeft, newWbWindowRect.Top, Math.Min(wRight, desktopBounds.WorkingArea.Right) - recLeft, newWbWindowRect.Height);

                WinFormsUtils.MoveWindowWithoutActivating(GetBrowserHandle(), newWbWindowRect);
            }
        }

        HostForm().Bounds = new Rectangle(newWbWindowRect.Left - HostForm().Bounds.Width, newWbWindowRect.Top, HostForm().Bounds.Width, newWbWindowRect.Height);
    }


    // Synchro sidebar <-> browser
    public void SyncWindowState(bool sideBarVisualisation)
    {
        if (!User32Dll.IsWindow(GetBrowserHandle()) || !User32Dll.IsWindowVisible(GetBrowserHandle()))
            return;

        // Maximized has no case, so the browser is left as is, but m_prevState still records it.
        if (m_prevState != HostForm().WindowState && (IsFollowingBrowser() || sideBarVisualisation))
        {
            m_prevState = HostForm().WindowState;

            switch (HostForm().WindowState)
            {
                case FormWindowState.Normal:
                    {
                        User32Dll.ShowWindow(GetBrowserHandle(), ShowWindowFlags.SW_RESTORE);
                    }
                    break;

                case FormWindowState.Minimized:
                    {
                        // This call should only minmize website window
                        User32Dll.ShowWindow(GetBrowserHandle(), ShowWindowFlags.SW_MINIMIZE);
                    }
                    break;
            }
        }

        if (IsFollowingBrowser() || sideBarVisualisation)
        {
            // The inverse of PositionHostForm: the browser starts at the host's right edge, keeps
            // its own width and takes the host's top and height.
            Rectangle rect = WinFormsUtils.GetWindowRect(GetBrowserHandle());
            Rectangle newSideBarRect = new Rectangle(HostForm().Bounds.Right, HostForm().Bounds.Top, rect.Width, HostForm().Bounds.Height);
            WinFormsUtils.MoveWindowWithoutActivating(GetBrowserHandle(), newSideBarRect);
        }
    }

    // Show or open browser window
    public void SetHostVisible(bool show, bool forPlayingMacro)
    {
        if (show)
        {
            SetSuspended(false);
            HostForm().Visible = true;
            WinFormsUtils.ForceForegroundWindow(HostForm().Handle);
        }
        else
        {
            // Suspending first stops timer ticks from restoring or repositioning the form while it
            // is being hidden.
            SetSuspended(true);

            HostForm().TouchEmbeddedConsoleObjects(forPlayingMacro);

            HostForm().Visible = false;
        }
    }

    public void HideBrowser()
    {
        User32Dll.ShowWindow(GetBrowserHandle(), ShowWindowFlags.SW_HIDE);
        SetHostVisible(false, false);
    }

    void ResizeAndMoveBrowserWindow() 
    {
        // With one screen there is no neighbour to move to, so the host stays where it is.
        if (Screen.AllScreens.Length <= 1)
            return;

        var wbRect = WinFormsUtils.GetWindowRect(GetBrowserHandle());
        var desktopBounds = Screen.FromRectangle(wbRect);
        // Both rectangles become the full screen bounds; acRect is then narrowed to a host-wide
        // strip at the screen's left edge.
        wbRect = desktopBounds.Bounds;
        var acRect = desktopBounds.Bounds;

        acRect.Width = HostForm().Width;

        var neighborsRect = new System.Collections.Generic.List<Rectangle>();
        var trialRect = acRect;

        // Four candidates: left of, right of, above and below the screen. On a 1920-wide screen
        // with a 300-wide host, the left candidate starts at x=-300 and the right one at x=1920.
        trialRect.Offset(-HostForm().Width, 0);
        neighborsRect.Add(trialRect);
        trialRect = acRect;
        trialRect.Offset(wbRect.Width, 0);
        neighborsRect.Add(trialRect);
        trialRect = acRect;
        trialRect.Offset(0, -HostForm().Height);
        neighborsRect.Add(trialRect);
        trialRect = acRect;
        trialRect.Offset(0, wbRect.Height);
        neighborsRect.Add(trialRect);

        // The first candidate on a different screen whose visible part meets the host's minimum
        // size wins, checked in the order left, right, above, below.
        foreach (var rect in neighborsRect) {
            var screen = Screen.FromRectangle(rect);
            if (Screen.Equals(screen, desktopBounds))
                continue;
            var intersection = Rectangle.Intersect(rect, screen.Bounds);
            if (intersection.Width < HostForm().MinimumSize.Width || 
                intersection.Height < HostForm().MinimumSize.Height)
                continue;
            WinFormsUtils.MoveWindowWithoutActivating(HostForm().Handle, intersection);
            break;
        }
    }


    void m_activityTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        if (IsSuspended())
            return;

        try
        {
            // Any failure here, such as no macro manager yet, ends the tick silently.
            if (GetMacroManager().InvokeHelper.InvokeRequired)
            {
                GetMacroManager().InvokeHelper.Invoke(new Action(() => m_activityTimer_Elapsed(sender, e)));
                return;
            }
        }
        catch
        {
            return;
        }

        FormWindowState windState = WinFormsUtils.GetWindowState(GetBrowserHandle());
        // Full-screen and theater mode are treated as maximized so they trigger the screen
        // relocation.
        if (IsBrowserFullScreen())
            windState = FormWindowState.Maximized;

        if (windState == FormWindowState.Maximized)
        {
            if (m_prevWbWindowState != windState)
                ResizeAndMoveBrowserWindow();
        }
        else if (m_HackForReadyState)
        {
            // The host copies the browser's state only while the ready-state flag is set.
            HostForm().WindowState = windState;
        }

        m_prevState = HostForm().WindowState; 
        m_prevWbWindowState = windState;

        // Repositioning and z-order work only apply while the browser is in the normal state.
        if (windState != FormWindowState.Normal) 
            return;

        PositionHostForm(false);
 
        // When the browser is active, the host is raised beside it without taking focus.
        if (User32Dll.GetActiveWindow() == GetBrowserHandle())
        {
            WinFormsUtils.BringToFrontWithoutActivating(HostForm().Handle);
        }
    }

    private void acWindow_Activated(object sender, EventArgs e)
    {
        // The browser is raised with the host but not activated, so the host keeps focus.
        if (IsFollowingBrowser() && User32Dll.IsWindow(GetBrowserHandle()))
            WinFormsUtils.BringToFrontWithoutActivating(GetBrowserHandle());
    }

    private void acWindow_LocationChanged(object sender, EventArgs e)
    {
        // Runs SyncWindowState(false), which acts only while following the browser.
        SyncWindowState(false);
    }

    private void acWindow_SizeChanged(object sender, EventArgs e)
    {
        // Runs SyncWindowState(false), which acts only while following the browser.
        SyncWindowState(false);
    }

    #endregion
}

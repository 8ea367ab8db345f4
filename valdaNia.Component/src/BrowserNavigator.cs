/*
 * Waits for embedded SHDocVw/MSHTML browser controls and their frames to finish loading while the
 * message loop keeps running. Browser event handlers feed shared state: download events move a
 * pending-download counter, navigate-start and document-complete track the navigating browser and
 * clear the paused flag, and navigate errors record a status code. Every wait goes through
 * WaitLoop, which polls a condition, pumps messages, reacts to pause, stop and cancel, and reports
 * progress. NavigateAndWait builds on these and turns a recorded error status, or a timeout with
 * downloads still pending, into exceptions.
 */
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.WinAPI.Structs;
using mshtml;
using SHDocVw;
using System;
using System.Reflection;
using System.Runtime.InteropServices;

public sealed partial class BrowserNavigator
{
    /// <summary>
    /// Downloads begun but not yet completed. OnDownloadComplete never takes it below zero, and
    /// IsNavigationComplete resets it to zero when the document can't be read.
    /// </summary>
    private int pendingDownloads;

    /// <summary>
    /// Status from the last navigate error. At 400 or more, or below zero, NavigateAndWait throws
    /// and resets it to zero.
    /// </summary>
    private int lastStatusCode;

    /// <summary>
    /// Set by CancelWait and checked on each WaitLoop pass. WaitLoop clears it on entry and in its
    /// finally block, so a cancel affects only a wait already running.
    /// </summary>
    private bool waitCancelled;

    /// <summary>
    /// Sender of the first navigate-start event while none is tracked; OnDocumentComplete clears it
    /// when that same object completes.
    /// </summary>
    private object navigatingBrowser;

    private MacroHost host;

    /// <summary>
    /// While true, IsNavigationComplete reports not complete even with no pending downloads; a
    /// document-complete event from the tracked browser clears it.
    /// </summary>
    private bool paused;

    /// <summary>
    /// When true, navigate errors from any sender are recorded, not only those from the tracked
    /// browser.
    /// </summary>
    private bool silent;

    /// <summary>
    /// The three static delegates are cached never-true conditions shared by all instances, created
    /// lazily on first use, so waits built on them run until timeout, cancel or an exception.
    /// </summary>
    private static Func<bool> waitForCondition;

    private static Func<bool> settleCondition;

    private static Func<bool> delayCondition;

    public MacroHost GetHost()
    {
        return host;
    }

    public void SetHost(MacroHost host)
    {
        this.host = host;
    }

    public bool GetPaused()
    {
        return paused;
    }

    public void SetPaused(bool paused)
    {
        this.paused = paused;
    }

    public bool GetSilent()
    {
        return silent;
    }

    public void SetSilent(bool silent)
    {
        this.silent = silent;
    }

    /// <summary>
    /// Pure delay of timeout milliseconds that keeps messages pumping. The condition never holds,
    /// so only the timeout, a cancel or an exception ends it.
    /// </summary>
    public void WaitFor(double timeout, bool showProgress)
    {
        if (waitForCondition == null)
        {
            waitForCondition = new Func<bool>(NeverReady);
        }
        WaitUntil(waitForCondition, timeout, showProgress, true);
    }

    /// <summary>
    /// Returns true if the condition was met before the measured time reached the timeout; progress
    /// starts at offset 0 with the timeout as total.
    /// </summary>
    public bool WaitUntil(Func<bool> condition, double timeout, bool showProgress, bool pumpMessages)
    {
        return WaitLoop(condition, timeout, showProgress, 0, timeout, pumpMessages);
    }

    /// <summary>
    /// Returns false if the frame has no window or browser, or if COM access fails; otherwise waits
    /// up to the host's timeout for the frame's browser to report completion.
    /// </summary>
    public bool CheckFrame(IHTMLFrameBase2 frame, bool showProgress)
    {
        FrameWaitContext waitContext = new FrameWaitContext();
        waitContext.owner = this;
        bool result;
        try
        {
            IHTMLWindow2 window = frame.contentWindow;
            if (window == null)
            {
                return false;
            }
            waitContext.FrameBrowser = BrowserDocuments.GetWindowBrowser(window);
            if (waitContext.FrameBrowser == null)
            {
                return false;
            }
            result = WaitUntil(new Func<bool>(waitContext.CheckFrameComplete), GetHost().GetAutomationHost().GetTimeout(), showProgress, true);
        }
        catch (InvalidComObjectException)
        {
            return false;
        }
        catch (InvalidCastException)
        {
            return false;
        }
        if (!result)
        {
            Logger.LogTrace(StringTable.GetString(-1313117782), new object[0]);
        }
        return result;
    }

    public bool WaitForBrowser(WebBrowserClass browser)
    {
        return NavigateAndWait(browser, true);
    }

    /// <summary>
    /// The two listed product kinds use WinForms DoEvents. Otherwise each message found by
    /// PeekMessage is fetched with GetMessage and translated and dispatched only when GetMessage
    /// returns above zero. Any exception is swallowed, so pumping never fails the caller.
    /// </summary>
    public static void PumpMessages(ApartmentFlags flags)
    {
        if (MacroHost.GetProductKind() == BrowserKind.valdaNiaBrowser || MacroHost.GetProductKind() == BrowserKind.valdaNiaComponent)
        {
            System.Windows.Forms.Application.DoEvents();
            return;
        }
        try
        {
            MSG msg;
            while (NativeMethods.PeekMessage(out msg, 0, 0u, 0u, flags))
            {
                if (NativeMethods.GetMessage(out msg, IntPtr.Zero, 0u, 0u) > 0u)
                {
                    NativeMethods.TranslateMessage(ref msg);
                    NativeMethods.DispatchMessage(ref msg);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// A null browser counts as complete. When the document is null or unreadable, the counter is
    /// reset so stale downloads can't block. The one COM error code tested means not complete yet.
    /// Otherwise the result is true only with no pending downloads and the paused flag clear.
    /// </summary>
    internal bool IsNavigationComplete(IWebBrowser2 browser)
    {
        if (browser == null)
        {
            return true;
        }
        try
        {
            if (browser.Document == null)
            {
                pendingDownloads = 0;
            }
        }
        catch (InvalidComObjectException)
        {
            pendingDownloads = 0;
        }
        catch (COMException ex)
        {
            if (ex.ErrorCode == -2147467259)
            {
                return false;
            }
            pendingDownloads = 0;
        }
        catch (InvalidCastException)
        {
            pendingDownloads = 0;
        }
        if (pendingDownloads == 0)
        {
            return !GetPaused();
        }
        return false;
    }

    /// <summary>
    /// Each pass waits about 5 ms with messages pumped so queued browser events arrive, then checks
    /// completion. If not complete it waits up to the host timeout and repeats only if that wait
    /// succeeded. So the loop ends either complete with completed false, or timed out.
    /// </summary>
    internal bool NavigateAndWait(WebBrowserClass browser, bool showProgress)
    {
        Func<bool> condition = null;
        BrowserWaitContext waitContext = new BrowserWaitContext();
        waitContext.browser = browser;
        waitContext.owner = this;
        bool completed = false;
        ExecutionContext context = GetHost().GetAutomationHost();
        do
        {
            if (settleCondition == null)
            {
                settleCondition = new Func<bool>(NeverSettled);
            }
            WaitUntil(settleCondition, 5.0, showProgress, true);
            if (IsNavigationComplete(waitContext.browser))
            {
                break;
            }
            if (condition == null)
            {
                condition = new Func<bool>(waitContext.CheckBrowserComplete);
            }
            completed = WaitUntil(condition, context.GetTimeout(), showProgress, true);
        }
        while (completed);
        // A recorded error wins over a timeout. Codes of 400 or more are formatted as numbers, and
        // negative codes are looked up by name in NavigateErrors and mapped to their description.
        // The code is reset before the throw so it is not reported again.
        string errorMessage = string.Empty;
        if (lastStatusCode >= 400)
        {
            errorMessage = string.Format(StringTable.GetString(-1313117805), lastStatusCode);
        }
        else if (lastStatusCode < 0)
        {
            errorMessage = DescriptionHelper.GetMemberDescription(typeof(NavigateErrors), Enum.GetName(typeof(NavigateErrors), lastStatusCode)) ?? string.Empty;
        }
        if (!string.IsNullOrEmpty(errorMessage))
        {
            lastStatusCode = 0;
            throw new SaveAsException(context.GetCurrentLine(), string.Format(StringTable.GetString(-1313117827), errorMessage), -1350, false);
        }
        // Reached only after a timed-out wait with downloads still pending. The timeout is divided
        // by 1000 for the message; for example 30000 gives 30.
        if (pendingDownloads > 0 && !completed)
        {
            Logger.LogTrace(StringTable.GetString(-1313117857), new object[] { waitContext.browser.ReadyState });
            throw new AlertMessage(context.GetCurrentLine(), string.Format(StringTable.GetString(-1313117927), context.GetTimeout() / 1000), ErrorCode.PageLoadTimeout);
        }
        return IsNavigationComplete(waitContext.browser);
    }

    /// <summary>
    /// Delay that shows progress from an offset. Progress is elapsed plus offset times timeout:
    /// with offset 2, timeout 1000 and 300 ms elapsed, it reports 2300 out of progressTotal.
    /// </summary>
    internal bool WaitDelay(double timeout, int progressOffset, double progressTotal)
    {
        if (delayCondition == null)
        {
            delayCondition = new Func<bool>(NeverDone);
        }
        return WaitLoop(delayCondition, timeout, true, progressOffset, progressTotal, true);
    }

    internal void ReleaseBrowser(WebBrowserClass browser)
    {
        SafeInvoke(browser, new Action<WebBrowserClass>(ReleaseBrowserCore));
    }

    internal void ResetBrowser(WebBrowserClass browser)
    {
        SafeInvoke(browser, new Action<WebBrowserClass>(ResetBrowserCore));
    }

    /// <summary>
    /// Runs the action on the browser. A null browser, or a COM, cast or reflection-invocation
    /// failure, resets the download counter and status code instead of propagating.
    /// </summary>
    private void SafeInvoke(WebBrowserClass browser, Action<WebBrowserClass> action)
    {
        Action fallback = new Action(ResetCounters);
        if (browser == null)
        {
            fallback();
            return;
        }
        try
        {
            action(browser);
        }
        catch (COMException)
        {
            fallback();
        }
        catch (InvalidCastException)
        {
            fallback();
        }
        catch (TargetInvocationException)
        {
            fallback();
        }
    }

    private void CancelWait()
    {
        waitCancelled = true;
    }

    /// <summary>
    /// Times are in milliseconds, and a negative timeout removes the time limit. Elapsed is
    /// measured at the top of each pass, so the final check uses the last sampled value. With an
    /// interactive tab manager no messages are pumped here.
    /// </summary>
    private bool WaitLoop(Func<bool> condition, double timeout, bool showProgress, int progressOffset, double progressTotal, bool pumpMessages)
    {
        waitCancelled = false;
        if (GetHost().GetTabManager().IsInteractive())
        {
            pumpMessages = false;
        }
        ExecutionContext context = GetHost().GetAutomationHost();
        DateTime start = DateTime.UtcNow;
        double elapsed = 0.0;
        try
        {
            try
            {
                while (!condition() && !waitCancelled && (timeout < 0.0 || elapsed < timeout))
                {
                    elapsed = (DateTime.UtcNow - start).TotalMilliseconds;
                    if (pumpMessages)
                    {
                        PumpMessages(ApartmentFlags.None);
                    }
                    // When nothing is queued, sleeping 1 ms keeps the loop from spinning hard
                    // while the host is paused or stopped.
                    if (GetHost().IsPausedOrStopped())
                    {
                        if (!NativeMethods.HasQueuedMessages())
                        {
                            System.Threading.Thread.Sleep(1);
                        }
                        context.CheckPauseOrStop();
                    }
                    if (GetHost().IsPaused())
                    {
                        if (showProgress)
                        {
                            context.UpdateWaitProgress(true, (int)(elapsed + progressOffset * timeout), (int)progressTotal);
                        }
                        // The step-timeout check runs only while the host is paused, measured from
                        // the step's start time; a timeout of zero or less, or no start time,
                        // disables it.
                        if (context.GetStepTimeout() > 0 && context.GetStepStartTime().HasValue && (DateTime.UtcNow - context.GetStepStartTime().Value).TotalMilliseconds > context.GetStepTimeout())
                        {
                            throw new WaitTimeoutException(context.GetCurrentLine(), string.Format(StringTable.GetString(-1313118036), context.GetStepTimeout() / 1000), ErrorCode.WaitTimeout);
                        }
                    }
                }
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the inner exception so callers see the failure raised inside the loop
                // rather than the reflection wrapper.
                throw ex.InnerException;
            }
        }
        finally
        {
            if (showProgress)
            {
                context.SetWaitProgress(false);
            }
            waitCancelled = false;
        }
        // If the condition held on the first check, elapsed is still 0, so the result is true for
        // any positive timeout.
        return elapsed < timeout;
    }

    /// <summary>
    /// The one COM error code tested is treated as busy; any other COM error is rethrown.
    /// </summary>
    internal bool IsBusy(IWebBrowser2 browser)
    {
        bool busy = false;
        try
        {
            busy = browser.Busy;
        }
        catch (COMException ex)
        {
            if (ex.ErrorCode != -2147418111)
            {
                throw;
            }
            busy = true;
        }
        return busy;
    }

    private void OnNavigateError(object sender, ref object url, ref object frame, ref object statusCode, ref bool cancel)
    {
        if (GetSilent() || sender == navigatingBrowser)
        {
            lastStatusCode = (int)statusCode;
        }
    }

    /// <summary>
    /// Paired with OnDownloadComplete; their difference is the pending count that completion checks
    /// wait on.
    /// </summary>
    private void OnDownloadBegin()
    {
        pendingDownloads++;
    }

    private void OnDocumentComplete(object sender, ref object url)
    {
        if (navigatingBrowser != null && navigatingBrowser == sender)
        {
            navigatingBrowser = null;
            SetPaused(false);
        }
    }

    private void OnDownloadComplete()
    {
        if (pendingDownloads > 0)
        {
            pendingDownloads--;
        }
    }

    private void OnNavigateStarted(object sender, ref object url)
    {
        if (navigatingBrowser == null)
        {
            navigatingBrowser = sender;
        }
    }

    private static bool NeverReady()
    {
        return false;
    }

    private static bool NeverSettled()
    {
        return false;
    }

    private static bool NeverDone()
    {
        return false;
    }

    private void ResetCounters()
    {
        pendingDownloads = 0;
        lastStatusCode = 0;
    }

    /// <summary>
    /// Hold the browser and owner so the completion checks can be passed to WaitUntil as
    /// parameterless delegates.
    /// </summary>
    private sealed class FrameWaitContext
    {
        public IWebBrowser2 FrameBrowser;

        public BrowserNavigator owner;

        public bool CheckFrameComplete()
        {
            return owner.IsNavigationComplete(FrameBrowser);
        }
    }

    private sealed class BrowserWaitContext
    {
        public BrowserNavigator owner;

        public WebBrowserClass browser;

        public bool CheckBrowserComplete()
        {
            return owner.IsNavigationComplete(browser);
        }
    }
}

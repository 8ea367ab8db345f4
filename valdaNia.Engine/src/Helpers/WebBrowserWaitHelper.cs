using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using mshtml;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Logic;
using valdaNia.Utils.Helpers;
using valdaNia.Utils.WinApi.Declarations;
using SHDocVw;

namespace valdaNia.Engine.Helpers
{
    /// <summary>
    /// Contains utilities, used to wait for the webbrowser/document/window loading.
    /// </summary>
    public static partial class WebBrowserWaitHelper
    {
        /// <summary>
        /// Count of frames or windows still loading; zero means the page counts as loaded. A null
        /// Document resets it to zero.
        /// </summary>
        private static int m_InternalUnloadedWindowsCounter;

        #region Constants

        public static class Constants
        {
            public const string MsgMacroTimeout = "A timeout of {0} seconds set by !TIMEOUT_MACRO variable has exceeded.";
            public const string MsgPageTimeout = "A timeout of {0} seconds set by !TIMEOUT_PAGE variable has exceeded.";
            public const int NavigateDetectionDelay = 100;
            public const int WaitingSleepTime = 50;
        }

        #endregion

        #region Public utilities

        /// <summary>
        /// Waits for the specified amount of time.
        /// </summary>
        public static void Wait(double milliseconds, bool showProgress = true)
        {
            // The predicate never becomes true, so this runs until the full interval has passed
            // and always returns false.
            WaitUntil(() => false, milliseconds, showProgress);
        }

        /// <summary>
        /// Waits until page load finished
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="showProgress"></param>
        /// <returns></returns>
        public static bool WaitUntilFrameLoaded(IHTMLFrameBase2 frame, bool showProgress)
        {
            bool result;

            try
            {
                var window = IEWindowHelper.GetContentWindow(frame);
                if (window == null)
                    return false;

                var webBrowser = IEWindowHelper.GetWebBrowser(window);
                if (webBrowser == null)
                    return false;

                // TimeoutPage is passed as the wait interval in milliseconds; a negative value
                // waits with no limit until the page loads.
                result = WaitUntil(() => IsPageLoaded(webBrowser), MacroManager.Instance.Player.TimeoutPage, showProgress);
            }
            catch (InvalidComObjectException) // when web browser was closed
            {
                // Fires when the browser COM object has been released, for example after the
                // browser was closed; reported as not loaded and no timeout is logged.
                return false;
            }

            if (!result)
                Logger.WriteLog(DebugMessages.MessageTimeoutOfPageLoading);
            return result;
        }

        public static bool WaitUntilLoaded(WebBrowserClass webBrowser)
        {
            return WaitUntilLoaded(webBrowser, true);
        }

        public static bool IsPageLoaded(IWebBrowser2 webBrowser)
        {
            // Before downloading pages.
            if (webBrowser == null)
                return true;

            // A browser with no document has nothing pending, so any stale count is cleared and
            // the page counts as loaded.
            if (webBrowser.Document == null)
                m_InternalUnloadedWindowsCounter = 0;

            return m_InternalUnloadedWindowsCounter == 0;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Waits until the specified predicate will be completed.
        /// </summary>
        public static bool WaitUntil(
            Func<bool> waitDelegate, double timeout,
            bool showProgress)
        {
            bool result = false;

            // The result is only meaningful if InvokeAsync has run the delegate before returning;
            // otherwise false is returned.
            MacroManager.Instance.InvokeHelper.InvokeAsync(
                () =>
                {
                    result = waitAsync(waitDelegate, timeout, showProgress);
                });

            return result;
        }

        public static void WaitUntilLoadCheckInterval(
            double loadCheckInterval, int checkCount,
            double totalTimeout)
        {
            // Always waits out the whole interval, because the predicate never returns true;
            // checkCount only shifts the progress shown.
            MacroManager.Instance.InvokeHelper.InvokeAsync(
                () =>
                {
                    var waitDelegate = new Func<bool>(
                        () =>
                        {
                            return false;
                        });

                    waitAppSleepInterval(
                        waitDelegate, loadCheckInterval, true, checkCount, totalTimeout);
                });
        }

        /// <summary>
        /// Asynchronously waits until predicate is let through.
        /// Normally, it is PageLoaded.
        /// </summary>
        /// <param name="waitDelegate">
        /// Predicate until which we must wait.
        /// </param>
        /// <param name="timeout">
        /// Timeout in milliseconds, after which the waiting will be stopped.
        /// </param>
        private static bool waitAsync(Func<bool> waitDelegate, double timeout, bool showProgress)
        {
            // A plain wait has no earlier check rounds, so progress starts at zero and the
            // interval equals the total timeout.
            const int StandardCheckCount = 0;

            return waitAppSleepInterval(
                waitDelegate, timeout, showProgress, StandardCheckCount, timeout);
        }

        /// <summary>
		/// Waits AppSleep interval until the specified predicate will be completed.
		/// </summary>
		/// <param name="waitDelegate">
		/// Predicate that stops waiting when it will be True.
		/// </param>
		/// <param name="appSleepCustomInterval">
		/// AppSleep interval to wait.
		/// </param>
		/// <param name="totalTimeout">
		/// Total timeout reported with the wait progress.
		/// </param>
		private static bool waitAppSleepInterval(Func<bool> waitDelegate,
			double appSleepCustomInterval, bool showProgress,
			int checkDelegateCount, double totalTimeout)
		{
			var player = MacroManager.Instance.Player;

			var startTime = DateTime.UtcNow;
			double timePassed = 0;
			try
			{
                DateTime LoopStart;
				// A negative interval removes the time limit, leaving only the predicate or a
				// macro timeout to end the loop.
				while (!waitDelegate() && ((appSleepCustomInterval < 0) || (timePassed < appSleepCustomInterval)))
				{
                    LoopStart = DateTime.UtcNow;

                    // timePassed is sampled before DoEvents and Sleep, so it can trail real time
                    // by one pass of the loop.
                    timePassed = (LoopStart - startTime).TotalMilliseconds;
					// Pumps messages so the browser can finish loading and raise its events on
					// this thread while waiting.
					Application.DoEvents();

                    if (MacroManager.Instance.IsPlayingOrPaused())
                    {
                        // Sleeps only when no input is queued, so the UI stays responsive while
                        // CPU use stays low.
                        if (!User32Dll.GetInputState())
                            Thread.Sleep(Constants.WaitingSleepTime);

                        // Rethrows an error stored earlier, such as a stop request, so the wait
                        // can end before the predicate passes.
                        player.ThrowDeferredException();
                    }

					// While paused, progress and macro timeout checks are skipped, but the wait
					// keeps looping.
					if (!MacroManager.Instance.IsPlaying()) continue;

					if (showProgress)
						player.UpdateAppSleepProgress(true, (int)(timePassed + checkDelegateCount * appSleepCustomInterval), (int)totalTimeout);

					// TimeoutMacro is in milliseconds and counts from the start of the current
					// play loop, not from this wait.
					if (
						(player.TimeoutMacro > 0)
						&& (player.PlayLoopStartTime != null)
						&& ((DateTime.UtcNow - player.PlayLoopStartTime.Value).TotalMilliseconds > player.TimeoutMacro)
						)
					{
						throw new MacroTimeoutException(player.CurrentCommand,
						                               string.Format(Constants.MsgMacroTimeout, player.TimeoutMacro/1000));
					}
				}
            }
            catch (TargetInvocationException invocationException)
            {
                // Extract thrown exception in order to make exception handling results consistent
                // when both in synchronous and asynchronous commands execution.
                throw invocationException.InnerException;
            }
            finally
            {
                // Hides the progress display on every exit path, including a timeout or a rethrown
                // exception.
                if (showProgress)
                    player.UpdateAppSleepProgress(false);
            }

			// True means the predicate passed before the interval ran out. With a negative
			// interval the loop only ends when the predicate passes, so this is true.
			return (appSleepCustomInterval < 0) || (timePassed < appSleepCustomInterval);
		}

		#endregion

		#region Private utilities

        private static void incrementDocCompleteCounter()
        {
            m_InternalUnloadedWindowsCounter++;
            Logger.WriteDebug("IMCONN; DOCUMENT COMPLETE: [counter={0}]", m_InternalUnloadedWindowsCounter);
        }

        private static void decrementDocCompleteCounter(object window, ref object url)
        {
            // Sets the counter to zero rather than decrementing it; a completed top-level
            // navigation leaves no pending frames.
            m_InternalUnloadedWindowsCounter = 0;
            Logger.WriteDebug("IMCONN; NAVIGATE COMPLETE2: [counter={0}]", m_InternalUnloadedWindowsCounter);
        }

        private static void decrementUnloadedWindowsCounter()
        {
            // Stays at zero or above, so an extra unload event cannot push the counter negative.
            if (m_InternalUnloadedWindowsCounter > 0)
                m_InternalUnloadedWindowsCounter--;
            Logger.WriteDebug("IMCONN; WINDOW UNLOAD: [counter={0}]", m_InternalUnloadedWindowsCounter);
        }

        #endregion
    }

    /// <summary>
    /// Represents wildcard expression in macro script.
    /// </summary>
    public class Wildcard : Regex
    {
        public Wildcard(string pattern) : base(WildcardToRegex(pattern))
        {
        }

        public Wildcard(string pattern, RegexOptions options)
            : base(WildcardToRegex(pattern), options)
        {
        }

        /// <summary>
        /// Converts wildcard expression to regular expresion.
        /// </summary>
        public static string WildcardToRegex(string pattern)
        {
            // Reserved characters are restored before escaping, so they match literally.
            pattern = StringUtils.RestoreReservedCharacters(pattern, false);

            // Example:
            // HELLOWORLD(dA*) --> ^HELLOWORLD(dA.*)$
            return @"^" + Escape(pattern)
                .Replace("\\*", ".*")
                .Replace("\\?", ".") + @"$";
        }
    }
}

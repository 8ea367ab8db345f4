/*
 * Polls every 100 ms for two browser download prompts: a visible notification bar under the
 * browser window whose download manager reports a file name, and, on a 64-bit IE frame only, a
 * message-box-class window with the before-download title in the browser's process. Timer
 * callbacks are re-invoked onto the InvokeHelper's thread before any state is touched.
 * StartWatching clears the tick count and both found handles before enabling the timer. Polling
 * ends on timeout, on StopWatching, or once the notification bar is found. Each found handle
 * raises its event at most once per watch and travels in DialogShownEventArgs.
 */
using System;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.Helpers
{
    /// <summary>
    /// Immutable carrier for the window handle that was found; the handle is set once in the
    /// constructor and only read afterwards.
    /// </summary>
    public class DialogShownEventArgs : EventArgs
    {
        private IntPtr _notificationBarHwnd;

        public DialogShownEventArgs(IntPtr hWndNotificationBar)
        {
            this.SetNotificationBarHwnd(hWndNotificationBar);
        }

        public IntPtr NotificationBarHwnd
        {
            get
            {
                return this._notificationBarHwnd;
            }
        }

        private void SetNotificationBarHwnd(IntPtr hWnd)
        {
            this._notificationBarHwnd = hWnd;
        }
    }

    public class IE9DownloadWatcher
    {
        /// <summary>
        /// Ticks since the last StartWatching, compared with GetMaxTicks to end polling.
        /// </summary>
        private int _tickCount;
        /// <summary>
        /// Stays Zero until a bar is found; a non-zero value skips further bar searches until
        /// StartWatching resets it.
        /// </summary>
        private IntPtr _notificationBarHwnd;
        /// <summary>
        /// Stays Zero until the dialog is found, so BeforeDownloadDialog fires only once per watch.
        /// </summary>
        private IntPtr _beforeDownloadDialogHwnd;
        private MacroManager _macroManager;
        private System.Timers.Timer _timer = new System.Timers.Timer();

        public IE9DownloadWatcher(MacroManager macroManager)
        {
            this.MacroManager = macroManager;
            // The 100 ms interval matches the divisor in GetMaxTicks, which makes the tick limit
            // approximate the timeout.
            this._timer.Interval = 100.0;
            this._timer.Elapsed += this.OnTimerElapsed;
        }

        public MacroManager MacroManager
        {
            get
            {
                return this._macroManager;
            }
            set
            {
                this._macroManager = value;
            }
        }

        /// <summary>
        /// Integer division by the interval: 5000 gives 50 ticks, 150 gives 1, and anything below
        /// 100 gives 0, so the first tick already disables the timer.
        /// </summary>
        internal int GetMaxTicks()
        {
            return this.MacroManager.Player.TimeoutDownload / 100;
        }

        public event EventHandler<DialogShownEventArgs> DownloadStarted;

        public event EventHandler<DialogShownEventArgs> BeforeDownloadDialog;

        public void StartWatching()
        {
            // Handles are reset before the timer starts so that results from an earlier watch
            // don't suppress new events.
            this._tickCount = 0;
            this._notificationBarHwnd = IntPtr.Zero;
            this._beforeDownloadDialogHwnd = IntPtr.Zero;
            this._timer.Enabled = true;
        }

        public void StopWatching()
        {
            this._timer.Enabled = false;
        }

        /// <summary>
        /// FindWindowEx with a parent searches only direct children of the browser window and takes
        /// the first match. A visible bar whose download manager yields an empty file name is
        /// treated as not found, so bars unrelated to a download are ignored.
        /// </summary>
        public IntPtr FindNotificationBar()
        {
            IntPtr intPtr = User32Dll.FindWindowEx(this.MacroManager.WebBrowserHwnd, IntPtr.Zero, IEResourceHelper.NotificationBarClass, null);
            IntPtr result;
            if (User32Dll.IsWindow(intPtr) && User32Dll.IsWindowVisible(intPtr))
            {
                NotificationBarWrapper notificationBarWrapper = new NotificationBarWrapper(new WindowWrapper(intPtr));
                if (notificationBarWrapper.GetIE9DownloadFileName() == string.Empty)
                {
                    result = IntPtr.Zero;
                }
                else
                {
                    result = intPtr;
                }
            }
            else
            {
                result = IntPtr.Zero;
            }
            return result;
        }

        public IntPtr FindBeforeDownloadDialog()
        {
            IntPtr intPtr = IntPtr.Zero;
            // A Zero parent makes this a search of top-level windows by class and title, returning
            // only the first match.
            intPtr = User32Dll.FindWindowEx(IntPtr.Zero, intPtr, IEResourceHelper.MessageBoxClass, IEResourceHelper.BeforeDownloadDialogTitle);
            IntPtr result;
            if (intPtr == IntPtr.Zero)
            {
                result = intPtr;
            }
            else
            {
                uint num = 0u;
                // The out value of GetWindowThreadProcessId is the process id, so the two calls
                // check whether the dialog belongs to the browser's process.
                User32Dll.GetWindowThreadProcessId(this.MacroManager.WebBrowserHwnd, out num);
                uint num2 = 0u;
                User32Dll.GetWindowThreadProcessId(intPtr, out num2);
                if (User32Dll.IsWindow(intPtr) && num2 == num)
                {
                    result = intPtr;
                }
                else
                {
                    result = IntPtr.Zero;
                }
            }
            return result;
        }

        private void OnTimerElapsed(object sender, EventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a pool thread, so the call is re-posted
            // through InvokeHelper and the searches and handlers run on its thread.
            if (this.MacroManager.InvokeHelper.InvokeRequired)
            {
                this.MacroManager.InvokeHelper.Invoke(new Action(() => this.OnTimerElapsed(sender, e)));
            }
            else
            {
                this._tickCount++;
                // On timeout the timer is disabled, but this last tick still runs both searches.
                if (this._tickCount >= this.GetMaxTicks())
                {
                    this._timer.Enabled = false;
                }
                if (this._notificationBarHwnd == IntPtr.Zero)
                {
                    this._notificationBarHwnd = this.FindNotificationBar();
                    if (this._notificationBarHwnd != IntPtr.Zero)
                    {
                        // The timer stops before the event is raised, so the handler runs with
                        // polling already ended.
                        this._timer.Enabled = false;
                        this.OnDownloadStarted(this._notificationBarHwnd);
                    }
                }
                // Finding the before-download dialog doesn't stop the timer, so the bar search
                // continues on later ticks.
                if (IEUtils.Is64BitIEFrame() && this._beforeDownloadDialogHwnd == IntPtr.Zero)
                {
                    this._beforeDownloadDialogHwnd = this.FindBeforeDownloadDialog();
                    if (this._beforeDownloadDialogHwnd != IntPtr.Zero)
                    {
                        this.OnBeforeDownloadDialog(this._beforeDownloadDialogHwnd);
                    }
                }
            }
        }

        /// <summary>
        /// Handlers run synchronously on the thread that called OnTimerElapsed.
        /// </summary>
        private void OnDownloadStarted(IntPtr hWnd)
        {
            if (this.DownloadStarted != null)
            {
                this.DownloadStarted(this, new DialogShownEventArgs(hWnd));
            }
        }

        private void OnBeforeDownloadDialog(IntPtr hWnd)
        {
            if (this.BeforeDownloadDialog != null)
            {
                this.BeforeDownloadDialog(this, new DialogShownEventArgs(hWnd));
            }
        }
    }
}

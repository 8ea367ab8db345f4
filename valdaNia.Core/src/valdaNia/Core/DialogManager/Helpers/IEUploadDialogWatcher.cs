/*
 * Polls every 100 ms for the first top-level message-box-class window with the upload-dialog
 * title. When that window belongs to the browser's process, the watcher disables the timer and
 * raises UploadDialogShown. The tick limit comes from TimeoutPage, not TimeoutDownload.
 * StartWatching resets the counter before enabling the timer. Elapsed runs on a pool thread
 * without marshalling, so subscribers run there too.
 */
using System;
using System.Threading;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.Helpers
{
    /// <summary>
    /// Immutable carrier for the handle of the upload dialog that was found.
    /// </summary>
    public class UploadDialogShownEventArgs : EventArgs
    {
        private IntPtr _uploadDialogHwnd;

        public UploadDialogShownEventArgs(IntPtr hWndUploadDialog)
        {
            this.SetUploadDialogHwnd(hWndUploadDialog);
        }

        public IntPtr UploadDialogHwnd
        {
            get
            {
                return this._uploadDialogHwnd;
            }
        }

        private void SetUploadDialogHwnd(IntPtr hWnd)
        {
            this._uploadDialogHwnd = hWnd;
        }
    }

    public class IEUploadDialogWatcher
    {
        private MacroManager _macroManager;
        /// <summary>
        /// Counts ticks since StartWatching, compared with GetMaxTicks each tick.
        /// </summary>
        private int _tickCount;
        private System.Timers.Timer _timer = new System.Timers.Timer();

        public IEUploadDialogWatcher(MacroManager macroManager)
        {
            this.MacroManager = macroManager;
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

        internal int GetMaxTicks()
        {
            // TimeoutPage divided by the 100 ms interval: 2000 gives 20 ticks, 50 gives 0 and ends
            // polling on the first tick.
            return this.MacroManager.Player.TimeoutPage / 100;
        }

        public event EventHandler<UploadDialogShownEventArgs> UploadDialogShown;

        public void StartWatching()
        {
            this._tickCount = 0;
            this._timer.Enabled = true;
        }

        public void StopWatching()
        {
            this._timer.Enabled = false;
        }

        private void OnTimerElapsed(object sender, EventArgs e)
        {
            this._tickCount++;
            // Reaching the limit disables the timer, but the search below still runs once on this
            // tick.
            if (this._tickCount >= this.GetMaxTicks())
            {
                this._timer.Enabled = false;
            }
            IntPtr intPtr = IntPtr.Zero;
            // The Zero parent searches top-level windows, and only the first match by class and
            // title is checked.
            intPtr = User32Dll.FindWindowEx(IntPtr.Zero, intPtr, IEResourceHelper.MessageBoxClass, IEResourceHelper.UploadDialogTitle);
            if (intPtr != IntPtr.Zero)
            {
                uint num = 0u;
                User32Dll.GetWindowThreadProcessId(this.MacroManager.WebBrowserHwnd, out num);
                uint num2 = 0u;
                User32Dll.GetWindowThreadProcessId(intPtr, out num2);
                // GetWindowThreadProcessId returns process ids through its out parameters, so this
                // matches only an upload dialog owned by the browser's process.
                if (User32Dll.IsWindow(intPtr) && num2 == num)
                {
                    this._timer.Enabled = false;
                    this.OnUploadDialogShown(intPtr);
                }
            }
        }

        private void OnUploadDialogShown(IntPtr hWnd)
        {
            if (this.UploadDialogShown != null)
            {
                this.UploadDialogShown(this, new UploadDialogShownEventArgs(hWnd));
            }
        }
    }
}

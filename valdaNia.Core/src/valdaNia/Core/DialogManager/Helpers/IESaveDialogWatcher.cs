/*
 * Polls every 100 ms for the first top-level message-box-class window carrying the save-webpage
 * title. When that window belongs to the browser's process, the watcher stops the timer and raises
 * SaveDialogShown. StartWatching resets the tick count. Polling ends after TimeoutDownload/100
 * ticks or on StopWatching. The Elapsed handler has no marshalling and no SynchronizingObject is
 * set, so it and its subscribers run on a thread-pool thread.
 */
using System;
using valdaNia.Core.WinApi.Declarations;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.Core.DialogManager.Helpers
{
    /// <summary>
    /// Immutable carrier for the handle of the save dialog that was found.
    /// </summary>
    public class SaveDialogShownEventArgs : EventArgs
    {
        private IntPtr _saveDialogHwnd;

        public SaveDialogShownEventArgs(IntPtr hWndSaveDialog)
        {
            this.SetSaveDialogHwnd(hWndSaveDialog);
        }

        public IntPtr SaveDialogHwnd
        {
            get
            {
                return this._saveDialogHwnd;
            }
        }

        private void SetSaveDialogHwnd(IntPtr hWnd)
        {
            this._saveDialogHwnd = hWnd;
        }
    }

    public class IESaveDialogWatcher
    {
        private int _tickCount;
        private MacroManager _macroManager;
        private System.Timers.Timer _timer = new System.Timers.Timer();

        public IESaveDialogWatcher(MacroManager macroManager)
        {
            this.MacroManager = macroManager;
            this._timer.Interval = 100.0;
            // Each tick counts toward the timeout first, then searches, so the final tick still
            // gets one search.
            this._timer.Elapsed += delegate (object sender, System.Timers.ElapsedEventArgs e)
            {
                this._tickCount++;
                if (this._tickCount >= this.GetMaxTicks())
                {
                    this._timer.Enabled = false;
                }
                IntPtr intPtr = IntPtr.Zero;
                // The search takes only the first top-level match by class and title; another
                // window with the same title earlier in the order would hide this one.
                intPtr = User32Dll.FindWindowEx(IntPtr.Zero, intPtr, IEResourceHelper.MessageBoxClass, IEResourceHelper.SaveWebpageDialogTitle);
                if (intPtr != IntPtr.Zero)
                {
                    uint num = 0u;
                    User32Dll.GetWindowThreadProcessId(this.MacroManager.WebBrowserHwnd, out num);
                    uint num2 = 0u;
                    User32Dll.GetWindowThreadProcessId(intPtr, out num2);
                    // Both out values are process ids, so a same-titled dialog from another
                    // process is ignored and polling continues.
                    if (User32Dll.IsWindow(intPtr) && num2 == num)
                    {
                        this._timer.Enabled = false;
                        this.OnSaveDialogShown(intPtr);
                    }
                }
            };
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
        /// 3000 gives 30 ticks; a timeout below 100 gives 0, which stops the timer after the first
        /// tick.
        /// </summary>
        internal int GetMaxTicks()
        {
            return this.MacroManager.Player.TimeoutDownload / 100;
        }

        public event EventHandler<SaveDialogShownEventArgs> SaveDialogShown;

        public void StartWatching()
        {
            this._tickCount = 0;
            this._timer.Enabled = true;
        }

        public void StopWatching()
        {
            this._timer.Enabled = false;
        }

        private void OnSaveDialogShown(IntPtr hWnd)
        {
            if (this.SaveDialogShown != null)
            {
                this.SaveDialogShown(this, new SaveDialogShownEventArgs(hWnd));
            }
        }
    }
}

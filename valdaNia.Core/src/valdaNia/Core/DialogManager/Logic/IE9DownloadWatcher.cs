/*
 * Uses a WinForms timer to check every 100 ms for a visible download notification bar under
 * MacroManager's browser window, and raises DownloadStarted with that bar's handle once it shows a
 * file name. StartWatching resets the tick count and enables the timer. Polling stops when a bar
 * is found, when the page-timeout tick limit is reached, or when StopWatching is called. Ticks run
 * through the creating thread's message loop, so the event fires on that thread.
 */
using System;
using System.Windows.Forms;
using Accessibility;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi.Declarations;
using mshtml;

namespace valdaNia.Core.DialogManager.Logic
{
    public class IE9DownloadWatcher
    {
                public event EventHandler<DownloadStartedEventArgs> DownloadStarted;

                public MacroManager MacroManager { get; set; }

                public IE9DownloadWatcher(MacroManager macroManager)
        {
            MacroManager = macroManager;
            mWatcherTimer.Interval = 100;
            mWatcherTimer.Tick += (sender, e) =>
                {
                    mTicksCount++;
                    // Reaching the limit disables the timer, but this tick still checks for the
                    // bar once more. A TimeoutPage of 5000 gives 50 ticks, and values under 100
                    // give 0, so the first tick is also the last.
                    if (mTicksCount >= GetLimitTicks())
                        mWatcherTimer.Enabled = false;
                    var notificationBar = FindNotificationBar();
                    if (notificationBar != IntPtr.Zero)
                    {
                        mWatcherTimer.Enabled = false;
                        HandleNotificationBarOpen(notificationBar);
                    }
                };
        }

        internal int GetLimitTicks()
        {
            return MacroManager.Player.TimeoutPage/100;
        }

                private readonly Timer mWatcherTimer = new Timer();
        private int mTicksCount;

                public void StartWatching()
        {
            mTicksCount = 0;
            mWatcherTimer.Enabled = true;
        }

                public void StopWatching()
        {
            mWatcherTimer.Enabled = false;
        }

                public IntPtr FindNotificationBar()
        {
            var i = MacroManager.WebBrowserHwnd;
            var childWindow = User32Dll.FindWindowEx(i, IntPtr.Zero, "Frame Notification Bar", null);
            if (User32Dll.IsWindow(childWindow))
            {
                if (!User32Dll.IsWindowVisible(childWindow)) return IntPtr.Zero;
                var nbw = new NotificationBarWrapper(new WindowWrapper(childWindow));
                // A bar that is visible but shows no download file name yields zero, so the timer
                // keeps polling.
                if (nbw.GetIE9DownloadFileName() == string.Empty)
                    return IntPtr.Zero;
                return childWindow;
            }
            return IntPtr.Zero;
        }

        private void HandleNotificationBarOpen(IntPtr notificationBar)
        {
            if (DownloadStarted != null)
            {
                DownloadStarted(this, new DownloadStartedEventArgs(notificationBar));
            }
        }

    }
}

/*
 * Event data that carries the window handle of a detected download notification bar from
 * IE9DownloadWatcher to DownloadStarted subscribers.
 */
using System;

namespace valdaNia.Core.DialogManager.Logic
{
        public class DownloadStartedEventArgs : EventArgs
        {
                public DownloadStartedEventArgs(IntPtr hwnd)
                {
                        SetNotificationBarHwnd(hwnd);
                }

                /// <summary>
                /// Only the constructor sets this handle, so it cannot change after the event is
                /// raised.
                /// </summary>
                public IntPtr NotificationBarHwnd
                {
                        get { return notificationBarHwnd; }
                }
                private IntPtr notificationBarHwnd;

                private void SetNotificationBarHwnd(IntPtr hwnd)
                {
                        notificationBarHwnd = hwnd;
                }
        }
}

using System;
using System.Threading;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Logic
{
    /// <summary>
    /// Recognition of the download dialogs: the classic before/progress/after windows, the IE9+
    /// "open or save" dialog and the window holding the download notification bar.
    /// </summary>
    public partial class DownloadDialogHandler
    {
        /// <summary>
        /// Subtypes as DialogShow subscribers receive them (DialogShowEventArgs.DialogSubType).
        /// </summary>
        public const int SubTypeDefault = (int)DownloadDialogType.BeforeDownload;
        public const int SubTypeIE9Auto = (int)DownloadDialogType.BeforeDownloadAero;
        public const int SubTypeIE9Manual = (int)DownloadDialogType.DownloadNotificationBar;
        public const int SubTypeIE10WarningWin81 = (int)DownloadDialogType.DownloadProgress;

        private const int CloseButtonId = 2;
        private const int ProgressOpenButtonId = 0x1118;
        private const int ProgressItemId = 0x1119;
        private const int ProgressAutoCloseCheckboxId = 0x1113;
        private const int FirstItemId = 0x1143;
        private const int SecondItemId = 0x1144;
        private const int AutoCloseCheckboxId = 0x1145;

        public static bool IsThisDialogType(WindowWrapper window, out DownloadDialogType dialogSubType)
        {
            // Before- and after-download windows share one layout; the progress controls tell
            // them apart.
            if (window.TestDlgItems(new[] { FirstItemId, SecondItemId, CloseButtonId, AutoCloseCheckboxId }))
            {
                dialogSubType = window.TestDlgItems(new[] { ProgressItemId, ProgressOpenButtonId })
                    ? DownloadDialogType.AfterDownload
                    : DownloadDialogType.BeforeDownload;
                return true;
            }

            if (window.TestDlgItems(new[] { ProgressItemId, ProgressOpenButtonId, CloseButtonId, ProgressAutoCloseCheckboxId }))
            {
                dialogSubType = DownloadDialogType.DownloadProgress;
                return true;
            }

            // The IE9+ "open or save" dialog has no dialog items, only its caption.
            if (window.ClassName == Constants.NormalDialogClass && window.WindowText == IEResourceHelper.BeforeDownloadDialogTitle)
            {
                dialogSubType = DownloadDialogType.BeforeDownloadAero;
                return true;
            }

            dialogSubType = DownloadDialogType.DownloadNotificationBar;
            return window.GetChildWindow(IntPtr.Zero, Constants.NotificationBarClass, null) != IntPtr.Zero;
        }

        /// <summary>
        /// Answers the IE9+ "open or save" dialog: its buttons are the dialog's DirectUI controls,
        /// Save first and Cancel after it.
        /// </summary>
        private void ClickBeforeDownloadAeroButton()
        {
            Thread.Sleep(1000);
            ClickButton(DialogParams.DialogResult, actionButtonId, CloseButtonId, 1, 2);
        }
    }
}

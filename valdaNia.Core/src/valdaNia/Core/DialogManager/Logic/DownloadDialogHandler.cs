/*
 * Drives the browser's file-download dialogs while macros are recorded and played back, for the
 * classic dialog, its progress window, the notification bar and the Aero variant. The handler
 * works out which of these it is facing once, caches that subtype, and picks control ids to match.
 * Recording either hands off to the base handler or replays the stored answers at once, with the
 * shared placement setting swapped and put back around it. Playback answers each subtype
 * differently: clicking buttons, setting the auto-close box or pressing a notification-bar button,
 * with short sleeps and retries that give the window time to react.
 */
using System;
using System.Threading;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.IEObserver;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Logic
{
    public partial class DownloadDialogHandler : BaseDialogHandler
    {
        /// <summary>
        /// Id of the button clicked to answer the before-download dialog; left at zero for the
        /// notification-bar subtype.
        /// </summary>
        private int actionButtonId;
        /// <summary>
        /// Id of the checkbox behind AutoCloseDialog; left at zero for the notification-bar
        /// subtype.
        /// </summary>
        private int autoCloseCheckBoxId;
        /// <summary>
        /// Only set in the constructor when an IE9 download watcher exists, or by CancelDownload;
        /// otherwise it stays null.
        /// </summary>
        private NotificationBarWrapper notificationBar;

        public DownloadDialogHandler(
            WindowWrapper window, 
            DialogHook dialogHook) : base(window, dialogHook)
        {
            if (dialogHook.IE9DownloadWatcher != null)
            {
                // The wrapper is built only when a watcher exists, and HandleRecording reads it
                // only under the same check.
                this.SetNotificationBar(new NotificationBarWrapper(this.IEDialogWindow));
            }
            this.DialogType = DialogType.Download;
            object settings = dialogHook.DialogSettings.DownloadDialogParams;
            // Reading DialogSubType here is the first read, so it detects and caches the subtype
            // before the defaults are applied.
            this.DialogHook.SetDefaultDialogParams(this, this.DialogType, (int) this.DialogSubType, ref settings);
            this.SetDialogParams(settings as DownloadDialogParams);
            switch (this.DialogSubType)
            {
                // Progress and notification-bar subtypes return early; every other subtype falls
                // through and gets ids chosen by the browser's major version.
                case DownloadDialogType.DownloadProgress:
                {
                    this.actionButtonId = 0x1118;
                    this.autoCloseCheckBoxId = 0x1113;
                    return;
                }
                case DownloadDialogType.DownloadNotificationBar:
                {
                    return;
                }
                default:
                {
                    break;
                }
            }
            this.actionButtonId = (IEUtils.IEVersionMajor >= 7) ? 0x114b : 0x1148;
            this.autoCloseCheckBoxId = 0x1145;
        }

        public override Type HookDialogClass =>
            typeof (DownloadDialogForm);

        public DownloadDialogParams DialogParams =>
            (base.DialogParams as DownloadDialogParams);

        private void SetDialogParams(DownloadDialogParams dialogParams)
        {
            base.DialogParams = dialogParams;
        }

        /// <summary>
        /// Computed lazily: a negative base value means not yet known, so IsThisDialogType inspects
        /// the window once and later reads use the cached number.
        /// </summary>
        public DownloadDialogType DialogSubType
        {
            get
            {
                if (base.DialogSubType < 0)
                {
                    DownloadDialogType subType;
                    IsThisDialogType(this.IEDialogWindow, out subType);
                    base.DialogSubType = (int) subType;
                }
                return (DownloadDialogType) base.DialogSubType;
            }
        }

        public bool AutoCloseDialog
        {
            get
            {
                WindowWrapper window = this.IEDialogWindow;
                DownloadDialogHandler handler = this;
                // A new ControlWrapper is built on each get and set, so the checkbox is read from
                // the live window every time.
                return new ControlWrapper(window, handler.autoCloseCheckBoxId).GetCheckBoxState();
            }
            set
            {
                WindowWrapper window = this.IEDialogWindow;
                DownloadDialogHandler handler = this;
                bool state = value;
                new ControlWrapper(window, handler.autoCloseCheckBoxId).SetCheckBoxState(state);
            }
        }

        /// <summary>
        /// Each retry in ClickNotificationBarButton sleeps 100 ms, so the count makes the attempts
        /// span about the download timeout. For example, a timeout of 5000 gives 50 attempts, and a
        /// timeout under 100 gives none.
        /// </summary>
        internal int GetDownloadRetryCount()
        {
            return (this.DialogHook.MacroManager.Player.TimeoutDownload / 100);
        }

        internal NotificationBarWrapper GetNotificationBar()
        {
            return this.notificationBar;
        }

        internal void SetNotificationBar(NotificationBarWrapper notificationBar)
        {
            this.notificationBar = notificationBar;
        }

        protected override string DialogText =>
            this.IEDialogWindow.WindowTitle;

        public static bool IsThisDialogType(WindowWrapper window)
        {
            DownloadDialogType type;
            return IsThisDialogType(window, out type);
        }

        /// <summary>
        /// The base handler may change EnablePlayback; the saved value is restored for every
        /// subtype except AfterDownload, which keeps whatever the base left.
        /// </summary>
        protected override void HandlePlayback()
        {
            bool enablePlayback = this.DialogParams.EnablePlayback;
            base.HandlePlayback();
            if (this.DialogSubType != DownloadDialogType.AfterDownload)
            {
                this.DialogParams.EnablePlayback = enablePlayback;
            }
        }

        protected override void HandleRecording()
        {
            // The swap below forces CenterScreen only while a notification bar with a save button
            // is shown. If no save button exists, our hook dialog is switched off instead.
            DialogSettings dialogSettings = this.DialogHook.DialogSettings;
            // The finally block puts back the placement read here, or the one saved before the
            // swap below.
            HookDialogPlacement hookDialogPlacement = dialogSettings.HookDialogPlacement;
            try
            {
                if (this.DialogHook.IE9DownloadWatcher != null)
                {
                    if (this.GetNotificationBar().GetIE9SaveButton() != null)
                    {
                        HookDialogPlacement placement2 = dialogSettings.HookDialogPlacement;
                        dialogSettings.HookDialogPlacement = HookDialogPlacement.CenterScreen;
                        hookDialogPlacement = placement2;
                    }
                    else
                    {
                        this.DialogParams.EnableOurHookDialog = false;
                    }
                }
                // The child save dialog is given fixed answers: OK, the default format, and name
                // and directory from k.jt. Error dialogs are also kept from showing our hook
                // dialog.
                SaveDialogParams childSaveDialogParams = this.DialogParams.ChildSaveDialogParams;
                childSaveDialogParams.FileName = k.jt(271730080);
                childSaveDialogParams.Directory = k.jt(271730080);
                childSaveDialogParams.FileFormat = SaveAsFormat.UseDefault;
                childSaveDialogParams.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.DialogHook.DialogSettings.ErrorDialogParams.EnableOurHookDialog = false;
                // Only the before-download and notification-bar subtypes go through the base
                // recording flow; the others are answered at once from the stored parameters.
                switch (this.DialogSubType)
                {
                    case DownloadDialogType.BeforeDownload:
                    case DownloadDialogType.DownloadNotificationBar:
                    {
                        base.HandleRecording();
                        break;
                    }
                    default:
                    {
                        this.ApplyRecordedData();
                        break;
                    }
                }
            }
            finally
            {
                // Runs even if recording throws, so the shared settings never keep CenterScreen.
                dialogSettings.HookDialogPlacement = hookDialogPlacement;
            }
        }

        protected override void ApplyRecordedData()
        {
            Thread.Sleep(100);
            switch (this.DialogSubType)
            {
                case DownloadDialogType.BeforeDownload:
                {
                    // Waits a second, then clicks the action button every 100 ms until the window
                    // is gone, since one click may not close it.
                    Thread.Sleep(0x3e8);
                    while (true)
                    {
                        this.ClickButton(this.DialogParams.DialogResult, this.actionButtonId, 2);
                        Thread.Sleep(100);
                        if (!this.IEDialogWindow.IsWindow())
                        {
                            break;
                        }
                    }
                    break;
                }
                case DownloadDialogType.DownloadProgress:
                {
                    this.AutoCloseDialog = this.DialogParams.AutoCloseDialog;
                    break;
                }
                case DownloadDialogType.AfterDownload:
                {
                    Thread.Sleep(100);
                    this.ClickButton(2);
                    break;
                }
                case DownloadDialogType.DownloadNotificationBar:
                {
                    // Passing true picks the save button; CancelDownload passes false for cancel.
                    this.ClickNotificationBarButton(true);
                    break;
                }
                case DownloadDialogType.BeforeDownloadAero:
                {
                    this.ClickBeforeDownloadAeroButton();
                    break;
                }
            }
            Thread.Sleep(100);
        }

        /// <summary>
        /// Only the progress and notification-bar subtypes react; any other subtype does nothing.
        /// </summary>
        public void CancelDownload()
        {
            switch (this.DialogSubType)
            {
                case DownloadDialogType.DownloadProgress:
                {
                    this.ClickButton(2);
                    return;
                }
                case DownloadDialogType.DownloadNotificationBar:
                {
                    // The wrapper is rebuilt first, so a bar is available even when the
                    // constructor never created one.
                    this.SetNotificationBar(new NotificationBarWrapper(this.IEDialogWindow));
                    this.ClickNotificationBarButton(false);
                    break;
                }
            }
        }

        private void ClickNotificationBarButton(bool save)
        {
            for (int i = 0; i < this.GetDownloadRetryCount(); i++)
            {
                Thread.Sleep(100);
                // The button is looked up anew on each pass because it may not exist yet. Once
                // found, there is a further 500 ms wait before its default action, and then the
                // method returns; if no pass finds it, nothing is clicked.
                AccessibleWrapper element = save ? this.GetNotificationBar().GetIE9SaveButton() : this.GetNotificationBar().GetIE9CancelButton();
                if (element != null)
                {
                    Thread.Sleep(500);
                    element.DoDefaultAction();
                    return;
                }
            }
        }
    }
}

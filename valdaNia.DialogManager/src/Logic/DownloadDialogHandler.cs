using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.WinUI;
using valdaNia.Utils.Helpers;

namespace valdaNia.DialogManager.Logic
{
    /// <summary>
    /// Implements handling of the download dialog.
    /// </summary>
    public class DownloadDialogHandler : BaseDialogHandler
    {
        #region Constants

        /// <summary>
        /// Dialog item identifiers used to recognise the browser's download windows and find their
        /// controls.
        /// </summary>
        private const int CloseButtonId = 2;
        private const int ProgressOpenButtonId = 4376;
        private const int ProgressItemId = 4377;
        private const int ProgressAutoCloseCheckboxId = 4371;
        private const int VistaFirstItemId = 4419;
        private const int VistaSecondItemId = 4420;
        private const int VistaAutoCloseCheckboxId = 4421;
        private const int VistaOpenButtonId = 4424;
        private const int IE7OpenButtonId = 4427;

        #endregion

        #region Fields

        private readonly int fButtonId;
        private readonly int fAutoCloseCheckboxId;

        #endregion

        #region Public

        /// <summary>
        /// Initializes a new instance of the DownloadDialogHandler class.
        /// </summary>
        /// <param name="window">IE download window.</param>
        /// <param name="dialogHook"></param>
        public DownloadDialogHandler(WindowWrapper window, DialogHook dialogHook)
            : base(window, dialogHook)
        {
            DialogType = DialogType.Download;
            object parameters = dialogHook.DialogSettings.DownloadDialogParams;
            // Listeners may swap the parameters object through the ref argument, so the returned
            // value is the one stored.
            DialogHook.EnterDialog(DialogType, (int)DialogSubType, ref parameters);
            DialogParams = parameters as DownloadDialogParams;
            // Reading DialogSubType here detects the sub-type from the window on first use.
            if (DialogSubType == DownloadDialogType.DownloadProgress)
            {
                fButtonId = ProgressOpenButtonId;
                fAutoCloseCheckboxId = ProgressAutoCloseCheckboxId;
            }
            else
            {
                // Before- and after-download windows share one layout, but the open button id
                // depends on the browser version. For example, a version string starting with "7"
                // or higher selects IE7OpenButtonId.
                int buttonId = VistaOpenButtonId;
                var ieVer = IEWindowHelper.GetIEVersion();
                // The major version is compared as a number, so a version such as "10" is treated
                // as 7 or higher.
                int major;
                if (!string.IsNullOrEmpty(ieVer) && int.TryParse(ieVer.Split('.')[0], out major) && major >= 7)
                    buttonId = IE7OpenButtonId;

                fButtonId = buttonId;
                fAutoCloseCheckboxId = VistaAutoCloseCheckboxId;
            }
        }

        /// <summary>
        /// Gets the type of hook dialog to be displayed by this class.
        /// </summary>
        public override Type HookDialogClass
        {
            get { return typeof(DownloadDialogForm); }
        }

        public DownloadDialogParams DialogParams
        {
            get { return base.DialogParams as DownloadDialogParams; }
            private set { base.DialogParams = value; }
        }

        /// <summary>
        /// Gets type of the currently handled download dialog.
        /// </summary>
        public DownloadDialogType DialogSubType
        {
            get
            {
                // A negative value means the sub-type has not been detected yet. It is worked out
                // once from the window and cached.
                if (base.DialogSubType < 0)
                {
                    DownloadDialogType dlgType;
                    IsThisDialogType(IEDialogWindow, out dlgType);
                    base.DialogSubType = (int)dlgType;
                }
                return (DownloadDialogType)base.DialogSubType;
            }
        }

        /// <summary>
        /// Gets/Sets the value of the checkbox "Close this dialog box when download completes".
        /// </summary>
        public bool AutoCloseDialog
        {
            get
            {
                // A new wrapper is built on each access, so the checkbox state is read live from
                // the window.
                return new ControlWrapper(IEDialogWindow, fAutoCloseCheckboxId).GetCheckBoxState();
            }
            set
            {
                new ControlWrapper(IEDialogWindow, fAutoCloseCheckboxId).SetCheckBoxState(value);
            }
        }

        /// <summary>
        /// Checks if the specified dialog window is handleable by this handler.
        /// </summary>
        /// <param name="window">Window to be checked.</param>
        /// <returns>True if the specified window can be handled by this handler.</returns>
        public static bool IsThisDialogType(WindowWrapper window)
        {
            DownloadDialogType dlgType;
            return IsThisDialogType(window, out dlgType);
        }

        /// <summary>
        /// Checks if the specified dialog window is handleable by this handler.
        /// </summary>
        /// <param name="window">Window to be checked.</param>
        /// <param name="dialogSubType">Dialog sub-type.</param>
        /// <returns>True if the specified window can be handled by this handler.</returns>
        public static bool IsThisDialogType(WindowWrapper window, out DownloadDialogType dialogSubType)
        {
            // The combined before/after layout is checked first. Its sub-type is then decided by
            // whether the progress controls are present.
            if (window.TestDlgItems(new int[] {
				VistaFirstItemId,
				VistaSecondItemId,
				CloseButtonId,
				VistaAutoCloseCheckboxId
			}))
            {
                dialogSubType = window.TestDlgItems(new int[] { 
					ProgressItemId,
					ProgressOpenButtonId 
				}) ? DownloadDialogType.AfterDownload : DownloadDialogType.BeforeDownload;
                return true;
            }

            // The out value is set even when false is returned, so callers must check the result
            // before using it.
            dialogSubType = DownloadDialogType.DownloadProgress;
            return window.TestDlgItems(new int[] { 
				ProgressItemId,
				ProgressOpenButtonId,
				CloseButtonId,
				ProgressAutoCloseCheckboxId
			});
        }

        #endregion

        #region Protected

        protected override void HandlePlayback()
        {
            // Playback is enabled again after the base handling for every stage but the last, so
            // one download's settings cover its progress and after-download windows too.
            bool enablePlayback = DialogParams.EnablePlayback;
            base.HandlePlayback();
            if (DialogSubType != DownloadDialogType.AfterDownload)
                DialogParams.EnablePlayback = enablePlayback;
        }

        protected override void HandleRecording()
        {
            // Preset settings for child save as dialog.
            var saveDlgParameters = DialogParams.ChildSaveDialogParams;
            // The child save dialog is reset to defaults before recording, so values from an
            // earlier download do not leak into the recorded save.
            saveDlgParameters.FileName = String.Empty;
            saveDlgParameters.Directory = String.Empty;
            saveDlgParameters.FileFormat = SaveAsFormat.UseDefault;
            saveDlgParameters.DialogResult = DialogResult.OK;
            // Error dialogs that come up during a download are answered without showing the hook
            // dialog.
            DialogHook.DialogSettings.ErrorDialogParams.ShowHookDialog = false;

            // Only the before-download stage asks the user; later stages replay the stored answer
            // without prompting.
            if (DialogSubType == DownloadDialogType.BeforeDownload)
                base.HandleRecording();
            else
                ApplyRecordedData();
        }

        protected override void ApplyRecordedData()
        {
            // Short pause so the window's controls are ready before they are used.
            Thread.Sleep(100);
            switch (DialogSubType)
            {
                case DownloadDialogType.BeforeDownload:
                    //After "Save" button click, MSIE waits for some time before the download is really initiated.
                    //This timeout should be long enough to display all other dialogs that may appear upon download start:
                    //download progress dialog, child save dialog and download error dialog.
                    Thread.Sleep(1000);
                    // Clicks until the window closes, because a single click may be ignored while
                    // the dialog is still busy. If the window never closes, this loop never ends.
                    while (true)
                    {
                        ClickButton(DialogParams.DialogResult, fButtonId, 2);
                        Thread.Sleep(100);
                        if (!IEDialogWindow.IsWindow())
                            break;
                    }
                    break;
                case DownloadDialogType.DownloadProgress:
                    AutoCloseDialog = DialogParams.AutoCloseDialog;
                    break;
                case DownloadDialogType.AfterDownload:
                    Thread.Sleep(100);
                    // An id of 0 is passed with Cancel, so no particular button id is targeted
                    // when the after-download window is dismissed.
                    ClickButton(DialogResult.Cancel, 0, 2);
                    break;
            }
            Thread.Sleep(100);
        }

        #endregion
    }
}

/*
 * Recognises progress dialogs by a fixed set of dialog item ids and pairs them with the plain
 * HookDialogForm. The subtype is detected lazily the same way as in the other handlers, and
 * detection always reports Save. Playback does not alter any controls, because ApplyRecordedData
 * has no body.
 */
using System;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.WinUI;
using valdaNia.Utils.Helpers;

namespace valdaNia.DialogManager.Logic
{
    public class ProgressDialogHandler : BaseDialogHandler
    {
        public ProgressDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
            DialogType = DialogType.Progress;

            object dialogParams = dialogHook.DialogSettings.ProgressDialogParams;
            DialogHook.FillRecordedDialogParams(DialogType, (int) DialogSubType, ref dialogParams);
            DialogParams = dialogParams as ProgressDialogParams;
        }

        public override Type HookDialogClass
        {
            get { return typeof (HookDialogForm); }
        }

        public ProgressDialogType DialogSubType
        {
            get
            {
                if (base.DialogSubType < 0)
                {
                    ProgressDialogType dialogSubType;
                    bool result = IsThisDialogType(IEDialogWindow, out dialogSubType);
                    base.DialogSubType = (int) dialogSubType;
                }

                return (ProgressDialogType) base.DialogSubType;
            }
        }

        public static bool IsThisDialogType(WindowWrapper window)
        {
            ProgressDialogType dialogSubType;
            return IsThisDialogType(window, out dialogSubType);
        }

        public static bool IsThisDialogType(WindowWrapper window, out ProgressDialogType dialogSubType)
        {
            // Save is reported for every window; only the boolean result depends on the item test.
            dialogSubType = ProgressDialogType.Save;

            // The last id is the integer value of ProgressDialogType.Notify.
            int[] dialogItems = new int[] { 4466, 4465, 13130, 13129, 13131, (int)ProgressDialogType.Notify };
            return window.TestDlgItems(dialogItems);
        }

        /// <summary>
        /// Left empty, so replaying a progress dialog does not touch its controls from this class.
        /// </summary>
        protected override void ApplyRecordedData()
        {
        }
    }
}

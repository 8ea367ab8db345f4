/*
 * Handles progress dialogs. The constructor sets the type, detects the sub-type and merges the
 * default progress parameters. ApplyRecordedData does nothing, so replaying recorded data leaves
 * the dialog unchanged.
 */
using System;
using valdaNia.Core.DialogManager.Entities;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.WinUI;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Logic
{
    public partial class ProgressDialogHandler : BaseDialogHandler
    {
        public ProgressDialogHandler(WindowWrapper window, DialogHook dialogHook) : base(window, dialogHook)
        {
            DialogType = DialogType.Progress;
            object obj = dialogHook.DialogSettings.ProgressDialogParams;
            DialogHook.SetDefaultDialogParams(this, DialogType, (int)DialogSubType, ref obj);
            DialogParams = obj as ProgressDialogParams;
        }

        public override Type HookDialogClass => typeof(BaseDialogForm);

        /// <summary>
        /// Detected on first read while the stored sub-type is negative, then cached in the base
        /// class.
        /// </summary>
        public ProgressDialogType DialogSubType
        {
            get
            {
                if (base.DialogSubType < 0)
                {
                    ProgressDialogType dlgType;
                    IsThisDialogType(IEDialogWindow, out dlgType);
                    base.DialogSubType = (int)dlgType;
                }
                return (ProgressDialogType)base.DialogSubType;
            }
        }

        public static bool IsThisDialogType(WindowWrapper window)
        {
            ProgressDialogType dlgSubType;
            return IsThisDialogType(window, out dlgSubType);
        }

        /// <summary>
        /// Nothing is applied: no controls are set or clicked.
        /// </summary>
        protected override void ApplyRecordedData()
        {
        }
    }
}

using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.DialogManager.Logic
{
    public partial class ProgressDialogHandler
    {
        /// <summary>
        /// A progress dialog is recognised by its dialog items; the subtype is always Save, as
        /// detection does not tell the kinds apart.
        /// </summary>
        public static bool IsThisDialogType(WindowWrapper window, out ProgressDialogType dialogSubType)
        {
            dialogSubType = ProgressDialogType.Save;
            return window.TestDlgItems(new[] { 4466, 4465, 13130, 13129, 13131 });
        }
    }
}

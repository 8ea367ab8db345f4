using System.Windows.Forms;
using valdaNia.DialogManager.Logic;

namespace valdaNia.DialogManager.WinUI
{
    public partial class PrintDialogForm : HookDialogForm
    {
    }
}

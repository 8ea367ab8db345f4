using System.Windows.Forms;
using valdaNia.Core.DialogManager.Logic;

namespace valdaNia.Core.DialogManager.WinUI
{
    public partial class LoginDialogForm : BaseDialogForm
    {
    }
}

using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

namespace valdaNia.Core.DialogManager.WinUI
{
    /// <summary>
    /// Hook dialog of the browser's error dialogs: shows the error text; Yes or No, and whether
    /// the macro goes on after it.
    /// </summary>
    public class ErrorDialogForm : BaseDialogForm
    {
        private readonly CheckBox continueMacro = new CheckBox { Text = "Continue the macro", Checked = true, Dock = DockStyle.Top };

        public ErrorDialogForm()
        {
            Text = "Error Dialog";
            Controls.Add(continueMacro);
            Label message = AddAnswer(string.Empty, "&Yes", DialogResult.Yes, "&No", DialogResult.No);
            Load += (s, e) => message.Text = ((ErrorDialogHandler)DialogHandler).ErrorText;
            FormClosing += (s, e) =>
            {
                var dialogParams = DialogHandler.DialogParams as ErrorDialogParams;
                if (dialogParams == null)
                    return;
                dialogParams.DialogResult = DialogResult;
                dialogParams.Continue = continueMacro.Checked;
            };
        }
    }
}

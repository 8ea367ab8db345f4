using System.IO;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

namespace valdaNia.Core.DialogManager.WinUI
{
    /// <summary>
    /// Hook dialog of the Save As dialog: the file to save to, or Cancel. The upload dialog uses
    /// it with other texts.
    /// </summary>
    public class SaveDialogForm : BaseDialogForm
    {
        private readonly TextBox fileName = new TextBox { Dock = DockStyle.Top };

        public SaveDialogForm() : this("Save As", "Save to file:", "&Save")
        {
        }

        protected SaveDialogForm(string title, string message, string positiveText)
        {
            Text = title;
            Controls.Add(fileName);
            AddAnswer(message, positiveText, DialogResult.OK, "&Cancel", DialogResult.Cancel);
            Load += (s, e) => fileName.Text = ((SaveDialogHandler)DialogHandler).FileName;
            FormClosing += (s, e) =>
            {
                var dialogParams = DialogHandler.DialogParams as SaveDialogParams;
                if (dialogParams == null)
                    return;
                dialogParams.DialogResult = DialogResult;
                dialogParams.FileName = Path.GetFileName(fileName.Text);
                dialogParams.Directory = Path.GetDirectoryName(fileName.Text) ?? string.Empty;
            };
        }
    }
}

using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;

namespace valdaNia.Core.DialogManager.WinUI
{
    /// <summary>
    /// Hook dialog of the file download dialog and the download notification bar: save the file
    /// or not. Where it is saved is asked by the save dialog that follows.
    /// </summary>
    public class DownloadDialogForm : BaseDialogForm
    {
        public DownloadDialogForm()
        {
            Text = "File Download";
            AddAnswer("Download the file?", "&Save", DialogResult.OK, "&Cancel", DialogResult.Cancel);
            FormClosing += (s, e) =>
            {
                var dialogParams = DialogHandler.DialogParams as DownloadDialogParams;
                if (dialogParams != null)
                    dialogParams.DialogResult = DialogResult;
            };
        }
    }
}

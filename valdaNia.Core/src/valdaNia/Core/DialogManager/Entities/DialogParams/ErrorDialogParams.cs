/*
 * Holds an error dialog's text, a public Continue flag and the answer given to the dialog, which
 * is kept in this class's own field through the DialogResult override.
 */
using System;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class ErrorDialogParams : BaseDialogParams
    {
        public bool Continue;

        string errorText;

        public string ErrorText
        {
            get { return this.errorText; }
            set { this.errorText = value; }
        }

        DialogResult dialogResult;
        public override DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        public ErrorDialogParams()
        {

        }
    }
}

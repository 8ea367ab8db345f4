/*
 * Holds the printer index a print dialog should use, which starts at 0 until set, and the answer
 * given to the dialog, kept in this class's own field.
 */
using System;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class PrintDialogParams : BaseDialogParams
    {
        int printerIndex;
        public int PrinterIndex
        {
            get { return this.printerIndex; }
            set { this.printerIndex = value; }
        }

        DialogResult dialogResult;
        public override DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        public PrintDialogParams()
        {

        }
    }
}

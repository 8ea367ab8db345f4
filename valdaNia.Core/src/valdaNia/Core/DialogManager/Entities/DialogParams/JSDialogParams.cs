/*
 * Holds the message text and edit text of a JS dialog, an int position and the answer given to it.
 * The answer is kept in this class's own field through the DialogResult override.
 */
using System;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class JSDialogParams : BaseDialogParams
    {
        string editText;
        public string EditText
        {
            get { return this.editText; }
            set { this.editText = value; }
        }

        string messageText;
        public string MessageText
        {
            get { return this.messageText; }
            set { this.messageText = value; }
        }

        DialogResult dialogResult;
        public override DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        /// <summary>
        /// Starts at 0 until set, and this class puts no range on it.
        /// </summary>
        int position;
        public int Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        public JSDialogParams()
        {

        }
    }
}

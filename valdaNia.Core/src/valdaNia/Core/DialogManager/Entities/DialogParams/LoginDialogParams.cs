/*
 * Holds the user name, password and retry flag for a login dialog, together with the answer given
 * to it. The answer lives in this class's own field through the DialogResult override, and every
 * value starts at its type's default until set.
 */
using System;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class LoginDialogParams : BaseDialogParams
    {
        string userName;
        public string UserName
        {
            get { return this.userName; }
            set { this.userName = value; }
        }

        string password;
        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        bool retry;
        public bool Retry
        {
            get { return this.retry; }
            set { this.retry = value; }
        }

        DialogResult dialogResult;
        public override DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        public LoginDialogParams()
        {

        }
    }
}

using System;
using System.Windows.Forms;

namespace valdaNia.DialogManager.Entities.DialogParams
{
    [Serializable]
    public class SecurityDialogParams : BaseDialogParams
    {
        /// <summary>
        /// SelectedCertificate starts at zero and is not range checked.
        /// </summary>
        int selectedCertificate;
        public int SelectedCertificate
        {
            get { return this.selectedCertificate; }
            set { this.selectedCertificate = value; }
        }

        DialogResult dialogResult;
        public DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        public SecurityDialogParams()
        {

        }
    }
}

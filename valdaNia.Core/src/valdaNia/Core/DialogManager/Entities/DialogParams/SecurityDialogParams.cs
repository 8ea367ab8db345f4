using System;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.Entities.DialogParams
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
        public override DialogResult DialogResult
        {
            get { return this.dialogResult; }
            set { this.dialogResult = value; }
        }

        /// <summary>
        /// The name the XAML certificate prompt reads SelectedCertificate under (set by
        /// ONCERTIFICATEDIALOG POS=); a negative index picks by CertificateThumbprint instead.
        /// </summary>
        public int CertificateIndex
        {
            get { return this.selectedCertificate; }
            set { this.selectedCertificate = value; }
        }

        public string CertificateThumbprint { get; set; }

        /// <summary>
        /// CONTINUE= of the ON* security commands: false aborts the macro once the dialog closes.
        /// </summary>
        public bool Continue { get; set; } = true;

        /// <summary>
        /// The dialog's positive and negative buttons are clicked the other way round.
        /// </summary>
        public bool InvertButtons { get; set; }

        public SecurityDialogParams()
        {

        }
    }
}

using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;

namespace valdaNia.Core.DialogManager.WinUI
{
    /// <summary>
    /// Hook dialog of the security warnings and certificate prompts: Yes or No, and for the client
    /// certificate list the certificate to pick.
    /// </summary>
    public class SecurityDialogForm : BaseDialogForm
    {
        private readonly ListBox certificates = new ListBox { Dock = DockStyle.Fill };

        public SecurityDialogForm()
        {
            Text = "Security Dialog";
            AddAnswer("Answer the security dialog:", "&Yes", DialogResult.Yes, "&No", DialogResult.No);
            Load += (s, e) =>
            {
                var handler = DialogHandler as SecurityDialogHandler;
                if (handler != null && handler.DialogType == DialogType.Certificate)
                {
                    certificates.Items.AddRange(new System.Collections.Generic.List<string>(handler.GetCertificates()).ToArray());
                    Controls.Add(certificates);
                    certificates.BringToFront();
                    Height += 80;
                }
            };
            FormClosing += (s, e) =>
            {
                var dialogParams = DialogHandler.DialogParams as SecurityDialogParams;
                if (dialogParams == null)
                    return;
                dialogParams.DialogResult = DialogResult;
                if (certificates.SelectedIndex >= 0)
                    dialogParams.SelectedCertificate = certificates.SelectedIndex;
            };
        }
    }
}

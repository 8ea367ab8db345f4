using System;
using System.Drawing;
using System.Windows.Forms;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// Asks for the password used to encrypt and decrypt macros in this session. The password is
    /// typed twice; OK is possible only when both entries match and are not empty.
    /// EncryptionPasswordFormResult holds the password after OK, and null after Cancel.
    /// </summary>
    public class EncryptionPasswordForm : Form
    {
        private readonly TextBox passwordTextBox;
        private readonly TextBox confirmTextBox;
        private readonly RoundedButton okButton;

        public string EncryptionPasswordFormResult { get; private set; }

        public EncryptionPasswordForm()
        {
            Text = AssemblyHelper.AssemblyProduct;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(320, 150);

            var passwordLabel = new Label { Text = "Encryption password:", Location = new Point(12, 12), AutoSize = true };
            passwordTextBox = new TextBox { Location = new Point(12, 30), Width = 296, UseSystemPasswordChar = true };
            var confirmLabel = new Label { Text = "Retype the password:", Location = new Point(12, 58), AutoSize = true };
            confirmTextBox = new TextBox { Location = new Point(12, 76), Width = 296, UseSystemPasswordChar = true };
            okButton = new RoundedButton { Text = "OK", Location = new Point(132, 110), Size = new Size(85, 30), Enabled = false };
            var cancelButton = new RoundedButton { Text = "Cancel", Location = new Point(223, 110), Size = new Size(85, 30), DialogResult = DialogResult.Cancel };

            passwordTextBox.TextChanged += OnPasswordChanged;
            confirmTextBox.TextChanged += OnPasswordChanged;
            okButton.Click += OnOkClick;

            Controls.AddRange(new Control[] { passwordLabel, passwordTextBox, confirmLabel, confirmTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void OnPasswordChanged(object sender, EventArgs e)
        {
            okButton.Enabled = passwordTextBox.Text.Length > 0 && passwordTextBox.Text == confirmTextBox.Text;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            EncryptionPasswordFormResult = passwordTextBox.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

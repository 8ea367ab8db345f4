/*
 * Encrypts a website password with a master password, or decrypts an encrypted one, by calling
 * Encryptor. A caller may set ClearText or CipherText before showing the form, and Load copies
 * them into the boxes. A successful encrypt or decrypt stores its result, sets Direction and makes
 * the matching paste button the Enter target. That paste button copies the result to the clipboard
 * and, because its DialogResult is OK, closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valdaNiaEditor.Properties;

namespace valdaNiaEditor
{
    public partial class PasswordToolForm : Form
    {
        // clear => plaintext!
        public PasswordToolForm()
        {
            InitializeComponent();

            // The designer makes btnPasteEncrypted the AcceptButton, so clearing it here means
            // Enter does nothing until an encrypt or decrypt succeeds.
            AcceptButton = null;
        }
        public string ClearText { get; set; }
        public string CipherText { get; set; }
        public Encryptor.EncryptionDirection Direction { get; set; }

        private void lblDown_Click(object sender, EventArgs e)
        {
            CipherText = Encryptor.Encrypt(txtClear.Text, txtPassword.Text, true);
            // A null or empty result leaves the cipher box, Direction and AcceptButton as they
            // were.
            if (!string.IsNullOrEmpty(CipherText))
            {
                txtCipher.Text = CipherText;
                Direction = Encryptor.EncryptionDirection.Encryption;
                AcceptButton = btnPasteEncrypted;
            }
        }

        private void lblUp_Click(object sender, EventArgs e)
        {
            try
            {
                ClearText = Encryptor.Decrypt(txtCipher.Text, txtPassword.Text);
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException leaves ClearText unchanged and puts an error icon on the
                // password box until the password text changes.
                errorProvider.SetError(txtPassword, ex.Message);
                return;
            }

            if (!string.IsNullOrEmpty(ClearText))
            {
                txtClear.Text = ClearText;
                Direction = Encryptor.EncryptionDirection.Decryption;
                AcceptButton = btnPasteDecrypted;
            }
        }

        private void PasswordToolForm_Load(object sender, EventArgs e)
        {
            // Empty presets are skipped, so the designer's blank boxes stay as they are.
            if (!string.IsNullOrEmpty(ClearText))
            {
                txtClear.Text = ClearText;
            }
            if (!string.IsNullOrEmpty(CipherText))
            {
                txtCipher.Text = CipherText;
            }
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            errorProvider.Clear();
        }

        private void arrow_MouseEnter(object sender, EventArgs e)
        {
        }

        private void arrow_MouseLeave(object sender, EventArgs e)
        {
        }

        private void btnPastDecrypted_Click(object sender, EventArgs e)
        {
            // Direction is set even when there is nothing to copy, and the form still closes with
            // OK.
            Direction = Encryptor.EncryptionDirection.Decryption;

            if (!string.IsNullOrEmpty(ClearText))
            {
                Clipboard.SetText(ClearText);
            }
        }

        private void btnPasteEncrypted_Click(object sender, EventArgs e)
        {
            Direction = Encryptor.EncryptionDirection.Encryption;

            if (!string.IsNullOrEmpty(CipherText))
            {
                Clipboard.SetText(CipherText);
            }
        }

        private void button_MouseDown(object sender, MouseEventArgs e)
        {
            Button button = (sender as Button);
            // Alpha 0 makes the border transparent. MouseUp restores only the back colour, so the
            // border stays transparent.
            button.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            button.BackColor = Color.FromArgb(0x21, 0x9C, 0xA5);
        }

        private void button_MouseUp(object sender, MouseEventArgs e)
        {
            (sender as Button).BackColor = Color.FromArgb(0x2, 0x6B, 0x78);
        }
    }

}

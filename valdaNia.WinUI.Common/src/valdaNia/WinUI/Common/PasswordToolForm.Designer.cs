using System;
using System.Drawing;
using System.Windows.Forms;
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common
{
    public partial class PasswordToolForm : Form
    {
        #region Private members

        private void OnEncryptClick(object sender, EventArgs e)
        {
            string encrypted = Encryption.EncryptPassword(_txtClear.Text, true, _txtPassword.Text);
            if (!string.IsNullOrEmpty(encrypted))
            {
                _txtCipher.Text = encrypted;
            }
        }

        private void OnDecryptClick(object sender, EventArgs e)
        {
            Exception ex = null;
            string decrypted = string.Empty;
            try
            {
                decrypted = Encryption.DecryptPassword(_txtCipher.Text, _txtPassword.Text);
            }
            catch (Exception exc)
            {
                ex = exc;
            }

            if (ex != null)
            {
                _errorProvider.SetError(_txtPassword, ex.Message);
            }

            if (!string.IsNullOrEmpty(decrypted))
            {
                _txtClear.Text = decrypted;
            }
        }

        private void OnKeyChanged(object sender, EventArgs e)
        {
            _errorProvider.Clear();
        }

        #endregion


        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components == null) == false)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            _txtPassword = new System.Windows.Forms.TextBox();
            _txtClear = new System.Windows.Forms.TextBox();
            _txtCipher = new System.Windows.Forms.TextBox();
            _lblPassword = new Label();
            _lblClear = new Label();
            _lblCipher = new Label();
            _errorProvider = new ErrorProvider(components);
            _tooltip = new ToolTip(components);
            _btnDecrypt = new valdaNia.WinUI.Common.RoundedButton();
            _btnEncrypt = new valdaNia.WinUI.Common.RoundedButton();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();

            _txtPassword.Location = new Point(11, 32);
            _txtPassword.Name = "_hts";
            _txtPassword.Size = new Size(271, 20);
            _txtPassword.TabIndex = 0;
            _txtPassword.TextChanged += new EventHandler(OnKeyChanged);

            _txtClear.Location = new Point(11, 90);
            _txtClear.Name = "_htk";
            _txtClear.Size = new Size(271, 20);
            _txtClear.TabIndex = 1;

            _txtCipher.Location = new Point(11, 151);
            _txtCipher.Name = "_htt";
            _txtCipher.Size = new Size(271, 20);
            _txtCipher.TabIndex = 2;

            _lblPassword.AutoSize = true;
            _lblPassword.ForeColor = System.Drawing.SystemColors.WindowText;
            _lblPassword.Location = new System.Drawing.Point(16, 17);
            _lblPassword.Name = "_htslbl";
            _lblPassword.Size = new System.Drawing.Size(90, 13);
            _lblPassword.TabIndex = 3;
            _lblPassword.Text = "Key to Encrypt/Decrypt* :";

            _lblClear.AutoSize = true;
            _lblClear.ForeColor = System.Drawing.SystemColors.WindowText;
            _lblClear.Location = new System.Drawing.Point(16, 76);
            _lblClear.Name = "_htklbl";
            _lblClear.Size = new System.Drawing.Size(147, 13);
            _lblClear.TabIndex = 4;
            _lblClear.Text = "String to Encrypt:";
            
            _lblCipher.AutoSize = true;
            _lblCipher.ForeColor = System.Drawing.SystemColors.WindowText;
            _lblCipher.Location = new System.Drawing.Point(16, 136);
            _lblCipher.Name = "_httlbl";
            _lblCipher.Size = new System.Drawing.Size(106, 13);
            _lblCipher.TabIndex = 5;
            _lblCipher.Text = "Encrypted String:";

            _errorProvider.ContainerControl = this;

            _tooltip.IsBalloon = true;
           
            _btnDecrypt.BackColor = Color.FromArgb(0x00, 0x7B, 0x89);
            _btnDecrypt.FlatAppearance.BorderColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            _btnDecrypt.FlatAppearance.BorderSize = 0;
            _btnDecrypt.FlatAppearance.MouseDownBackColor = Color.FromArgb(0x02, 0x6B, 0x78);
            _btnDecrypt.FlatAppearance.MouseOverBackColor = Color.FromArgb(0x21, 0x9C, 0xA5);
            _btnDecrypt.FlatStyle = FlatStyle.Flat;
            _btnDecrypt.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            _btnDecrypt.ForeColor = System.Drawing.Color.White;
            _btnDecrypt.Location = new System.Drawing.Point(182, 191);
            _btnDecrypt.Name = "htek";
            _btnDecrypt.Radius = 10;
            _btnDecrypt.Size = new System.Drawing.Size(100, 32);
            _btnDecrypt.TabIndex = 6;
            _btnDecrypt.Text = "Decrypt";
            _btnDecrypt.UseVisualStyleBackColor = false;
            _btnDecrypt.Click += new System.EventHandler(this.OnDecryptClick);

            _btnEncrypt.BackColor = Color.FromArgb(0x00, 0x7B, 0x89);
            _btnEncrypt.FlatAppearance.BorderColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            _btnEncrypt.FlatAppearance.BorderSize = 0;
            _btnEncrypt.FlatAppearance.MouseDownBackColor = Color.FromArgb(0x02, 0x6B, 0x78);
            _btnEncrypt.FlatAppearance.MouseOverBackColor = Color.FromArgb(0x21, 0x9C, 0xA5);
            _btnEncrypt.FlatStyle = FlatStyle.Flat;
            _btnEncrypt.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            _btnEncrypt.ForeColor = System.Drawing.Color.White;            
            _btnEncrypt.Location = new System.Drawing.Point(11, 191);
            _btnEncrypt.Name = "htdk";
            _btnEncrypt.Radius = 10;
            _btnEncrypt.Size = new System.Drawing.Size(100, 32);
            _btnEncrypt.TabIndex = 7;
            _btnEncrypt.Text = "Encrypt";
            _btnEncrypt.UseVisualStyleBackColor = false;            
            _btnEncrypt.Click += new System.EventHandler(this.OnEncryptClick);


            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(305, 251);
            this.Controls.Add(_btnEncrypt);
            this.Controls.Add(_btnDecrypt);
            this.Controls.Add(_lblCipher);
            this.Controls.Add(_lblClear);
            this.Controls.Add(_lblPassword);
            this.Controls.Add(_txtCipher);
            this.Controls.Add(_txtClear);
            this.Controls.Add(_txtPassword);
            this.ForeColor = System.Drawing.Color.White;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "HashTool";
            ShowIcon = false;
            ShowInTaskbar = false;
            this.Text = " Encryption/Decryption Tool";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        #region Private fields

        private System.ComponentModel.IContainer components;
        
        private TextBox _txtPassword;
        private TextBox _txtClear;

        private TextBox _txtCipher;
        
        private Label _lblPassword;
        private Label _lblClear;
        private Label _lblCipher;

        private ErrorProvider _errorProvider;

        private ToolTip _tooltip;

        private RoundedButton _btnEncrypt;
        private RoundedButton _btnDecrypt;

        #endregion
    }
}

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
            string encrypted = Encryption.EncryptPassword(_htk.Text, true, _hts.Text);
            if (!string.IsNullOrEmpty(encrypted))
            {
                _htt.Text = encrypted;
            }
        }

        private void OnDecryptClick(object sender, EventArgs e)
        {
            Exception ex = null;
            string decrypted = string.Empty;
            try
            {
                decrypted = Encryption.DecryptPassword(_htt.Text, _hts.Text);
            }
            catch (Exception exc)
            {
                ex = exc;
            }

            if (ex != null)
            {
                _htkerr.SetError(_hts, ex.Message);
            }

            if (!string.IsNullOrEmpty(decrypted))
            {
                _htk.Text = decrypted;
            }
        }

        private void OnKeyChanged(object sender, EventArgs e)
        {
            _htkerr.Clear();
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

            _hts = new System.Windows.Forms.TextBox();
            _htk = new System.Windows.Forms.TextBox();
            _htt = new System.Windows.Forms.TextBox();
            _htslbl = new Label();
            _htklbl = new Label();
            _httlbl = new Label();
            _htkerr = new ErrorProvider(components);
            _htktt = new ToolTip(components);
            _hte = new valdaNia.WinUI.Common.RoundedButton();
            _htd = new valdaNia.WinUI.Common.RoundedButton();
            ((System.ComponentModel.ISupportInitialize)(this._htkerr)).BeginInit();
            this.SuspendLayout();

            _hts.Location = new Point(11, 32);
            _hts.Name = "_hts";
            _hts.Size = new Size(271, 20);
            _hts.TabIndex = 0;
            _hts.TextChanged += new EventHandler(OnKeyChanged);

            _htk.Location = new Point(11, 90);
            _htk.Name = "_htk";
            _htk.Size = new Size(271, 20);
            _htk.TabIndex = 1;

            _htt.Location = new Point(11, 151);
            _htt.Name = "_htt";
            _htt.Size = new Size(271, 20);
            _htt.TabIndex = 2;

            _htslbl.AutoSize = true;
            _htslbl.ForeColor = System.Drawing.SystemColors.WindowText;
            _htslbl.Location = new System.Drawing.Point(16, 17);
            _htslbl.Name = "_htslbl";
            _htslbl.Size = new System.Drawing.Size(90, 13);
            _htslbl.TabIndex = 3;
            _htslbl.Text = "Key to Encrypt/Decrypt* :";

            _htklbl.AutoSize = true;
            _htklbl.ForeColor = System.Drawing.SystemColors.WindowText;
            _htklbl.Location = new System.Drawing.Point(16, 76);
            _htklbl.Name = "_htklbl";
            _htklbl.Size = new System.Drawing.Size(147, 13);
            _htklbl.TabIndex = 4;
            _htklbl.Text = "String to Encrypt:";
            
            _httlbl.AutoSize = true;
            _httlbl.ForeColor = System.Drawing.SystemColors.WindowText;
            _httlbl.Location = new System.Drawing.Point(16, 136);
            _httlbl.Name = "_httlbl";
            _httlbl.Size = new System.Drawing.Size(106, 13);
            _httlbl.TabIndex = 5;
            _httlbl.Text = "Encrypted String:";

            _htkerr.ContainerControl = this;

            _htktt.IsBalloon = true;
           
            _hte.BackColor = Color.FromArgb(0x00, 0x7B, 0x89);
            _hte.FlatAppearance.BorderColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            _hte.FlatAppearance.BorderSize = 0;
            _hte.FlatAppearance.MouseDownBackColor = Color.FromArgb(0x02, 0x6B, 0x78);
            _hte.FlatAppearance.MouseOverBackColor = Color.FromArgb(0x21, 0x9C, 0xA5);
            _hte.FlatStyle = FlatStyle.Flat;
            _hte.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            _hte.ForeColor = System.Drawing.Color.White;
            _hte.Location = new System.Drawing.Point(182, 191);
            _hte.Name = "htek";
            _hte.Radius = 10;
            _hte.Size = new System.Drawing.Size(100, 32);
            _hte.TabIndex = 6;
            _hte.Text = "Decrypt";
            _hte.UseVisualStyleBackColor = false;
            _hte.Click += new System.EventHandler(this.OnDecryptClick);

            _htd.BackColor = Color.FromArgb(0x00, 0x7B, 0x89);
            _htd.FlatAppearance.BorderColor = Color.FromArgb(0x00, 0x00, 0x00, 0x00);
            _htd.FlatAppearance.BorderSize = 0;
            _htd.FlatAppearance.MouseDownBackColor = Color.FromArgb(0x02, 0x6B, 0x78);
            _htd.FlatAppearance.MouseOverBackColor = Color.FromArgb(0x21, 0x9C, 0xA5);
            _htd.FlatStyle = FlatStyle.Flat;
            _htd.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            _htd.ForeColor = System.Drawing.Color.White;            
            _htd.Location = new System.Drawing.Point(11, 191);
            _htd.Name = "htdk";
            _htd.Radius = 10;
            _htd.Size = new System.Drawing.Size(100, 32);
            _htd.TabIndex = 7;
            _htd.Text = "Encrypt";
            _htd.UseVisualStyleBackColor = false;            
            _htd.Click += new System.EventHandler(this.OnEncryptClick);


            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(305, 251);
            this.Controls.Add(_htd);
            this.Controls.Add(_hte);
            this.Controls.Add(_httlbl);
            this.Controls.Add(_htklbl);
            this.Controls.Add(_htslbl);
            this.Controls.Add(_htt);
            this.Controls.Add(_htk);
            this.Controls.Add(_hts);
            this.ForeColor = System.Drawing.Color.White;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "HashTool";
            ShowIcon = false;
            ShowInTaskbar = false;
            this.Text = " Encryption/Decryption Tool";
            ((System.ComponentModel.ISupportInitialize)(this._htkerr)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


        #region Private fields

        private System.ComponentModel.IContainer components;
        
        private TextBox _hts;
        private TextBox _htk;

        private TextBox _htt;
        
        private Label _htslbl;
        private Label _htklbl;
        private Label _httlbl;

        private ErrorProvider _htkerr;

        private ToolTip _htktt;

        private RoundedButton _htd;
        private RoundedButton _hte;

        #endregion
    }
}

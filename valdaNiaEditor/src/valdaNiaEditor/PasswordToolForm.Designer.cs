using System.Windows.Forms;
using valdaNiaEditor.Properties;

namespace valdaNiaEditor
{
    partial class PasswordToolForm
    {
        System.ComponentModel.IContainer components;
        System.Windows.Forms.TextBox txtPassword;
        System.Windows.Forms.TextBox txtClear;
        System.Windows.Forms.TextBox txtCipher;
        System.Windows.Forms.Label lblPassword;
        System.Windows.Forms.Label lblClear;
        System.Windows.Forms.Label lblCipher;
        System.Windows.Forms.Button lblDown;
        System.Windows.Forms.Button lblUp;
        System.Windows.Forms.Button btnPasteEncrypted;
        System.Windows.Forms.Button btnPasteDecrypted;
        System.Windows.Forms.ErrorProvider errorProvider;
        System.Windows.Forms.ToolTip tooltip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtClear = new System.Windows.Forms.TextBox();
            this.txtCipher = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblClear = new System.Windows.Forms.Label();
            this.lblCipher = new System.Windows.Forms.Label();
            this.lblDown = new System.Windows.Forms.Button();
            this.lblUp = new System.Windows.Forms.Button();
            this.btnPasteEncrypted = new System.Windows.Forms.Button();
            this.btnPasteDecrypted = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tooltip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(149, 39);
            this.txtPassword.Margin = new System.Windows.Forms.Padding(4);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(360, 22);
            this.txtPassword.TabIndex = 0;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            // 
            // txtClear
            // 
            this.txtClear.Location = new System.Drawing.Point(149, 160);
            this.txtClear.Margin = new System.Windows.Forms.Padding(4);
            this.txtClear.Name = "txtClear";
            this.txtClear.Size = new System.Drawing.Size(360, 22);
            this.txtClear.TabIndex = 1;
            // 
            // txtCipher
            // 
            this.txtCipher.Location = new System.Drawing.Point(149, 235);
            this.txtCipher.Margin = new System.Windows.Forms.Padding(4);
            this.txtCipher.Name = "txtCipher";
            this.txtCipher.Size = new System.Drawing.Size(360, 22);
            this.txtCipher.TabIndex = 2;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(156, 21);
            this.lblPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(119, 17);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Master password:";
            // 
            // lblClear
            // 
            this.lblClear.AutoSize = true;
            this.lblClear.Location = new System.Drawing.Point(156, 143);
            this.lblClear.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblClear.Name = "lblClear";
            this.lblClear.Size = new System.Drawing.Size(194, 17);
            this.lblClear.TabIndex = 4;
            this.lblClear.Text = "Website password to encrypt:";
            // 
            // lblCipher
            // 
            this.lblCipher.AutoSize = true;
            this.lblCipher.Location = new System.Drawing.Point(156, 217);
            this.lblCipher.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCipher.Name = "lblCipher";
            this.lblCipher.Size = new System.Drawing.Size(140, 17);
            this.lblCipher.TabIndex = 5;
            this.lblCipher.Text = "Encrypted password:";
            // 
            // lblDown
            // 
            this.lblDown.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(107)))), ((int)(((byte)(120)))));
            this.lblDown.FlatAppearance.BorderSize = 0;
            this.lblDown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(156)))), ((int)(((byte)(165)))));
            this.lblDown.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.lblDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDown.Image = global::valdaNiaEditor.Properties.Resources.ArrowDown;
            this.lblDown.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblDown.Location = new System.Drawing.Point(517, 146);
            this.lblDown.Margin = new System.Windows.Forms.Padding(4);
            this.lblDown.Name = "lblDown";
            this.lblDown.Size = new System.Drawing.Size(89, 118);
            this.lblDown.TabIndex = 6;
            this.lblDown.Text = "Encrypt!";
            this.lblDown.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.tooltip.SetToolTip(this.lblDown, "Click to encrypt the website password with your master password");
            this.lblDown.UseVisualStyleBackColor = false;
            this.lblDown.Click += new System.EventHandler(this.lblDown_Click);
            this.lblDown.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.lblDown.MouseEnter += new System.EventHandler(this.arrow_MouseEnter);
            this.lblDown.MouseLeave += new System.EventHandler(this.arrow_MouseLeave);
            this.lblDown.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // lblUp
            // 
            this.lblUp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(107)))), ((int)(((byte)(120)))));
            this.lblUp.FlatAppearance.BorderSize = 0;
            this.lblUp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(156)))), ((int)(((byte)(165)))));
            this.lblUp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.lblUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblUp.Image = global::valdaNiaEditor.Properties.Resources.ArrowUp;
            this.lblUp.ImageAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblUp.Location = new System.Drawing.Point(53, 146);
            this.lblUp.Margin = new System.Windows.Forms.Padding(4);
            this.lblUp.Name = "lblUp";
            this.lblUp.Size = new System.Drawing.Size(89, 118);
            this.lblUp.TabIndex = 7;
            this.lblUp.Text = "Decrypt!";
            this.lblUp.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.tooltip.SetToolTip(this.lblUp, "Click here to decrypt the password using your master password");
            this.lblUp.UseVisualStyleBackColor = false;
            this.lblUp.Click += new System.EventHandler(this.lblUp_Click);
            this.lblUp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.lblUp.MouseEnter += new System.EventHandler(this.arrow_MouseEnter);
            this.lblUp.MouseLeave += new System.EventHandler(this.arrow_MouseLeave);
            this.lblUp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // btnPasteEncrypted
            // 
            this.btnPasteEncrypted.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(107)))), ((int)(((byte)(120)))));
            this.btnPasteEncrypted.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnPasteEncrypted.FlatAppearance.BorderSize = 0;
            this.btnPasteEncrypted.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(156)))), ((int)(((byte)(165)))));
            this.btnPasteEncrypted.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.btnPasteEncrypted.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPasteEncrypted.Location = new System.Drawing.Point(247, 273);
            this.btnPasteEncrypted.Margin = new System.Windows.Forms.Padding(4);
            this.btnPasteEncrypted.Name = "btnPasteEncrypted";
            this.btnPasteEncrypted.Size = new System.Drawing.Size(163, 46);
            this.btnPasteEncrypted.TabIndex = 8;
            this.btnPasteEncrypted.Text = "Close and paste encrypted password";
            this.tooltip.SetToolTip(this.btnPasteEncrypted, "Close this form and put the encrpyted password in the clipboard");
            this.btnPasteEncrypted.UseVisualStyleBackColor = false;
            this.btnPasteEncrypted.Click += new System.EventHandler(this.btnPasteEncrypted_Click);
            this.btnPasteEncrypted.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.btnPasteEncrypted.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // btnPasteDecrypted
            // 
            this.btnPasteDecrypted.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(107)))), ((int)(((byte)(120)))));
            this.btnPasteDecrypted.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnPasteDecrypted.FlatAppearance.BorderSize = 0;
            this.btnPasteDecrypted.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(156)))), ((int)(((byte)(165)))));
            this.btnPasteDecrypted.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.btnPasteDecrypted.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPasteDecrypted.Location = new System.Drawing.Point(247, 91);
            this.btnPasteDecrypted.Margin = new System.Windows.Forms.Padding(4);
            this.btnPasteDecrypted.Name = "btnPasteDecrypted";
            this.btnPasteDecrypted.Size = new System.Drawing.Size(163, 46);
            this.btnPasteDecrypted.TabIndex = 9;
            this.btnPasteDecrypted.Text = "Close and paste clear password";
            this.tooltip.SetToolTip(this.btnPasteDecrypted, "Close this form and put the decrpyted password in the clipboard");
            this.btnPasteDecrypted.UseVisualStyleBackColor = false;
            this.btnPasteDecrypted.Click += new System.EventHandler(this.btnPastDecrypted_Click);
            this.btnPasteDecrypted.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            this.btnPasteDecrypted.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // tooltip
            // 
            this.tooltip.IsBalloon = true;
            // 
            // PasswordToolForm
            // 
            this.AcceptButton = this.btnPasteEncrypted;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(64)))), ((int)(((byte)(66)))));
            this.ClientSize = new System.Drawing.Size(660, 372);
            this.Controls.Add(this.btnPasteDecrypted);
            this.Controls.Add(this.btnPasteEncrypted);
            this.Controls.Add(this.lblCipher);
            this.Controls.Add(this.lblClear);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtCipher);
            this.Controls.Add(this.txtClear);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblDown);
            this.Controls.Add(this.lblUp);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PasswordToolForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "valdaNia Password Tool";
            this.Load += new System.EventHandler(this.PasswordToolForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

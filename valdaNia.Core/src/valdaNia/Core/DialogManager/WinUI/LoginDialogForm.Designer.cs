using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.WinUI
{
    public partial class LoginDialogForm : BaseDialogForm
    {
        private IContainer components = null;
        private Label userLabel;
        private Button btnOk;
        private Button btnCancel;
        private Label headerLabel;
        private TextBox txtUsername;
        private TextBox txtPassword;
        private Label passwordLabel;

        public LoginDialogForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            userLabel = new Label();
            btnOk = new Button();
            btnCancel = new Button();
            headerLabel = new Label();
            txtUsername = new TextBox();
            txtPassword = new TextBox();
            passwordLabel = new Label();

            SuspendLayout();            

            // 
            // lblUserName
            // 
            userLabel.AutoSize = true;
            userLabel.Location = new Point(10, 33);
            userLabel.Name = "lblUserName";
            userLabel.Size = new Size(61, 13);
            userLabel.TabIndex = 1;
            userLabel.Text = "User Name:";
            userLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(180, 83);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 5;
            btnOk.Text = "&OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += BtnClick;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(267, 83);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += BtnClick;
            // lblAuthentication
            headerLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            headerLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            headerLabel.Location = new Point(10, 10);
            headerLabel.Name = "lblAuthentication";
            headerLabel.Size = new Size(332, 13);
            headerLabel.TabIndex = 0;
            headerLabel.Text = "User Name and Password Required";
            // 
            // txtUserName
            // 
            txtUsername.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtUsername.Location = new Point(77, 30);
            txtUsername.Name = "txtUserName";
            txtUsername.Size = new Size(265, 20);
            txtUsername.TabIndex = 2;
            txtUsername.TextChanged += (sender, e) => { DialogHandler.UserName = txtUsername.Text; };
            // 
            // txtPassword
            // 
            txtPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtPassword.Location = new Point(77, 58);
            txtPassword.Name = "txtPassword";
            txtPassword.Size = new Size(265, 20);
            txtPassword.TabIndex = 4;
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.TextChanged += OnPasswordChanging;
            // lblPassword
            passwordLabel.AutoSize = true;
            passwordLabel.Location = new Point(10, 61);
            passwordLabel.Name = "lblPassword";
            passwordLabel.Size = new Size(56, 13);
            passwordLabel.TabIndex = 3;
            passwordLabel.Text = "Password:";
            passwordLabel.TextAlign = ContentAlignment.TopRight;
            // 
            // LoginDialogForm
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(354, 118);
            Controls.Add(txtPassword);
            Controls.Add(passwordLabel);
            Controls.Add(txtUsername);
            Controls.Add(headerLabel);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(userLabel);
            Name = "LoginDialogForm";
            Text = "valdaNia";
            TopMost = true;
            Load += LoadHandler;
            FormClosing += FormClosingHandler;            
            ResumeLayout(false);
            PerformLayout();
        }

        public Logic.LoginDialogHandler DialogHandler
        {
            get { return base.DialogHandler as Logic.LoginDialogHandler; }
        }

        private void LoadHandler(object sender, EventArgs e)
        {
            txtUsername.Text = DialogHandler.UserName;
            txtPassword.Text = DialogHandler.Password;
        }

        private void FormClosingHandler(object sender, FormClosingEventArgs e)
        {
            var dlgParams = DialogHandler.DialogParams;

            dlgParams.UserName = txtUsername.Text;
            dlgParams.Password = txtPassword.Text;
            dlgParams.DialogResult = DialogResult;
        }

        private void BtnClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnPasswordChanging(object sender, EventArgs e)
        {
            DialogHandler.Password = txtPassword.Text;
        }
    }
}

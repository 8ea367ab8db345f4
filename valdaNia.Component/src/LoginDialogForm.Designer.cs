using System;
using System.Windows.Forms;
using System.Drawing;

partial class LoginDialog
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button Ok;
    private System.Windows.Forms.Button Cancel;
    private System.Windows.Forms.Label labelTitle;
    private System.Windows.Forms.TextBox textBoxLogin;
    private System.Windows.Forms.TextBox textBoxPassword;
    private System.Windows.Forms.Label labelText;
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.label1 = new System.Windows.Forms.Label();
        this.Ok = new System.Windows.Forms.Button();
        this.Cancel = new System.Windows.Forms.Button();
        this.labelTitle = new System.Windows.Forms.Label();
        this.textBoxLogin = new System.Windows.Forms.TextBox();
        this.textBoxPassword = new System.Windows.Forms.TextBox();
        this.labelText = new System.Windows.Forms.Label();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(10, 33);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(61, 13);
        this.label1.TabIndex = 1;
        this.label1.Text = "User Name:";
        this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // Ok
        // 
        this.Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.Ok.Location = new System.Drawing.Point(180, 83);
        this.Ok.Name = "Ok";
        this.Ok.Size = new System.Drawing.Size(75, 23);
        this.Ok.TabIndex = 5;
        this.Ok.Text = "OK";
        this.Ok.UseVisualStyleBackColor = true;
        this.Ok.Click += new System.EventHandler(this.OkCancelButton_Click);
        // 
        // Cancel
        // 
        this.Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.Cancel.Location = new System.Drawing.Point(267, 83);
        this.Cancel.Name = "Cancel";
        this.Cancel.Size = new System.Drawing.Size(75, 23);
        this.Cancel.TabIndex = 6;
        this.Cancel.Text = "Cancel";
        this.Cancel.UseVisualStyleBackColor = true;
        this.Cancel.Click += new System.EventHandler(this.OkCancelButton_Click);
        // 
        // labelTitle
        // 
        this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.labelTitle.Location = new System.Drawing.Point(10, 10);
        this.labelTitle.Name = "labelTitle";
        this.labelTitle.Size = new System.Drawing.Size(332, 13);
        this.labelTitle.TabIndex = 0;
        this.labelTitle.Text = "A username and password are being requested by a server:";
        // 
        // textBoxLogin
        // 
        this.textBoxLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxLogin.Location = new System.Drawing.Point(77, 30);
        this.textBoxLogin.Name = "textBoxLogin";
        this.textBoxLogin.Size = new System.Drawing.Size(265, 20);
        this.textBoxLogin.TabIndex = 2;
        this.textBoxLogin.TextChanged += new System.EventHandler((sender, e) => {
            this.Controller().SetUserName(textBoxLogin.Text);
        });
        // 
        // textBoxPassword
        // 
        this.textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.textBoxPassword.Location = new System.Drawing.Point(77, 58);
        this.textBoxPassword.Name = "textBoxPassword";
        this.textBoxPassword.Size = new System.Drawing.Size(265, 20);
        this.textBoxPassword.TabIndex = 4;
        this.textBoxPassword.UseSystemPasswordChar = true;
        this.textBoxPassword.TextChanged += new System.EventHandler((sender, e) => {
            this.Controller().SetPassword(textBoxPassword.Text);
        });
        // 
        // labelText
        // 
        this.labelText.AutoSize = true;
        this.labelText.Location = new System.Drawing.Point(10, 61);
        this.labelText.Name = "labelText";
        this.labelText.Size = new System.Drawing.Size(56, 13);
        this.labelText.TabIndex = 3;
        this.labelText.Text = "Password:";
        this.labelText.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // UserLoginDialog
        // 
        this.AcceptButton = this.Ok;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.Cancel;
        this.ClientSize = new System.Drawing.Size(354, 118);
        this.Controls.Add(this.textBoxPassword);
        this.Controls.Add(this.labelText);
        this.Controls.Add(this.textBoxLogin);
        this.Controls.Add(this.labelTitle);
        this.Controls.Add(this.Cancel);
        this.Controls.Add(this.Ok);
        this.Controls.Add(this.label1);
        this.Name = "UserLoginDialog";
        this.Text = "Windows Security";
        this.TopMost = true;
        this.Load += new System.EventHandler(this.UserLoginDialog_Load);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UserLoginDialog_FormClosing);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}

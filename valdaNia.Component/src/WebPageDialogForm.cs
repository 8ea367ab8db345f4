/*
 * A top-most form for editing an address from the host's dialog parameters: OK passes the trimmed
 * text to the host's TypeText, Extract restores focus, Cancel closes, and any close writes the
 * trimmed text back as the address.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class WebPageDialogForm : BaseDialogForm
{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button ButtonOk;
    private System.Windows.Forms.Button ButtonCancel;
    private System.Windows.Forms.Label Caption;
    private System.Windows.Forms.TextBox Content;
    private System.Windows.Forms.Button ButtonExtract;

    public WebPageDialogHandler2 GetDialogHost()
    {
        return base.GetDialogControl() as WebPageDialogHandler2;
    }

    /// <summary>
    /// OK and Extract stay disabled until WaitForDocumentReady returns; line feeds are shown as
    /// Environment.NewLine and the caret goes to the end.
    /// </summary>
    private void OnLoad(object sender, EventArgs e)
    {
        this.GetDialogHost().WaitForDocumentReady();
        this.ButtonOk.Enabled = true;
        this.ButtonExtract.Enabled = true;
        this.Content.Text = this.GetDialogHost().DialogParams2().GetAddress().Replace(CORE_TYPE_TABLE.LF_CHAR, Environment.NewLine);
        this.Content.Select(Content.Text.Length, 0);
    }

    private void ButtonSubmitForm_Click(object sender, System.EventArgs e)
    {
        this.GetDialogHost().TypeText(this.Content.Text.Trim());
    }

    private void ButtonCancel_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    private void ButtonExtract_Click(object sender, System.EventArgs e)
    {
        this.GetDialogHost().RestoreFocus();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The FormClosing handler is attached here, so the text is saved back even when the form
    /// closes through Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this.ButtonOk = new System.Windows.Forms.Button();
        this.ButtonCancel = new System.Windows.Forms.Button();
        this.Caption = new System.Windows.Forms.Label();
        this.Content = new System.Windows.Forms.TextBox();
        this.ButtonExtract = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // ButtonOk
        // 
        this.ButtonOk.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.ButtonOk.Enabled = false;
        this.ButtonOk.Location = new System.Drawing.Point(273, 123);
        this.ButtonOk.Name = "ButtonOk";
        this.ButtonOk.Size = new System.Drawing.Size(75, 23);
        this.ButtonOk.TabIndex = 3;
        this.ButtonOk.Text = "&OK";
        this.ButtonOk.UseVisualStyleBackColor = true;
        this.ButtonOk.Click += new System.EventHandler(this.ButtonSubmitForm_Click);
        // 
        // ButtonCancel
        // 
        this.ButtonCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.ButtonCancel.Location = new System.Drawing.Point(354, 123);
        this.ButtonCancel.Name = "ButtonCancel";
        this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
        this.ButtonCancel.TabIndex = 4;
        this.ButtonCancel.Text = "&Cancel";
        this.ButtonCancel.UseVisualStyleBackColor = true;
        this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
        // 
        // Caption
        // 
        this.Caption.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
        this.Caption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        this.Caption.Location = new System.Drawing.Point(12, 9);
        this.Caption.Name = "Caption";
        this.Caption.Size = new System.Drawing.Size(417, 28);
        this.Caption.TabIndex = 0;
        this.Caption.Text = "CAPTION";
        // 
        // Content
        // 
        this.Content.AcceptsReturn = true;
        this.Content.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
        this.Content.Location = new System.Drawing.Point(15, 40);
        this.Content.Multiline = true;
        this.Content.Name = "Content";
        this.Content.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.Content.Size = new System.Drawing.Size(414, 77);
        this.Content.TabIndex = 1;
        // 
        // _ButtonExtract
        // 
        this.ButtonExtract.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
        this.ButtonExtract.Enabled = false;
        this.ButtonExtract.Location = new System.Drawing.Point(15, 123);
        this.ButtonExtract.Name = "_ButtonExtract";
        this.ButtonExtract.Size = new System.Drawing.Size(108, 23);
        this.ButtonExtract.TabIndex = 2;
        this.ButtonExtract.Text = "Extract Form ID";
        this.ButtonExtract.UseVisualStyleBackColor = true;
        this.ButtonExtract.Click += new System.EventHandler(this.ButtonExtract_Click);
        // 
        // FormWeb
        // 
        this.AcceptButton = this.ButtonCancel;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.ButtonCancel;
        this.ClientSize = new System.Drawing.Size(441, 158);
        this.Controls.Add(this.ButtonExtract);
        this.Controls.Add(this.Content);
        this.Controls.Add(this.Caption);
        this.Controls.Add(this.ButtonCancel);
        this.Controls.Add(this.ButtonOk);
        this.Name = "FormWeb";
        this.Text = "Type source";
        this.TopMost = true;
        this.FormClosing += new FormClosingEventHandler((sender, e) => { this.GetDialogHost().DialogParams2().SetAddress(this.Content.Text.Trim()); });
        this.Load += new EventHandler(this.OnLoad);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}

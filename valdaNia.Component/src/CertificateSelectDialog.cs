/*
 * Shows a header and, for certificate dialogs, a list of certificate names, then hands the choice
 * back through the dialog context. On load the list is filled from dkv() and preselected from
 * dkr(). For other dialog types the list is hidden, the buttons are relabelled and the form
 * shrinks.
 */
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class CertificateSelectDialog : BaseDialogForm
{
    private Button btnCancel;
    private Button btnOk;
    private ComboBox cbAvailableCertificates;
    private IContainer components = null;
    private Label HeaderText;
    private Label label1;

    public DialogContext GetDialogContext()
    {
        return this.aeg() as DialogContext;
    }

    /// <summary>
    /// Runs on every close, including the title-bar close. The selected index, or -1 when none is
    /// selected, is stored only for certificate dialogs, while the result is always stored.
    /// </summary>
    private void CertificateSelectDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
        SecurityDialogParams args = this.GetDialogContext().dko();
        if (this.GetDialogContext().DialogType() == DialogType.Certificate)
        {
            args.SetZone(this.cbAvailableCertificates.SelectedIndex);
        }
        args.SetResult(base.DialogResult);
    }

    private void Close_Click(object sender, EventArgs e)
    {
        base.Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.label1 = new Label();
        this.cbAvailableCertificates = new ComboBox();
        this.btnOk = new Button();
        this.btnCancel = new Button();
        this.HeaderText = new Label();
        base.SuspendLayout();
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(10, 0x25);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(0x59, 13);
        this.label1.TabIndex = 1;
        this.label1.Text = "Certificate name:";
        this.cbAvailableCertificates.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.cbAvailableCertificates.FormattingEnabled = true;
        this.cbAvailableCertificates.Location = new System.Drawing.Point(0x69, 0x22);
        this.cbAvailableCertificates.Name = "cbAvailableCertificates";
        this.cbAvailableCertificates.Size = new System.Drawing.Size(0x191, 0x15);
        this.cbAvailableCertificates.TabIndex = 2;
        this.cbAvailableCertificates.SelectedIndexChanged += delegate (object sender, EventArgs e)
        {
            this.GetDialogContext().dks(this.cbAvailableCertificates.SelectedIndex);
        };
        this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnOk.DialogResult = DialogResult.OK;
        this.btnOk.Location = new System.Drawing.Point(0x158, 0x42);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(0x4b, 0x17);
        this.btnOk.TabIndex = 3;
        this.btnOk.Text = "Yes";
        this.btnOk.UseVisualStyleBackColor = true;
        this.btnOk.Click += new EventHandler(this.Close_Click);
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(0x1af, 0x42);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(0x4b, 0x17);
        this.btnCancel.TabIndex = 4;
        this.btnCancel.Text = "No";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.Close_Click);
        this.HeaderText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.HeaderText.Font = new System.Drawing.Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0xcc);
        this.HeaderText.Location = new System.Drawing.Point(10, 10);
        this.HeaderText.Name = "HeaderText";
        this.HeaderText.Size = new System.Drawing.Size(496, 13);
        this.HeaderText.TabIndex = 8;
        this.HeaderText.Text = "This site has requested that you identify yourself with a certificate:";
        base.AcceptButton = this.btnOk;
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = this.btnCancel;
        base.ClientSize = new System.Drawing.Size(0x20e, 0x65);
        base.Controls.Add(this.HeaderText);
        base.Controls.Add(this.btnCancel);
        base.Controls.Add(this.btnOk);
        base.Controls.Add(this.cbAvailableCertificates);
        base.Controls.Add(this.label1);
        base.Name = "SecurityAuthenticationCertificateDialog";
        this.Text = "User Identification Request";
        base.TopMost = true;
        base.Load += delegate (object sender, EventArgs e)
        {
            if (this.GetDialogContext().DialogType() == DialogType.Certificate)
            {
                List<string> certificates = new List<string>(this.GetDialogContext().dkv());
                this.cbAvailableCertificates.Items.AddRange(certificates.ToArray());
                if (this.cbAvailableCertificates.Items.Count > 0)
                {
                    this.cbAvailableCertificates.SelectedIndex = this.GetDialogContext().dkr();
                }
            }
            else
            {
                this.label1.Visible = false;
                this.cbAvailableCertificates.Visible = false;
                this.btnOk.Text = "OK";
                this.btnCancel.Text = "Cancel";
                this.Height -= this.cbAvailableCertificates.Height + 8;
            }
        };
        base.FormClosing += new FormClosingEventHandler(this.CertificateSelectDialog_FormClosing);
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}

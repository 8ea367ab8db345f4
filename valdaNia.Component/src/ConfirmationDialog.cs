/*
 * Prompt with OK and Cancel buttons. Both buttons close the form. When the form closes, it turns
 * on auto-confirm in its parent handler's download parameters and passes them the form's
 * DialogResult.
 */
using System;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;

internal sealed class ConfirmationDialog : BaseDialogForm
{
	private System.ComponentModel.IContainer components;

	private System.Windows.Forms.Label label1;

	private System.Windows.Forms.Button btnOk;

	private System.Windows.Forms.Button btnCancel;

	private System.Windows.Forms.Label lblDialogTitle;

	public DownloadDialogHandler ParentHost()
	{
		return this.aeg() as DownloadDialogHandler;
	}

	/// <summary>
	/// Both buttons use this handler. Each button's own DialogResult is set on the form before the
	/// click runs, so the closing handler sees OK or Cancel.
	/// </summary>
	private void btnCancel_Click(object sender, EventArgs e)
	{
		base.Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}

		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.label1 = new System.Windows.Forms.Label();
		this.btnOk = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.lblDialogTitle = new System.Windows.Forms.Label();
		base.SuspendLayout();
		this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.label1.Location = new System.Drawing.Point(10, 45);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(496, 75);
		this.label1.TabIndex = 1;
		this.label1.Text = "Press OK to connect using a saved password in \nthe Password Manager or press Cancel to try \nto connect using the manually entered password.";
		this.btnOk.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOk.Location = new System.Drawing.Point(337, 123);
		this.btnOk.Name = "OK";
		this.btnOk.Size = new System.Drawing.Size(75, 23);
		this.btnOk.TabIndex = 3;
		this.btnOk.Text = "OK";
		this.btnOk.UseVisualStyleBackColor = true;
		this.btnOk.Click += new System.EventHandler(this.btnCancel_Click);
		this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(424, 123);
		this.btnCancel.Name = "Cancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 4;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
		this.lblDialogTitle.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
		this.lblDialogTitle.Font = new System.Drawing.Font("Verdana", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
		this.lblDialogTitle.Location = new System.Drawing.Point(10, 10);
		this.lblDialogTitle.Name = "Cancel";
		this.lblDialogTitle.Size = new System.Drawing.Size(489, 32);
		this.lblDialogTitle.TabIndex = 6;
		this.lblDialogTitle.Text = "Vault password was filled in using the saved password in the Password Manager.";
		base.AcceptButton = this.btnOk;
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.CancelButton = this.btnCancel;
		base.ClientSize = new System.Drawing.Size(518, 158);
		base.Controls.Add(this.lblDialogTitle);
		base.Controls.Add(this.btnCancel);
		base.Controls.Add(this.btnOk);
		base.Controls.Add(this.label1);
		base.Name = "Know your password";
		this.Text = "Sorry, Wrong Master Password";
		base.TopMost = true;
		base.FormClosing += delegate(object sender, FormClosingEventArgs args)
		{
			DownloadDialogParams downloadDialogPaneInfo = this.ParentHost().GetDownloadParams();
			downloadDialogPaneInfo.SetAutoConfirm(true);
			downloadDialogPaneInfo.ees(base.DialogResult);
		};
		base.ResumeLayout(false);
	}
}

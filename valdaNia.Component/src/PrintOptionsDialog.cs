/*
 * Offers two radio choices, all pages or one entry picked from a list filled from
 * GetPrinterNames(), and reports the choice to the PrintDialog context live and on close. On load
 * it stores GetLastPageIndex() and preselects that entry when the list has items.
 */
using valdaNia.Core.DialogManager.Entities.DialogParams;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed class PrintOptionsDialog : BaseDialogForm
{
    private IContainer components = null;
    private ComboBox cbxAvailablePages;
    private Button btnOK;
    private Button btnCancel;
    private RadioButton All;
    private RadioButton Page;
    private Label CurrentPageText;
    /// <summary>
    /// Set on load; reported as the current page whenever All is checked.
    /// </summary>
    private int m_prePrintedPage = -1;

    public PrintOptionsDialog()
    {
        this.InitializeComponent();
    }

    public PrintDialog GetDialogContext()
    {
        return this.aeg() as PrintDialog;
    }

    /// <summary>
    /// Runs on each radio toggle and list change, keeping the context in step with the selection.
    /// </summary>
    private void UpdateCurrentPage()
    {
        PrintDialog context = this.GetDialogContext();
        int pageIndex = this.Page.Checked ? this.cbxAvailablePages.SelectedIndex : this.m_prePrintedPage;
        context.SetCurrentPage(pageIndex);
    }

    /// <summary>
    /// Stores the list index when Page is checked and -1 otherwise, followed by the dialog result.
    /// </summary>
    private void PrintOptionsDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
        PrintDialogParams args = this.GetDialogContext().PrintParams();
        args.SetCopies(this.Page.Checked ? this.cbxAvailablePages.SelectedIndex : -1);
        args.SetResult(base.DialogResult);
    }

    private void Close_Click(object sender, EventArgs e)
    {
        base.Close();
    }

    private void RadioBtn_CheckedChanged(object sender, EventArgs e)
    {
        this.cbxAvailablePages.Enabled = this.Page.Checked;
        if (this.Page.Checked)
        {
            this.cbxAvailablePages.Focus();
        }
        this.UpdateCurrentPage();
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
        this.cbxAvailablePages = new ComboBox();
        this.btnOK = new Button();
        this.btnCancel = new Button();
        this.All = new RadioButton();
        this.Page = new RadioButton();
        this.CurrentPageText = new Label();
        base.SuspendLayout();
        this.cbxAvailablePages.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.cbxAvailablePages.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbxAvailablePages.Enabled = false;
        this.cbxAvailablePages.FormattingEnabled = true;
        this.cbxAvailablePages.Location = new System.Drawing.Point(0x6c, 0x41);
        this.cbxAvailablePages.Name = "cbxAvailablePages";
        this.cbxAvailablePages.Size = new System.Drawing.Size(0x18e, 0x15);
        this.cbxAvailablePages.TabIndex = 2;
        this.cbxAvailablePages.SelectedIndexChanged += delegate (object sender, EventArgs e)
        {
            this.UpdateCurrentPage();
        };
        this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnOK.DialogResult = DialogResult.OK;
        this.btnOK.Location = new System.Drawing.Point(0x158, 0x5c);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(0x4b, 0x17);
        this.btnOK.TabIndex = 3;
        this.btnOK.Text = "Yes";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new EventHandler(this.Close_Click);
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(0x1af, 0x5c);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(0x4b, 0x17);
        this.btnCancel.TabIndex = 4;
        this.btnCancel.Text = "No";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.Close_Click);
        this.All.AutoSize = true;
        this.All.Checked = true;
        this.All.Location = new System.Drawing.Point(12, 0x23);
        this.All.Name = "All";
        this.All.Size = new System.Drawing.Size(0xae, 0x11);
        this.All.TabIndex = 5;
        this.All.TabStop = true;
        this.All.Text = "Change print ID for all pages";
        this.All.UseVisualStyleBackColor = true;
        this.All.CheckedChanged += new EventHandler(this.RadioBtn_CheckedChanged);
        this.Page.AutoSize = true;
        this.Page.Location = new System.Drawing.Point(12, 0x41);
        this.Page.Name = "Page";
        this.Page.Size = new System.Drawing.Size(0x5a, 0x11);
        this.Page.TabIndex = 6;
        this.Page.Text = "Current page";
        this.Page.UseVisualStyleBackColor = true;
        this.Page.CheckedChanged += new EventHandler(this.RadioBtn_CheckedChanged);
        this.CurrentPageText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.CurrentPageText.AutoSize = true;
        this.CurrentPageText.Font = new System.Drawing.Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0xcc);
        this.CurrentPageText.Location = new System.Drawing.Point(10, 10);
        this.CurrentPageText.Name = "CurrentPageText";
        this.CurrentPageText.Size = new System.Drawing.Size(389, 13);
        this.CurrentPageText.TabIndex = 7;
        this.CurrentPageText.Text = "The page about to load doesn't have a print ID but a print ID has already been used for the currently loaded page. To keep on using that same print ID you can change the print ID of the new page.";
        this.CurrentPageText.TextAlign = System.Drawing.ContentAlignment.TopRight;
        base.AcceptButton = this.btnOK;
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.CancelButton = this.btnCancel;
        base.ClientSize = new System.Drawing.Size(0x20e, 0x7f);
        base.Controls.Add(this.CurrentPageText);
        base.Controls.Add(this.Page);
        base.Controls.Add(this.All);
        base.Controls.Add(this.btnCancel);
        base.Controls.Add(this.btnOK);
        base.Controls.Add(this.cbxAvailablePages);
        base.Name = "StuffBeforeLoadDialog";
        this.Text = "Print ID in use";
        base.TopMost = true;
        base.Load += delegate (object sender, EventArgs e)
        {
            List<string> collection = new List<string>(this.GetDialogContext().GetPrinterNames());
            this.cbxAvailablePages.Items.AddRange(collection.ToArray());
            this.m_prePrintedPage = this.GetDialogContext().GetLastPageIndex();
            if (this.cbxAvailablePages.Items.Count > 0)
            {
                this.cbxAvailablePages.SelectedIndex = this.m_prePrintedPage;
            }
        };
        base.FormClosing += new FormClosingEventHandler(this.PrintOptionsDialog_FormClosing);
        base.ResumeLayout(false);
        base.PerformLayout();
    }
}

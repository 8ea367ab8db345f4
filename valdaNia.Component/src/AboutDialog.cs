/*
 * Shows a topmost box with a bold caption, a content label and an OK button that closes it. On
 * load the content label takes its text from the owning ErrorDialogHandler's result text. Each
 * change to that text resizes the label and the form to fit it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

sealed class AboutDialog : BaseDialogForm
{
    IContainer components;
    Button okButton;
    Label descriptionLabel;
    Label contentLabel;

    /// <summary>
    /// Hides Form.Owner. Returns null when the handler set on the form is not an
    /// ErrorDialogHandler.
    /// </summary>
    public new ErrorDialogHandler Owner()
    {
        return this.GetHandler() as ErrorDialogHandler;
    }

    void okButton_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Adds the label's border (Size minus ClientSize) plus 4 px to the measured text size. For
    /// example, with Size equal to ClientSize and text measuring 500x30, the label becomes 504x34.
    /// The form widens to at least 504, and its height changes by 34 minus the old label height, so
    /// it can also shrink.
    /// </summary>
    void contentLabel_TextChanged(object sender, EventArgs e)
    {
        Size calc_size = this.contentLabel.ClientSize;
        Size size_content = this.contentLabel.Size;
        var new_width = size_content.Width - calc_size.Width + 4;
        calc_size = this.contentLabel.ClientSize;
        size_content = this.contentLabel.Size;
        size_content = new Size(new_width, size_content.Height - calc_size.Height + 4);
        Size new_size = WindowHelpers.GetLabelTextSize(this.contentLabel);
        new_size = Size.Add(new_size, size_content);
        this.Size = new Size(Math.Max(this.Width, new_size.Width), this.Height + new_size.Height - this.contentLabel.Height);
        this.contentLabel.Size = new_size;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        okButton = new Button();
        descriptionLabel = new Label();
        contentLabel = new Label();
        SuspendLayout();
        okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(280, 93);
        okButton.Name = StringTable.Get(-1313126036);
        okButton.Size = new Size(75, 23);
        okButton.TabIndex = 4;
        okButton.Text = StringTable.Get(-1313126048);
        okButton.UseVisualStyleBackColor = true;
        okButton.Click += new EventHandler(this.okButton_Click);
        descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        descriptionLabel.Font = new System.Drawing.Font(StringTable.Get(-1313124810), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
        descriptionLabel.Location = new System.Drawing.Point(12, 9);
        descriptionLabel.Name = StringTable.Get(-1313124835);
        descriptionLabel.Size = new System.Drawing.Size(343, 40);
        descriptionLabel.TabIndex = 6;
        descriptionLabel.Text = StringTable.Get(-1313126026);
        contentLabel.Location = new System.Drawing.Point(15, 41);
        contentLabel.Name = StringTable.Get(-1313126164);
        contentLabel.Size = new System.Drawing.Size(340, 49);
        contentLabel.TabIndex = 7;
        contentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        contentLabel.TextChanged += new System.EventHandler(this.contentLabel_TextChanged);
        AcceptButton = okButton;
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        CancelButton = okButton;
        ClientSize = new System.Drawing.Size(367, 128);
        Controls.Add(contentLabel);
        Controls.Add(descriptionLabel);
        Controls.Add(okButton);
        Name = StringTable.Get(-1313126149);
        Text = StringTable.Get(-1313126203);
        TopMost = true;
        Load += (object sender, EventArgs e) =>
        {
            this.contentLabel.Text = this.Owner().GetResultText();
        };
        ResumeLayout(false);
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;

namespace valdaNia.Core.DialogManager.WinUI
{
    public partial class JSDialogForm : BaseDialogForm
    {
        private IContainer components = null;
        private Label messageLabel;
        private Button btnOk;
        private Button btnCancel;
        private Label lblPrompt;
        private TextBox txtEdit;

        public JSDialogForm()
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
            messageLabel = new Label();
            btnOk = new Button();
            btnCancel = new Button();
            lblPrompt = new Label();
            txtEdit = new TextBox();
            SuspendLayout();
            // 
            // messageLabel
            // 
            messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            messageLabel.AutoEllipsis = true;
            messageLabel.Location = new Point(2, 29);
            messageLabel.Name = "messageLabel";
            messageLabel.Size = new Size(194, 30);
            messageLabel.TabIndex = 1;
            messageLabel.Text = "Message";
            messageLabel.TextAlign = ContentAlignment.BottomLeft;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(49, 104);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 3;
            btnOk.Text = "&OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += BtnClick;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(130, 104);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += BtnClick;
            // 
            // lblPrompt
            // 
            lblPrompt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblPrompt.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            lblPrompt.Location = new Point(2, 10);
            lblPrompt.Name = "lblPrompt";
            lblPrompt.Size = new Size(207, 19);
            lblPrompt.TabIndex = 0;
            lblPrompt.Text = "Prompt";
            // 
            // txtEdit
            // 
            txtEdit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtEdit.Location = new Point(5, 62);
            txtEdit.Name = "txtEdit";
            txtEdit.Size = new Size(200, 20);
            txtEdit.TabIndex = 2;
            txtEdit.Visible = false;
            txtEdit.TextChanged += (sender, e) => { DialogHandler.EditText = txtEdit.Text; };
            // 
            // JSDialogForm
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(211, 139);
            Controls.Add(txtEdit);
            Controls.Add(lblPrompt);
            Controls.Add(btnCancel);
            Controls.Add(btnOk);
            Controls.Add(messageLabel);
            Name = "JSDialogForm";
            Text = "JavaScript Alert";
            TopMost = true;
            FormClosing += FormClosingHandler;
            Load += LoadHandler;
            ResumeLayout(false);
            PerformLayout();
        }

        public Logic.JSDialogHandler DialogHandler
        {
            get { return base.DialogHandler as Logic.JSDialogHandler; }
        }

        private void LoadHandler(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(DialogHandler.MessageText))
            {
                messageLabel.Text = DialogHandler.MessageText;
            }

            switch (DialogHandler.DialogSubType)
            {
                case JSDialogType.Alert:
                    // Replace the "Ok" and "Cancel" buttons with one "Ok" one.
                    btnOk.Bounds = btnCancel.Bounds;
                    btnCancel.Visible = false;
                    break;
                case JSDialogType.Prompt:
                    txtEdit.Visible = true;
                    txtEdit.Text = DialogHandler.EditText;
                    break;
            }
        }

        private void FormClosingHandler(object sender, FormClosingEventArgs e)
        {
            var dlgParams = DialogHandler.DialogParams;
            dlgParams.EditText = txtEdit.Text; // Update the text, in case user tapped Enter.

            dlgParams.DialogResult = DialogResult;
        }

        private void BtnClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}

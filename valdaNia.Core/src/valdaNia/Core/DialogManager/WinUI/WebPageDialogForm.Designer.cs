using System;
using System.Drawing;
using System.Windows.Forms;

namespace valdaNia.Core.DialogManager.WinUI
{
    public partial class WebPageDialogForm : BaseDialogForm
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WebPageDialogForm"/> class.
        /// </summary>
        public WebPageDialogForm()
        {
            InitializeComponent();
        }

        #region Window Designer

        #region Designer Fields

        private System.ComponentModel.IContainer components = null;

        // ReSharper disable UnusedField.Local
        private Button btnPlay;
        private Button btnClose;
        private Label lblWinHTTPWebPageDialogTitle;
        private TextBox txtWinHTTPWebPageDialogBody;
        private Button btnReadDialog;
        // ReSharper restore UnusedField.Local

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnPlay = new Button();
            btnClose = new Button();
            lblWinHTTPWebPageDialogTitle = new Label();
            txtWinHTTPWebPageDialogBody = new TextBox();
            btnReadDialog = new Button();
            SuspendLayout();
            // 
            // btnPlay
            // 
            btnPlay.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnPlay.Enabled = false;
            btnPlay.Location = new Point(273, 123);
            btnPlay.Name = "btnPlay";
            btnPlay.Size = new Size(75, 23);
            btnPlay.TabIndex = 3;
            btnPlay.Text = "Play";
            btnPlay.UseVisualStyleBackColor = true;
            btnPlay.Click += btnPlay_Click;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.DialogResult = DialogResult.OK;
            btnClose.Location = new Point(354, 123);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 4;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += (s, e) => Close();
            // 
            // lblWinHTTPWebPageDialogTitle
            // 
            lblWinHTTPWebPageDialogTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblWinHTTPWebPageDialogTitle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
            lblWinHTTPWebPageDialogTitle.Location = new Point(12, 9);
            lblWinHTTPWebPageDialogTitle.Name = "lblWinHTTPWebPageDialogTitle";
            lblWinHTTPWebPageDialogTitle.Size = new Size(417, 28);
            lblWinHTTPWebPageDialogTitle.TabIndex = 0;
            lblWinHTTPWebPageDialogTitle.Text =
                "Cursor is now at an active field.  You can Play or Record from here.  Type key sequence to begin.";
            // 
            // txtWinHTTPWebPageDialogBody
            // 
            txtWinHTTPWebPageDialogBody.Anchor =
                AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtWinHTTPWebPageDialogBody.Location = new Point(15, 40);
            txtWinHTTPWebPageDialogBody.Multiline = true;
            txtWinHTTPWebPageDialogBody.Name = "txtWinHTTPWebPageDialogBody";
            txtWinHTTPWebPageDialogBody.Size = new Size(414, 77);
            txtWinHTTPWebPageDialogBody.TabIndex = 1;
            // 
            // btnReadDialog
            // 
            btnReadDialog.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnReadDialog.Enabled = false;
            btnReadDialog.Location = new Point(15, 123);
            btnReadDialog.Name = "btnReadDialog";
            btnReadDialog.Size = new Size(108, 23);
            btnReadDialog.TabIndex = 2;
            btnReadDialog.Text = "Read this dialog";
            btnReadDialog.UseVisualStyleBackColor = true;
            btnReadDialog.Click += btnReadDialog_Click;
            // 
            // WebPageDialogForm
            // 
            AcceptButton = btnClose;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            ClientSize = new Size(441, 158);
            Controls.Add(btnReadDialog);
            Controls.Add(txtWinHTTPWebPageDialogBody);
            Controls.Add(lblWinHTTPWebPageDialogTitle);
            Controls.Add(btnClose);
            Controls.Add(btnPlay);
            Name = "WebPageDialogForm";
            Text = "Web Page Dialog";
            TopMost = true;
            Load += (s, e) =>
                    {
                        // Wait for the controller to detect that the dialog is finished loading
                        DialogHandler.WaitUntilLoaded();

                        btnPlay.Enabled = true;
                        btnReadDialog.Enabled = true;

                        // Populate the textbox with the current key sequence
                        txtWinHTTPWebPageDialogBody.Text = DialogHandler.DialogParams.KeySequence.Replace(@"{{NEWLINE}}",
                                                                                                          Environment.
                                                                                                              NewLine);

                        // Bring the cursor to the end of the textbox
                        txtWinHTTPWebPageDialogBody.Select(txtWinHTTPWebPageDialogBody.Text.Length, 0);
                    };
            FormClosing += (s, e) =>
                           DialogHandler.DialogParams.KeySequence =
                               valdaNia.Core.Helpers.StringUtils.ReplaceReservedCharacters(txtWinHTTPWebPageDialogBody.Text.Trim());
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the dialog handler instance (shortcut).
        /// </summary>
        public Logic.WebPageDialogHandler DialogHandler
        {
            get { return base.DialogHandler as Logic.WebPageDialogHandler; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the <see cref="Control.Click"/> event of the play click.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnPlay_Click(object sender, EventArgs e)
        {
            // Execute key sequence
            DialogHandler.PlayKeySequence(valdaNia.Core.Helpers.StringUtils.ReplaceReservedCharacters(txtWinHTTPWebPageDialogBody.Text.Trim()));
        }

        /// <summary>
        /// Handles the <see cref="Control.Click"/> event of the btnReadDialog control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnReadDialog_Click(object sender, EventArgs e)
        {
            DialogHandler.RestoreOriginalFocus();
        }

        #endregion
    }
}

/*
 * Builds and shows a modal message box in the editor's dark colors. A static Show overload first
 * calls CreateMsgBox. CreateMsgBox makes a fresh form, stores it in the shared MsgBox field, sets
 * the caption and prompt, hides the buttons the MessageBoxButtons value does not use and raises
 * the matching icon. Show then runs that form modally and returns the result the clicked button
 * set.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace valdaNiaEditor {

    public class DialogBox : Form {

        /// <summary>
        /// Holds the form built by the latest CreateMsgBox call, and each call replaces it; Show
        /// reads DialogResult from it after ShowDialog returns.
        /// </summary>
        private static DialogBox MsgBox;
        private System.ComponentModel.IContainer components;
        private Label lblPrompt;
        private Button btnYes;
        private Button btnNo;
        private Button btnCancel;
        /// <summary>
        /// The five picture boxes share one location and size, so only the one brought to the front
        /// is seen; ImageNone has no image.
        /// </summary>
        private PictureBox Question;
        private PictureBox Info;
        private PictureBox Exclamation;
        private PictureBox ErrorStop;
        private PictureBox ImageNone;
        private Button btnOK;

        public DialogBox() {
            InitializeComponent();
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon = MessageBoxIcon.None) {
            CreateMsgBox(text, caption, buttons, icon);
            MsgBox.ShowDialog();
            return MsgBox.DialogResult;
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons,
MessageBoxIcon icon = MessageBoxIcon.None) {
            CreateMsgBox(text, caption, buttons, icon);
            MsgBox.ShowDialog(owner);
            return MsgBox.DialogResult;
        }

        public static void CreateMsgBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon =
 MessageBoxIcon.None) {
            MsgBox = new DialogBox();
            if (caption == null) {
                // Only a null caption falls back to the product name; an empty string stays as
                // given.
                caption = Application.ProductName;
            }
            MsgBox.Text = caption;
            MsgBox.lblPrompt.Text = text;

            switch(buttons) {
                case MessageBoxButtons.OK:
                    MsgBox.btnYes.Visible = false;
                    MsgBox.btnNo.Visible = false;
                    MsgBox.btnCancel.Visible = false;
                    break;

                case MessageBoxButtons.YesNo:
                    MsgBox.btnCancel.Visible = false;
                    MsgBox.btnOK.Visible = false;
                    break;

                case MessageBoxButtons.OKCancel:
                    MsgBox.btnYes.Visible = false;
                    MsgBox.btnNo.Visible = false;
                    // Moves OK from the Cancel slot (367, 139) into the No slot (262, 139), so OK
                    // and Cancel sit side by side.
                    MsgBox.btnOK.Location = MsgBox.btnNo.Location;
                    break;

                // Covers YesNoCancel and every other value, such as RetryCancel: Yes, No and
                // Cancel stay visible under their own labels, and only OK is hidden.
                default:
                    MsgBox.btnOK.Visible = false;
                    break;
            }

            // Error and Stop share Hand's value, Warning shares Exclamation's and Information
            // shares Asterisk's, so they pick the same images.
            switch (icon) {
                case MessageBoxIcon.Question:
                    MsgBox.Question.BringToFront();
                    break;
                case MessageBoxIcon.Exclamation:
                    MsgBox.Exclamation.BringToFront();
                    break;
                case MessageBoxIcon.Hand:
                    MsgBox.ErrorStop.BringToFront();
                    break;
                case MessageBoxIcon.Asterisk:
                    MsgBox.Info.BringToFront();
                    break;
                default:
                    MsgBox.ImageNone.BringToFront();
                    break;
            }
        }

        /// <summary>
        /// Assigning DialogResult on a modal form closes it, which lets ShowDialog in Show return.
        /// </summary>
        private void dialogBoxBtnYes_Click(object sender, System.EventArgs e) {
            this.DialogResult = DialogResult.Yes;
        }

        private void dialogBoxBtnNo_Click(object sender, System.EventArgs e) {
            this.DialogResult = DialogResult.No;
        }

        private void dialogBoxBtnCancel_Click(object sender, System.EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
        }

        private void dialogBoxBtnOK_Click(object sender, System.EventArgs e) {
            this.DialogResult = DialogResult.OK;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent() {
            this.lblPrompt = new System.Windows.Forms.Label();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.Question = new System.Windows.Forms.PictureBox();
            this.Info = new System.Windows.Forms.PictureBox();
            this.Exclamation = new System.Windows.Forms.PictureBox();
            this.ErrorStop = new System.Windows.Forms.PictureBox();
            this.ImageNone = new System.Windows.Forms.PictureBox();
            this.btnOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.Question)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Info)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Exclamation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorStop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImageNone)).BeginInit();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            this.lblPrompt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblPrompt.MaximumSize = new System.Drawing.Size(309, 140);
            this.lblPrompt.MinimumSize = new System.Drawing.Size(309, 97);
            this.lblPrompt.Location = new System.Drawing.Point(133, 28);
            this.lblPrompt.Name = "lblPrompt";
            this.lblPrompt.Size = new System.Drawing.Size(309, 97);
            this.lblPrompt.TabIndex = 0;
            // 
            // btnYes
            // 
            this.btnYes.BackColor = System.Drawing.Color.FromArgb(2,107,120);
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.FlatAppearance.BorderSize = 0;
            this.btnYes.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.btnYes.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.btnYes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnYes.Location = new System.Drawing.Point(157, 139);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(75, 23);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "Yes";
            this.btnYes.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnYes.UseVisualStyleBackColor = false;
            this.btnYes.Click += new System.EventHandler(this.dialogBoxBtnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.BackColor = System.Drawing.Color.FromArgb(2, 107, 120);
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.FlatAppearance.BorderSize = 0;
            this.btnNo.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.btnNo.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.btnNo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNo.Location = new System.Drawing.Point(262, 139);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(75, 23);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "No";
            this.btnNo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnNo.UseVisualStyleBackColor = false;
            this.btnNo.Click += new System.EventHandler(this.dialogBoxBtnNo_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(2, 107, 120);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(367, 139);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.dialogBoxBtnCancel_Click);
            // 
            // Question
            // 
            this.Question.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.Question.Image = global::valdaNiaEditor.Properties.Resources.question_circle_o_50_0_ecf0f1;
            this.Question.Location = new System.Drawing.Point(12, 28);
            this.Question.Name = "Question";
            this.Question.Size = new System.Drawing.Size(115, 97);

            this.Question.TabIndex = 4;
            this.Question.TabStop = false;
            // 
            // Info
            // 
            this.Info.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.Info.Image = global::valdaNiaEditor.Properties.Resources.info_circle_50_0_ecf0f1;
            this.Info.Location = new System.Drawing.Point(12, 28);
            this.Info.Name = "Info";
            this.Info.Size = new System.Drawing.Size(115, 97);
            this.Info.TabIndex = 5;
            this.Info.TabStop = false;
            // 
            // Exclamation
            // 
            this.Exclamation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.Exclamation.Image = global::valdaNiaEditor.Properties.Resources.exclamation_triangle_50_0_ecf0f1;
            this.Exclamation.Location = new System.Drawing.Point(12, 28);
            this.Exclamation.Name = "Exclamation";
            this.Exclamation.Size = new System.Drawing.Size(115, 97);
            this.Exclamation.TabIndex = 6;
            this.Exclamation.TabStop = false;
            // 
            // ErrorStop
            // 
            this.ErrorStop.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.ErrorStop.Image = global::valdaNiaEditor.Properties.Resources.times_circle_o_50_0_ecf0f1;
            this.ErrorStop.Location = new System.Drawing.Point(12, 28);
            this.ErrorStop.Name = "ErrorStop";
            this.ErrorStop.Size = new System.Drawing.Size(115, 97);
            this.ErrorStop.TabIndex = 7;
            this.ErrorStop.TabStop = false;
            // 
            // ImageNone
            // 
            this.ImageNone.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.ImageNone.Location = new System.Drawing.Point(12, 28);
            this.ImageNone.Name = "ImageNone";
            this.ImageNone.Size = new System.Drawing.Size(115, 97);
            this.ImageNone.TabIndex = 8;
            this.ImageNone.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(2, 107, 120);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.btnOK.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(367, 139);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 9;
            this.btnOK.Text = "OK";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.dialogBoxBtnOK_Click);
            // 
            // DialogBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.FromArgb(65, 64, 66);
            this.ClientSize = new System.Drawing.Size(462, 180);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.ImageNone);
            this.Controls.Add(this.ErrorStop);
            this.Controls.Add(this.Exclamation);
            this.Controls.Add(this.Info);
            this.Controls.Add(this.Question);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximumSize = new System.Drawing.Size(480, 300);
            this.MinimumSize = new System.Drawing.Size(480, 220);
            this.Name = "DialogBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "";
            ((System.ComponentModel.ISupportInitialize)(this.Question)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Info)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Exclamation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorStop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImageNone)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

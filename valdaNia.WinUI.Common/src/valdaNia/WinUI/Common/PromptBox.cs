/*
 * Shows a modal dialog that asks for one line of text and returns it to the caller. Show builds a
 * private instance and sets its title, message and optional default text. It then runs the dialog
 * and returns the typed text only when the dialog closes with OK, otherwise an empty string. At
 * load time the form changes its height so the input box sits 15 pixels below the label, however
 * far the message wraps.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common
{
    public class PromptBox : Form
    {
        #region Data members

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label promptLabel;
        private RoundedButton OKButton;
        private System.Windows.Forms.TextBox inputTextBox;
        private valdaNia.WinUI.Common.RoundedButton cancelButton;

        #endregion

        /// <summary>
        /// Private, so an instance can only be created and shown through Show.
        /// </summary>
        private PromptBox()
        {
            this.InitializeComponent();

            // Must run after InitializeComponent, because it uses promptLabel and sets a title
            // that Show later replaces.
            this.AfterInitialized();
        }

        // Set prompt form title
        private void SetPromptFormTitle(string title)
        {
            this.Text = title;
        }

        // Set message
        private void SetPromptMessage(string message)
        {
            // Set prompt message
            promptLabel.Text = message;
        }

        #region Access input value

        // Get input string
        private string GetInput()
        {
            return this.inputTextBox.Text;
        }

        /// <summary>
        /// A null default leaves the box empty. Selecting the text lets the user's first keystroke
        /// replace the default.
        /// </summary>
        private void SetDefaultResponse(string defaultResponse)
        {
            if (defaultResponse != null)
            {
                this.inputTextBox.Text = defaultResponse;
                inputTextBox.SelectAll();
            }
        }

        #endregion

        /// <summary>
        /// The label's width is capped at 360 so long messages wrap within the input's width. Its
        /// height is capped at three quarters of the screen's working area.
        /// </summary>
        private void AfterInitialized()
        {
            // set title
            this.Text = AssemblyHelper.AssemblyProduct;

            // get prompt height for constraining label
            int cy = Screen.FromControl(this).WorkingArea.Height;

            // calculate 3/4 of height
            int maxHeight = (3 * cy) / 4;

            // set constraints on label for normal and reduced height
            promptLabel.MaximumSize = new Size(360, maxHeight);
        }

        // OnLoad handler
        private void PromptBox_Load(object sender, System.EventArgs e)
        {
            // measure label and adjust height
            Size labelSize = promptLabel.Size;
            Point labelPoint = promptLabel.Location;

            // With the designer sizes, the label ends at 22 and the input starts at 47, so gap is
            // -10 and the form shrinks 10 pixels, leaving the input 15 pixels below the label. The
            // bottom-anchored input and buttons move with it.
            int newHeight = (labelPoint.Y + labelSize.Height);
            int gap = newHeight - inputTextBox.Location.Y + 15;
            // A longer message whose label ends at 100 gives a gap of 68, so the form grows by 68
            // pixels.
            int newFormHeight = (Height + gap);

            Size = new Size(Width, newFormHeight);
        }

        // Show prompt box
        public static string Show(string message, string title, string defaultResponse = null)
        {
            // resulting string
            string result = string.Empty;

            // create prompt box
            PromptBox prompt = new PromptBox();
            prompt.SetPromptFormTitle(title);
            prompt.SetPromptMessage(message);
            prompt.SetDefaultResponse(defaultResponse);

            // The input is read inside the using block, before the form and its text box are
            // disposed.
            using (prompt)
            {
                // user pressed OK?
                if (prompt.ShowDialog() == DialogResult.OK)
                {
                    // save result
                    result = prompt.GetInput();
                }
            }

            // return result to caller
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer stuff
        /// <summary>
        /// Enter closes the dialog with OK, because OKButton is the AcceptButton and returns
        /// DialogResult.OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.promptLabel = new System.Windows.Forms.Label();
            this.OKButton = new valdaNia.WinUI.Common.RoundedButton();
            this.inputTextBox = new System.Windows.Forms.TextBox();
            this.cancelButton = new valdaNia.WinUI.Common.RoundedButton();
            this.SuspendLayout();
            // 
            // promptLabel
            // 
            this.promptLabel.AutoSize = true;
            this.promptLabel.Location = new System.Drawing.Point(12, 9);
            this.promptLabel.Name = "promptLabel";
            this.promptLabel.Size = new System.Drawing.Size(28, 13);
            this.promptLabel.TabIndex = 3;
            this.promptLabel.Text = "label";
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.FlatAppearance.BorderSize = 0;
            this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OKButton.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.OKButton.ForeColor = System.Drawing.Color.White;
            this.OKButton.Location = new System.Drawing.Point(166, 75);
            this.OKButton.Name = "OKButton";
            this.OKButton.Radius = 10;
            this.OKButton.Size = new System.Drawing.Size(100, 32);
            this.OKButton.TabIndex = 1;
            this.OKButton.Text = "Ok";
            this.OKButton.UseVisualStyleBackColor = false;
            // 
            // inputTextBox
            // 
            this.inputTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.inputTextBox.Location = new System.Drawing.Point(12, 47);
            this.inputTextBox.Name = "inputTextBox";
            this.inputTextBox.Size = new System.Drawing.Size(360, 20);
            this.inputTextBox.TabIndex = 0;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatAppearance.BorderSize = 0;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cancelButton.ForeColor = System.Drawing.Color.White;
            this.cancelButton.Location = new System.Drawing.Point(272, 75);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Radius = 10;
            this.cancelButton.Size = new System.Drawing.Size(100, 32);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            // 
            // PromptBox
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(384, 117);
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.inputTextBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.promptLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PromptBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PromptBox";
            this.Load += new System.EventHandler(this.PromptBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

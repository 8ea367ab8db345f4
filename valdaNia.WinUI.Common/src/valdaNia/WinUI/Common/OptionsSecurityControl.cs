/*
 * Settings page for how macros are encrypted. The constructor builds the controls, then binds the
 * mode panel, master password box and macro key box to Settings.Default; the binding step reads
 * the fields the first step creates, so the order is fixed. The two radio handlers enable the
 * master password box or the change button to match the chosen mode. Validating enforces a minimum
 * password length only in master password mode, and the button passes a dialog's password to the
 * macro player.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using valdaNia.Core;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// Settings page bound straight to Settings.Default, so edits are stored as they are typed,
    /// with no separate confirm step.
    /// </summary>
    public class OptionsSecurityControl : UserControl
    {
        /// <summary>
        /// Holds designer-created components; Dispose releases them when not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox encryptionGroupBox;
        private valdaNia.WinUI.Common.RoundedButton changeEncryptionPasswordButton;
        private valdaNia.WinUI.Common.RadioPanel encryptionRadioPanel;
        private System.Windows.Forms.RadioButton manualEncryptionRadioButton;
        private System.Windows.Forms.RadioButton encryptionDisabledRadioButton;
        private System.Windows.Forms.RadioButton masterPasswordRadioButton;
        private System.Windows.Forms.TextBox masterPasswordTextBox;
        private System.Windows.Forms.GroupBox autoLoginGroupBox;
        private System.Windows.Forms.TextBox autoLoginMacroEncryptionKeyTextBox;

        public OptionsSecurityControl()
        {
            InitializeComponent();
            
            // Must follow InitializeComponent, because binding reads the controls it creates.
            InitDataBinding();
        }

        private void InitDataBinding()
        {
            // The designer hosts this control without a running program, so the settings store is
            // left untouched there.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            // The panel gets the settings object itself; its ValueMember was already set in
            // InitializeComponent.
            encryptionRadioPanel.DataSource = Core.Settings.Default;

            this.masterPasswordTextBox.DataBindings.Add("Text", Core.Settings.Default, "EncryptionPassword", true, DataSourceUpdateMode.OnPropertyChanged);
            // With OnPropertyChanged, every keystroke is written back to the setting.
            this.masterPasswordTextBox.Text = Core.Settings.Default.EncryptionPassword;

            // Binds the macro key two-way in the same way, through the imported Settings name.
            this.autoLoginMacroEncryptionKeyTextBox.DataBindings.Add("Text", Settings.Default, "MacroEncryptionKey", true, DataSourceUpdateMode.OnPropertyChanged);
            // Copies the current value into the box right after binding, as is done for the master
            // password.
            this.autoLoginMacroEncryptionKeyTextBox.Text = Settings.Default.MacroEncryptionKey;
        }

        void changeEncryptionPasswordButton_Click(object sender, EventArgs e)
        {
            using (var encryptionPasswordForm = new EncryptionPasswordForm())
            {
                // The assignment below runs whatever DialogResult the dialog returns.
                encryptionPasswordForm.ShowDialog(this);
                // Read here, before the using block disposes the form.
                MacroManager.Instance.Player.EncryptionPassword = encryptionPasswordForm.EncryptionPasswordFormResult;
            }
        }

        void manualEncryptionRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Starts disabled in the designer; only the per-script choice enables it.
            changeEncryptionPasswordButton.Enabled = manualEncryptionRadioButton.Checked;
        }

        void masterPasswordRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the option moves focus into the box so the user can type at once;
            // unchecking locks it.
            masterPasswordTextBox.Enabled = masterPasswordRadioButton.Checked;

            if (masterPasswordRadioButton.Checked)
            {
                masterPasswordTextBox.Focus();
            }
        }

        void masterPasswordTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Any sender that is not a TextBox becomes null and skips the check.
            TextBox textBox = sender as TextBox;

            // No check is made until the box has a window.
            if (textBox == null || !textBox.IsHandleCreated)
            {
                return;
            }

            // The length rule applies only while the master password choice is selected.
            if (!this.masterPasswordRadioButton.Checked)
            {
                return;
            }

            // Counted after trimming, so "  ab " (trimmed length 2) and all-space input both fail.
            bool NotEmpty = textBox.Text.Trim().Length >= 3;

            // For example, "abc" passes, while "ab" or "" shows the warning.
            if (string.IsNullOrEmpty(textBox.Text) || !NotEmpty)
            {
                MessageBox.Show(
                    "Please provide a password containing at least 3 characters ",
                    AssemblyHelper.AssemblyProduct,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                // Through the OnPropertyChanged binding, clearing the box also writes an empty
                // string to EncryptionPassword.
                textBox.Text = string.Empty;
                textBox.Focus();
                // Cancelling keeps focus in the cleared box until a valid password is typed.
                e.Cancel = true;
            }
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
        /// Places the two group boxes and puts the three radio buttons, the master password box and
        /// the change button inside the radio panel. It starts with the master password option
        /// checked and the change button disabled, and wires the CheckedChanged, Validating and
        /// Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.encryptionGroupBox = new System.Windows.Forms.GroupBox();
            this.autoLoginGroupBox = new System.Windows.Forms.GroupBox();
            this.autoLoginMacroEncryptionKeyTextBox = new System.Windows.Forms.TextBox();
            this.encryptionRadioPanel = new valdaNia.WinUI.Common.RadioPanel();
            this.changeEncryptionPasswordButton = new valdaNia.WinUI.Common.RoundedButton();
            this.encryptionDisabledRadioButton = new System.Windows.Forms.RadioButton();
            this.masterPasswordTextBox = new System.Windows.Forms.TextBox();
            this.masterPasswordRadioButton = new System.Windows.Forms.RadioButton();
            this.manualEncryptionRadioButton = new System.Windows.Forms.RadioButton();
            this.encryptionGroupBox.SuspendLayout();
            this.autoLoginGroupBox.SuspendLayout();
            this.encryptionRadioPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // encryptionGroupBox
            // 
            this.encryptionGroupBox.Controls.Add(this.encryptionRadioPanel);
            this.encryptionGroupBox.Location = new System.Drawing.Point(8, 8);
            this.encryptionGroupBox.Margin = new System.Windows.Forms.Padding(8);
            this.encryptionGroupBox.Name = StringDecoder.dh(-1142121506);
            this.encryptionGroupBox.Size = new System.Drawing.Size(513, 193);
            this.encryptionGroupBox.TabIndex = 1;
            this.encryptionGroupBox.TabStop = false;
            this.encryptionGroupBox.Text = StringDecoder.dh(-1142121521);
            // 
            // autoLoginGroupBox
            // 
            this.autoLoginGroupBox.Controls.Add(this.autoLoginMacroEncryptionKeyTextBox);
            this.autoLoginGroupBox.Location = new System.Drawing.Point(8, 219);
            this.autoLoginGroupBox.Margin = new System.Windows.Forms.Padding(8);
            this.autoLoginGroupBox.Name = StringDecoder.dh(-1142121705);
            this.autoLoginGroupBox.Size = new System.Drawing.Size(513, 63);
            this.autoLoginGroupBox.TabIndex = 2;
            this.autoLoginGroupBox.TabStop = false;
            this.autoLoginGroupBox.Text = StringDecoder.dh(-1142121728);
            // 
            // autoLoginMacroEncryptionKeyTextBox
            // 
            this.autoLoginMacroEncryptionKeyTextBox.Location = new System.Drawing.Point(31, 21);
            this.autoLoginMacroEncryptionKeyTextBox.Name = StringDecoder.dh(-1142121628);
            this.autoLoginMacroEncryptionKeyTextBox.Size = new System.Drawing.Size(272, 20);
            this.autoLoginMacroEncryptionKeyTextBox.TabIndex = 6;
            this.autoLoginMacroEncryptionKeyTextBox.UseSystemPasswordChar = true;
            // 
            // encryptionRadioPanel
            // 
            this.encryptionRadioPanel.Controls.Add(this.changeEncryptionPasswordButton);
            this.encryptionRadioPanel.Controls.Add(this.encryptionDisabledRadioButton);
            this.encryptionRadioPanel.Controls.Add(this.masterPasswordTextBox);
            this.encryptionRadioPanel.Controls.Add(this.masterPasswordRadioButton);
            this.encryptionRadioPanel.Controls.Add(this.manualEncryptionRadioButton);
            this.encryptionRadioPanel.Location = new System.Drawing.Point(15, 23);
            this.encryptionRadioPanel.Name = StringDecoder.dh(-1142121654);
            this.encryptionRadioPanel.Size = new System.Drawing.Size(492, 157);
            this.encryptionRadioPanel.TabIndex = 0;
            this.encryptionRadioPanel.ValueMember = StringDecoder.dh(-1142121806);
            // 
            // changeEncryptionPasswordButton
            // 
            this.changeEncryptionPasswordButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(123)))), ((int)(((byte)(137)))));
            this.changeEncryptionPasswordButton.Enabled = false;
            this.changeEncryptionPasswordButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.changeEncryptionPasswordButton.Font = new System.Drawing.Font("Open Sans", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.changeEncryptionPasswordButton.ForeColor = System.Drawing.Color.White;
            this.changeEncryptionPasswordButton.Location = new System.Drawing.Point(34, 114);
            this.changeEncryptionPasswordButton.Name = StringDecoder.dh(-1142121827);
            this.changeEncryptionPasswordButton.Radius = 10;
            this.changeEncryptionPasswordButton.Size = new System.Drawing.Size(100, 32);
            this.changeEncryptionPasswordButton.TabIndex = 6;
            this.changeEncryptionPasswordButton.Text = StringDecoder.dh(-1142121844);
            this.changeEncryptionPasswordButton.UseVisualStyleBackColor = false;
            this.changeEncryptionPasswordButton.Click += new System.EventHandler(this.changeEncryptionPasswordButton_Click);
            // 
            // encryptionDisabledRadioButton
            // 
            this.encryptionDisabledRadioButton.AutoSize = true;
            this.encryptionDisabledRadioButton.Location = new System.Drawing.Point(16, 9);
            this.encryptionDisabledRadioButton.Name = StringDecoder.dh(-1142121731);
            this.encryptionDisabledRadioButton.Size = new System.Drawing.Size(151, 17);
            this.encryptionDisabledRadioButton.TabIndex = 0;
            this.encryptionDisabledRadioButton.Tag = StringDecoder.dh(-1142109258);
            this.encryptionDisabledRadioButton.Text = StringDecoder.dh(-1142121760);
            this.encryptionDisabledRadioButton.UseVisualStyleBackColor = true;
            // 
            // masterPasswordTextBox
            // 
            this.masterPasswordTextBox.Location = new System.Drawing.Point(34, 55);
            this.masterPasswordTextBox.Name = StringDecoder.dh(-1142121792);
            this.masterPasswordTextBox.Size = new System.Drawing.Size(229, 20);
            this.masterPasswordTextBox.TabIndex = 1;
            this.masterPasswordTextBox.UseSystemPasswordChar = true;
            this.masterPasswordTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.masterPasswordTextBox_Validating);
            // 
            // masterPasswordRadioButton
            // 
            this.masterPasswordRadioButton.AutoSize = true;
            this.masterPasswordRadioButton.Checked = true;
            this.masterPasswordRadioButton.Location = new System.Drawing.Point(16, 32);
            this.masterPasswordRadioButton.Name = StringDecoder.dh(-1142121931);
            this.masterPasswordRadioButton.Size = new System.Drawing.Size(301, 17);
            this.masterPasswordRadioButton.TabIndex = 1;
            this.masterPasswordRadioButton.TabStop = true;
            this.masterPasswordRadioButton.Tag = StringDecoder.dh(-1142110144);
            this.masterPasswordRadioButton.Text = StringDecoder.dh(-1142121956);
            this.masterPasswordRadioButton.UseVisualStyleBackColor = true;
            this.masterPasswordRadioButton.CheckedChanged += new System.EventHandler(this.masterPasswordRadioButton_CheckedChanged);
            // 
            // manualEncryptionRadioButton
            // 
            this.manualEncryptionRadioButton.AutoSize = true;
            this.manualEncryptionRadioButton.Location = new System.Drawing.Point(16, 91);
            this.manualEncryptionRadioButton.Name = StringDecoder.dh(-1142121890);
            this.manualEncryptionRadioButton.Size = new System.Drawing.Size(380, 17);
            this.manualEncryptionRadioButton.TabIndex = 2;
            this.manualEncryptionRadioButton.Tag = StringDecoder.dh(-1142097277);
            this.manualEncryptionRadioButton.Text = StringDecoder.dh(-1142121920);
            this.manualEncryptionRadioButton.UseVisualStyleBackColor = true;
            this.manualEncryptionRadioButton.CheckedChanged += new System.EventHandler(this.manualEncryptionRadioButton_CheckedChanged);
            // 
            // OptionsSecurityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.autoLoginGroupBox);
            this.Controls.Add(this.encryptionGroupBox);
            this.Name = StringDecoder.dh(-1142120973);
            this.Size = new System.Drawing.Size(530, 300);
            this.encryptionGroupBox.ResumeLayout(false);
            this.autoLoginGroupBox.ResumeLayout(false);
            this.autoLoginGroupBox.PerformLayout();
            this.encryptionRadioPanel.ResumeLayout(false);
            this.encryptionRadioPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

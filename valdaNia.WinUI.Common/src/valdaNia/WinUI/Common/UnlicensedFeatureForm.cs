using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common.Helpers;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// Tells the user that the licence in force does not include the feature that was asked for
    /// (CustomText says which), and links to the product page where a licence is had.
    /// </summary>
    public class UnlicensedFeatureForm : Form
    {
        private readonly Label messageLabel;

        public UnlicensedFeatureForm()
        {
            Text = AssemblyHelper.AssemblyProduct;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(380, 150);

            messageLabel = new Label
            {
                Location = new Point(12, 12),
                Size = new Size(356, 70),
                Text = "This feature is not included in your license."
            };
            var link = new LinkLabel
            {
                Location = new Point(12, 88),
                AutoSize = true,
                Text = "Get a license that includes this feature"
            };
            link.LinkClicked += (s, e) => Process.Start(UrlFormatHelper.GetUrlHome());
            var okButton = new RoundedButton { Text = "OK", Location = new Point(283, 110), Size = new Size(85, 30), DialogResult = DialogResult.OK };

            Controls.AddRange(new Control[] { messageLabel, link, okButton });
            AcceptButton = okButton;
            CancelButton = okButton;
        }

        /// <summary>
        /// The message shown to the user.
        /// </summary>
        public string CustomText
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }
    }
}

using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common.Helpers;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// The trial reminder NaggingHelper shows. It says how many trial days are up (none left once
    /// DaysUp is below zero) and offers to buy a licence. With Block set the user cannot go on
    /// with the trial: Continue is disabled and closing gives DialogResult.Cancel. Remote tells
    /// that the program was started from the command line or by the scripting interface.
    /// </summary>
    public class NagForm : Form
    {
        private readonly Label messageLabel;
        private readonly RoundedButton continueButton;

        public NaggingHelper.Remote Remote { get; set; }

        public int DaysUp { get; set; }

        public bool Block { get; set; }

        public NagForm()
        {
            Text = AssemblyHelper.AssemblyProduct;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(400, 160);

            messageLabel = new Label { Location = new Point(12, 12), Size = new Size(376, 90) };
            var buyButton = new RoundedButton { Text = "Buy now", Location = new Point(212, 118), Size = new Size(85, 30) };
            continueButton = new RoundedButton { Text = "Continue", Location = new Point(303, 118), Size = new Size(85, 30), DialogResult = DialogResult.OK };
            buyButton.Click += (s, e) => Process.Start(UrlFormatHelper.GetUrlHome());

            Controls.AddRange(new Control[] { messageLabel, buyButton, continueButton });
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string text = DaysUp < 0
                ? "Your trial period has expired. Please acquire a license to go on using this program."
                : string.Format("You are using a trial version. Days left in the trial: {0}.", DaysUp);
            if (Remote == NaggingHelper.Remote.CommandLine)
                text += Environment.NewLine + "The trial also limits runs started from the command line.";
            else if (Remote == NaggingHelper.Remote.ScrInterface)
                text += Environment.NewLine + "The trial also limits runs started by the scripting interface.";
            messageLabel.Text = text;

            continueButton.Enabled = !Block;
            AcceptButton = Block ? null : continueButton;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (Block)
                DialogResult = DialogResult.Cancel;
            base.OnFormClosing(e);
        }
    }
}

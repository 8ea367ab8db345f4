using System.Drawing;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Logic;

namespace valdaNia.Core.DialogManager.WinUI
{
    /// <summary>
    /// Base of the hook dialogs: the small forms shown beside a browser dialog while a macro is
    /// recorded. The answer chosen in one is stored in its handler's DialogParams, then applied to
    /// the browser dialog and recorded. Shown as it is, it only waits to be closed.
    /// </summary>
    public class BaseDialogForm : Form
    {
        public BaseDialogForm()
        {
            TopMost = true;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(260, 110);
        }

        /// <summary>
        /// The handler of the browser dialog this form answers; set before the form is shown.
        /// </summary>
        public BaseDialogHandler DialogHandler { get; set; }

        /// <summary>
        /// Adds a message at the top and two buttons at the bottom; a button closes the form with
        /// its result. Returns the message label.
        /// </summary>
        protected Label AddAnswer(string message, string positiveText, DialogResult positive, string negativeText, DialogResult negative)
        {
            var label = new Label { Text = message, Dock = DockStyle.Top, Height = 40, AutoEllipsis = true };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var negativeButton = new Button { Text = negativeText, DialogResult = negative };
            var positiveButton = new Button { Text = positiveText, DialogResult = positive };
            negativeButton.Click += (s, e) => Close();
            positiveButton.Click += (s, e) => Close();
            panel.Controls.Add(negativeButton);
            panel.Controls.Add(positiveButton);
            Controls.Add(label);
            Controls.Add(panel);
            AcceptButton = positiveButton;
            CancelButton = negativeButton;
            return label;
        }
    }
}

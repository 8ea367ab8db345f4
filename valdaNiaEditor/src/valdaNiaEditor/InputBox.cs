using System.Drawing;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    /// <summary>
    /// A one-line prompt. Show returns the entered text, or null when the dialog is cancelled.
    /// </summary>
    public static class InputBox
    {
        public static string Show(string prompt, string title, string defaultText)
        {
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                                         MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, ClientSize = new Size(360, 110) })
            {
                var label = new Label { Text = prompt, Location = new Point(10, 10), Size = new Size(340, 20) };
                var box = new TextBox { Text = defaultText ?? string.Empty, Location = new Point(10, 35), Size = new Size(340, 20) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(194, 72) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 72) };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }

    public static class Globals
    {
        /// <summary>True when min &lt;= value &lt;= max.</summary>
        public static bool IsInRange(int value, int min, int max)
        {
            return value >= min && value <= max;
        }
    }
}

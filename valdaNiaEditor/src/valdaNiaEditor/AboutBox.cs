using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    /// <summary>The Help/About window: product name and version.</summary>
    internal class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "About valdaNia Editor";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(300, 110);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(212, 75) };
            Controls.Add(new Label
            {
                Text = string.Format("{0}\nVersion {1}", CommonConstants.ProductName, Assembly.GetExecutingAssembly().GetName().Version),
                Location = new Point(12, 12), Size = new Size(276, 50)
            });
            Controls.Add(ok);
            AcceptButton = CancelButton = ok;
        }
    }
}

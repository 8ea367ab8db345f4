using System.Windows.Forms;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// A Form to assist in encrypting/decrypting text.
    /// </summary>
    public partial class PasswordToolForm : Form
    {
        /// <summary>
        /// Creates new instance of <see cref="PasswordToolForm"/>.
        /// </summary>
        public PasswordToolForm()
        {
            // Builds every control and wires the Encrypt, Decrypt and key-changed handlers; must
            // run before the form is shown.
            InitializeComponent();
        }
    }
}

using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// FORWARD: the counterpart of BACK, recorded by the host's forward button.
    /// </summary>
    public partial class ForwardCommand : Command
    {
        public override string Name { get { return "FORWARD"; } }

        protected override Regex Regex
        {
            get { return new Regex("FORWARD", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        protected override void DoPlay()
        {
            try
            {
                // As with BACK, a COM failure (no forward history) does not stop the macro.
                MacroManager.Instance.WebBrowser.GoForward();
                var ready = MacroManager.Instance.WaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
            }
            catch (COMException)
            {
                return;
            }
        }
    }
}

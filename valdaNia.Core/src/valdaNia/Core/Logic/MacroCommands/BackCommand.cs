/*
 * Implements BACK: it moves the shared browser one step back in its history and waits until the
 * page has loaded. A COMException from either step ends the command quietly instead of failing the
 * macro.
 */
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands
{
    public partial class BackCommand : Command
    {
        public override string Name { get { return "BACK"; } }

        protected override Regex Regex
        {
            get { return new Regex("BACK", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        protected override void DoPlay()
        {
            try
            {
                MacroManager.Instance.WebBrowser.GoBack();
                var ready = MacroManager.Instance.WaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
            }
            catch (COMException)
            {
                return;
            }
        }
    }
}

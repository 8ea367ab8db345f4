using System.Drawing;
using System.Windows.Forms;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic.MacroCommands;

namespace valdaNia.Core.Logic
{
    /// <summary>
    /// The half of MacroPlayer that the commands and helpers call to reach the host: tabs, window
    /// size, messages, prompts, progress and the per-run switches set by SET.
    /// </summary>
    public partial class MacroPlayer
    {
        /// <summary>
        /// Name of the command that the IE plugin check looks at (TAB), and the two texts of it
        /// (as Command.ToString gives them, upper case) that work without tab support: the
        /// content handler's own form and the single-tab form of version 8 macros.
        /// </summary>
        public const string VALDANIA_CONTENTHANDLER_COMMAND = "TAB";
        public const string VALDANIA_CONTENTHANDLER_VERSION = "COMMAND 'TAB', PARAMETER 'CLOSEALLOTHERS'";
        public const string VALDANIA_8_COMMAND = "COMMAND 'TAB', PARAMETER 'T=1'";

        private bool _useGdiScreenshot;
        private bool _strictVariables;

        /// <summary>
        /// Zero-based index of the host's current tab (0 when the host does not answer).
        /// </summary>
        public void GetCurrentTabIndex(out int tabIndex)
        {
            RaiseTabGetNumber(out tabIndex);
        }

        /// <summary>
        /// Asks the host to switch to the tab with the zero-based index.
        /// </summary>
        public void OnTabActivation(Command command, int tabIndex)
        {
            RaiseTabSwitch(command, tabIndex);
        }

        // Tab requests made by a macro, not by the user.
        public void OnTabOpen()
        {
            OnTabOpen(false);
        }

        public void OnTabClose()
        {
            OnTabClose(false);
        }

        public void OnTabCloseOthers()
        {
            OnTabCloseOthers(false);
        }

        /// <summary>
        /// Asks the host to resize its browser to the given client size.
        /// </summary>
        public void Resize(Size size)
        {
            RaiseHostAppResize(size);
        }

        /// <summary>
        /// DISPLAY: a waiting message is a modal box; otherwise the host is asked to show it.
        /// </summary>
        public void ShowMessageBox(bool wait, string text)
        {
            if (wait)
                MessageBox.Show(text, AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                RaiseDisplayMessageRequested(false, text);
        }

        public void OnPromptRequested(object sender, PromptRequestedEventArgs e)
        {
            RaisePromptRequested(sender, e);
        }

        public void SetNewWindowBehavior(NewWindowBehavior newWindowBehavior)
        {
            RaiseNewWindowBehavior(newWindowBehavior);
        }

        public void SetStopwatchFile(string fileName)
        {
            StopwatchFile = fileName;
        }

        public void UseGdiScreenshot(bool useGdi)
        {
            _useGdiScreenshot = useGdi;
        }

        public void EnableStrictVariables(bool enable)
        {
            _strictVariables = enable;
        }

        /// <summary>
        /// Progress of a wait, shown by the host (WaitProgress); false ends it.
        /// </summary>
        public void UpdateStatus(bool elapsed, int current = 0, int total = 0)
        {
            RaiseWaitProgress(elapsed, current, total);
        }

        public void DisplayStatusBarProgress(bool elapsed, int current = 0, int total = 0)
        {
            RaiseWaitProgress(elapsed, current, total);
        }
    }
}

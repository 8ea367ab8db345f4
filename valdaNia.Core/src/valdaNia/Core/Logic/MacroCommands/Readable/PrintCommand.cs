using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using SHDocVw;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implements command 'PRINT'
    /// </summary>
    public class PrintCommand : Command
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PrintCommand()
        {
            
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PrintCommand"/> class.
        /// </summary>
        /// <param name="arguments">The unparsed command arguments.</param>
        public PrintCommand(string arguments)
            : base(arguments)
        {

        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get { return Constants.CommandName; }
        }

        /// <summary>
        /// Gets the regular expression that defines the syntax of the command.
        /// </summary>
        protected override Regex Regex
        {
            get { return new Regex("^PRINT$", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }

        /// <summary>
        /// Shows the print dialog box enclosed by SHDocVw.
        /// </summary>
        public static void ShowPrintDialog()
        {
            DialogManager.Logic.DialogHook hook = MacroManager.Instance.DialogHook;

            // Set by the hook's DialogClosed event. The wait below polls it until the print dialog
            // closes or the page timeout expires.
            bool dialogClosed = false;
            EventHandler<DialogManager.Logic.DialogClosedEventArgs> dialogClosedEventHandler =
                (sender, args) => { dialogClosed = true; };
            // Subscribed before ExecWB, so a close raised while ExecWB is still running is not
            // missed.
            hook.DialogClosed += dialogClosedEventHandler;
            try
            {
                // Missing.Value fills the optional in and out COM arguments that printing does not
                // use.
                object value = Missing.Value;
                object value2 = Missing.Value;
                MacroManager.Instance.WebBrowser.ExecWB(OLECMDID.OLECMDID_PRINT, OLECMDEXECOPT.OLECMDEXECOPT_DODEFAULT, ref value, ref value2);
                MacroManager.Instance.WaitHelper.WaitUntil(() => dialogClosed, MacroManager.Instance.Player.TimeoutPage, false);
            }
            finally
            {
                // Always detached, even on timeout or COM failure, so handlers do not pile up on
                // the shared hook across PRINT commands.
                hook.DialogClosed -= dialogClosedEventHandler;
            }
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        protected override void DoPlay()
        {
            try
            {
                ShowPrintDialog();
            }
            catch (COMException ex)
            {
                // Only this HRESULT is reported as "no page opened", with error code -1900. Any
                // other COM error is rethrown unchanged. The unchecked cast is needed because the
                // value exceeds int.MaxValue.
                if (ex.ErrorCode == unchecked((int)0x80040100))
                {
                    throw new MacroPlaybackException(this, Constants.MsgWebBrowserNotInitialized, -1900);
                }
                throw;
            }
        }
        
        /// <summary>
        /// Defines constants for the <see cref="PrintCommand"/> class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// The command's name.
            /// </summary>
            public const string CommandName = "PRINT";

            /// <summary>
            /// The message indicating that it was not possible to print the page because no web browser has been initialized.
            /// </summary>
            public const string MsgWebBrowserNotInitialized = "Failed to run a command because no page have been opened in the web browser.";
        }
    }
}

using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implements command 'REFRESH'
    /// </summary>
    public class RefreshCommand : Command
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public RefreshCommand()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshCommand"/> class.
        /// </summary>
        /// <param name="arguments">The unparsed command arguments.</param>
        public RefreshCommand(string arguments)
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
            get { return new Regex("^REFRESH$", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        protected override void DoPlay()
        {
            MacroManager.Instance.WebBrowser.Refresh();
            // Refresh returns before the reload finishes. This short wait gives the browser time
            // to report Busy, otherwise the check below could pass before the reload starts.
            MacroManager.Instance.WaitHelper.Wait(50, true);
            // Waits until Busy clears or the page timeout expires.
            MacroManager.Instance.WaitHelper.WaitUntil(() => !MacroManager.Instance.WebBrowser.Busy, MacroManager.Instance.Player.TimeoutPage, true);
        }

        /// <summary>
        /// Defines constants for the <see cref="RefreshCommand"/> class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// The command's name.
            /// </summary>
            public const string CommandName = "REFRESH";
        }
    }
}

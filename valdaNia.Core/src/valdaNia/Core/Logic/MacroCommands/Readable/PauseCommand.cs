using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implements command 'PAUSE'
    /// </summary>
    public class PauseCommand : Command
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PauseCommand()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PauseCommand"/> class.
        /// </summary>
        /// <param name="arguments">The unparsed command arguments.</param>
        public PauseCommand(string arguments)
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
            // Only the bare word is accepted, and any argument makes the command fail to match.
            // Case is ignored.
            get { return new Regex("^PAUSE$", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        protected override void DoPlay()
        {
            // The command returns once the player has been asked to pause. Resuming playback is
            // left to the player.
            MacroManager.Instance.Player.PausePlayback();
        }

        /// <summary>
        /// Defines constants for the <see cref="PauseCommand"/> class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// The command's name.
            /// </summary>
            public const string CommandName = "PAUSE";
        }
    }
}

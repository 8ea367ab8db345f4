/*
 * Implements the SIZE command, which resizes the player's window to the X and Y values given in
 * the macro line. On first read, X and Y each expand variables in their parameter text, parse the
 * result as an integer and keep the number in a nullable field. DoPlay reads both values and
 * passes them as a Size to MacroPlayer.ResizeWindow.
 */
using System.Drawing;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Internal;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class SizeCommand : Command
    {
        public static class Constants
        {
            public const string CommandName = "SIZE";
        }
        // ------------------------------------------------------------------------------
        private int? x;
        /// <summary>
        /// Both fields stay null until the matching property is first read and then hold the parsed
        /// number.
        /// </summary>
        private int? y;

        public SizeCommand()
        {
        }

        public SizeCommand(string arguments)
            : base(arguments)
        {
        }

        // ==============================================================================
        public override string Name
        {
            get { return SizeCommand.Constants.CommandName; }
        }

        // ==============================================================================
        protected override System.Text.RegularExpressions.Regex Regex
        {
            get
            {
                return new System.Text.RegularExpressions.Regex(
                    @"SIZE\s+X=(\S+)\s+Y=(\S+)",
                    System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }

        // ==============================================================================
        public int X
        {
            // Expands variables in the first parameter and parses it once. "800" gives 800, while
            // text that is not an integer makes int.Parse throw FormatException rather than
            // BadParameterException.
            get
            {
                if (!x.HasValue)
                {
                    Variables expander = MacroManager.Instance.Player.Variables;
                    x = int.Parse(expander.ExpandVariables(Parameters[1].Value));
                }

                return x.Value;
            }
        }

        // ==============================================================================
        public int Y
        {
            // Works like X on the second parameter. The parsed value is kept, so later reads do
            // not expand variables again.
            get
            {
                if (!y.HasValue)
                {
                    Variables expander = MacroManager.Instance.Player.Variables;
                    y = int.Parse(expander.ExpandVariables(Parameters[2].Value));
                }

                return y.Value;
            }
        }

        // ==============================================================================
        protected override void DoPlay()
        {
            MacroPlayer player = MacroManager.Instance.Player;

            // X is read before Y, so when both are invalid, the error reported is the one for X.
            int width = X;
        	int height = Y;

			player.ResizeWindow(new Size(width, height));
        }

    }
}

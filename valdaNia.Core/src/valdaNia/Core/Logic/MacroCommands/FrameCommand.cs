/*
 * Selects which frame later macro steps target. On play it reads either a frame number (F) or a
 * frame name (NAME) from the parsed parameters and stores it on the shared macro player. A number
 * takes precedence over a name. Both values are expanded against the player's variables and cached
 * on first read.
 */
using System;
using System.Text.RegularExpressions;

using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class FrameCommand : Command
    {
        public static class Constants
        {
            public const string CommandName = "FRAME";
        }

        #region Constructors

        public FrameCommand() : base()
        {
        }

        public FrameCommand(string arguments) : base(arguments)
        {
        }

        #endregion

        #region Command Base Members

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            get
            {
                return new Regex(RegexConstants.FrameCommand, RegexOptions.Compiled | RegexOptions.IgnoreCase);
            }
        }

        #endregion

        #region Settings

        private int? frameNumber = null;
        /// <summary>
        /// Filled only when Parameters[1] is F in any case. Parameters[2] is then variable-expanded
        /// and parsed, so F with 3 yields 3. A value that fails to parse leaves the field null, and
        /// the next read tries again.
        /// </summary>
        public int? FrameNumber
        {
            get
            {
                if (frameNumber == null)
                {
                    var param = Parameters[1];
                    if (StringUtils.EqualsNoCase(param.Value, "F"))
                    {
                        var macroPlayer = MacroManager.Instance.Player;

                        int value;
                        var numberValue = Parameters[2].Value;
                        var expendValue = macroPlayer.Variables.ExpandVariables(numberValue);
                        if (int.TryParse(expendValue, out value))
                            frameNumber = value;
                    }
                }
                return frameNumber;
            }
        }

        private string frameName;
        /// <summary>
        /// Filled only when Parameters[1] is NAME. Reserved characters are restored before variable
        /// expansion, so the restored text is what gets expanded and then trimmed.
        /// </summary>
        public string FrameName
        {
            get
            {
                if (frameName == null)
                {
                    var param = Parameters[1];
                    if (StringUtils.EqualsNoCase(param.Value, "NAME"))
                    {
                        frameName = StringUtils.RestoreReservedCharacters(Parameters[2].Value, false);
                        frameName = MacroManager.Instance.Player.Variables.ExpandVariables(frameName);
                        frameName = frameName.Trim(); // trim provided frame name (a normal HTML window name won't contain whitespaces)
                    }
                }
                return frameName;
            }
        }

        #endregion

        #region Execution

        protected override void DoPlay()
        {
            if (FrameNumber != null)
            {
                MacroManager.Instance.Player.FrameNumber = FrameNumber ?? 0;
            }
            else if (FrameName != null)
            {
                // The name becomes a Wildcard pattern rather than an exact string. This path
                // leaves the player's FrameNumber as it was.
                MacroManager.Instance.Player.FrameNameRegex = new Wildcard(FrameName);
            }
        }

        #endregion
    }
}

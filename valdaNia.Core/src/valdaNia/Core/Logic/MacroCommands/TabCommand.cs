/*
 * Implements the TAB macro command, which opens a tab, closes the current one, closes all others,
 * or activates a numbered tab through the player. The regex captures the whole action in group 1
 * and, for T=n, the digits in group 2. CommandType and TabNumber read and cache these, and DoPlay
 * dispatches on the action to the matching player call. Tab numbers are 1-based in the macro and
 * are passed on 0-based.
 */
using System;
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class TabCommand : Command
    {
        public TabCommand()
        {
        }

        public TabCommand(string arguments)
            : base(arguments)
        {
        }

        /// <summary>
        /// Builds the argument text, so 5 becomes T=5, and hands it to the string constructor.
        /// </summary>
        public TabCommand(int tabNumber)
            : this(string.Format("T={0}", tabNumber))
        {
        }

        private string _type;
        private int? _number;

        public override string Name => Constants.CommandName;

        /// <summary>
        /// Only the four actions match, and T= accepts digits only.
        /// </summary>
        protected override Regex Regex =>
            new Regex(@"^TAB\s+(OPEN|CLOSE|CLOSEALLOTHERS|T=(\d+))\s*$",
                RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        public string CommandType
        {
            get 
            {
                // For T=3, splitting on '=' leaves T in _type, which DoPlay's switch matches. The
                // right-hand value is discarded because TabNumber reads group 2 directly.
                if (_type == null)
                    StringUtils.SplitNameValue(Match.Groups[1].Value, out _type, out _, '=');
                
                return _type; 
            }
        }

        public int TabNumber
        {
            get 
            {
                if (!_number.HasValue)
                {
                    // Group 2 goes through variable expansion before parsing. Zero, negatives, or
                    // text that does not parse throw BadParameterException. This is read only for
                    // the T action, so OPEN or CLOSE never parse the empty group.
                    if (!int.TryParse(MacroManager.Instance.Player.Variables.ExpandVariables(Match.Groups[2].Value), out var number) || number <= 0)
                        throw new BadParameterException(Constants.MsgInvalidTabNumber);

                    _number = number;
                }

                return _number ?? 1;
            }
        }

        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;

            switch (CommandType.ToUpperInvariant())
            {
                case "OPEN":
                    player.OnTabOpen();
                    break; 
                case "T":
                    // Converts to a zero-based index, so TAB T=1 activates index 0.
                    player.OnTabActivation(this, TabNumber - 1);
                    break;
                case "CLOSE":
                    player.OnTabClose();
                    break;
                case "CLOSEALLOTHERS":
                    player.OnTabCloseOthers();
                    break;
                default:
                    // Any action not listed above, compared upper-cased, is rejected.
                    throw new BadParameterException(Constants.MsgInvalidTabParam);
            }
        }

        /// <summary>
        /// Command name and user-facing messages used by this command.
        /// </summary>
        public static class Constants
        {
            public const string CommandName = "TAB";
            public const string MsgInvalidTabNumber = "The specified TAB number is invalid";
            public const string MsgInvalidTabParam = "This version only supports TAB T|OPEN|CLOSE|CLOSEALLOTHERS";
            public const string CommentNewTab = "New tab opened";
        }
    }
}

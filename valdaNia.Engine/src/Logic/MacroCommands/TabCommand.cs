/*
 * Implements TAB, which reads a subcommand keyword and, for CLOSEALLOTHERS, a tab number, then
 * calls the matching MacroPlayer method. CommandType is the text before '=' in the first
 * parameter. TabNumber comes from the second parameter after variable expansion, and both are
 * cached after the first read. DoPlay switches on the upper-cased keyword, and any keyword outside
 * the handled set throws BadParameterException.
 */
using System;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Helpers.Browser;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    /// <summary>
    /// Handles "TAB T=n", OPEN, CLOSE, CLOSEALLOTHERS, CLOSEVALDANIA and CLOSEIE. T, OPEN and CLOSE
    /// only wait for the browser.
    /// </summary>
    public class TabCommand : Command
    {
        public static class Constants
        {
            public const string MsgInvalidTabNumber = "The specified TAB number is invalid";
            public const string MsgInvalidTabParam = "This version only supports TAB T|OPEN|CLOSE|CLOSEALLOTHERS";
            public const string CommandName = "TAB";
        }
        // ------------------------------------------------------------------------------
        private string commandType;
        private int? tabNumber;

        public TabCommand()
        {
        }

        public TabCommand(string arguments)
            : base(arguments)
        {
        }

        /// <summary>
        /// Builds the argument text a macro line would carry, so new TabCommand(2) passes "T=2" to
        /// the string constructor.
        /// </summary>
        public TabCommand(int tabNumber)
            : this(string.Format("T={0}", tabNumber))
        {
        }

        // ==============================================================================
        public override string Name
        {
            get { return TabCommand.Constants.CommandName; }
        }

        // ==============================================================================
        protected override System.Text.RegularExpressions.Regex Regex
        {
            get
            {
                return new System.Text.RegularExpressions.Regex(
                    @"TAB\s*(.+)",
                    System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            }
        }

        // ==============================================================================
        public string CommandType
        {
            get
            {
                // Splits on '=', so for the parameter text "T=3" the type is "T". The value part
                // is not kept here.
                if (commandType == null)
                {
                    string param = Parameters[1].Value;
                    string commandValue;
                    StringUtils.SplitNameValue(param, out commandType, out commandValue, '=');
                }

                return commandType;
            }
        }

        // ==============================================================================
        public int TabNumber
        {
            get
            {
                if (!tabNumber.HasValue)
                {
                    Variables expander = MacroManager.Instance.Player.Variables;
                    string tn = expander.ExpandVariables(Parameters[2].Value);

                    int val;
                    // Text that is not numeric, zero and negative numbers all throw
                    // BadParameterException, so a cached number is always at least 1. After
                    // expansion, "3" gives 3.
                    if (!int.TryParse(tn, out val) || val <= 0)
                    {
                        throw new BadParameterException(Constants.MsgInvalidTabNumber);
                    }

                    this.tabNumber = val;
                }

                return this.tabNumber ?? 1;
            }
        }

        // ==============================================================================
        protected override void DoPlay()
        {
            MacroPlayer player = MacroManager.Instance.Player;

            switch (CommandType.ToUpperInvariant())
            {
                case "CLOSE":
                case "OPEN":
                case "T":
                    player.WaitForBrowser();
                    break;
                case "CLOSEALLOTHERS":
                    // Passes one less than TabNumber, so T=1 gives 0. TabNumber is read only for
                    // this keyword, so a bad tab number fails only here.
                    player.CloseAllOtherTabs(this, TabNumber - 1);
                    break;
                // The two remaining close keywords call their player methods without reading
                // TabNumber.
                case "CLOSEVALDANIA":
                    player.CloseValdaNiaWindow();
                    break;
                case "CLOSEIE":
                    player.CloseIEWindow();
                    break;
                // Any other keyword throws BadParameterException with the supported-keywords
                // message.
                default:
                    throw new BadParameterException(Constants.MsgInvalidTabParam);
            }
        }
    }
}

/*
 * Implements the ADD macro command, which adds VarValue to the variable named by VarName. The
 * target can be a numbered !VARn slot, the extract variable or a user variable. Values that both
 * parse as int are summed; any others are joined as text.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Properties;

namespace valdaNia.Core.Logic.MacroCommands
{
    public partial class AddCommand : SetCommand
    {
        public static class Constants
        {
            public const string CommandName = "ADD";
            public const string MsgNotAllowedVariable = "Variable {0} not allowed.";
            public const string MsgLimitedVariables = "This valdaNia Edition is limited to {0} !VARn variables and {0} columns data sources. Besides that, no user-defined variables are available in this edition. Please upgrade to any of our business editions to use these powerful features.";
        }

        public override string Name { get { return Constants.CommandName; } }

        /// <summary>
        /// SET's pattern with the ADD keyword: group 2 is the variable, group 3 the value.
        /// </summary>
        private static readonly string _argumentRegexInUpper = @"^\s*(" + Constants.CommandName + @")\s+(!?\w+)\s+(.+?)\s*$";

        protected override Regex Regex
        {
            get { return new Regex(_argumentRegexInUpper, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;

            // Numbered variables index the player's Vars list directly. An index at or beyond
            // InternalVarsCount is rejected with the edition-limit message when variables are
            // limited, and with the not-allowed message otherwise.
            var matchVar = Regex.Match(VarName, @"\!VAR([0-9]+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (matchVar.Success)
            {
                int varIndex;
                var varsCount = player.Variables.InternalVarsCount;
                if (int.TryParse(matchVar.Groups[1].Value, out varIndex))
                {
                    if (varIndex >= 0 && varIndex < varsCount)
                        player.Variables.Vars[varIndex] = AddValues(player.Variables.Vars[varIndex], VarValue);
                }

                if (varIndex >= varsCount)
                {
                    if (player.Variables.IsLimitedVariables)
                        throw new BadParameterException(string.Format(Resources.CommandAddLimitedVariablesException, varsCount));
                    else
                        throw new BadParameterException(string.Format(Constants.MsgNotAllowedVariable, VarName));
                }
            }
            else if(VarName.ToUpperInvariant() == Resources.VarNameExtract)
                player.ExtractedText = VarValue;
            else
            {
                // Names reaching this point must be plain user names. An empty name, or any other
                // name starting with '!', raises an error, which calls it an unsupported macro
                // variable when Variables.IsMacroVariable recognizes it.
                if (string.IsNullOrEmpty(VarName) || VarName[0] == '!')
                    throw new BadParameterException(string.Format(Variables.IsMacroVariable(VarName) ? Resources.CmdSetMacrovariableNotSupported : Resources.CommandAddVariableNameInvalid, VarName));
                
                player.Variables[VarName] = AddValues(player.Variables[VarName], VarValue);
            }
        }

        /// <summary>
        /// Example traces: "5" and "3" give "8", "5" and "x" give "5x", and null and "3" give "3",
        /// since TryParse fails on null and the null becomes empty text.
        /// </summary>
        private string AddValues(string value1, string value2)
        {
            int i1, i2;
            if (int.TryParse(value1, out i1) && int.TryParse(value2, out i2))
                return (i1 + i2).ToString();

            return (value1 ?? string.Empty) + value2;
        }
    }
}

/*
 * Handles the WAIT SECONDS macro command. The pattern accepts either digits and dots or a {{...}}
 * variable reference. WaitSeconds expands variables, restores reserved characters, parses the text
 * as an en-US number and caches it. DoPlay converts those seconds to milliseconds for
 * WebBrowserWaitHelper.Wait. Assigning WaitSeconds bypasses the parsing entirely.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using valdaNia.Engine.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class WaitCommand : Command
    {
        private double? _waitSeconds = null;

        public WaitCommand() : base() {}
        public WaitCommand(string arguments) : base(arguments) {}

        public override string Name
        {
            get { return WaitCommand.Constants.CommandName; }
        }

        protected override Regex Regex
        {
            // The lazy .+? ends the reference at the first closing braces.
            get { return new Regex(@"WAIT SECONDS *= *([\d.]+|{{.+?}})", RegexOptions.Compiled | RegexOptions.IgnoreCase); }
        }
        public double WaitSeconds
        {
            get 
            {
                if (!_waitSeconds.HasValue)
                {
                    var value = Parameters[1].Value;
                    value = MacroManager.Instance.Player.Variables.ExpandVariables(value);
                    value = Utils.Helpers.StringUtils.RestoreReservedCharacters(value, false);

                    double seconds;
                    // AllowDecimalPoint alone rejects signs, exponents, thousands separators and
                    // surrounding spaces. For example, "1.5" gives 1.5, while "-1" or "1,5"
                    // throws.
                    if (!double.TryParse(value, NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out seconds))
                    {
                        // The message shows the raw parameter, before variable expansion.
                        throw new Exceptions.BadParameterException(
                            string.Format(Constants.MsgInvalidWaitTime, Parameters[1].Value));
                    }
                    // The value is cached only after a successful parse, so a failed read is
                    // retried on the next access.
                    _waitSeconds = seconds;
                }
                return _waitSeconds ?? 0;
            }
            set
            {
                _waitSeconds = value;
            }
        }
        protected override void DoPlay()
        {
            // For example, 2.5 seconds becomes 2500.
            Helpers.WebBrowserWaitHelper.Wait(WaitSeconds * 1000, true);
        }

        #region Constants
        public static class Constants
        {
            public const string CommandName = "WAIT";

            public const string MsgInvalidWaitTime = "The specified wait time ({0}) is invalid";
        }
        #endregion
    }
}

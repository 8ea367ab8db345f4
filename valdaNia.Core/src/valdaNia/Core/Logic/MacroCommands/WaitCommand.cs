/*
 * Implements WAIT SECONDS=n. WaitSeconds reads the number from the command text, expands macro
 * variables, restores reserved characters, parses the result with en-US rules and caches it.
 * DoPlay passes the value to the wait helper in milliseconds.
 */
using System.Text.RegularExpressions;
using System.Globalization;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands {
      public class WaitCommand : Command {
            public WaitCommand() {
            }

            public WaitCommand(string arguments)
                : base(arguments) {
            }

            /// <summary>
            /// Shared by all instances and created on the first read of Regex, so the pattern
            /// object is built once and not once per command.
            /// </summary>
            private static Regex _regex;
            private double? _waitSeconds;

            #region Properties

            public override string Name {
                get { return "WAIT"; }
            }

            protected override Regex Regex {
                get {
                    if (_regex == null)
                        _regex = new Regex(@"^WAIT\s+(SECONDS)=([0-9]+(\.[0-9]+)?)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                    return _regex;
                }
            }

            /// <summary>
            /// Время, которое ясно ждать в секундах.
            /// </summary>
            public double WaitSeconds {
                get {
                    if (!this._waitSeconds.HasValue) {
                        // Group 1 is the word SECONDS and group 3 the optional fraction, so the
                        // whole number is group 2.
                        string value = this.GetParameters()[2].Value;
                        value = MacroManager.Instance.Player.Variables.ExpandVariables(value, false);
                        value = StringUtils.RestoreReservedCharacters(value, false);

                        double duration;
                        // Only a decimal point is allowed, with no sign, thousands separator or
                        // surrounding whitespace. The en-US culture makes '.' the separator
                        // whatever the machine's locale.
                        if (!double.TryParse(value, System.Globalization.NumberStyles.AllowDecimalPoint, new CultureInfo("en-US"), out duration)) {
                            throw new BadParameterException(string.Format("Can't parse {0} to double format", this.GetParameters()[2].Value));
                        }

                        this._waitSeconds = duration;
                    }

                    return this._waitSeconds ?? 0;
                }
                // A value set here is returned by later reads without parsing the command text.
                set { this._waitSeconds = value; }
            } 
            #endregion

            #region Methods

            /// <summary>
            /// Play
            /// </summary>
            protected override void DoPlay() {
                // For WAIT SECONDS=1.5, this waits 1500 milliseconds.
                MacroManager.Instance.WaitHelper.Wait(WaitSeconds * 1000, true);
            }
            #endregion Methods
      }
}

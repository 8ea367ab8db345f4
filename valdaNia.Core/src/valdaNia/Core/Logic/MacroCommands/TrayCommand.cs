/*
 * Handles the TRAY macro command, which takes YES or NO. When played, it passes the resulting flag
 * to the macro manager's tray handler, with true as the second argument.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;

namespace valdaNia.Core.Logic.MacroCommands {
      public class TrayCommand : Command {
            /// <summary>
            /// Holds the last parsed value of Show. The getter overwrites it on every read, so it
            /// never serves as a cache.
            /// </summary>
            private bool? _show;

            #region Properties

            public override string Name {
                get { return "TRAY"; }
            }

            protected override Regex Regex {
                get {
                    return new Regex(@"^TRAY\s+(YES|NO)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                }
            }

            public bool Show {
                get {
                    // Group 1 of the regex is the YES or NO word. For "TRAY no" it is "no", which
                    // the switch turns into false.
                    string param = GetParameters()[1].Value;
                    // The regex ignores case, so the parameter is upper-cased before the switch and
                    // YES or NO in any case give a value.
                    switch (param.ToUpperInvariant()) {
                        case "YES":
                            _show = true;
                            break;
                        case "NO":
                            _show = false;
                            break;
                        default:
                            throw new BadParameterException(string.Format("Expected 'YES' or 'NO' after TRAY command (found {0})", param));
                    }

                    return _show.Value;
                }
            }

            #endregion

            #region Methods

            protected override void DoPlay() {
                // Show is read at play time, so the parameter is parsed again each time the
                // command runs.
                MacroManager.Instance.OnTrayCmd(Show, true);
            }

            #endregion Methods
      }
}

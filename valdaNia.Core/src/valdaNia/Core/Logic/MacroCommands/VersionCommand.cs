using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands {
      public class VersionCommand : Command {
          public VersionCommand()
          {
          }

          public VersionCommand(string arguments)
              : base(arguments)
          {
          }

            private string _versionNumber;

            #region Properties

            public override string Name {
                get { return "VERSION"; }
            }

            protected override Regex Regex {
                get {
                    return new Regex(@"^VERSION\s+BUILD=([0-9]+\.[0-9]+\.[0-9]+\.[0-9]+)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                }
            }

            public string VersionNumber {
                get {
                    if (string.IsNullOrEmpty(_versionNumber))
                        _versionNumber = GetParameters()[1].Value;

                    return this._versionNumber;
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// The body is empty, so playing this command changes no state.
            /// </summary>
            protected override void DoPlay() {
            }

            #endregion Methods
        }
}

/*
 * Handles the VERSION BUILD macro command, which declares the build number a macro was made for.
 * VersionNumber reads the matched value the first time it is needed and caches it. DoPlay compares
 * CutOffVersion with that number through VersionId.CompareVersion. When the result is positive and
 * the player's DisableOldVersionMsg flag is off, it shows an information dialog titled Warning,
 * with the declared number filled into MsgVersionNumberUnsupported. The command never stops
 * playback itself; it only warns.
 */
using System.Text.RegularExpressions;
using valdaNia.Engine.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class VersionCommand : Command
    {
        private string _versionNumber;

        public VersionCommand() : base() {}
        public VersionCommand(string arguments) : base(arguments) {}

        public override string Name
        {
            get { return VersionCommand.Constants.CommandName; }
        }

        protected override Regex Regex
        {
            // The build value runs up to the next whitespace. An optional " RECORDER FIREFOX"
            // suffix may follow and is matched, but nothing is captured from it.
            get { return new Regex(@"VERSION BUILD *= *([^\s]*)(?: RECORDER FIREFOX)?", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }
        public string VersionNumber
        {
            get 
            {
                // An empty value is not cached, so every read returns to Parameters.
                if (string.IsNullOrEmpty(_versionNumber))
                {
                    _versionNumber = Parameters[1].Value;
                }
                return _versionNumber;
            }
        }
        protected override void DoPlay()
        {
            string currentVersion = Constants.CutOffVersion;
            // CompareVersion is evaluated first, so the comparison runs even when the warning is
            // disabled. The warning appears only for a positive result.
            if (VersionId.CompareVersion(currentVersion,VersionNumber) > 0 && !MacroManager.Instance.Player.DisableOldVersionMsg)
            {
                MacroManager.Instance.Player.ShowInformationDialog("Warning",
                                                     string.Format(
                                                         VersionCommand.Constants.MsgVersionNumberUnsupported,
                                                         VersionNumber), null);
            }
        }

        #region Constants
        public static class Constants
        {
            public const string CommandName = "VERSION";

            /// <summary>
            /// This is minimal cut off version which is supported.
            /// Starting this version valdaNia will perform compatibility checks and issue a warning if provided version tag
            /// is not supported.
            /// </summary>
            public const string CutOffVersion = "7000000";

            /// <summary>
            /// {0} receives VersionNumber exactly as it appears in the macro.
            /// </summary>
            public const string MsgVersionNumberUnsupported = "Version number {0} specified in macro file is not supported by this version of application";
        }
        #endregion
    }
}

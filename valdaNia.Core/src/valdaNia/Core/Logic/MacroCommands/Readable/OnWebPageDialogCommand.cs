using System.IO;
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implements command 'ONWEBPAGEDIALOG'
    /// </summary>
    public class OnWebPageDialogCommand : Command
    {
        private string _keys;
        private string _macroFile;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OnWebPageDialogCommand()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnWebPageDialogCommand"/> class.
        /// </summary>
        /// <param name="arguments">The unparsed command arguments.</param>
        public OnWebPageDialogCommand(string arguments)
            : base(arguments)
        {

        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get { return Constants.CommandName; }
        }

        /// <summary>
        /// Gets the regular expression that defines the syntax of the command.
        /// </summary>
        protected override Regex Regex
        {
            get { return new Regex(@"^ONWEBPAGEDIALOG(\s+MACROFILE=(?<MACROFILE>\S+))?(\s+KEYS=(?<KEYS>\S+))?$", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }

        /// <summary>
        /// Gets the key sequence.
        /// </summary>
        public string Keys
        {
            get
            {
                if (_keys == null)
                {
                    // Cached after the first read, and a missing KEYS yields an empty sequence.
                    _keys = Parameters["KEYS"].Value ?? string.Empty;
                    // Reserved characters are restored before variable expansion, so text inserted
                    // by a variable is not restored. Trimming comes last, so spaces coming from a
                    // variable are dropped too.
                    _keys = StringUtils.RestoreReservedCharacters(_keys, false);
                    _keys = MacroManager.Instance.Player.Variables.ExpandVariables(_keys);
                    _keys = _keys.Trim();
                }
                return _keys;
            }
        }

        /// <summary>
        /// Gets the path to the macro.
        /// </summary>
        public string MacroFile
        {
            get
            {
                MacroPlayer player = MacroManager.Instance.Player;
                // An empty result is not treated as cached, so an empty MACROFILE is read again on
                // each access.
                if (string.IsNullOrEmpty(_macroFile))
                {
                    _macroFile = Parameters["MACROFILE"].Value ?? string.Empty;
                    _macroFile = StringUtils.RestoreReservedCharacters(_macroFile, false);
                    _macroFile = player.Variables.ExpandVariables(_macroFile);
                }
                if (string.IsNullOrEmpty(_macroFile))
                {
                    return string.Empty;
                }
                // A relative path is resolved against the folder of the running macro, so
                // "sub\x.iim" run from "C:\m\main.iim" becomes "C:\m\sub\x.iim". If that folder is
                // empty, the path stays relative. The combined path is stored, so later reads do
                // not combine it again.
                if (!Path.IsPathRooted(_macroFile))
                {
                    string directory = Path.GetDirectoryName(player.CurrentMacro.FullPath);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        _macroFile = Path.Combine(directory, _macroFile);
                    }
                }
                return _macroFile;
            }
            set
            {
                _macroFile = value;
            }
        }

        /// <summary>
        /// Invokes the command.
        /// </summary>
        protected override void DoPlay()
        {
            DialogHook hook = MacroManager.Instance.DialogHook;
            WebPageDialogParams dialogParams = hook.DialogSettings.WebPageDialogParams;
            // Playback is enabled on the shared settings, and the key sequence and macro path,
            // either possibly empty, are written alongside it.
            dialogParams.EnablePlayback = true;
            dialogParams.KeySequence = Keys;
            dialogParams.MacroFile = MacroFile;
        }

        /// <summary>
        /// Defines constants for the <see cref="OnWebPageDialogCommand"/> class.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// The command's name.
            /// </summary>
            public const string CommandName = "ONWEBPAGEDIALOG";

            /// <summary>
            /// The message indicating that the POS parameter has an invalid value.
            /// </summary>
            public const string MsgInvalidPosParam = "POS parameter must be a positive integer number";
        }
    }
}

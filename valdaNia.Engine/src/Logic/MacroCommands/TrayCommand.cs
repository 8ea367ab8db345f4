/*
 * Handles the TRAY macro command. The pattern accepts only TRAY HIDE or TRAY SHOW, Show turns the
 * matched word into a boolean, and DoPlay passes that boolean to MacroManager.Instance.OnTrayCmd
 * together with true.
 */
using System.Text.RegularExpressions;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public class TrayCommand : Command
    {
        /// <summary>
        /// This field is rewritten on every read of Show rather than cached, and it stays null
        /// until the first read.
        /// </summary>
        private bool? _show = null;

        public TrayCommand() : base() {}
        public TrayCommand(string arguments) : base(arguments) {}

        public override string Name
        {
            get { return TrayCommand.Constants.CommandName; }
        }

        protected override Regex Regex
        {
            // Each access builds a new Regex object.
            get { return new Regex(@"TRAY (HIDE|SHOW)", RegexOptions.IgnoreCase | RegexOptions.Compiled); }
        }
        public bool Show
        {
            get
            {
                // The comparison ignores case, matching the pattern, so SHOW and HIDE are accepted
                // in any case. Any other value throws
                // BadParameterException.
                switch (Parameters[1].Value.ToUpperInvariant())
                {
                    case "SHOW":
                        _show = true;
                        break;
                    case "HIDE":
                        _show = false;
                        break;
                    default:
                        throw new valdaNia.Engine.Exceptions.BadParameterException(
                            string.Format(TrayCommand.Constants.InvalidTrayParam, _show));
                }
                // This line is reached only after one of the two cases has assigned _show, so
                // Value cannot throw here.
                return _show.Value;
            }
        }
        protected override void DoPlay()
        {
            // Reading Show here can throw BadParameterException before OnTrayCmd is called.
            MacroManager.Instance.OnTrayCmd(this.Show, true);
        }

        #region Constants
        public static class Constants
        {
            public const string CommandName = "TRAY";

            public const string InvalidTrayParam = "Supported syntax: TRAY HIDE | TRAY SHOW";
        }
        #endregion        
    }
}

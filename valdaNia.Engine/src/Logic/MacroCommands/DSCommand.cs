using System.Text.RegularExpressions;
using valdaNia.Engine.Entities;
using valdaNia.Engine.Entities.Enums;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Integration;
using valdaNia.Engine.Properties;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    /// <summary>
    /// Sends direct screen input (command, mouse or keyboard) at X/Y coordinates through
    /// DirectScreenApi.
    /// </summary>
    public class DSCommand : Command
    {
        #region Members

        private string command;
        private string content;
        private int? x;
        private int? y;

        #endregion

        #region Inner classes

        public static class Constants
        {
            public const string CommandName = "DS";
        }
        #endregion

        #region Constructors

        public DSCommand()
        {
        }

        public DSCommand(string arguments)
            : base(arguments)
        {
        }

        #endregion

        #region public members

        public override string Name { get { return Constants.CommandName; } }

        protected override Regex Regex { get { return new Regex(@"^(CMD|IMG|TYPE|MOUSE)(?:\s+X=([+-]?\d+))?(?:\s+Y=([+-]?\d+))?(?:\s+CONTENT=(.*))?$", RegexOptions.IgnoreCase | RegexOptions.Compiled); } }

        /// <summary>
        /// The expanded values are cached on first read, so later changes to variables do not
        /// affect a command that has already been read.
        /// </summary>
        public string Command { get { return this.command ?? (this.command = MacroManager.Instance.Player.Variables.ExpandVariables(Parameters[1].Value).Trim()); } }
        /// <summary>
        /// An unparsable or missing value becomes 0, and that 0 is cached.
        /// </summary>
        public int X
        {
            get
            {
                if (!x.HasValue)
                {
                    int value = 0;
                    int.TryParse(MacroManager.Instance.Player.Variables.ExpandVariables(Parameters[2].Value), out value);
                    x = value;
                }
                return x ?? 0;
            }
        }
        public int Y
        {
            get
            {
                if (!y.HasValue)
                {
                    int value = 0;
                    int.TryParse(MacroManager.Instance.Player.Variables.ExpandVariables(Parameters[3].Value), out value);
                    y = value;
                }
                return y ?? 0;
            }
        }
        public string Content { get { return this.content ?? (this.content = MacroManager.Instance.Player.Variables.ExpandVariables(StringUtils.RestoreReservedCharacters(Parameters[4].Value, false)).Trim()); } }

        #endregion

        #region Public Method

        /// <summary>
        /// Direct screen playback is set up before every call.
        /// </summary>
        protected override void DoPlay()
        {
            MacroManager.Instance.Player.InitializeDSPlayback();
            bool result;
            switch (this.Command)
            {
                // IMG sends a left press, a release and a mouse move at the same point, then types
                // the content only if there is any. Only the last call's result is logged.
                case "IMG":
                    {
                        string cmd = "LDOWN";
                        result = DirectScreenApi.HKReplay_Command(cmd, this.X, this.Y, 0, string.Empty);
                        cmd = "LUP";
                        result = DirectScreenApi.HKReplay_Command(cmd, this.X, this.Y, 0, string.Empty);
                        cmd = "MOUSE";
                        result = DirectScreenApi.HKReplay_Command(cmd, this.X, this.Y, 0, string.Empty);
                        if (!string.IsNullOrEmpty(this.Content))
                        {
                            cmd = "TYPE";
                            result = DirectScreenApi.HKReplay_Command(cmd, this.X, this.Y, 0, this.Content);
                        }
                        break;
                    }
                // For MOUSE, the content is read as an integer delta, and non-numeric content
                // gives 0.
                case "MOUSE":
                    {
                        int delta = 0;
                        int.TryParse(Content, out delta);
                        result = DirectScreenApi.HKReplay_Command(this.Command, this.X, this.Y, delta, string.Empty);
                        break;
                    }
                default:
                    {
                        result = DirectScreenApi.HKReplay_Command(this.Command, this.X, this.Y, 0, this.Content);
                        break;
                    }
            }
            Logger.WriteDebug("Result: {0}", result);
        }
        #endregion
    }
}

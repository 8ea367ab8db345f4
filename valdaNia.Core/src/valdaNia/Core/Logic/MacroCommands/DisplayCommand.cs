/*
 * Replays a DISPLAY macro line by showing its MSGTEXT through the player's message box.
 */
using valdaNia.Core.Helpers;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class DisplayCommand : Command
    {
        public override string Name
        {
            get { return "DISPLAY"; }
        }

        protected override Regex Regex
        {
            // MSGTEXT may be quoted with single quotes, backticks or double quotes, and may be
            // followed by MAXTHEARDBTN and SECONDS options. A new Regex is built on every read.
            get { return new Regex(@"^DISPLAY(?:(?:\sMSGTEXT=(?:(?:'(.*?)')|(?:`(.*?)`)|""(.*?)""))(?:\s?(?:MAXTHEARDBTN=([01])|SECONDS=(-?\d+)))*)*\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        private string messageText;

        public string MessageText
        {
            get
            {
                if (this.messageText == null)
                {
                    // A missing MSGTEXT throws. Otherwise the value has variables expanded before
                    // reserved characters are restored, and the result is cached.
                    var parameterValue = this.Parameters["MSGTEXT"]?.Value;
                    if (parameterValue == null)
                        throw new Exceptions.BadParameterException("MSGTEXT parameter cannot be empty!");

                    this.messageText = parameterValue ?? string.Empty;
                    this.messageText = MacroManager.Instance.Player.Variables.ExpandVariables(this.messageText);
                    this.messageText = StringUtils.RestoreReservedCharacters(this.messageText);
                }

                return this.messageText;
            }
        }

        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;
            // The box waits for the user unless the text is exactly "0".
            bool wait = MessageText != "0";

            player.ShowMessageBox(wait, MessageText);
        }

    }
}

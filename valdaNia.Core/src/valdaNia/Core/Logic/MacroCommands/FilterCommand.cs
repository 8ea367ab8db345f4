/*
 * Implements the FILTER macro command, which turns picture display in the built-in browser on or
 * off. DoPlay first rejects any other browser type, then reads Type and Status, each expanded
 * through the player's variables on first use. TYPE must be IMAGES, and STATUS must be ON or OFF,
 * which set the player's ShowPictures to false or true. Any other value raises
 * BadParameterException and leaves ShowPictures unchanged.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Switches image loading on or off in the built-in browser.
    /// </summary>
    public class FilterCommand : Command
    {
        /// <summary>
        /// Holds the TYPE value after variable expansion; stays null until Type is first read.
        /// </summary>
        private string type;
        private string status;
        

        #region inner types
        public static class Constants
        {
            public const string CommandName = "FILTER";
            public const string MsgFilterNotSupportedInIE = "FILTER command is currently supported in valdaNia Browser only";
            public const string MsgInvalidFilterType = "Only TYPE=IMAGES is supported in the current version.";
            public const string MsgInvalidFilterStatus = "Valid values of STATUS are (ON|OFF).";
        }
        #endregion

        #region ctors

        public FilterCommand()
        {
        }

        public FilterCommand(string arguments)
            : base(arguments)
        {
        }

        #endregion
        #region public members
        public override string Name { get { return Constants.CommandName; } }

        /// <summary>
        /// A new case-insensitive Regex is built on every access, using the shared FilterCommand
        /// pattern.
        /// </summary>
        protected override Regex Regex { get { return new Regex(RegexConstants.FilterCommand, RegexOptions.IgnoreCase | RegexOptions.Compiled); } }

        public string Type
        {
            get
            {
                // The value is expanded once. An empty result is not cached, so it is re-read on
                // the next access.
                if (string.IsNullOrEmpty(type))
                    type = MacroManager.Instance.Player.Variables.ExpandVariables(Parameters["type"].Value);
                return type;
            }
        }
        public string Status
        {
            // DoPlay reads Status only after TYPE has matched IMAGES, so a bad STATUS is reported
            // only for an image filter.
            get
            {
                if (string.IsNullOrEmpty(status))
                    status = MacroManager.Instance.Player.Variables.ExpandVariables(Parameters["status"].Value);
                return status;
            }
        }
        #endregion
        #region private members

        /// <summary>
        /// executes this FILTER command
        /// </summary>
        protected override void DoPlay()
        {
            // Only the built-in browser supports this command.
            if (DirectScreenApi.BrowserType != BrowserType.BuiltIn)
                throw new CommandNotSupportedException(this, Constants.MsgFilterNotSupportedInIE);
            // ShowPictures is set on the shared player instance, so the setting outlasts this
            // command.
            MacroPlayer player = MacroManager.Instance.Player;
            // Type and status are compared without regard to case.
            switch (this.Type.ToUpperInvariant())
            {
                case "IMAGES":
                    {
                        switch (this.Status.ToUpperInvariant())
                        {
                            // STATUS=ON turns the image filter on, which means pictures are
                            // hidden.
                            case "ON":
                                {
                                    player.ShowPictures = false;
                                    break;
                                }
                            case "OFF":
                                {
                                    player.ShowPictures = true;
                                    break;
                                }
                            // For example, STATUS=YES ends here with the ON|OFF message, and
                            // ShowPictures keeps its earlier value.
                            default:
                                {
                                    throw new BadParameterException(Constants.MsgInvalidFilterStatus);
                                }
                        }
                        break;
                    }
                // For example, TYPE=SCRIPTS fails here before Status is read or expanded.
                default:
                    {
                        throw new BadParameterException(Constants.MsgInvalidFilterType);
                    }
            }
        }
        #endregion

    }
}

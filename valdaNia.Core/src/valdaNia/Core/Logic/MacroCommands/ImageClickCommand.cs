/*
 * Finds an image on the page through the inherited image search, then plays a generated JS command
 * built from the found position and the CONTENT text. The search result reaches that command only
 * through the player's ImagePos.
 */
using System.Text.RegularExpressions;

using valdaNia.Core.Exceptions;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class ImageClickCommand : ImageSearchCommand
    {
        public class Constants
        {
            public const string CommandName = "IMAGECLICK";
        }

        #region Constructors

        public ImageClickCommand() : base()
        {
        }

        public ImageClickCommand(string arguments) : base(arguments)
        {
        }

        #endregion

        #region Command Base Members

        public override string Name
        {
            get { return Constants.CommandName; }
        }

        protected override Regex Regex
        {
            get { return new Regex(@"(IMAGECLICK)((\x20+CONTENT=[^{DELIMITER}]*))?", RegexOptions.Compiled | RegexOptions.IgnoreCase); }
        }

        #endregion

        #region Settings

        private string content;
        /// <summary>
        /// Read from Parameters[5] and cached unless empty; an empty value is read again on every
        /// access.
        /// </summary>
        public string Content
        {
            get
            {
                if (string.IsNullOrEmpty(content))
                    content = Parameters[5].Value;
                return content;
            }
        }

        #endregion

        protected override void DoPlay()
        {
            var macroPlayer = MacroManager.Instance.Player;

            // Passing false skips saving the complete page with the screenshot. A failed or
            // timed-out search throws here, so the JS command is only built after ImagePos has
            // been set.
            base.DoPlay(false);
            var cmd = new DSCommand(string.Format(@"JS POS={0} TYPE=img ATTR=img:{1}:*:* {2}", macroPlayer.ImagePos.X, macroPlayer.ImagePos.Y, Content));
            cmd.Play(macroPlayer.IgnoreErrors);
        }
    }
}

using System.Text.RegularExpressions;
using valdaNia.Engine.Helpers;

namespace valdaNia.Engine.Logic.MacroCommands
{
    /// <summary>
    /// A script line beginning with an apostrophe. It is kept so the script can be written back,
    /// and it does nothing when played.
    /// </summary>
    public class CommentCommand : Command
    {
        #region inner types
        public static class Constants
        {
            /// <summary>
            /// The leading '#' keeps this name from being produced by the name pattern in
            /// FromString, so it is reached only through the apostrophe check.
            /// </summary>
            public const string CommandName = "#Comment";
            public const char CommentChar = '\'';
        }
        #endregion
        #region ctors

        public CommentCommand()
        {
        }

        public CommentCommand(string arguments)
            : base(arguments)
        {
        }
        #endregion

        #region public members

        public override string Name { get { return Constants.CommandName; } }

        protected override Regex Regex { get { return new Regex(@"^\s*'\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Compiled); } }
        public string Comment { get { return this.Arguments; } set { this.Arguments = value; } }

        /// <summary>
        /// Writes the line back with its apostrophe. Any spaces that followed the apostrophe in the
        /// original line are not restored.
        /// </summary>
        public override string ToString()
        {
            return string.Concat(CommentCommand.Constants.CommentChar, this.Arguments);
        }
        #endregion
        #region private members

        /// <summary>
        /// executes this command (does nothing in this case)
        /// </summary>
        protected override void DoPlay()
        {
        }
        #endregion

    }
}

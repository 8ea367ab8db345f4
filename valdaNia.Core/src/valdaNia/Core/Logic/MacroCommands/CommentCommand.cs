/*
 * Represents a comment or blank line in a macro, with the text after '#' kept as the command's
 * arguments. ToString rebuilds the '#'-prefixed line, and playing the command does nothing.
 */
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands
{
    public partial class CommentCommand : Command
    {
        public CommentCommand()
        {
        }

        public CommentCommand(string comment)
            : base(comment)
        {
        }

        public override string Name { get { return "#"; } }

        public string Comment
        {
            get { return GetArguments(); }
            set { Parse(value); }
        }

        protected override Regex Regex
        {
            get { return new Regex(@"^\s*#(.*)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        public override string ToString()
        {
            return "#" + GetArguments();
        }

        protected override void DoPlay()
        {
            // do nothing
        }
    }
}

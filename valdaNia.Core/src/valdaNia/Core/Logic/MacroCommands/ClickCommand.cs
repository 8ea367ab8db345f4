/*
 * Names the MOUSE_CLICK command; playing it throws a BadParameterException, which Command.Play
 * logs and rethrows.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.Exceptions;

namespace valdaNia.Core.Logic.MacroCommands
{
    public partial class ClickCommand : Command
    {
        public override string Name { get { return "MOUSE_CLICK"; } }

        protected override Regex Regex
        {
            get { return new Regex(@"No reg expr", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant); }
        }

        protected override void DoPlay()
        {
            throw new BadParameterException("Command not implemented");
        }
    }
}

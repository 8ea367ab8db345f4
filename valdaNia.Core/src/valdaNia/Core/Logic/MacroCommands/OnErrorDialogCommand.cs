using System.Text.RegularExpressions;
using JetBrains.Annotations;

namespace valdaNia.Core.Logic.MacroCommands
{
    /// <summary>
    /// Implementation of ONERRORDIALOG command which is alias to ONSCRIPTERROR command
    /// </summary>
    public class OnErrorDialogCommand : OnScriptErrorCommand
    {
        public OnErrorDialogCommand()
        {
        }

        public OnErrorDialogCommand(string arguments)
            : base(arguments)
        {
        }

        /// <summary>
        /// Emmits name of current command
        /// </summary>
        [NotNull]
        public override string Name => "ONERRORDIALOG";

        /// <summary>
        /// Gets regex formatted in compliance with syntax
        /// </summary>
        [NotNull]
        protected override Regex Regex => new Regex(@"^\s*ONERRORDIALOG\s+(?<action>(OFF|\*|CONT|STOP|ABORT))$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Kept equal to the string returned by Name.
        /// </summary>
        public static class Constants
        {
            public const string CommandName = "ONERRORDIALOG";
        }
    }
}

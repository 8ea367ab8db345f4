/*
 * Holds three command-line values, each property tagged by CommandLineSwitch with its switch name
 * and help text.
 */
using valdaNia.Core.Helpers;

namespace valdaNia.WinUI.Common.CommandLine
{
    public class ApiCommandArgs
    {
        [CommandLineSwitch("pipeUuid", "Pipe UUID passed from the scripting interface DLL")]
        public string PipeUuid { get; set; }

        [CommandLineSwitch("creatorUuid", "Creator UUID passed from the scripting interface DLL")]
        public string CreatorUuid { get; set; }

        /// <summary>
        /// Unlike the two string switches, this one is a bool; its help text keeps the escaped
        /// quotes.
        /// </summary>
        [CommandLineSwitch("authorizeAll", "\"Authorize all\" parameter passed from the scripting interface DLL")]
        public bool AuthorizeAll { get; set; }
    }
}

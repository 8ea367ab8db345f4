/*
 * Declares the supported command-line options, one property per switch, each tagged with its
 * switch name and help text; Macro takes a path string, and the other three are boolean flags.
 */
using valdaNia.Core.Helpers;

namespace valdaNia.Core.Entities
{
    public class ScriptingInterfaceArgs
    {
        [CommandLineSwitch("macro", "Relative or full path to the macro file")]
        public string Macro { get; set; }

        [CommandLineSwitch("silent", "Starts valdaNia Browser hidden and without tray icon")]
        public bool Silent { get; set; }

        [CommandLineSwitch("tray", "Starts valdaNia Browser minimized to system tray")]
        public bool Tray { get; set; }

        [CommandLineSwitch("profiler", "Outputs detailed performance data for each command played in iimGetPerformance()")]
        public bool Profiler { get; set; }
    }
}

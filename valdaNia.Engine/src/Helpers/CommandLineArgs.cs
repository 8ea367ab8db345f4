/*
 * Holds the browser's startup options as settable properties, each tagged with a CommandLineSwitch
 * attribute that pairs a switch name with a help description. The attribute's name, not the
 * property name, is the switch text, so reading these values by switch means looking up the
 * attribute on each property. Unassigned options keep their type defaults: null strings, false
 * flags and a zero loop count.
 */
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Xml.Serialization;
using System.Security.Cryptography;


namespace valdaNia.Engine.Helpers
{
    public class CommandLineArgs
    {
        /// <summary>
        /// The switch name is passed verbatim and its casing differs from the property's, for
        /// example "pipeUuid" here but "logfile" for LogFile.
        /// </summary>
        [CommandLineSwitch("pipeUuid", "Pipe UUID passed from the scripting interface DLL")]
        public string PipeUuid { get; set; }

        [CommandLineSwitch("creatorUuid", "Creator UUID passed from the scripting interface DLL")]
        public string CreatorUuid { get; set; }

        [CommandLineSwitch("authorizeAll", "\"Authorize all\" parameter passed from the scripting interface DLL")]
        public bool AuthorizeAll { get; set; }

        /// <summary>
        /// The flag only selects between two speeds, so leaving it false keeps the FAST default.
        /// </summary>
        [CommandLineSwitch("delay", "If true, sets the initial replay speed to SLOW instead of FAST")]
        public bool Delay { get; set; }

        [CommandLineSwitch("logfile", "Overrides path to the log file used by valdaNia Browser")]
        public string LogFile { get; set; }

        [CommandLineSwitch("macro", "Specifies relative or full path to the macro to be played")]
        public string Macro { get; set; }

        [CommandLineSwitch("noexit", "Prevents closing valdaNia Browser after macro playback finishes")]
        public bool NoExit { get; set; }

        [CommandLineSwitch("silent", "Starts valdaNia Browser hidden and without tray icon")]
        public bool Silent { get; set; }

        [CommandLineSwitch("tray", "Starts valdaNia Browser minimized to system tray")]
        public bool Tray { get; set; }

        [CommandLineSwitch("kioskmode", "Hide sidebar and menu in valdaNia")]
        public bool KioskMode { get; set; }

        [CommandLineSwitch("simpleui", "Starts valdaNia Browser without docking interface")]
        public bool SimpleUi { get; set; }

        /// <summary>
        /// An int rather than a bool, so the value for this switch must be numeric.
        /// </summary>
        [CommandLineSwitch("loop", "Specifies the number of times the macro will be looped")]
        public int Loop { get; set; }

        /// <summary>
        /// Stays null unless assigned.
        /// </summary>
        [CommandLineSwitch("key", "Specifies a license key (volatile) to start the browser")]
        public string Key { get; set; }
    }
}

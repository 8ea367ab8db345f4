using System;

namespace valdaNia.Core.Helpers
{
    /// <summary>
    /// This class is used to hold all supported by valdaNia command line arguments
    /// which are passed to us by the scripting interface DLL when it starts us using
    /// the command line
    /// </summary>
    public class CommandLineArgs
    {
        /// <summary>
        /// String UUID of a named pipe used to communicate between the scripting
        /// interface DLL and valdaNia Browser application
        /// </summary>
        [CommandLineSwitch("pipeUuid", "Pipe UUID passed from the scripting interface DLL")]
        public string PipeUuid { get; set; } = String.Empty;

        /// <summary>
        /// Creator UUID passed from the scripting interface DLL
        /// </summary>
        [CommandLineSwitch("creatorUuid", "Creator UUID passed from the scripting interface DLL")]
        public string CreatorUuid { get; set; } = String.Empty;

        /// <summary>
        /// "Authorize all" parameter passed from the scripting interface DLL
        /// </summary>
        [CommandLineSwitch("authorizeAll", "\"Authorize all\" parameter passed from the scripting interface DLL")]
        public bool AuthorizeAll { get; set; }

        /// <summary>
        /// Number of seconds to wait for the launched IE process to attach
        /// before it is killed
        /// </summary>
        [CommandLineSwitch("timeout", "Seconds to wait for a the launched IE process to attach before it is killed")]
        public int Timeout { get; set; }

        /// <summary>
        /// An HWND of IE window used by scripting interface DLL to attach to
        /// </summary>
        [CommandLineSwitch("ieFrameHwnd", "HWND of IE window that valdaNia.Sidebar should attach to")]
        public string IEFrameHwnd { get; set; } = String.Empty;

        /// <summary>
        /// If set to true tells valdaNia to set the initial replay speed
        /// to SLOW instead of FAST
        /// </summary>
        [CommandLineSwitch("delay", "If true, sets the initial replay speed to SLOW instead of FAST")]
        public bool Delay { get; set; }

        /// <summary>
        /// Overrides path to the log file used by valdaNia Browser
        /// </summary>
        [CommandLineSwitch("logfile", "Overrides path to the log file used by valdaNia Browser")]
        public string LogFile { get; set; } = String.Empty;

        /// <summary>
        /// A relative or full path to the macro to be played
        /// </summary>
        [CommandLineSwitch("macro", "Specifies relative or full path to the macro to be played")]
        public string Macro { get; set; } = String.Empty;

        /// <summary>
        /// If set to true indicates that the valdaNia Browser instance must not
        /// close after the macro playback finishes
        /// </summary>
        [CommandLineSwitch("noexit", "Prevents closing valdaNia after macro playback finishes")]
        public bool NoExit { get; set; }

        /// <summary>
        /// If set to true indicates that the valdaNia Browser instance must start
        /// hidden and don't have a tray icon
        /// </summary>
        [CommandLineSwitch("silent", "Starts valdaNia hidden and without tray icon")]
        public bool Silent { get; set; }

        /// <summary>
        /// If set to true indicates that the valdaNia Browser instance must start
        /// minimized to the system tray
        /// </summary>
        [CommandLineSwitch("tray", "Starts valdaNia minimized to system tray")]
        public bool Tray { get; set; }

        /// <summary>
        /// If set to true, hides sidebar and menu in valdaNia
        /// </summary>
        [CommandLineSwitch("kioskmode", "Hide sidebar and menu in valdaNia")]
        public bool KioskMode { get; set; }

        /// <summary>
        /// If set to true, starts valdaNia Browser without docking interface
        /// </summary>
        [CommandLineSwitch("simpleui", "Starts valdaNia Browser without docking interface")]
        public bool SimpleUi { get; set; }

        /// <summary>
        /// Specifies the number of times the macro should be played
        /// </summary>
        [CommandLineSwitch("loop", "Specifies the number of times the macro will be looped")]
        public int Loop { get; set; }

        /// <summary>
        /// A license key (volatile) used to start the browser
        /// </summary>
        [CommandLineSwitch("key", "Specifies a license key (volatile) to start the browser")]
        public string Key { get; set; } = String.Empty;

        /// <summary>
        /// If set to true an XML file with detailed performance for each
        /// command played is written
        /// </summary>
        [CommandLineSwitch("profiler", "Outputs an XML file with detailed performance for each command played")]
        public bool Profiler { get; set; }

        /// <summary>
        /// If set to true IE is launched in InPrivate Browsing from the Sidebar
        /// </summary>
        [CommandLineSwitch("iePrivate", "Launches IE in InPrivate Browsing from the Sidebar")]
        public bool IePrivate { get; set; }

        /// <summary>
        /// Sets the main window title for the executable instance
        /// </summary>
        [CommandLineSwitch("title", "Sets a custom title for the application main window")]
        public string CustomTitle { get; set; } = String.Empty;
    }

    /// <summary>
    /// Defines a custom attribute used to identify properties of CommandLineArgs
    /// class as related to command line argument parsing
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CommandLineSwitchAttribute : Attribute
    {
        /// <summary>
        /// Name is the actual name of the switch
        /// </summary>
        private string m_name = string.Empty;
        /// <summary>
        /// Name is the actual name of the switch
        /// </summary>
        public string Name { get { return m_name; } }

        /// <summary>
        /// Description is any arbitrary text matching the argument's usage
        /// </summary>
        private string m_description = string.Empty;
        /// <summary>
        /// Description is any arbitrary text matching the argument's usage
        /// </summary>
        public string Description { get { return m_description; } }

        /// <summary>
        /// The constructor sets both name and description of the switch
        /// </summary>
        /// <param name="name">Actual name of the switch</param>
        /// <param name="description">Arbitrary text matching the argument's usage</param>
        public CommandLineSwitchAttribute(string name, string description)
        {
            // Attribute arguments must be compile-time constants, so every switch name and
            // description is fixed when the code is built. With no setters here, neither can
            // change afterwards. The name is kept exactly as written, including mixed casing such
            // as "pipeUuid" beside "logfile", so any lookup by name sees those spellings
            // unchanged. AttributeUsage leaves AllowMultiple at its default of false, so a
            // property can carry only one switch, and each option therefore has exactly one name.
            m_name = name;
            // The description is arbitrary usage text and is stored as given, separately from the
            // name. Each CommandLineArgs option carrying this attribute starts with a set value
            // until it is assigned. String options such as PipeUuid, Macro, Key and CustomTitle
            // hold String.Empty rather than null. Bool options such as Silent, Tray and NoExit
            // hold false. The int options Timeout and Loop hold 0. An empty string, false or 0 is
            // therefore also exactly what an option holds when nothing has assigned it, so code
            // reading these values cannot tell that case apart from an explicit empty, false or
            // zero value.
            m_description = description;
        }
    }
}

using valdaNia.Engine.Helpers;
using valdaNia.Utils.Helpers;

namespace valdaNia.Engine.Entities
{
    /// <summary>
    /// Command-line switches which are supported when browser is used
    /// as a scripting interface.
    /// </summary>
    public class ScriptingInterfaceArgs
    {
        private string _macro;
        private bool _silent;
        private bool _tray;

        /// <summary>
        /// Content of the macro parameter
        /// </summary>
        [CommandLineSwitch("macro", "Relative or full path to the macro file")]
        public string Macro
        {
            get { return _macro; }
            set { _macro = value; }
        }

        /// <summary>
        /// Content of the silent parameter
        /// </summary>
        [CommandLineSwitch("silent", "Starts valdaNia Browser hidden and without tray icon")]
        public bool Silent
        {
            get { return _silent; }
            set { _silent = value; }
        }

        /// <summary>
        /// Content of the tray parameter
        /// </summary>
        [CommandLineSwitch("tray", "Starts valdaNia Browser minimized to system tray")]
        public bool Tray
        {
            get { return _tray; }
            set { _tray = value; }
        }
    }
}

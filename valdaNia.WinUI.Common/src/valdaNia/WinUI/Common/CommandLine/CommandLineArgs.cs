/*
 * Holds the application's startup options, one property per command-line switch, each backed by a
 * private field and set without checks. Switch attributes give each option its long name and help
 * text. Alias attributes add other names, such as "m" for macro or "?" for help. Flags default to
 * false, text options to null and the two numeric options to zero, so a switch that is not given
 * reads as off or empty.
 */
using System.Linq;
using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common.CommandLine;

namespace valdaNia.WinUI.Common.CommandLine
{
  public class CommandLineArgs
  {
    /// <summary>
    /// The alias slow and the switch name delay set this one flag, which its help text ties to a
    /// SLOW initial replay speed.
    /// </summary>
    [CommandLineAlias("slow")]
    [CommandLineSwitch("delay", "If present, sets the initial replay speed to SLOW.")]
    public bool Delay
    {
      get { return this._delay; }
      set { this._delay = value; }
    }

    [CommandLineSwitch("logfile", "Overrides path to the log file used by valdaNia Browser/IE.")]
    [CommandLineAlias("log")]
    public string LogFile
    {
      get { return _logFile; }
      set { _logFile = value; }
    }

    /// <summary>
    /// A single alias attribute carries both hidden and s, since its constructor accepts any number
    /// of names.
    /// </summary>
    [CommandLineAlias("hidden", "s")]
    [CommandLineSwitch("silent", "Starts valdaNia hidden and without tray icon.")]
    public bool Silent
    {
      get { return _silent; }
      set { _silent = value; }
    }

    [CommandLineAlias("tr")]
    [CommandLineSwitch("tray", "Starts valdaNia minimized to system tray.")]
    public bool Tray
    {
      get { return this._tray; }
      set { this._tray = value; }
    }

    [CommandLineAlias("kiosk", "k")]
    [CommandLineSwitch("kioskmode", "Hide sidebar and menu in valdaNia Browser / start IE in full screen.")]
    public bool KioskMode
    {
      get { return _kioskMode; }
      set { _kioskMode = value; }
    }

    [CommandLineSwitch("profiler", "Outputs an XML file with detailed performance for each command played.")]
    public bool Profiler
    {
      get { return this._profiler; }
      set { this._profiler = value; }
    }

    [CommandLineAlias("t", "text")]
    [CommandLineSwitch("title", "Sets a custom title for the application main window.")]
    public string CustomTitle
    {
      get { return this._customTitle; }
      set { this._customTitle = value; }
    }

    /// <summary>
    /// Measured in seconds according to its help text; it stays zero when the switch is absent,
    /// because no default is assigned.
    /// </summary>
    [CommandLineSwitch("timeout", "Seconds that valdaNia.Sidebar.exe waits for IE to attach before it is killed.")]
    public int Timeout
    {
      get { return this._timeout; }
      set { this._timeout = value; }
    }

    [CommandLineAlias("private")]
    [CommandLineSwitch("iePrivate", "Launches IE in InPrivate Browsing from valdaNia.Sidebar.exe.")]
    public bool IePrivate
    {
      get { return this._iePrivate; }
      set { this._iePrivate = value; }
    }

    [CommandLineAlias("m")]
    [CommandLineSwitch("macro", "Macro to be played. It can be a relative (to the Macros folder) or full path.")]
    public string Macro
    {
      get { return this._macro; }
      set { this._macro = value; }
    }

    [CommandLineSwitch("noexit", "Prevents closing valdaNia after macro playback finishes.")]
    public bool NoExit
    {
      get { return this._noExit; }
      set { this._noExit = value; }
    }

    /// <summary>
    /// The help text calls this the default when a macro is given, but the property itself does not
    /// react to Macro and stays false unless set.
    /// </summary>
    [CommandLineSwitch("simpleui", "Starts valdaNia Browser without the docking interface. This is the default when specifying -m|macro.")]
    public bool SimpleUi
    {
      get { return this._simpleUi; }
      set { this._simpleUi = value; }
    }

    /// <summary>
    /// Zero when the switch is absent; a value of 3 would mean three repetitions, according to the
    /// help text.
    /// </summary>
    [CommandLineSwitch("loop", "The number of times the macro will be looped/repeated.")]
    [CommandLineAlias("l")]
    public int Loop
    {
      get { return this._loop; }
      set { this._loop = value; }
    }

    /// <summary>
    /// Both h and ? are aliases for this same flag.
    /// </summary>
    [CommandLineAlias("h", "?")]
    [CommandLineSwitch("help", "Displays this help information.")]
    public bool Help
    {
      get { return this._help; }
      set { this._help = value; }
    }

    /// <summary>
    /// Kept as raw text, either a json file path or an inline list in curly brackets; this class
    /// neither tells the two forms apart nor parses them.
    /// </summary>
    [CommandLineSwitch("playlist", "A list of macros and number of loops to be played in a single session. It can be passed either as the path to a json file, or directly as a list enclosed in curly brackets {}.")]
    [CommandLineAlias("p")]
    public string Playlist
    {
      get { return _playlist; }
      set { _playlist = value; }
    }

    /// <summary>
    /// Also stored as unparsed text, in the same curly-bracket form as an inline playlist.
    /// </summary>
    [CommandLineAlias("v", "vars")]
    [CommandLineSwitch("variables", "A list of variables and their values, enclosed in curly brackets {}.")]
    public string Variables
    {
      get { return this._variables; }
      set { this._variables = value; }
    }

    /// <summary>
    /// One backing field per property, none with an initializer, so each starts at its type's
    /// default value.
    /// </summary>
    private bool _delay;
    private string _logFile;
    private bool _silent;
    private bool _tray;
    private bool _kioskMode;
    private bool _profiler;
    private string _customTitle;
    private int _timeout;
    private bool _iePrivate;
    private string _macro;
    private bool _help;
    private bool _noExit;
    private bool _simpleUi;
    private int _loop;
    private string _playlist;
    private string _variables;
  }
}

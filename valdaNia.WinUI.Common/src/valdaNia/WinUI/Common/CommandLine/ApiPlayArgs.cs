/*
 * Holds the settings for an API-driven play: a macro path and a profiler flag. Each is a property
 * tagged with a switch name and help text, and unset values stay null and false.
 */
using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common.CommandLine;

namespace valdaNia.WinUI.Common.CommandLine
{
public class ApiPlayArgs
{
  [CommandLineSwitch("macro", "Relative or full path to the macro file")]
  public string Macro
  {
    get
    {
      return this._macro;
    }
    set
    {
      this._macro = value;
    }
  }

  [CommandLineSwitch("profiler", "Outputs detailed performance data for each command played in iimGetPerformance()")]
  public bool Profiler
  {
    get
    {
      return this._profiler;
    }
    set
    {
      this._profiler = value;
    }
  }

  private string _macro;
  private bool _profiler;
}
}

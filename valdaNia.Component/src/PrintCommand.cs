/*
 * Turns a matched script line into answers for the hooked print dialog. The copy count and a
 * second value are read lazily from named regex groups, expanded by the automation host and
 * cached; the public setters can overwrite either cache. Execute marks the print dialog params as
 * handled and fills them from the cached values.
 */
using System.Text.RegularExpressions;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

internal sealed class PrintCommand : PageStep
{
  private int? copies;
  private string paperSize;

  public override string GetName()
  {
    return StringTable.act(-1313143080);
  }

  protected override Regex CreatePattern()
  {
    return new Regex(
      StringTable.act(-1313143126),
      RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
  }

  public int GetCopies()
  {
    // Parsed only once. An empty value or the special table string gives 0, "3" caches 3, and "0"
    // or "abc" throws ScriptException and leaves the cache unset.
    if (!copies.HasValue)
    {
      string value =
        GetMatchGroups()[StringTable.act(-1313143195)].Value ?? string.Empty;
      value =
        MacroHost.GetInstance().GetAutomationHost().akc().afp(value, false);
      int count;
      if (string.IsNullOrEmpty(value) || value == StringTable.act(-1313127842))
      {
        count = 0;
      }
      else if (!int.TryParse(value, out count) || count <= 0)
      {
        throw new ScriptException(StringTable.act(-1313143177));
      }
      copies = count;
    }
    return copies ?? 0;
  }

  public void SetCopies(int value)
  {
    copies = value;
  }

  public string GetPaperSize()
  {
    // A null cache means read again. An empty expanded value falls back to a table default, and
    // the result is upper-cased invariantly.
    if (paperSize == null)
    {
      paperSize =
        GetMatchGroups()[StringTable.act(-1313113272)].Value ?? string.Empty;
      paperSize =
        MacroHost.GetInstance().GetAutomationHost().akc().afp(paperSize, false);
      paperSize =
        paperSize.ToUpperInvariant();
      if (paperSize.Length == 0)
      {
        paperSize = StringTable.act(-1313126869);
      }
    }
    return paperSize;
  }

  public void SetPaperSize(string value)
  {
    paperSize = value;
  }

  protected override void Execute()
  {
    DialogHook hook =
      MacroHost.GetInstance().GetDialogHook();
    PrintDialogParams printParams =
      hook.DialogSettings.dpr();
    printParams.SetHandled(true);
    // The dialog gets one less than the step's count, so 3 becomes 2 and a count of 0 is passed as
    // -1.
    printParams.SetCopies(GetCopies() - 1);
    printParams.SetResult(DialogResultExtensions.ParseDialogResult(GetPaperSize()));
  }
}

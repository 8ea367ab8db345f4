using System;
using System.Text.RegularExpressions;

using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

/// <summary>
/// Continue or stop on Error dialog.
/// </summary>
internal class ContinueDialogHandler : PageStep
{
  #region Private fields
  private Nullable<bool> mContinue;
  #endregion // Private fields

  #region Properties
  public override string GetName()
  {
    return StringTable.Get(-1313144377);
  }
  protected override Regex CreatePattern()
  {
    return new Regex(
      StringTable.Get(-1313142791),
      RegexOptions.IgnoreCase
      | RegexOptions.Compiled
      | RegexOptions.CultureInvariant);
  }
  public bool ReadContinueFlag()
  {
    // The value is upper-cased before comparison, so matching is case-insensitive here, unlike in
    // the security step.
    var result = GetMatchGroups()[StringTable.Get(-1313144365)].Value.ToUpperInvariant();
    if (result != null)
    {
      if (result == StringTable.Get(-1313126860))
      {
        mContinue = true;
        return mContinue.Value;
      }
      if (result == StringTable.Get(-1313126849))
      {
        mContinue = false;
        return mContinue.Value;
      }
    }
    throw new ScriptException(string.Format(StringTable.Get(-1313144414), result));
  }
  #endregion // Properties

  protected override void Execute()
  {
    DialogHook hook = MacroHost.GetInstance().GetDialogHook();
    ErrorDialogParams settings = hook.DialogSettings.GetErrorDialogParams();
    settings.SetHandled(true);
    // The flag is parsed twice; both calls return the same result because the match groups are
    // cached.
    settings.Continue = ReadContinueFlag();
    if (ReadContinueFlag())
    {
      return;
    }
    // When stopping is chosen, the macro is stopped with an error once the error dialog has
    // closed.
    hook.DialogClosed += (object sender, DialogClosedEventArgs e) =>
    {
      if (e.GetDialogType() == valdaNia.Core.DialogManager.Entities.Enums.DialogType.Error)
      {
        hook.MacroManager.GetAutomationHost().StopWithError(new MacroStopException(StringTable.Get(-1313143282)));
      }
    };
  }
};

using System;
using System.Text.RegularExpressions;

using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

/// <summary>
/// Security class
/// </summary>

internal sealed class SecurityDialogHandler : PageStep
{
  #region Private fields

  private string mAutoItMode;

  private Nullable<bool> mSecure;

  private static DialogHook mHookedDialogHook;

  #endregion // Private fields

  #region Properties

  public override string GetName()
  {
    return StringTable.Get(-1313144474);
  }

  protected override Regex CreatePattern()
  {
    return new Regex(StringTable.Get(-1313142791), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
  }

  #endregion // Properties

  #region Protected methods

  /// <summary>
  /// Main logic in this method
  /// </summary>
  protected override void Execute()
  {
    DialogHook hook = MacroHost.GetInstance().GetDialogHook();
    SecurityDialogParams settings = hook.DialogSettings.GetSecurityDialogParams();
    settings.SetHandled(true);
    // The result comes from the upper-cased page name, after variable substitution.
    settings.SetResult(DialogResultExtensions.ParseDialogResult(GetPageName()));

    settings.Continue = ParseContinueFlag();
    if (settings.Continue || mHookedDialogHook == hook)
      return;

    // The handler is added once per dialog hook, and stops the macro only while the current
    // settings still disallow continuing.
    mHookedDialogHook = hook;
    hook.DialogClosed += delegate(object sender, DialogClosedEventArgs e)
    {
      if (e.GetDialogType() == valdaNia.Core.DialogManager.Entities.Enums.DialogType.Security && !hook.DialogSettings.GetSecurityDialogParams().Continue)
      {
        hook.MacroManager.GetAutomationHost().StopWithError(new CancelException());
      }
    };
  }

  public string GetPageName()
  {
    if (mAutoItMode == null)
    {
      // Parsed once and cached; a null from SetPageName makes the next call parse again.
      mAutoItMode = GetMatchGroups()[StringTable.Get(-1313113272)].Value ?? string.Empty;

      mAutoItMode = MacroHost.GetInstance().GetAutomationHost().GetScript().ReplaceVariables(mAutoItMode, false);
      mAutoItMode = mAutoItMode.ToUpperInvariant();
    }

    return mAutoItMode;
  }

  public void SetPageName(string value)
  {
    mAutoItMode = value;
  }

  public bool ParseContinueFlag()
  {
    // Only the two exact values are accepted; any other value, including a missing group, throws a
    // script error naming it.
    var str = GetMatchGroups()[StringTable.Get(-1313144365)].Value;
    if (str != null)
    {
      if (str == StringTable.Get(-1313126860))
      {
        mSecure = true;
        return mSecure.Value;
      }
      if (str == StringTable.Get(-1313126849))
      {
        mSecure = false;
        return mSecure.Value;
      }
    }

    throw new ScriptException(String.Format(StringTable.Get(-1313144463), str));
  }

  #endregion // Public methods

};

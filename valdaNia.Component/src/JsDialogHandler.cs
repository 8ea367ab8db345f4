/*
 * Detects and drives browser JavaScript dialogs (alert, confirm, prompt and before-unload) during
 * macro recording and playback. TryGetDialogType classifies a window, and GetResultType caches
 * that class in Flags. The cached class selects the button ids, the form type and how RunDialog
 * answers. During playback, each new dialog is matched to stored parameters through a static
 * counter that grows by one for each handler created outside recording.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;

internal sealed class JsDialogHandler : DialogHandlerBase
{
  private int affirmativeButtonId;
  private int negativeButtonId;
  /// <summary>
  /// Shared by all handlers. Each playback construction increments it and looks up parameters whose
  /// script line equals the new value.
  /// </summary>
  private static int lastDialogId;

    public JsDialogHandler(WindowWrapper window, valdaNia.Core.DialogManager.Logic.DialogHook hook)
      : base(window, hook)
    {
      this.SetDialogType(valdaNia.Core.DialogManager.Entities.Enums.DialogType.JavaScript);
      object createdParams;
      if (this.Hook().IsRecording)
      {
        createdParams = (object) new JSDialogParams();
      }
      else
      {
        int index = JsDialogHandler.GetLastDialogId() + 1;
        JsDialogHandler.SetLastDialogId(index);
        createdParams = this.FindDialogParams(index) ?? (object) new JSDialogParams();
      }
      object dialogParams = createdParams;
      // Subscribers receive the parameters by reference and may replace them. Whatever comes back
      // is what RunDialog and CompleteDialog later use.
      this.Hook().RaiseDialogShow((DialogHandlerBase) this, this.DialogType(), (int) this.GetResultType(), ref dialogParams);
      this.StoreDialogParams(dialogParams as JSDialogParams);
      switch (this.GetResultType())
      {
        case JsDialogResult.Alert:
          // An alert has one button, so both outcomes press the same id.
          this.affirmativeButtonId = 2;
          this.negativeButtonId = 2;
          break;
        case JsDialogResult.Confirm:
          this.affirmativeButtonId = 1;
          this.negativeButtonId = 2;
          break;
        case JsDialogResult.Prompt:
          this.affirmativeButtonId = 1;
          this.negativeButtonId = 2;
          break;
        case JsDialogResult.BeforeUnload:
          this.affirmativeButtonId = 6;
          this.negativeButtonId = 7;
          break;
      }
    }

  [SpecialName]
  public override Type DialogFormType()
  {
    return typeof (PromptForm);
  }

  public JSDialogParams GetDialogParams()
  {
    return this.DialogParams() as JSDialogParams;
  }

  private void StoreDialogParams(JSDialogParams dialogParams)
  {
    this.SetDialogParams(dialogParams);
  }

  public JsDialogResult GetResultType()
  {
    // A negative Flags value means the type has not been detected yet. The result is cached so
    // later calls skip window inspection. When detection fails the out value is still Alert, and
    // that is what gets cached.
    if (this.Flags() < 0)
    {
      JsDialogResult dialogType;
      JsDialogHandler.TryGetDialogType(this.Window(), out dialogType);
      this.SetFlags((int) dialogType);
    }
    return (JsDialogResult) this.Flags();
  }

  public static int GetLastDialogId()
  {
    return JsDialogHandler.lastDialogId;
  }

  public static void SetLastDialogId(int id)
  {
    JsDialogHandler.lastDialogId = id;
  }

  public string ReadText()
  {
    // A prompt shows its message in control 8132; other dialogs read control 65535.
    int controlId = this.GetResultType() == JsDialogResult.Prompt ? 8132 : 65535;
    string manualText = new ListControl(this.Window(), controlId).bfb();
    return manualText.Replace(StringTable.act(-1313124916), Environment.NewLine);
  }

  public string ReadRawText()
  {
    return new ListControl(this.Window(), 8133).bfb();
  }

  public void WriteText(string text)
  {
    new ListControl(this.Window(), 8133).bfc(text);
  }

  [SpecialName]
  protected override string ActionName()
  {
    return this.ReadText();
  }

  public static bool IsJsDialog(WindowWrapper window)
  {
    JsDialogResult dialogType;
    return JsDialogHandler.TryGetDialogType(window, out dialogType);
  }

  public static bool TryGetDialogType(WindowWrapper window, out JsDialogResult result)
  {
    result = JsDialogResult.Alert;
    WindowWrapper wrapper = new WindowWrapper(window.bew());
    // Windows whose bew() wrapper matches this string are rejected before any other test.
    if (wrapper.bfa() == StringTable.act(-1313128006))
      return false;
    if (window.bfy(1, 2, 8132, 8133))
    {
      result = JsDialogResult.Prompt;
      return true;
    }
    string text = window.bfb();
    string[] candidates = new string[3]
    {
      SystemFileLocator.GetLocalizedLibraryPath(),
      SystemFileLocator.GetLegacyLibraryPath(),
      SystemFileLocator.GetFallbackLibraryPath()
    };
    // Windows that contain none of the three library path strings are not treated as JavaScript
    // dialogs.
    if (!StringExtensions.ContainsAnyMatch(text, candidates, StringComparison.CurrentCulture, true))
      return false;
    if (BrowserDocuments.GetIeVersion() >= 9)
    {
      AccessibleNode root = DialogHandlerBase.CreateWindowInfo(window);
      if (root != null)
      {
        // The path walked into the accessibility tree is {3, 0}.
        int[] path = new int[2];
        path[0] = 3;
        AccessibleNode node = root.FindByPath(path);
        if (node != null && node.GetName() == StringTable.act(-1313124901))
        {
          result = JsDialogResult.BeforeUnload;
          return true;
        }
      }
    }
    if (window.bfy(6, 7, 20))
    {
      result = JsDialogResult.BeforeUnload;
      return true;
    }
    // The two-button Confirm test runs before the single-button Alert test, so a window matching
    // both is classified as Confirm.
    if (window.bfy(1, 2, 20))
    {
      result = JsDialogResult.Confirm;
      return true;
    }
    if (window.bfy(1, 20) || window.bfy(2, 20))
    {
      result = JsDialogResult.Alert;
      return true;
    }
    return false;
  }

  protected override void CompleteDialog()
  {
    // For an unhandled before-unload dialog, the handled flag is forced to true with a Yes result
    // only while base.CompleteDialog runs. It is restored afterwards, so the stored parameters
    // keep their original value.
    bool handled = this.GetDialogParams().GetHandled();
    if (this.GetResultType() == JsDialogResult.BeforeUnload)
    {
      if (!this.GetDialogParams().GetHandled())
      {
        this.GetDialogParams().SetHandled(true);
        this.GetDialogParams().SetResult(DialogResult.Yes);
      }
    }
    base.CompleteDialog();
    this.GetDialogParams().SetHandled(handled);
  }

  protected override void RunDialog()
  {
    Thread.Sleep(100);
    if (BrowserDocuments.GetIeVersion() >= 10 && this.GetResultType() == JsDialogResult.BeforeUnload && this.ParentWindow() != null)
    {
      AccessibleNode parent = this.ParentWindow();
      int[] path = new int[3];
      path[0] = 3;
      // The middle step picks child 3 for an affirmative result and 4 otherwise. When that node is
      // found, its default action replaces the button press below.
      path[1] = DialogResultExtensions.IsAffirmative(this.GetDialogParams().GetResult()) ? 3 : 4;
      path[2] = 3;
      AccessibleNode button = parent.FindByPath(path);
      if (button != null)
      {
        button.DoDefaultAction();
        return;
      }
    }
    if (this.GetResultType() == JsDialogResult.Prompt)
    {
      // The prompt answer comes from the parameters' script text and is typed before the button is
      // pressed.
      this.WriteText(this.GetDialogParams().GetScript());
      Thread.Sleep(100);
    }
    // The dialog's displayed text is saved into the parameters before the button closes it.
    this.GetDialogParams().SetScriptName(this.ReadText());
    Thread.Sleep(100);
    this.PressButtonForResult(this.GetDialogParams().GetResult(), this.affirmativeButtonId, this.negativeButtonId);
    Thread.Sleep(100);
  }

  private JSDialogParams FindDialogParams(int id)
  {
    JsDialogHandler.IdMatcher matcher = new JsDialogHandler.IdMatcher();
    matcher.DialogId = id;
    // Returns the first stored entry whose script line matches. When none matches, the constructor
    // falls back to fresh parameters.
    return this.Hook().DialogSettings.dqd().Find(new Predicate<JSDialogParams>(matcher.MatchesId));
  }

  private sealed class IdMatcher
  {
    public int DialogId;

    public bool MatchesId(JSDialogParams dialogParams)
    {
      return this.DialogId == dialogParams.GetScriptLine();
    }
  }
}

/*
 * Detects and drives browser login dialogs in three forms: a standard dialog, a credential prompt
 * and a confirmation. GetLoginState classifies the window once and caches the state in Flags. That
 * state chooses which window holds the user and password fields and which button routine RunDialog
 * calls. CompleteDialog uses the parameters to decide whether to cancel, mark the dialog handled
 * or pass it to the base class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;

internal sealed class LoginDialogHandler : DialogHandlerBase
{
  /// <summary>
  /// Child 1002 of the dialog, looked up only for the Standard state. Field access in other states
  /// that are not credential prompts uses its default zero handle.
  /// </summary>
  private IntPtr credentialsWindow;

    public LoginDialogHandler(WindowWrapper window, valdaNia.Core.DialogManager.Logic.DialogHook hook)
      : base(window, hook)
    {
      this.SetDialogType(valdaNia.Core.DialogManager.Entities.Enums.DialogType.Login);
      // Starts from the settings' default login parameters; event subscribers may replace them
      // through the reference.
      object propertyValue = hook.DialogSettings.dpp();
      this.Hook().RaiseDialogShow((DialogHandlerBase) this, this.DialogType(), (int)this.GetLoginState(), ref propertyValue);
      this.StoreDialogParams(propertyValue as LoginDialogParams);
      if (this.GetLoginState() != LoginState.Standard)
        return;
      this.credentialsWindow = this.Window().bfm(1002);
    }

  [SpecialName]
  public override Type DialogFormType()
  {
    return typeof (LoginDialog);
  }

  public LoginDialogParams GetDialogParams()
  {
    return this.DialogParams() as LoginDialogParams;
  }

  private void StoreDialogParams(LoginDialogParams dialogParams)
  {
    this.SetDialogParams(dialogParams);
  }

  public LoginState GetLoginState()
  {
    if (this.Flags() < 0)
    {
      LoginState state;
      LoginDialogHandler.TryGetLoginState(this.Window(), out state);
      this.SetFlags((int) state);
    }
    return (LoginState) this.Flags();
  }

  public string GetUserName()
  {
    return this.ReadField(1003, 1);
  }

  public void SetUserName(string value)
  {
    this.WriteField(1003, 1, value);
  }

  public string GetPassword()
  {
    return this.ReadField(1005, 2);
  }

  public void SetPassword(string value)
  {
    this.WriteField(1005, 2, value);
  }

  public static bool IsLoginDialog(WindowWrapper window)
  {
    LoginState state;
    return LoginDialogHandler.TryGetLoginState(window, out state);
  }

  public static bool TryGetLoginState(WindowWrapper window, out LoginState state)
  {
    state = LoginState.Standard;
    // The credential window checks run only when axx() holds; otherwise only the standard test
    // below applies.
    if (EnvironmentCheck.axx())
    {
      IntPtr num1 = window.bfn(IntPtr.Zero, StringTable.act(-1313128282), (string) null);
      if (num1 != IntPtr.Zero)
      {
        // The pause gives the credential window time before its controls are inspected.
        Thread.Sleep(100);
        WindowWrapper credentialWindow = new WindowWrapper(num1);
        if (credentialWindow.bfw(StringTable.act(-1313127825)) == 2)
        {
          state = LoginState.CredentialPrompt;
          return true;
        }
        int num2 = 1;
        if (credentialWindow.bfw(StringTable.act(-1313127708)) == 3 && credentialWindow.bfw(StringTable.act(-1313124959)) == 2 && credentialWindow.bfw(StringTable.act(-1313124943)) == num2 && credentialWindow.bfw(StringTable.act(-1313124967)) == num2)
        {
          state = LoginState.Confirmation;
          return true;
        }
      }
    }
    // State is reset here, so the out value is Standard whenever this point is reached, including
    // when the method returns false.
    state = LoginState.Standard;
    return window.bfy(1, 2, 1001, 1002, 1009);
  }

  protected override void RunDialog()
  {
    Thread.Sleep(100);
    if (this.GetLoginState() == LoginState.Confirmation)
    {
      // A confirmation carries no credentials, so only a button is pressed.
      this.PressButtonInWindow(this.GetDialogParams().GetResult(), 1, 2, 2, 3);
      Thread.Sleep(100);
    }
    else
    {
      // The user name is written before the password, with a pause after each, and only then is
      // the dialog answered.
      this.SetUserName(this.GetDialogParams().GetUser());
      Thread.Sleep(100);
      this.SetPassword(this.GetDialogParams().GetPassword());
      Thread.Sleep(100);
      if (this.GetLoginState() == LoginState.CredentialPrompt)
        this.PressButtonInWindow(this.GetDialogParams().GetResult(), 1, 2, 2, 3);
      else
        this.PressButtonForResult(this.GetDialogParams().GetResult(), 1, 2);
      Thread.Sleep(100);
    }
  }

  protected override void CompleteDialog()
  {
    // With no user name, the dialog is cancelled and logged only when alx() holds; otherwise it is
    // left unanswered here.
    if (string.IsNullOrEmpty(this.GetDialogParams().GetUser()))
    {
      if (this.Hook().MacroManager.GetAutomationHost().alx())
      {
        this.GetDialogParams().SetResult(DialogResult.Cancel);
        this.RunDialog();
        this.Hook().MacroManager.GetAutomationHost().alm(new LogMessage(string.Format(StringTable.act(-1313127590), (object) this.DialogType())));
      }
    }
    else if (this.GetDialogParams().GetHandled())
    {
      base.CompleteDialog();
    }
    else if (this.GetDialogParams().GetSavePassword())
    {
      // The parameters are marked handled before the base class completes the dialog.
      this.GetDialogParams().SetHandled(true);
      base.CompleteDialog();
    }
    else
    {
      // If the parameters are neither handled nor set to save the password, the dialog is
      // cancelled directly and base.CompleteDialog is not called.
      this.GetDialogParams().SetResult(DialogResult.Cancel);
      this.RunDialog();
    }
  }

  private string ReadField(int controlId, int fieldIndex)
  {
    ListControl control;
    // A credential prompt addresses fields by position inside its named child window; other states
    // use the control id within credentialsWindow.
    if (this.GetLoginState() == LoginState.CredentialPrompt)
      control = new ListControl(this.Window().bfv(StringTable.act(-1313127825), fieldIndex));
    else
      control = new ListControl(this.credentialsWindow, controlId);
    return control.bfb();
  }

  private void WriteField(int controlId, int fieldIndex, string value)
  {
    ListControl control;
    if (this.GetLoginState() == LoginState.CredentialPrompt)
      control = new ListControl(this.Window().bfv(StringTable.act(-1313127825), fieldIndex));
    else
      control = new ListControl(this.credentialsWindow, controlId);
    control.bfc(value);
  }
}

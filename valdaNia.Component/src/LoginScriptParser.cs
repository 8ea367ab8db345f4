/*
 * A page step named Login that turns a matched script line into login dialog credentials.
 * GetUserName and GetPassword read the USER and PASS match groups, then decode, macro-expand and
 * trim them, and cache the result. GetPassword also decrypts when an installed configuration
 * exists. Execute writes these values into the dialog hook's login parameters.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Logic;

sealed class LoginScriptParser : PageStep
{
    private string _username;

    private string _password;

    public override string GetName()
    {
        return "Login";
    }

    protected override Regex CreatePattern()
    {
        // Matching ignores case and culture, so "type: logon win:" matches as well.
        return new Regex("Type:\\s+Logon\\s+Win:", ((System.Text.RegularExpressions.RegexOptions)(((System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled) 
                    | System.Text.RegularExpressions.RegexOptions.CultureInvariant))));
    }

    public string GetUserName()
    {
        // A null field means not yet computed. An empty result is cached too, so this pipeline
        // runs at most once.
        if ((this._username == null)) {
            string user = this.GetMatchGroups()["USER"].Value;
            user = user ?? string.Empty;
            user = StringExtensions.DecodeRegexPattern(user, false);
            user = MacroHost.GetInstance().GetAutomationHost().GetMacrosExpander().Expand(user, false);
            user = user.Trim();
            this._username = user;
        }
        return this._username;
    }

    public string GetPassword()
    {
        if ((this._password == null)) {
            string password = this.GetMatchGroups()["PASS"].Value;
            password = password ?? string.Empty;
            password = StringExtensions.DecodeRegexPattern(password, false);
            password = MacroHost.GetInstance().GetAutomationHost().GetMacrosExpander().Expand(password, false);
            password = password.Trim();
            // Decryption runs only when an installed configuration is present; otherwise the
            // expanded text is used as it is.
            if ((MacroHost.GetInstance().GetAutomationHost().GetInstalledConfiguration() != default(InstalledConfiguration))) {
                try {
                    password = CryptoHelper.Decrypt(password);
                }
                catch (PlatformNotSupportedException exc) {
                    MessageBox.Show(string.Format("Warning: Cannot decrypt the saved password because you are running Windows 9x in non-US locale. Please log in to open this page in a conventional manner - using your username and Remember password option.{0}{0}You may continue to experience the dialog auto-login problemsm until you upgrade your Windows to a NT family.", exc.Message), AssemblyInfoProvider.GetProduct(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // After the warning an empty password is cached, so the login goes ahead
                    // without one.
                    password = string.Empty;
                }
                catch (Exception exc) {
                    // Other failures are rethrown as SaveAsException with code -1220. _password
                    // stays null, so the next call tries again.
                    SaveAsException err = new SaveAsException(this, exc.Message, -1220, false);
                    throw err;
                }
            }
            this._password = password;
        }
        return this._password;
    }

    public bool HasNoUrl()
    {
        // True unless the REMEMBER group equals YESNO, ignoring case. Execute passes it as the
        // save-password flag.
        return !StringExtensions.EqualsIgnoreCase(this.GetMatchGroups()["REMEMBER"].Value, "YESNO");
    }

    protected override void Execute()
    {
        DialogHook dialogHook = MacroHost.GetInstance().GetDialogHook();
        LoginDialogParams loginDialogParams = dialogHook.DialogSettings.GetLoginParams();
        // Handled is set before the credentials are read, so if GetPassword throws, the parameters
        // stay marked handled with the user set but no password.
        loginDialogParams.SetHandled(true);
        loginDialogParams.SetUser(this.GetUserName());
        loginDialogParams.SetPassword(this.GetPassword());
        loginDialogParams.SetResult(System.Windows.Forms.DialogResult.OK);
        loginDialogParams.SetSavePassword(this.HasNoUrl());
    }
}

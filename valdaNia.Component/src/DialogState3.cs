/*
 * Holds one parameter object for each kind of dialog, plus a hook and a list of script dialog
 * parameters, each with a get and set pair. The objects come in through the setters. Reset later
 * returns them to defaults in place without replacing them, so any holder of a reference sees the
 * reset values.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;

public sealed class DialogState3
{
    private DialogHook2 _dialogHook;

    private DownloadDialogParams _downloadDialogParams;

    private ErrorDialogParams _errorDialogParams;

    private LoginDialogParams _loginDialogParams;

    private PrintDialogParams _printDialogParams;

    private SaveDialogParams _saveDialogParams;

    private SecurityDialogParams _securityDialogParams;

    /// <summary>
    /// This is a separate field of the same type as the security parameters, and it is reached only
    /// through GetSecurityParamsAlt and SetSecurityParamsAlt.
    /// </summary>
    private SecurityDialogParams _certificateDialogParams;

    private WebPageDialogParams _webPageDialogParams;

    private ProgressDialogParams _progressDialogParams;

    /// <summary>
    /// Reset empties this list in place rather than assigning a new one, so it must already hold a
    /// non-null list.
    /// </summary>
    private List<JSDialogParams> _jsDialogParams;

    public DialogHook2 GetDialogHook()
    {
        return this._dialogHook;
    }

    public void SetDialogHook(DialogHook2 value)
    {
        this._dialogHook = value;
    }

    public DownloadDialogParams GetDownloadParams()
    {
        return this._downloadDialogParams;
    }

    public void SetDownloadParams(DownloadDialogParams value)
    {
        this._downloadDialogParams = value;
    }

    public ErrorDialogParams GetErrorParams()
    {
        return this._errorDialogParams;
    }

    public void SetErrorParams(ErrorDialogParams value)
    {
        this._errorDialogParams = value;
    }

    public LoginDialogParams GetLoginParams()
    {
        return this._loginDialogParams;
    }

    public void SetLoginParams(LoginDialogParams value)
    {
        this._loginDialogParams = value;
    }

    public PrintDialogParams GetPrintParams()
    {
        return this._printDialogParams;
    }

    public void SetPrintParams(PrintDialogParams value)
    {
        this._printDialogParams = value;
    }

    public SaveDialogParams GetSaveParams()
    {
        return this._saveDialogParams;
    }

    public void SetSaveParams(SaveDialogParams value)
    {
        this._saveDialogParams = value;
    }

    public SecurityDialogParams GetSecurityParams()
    {
        return this._securityDialogParams;
    }

    public void SetSecurityParams(SecurityDialogParams value)
    {
        this._securityDialogParams = value;
    }

    public SecurityDialogParams GetSecurityParamsAlt()
    {
        return this._certificateDialogParams;
    }

    public void SetSecurityParamsAlt(SecurityDialogParams value)
    {
        this._certificateDialogParams = value;
    }

    public WebPageDialogParams GetWebPageParams()
    {
        return this._webPageDialogParams;
    }

    public void SetWebPageParams(WebPageDialogParams value)
    {
        this._webPageDialogParams = value;
    }

    public ProgressDialogParams GetProgressParams()
    {
        return this._progressDialogParams;
    }

    public void SetProgressParams(ProgressDialogParams value)
    {
        this._progressDialogParams = value;
    }

    public List<JSDialogParams> GetJsParams()
    {
        return this._jsDialogParams;
    }

    public void SetJsParams(List<JSDialogParams> value)
    {
        this._jsDialogParams = value;
    }

    /// <summary>
    /// Every parameter object and the list are dereferenced here, so all must be set before calling
    /// Reset. Otherwise it throws partway, leaving earlier fields reset and later ones not.
    /// </summary>
    public void Reset()
    {
        this.SetDialogHook(default(DialogHook2));
        this.GetSaveParams().SetHandled(false);
        this.GetDownloadParams().SetHandled(false);
        // The save parameters nested in the download parameters get their handled and persistent
        // flags cleared too.
        this.GetDownloadParams().GetSaveParams().SetHandled(false);
        this.GetDownloadParams().GetSaveParams().SetPersistent(false);
        this.GetDownloadParams().SetElevated(false);
        this.GetPrintParams().SetHandled(false);
        // For the alternate security parameters only the handled flag is cleared; their result
        // keeps its previous value.
        this.GetSecurityParamsAlt().SetHandled(false);
        this.GetJsParams().Clear();
        this.GetProgressParams().SetHandled(false);
        // User and password are nulled so no credentials carry over from a previous use.
        this.GetLoginParams().SetUser(null);
        this.GetLoginParams().SetPassword(null);
        this.GetLoginParams().SetHandled(false);
        // Security, error and web page parameters default to handled rather than unhandled.
        // Security answers Yes, error continues, and the web page gets a fixed address string.
        this.GetSecurityParams().SetHandled(true);
        this.GetSecurityParams().SetResult(System.Windows.Forms.DialogResult.Yes);
        this.GetErrorParams().SetHandled(true);
        this.GetErrorParams().Continue = true;
        this.GetWebPageParams().SetHandled(true);
        this.GetWebPageParams().SetAddress("Secure Connection Failed");
    }
}

using System;
using System.Windows.Forms;

sealed internal partial class LoginDialog : BaseDialogForm
{
    #region Wrapper Methods

    /// <summary>
    /// Login dialog handler (wrapper method)
    /// </summary>
    public LoginDialogHandler Controller()
    {
        return this.GetDialogHandler() as LoginDialogHandler;
    }

    #endregion

    #region Form Event Handlers

    /// <summary>
    /// Fills the boxes from the handler when the form loads.
    /// </summary>
    private void UserLoginDialog_Load(object sender, EventArgs e)
    {
        this.textBoxLogin.Text = this.Controller().GetUserName();
        this.textBoxPassword.Text = this.Controller().GetPassword();
    }

    private void OkCancelButton_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Runs on every close, including Cancel and the window close box. The typed values are always
    /// written back, and the result tells the two outcomes apart.
    /// </summary>
    private void UserLoginDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
        var loginDialogParams = Controller().GetDialogParams();
        loginDialogParams.SetUser(textBoxLogin.Text);
        loginDialogParams.SetPassword(textBoxPassword.Text);
        loginDialogParams.SetResult(DialogResult);
    }

    #endregion
}

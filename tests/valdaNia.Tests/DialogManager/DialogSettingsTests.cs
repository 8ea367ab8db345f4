using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;
using Xunit;

namespace valdaNia.Tests.DialogManager
{
    // The player resets the dialog settings before each macro: answers stored by one macro's ON*
    // commands must not answer the next macro's dialogs.
    public class DialogSettingsTests
    {
        [Fact]
        public void ResetDefaultsClearsStoredAnswersInPlace()
        {
            var settings = new DialogSettings();
            LoginDialogParams login = settings.LoginDialogParams;
            login.EnablePlayback = true;
            login.UserName = "user";
            login.Password = "secret";
            settings.JSDialogParams.Add(new JSDialogParams { EnablePlayback = true, Position = 1 });
            settings.DownloadDialogParams.EnablePlayback = true;
            settings.DownloadDialogParams.DownloadPending = true;
            settings.DownloadDialogParams.ChildSaveDialogParams.EnablePlayback = true;
            settings.PrintDialogParams.EnablePlayback = true;
            settings.HookDialogPlacement = HookDialogPlacement.CenterScreen;

            settings.ResetDefaults();

            Assert.Same(login, settings.LoginDialogParams);
            Assert.False(login.EnablePlayback);
            Assert.Null(login.UserName);
            Assert.Null(login.Password);
            Assert.Empty(settings.JSDialogParams);
            Assert.False(settings.DownloadDialogParams.EnablePlayback);
            Assert.False(settings.DownloadDialogParams.DownloadPending);
            Assert.False(settings.DownloadDialogParams.ChildSaveDialogParams.EnablePlayback);
            Assert.False(settings.DownloadDialogParams.ChildSaveDialogParams.EnableOurHookDialog);
            Assert.False(settings.PrintDialogParams.EnablePlayback);
            Assert.Equal(HookDialogPlacement.Hidden, settings.HookDialogPlacement);
        }

        [Fact]
        public void ResetDefaultsKeepsWarningsAndErrorsAnswered()
        {
            var settings = new DialogSettings();
            settings.SecurityDialogParams.EnablePlayback = false;
            settings.SecurityDialogParams.DialogResult = DialogResult.No;
            settings.InsecureConnectionParams.InvertButtons = false;
            settings.ErrorDialogParams.Continue = false;
            settings.WebPageDialogParams.KeySequence = "{TAB}";

            settings.ResetDefaults();

            Assert.True(settings.SecurityDialogParams.EnablePlayback);
            Assert.Equal(DialogResult.Yes, settings.SecurityDialogParams.DialogResult);
            Assert.True(settings.InsecureConnectionParams.EnablePlayback);
            Assert.Equal(DialogResult.Yes, settings.InsecureConnectionParams.DialogResult);
            Assert.True(settings.InsecureConnectionParams.InvertButtons);
            Assert.True(settings.ErrorDialogParams.EnablePlayback);
            Assert.True(settings.ErrorDialogParams.Continue);
            Assert.True(settings.WebPageDialogParams.EnablePlayback);
            Assert.Equal("{WAIT 2}{CLOSE}", settings.WebPageDialogParams.KeySequence);
        }
    }
}

using System.Windows.Forms;
using valdaNia.Core.DialogManager.Logic;
using Xunit;

namespace valdaNia.Tests.DialogManager
{
    // The player resets the dialog settings before each macro: answers stored by one macro's ON*
    // commands must not answer the next macro's dialogs.
    public class DialogSettingsTests
    {
        [Fact]
        public void ResetDefaultsKeepsWarningsAndErrorsAnswered()
        {
            var settings = new DialogSettings();
            settings.SecurityDialogParams.EnablePlayback = false;
            settings.SecurityDialogParams.DialogResult = DialogResult.No;
            settings.InsecureConnectionParams.InvertButtons = false;
            settings.ErrorDialogParams.Continue = false;
            settings.SecurityDialogParams.Continue = false;
            settings.InsecureConnectionParams.Continue = false;
            settings.WebPageDialogParams.KeySequence = "{TAB}";

            settings.ResetDefaults();

            Assert.True(settings.SecurityDialogParams.EnablePlayback);
            Assert.Equal(DialogResult.Yes, settings.SecurityDialogParams.DialogResult);
            Assert.True(settings.InsecureConnectionParams.EnablePlayback);
            Assert.Equal(DialogResult.Yes, settings.InsecureConnectionParams.DialogResult);
            Assert.True(settings.InsecureConnectionParams.InvertButtons);
            Assert.True(settings.ErrorDialogParams.EnablePlayback);
            Assert.True(settings.ErrorDialogParams.Continue);
            Assert.True(settings.SecurityDialogParams.Continue);
            Assert.True(settings.InsecureConnectionParams.Continue);
            Assert.True(settings.WebPageDialogParams.EnablePlayback);
            Assert.Equal("{WAIT 2}{CLOSE}", settings.WebPageDialogParams.KeySequence);
        }
    }
}

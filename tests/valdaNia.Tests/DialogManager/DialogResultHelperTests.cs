using System;
using System.ComponentModel;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Helpers;
using Xunit;

namespace valdaNia.Tests.DialogManager
{
    // BUTTON= of the ON* dialog commands goes through DialogResultHelper into the dialog settings,
    // and the recorder writes it back from the dialog's result.
    public class DialogResultHelperTests
    {
        [Theory]
        [InlineData("OK", DialogResult.OK)]
        [InlineData("save", DialogResult.OK)]
        [InlineData("Print", DialogResult.OK)]
        [InlineData("CANCEL", DialogResult.Cancel)]
        [InlineData("yes", DialogResult.Yes)]
        [InlineData("NO", DialogResult.No)]
        public void ButtonValueBecomesDialogResult(string button, DialogResult expected)
        {
            Assert.Equal(expected, button.ToDialogResult());
        }

        [Fact]
        public void UnknownButtonValueIsRejected()
        {
            var ex = Assert.Throws<ArgumentException>(() => "MAYBE".ToDialogResult());
            Assert.Contains("MAYBE", ex.Message);
        }

        [Theory]
        [InlineData(DialogResult.OK, DialogType.Print, "PRINT")]
        [InlineData(DialogResult.Cancel, DialogType.Print, "CANCEL")]
        [InlineData(DialogResult.OK, DialogType.Download, "SAVE")]
        [InlineData(DialogResult.No, DialogType.JavaScript, "NO")]
        [InlineData(DialogResult.Yes, DialogType.Security, "YES")]
        [InlineData(DialogResult.OK, DialogType.Certificate, "OK")]
        public void DialogResultBecomesButtonValueOfItsDialog(DialogResult result, DialogType type, string expected)
        {
            Assert.Equal(expected, result.ToButton(type));
        }

        [Fact]
        public void ResultsWithoutAButtonAreRejected()
        {
            Assert.Throws<InvalidEnumArgumentException>(() => DialogResult.Retry.ToButton(DialogType.JavaScript));
            Assert.Throws<InvalidEnumArgumentException>(() => DialogResult.OK.ToButton(DialogType.WebPage));
        }
    }
}

using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SHDocVw;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic;
using Xunit;

namespace valdaNia.Tests.DialogManager
{
    // ON* dialog commands answer dialogs that appear later: playing them stores the answers in
    // the dialog hook's settings, where the handlers look them up.
    [Collection("MacroManager")]
    public class OnDialogCommandTests
    {
        private static DialogSettings Play(string macroText)
        {
            var manager = MacroManager.Instance;
            if (manager.WebBrowser == null)
                manager.WebBrowser = new WebBrowserClass();
            manager.Mode = PlayRecordMode.Playing;
            try
            {
                Assert.Equal(1, manager.Player.Play(Macro.FromString(macroText)));
            }
            finally
            {
                manager.Mode = PlayRecordMode.None;
            }
            return manager.DialogHook.DialogSettings;
        }

        [Fact]
        public void OnDialogLinesQueueOneAnswerPerPosition()
        {
            JSDialogHandler.InvokeCounter = 5;

            var settings = Play("ONDIALOG POS=1 BUTTON=OK CONTENT=first\nONDIALOG POS=2 BUTTON=NO CONTENT=second\nONDIALOG POS=2 BUTTON=YES CONTENT=again");

            var answers = settings.JSDialogParams.OrderBy(p => p.Position).ToList();
            Assert.Equal(new[] { 1, 2 }, answers.Select(p => p.Position));
            Assert.All(answers, p => Assert.True(p.EnablePlayback));
            Assert.Equal(DialogResult.OK, answers[0].DialogResult);
            Assert.Equal("first", answers[0].EditText);
            // The last line for a position wins.
            Assert.Equal(DialogResult.Yes, answers[1].DialogResult);
            Assert.Equal("again", answers[1].EditText);
            // The first ONDIALOG of a run restarts the count of script dialogs.
            Assert.Equal(0, JSDialogHandler.InvokeCounter);
        }

        [Fact]
        public void AnswersOfAnEarlierMacroDoNotCarryOver()
        {
            var settings = Play("ONDIALOG POS=1 BUTTON=OK CONTENT=first");
            LoginDialogParams login = settings.LoginDialogParams;
            login.EnablePlayback = true;
            login.UserName = "user";
            login.Password = "secret";
            settings.DownloadDialogParams.EnablePlayback = true;
            settings.DownloadDialogParams.DownloadPending = true;
            settings.DownloadDialogParams.ChildSaveDialogParams.EnablePlayback = true;
            settings.PrintDialogParams.EnablePlayback = true;
            settings.HookDialogPlacement = HookDialogPlacement.CenterScreen;

            Play("SET !VAR1 1");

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
        public void ContinueNoStopsThePlayWhenASecurityDialogClosesOnItsOwnThread()
        {
            var manager = MacroManager.Instance;
            MethodInfo raiseClosed = typeof(DialogHook).GetMethod("RaiseDialogClosed", BindingFlags.NonPublic | BindingFlags.Instance);
            // The hook raises DialogClosed on the thread that handled the dialog, not the player's.
            PromptRequestedEventHandler closeDialog = (s, e) =>
            {
                var hookThread = new Thread(() =>
                {
                    try { raiseClosed.Invoke(manager.DialogHook, new object[] { null, DialogType.Security, 0, null }); }
                    catch (TargetInvocationException) { }
                });
                hookThread.Start();
                hookThread.Join();
            };
            if (manager.WebBrowser == null)
                manager.WebBrowser = new WebBrowserClass();
            manager.Player.PromptRequested += closeDialog;
            manager.Mode = PlayRecordMode.Playing;
            try
            {
                foreach (string answer in new[] { "ONSECURITYDIALOG BUTTON=NO CONTINUE=NO", "ONINSECURECONNECTION ACTION=NO CONTINUE=NO" })
                {
                    manager.Player.Variables.Vars[2] = null;

                    Assert.NotEqual(1, manager.Player.Play(Macro.FromString(answer + "\nPROMPT closing\nSET !VAR2 reached")));
                    Assert.NotEqual("reached", manager.Player.Variables.Vars[2]);
                }
            }
            finally
            {
                manager.Mode = PlayRecordMode.None;
                manager.Player.PromptRequested -= closeDialog;
            }
        }

        [Fact]
        public void OnWebPageDialogStoresItsKeysAndMayStandBare()
        {
            Assert.Equal("{TAB}{ENTER}", Play("ONWEBPAGEDIALOG KEYS={TAB}{ENTER}").WebPageDialogParams.KeySequence);

            var settings = Play("ONWEBPAGEDIALOG");

            Assert.True(settings.WebPageDialogParams.EnablePlayback);
            Assert.Equal(string.Empty, settings.WebPageDialogParams.KeySequence);
        }
    }
}

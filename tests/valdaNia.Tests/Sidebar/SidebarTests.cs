using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Windows.Forms;
using IIMCONNECTORLib;
using mshtml;
using SHDocVw;
using valdaNia.Core.Entities;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.WinUI.Common;
using valdaNia.WinUI.Common.CommandLine;
using valdaNia.WinUI.Common.Connector;
using valdaNia.WinUI.Common.Helpers;
using Xunit;
using CommandLineArgs = valdaNia.WinUI.Common.CommandLine.CommandLineArgs;

namespace valdaNia.Tests.Sidebar
{
    [Collection("MacroManager")]
    public class SidebarTests
    {
        private static HostForm Start(string commandLine)
        {
            return new HostForm(SidebarProgram.ParseCommandLine<CommandLineArgs>(commandLine), SidebarProgram.ParseCommandLine<ApiCommandArgs>(commandLine));
        }

        /// <summary>Runs action; the first dialog of type T it opens is answered by answer and returned.</summary>
        private static T AnswerDialog<T>(Action action, Action<T> answer) where T : Form
        {
            T dialog = null;
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                    if (dialog != null)
                    {
                        timer.Stop();
                        answer(dialog);
                    }
                };
                timer.Start();
                action();
            }
            Assert.NotNull(dialog);
            return dialog;
        }

        private static WebBrowserClass Browser => MacroManager.Instance.WebBrowser ?? (MacroManager.Instance.WebBrowser = new WebBrowserClass());

        private static void ClickButton(SidebarControl sidebar, string text)
        {
            sidebar.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
        }

        [Fact]
        public void ExpiredTrialStopsTheStartAtTheBlockingReminder()
        {
            // No licence and no trial start here: the trial has run out (TrialDue < 0).
            using (HostForm form = Start("installrip32.exe -macro \"Demo\\Wait\""))
            {
                NagForm reminder = AnswerDialog<NagForm>(form.Show, nag => nag.Close());

                Assert.True(reminder.DaysUp < 0);
                Assert.True(reminder.Block);
                Assert.Equal(NaggingHelper.Remote.CommandLine, reminder.Remote);
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void CommandLineDecidesHowTheSidebarWasStarted()
        {
            using (HostForm form = Start("installrip32.exe -m \"Demo\\Wait\" -l 3 -v {\"name\":\"x\"} -pipeUuid 6f0c -authorizeAll"))
            {
                Assert.True(form.dm());
                Assert.True(form.dp());
                Assert.Equal("Demo\\Wait", form.ct.Macro);
                Assert.Equal(3, form.ct.Loop);
                Assert.True(form.cu.AuthorizeAll);
                Assert.Same(form.Controls["sidebar"], form.GetSidebarControl());
            }
            using (HostForm form = Start("installrip32.exe -playlist {\"a.iim\":2} -authorizeAll"))
            {
                Assert.True(form.dm());
                Assert.False(form.dp());
            }
            using (HostForm form = Start("installrip32.exe -noexit"))
            {
                Assert.False(form.dm());
                Assert.False(form.dp());
            }
            Assert.Contains("-macro", SidebarProgram.GetSwitchHelp(typeof(CommandLineArgs)).Keys);
        }

        [Fact]
        public void MacroTreeListsTheMacrosFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "valdaNia-sidebar-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Demo"));
            File.WriteAllText(Path.Combine(folder, "Demo", "Wait.iim"), "WAIT SECONDS=1");
            File.WriteAllText(Path.Combine(folder, "Hello.iim"), "URL GOTO=http://localhost/");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a macro");
            string saved = valdaNia.Core.Settings.Default.FolderMacros;
            valdaNia.Core.Settings.Default.FolderMacros = folder;
            try
            {
                using (SidebarControl sidebar = new SidebarControl())
                {
                    TreeView tree = sidebar.Controls.OfType<TreeView>().Single();
                    Assert.Equal(new[] { "Demo", "Hello.iim" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(new[] { "Wait.iim" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                    Assert.Equal(Path.Combine(folder, "Hello.iim"), ((MacroNode)tree.Nodes[1].Tag).FullPath);
                    sidebar.CurrentMacro = new Macro(Path.Combine(folder, "Demo", "Wait.iim"));
                    Assert.Same(tree.Nodes[0].Nodes[0], tree.SelectedNode);
                }
            }
            finally
            {
                // The engine stores its folders when it starts; the user's folder goes back.
                valdaNia.Core.Settings.Default.FolderMacros = saved;
                valdaNia.Core.Settings.Default.Save();
                Directory.Delete(folder, true);
            }
        }

        private static string Answer(StreamReader reader)
        {
            var line = reader.ReadLineAsync();
            Assert.True(line.Wait(10000), "The command was not answered.");
            return line.Result;
        }

        [Fact]
        public void ConnectorCommandsAreAnsweredThroughThePipe()
        {
            ConnectorServer.Register();
            string pipeId = Guid.NewGuid().ToString();
            using (SidebarControl sidebar = new SidebarControl())
            {
                ConnectorComAdapter adapter = new ConnectorComAdapter(sidebar);
                adapter.Start(false, pipeId, Guid.NewGuid().ToString(), 0);
                using (var client = new NamedPipeClientStream(".", pipeId, PipeDirection.InOut))
                {
                    client.Connect(5000);
                    var reader = new StreamReader(client);
                    var writer = new StreamWriter(client) { AutoFlush = true };

                    writer.WriteLine("APPEND\tSET !VAR1 5");
                    Assert.Equal("1\t", Answer(reader));

                    writer.WriteLine("iimGetLastError\t");
                    Assert.Equal("-1500\tUnknown command: iimGetLastError", Answer(reader));
                }
            }
        }

        [Fact]
        public void VariablesOfTheCommandLineReachTheMacroWithTheirColons()
        {
            string macro = Path.Combine(Path.GetTempPath(), "valdaNia-vars-" + Guid.NewGuid().ToString("N") + ".iim");
            File.WriteAllText(macro, "SET !EXTRACT_TEST_POPUP NO\nSET !EXTRACT {{url}}\nADD !EXTRACT {{who}}");
            try
            {
                using (HostForm form = Start("installrip32.exe -macro " + macro + " -variables {\"url\":\"http://a/b\",\"who\":\"me\"} -noexit"))
                {
                    form.PlayCommandLine();
                    Assert.Equal(new[] { "http://a/b", "me" }, MacroManager.Instance.Player.ExtractedValues);
                }
            }
            finally
            {
                File.Delete(macro);
            }
        }

        [Fact]
        public void MasterPasswordIsAskedOfTheUserAndHandedToThePlayer()
        {
            string page = Path.Combine(Path.GetTempPath(), "valdaNia-login-" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(page, "<html><body><form><input type=\"password\" name=\"pw\"></form></body></html>");
            string cipher = Encryption.EncryptPassword("s3cret", true, "master key");
            Macro macro = Macro.FromString($"URL GOTO={new Uri(page).AbsoluteUri}\nSET !ENCRYPTION TMPKEY\nTAG POS=1 TYPE=INPUT:PASSWORD ATTR=NAME:pw CONTENT={cipher}");
            WebBrowserClass browser = Browser;
            try
            {
                using (SidebarControl sidebar = new SidebarControl())
                {
                    int result = 0;
                    AnswerDialog<EncryptionPasswordForm>(() => result = sidebar.PlayMacro(macro, 1), dialog =>
                    {
                        foreach (TextBox box in dialog.Controls.OfType<TextBox>())
                        {
                            box.Text = "master key";
                        }
                        ((Button)dialog.AcceptButton).PerformClick();
                    });

                    Assert.Equal(1, result);
                    var field = (IHTMLInputElement)((IHTMLDocument2)browser.Document).all.OfType<IHTMLElement>().Single(e => e.tagName == "INPUT");
                    Assert.Equal("s3cret", field.value);
                }
            }
            finally
            {
                MacroManager.Instance.Player.EncryptionPassword = null;
                File.Delete(page);
            }
        }

        [Fact]
        public void RecordingKeepsItsFileInMacroTextThatPlaysAgain()
        {
            string folder = Path.Combine(Path.GetTempPath(), "valdaNia-record-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "start.html"), "<html><body><a id=\"next\" href=\"end.html\">Next</a></body></html>");
            File.WriteAllText(Path.Combine(folder, "end.html"), "<html><body>end</body></html>");
            string start = new Uri(Path.Combine(folder, "start.html")).AbsoluteUri;
            // Another macro in the folder: after Stop the recording stays the one selected.
            File.WriteAllText(Path.Combine(folder, "extract.iim"), "URL GOTO=" + start + "\n");
            string saved = valdaNia.Core.Settings.Default.FolderMacros;
            valdaNia.Core.Settings.Default.FolderMacros = folder;
            try
            {
                using (SidebarControl sidebar = new SidebarControl())
                {
                    Browser.Navigate(start);
                    ClickButton(sidebar, "Record");
                    ((IHTMLDocument2)Browser.Document).all.OfType<IHTMLElement>().Single(e => e.tagName == "A").click();
                    // Written while the recording goes on, before Stop.
                    string text = File.ReadAllText(sidebar.CurrentMacro.FullPath);
                    ClickButton(sidebar, "Stop");

                    Assert.Contains("TAG POS=1 TYPE=A ATTR=ID:next", text);
                    Browser.Navigate(start);
                    Assert.Equal(1, sidebar.PlayMacro(sidebar.CurrentMacro, 1));
                    Assert.EndsWith("end.html", Browser.LocationURL);
                }
            }
            finally
            {
                valdaNia.Core.Settings.Default.FolderMacros = saved;
                valdaNia.Core.Settings.Default.Save();
                Directory.Delete(folder, true);
            }
        }
    }
}

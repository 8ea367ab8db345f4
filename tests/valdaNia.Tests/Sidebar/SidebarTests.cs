using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Windows.Forms;
using IIMCONNECTORLib;
using valdaNia.Core.Entities;
using valdaNia.WinUI.Common.CommandLine;
using valdaNia.WinUI.Common.Connector;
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
                Assert.Same(form.Controls["sidebar"], form.di());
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
    }
}

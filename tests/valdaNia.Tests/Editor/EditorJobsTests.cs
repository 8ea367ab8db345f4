using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;
using valdaNiaEditor;
using valdaNiaEditor.Highlighting;
using valdaNiaEditor.Playlist;
using Xunit;

// Mono's WinForms cannot run modal dialogs on two test threads at once: the editor's and the sidebar's tests would hang each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valdaNia.Tests.Editor
{
    /// <summary>The macro editor's jobs, run through its own classes (the WinForms ones need an X display).</summary>
    public class EditorJobsTests
    {
        private const string Macro = "VERSION BUILD=1000\nURL GOTO=http://localhost/page.html\nTAG POS=1 TYPE=INPUT:TEXT ATTR=NAME:q CONTENT=hello\n";

        private static TextEditorControl EditorWith(string text)
        {
            var editor = new TextEditorControl();
            editor.Document.TextContent = text;
            return editor;
        }

        [Fact]
        public void PasswordToolRoundTripsWithAesAndWithTheRijndael256Fallback()
        {
            string aes = Encryptor.Encrypt("secret", "master");
            string rijndael = Encryptor.Encrypt("secret", "master", useAes: false);

            Assert.True(Encryptor.IsEncrypted(aes));
            Assert.NotEqual(aes, rijndael);
            Assert.Equal("secret", Encryptor.Decrypt(aes, "master"));
            Assert.Equal("secret", Encryptor.Decrypt(rijndael, "master"));
            Assert.ThrowsAny<System.Exception>(() => Encryptor.Decrypt(aes, "wrong"));
        }

        [Fact]
        public void ScriptingInterfaceExportWrapsEachMacroLine()
        {
            string cs = CodeExporter.ExportToSI(EditorWith(Macro).ActiveTextAreaControl, "cs");

            Assert.Contains("macro.AppendLine(@\"URL GOTO=http://localhost/page.html\");", cs);
            Assert.Contains("iimPlayCode", cs);
        }

        [Fact]
        public void WebDriverJavaExportTranslatesTheMacro()
        {
            string java = CodeExporter.ExportToWD(EditorWith(Macro).ActiveTextAreaControl, "java");

            Assert.Contains("public class FromvaldaNia", java);
            Assert.Contains("// VERSION BUILD=1000\r\ndriver.get(\"http://localhost/page.html\");\r\n" +
                "element = driver.findElement(By.name(\"q\"));\r\nelement.clear();\r\nelement.sendKeys(\"hello\");\r\n", java);

            java = CodeExporter.ExportToWD(EditorWith("TAG XPATH=//a\nTAG POS=2 TYPE=A ATTR=TXT:x\nTAG POS=1 TYPE=DIV ATTR=CLASS:c\nTAG POS=1 TYPE=SELECT ATTR=ID:s CONTENT=#2\n").ActiveTextAreaControl, "java");
            Assert.Contains("driver.findElement(By.xpath(\"//a\"));", java);
            Assert.Contains("driver.findElements(By.partialLinkText(\"x\")).get(1);", java);
            Assert.Contains("By.className(\"c\")", java);
            Assert.Contains("selectByIndex(1);", java);
        }

        [Fact]
        public void PlaylistIsWrittenAsIndentedJson()
        {
            var items = new List<PlaylistItem> { new PlaylistItem { macro = "a.iim", loop = 2 }, new PlaylistItem { macro = "b.iim", loop = 1 } };

            string json = JSONFormatter.JSONOutputFormatter(new JSONPlaylistSerializer().SavePlaylist(items));

            string[] lines = json.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);
            Assert.Equal("[", lines[0]);
            Assert.Contains("        \"macro\": \"a.iim\",", lines);
            Assert.Contains("        \"loop\": 2", lines);
            Assert.Equal("]", lines.Last());
        }

        [Fact]
        public void MacroLineIsColouredByItsParts()
        {
            var document = new DefaultDocument { TextContent = "URL GOTO=\"http://x\" ' no\n' comment" };
            document.HighlightingStrategy = new valdaNiaHighlightingStrategy();

            var words = document.GetLineSegment(0).Words;
            Assert.Equal(Color.FromArgb(0, 153, 204).ToArgb(), words.First(w => w.Word == "URL").Color.ToArgb());
            Assert.Equal(Color.OrangeRed, words.First(w => w.Word == "\"http://x\"").Color);
            Assert.Contains(TextWord.Space, words);
            Assert.Equal(Color.Green, document.GetLineSegment(1).Words.Single().Color);
        }

        [Fact]
        public void EditorOpensAMacroAtTheGivenLineAndMarksItsTabWhenEdited()
        {
            string dir = Path.Combine(Path.GetTempPath(), "valdaNiaEditorTest");
            Directory.CreateDirectory(dir);
            string macro = Path.Combine(dir, "start.iim");
            File.WriteAllText(macro, Macro);

            using (var form = new EditorForm(new[] { macro }, dir, 2))
            {
                var editor = form.ActiveEditor;
                Assert.Equal(macro, editor.FileName);
                Assert.Equal("start.iim", editor.Parent.Text);
                Assert.Equal(1, editor.ActiveTextAreaControl.SelectionManager.SelectionCollection[0].StartPosition.Line);
                Assert.Equal("valdaNia", editor.Document.HighlightingStrategy.Name);

                editor.Document.Insert(0, "' note\n");
                Assert.Equal("start.iim*", editor.Parent.Text);

                // Choosing the encoding the tab already has keeps the mark of its unsaved edit.
                var ansi = (System.Windows.Forms.ToolStripMenuItem)typeof(EditorForm).GetField("miOptionsAnsi", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                ansi.PerformClick();
                ansi.PerformClick();
                Assert.Equal("start.iim*", editor.Parent.Text);

                // An export tab whose close is cancelled keeps its code properties.
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                ((System.Windows.Forms.ToolStripMenuItem)typeof(EditorForm).GetField("miExportJs", flags).GetValue(form)).PerformClick();
                Assert.Equal("Export1*", form.ActiveEditor.Parent.Text);
                using (var answer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    // "Save changes to new file?" is answered with Cancel.
                    answer.Tick += (s, e) =>
                    {
                        foreach (var box in System.Windows.Forms.Application.OpenForms.OfType<DialogBox>().ToList())
                            box.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    };
                    answer.Start();
                    ((System.Windows.Forms.ToolStripMenuItem)typeof(EditorForm).GetField("miFileClose", flags).GetValue(form)).PerformClick();
                }
                Assert.Equal("Export1*", form.ActiveEditor.Parent.Text);
                Assert.True(((System.Collections.IDictionary)typeof(EditorForm).GetField("_tabFileCodeProperties", flags).GetValue(form)).Contains("Export1"));
            }
        }

        [Fact]
        public void StartArgumentsNameMacroDatasourceHostAndLine()
        {
            var arguments = new valdaNiaEditor.Program.Arguments(new[] { "/p", "/tmp/a.iim", "/f", "/tmp/ds", "/s", "IePlugin", "/n12", "/tmp/b.iim" });

            Assert.Equal(new[] { "/tmp/a.iim", "/tmp/b.iim" }, arguments.Files);
            Assert.Equal("/tmp/ds", arguments.Datasource);
            Assert.Equal(12, arguments.Line);
            Assert.Equal(BrowserType.IePlugin, arguments.CallingBrowser);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using mshtml;
using SHDocVw;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;
using Xunit;

namespace valdaNia.Tests.Jobs
{
    /// <summary>
    /// The engine's macro jobs on file: pages (pages/), played as a host plays them: the stand-in
    /// browser handed to MacroManager, the player silent (as the control sets it), mode Playing.
    /// </summary>
    [Collection("MacroManager")]
    public class JobsTests : IDisposable
    {
        private static readonly string Here = SourceFolder();

        private readonly string output = Path.Combine(Path.GetTempPath(), "valdaNia-jobs-" + Guid.NewGuid().ToString("N"));

        public JobsTests()
        {
            Directory.CreateDirectory(output);
        }

        public void Dispose()
        {
            Directory.Delete(output, true);
        }

        private static string SourceFolder([CallerFilePath] string file = null) => Path.GetDirectoryName(file);

        private static string Page(string name) => new Uri(Path.Combine(Here, "pages", name)).AbsoluteUri;

        private static WebBrowserClass Browser => MacroManager.Instance.WebBrowser;

        private static MacroPlayer Player
        {
            get
            {
                var manager = MacroManager.Instance;
                if (manager.WebBrowser == null)
                    manager.WebBrowser = new WebBrowserClass();
                manager.Player.SilentMode = true;
                return manager.Player;
            }
        }

        private static int Play(string macroText) => Play(Macro.FromString(macroText), 0);

        /// <summary>Plays the macro as a host does: mode Playing while it runs, repeated as asked.</summary>
        private static int Play(Macro macro, int repeat)
        {
            var player = Player;
            player.RepeatCount = repeat;
            MacroManager.Instance.Mode = PlayRecordMode.Playing;
            try
            {
                return player.Play(macro);
            }
            finally
            {
                MacroManager.Instance.Mode = PlayRecordMode.None;
                player.RepeatCount = 0;
            }
        }

        [Fact]
        public void NavigationCommandsWalkThePagesAndTheirHistory()
        {
            Assert.Equal(1, Play($@"VERSION BUILD=10.4.28.1024
# the order form, then the page its link leads to

URL GOTO={Page("form.html")}
TAG POS=1 TYPE=A ATTR=TXT:Next*
TAG POS=1 TYPE=P ATTR=ID:done EXTRACT=TXT
BACK
TAG POS=1 TYPE=H1 ATTR=ID:head EXTRACT=TXT
FORWARD
REFRESH
WAIT SECONDS=0.1
TAG POS=1 TYPE=P ATTR=ID:done EXTRACT=TXT"));

            Assert.Equal(new[] { "Order received", "Order now", "Order received" }, Player.ExtractedValues);
            Assert.Equal(Page("result.html"), Browser.LocationURL);
        }

        [Fact]
        public void FormFieldsAreFilledAndTheSubmitButtonSendsThem()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("form.html")}
TAG POS=1 TYPE=INPUT:TEXT FORM=NAME:order ATTR=NAME:customer CONTENT=Ann<SP>Lee
TAG POS=1 TYPE=TEXTAREA ATTR=NAME:comment CONTENT=at<SP>the<SP>door
TAG POS=1 TYPE=SELECT ATTR=NAME:size CONTENT=%m
TAG POS=1 TYPE=SELECT ATTR=NAME:size EXTRACT=TXT
TAG POS=1 TYPE=SELECT ATTR=NAME:size CONTENT=$Large
TAG POS=1 TYPE=SELECT ATTR=NAME:size EXTRACT=TXT
TAG POS=1 TYPE=SELECT ATTR=NAME:size CONTENT=1
TAG POS=1 TYPE=INPUT:CHECKBOX ATTR=NAME:gift CONTENT=CHECKED
TAG POS=1 TYPE=INPUT:CHECKBOX ATTR=NAME:gift EXTRACT=CHECKED
TAG POS=1 TYPE=INPUT:SUBMIT FORM=NAME:order ATTR=VALUE:Send*"));

            Assert.Equal(new[] { "Medium", "Large", "CHECKED" }, Player.ExtractedValues);
            var query = new Uri(Browser.LocationURL).Query;
            Assert.StartsWith(Page("result.html"), Browser.LocationURL);
            Assert.Contains("customer=Ann+Lee", query);
            Assert.Contains("comment=at+the+door", query);
            Assert.Contains("size=s", query);
            Assert.Contains("gift=on", query);
        }

        [Fact]
        public void OtherInputsTakeTheirContentAndButtonsKeepTheirValue()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("form.html")}
TAG POS=1 TYPE=INPUT:EMAIL ATTR=NAME:mail CONTENT=ann@example.org
TAG POS=1 TYPE=INPUT:SUBMIT ATTR=NAME:send"));

            var query = new Uri(Browser.LocationURL).Query;
            Assert.Contains("mail=ann%40example.org", query);
            Assert.Contains("send=Send+order", query);
        }

        [Fact]
        public void ExtractionReadsTextMarkupAndAttributes()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("form.html")}
TAG POS=1 TYPE=P ATTR=CLASS:pri*&&TXT:Total* EXTRACT=TXT
TAG POS=1 TYPE=H1 ATTR=ID:head EXTRACT=HTM
TAG POS=1 TYPE=A ATTR=ID:next EXTRACT=HREF
TAG POS=1 TYPE=A ATTR=ID:next EXTRACT=TITLE
TAG POS=1 TYPE=IMG ATTR=SRC:*logo* EXTRACT=ALT
TAG POS=1 TYPE=SELECT ATTR=NAME:size EXTRACT=TXTALL
TAG POS=2 TYPE=INPUT:TEXT ATTR=* EXTRACT=TXT
TAG POS=1 TYPE=P ATTR=CLASS:pri* EXTRACT=STYLE.BACKGROUNDCOLOR"));

            Assert.Equal(new[] { "Total: 42.00 EUR", "<h1 id=\"head\">Order <b>now</b></h1>", "result.html", "Go on", "Shop logo", "Small|Medium|Large", "gift wrap", "red" },
                Player.ExtractedValues);
        }

        [Fact]
        public void AnHrefPatternMatchesTheLinksHref()
        {
            Assert.Equal(1, Play($"URL GOTO={Page("form.html")}\nTAG POS=1 TYPE=A ATTR=HREF:*result* EXTRACT=TXT"));
            Assert.Equal(new[] { "Next page" }, Player.ExtractedValues);
        }

        [Fact]
        public void RelativePositionCountsFromAfterTheAnchorsChildren()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("products.html")}
TAG POS=1 TYPE=TR ATTR=TXT:*Anchor*
TAG POS=R1 TYPE=TD ATTR=* EXTRACT=TXT"));
            Assert.Equal(new[] { "B-200" }, Player.ExtractedValues);
        }

        [Fact]
        public void XPathSelectorAndFramesFindTheirElements()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("frames.html")}
FRAME F=2
TAG XPATH=//h1[@id='head'] EXTRACT=TXT
FRAME NAME=menu
TAG SELECTOR=#done EXTRACT=TXT
FRAME F=0
TAG POS=1 TYPE=P ATTR=TXT:Top* EXTRACT=TXT"));

            Assert.Equal(new[] { "Order now", "Order received", "Top page" }, Player.ExtractedValues);
        }

        [Fact]
        public void CsvRowsFeedTheLoopsAndSaveAsAppendsEachLoopsExtract()
        {
            var macro = new Macro(Path.Combine(Here, "loop.iim"));
            macro.Reload();
            Player.Variables["pages"] = Path.Combine(Here, "pages");
            Player.Variables["out"] = output;

            Assert.Equal(1, Play(macro, 3));
            Assert.Equal(4, Player.LoopCounter);

            Assert.Equal(new[] { "\"Anchor\",\"12.50\"", "\"Buoy\",\"7.25\"", "\"Compass\",\"31.00\"" },
                File.ReadAllLines(Path.Combine(output, "rows.csv")).Select(l => l.TrimStart('\uFEFF')));
        }

        [Fact]
        public void SearchFindsTextAndExtractsWhatTheExpressionCaptures()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("form.html")}
SEARCH Total:* SOURCE=TXT
SEARCH Total:<SP>([0-9.]+)<SP>(\w+) SOURCE=HTML EXTRACT={{{{!EXTRACT_REGEX_2}}}}<SP>{{{{!EXTRACT_REGEX_1}}}}"));
            Assert.Equal(new[] { "EUR 42.00" }, Player.ExtractedValues);

            Assert.Equal(-1320, Play($"URL GOTO={Page("form.html")}\nSEARCH Subtotal:* SOURCE=TXT"));
        }

        [Fact]
        public void SearchWithCaseIgnorecaseFindsTextInAnotherCase()
        {
            Assert.Equal(1, Play($"URL GOTO={Page("form.html")}\nSEARCH total:* SOURCE=TXT CASE=IGNORECASE"));
        }

        [Fact]
        public void VariablesPromptAndEvalFillTheSlots()
        {
            Player.Variables["who"] = "Ann";
            PromptRequestedEventHandler answer = (s, e) => e.Value = e.Text == "Your name?" ? "Bo" : null;
            Player.PromptRequested += answer;
            Assert.Equal(1, Play($@"URL GOTO={Page("form.html")}
PROMPT Your<SP>name? $VAR1 nobody
SET !VAR2 {{{{who}}}}<SP>and<SP>{{{{!VAR1}}}}
SET total EVAL(""6*7"")
ADD !VAR3 {{{{total}}}}
ADD !VAR3 8
SET !EXTRACT {{{{total}}}}
ADD !EXTRACT {{{{!VAR1}}}}
ADD !EXTRACT {{{{!VAR2}}}}
ADD !EXTRACT {{{{!VAR3}}}}
SET !EXTRACT_TEST_POPUP YES"));
            Player.PromptRequested -= answer;

            Assert.Equal(new[] { "42", "Bo", "Ann and Bo", "50" }, Player.ExtractedValues);
            Assert.True(Player.ExtractTestPopup);
        }

        [Fact]
        public void BuiltInVariablesExpandWithTheirExclamationMark()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("result.html")}
TAG POS=1 TYPE=P ATTR=ID:done EXTRACT=TXT
SET !EXTRACT {{{{!EXTRACT}}}}<SP>at<SP>{{{{!URLCURRENT}}}}"));
            Assert.Equal(new[] { "Order received at " + Page("result.html") }, Player.ExtractedValues);
        }

        [Fact]
        public void FilesAreSavedCopiedDeletedAndTimed()
        {
            string txt = Path.Combine(output, "page.txt"), gone = Path.Combine(output, "gone.htm"), times = Path.Combine(output, "times.csv");
            Assert.Equal(1, Play($@"SET !FOLDER_DOWNLOAD {output}
SET !FOLDER_STOPWATCH """"
SET !FILE_STOPWATCH {times}
STOPWATCH ID=all
URL GOTO={Page("result.html")}
SAVEAS TYPE=TXT FOLDER={output} FILE=page.txt
SAVEAS TYPE=HTM FOLDER={output} FILE=gone.htm
SAVEAS TYPE=TXT FILE=download.txt
SAVEITEM
FILEDELETE FILE={gone}
STOPWATCH ID=all"));

            Assert.Contains("Order received", File.ReadAllText(txt));
            Assert.Equal(File.ReadAllText(txt), File.ReadAllText(Path.Combine(output, "download.txt")));
            Assert.False(File.Exists(gone));
            Assert.Equal(File.ReadAllText(Path.Combine(Here, "pages", "result.html")), File.ReadAllText(Path.Combine(output, "result.html")));
            var lines = File.ReadAllLines(times);
            Assert.Equal(2, lines.Length);
            Assert.Matches("^\"[^\"]+\",\"all\",[0-9.]+$", lines[1]);
        }

        [Fact]
        public void FileInputTakesARelativeNameFromTheDownloadFolder()
        {
            string page = Path.Combine(output, "upload.html");
            File.WriteAllText(page, "<html><body><input type=\"file\" id=\"f\"></body></html>");
            File.WriteAllText(Path.Combine(output, "up.txt"), "x");

            Assert.Equal(1, Play($@"SET !TIMEOUT_PAGE 1
SET !FOLDER_DOWNLOAD {output}
URL GOTO={new Uri(page).AbsoluteUri}
TAG POS=1 TYPE=INPUT:FILE ATTR=ID:f CONTENT=up.txt"));
        }

        [Fact]
        public void FilterAndDialogCommandsStoreTheirAnswers()
        {
            Assert.Equal(1, Play($@"URL GOTO={Page("result.html")}
FILTER TYPE=IMAGES STATUS=ON
ONSECURITYDIALOG BUTTON=NO CONTINUE=YES
ONPRINT P=1 BUTTON=PRINT
ONWEBPAGEDIALOG KEYS={{ENTER}}
ONLOGIN USER=ann PASSWORD=secret
ONINSECURECONNECTION ACTION=NO CONTINUE=YES
ONCERTIFICATEDIALOG C=2 BUTTON=CANCEL"));

            Assert.False(Player.ShowPictures);
            var settings = MacroManager.Instance.DialogHook.DialogSettings;
            Assert.True(settings.SecurityDialogParams.EnablePlayback);
            Assert.Equal(DialogResult.No, settings.SecurityDialogParams.DialogResult);
            Assert.True(settings.PrintDialogParams.EnablePlayback);
            Assert.True(settings.WebPageDialogParams.EnablePlayback);
            Assert.Equal("ann", settings.LoginDialogParams.UserName);
            Assert.True(settings.InsecureConnectionParams.EnablePlayback);
            Assert.True(settings.InsecureConnectionParams.Continue);
            Assert.Equal(1, settings.CertificateDialogParams.SelectedCertificate);
            Assert.Equal(DialogResult.Cancel, settings.CertificateDialogParams.DialogResult);
            // C=* picks the first certificate.
            Assert.Equal(1, Play("ONCERTIFICATEDIALOG C=* BUTTON=OK"));
            Assert.Equal(0, settings.CertificateDialogParams.SelectedCertificate);

            // CONTINUE may be left out, and is read in any case.
            Assert.Equal(1, Play("ONSECURITYDIALOG BUTTON=NO\nONSECURITYDIALOG BUTTON=YES CONTINUE=no"));
        }

        [Fact]
        public void ErrorsStopThePlayWithTheirCodesUnlessIgnored()
        {
            // A line whose arguments the command does not take.
            Assert.Equal(-1100, Play($"URL GOTO={Page("form.html")}\nTAG POS=1 TYPE=A ATTR=ID:next COLOR=red"));
            Assert.Contains("line 2", Player.ErrorText);

            // A missing element is looked for until !TIMEOUT_STEP runs out.
            var started = DateTime.UtcNow;
            Assert.Equal(-1300, Play($"URL GOTO={Page("form.html")}\nSET !TIMEOUT_STEP 1\nTAG POS=1 TYPE=DIV ATTR=ID:missing\nSET !EXTRACT not<SP>reached"));
            Assert.True(DateTime.UtcNow - started >= TimeSpan.FromSeconds(1));
            Assert.Empty(Player.ExtractedValues);

            // With !ERRORIGNORE YES the play goes on.
            Assert.Equal(1, Play($"URL GOTO={Page("form.html")}\nSET !TIMEOUT_STEP 0\nSET !ERRORIGNORE YES\nTAG POS=1 TYPE=DIV ATTR=ID:missing\nSET !EXTRACT went<SP>on"));
            Assert.Equal(new[] { "went on" }, Player.ExtractedValues);
        }

        [Fact]
        public void RecorderWritesANavigationAndAClickAsUrlAndTagLines()
        {
            var manager = MacroManager.Instance;
            var browser = Browser ?? (manager.WebBrowser = new WebBrowserClass());
            TabGetNumberEventHandler firstTab = (s, e) => e.TabNumber = 0;
            manager.Player.TabGetNumber += firstTab;
            var macro = Macro.FromString(string.Empty);
            using (var server = new PageServer(Path.Combine(Here, "pages")))
            {
                // The page the recording starts on is the one the recorder writes as URL GOTO.
                browser.Navigate(server.Url + "form.html");
                manager.Mode = PlayRecordMode.Recording;
                try
                {
                    manager.Recorder.Start(macro, IntPtr.Zero);
                    var elements = ((IHTMLDocument2)browser.Document).all.OfType<IHTMLElement>().ToList();
                    // Text typed into an input is recorded when its change event fires.
                    var customer = elements.First(e => Convert.ToString(e.getAttribute("id", 0)) == "customer");
                    ((IHTMLInputElement)customer).value = "Ann";
                    valdaNia.Core.Helpers.HtmlElementHelper.FireEvent(customer, "change", false);
                    elements.First(e => Convert.ToString(e.getAttribute("id", 0)) == "next").click();
                    manager.Recorder.Stop();
                }
                finally
                {
                    manager.Mode = PlayRecordMode.None;
                    manager.Player.TabGetNumber -= firstTab;
                }
                Assert.Equal(server.Url + "result.html", browser.LocationURL);
                Assert.Contains(macro.Commands.OfType<UrlCommand>(), c => c.Url == server.Url + "form.html");
            }
            var tags = macro.Commands.OfType<TagCommand>().Select(c => c.ToString()).ToList();
            Assert.Equal(2, tags.Count);
            Assert.Contains("CONTENT=Ann", tags[0]);
            var click = tags[1];
            Assert.Contains("TYPE=A", click);
            Assert.Contains("ID:next", click);
        }

        /// <summary>Serves the files of a folder on 127.0.0.1 (the recorder writes http pages only).</summary>
        private sealed class PageServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            internal PageServer(string folder)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context;
                        try { context = listener.GetContext(); } catch (Exception) { return; }
                        var file = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
                        var body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
                        context.Response.StatusCode = File.Exists(file) ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();
            }

            internal string Url { get; }

            public void Dispose() => listener.Close();
        }
    }
}

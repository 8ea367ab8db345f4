using System;
using System.IO;
using System.Linq;
using mshtml;
using SHDocVw;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;
using Xunit;

namespace valdaNia.Tests.Engine
{
    /// <summary>
    /// The engine's jobs that need no page: the command table, parsing macro text into commands,
    /// and the player's rules for loops, variables and errors. The player runs as a host drives it
    /// (manager with a browser, mode Playing), so all tests share the one manager.
    /// </summary>
    [Collection("MacroManager")]
    public class EngineTests
    {
        private static MacroPlayer Player
        {
            get
            {
                var manager = MacroManager.Instance;
                if (manager.WebBrowser == null)
                    manager.WebBrowser = new WebBrowserClass();
                return manager.Player;
            }
        }

        /// <summary>Plays the macro text as a host does; the variables are read just before the
        /// player clears them.</summary>
        private static int Play(string macroText, out string[] vars)
        {
            var player = Player;
            string[] seen = null;
            BeforeClearingVariablesEventHandler look = (s, e) => seen = (string[])player.Variables.Vars.Clone();
            player.BeforeClearingVariables += look;
            player.RepeatCount = 1;
            MacroManager.Instance.Mode = PlayRecordMode.Playing;
            try
            {
                return player.Play(Macro.FromString(macroText));
            }
            finally
            {
                MacroManager.Instance.Mode = PlayRecordMode.None;
                player.BeforeClearingVariables -= look;
                player.RepeatCount = 0;
                vars = seen;
            }
        }

        [Fact]
        public void CommandTableHoldsEveryRegisteredCommandUnderItsOwnName()
        {
            var table = new MacroCommandTypes();

            Assert.Equal(43, table.Count);
            foreach (var entry in table)
                Assert.Equal(entry.Key, ((Command)Activator.CreateInstance(entry.Value)).Name);
            Assert.Equal(typeof(EventCommand), table["EVENT"]);
            Assert.Equal(typeof(EventsCommand), table["EVENTS"]);
            Assert.Equal(typeof(ForwardCommand), table["FORWARD"]);
        }

        [Fact]
        public void MacroTextIsParsedIntoItsCommands()
        {
            var macro = Macro.FromString("VERSION BUILD=10.4.28.1024\n# opens the start page\nURL GOTO=http://localhost/start.html\nTAB T=2\nSET !VAR1 5\nWAIT SECONDS=0.5\nDS CMD=CY X=10 Y=20 CONTENT=abc\nTRAY yes");

            Assert.Equal(new[] { typeof(VersionCommand), typeof(CommentCommand), typeof(UrlCommand), typeof(TabCommand), typeof(SetCommand), typeof(WaitCommand), typeof(DSCommand), typeof(TrayCommand) },
                macro.Commands.Select(c => c.GetType()));
            Assert.Equal("http://localhost/start.html", ((UrlCommand)macro.Commands[2]).Url);
            Assert.Equal(2, ((TabCommand)macro.Commands[3]).TabNumber);
            Assert.Equal(0.5, ((WaitCommand)macro.Commands[5]).WaitSeconds);
            var ds = (DSCommand)macro.Commands[6];
            Assert.Equal(new object[] { 10, 20, "abc" }, new object[] { ds.X, ds.Y, ds.Content });
            Assert.True(((TrayCommand)macro.Commands[7]).Show);
        }

        [Fact]
        public void LineThatNoCommandMatchesIsTheLoadErrorThePlayerReports()
        {
            var ex = Assert.Throws<MacroLoadException>(() => Macro.FromString("URL GOTO=http://localhost/\nFOO BAR=1"));
            Assert.Equal(string.Format(valdaNia.Core.Properties.Resources.CommandInvalidLineNum, "FOO", 2), ex.Message);

            var player = Player;
            MacroManager.Instance.Mode = PlayRecordMode.Playing;
            try
            {
                Assert.Equal(-1100, player.HandleMacroExceptions(() => Macro.FromString("FOO BAR=1")));
            }
            finally
            {
                MacroManager.Instance.Mode = PlayRecordMode.None;
            }
            Assert.Equal(-1100, player.ErrorCode);
        }

        [Fact]
        public void BadParameterStopsThePlayWithItsErrorCode()
        {
            Assert.Equal(-1200, Play("SET !VAR1 1\nSET !TIMEOUT_STEP abc\nSET !VAR1 2", out var vars));

            Assert.Equal("1", vars[1]);
            Assert.Equal(-1200, Player.ErrorCode);
        }

        [Fact]
        public void EventAndEventsFireTheirMouseEventsAtTheElementTheyLocate()
        {
            string page = Path.Combine(Path.GetTempPath(), "valdaNia-event-" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(page, "<html><body><button id=\"go\">Go</button></body></html>");
            try
            {
                var player = Player;
                MacroManager.Instance.WebBrowser.Navigate(new Uri(page).AbsoluteUri);
                var button = (IHTMLElement2)((IHTMLDocument2)MacroManager.Instance.WebBrowser.Document).parentWindow.GetElementBySelector("#go");
                int clicks = 0, moves = 0, downs = 0;
                using (HtmlEventProxy.Create(HtmlEvent.onclick, button, (s, e) => clicks++))
                using (HtmlEventProxy.Create(HtmlEvent.onmousemove, button, (s, e) => moves++))
                using (HtmlEventProxy.Create(HtmlEvent.onmousedown, button, (s, e) => downs++))
                    Assert.Equal(1, Play("EVENT TYPE=CLICK SELECTOR=\"#go\" BUTTON=0\nEVENTS TYPE=MOUSEMOVE XPATH=//button POINTS=\"(1,2),(3,4)\"\nEVENT TYPE=MOUSEDOWN SELECTOR=\"#go\" BUTTON=0", out _));

                Assert.Equal(1, clicks);
                Assert.Equal(2, moves);
                // The click's mousedown and the MOUSEDOWN event's own.
                Assert.Equal(2, downs);
            }
            finally
            {
                File.Delete(page);
            }
        }
    }
}

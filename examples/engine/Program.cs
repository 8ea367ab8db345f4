using System;
using System.IO;
using System.Text.RegularExpressions;
using SHDocVw;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;

namespace EngineExample {
    /// <summary>
    /// Does the part of a program that hosts the engine: creates the (stand-in) browser, hands it to
    /// MacroManager.Instance, answers the events the player raises for its host, plays a macro file
    /// and prints the return code, the error text and the extracted values.
    /// Usage: mono EngineExample.exe MACRO.iim [-loop N] [-var NAME=VALUE]...
    /// </summary>
    internal static class Program {
        [STAThread]
        private static int Main(string[] args) {
            string macroFile = null;
            int loop = 0;
            MacroManager manager = MacroManager.Instance;
            MacroPlayer player = manager.Player;
            player.SilentMode = true;
            for (int i = 0; i < args.Length; i++) {
                if (args[i] == "-loop" && i + 1 < args.Length) {
                    loop = int.Parse(args[++i]);
                } else if (args[i] == "-var" && i + 1 < args.Length) {
                    string[] pair = args[++i].Split(new[] { '=' }, 2);
                    SetVariable(player, pair[0], pair.Length > 1 ? pair[1] : string.Empty);
                } else {
                    macroFile = args[i];
                }
            }
            if (macroFile == null) {
                Console.WriteLine("Usage: mono EngineExample.exe MACRO.iim [-loop N] [-var NAME=VALUE]...");
                return 2;
            }

            WebBrowserClass browser = new WebBrowserClass();
            manager.WebBrowser = browser;
            manager.WebBrowserHwnd = (IntPtr)browser.HWND;

            manager.StatusChanged += (s, e) => Console.WriteLine("status: {0}", manager.StatusText);
            player.MacroExceptionOccurred += (s, e) => Console.WriteLine("error {0}: {1}", e.ErrorCode, e.ErrorMessage);
            player.PromptRequested += (s, e) => {
                Console.WriteLine(e.NeedsInput ? "prompt: {0} [{1}]" : "prompt: {0}", e.Text, e.DefaultResponse);
                string line = e.NeedsInput ? Console.ReadLine() : null;
                e.Value = string.IsNullOrEmpty(line) ? e.DefaultResponse : line;
            };
            player.DiplayMessageRequested += (s, e) => Console.WriteLine("message: {0}", e.Message);
            player.HostAppResize += (s, e) => Console.WriteLine("resize to {0}", e.Size);
            player.HostAppTopMost += (s, e) => Console.WriteLine("top most: {0}", e.TopMost);
            player.TabOpen += (s, e) => Console.WriteLine("tab open: this host has one tab only");
            player.TabSwitch += (s, e) => Console.WriteLine("tab switch to {0}: this host has one tab only", e.TabNumber);
            player.TabClose += (s, e) => Console.WriteLine("tab close: this host has one tab only");
            player.TabCloseOthers += (s, e) => Console.WriteLine("tab close others: this host has one tab only");
            player.TabGetNumber += (s, e) => e.TabNumber = 0;

            Macro macro = new Macro(Path.GetFullPath(macroFile));
            int result;
            try {
                macro.Reload();
                manager.Mode = PlayRecordMode.Playing;
                player.RepeatCount = loop;
                result = player.Play(macro, false);
            } catch (valdaNia.Core.Exceptions.MacroLoadException ex) {
                player.ErrorText = ex.Message;
                result = player.ErrorCode = -1100;
            } finally {
                manager.Mode = PlayRecordMode.None;
            }
            Console.WriteLine("return code: {0}", result);
            Console.WriteLine("error text: {0}", player.ErrorText);
            for (int i = 0; i < player.ExtractedValues.Count; i++) {
                Console.WriteLine("extracted[{0}]: {1}", i, player.ExtractedValues[i]);
            }
            return result == 1 ? 0 : 1;
        }

        /// <summary>!VARn goes to the numbered slot, any other name to the user variables, as the
        /// control's SetVariable does.</summary>
        private static void SetVariable(MacroPlayer player, string name, string value) {
            Match match = Regex.Match(name, "^!VAR(?<index>[0-9])$", RegexOptions.IgnoreCase);
            if (match.Success) {
                player.Variables.Vars[int.Parse(match.Groups["index"].Value)] = value;
            } else {
                player.Variables[name] = StringUtils.RestoreReservedCharacters(value, true);
            }
        }
    }
}

/*
 * Replays a DS macro line by turning its CMD, X, Y and CONTENT captures into one or more
 * DirectScreenApi.HKReplay_Command calls against the current web browser. The command name,
 * coordinates and content are parsed on first access and cached, with player variables expanded.
 * DoPlay runs the whole sequence on the IE tab thread of the target window. It expands some
 * command names into several low-level calls and splits long text into chunks. Click can scroll
 * the page so the target point is visible, and then converts document coordinates to viewport
 * coordinates before each call.
 */
using valdaNia.Core.Exceptions;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi;
using Declarations = valdaNia.Core.WinApi.Declarations;
using SHDocVw;
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class DSCommand : Command
    {
        public DSCommand()
        {
        }

        public DSCommand(string arguments)
            : base(arguments)
        {
        }

        /// <summary>
        /// All instances share this pattern, which the Regex getter builds on first use. Group 1 is
        /// CMD, 2 is X, 3 is Y, 4 is CONTENT and 6 is the DEBUG digit.
        /// </summary>
        private static Regex regex;

        public override string Name
        {
            get { return "DS"; }
        }

        protected override Regex Regex
        {
            get
            {
                if (regex == null)
                    regex = new Regex(@"^DS\sCMD=(.*?|""\w+?="".+?"")?(?:\sX=(.*?))?(?:\sY=(.*?))?(?:\s+CONTENT=((?s).+?))?\s*(DEBUG=([01]))?\s*$",
                        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                return regex;
            }
        }

        private static class Constants
        {
            /// <summary>
            /// Margin left between the viewport's top-left corner and the target point when Click
            /// has to scroll.
            /// </summary>
            public static Size directScreenAutoScrollBounds = new Size(100, 100);
            /// <summary>
            /// Text of this length or longer goes through DSPlayChunked instead of a single call.
            /// For example, 2999 characters are sent in one call, while 3000 are chunked.
            /// </summary>
            public static int directScreenNonCharSendMaxLength = 3000;
        }

        private string command;

        public string Command
        {
            get
            {
                // The value is expanded and trimmed once, then cached. DoPlay matches its case
                // labels against this exact string, so " CY " still selects CY, but "cy" falls to
                // the default branch.
                if (command == null)
                {
                    command = MacroManager.Instance.Player.Variables.ExpandVariables(Parameters[1].Value);
                    command = command.Trim();
                }
                return command;
            }
        }

        private int? x;

        public int X
        {
            get
            {
                // A missing or non-numeric value parses to 0. That 0 is cached, so later reads do
                // not expand variables again; Y follows the same rule.
                if (!x.HasValue)
                {
                    var val = MacroManager.Instance.Player.Variables.ExpandVariables(Parameters[2].Value);
                    int result;
                    int.TryParse(val, out result);
                    x = result;
                }
                return x ?? 0;
            }
        }

        private int? y;

        public int Y
        {
            get
            {
                if (!y.HasValue)
                {
                    var val = MacroManager.Instance.Player.Variables.ExpandVariables(Parameters[3].Value);
                    int result;
                    int.TryParse(val, out result);
                    y = result;
                }
                return y ?? 0;
            }
        }

        private string content;

        public string Content
        {
            get
            {
                if (content == null)
                {
                    string rawContent = Parameters[4].Value;

                    // Encrypted content is decrypted and returned as is, skipping
                    // reserved-character restoration, variable expansion and trimming. Plain
                    // content goes through all three, in that order.
                    if (MacroManager.Instance.Player.EncryptionPasswordMode != EncryptionPasswordMode.NONE &&
                        Encryption.IsEncrypted(rawContent))
                    {
                        try
                        {
                            content = Encryption.DecryptPassword(rawContent);
                            return content;
                        }
                        catch (Exception ex)
                        {
                            // Any decryption error surfaces as a playback error that carries the
                            // decrypt error code and the original message.
                            throw new MacroPlaybackException(this, ex.Message, (int)MacroErrorCode.VALDANIA_CLIPBOARD_DECRYPT_OR_REPLAY_FAILED);
                        }
                    }

                    content = StringUtils.RestoreReservedCharacters(rawContent);
                    content = MacroManager.Instance.Player.Variables.ExpandVariables(content);
                    content = content.Trim();
                }

                return content;
            }
        }

        protected override void DoPlay()
        {
            MacroManager.Instance.InvokeHelper.InvokeInIETabThread(MacroManager.Instance.Player.TargetWindow, () =>
            {
                // Content is read first, so a decryption failure is thrown before
                // InitializeDSPlayback runs or any click is sent.
                string content = this.Content;

                MacroManager.Instance.Player.InitializeDSPlayback();

                switch (this.Command)
                {
                    // CY presses, releases and clicks the left button at X,Y, then types the
                    // content at the same point if there is any.
                    case "CY":
                        this.Click("LDOWN", X, Y, 0, string.Empty);
                        this.Click("LUP", X, Y, 0, string.Empty);
                        this.Click("LCLICK", X, Y, 0, string.Empty);
                        if (!string.IsNullOrEmpty(content))
                        {
                            if (content.Length >= Constants.directScreenNonCharSendMaxLength)
                                this.DSPlayChunked("SENTEXT", content);
                            else
                                this.Click("SENTEXT", X, Y, 0, content);
                        }
                        break;
                    // LUP is replayed as a full down/up pair, not as a lone release.
                    case "LUP":
                        this.Click("LDOWN", X, Y, 0, string.Empty);
                        this.Click("LUP", X, Y, 0, string.Empty);
                        break;
                    // For D_, the content is read as a width number (non-numeric gives 0) and
                    // passed in place of a text buffer.
                    case "D_":
                        var width = 0;
                        int.TryParse(content, out width);
                        this.Click(this.Command, X, Y, width, string.Empty);
                        break;
                    // Any other command name is passed through unchanged, with the same chunking
                    // rule as the text in CY.
                    default:
                        if (!string.IsNullOrEmpty(content) && content.Length >= Constants.directScreenNonCharSendMaxLength)
                            this.DSPlayChunked(this.Command, content);
                        else
                            this.Click(this.Command, X, Y, 0, content);
                        break;
                }
            });

            // Pumps pending window messages after the invoked work so the replayed input is
            // processed before the command returns.
            WaitHelper.RunMessageLoop(Declarations.PeekMessageOption.PM_NOREMOVE);
        }

        /// <summary>
        /// Sends str as consecutive pieces from StringUtils.SplitByLength at the 3000 limit. Each
        /// piece uses the same command and coordinates, and messages are pumped between pieces. An
        /// empty command sends nothing.
        /// </summary>
        private void DSPlayChunked(string dsCommand, string str)
        {
            if (!string.IsNullOrEmpty(dsCommand))
            {
                var chunks = StringUtils.SplitByLength(str, Constants.directScreenNonCharSendMaxLength);
                foreach (var chunk in chunks)
                {
                    this.Click(dsCommand, X, Y, 0, chunk);
                    WaitHelper.RunMessageLoop(Declarations.PeekMessageOption.PM_NOREMOVE);
                }
            }
        }

        private void Click(string dsCommand, int x, int y, int width, string buffer)
        {
            var browser = MacroManager.Instance.WebBrowser;

            if (MacroManager.Instance.Player.DirectScreenAutoScroll)
            {
                var doc = IEUtils.GetDocument((IWebBrowser2)browser);
                var root = ((mshtml.IHTMLDocument3)doc).documentElement as mshtml.IHTMLElement2;
                // Viewport rectangle in document coordinates: its origin is the current scroll
                // offset and its size is the visible client area.
                var scrollerRect = new Rectangle(root.scrollLeft, root.scrollTop, root.clientWidth, root.clientHeight);
                if (!scrollerRect.Contains(x, y))
                {
                    // Scrolls so the point lands about 100 pixels right of and below the viewport
                    // corner, clamped at 0. For example, a point at 1500,900 outside a 1024x768
                    // view at 0,0 requests a scroll to 1400,800.
                    doc.parentWindow.scrollTo(Math.Max(0, x - Constants.directScreenAutoScrollBounds.Width),
                        Math.Max(0, y - Constants.directScreenAutoScrollBounds.Height));
                }

                // The scroll offsets are read again after any scroll, so x and y become
                // viewport-relative. In the example, if the page scrolled as asked, the call gets
                // 100,100. Without auto-scroll, x and y are passed unchanged.
                x = x - root.scrollLeft;
                y = y - root.scrollTop;
            }

            DirectScreenApi.HKReplay_Command(browser, dsCommand, x, y, width, buffer);
        }
    }
}

/*
 * Turns lines recorded in direct-screen mode into playable macro commands. ParseCommand splits
 * each line at '>', filters it by the recorder's DSRecordMode, and rebuilds mouse, key, timing and
 * other events as DSCommand or WaitCommand text. It returns null for lines that should be skipped.
 * When the player's DirectScreenAutoScroll is on, AutoScrollCoords shifts mouse coordinates by the
 * browser document's scroll offsets. The two EventArgs types carry a message with a show flag and
 * a clicked HTML element.
 */
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic.MacroCommands;
using valdaNia.Core.Properties;
using mshtml;
using SHDocVw;
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

namespace valdaNia.Core.Logic
{
    public static class DirectScreenParser
    {
        /// <summary>
        /// Splits a recorded event line of the form "NAME&gt;params"; except for KEY events, anything
        /// after a second '&gt;' is dropped, and a line without '&gt;' yields null so the caller skips it.
        /// </summary>
        public static Command ParseCommand(string commandStr)
        {
            var str = commandStr.Split(new char[] {'>'});
            if (str.Length < 2)
                return null;

            var player = MacroManager.Instance.Player;
            var recorder = MacroManager.Instance.Recorder;
            var command = str[0].Trim().ToUpperInvariant();
            var parameter = str[1].Trim();

            // In MouseClicks mode only clicks, KEY and TIMEOUT_STEP lines survive, and CLICK is
            // renamed MOUSE_CLICK. Every other button event, such as LBUTTONDOWN, returns null.
            if (recorder.DSRecordMode == DSRecordMode.MouseClicks)
            {
                if (command == "CLICK")
                    command = "MOUSE_CLICK";
                else if (command != "TIMEOUT_STEP" && command != "KEY")
                    return null;
            }

            switch (command)
            {
                case "LBUTTONDOWN":
                case "LBUTTONUP":
                case "MBUTTONDOWN":
                case "MBUTTONUP":
                case "RBUTTONDOWN":
                case "RBUTTONUP":
                case "MOUSE_DOWN_UP":
                case "DOUBLE_CLICK":
                case "RIGHT_CLICK":
                case "RIGHT_DOUBLE_CLICK":
                case "MOUSE_DOWN":
                case "MOUSE_UP":
                case "CLICK":
                case "MOUSE_CLICK":
                    // The parameter is not uppercased, so the optional button name matches only in
                    // lowercase, and it is not written to the output. Without a match both
                    // TryParse calls fail on empty text, so the point stays 0,0. For example,
                    // "CLICK>120,45" with auto-scroll on and the page scrolled 300 down gives
                    // "CLICK 120,345".
                    var mouseRegex = new Regex("([+-]?[0-9]+),([+-]?[0-9]+),?(left|middle|right)?");
                    var mouseMatch = mouseRegex.Match(parameter);
                    var mouseX = 0;
                    var mouseY = 0;
                    int.TryParse(mouseMatch.Groups[1].ToString(), out mouseX);
                    int.TryParse(mouseMatch.Groups[2].ToString(), out mouseY);
                    var mousePoint = new Point(mouseX, mouseY);

                    if(player.DirectScreenAutoScroll)
                        AutoScrollCoords(ref mousePoint);

                    return new DSCommand(string.Format(CultureInfo.InvariantCulture, "{0} {1},{2}", command, mousePoint.X, mousePoint.Y));

                case "MOUSE":
                    // The button comes first in the input and last in the output, so "left,10,20"
                    // becomes "MOUSE 10,20,left". Without a match the result is "MOUSE 0,0," with
                    // an empty button.
                    var buttonRegex = new Regex("(left|middle|right),([+-]?[0-9]+),([+-]?[0-9]+)");
                    var buttonMatch = buttonRegex.Match(parameter);
                    var button = buttonMatch.Groups[1].ToString();
                    var buttonX = 0;
                    var buttonY = 0;
                    int.TryParse(buttonMatch.Groups[2].ToString(), out buttonX);
                    int.TryParse(buttonMatch.Groups[3].ToString(), out buttonY);
                    var buttonPoint = new Point(buttonX, buttonY);

                    if (player.DirectScreenAutoScroll)
                        AutoScrollCoords(ref buttonPoint);

                    return new DSCommand(string.Format(CultureInfo.InvariantCulture, "MOUSE {0},{1},{2}", buttonPoint.X, buttonPoint.Y, button));

                case "KEY":
                    // Key text is taken from everything after the first '>' because key lines can
                    // themselves hold '>', as in a trailing "<CRLF>" tag. For "KEY> a b <CRLF>"
                    // the trailing space and tag are removed, leaving "a b". The remaining space
                    // then becomes the four characters \r\n, giving "KEY_CLICK a\r\nb".
                    var keyParam = Regex.Replace(commandStr.Substring(commandStr.IndexOf('>') + 1).Trim(), @"([\s]+)<([^>]+)>$", string.Empty); // remove last <CRLF>
                    keyParam = keyParam.Replace(" ", "\\r\\n");
                    return new DSCommand(string.Format(CultureInfo.InvariantCulture, "KEY_CLICK {0}", keyParam));

                // Timing lines are kept only when the recorder's DSAddTiming is set;
                // "TIMEOUT_STEP>2" becomes a wait of "2 SEC".
                case "TIMEOUT_STEP":
                    if (command == "TIMEOUT_STEP" && !MacroManager.Instance.Recorder.DSAddTiming)
                        return null;
                    return new WaitCommand(string.Format(CultureInfo.InvariantCulture, "{0} SEC", parameter));

                // Other events pass through with the name uppercased, so "x>5" gives "X 5".
                default:
                    return new DSCommand(string.Format(CultureInfo.InvariantCulture, "{0} {1}", command, parameter));
            }
        }

        /// <summary>
        /// Adds the scroll offsets of the browser document's root element to the point, so a point
        /// in the visible window becomes a point on the whole page. With the page scrolled 40 right
        /// and 300 down, 10,20 becomes 50,320.
        /// </summary>
        private static void AutoScrollCoords(ref Point controlPoint)
        {
            var html = (IHTMLElement2) ((IHTMLDocument3) IEUtils.GetDocument((IWebBrowser2) MacroManager.Instance.WebBrowser)).documentElement;
            controlPoint.X += html.scrollLeft;
            controlPoint.Y += html.scrollTop;
        }
    }

    public class DisplayMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
        public bool Show { get; set; }

        public DisplayMessageEventArgs(string message, bool show)
        {
            Message = message;
            Show = show;
        }
    }

    /// <summary>
    /// The clicked element is set once in the constructor and exposed read-only.
    /// </summary>
    public class HtmlElementClickedEventArgs : EventArgs
    {
        public IHTMLElement ClickedElement
        {
            get { return _clickedElement; }
        }

        private IHTMLElement _clickedElement;

        public HtmlElementClickedEventArgs(IHTMLElement element)
        {
            SetRecordedElement(element);
        }

        private void SetRecordedElement(IHTMLElement theRecordedElement)
        {
            _clickedElement = theRecordedElement;
        }
    }
}

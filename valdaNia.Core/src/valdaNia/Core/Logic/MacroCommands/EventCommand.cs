/*
 * Replays a single EVENT macro line and builds that line's text from recorded data. It reuses
 * EventsCommand for parameter parsing, element lookup and event dispatch. The constructors write
 * the command text and keep the recorded element, so replay can skip the lookup. Only the button
 * kind is handled here: it finds the element by selector or XPath and fires the event at the
 * element's frame-relative position. The point, char and key kinds go to the base DoPlay.
 */
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using mshtml;
using SHDocVw;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using static valdaNia.Core.Entities.Enums.EventCommandEnums;
using static valdaNia.Core.Helpers.HtmlElementHelper;

namespace valdaNia.Core.Logic.MacroCommands
{
    public class EventCommand : EventsCommand
    {
        /// <summary>
        /// Kept apart from the base class's cached pattern so EVENT and EVENTS each keep their own.
        /// It is built on first use.
        /// </summary>
        private static Regex regex;

        public EventCommand()
        {
        }

        /// <summary>
        /// For type "click", selector "#a" and point 10,20, this builds EVENT TYPE=CLICK
        /// SELECTOR="#a" POINT="(10,20)". A point at 0,0 counts as empty and is left out, as are an
        /// empty selector and empty modifiers.
        /// </summary>
        public EventCommand(string type, string selector, Point p, EventModifierKeys modifiers, IHTMLElement element)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("EVENT TYPE={0}", type.ToUpperInvariant());
            if (!string.IsNullOrEmpty(selector))
            {
                sb.AppendFormat(" SELECTOR=\"{0}\"", selector);
            }
            if (!p.IsEmpty)
            {
                sb.AppendFormat(" POINT=\"({0},{1})\"", p.X, p.Y);
            }
            if (!modifiers.IsNone())
            {
                sb.AppendFormat(" MODIFIERS={0}", modifiers.ToString());
            }
            this.SetCommandText(sb.ToString());
            this.SetHtmlElement(element);
        }

        /// <summary>
        /// Sets Points and Button directly so replay can use them without parsing. BUTTON is always
        /// written as the enum's integer value. The Button getter reparses Content for the button
        /// kind, so the value stored here is returned for the other kinds.
        /// </summary>
        public EventCommand(string type, string selector, Point p, MouseButton button, EventModifierKeys modifiers, IHTMLElement element)
        {
            if (p != Point.Empty)
            {
                Points = new List<Point> { p };
            }
            Button = button;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("EVENT TYPE={0}", type.ToUpperInvariant());
            if (!string.IsNullOrEmpty(selector))
            {
                sb.AppendFormat(" SELECTOR=\"{0}\"", selector);
            }
            sb.AppendFormat(" BUTTON={0}", (int)button);
            if (!modifiers.IsNone())
            {
                sb.AppendFormat(" MODIFIERS={0}", modifiers.ToString());
            }
            this.SetCommandText(sb.ToString());
            this.SetHtmlElement(element);
        }

        /// <summary>
        /// The content is written between single quotes exactly as given, for example CHAR='x'.
        /// </summary>
        public EventCommand(string type, string selector, string content, IHTMLElement element)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("EVENT TYPE={0}", type.ToUpperInvariant());
            if (!string.IsNullOrEmpty(selector))
            {
                sb.AppendFormat(" SELECTOR=\"{0}\"", selector);
            }
            sb.AppendFormat(" CHAR='{0}'", content);
            this.SetCommandText(sb.ToString());
            this.SetHtmlElement(element);
        }


        public override string Name
        {
            get { return "EVENT"; }
        }

        protected override Regex Regex
        {
            get
            {
                if (regex == null)
                    regex = new Regex(RegexConstants.EventCommand, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                return regex;
            }
        }

        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;

            var browser = MacroManager.Instance.Player.TargetWindow;
            IHTMLElement element = null;
            // Taken from Points for the base path. The button case replaces it with the element's
            // own position.
            Point p = Points != null ? Points.FirstOrDefault() : Point.Empty;
            switch (this.Kind)
            {
                case TypeArgument.Point:
                    base.DoPlay();
                    break;
                case TypeArgument.Button:
                    // Button events need a selector or XPath. Query is empty when the localizer is
                    // not a known one.
                    if (string.IsNullOrEmpty(Query))
                    {
                        throw new MacroPlaybackException(this, "Expecting SELECTOR for button click event", (int)MacroErrorCode.VALDANIA_COMMAND_INVALID_SYNTAX);
                    }
                    try
                    {
                        // Locate element by query string
                        switch (Localizer)
                        {
                            case Localizer.XPath:
                                element = browser.GetElementByXPath(this.Query);
                                break;
                            case Localizer.Selector:
                                element = browser.GetElementBySelector(this.Query);
                                break;
                            default:
                                element = null;
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the lookup is reported as element-not-located, in
                        // place of the original error.
                        throw new MacroPlaybackException(this, "Cannot find element whose button click event should be fired", (int)MacroErrorCode.VALDANIA_ELEMT_NOT_LOCATED_TAG_POS_OUT_OF_RANGE, true);
                    }
                    if (element == null)
                    {
                        throw new MacroPlaybackException(this, string.Format("Cannot locate element using \"{0}\"", Query), (int)MacroErrorCode.VALDANIA_ELEMENT_NOT_FOUND);
                    }
                    // The element's position relative to its frame is used as the event point, in
                    // place of any recorded point.
                    p = element.GetCoordinatesRelativeToFrame(true);
                    // Fires the event and waits for any page load it starts. It then keeps the
                    // element on this command and records it as the player's last element.
                    this.DispatchPointEvent(p, element, (int)Button, browser);
                    this.WaitUntilPageLoaded();
                    this.SetHtmlElement(element);
                    player.LastElement = element;
                    try
                    {
                        // A failure to read coordinates is not fatal; it leaves Point.Empty.
                        player.LastElementCoordinates = element.GetElementCoordinates(true);
                    }
                    catch (Exception)
                    {
                        player.LastElementCoordinates = Point.Empty;
                    }
                    if (MacroManager.Instance.Player.MarkObject)
                    {
                        element.HighlightElement("red");
                    }

                    // Scrolls the element into view, aligned to the bottom of the window.
                    element.scrollIntoView(false);

                    break;
                case TypeArgument.Char:
                    base.DoPlay();
                    break;
                case TypeArgument.Key:
                    base.DoPlay();
                    break;
            }
        }
    }
}

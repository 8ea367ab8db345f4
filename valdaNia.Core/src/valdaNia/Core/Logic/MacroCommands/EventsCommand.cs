/*
 * Replays an EVENTS macro line by firing synthetic mouse events or typed characters at a page
 * element, and serves as the base for EVENT. Each parameter (type, localizer, query, kind,
 * content, modifiers) is read from the parsed command on first access, with player variables
 * expanded. DoPlay takes the target element from a preset HtmlElement or looks it up from the
 * query, dispatches by Kind and waits for the page to load. It then records the element, its
 * coordinates and an optional highlight on the player. The constructors produce the text form of a
 * recorded step.
 */
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.WinApi;
using Declarations = valdaNia.Core.WinApi.Declarations;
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
    public class EventsCommand : Command
    {
        public EventsCommand()
        {
        }

        /// <summary>
        /// Builds text such as EVENTS TYPE=KEYPRESS SELECTOR="#q" CHARS="abc". The chars are
        /// written without escaping.
        /// </summary>
        public EventsCommand(string type, string selector, string chars, IHTMLElement element)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("EVENTS TYPE={0}", type.ToUpperInvariant());
            if (!string.IsNullOrEmpty(selector))
            {
                sb.AppendFormat(" SELECTOR=\"{0}\"", selector);
            }
            sb.AppendFormat(" CHARS=\"{0}\"", chars);
            this.SetCommandText(sb.ToString());
            this.SetHtmlElement(element);
        }

        /// <summary>
        /// points must hold at least one item, because Last throws on an empty list. The two points
        /// (1,2) and (3,4) give POINTS="(1,2),(3,4)".
        /// </summary>
        public EventsCommand(string type, string selector, List<Point> points, EventModifierKeys modifiers, IHTMLElement element)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("EVENTS TYPE={0}", type.ToUpperInvariant());
            if (!string.IsNullOrEmpty(selector))
            {
                sb.AppendFormat(" SELECTOR=\"{0}\"", selector);
            }
            sb.AppendFormat(" POINTS=\"");
            Point lastItem = points.Last();
            foreach (Point item in points)
            {
                sb.AppendFormat("({0},{1})", item.X, item.Y);
                if (!item.Equals(lastItem))
                    sb.Append(',');
            }
            sb.Append('"');
            if (!modifiers.IsNone())
            {
                sb.AppendFormat(" MODIFIERS={0}", modifiers.ToString());
            }
            this.SetCommandText(sb.ToString());
            this.SetHtmlElement(element);
        }

        private static Regex regex = null;
        /// <summary>
        /// Matches only (x,y) pairs of non-negative integers with no spaces, so "(10, 20)" and
        /// negative values are not picked up.
        /// </summary>
        private static Regex pointsRegex = new Regex(@"\(([0-9]+),([0-9]+)\)");

        public override string Name
        {
            get { return "EVENTS"; }
        }

        protected override Regex Regex
        {
            get
            {
                if (regex == null)
                    regex = new Regex(RegexConstants.EventsCommand, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                return regex;
            }
        }

        private EventType? type;

        public EventType Type
        {
            get
            {
                if (!type.HasValue)
                {
                    // A missing type throws BadParameterException, and a name that is not an
                    // EventType makes Enum.Parse throw. Matching ignores case, and the result is
                    // cached.
                    var typeValue = Parameters["type"].Value;
                    if (string.IsNullOrEmpty(typeValue))
                    {
                        throw new BadParameterException("EVENT should have event type");
                    }
                    typeValue = MacroManager.Instance.Player.Variables.ExpandVariables(typeValue);
                    typeValue = StringUtils.RestoreReservedCharacters(typeValue);
                    type = (EventType)Enum.Parse(typeof(EventType), typeValue, true);
                }
                return type.Value;
            }
        }

        private Localizer? localizer;

        public Localizer Localizer
        {
            get
            {
                if (!localizer.HasValue)
                {
                    Localizer local = Localizer.None;
                    // Parameters["localizer"] is parsed as a localizer name; an unrecognised value
                    // leaves None, which makes Query empty.
                    Enum.TryParse(Parameters["localizer"].Value, true, out local);
                    localizer = local;
                }
                return localizer.Value;
            }
        }

        private string query;

        /// <summary>
        /// Both localizers expand variables first. Selector queries are then dequoted and have
        /// doubled backslashes reduced, while XPath queries get reserved characters restored
        /// instead. The result is cached.
        /// </summary>
        public string Query
        {
            get
            {
                if (query == null)
                {
                    switch (this.Localizer)
                    {
                        case Localizer.Selector:
                            query = Parameters["query"].Value ?? string.Empty;
                            query = MacroManager.Instance.Player.Variables.ExpandVariables(query);
                            query = StringUtils.DequoteString(query);
                            query = StringUtils.RemoveDoubleBackslashesInSelector(query);
                            break;
                        case Localizer.XPath:
                            query = Parameters["query"].Value ?? string.Empty;
                            query = MacroManager.Instance.Player.Variables.ExpandVariables(query);
                            query = StringUtils.RestoreReservedCharacters(query);
                            break;
                        case Localizer.None:
                        default:
                            query = string.Empty;
                            break;
                    }
                }
                return query;
            }
        }

        private TypeArgument? kind;

        public TypeArgument Kind
        {
            get
            {
                if (!kind.HasValue)
                {
                    // Follows the same rules as Type, using the kind parameter and TypeArgument.
                    // The result decides which branch DoPlay takes.
                    var kindValue = Parameters["kind"].Value;
                    if (string.IsNullOrEmpty(kindValue))
                    {
                        throw new BadParameterException("EVENT should have event type");
                    }
                    kindValue = MacroManager.Instance.Player.Variables.ExpandVariables(kindValue);
                    kindValue = StringUtils.RestoreReservedCharacters(kindValue);
                    this.kind = (TypeArgument)Enum.Parse(typeof(TypeArgument), kindValue, true);
                }
                return this.kind.Value;
            }
        }

        private string content;

        public string Content
        {
            get
            {
                if (content == null)
                {
                    // Variables are expanded before reserved characters are restored, and the
                    // result is cached.
                    this.content = Parameters["content"].Value ?? string.Empty;
                    this.content = MacroManager.Instance.Player.Variables.ExpandVariables(content);
                    this.content = StringUtils.RestoreReservedCharacters(content);
                }

                return content;
            }
        }

        private string modifiers;

        public EventModifierKeys Modifiers
        {
            get
            {
                if (modifiers == null)
                {
                    // Only the lower-cased string is cached; a new EventModifierKeys is built on
                    // every read.
                    modifiers = Parameters["modifiers"].Value ?? string.Empty;
                    modifiers = MacroManager.Instance.Player.Variables.ExpandVariables(modifiers);
                    modifiers = StringUtils.RestoreReservedCharacters(modifiers);
                    modifiers = modifiers.ToLowerInvariant();
                }
                // Tokens are split on '|' and compared exactly, so "Shift|Ctrl" sets shift and
                // ctrl, while "shift | ctrl" sets neither.
                var modifierKeys = new List<string>(modifiers.Split('|'));
                return new EventModifierKeys(modifierKeys.Contains("shift"), modifierKeys.Contains("ctrl"), modifierKeys.Contains("alt"), modifierKeys.Contains("meta"));
            }
        }
        private IHTMLElement htmlElement;

        /// <summary>
        /// Set by the constructors for recorded steps and after each replay. When it is set, DoPlay
        /// uses it and skips the query lookup.
        /// </summary>
        public IHTMLElement HtmlElement => this.htmlElement;

        internal void SetHtmlElement(IHTMLElement value)
        {
            this.htmlElement = value;
        }

        private List<Point> points;

        public List<Point> Points
        {
            get
            {
                if (points == null)
                {
                    // For the point kind, the points come from Content. Every other kind gets a
                    // single Point.Empty. Assigning through the setter bypasses both.
                    if (Kind == TypeArgument.Point)
                    {
                        points = ParsePoints(this.Content);
                    }
                    else
                    {
                        points = new List<Point>();
                        points.Add(Point.Empty);
                    }
                }
                return points;
            }
            set
            {
                points = value;
            }
        }

        private int button;

        public MouseButton Button
        {
            get
            {
                // For the button kind, Content is parsed again on every read and overwrites any
                // value from the setter; non-numeric content gives 0. Other kinds return the
                // stored value, which is 0 unless set.
                if (Kind == TypeArgument.Button)
                {
                    int.TryParse(this.Content, out button);
                }
                return (MouseButton)this.button;
            }
            set
            {
                button = (int)value;
            }
        }

        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;

            var browser = MacroManager.Instance.Player.TargetWindow;
            IHTMLElement element = HtmlElement;
            if (element == null)
            {
                // The lookup runs only with a non-empty query and a known localizer. Otherwise
                // element stays null, and point events pick the element under each point.
                if (!string.IsNullOrEmpty(Query) && Localizer != Localizer.None)
                {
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
                    catch
                    {
                        // Any exception during the lookup becomes an element-not-located error. A
                        // lookup that returns null becomes element-not-found below.
                        throw new MacroPlaybackException(this, "Cannot find element whose button click event should be fired", (int)MacroErrorCode.VALDANIA_ELEMT_NOT_LOCATED_TAG_POS_OUT_OF_RANGE, true);
                    }

                    if (element == null)
                    {
                        throw new MacroPlaybackException(this, string.Format("Cannot locate element using \"{0}\"", Query), (int)MacroErrorCode.VALDANIA_ELEMENT_NOT_FOUND);
                    }
                }
            }

            // Launch the one of three events fire
            switch (Kind)
            {
                case TypeArgument.Point:
                    // Every point is dispatched in order, and then one wait for page load covers
                    // them all.
                    foreach (Point item in this.Points)
                    {
                        this.DispatchPointEvent(item, element, (int)Button, browser);
                    }
                    this.WaitUntilPageLoaded();
                    break;
                case TypeArgument.Char:
                    var webBrowser = MacroManager.Instance.WebBrowser;
                    var content = this.Content;
                    // For password inputs, the content is decrypted when an encryption mode is
                    // set. Other fields receive Content as it is.
                    if (element != null && element is IHTMLInputElement && (element as IHTMLInputElement).type.ToLowerInvariant() == "password" && (player.EncryptionPasswordMode != EncryptionPasswordMode.NONE))
                    {
                        try
                        {
                            content = Encryption.DecryptPassword(content);
                        }
                        catch (Exception ex)
                        {
                            throw new MacroPlaybackException(this, ex.Message, (int)MacroErrorCode.VALDANIA_CLIPBOARD_DECRYPT_OR_REPLAY_FAILED);
                        }
                    }
                    // Keyboard input is sent on the IE tab thread of the target window.
                    MacroManager.Instance.InvokeHelper.InvokeInIETabThread(browser, () => this.DispatchKeyboardEvent(element, content, webBrowser));
                    this.WaitUntilPageLoaded();
                    break;
                // The key kind cannot be replayed. The button kind has no branch here, so only the
                // element bookkeeping below runs for it; EventCommand handles buttons itself.
                case TypeArgument.Key:
                    throw new MacroPlaybackException(this, "Replay is not supported for EVENT TYPE=TEXT SELECTOR=\"key code\"", (int)MacroErrorCode.VALDANIA_COMMAND_UNRECOGNIZED);
            }
            // The bookkeeping runs only when an element was found or preset.
            if (element != null)
            {
                this.SetHtmlElement(element);
                player.LastElement = element;
                try
                {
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

                element.scrollIntoView(false);
            }
        }

        public List<Point> ParsePoints(string content)
        {
            // Quotes around the list are stripped first. Text with no matching pairs yields an
            // empty list.
            content = StringUtils.DequoteString(content);
            MatchCollection matches = pointsRegex.Matches(content);
            List<Point> res = new List<Point>();
            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    int x = int.Parse(match.Groups[1].Value);
                    int y = int.Parse(match.Groups[2].Value);
                    res.Add(new Point(x, y));
                }
            }
            return res;
        }

        /// <summary>
        /// Fires the mouse events for one point. With no element, the element at that point in the
        /// window's document is used.
        /// </summary>
        protected void DispatchPointEvent(Point p, IHTMLElement element, int button,  IHTMLWindow2 window)
        {
            if (element == null)
            {
                element = IEUtils.GetDocument(window).elementFromPoint(p.X, p.Y);
            }

            // A click fires mousedown, pumps messages, then fires mouseout and mouseup, and
            // finally fires click itself through the general branch below.
            if (Type == EventType.Click)
            {
                element.FireMouseEvent(""+EventType.MouseDown, p, Modifiers, (ushort)button);
                // Lets the page handle mousedown before the rest of the sequence is fired.
                WaitHelper.RunMessageLoop(Declarations.PeekMessageOption.PM_NOREMOVE);

                element.FireMouseEvent(""+EventType.MouseOut, p, Modifiers, (ushort)button);
                element.FireMouseEvent(""+EventType.MouseUp, p, Modifiers, (ushort)button);
            }

            // mousedown is fired once here and excluded from the general branch, so it is not sent
            // twice.
            if (Type == EventType.MouseDown)
            {
                element.FireMouseEvent(""+EventType.MouseDown, p, Modifiers, (ushort)button);
                WaitHelper.RunMessageLoop(Declarations.PeekMessageOption.PM_NOREMOVE);
            }

            if (Type != EventType.MouseDown)
            {
                element.FireMouseEvent(Type.ToString(), p, Modifiers, (ushort)button);
            }

            // For an option inside a select, the option is also marked selected and a change event
            // is fired, so the select reflects the choice.
            if (element is IHTMLOptionElement && element.parentElement is IHTMLSelectElement)
            {
                var option = (element as IHTMLOptionElement);
                if (option != null)
                {
                    option.selected = true;
                }
                HtmlElementHelper.FireEvent(element, "change", false);
            }
            WaitHelper.RunMessageLoop(Declarations.PeekMessageOption.PM_NOREMOVE);
        }

        /// <summary>
        /// Focuses the element when there is one, then sends each UTF-16 character of content as
        /// its own SENTEXT call at 0,0, pumping messages between calls. For example, "ab" becomes
        /// two calls, "a" then "b".
        /// </summary>
        protected void DispatchKeyboardEvent(IHTMLElement element, string content, SHDocVw.WebBrowserClass webBrowser)
        {
            ((IHTMLElement2)element)?.focus();
            MacroManager.Instance.Player.InitializeDSPlayback();

            string str = content;
            int i = 0;
            while (i < str.Length)
            {
                char pc = str[i];
                DirectScreenApi.HKReplay_Command(webBrowser, "SENTEXT", 0, 0, 0, pc.ToString());
                WaitHelper.RunMessageLoop(Declarations.PeekMessageOption.PM_NOREMOVE);

                i++;
            }
        }

        /// <summary>
        /// Called after dispatching so later commands see the page that any event navigated to.
        /// </summary>
        protected void WaitUntilPageLoaded()
        {
            // If doesn't dispatch event on dialog window
            if (MacroManager.Instance.TargetHTMLDialogWindow == null)
            {
                MacroManager.Instance.WaitHelper.WaitForPageToLoad(MacroManager.Instance.WebBrowser, true);
            }
        }
    }
}

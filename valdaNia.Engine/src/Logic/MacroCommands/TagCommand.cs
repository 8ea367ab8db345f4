/*
 * Plays a TAG macro step against the browser's HTML DOM: it finds one element and then fills,
 * clicks, extracts from, or saves it. Argument parts are read lazily through the properties, which
 * split, unescape and variable-expand the matched parameters and cache them in the fields. DoPlay
 * picks either a single XPath lookup or a tag-name search that counts matches by POS, optionally
 * walking siblings from the element the previous TAG left in the player's LastNode, and records
 * the result on the player. DoAction then either stores extracted text on the player or passes the
 * element to the fill, select, upload, download and event helpers, several of which prepare the
 * dialog hook's settings before they trigger the browser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using valdaNia.DialogManager.Entities;
using valdaNia.DialogManager.Entities.DialogParams;
using valdaNia.DialogManager.Entities.Enums;
using valdaNia.DialogManager.Logic;
using valdaNia.Engine.Entities;
using valdaNia.Engine.Exceptions;
using valdaNia.Engine.Helpers;
using valdaNia.Engine.Helpers.Html;
using valdaNia.Utils.Helpers;
using valdaNia.Utils.WinApi.Declarations;
using mshtml;
using System.Reflection;

namespace valdaNia.Engine.Logic.MacroCommands
{
    public partial class TagCommand : Command
    {
        #region Fields

        /// <summary>
        /// Nullable so that null means "not parsed yet"; the Pos and Relative getters fill both
        /// fields from one ParseParameters call on first read.
        /// </summary>
        private int? mPos;
        private bool? mRelative;
        private string mTagName;
        private string mTagType;
        private string mFormName;
        private string mFormValue;
        /// <summary>
        /// Stays null until the Attributes getter parses a non-empty ATTR parameter.
        /// </summary>
        private Attributes mAttributes;
        private string mXPath;
        private string mContent;
        /// <summary>
        /// Initialised to empty rather than null because the Extract and Action getters treat an
        /// empty value as "not loaded yet" and re-read the parameter.
        /// </summary>
        private string mExtract = string.Empty;
        private string mAction = string.Empty;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves Arguments unset; callers are expected to assign it or use the properties'
        /// setters.
        /// </summary>
        public TagCommand()
        { }

        /// <summary>
        /// Hands the raw argument text to the base Command, whose Parameters the lazy getters below
        /// index into.
        /// </summary>
        public TagCommand(String arguments): base(arguments)
        { }

        /// <summary>
        /// Delegates with an empty content, so no CONTENT part is written to the argument text.
        /// </summary>
        public TagCommand(int pos, bool relative, string type, string form, string attribute)
            : this(pos, relative, type, form, attribute, String.Empty)
        { }

        /// <summary>
        /// Rebuilds argument text in the syntax accepted by the Regex property, so the lazy getters
        /// parse it like typed input. Example: pos 2, relative true, type "INPUT:TEXT", form
        /// "NAME:f", attribute "NAME:q" yields "POS=R2 TYPE=INPUT:TEXT FORM=NAME:f ATTR=NAME:q".
        /// </summary>
        public TagCommand(int pos, bool relative, string type, string form, string attribute, string content)
        {
            var sb = new System.Text.StringBuilder();
            // The "R" prefix is what ParseParameters later reads back as the relative flag.
            sb.AppendFormat("POS={0}{1}", relative ? "R" : String.Empty, pos);
            if (!String.IsNullOrEmpty(type)) sb.AppendFormat(" TYPE={0}", type);
            if (!String.IsNullOrEmpty(form)) sb.AppendFormat(" FORM={0}", form);
            if (!String.IsNullOrEmpty(attribute)) sb.AppendFormat(" ATTR={0}", attribute);
            if (!String.IsNullOrEmpty(content)) sb.AppendFormat(" CONTENT={0}", content);
            Arguments = sb.ToString();
        }

        #endregion Constructors

        #region Properties

        public override string Name
        {
            get { return "TAG"; }
        }

        protected override Regex Regex
        {
            get
            {
                // TYPE, an optional FORM and ATTR form one optional block, and CONTENT may only
                // follow ATTR; XPATH and EXTRACT are independent optional tails. A new Regex
                // instance is built on every read of this property.
                return new Regex(@"POS=(R)?([-]?\d+)(\s+TYPE=([^\s]+)(\s+FORM=([^\s]+))?\s+ATTR=([^\s]+)(\s+CONTENT=(.*))?)?(\s+XPATH=(.+))?(\s+EXTRACT=(.+))?",
                                 RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }

        public int Pos
        {
            // The first read parses the POS text, which sets both mPos and mRelative; the fallback
            // of 1 applies only if parsing left the field null. The setter bypasses parsing
            // entirely.
            get { if (mPos == null) ParseParameters(Parameters[1].Value); return mPos ?? 1; }
            set { mPos = value; }
        }

        public bool Relative
        {
            // Shares the same ParseParameters call as Pos, so reading either property initialises
            // both.
            get { if (mRelative == null) ParseParameters(Parameters[1].Value); return mRelative ?? false; }
            set { mRelative = value; }
        }

        public string TagName
        {
            // TagName and TagType come from one split of the TYPE parameter on ':', so reading
            // either fills both fields. FindElementByXPath writes these fields directly, and the
            // split then no longer runs while mTagName is non-empty.
            get { if (String.IsNullOrEmpty(mTagName)) SplitTagNameValue(Parameters[2].Value, out mTagName, out mTagType); return mTagName; }
        }

        public string TagType
        {
            get { if (String.IsNullOrEmpty(mTagType)) SplitTagNameValue(Parameters[2].Value, out mTagName, out mTagType); return mTagType; }
        }

        public string FormName
        {
            // FormName and FormValue are filled together from one split of the FORM parameter; an
            // empty name causes the split to run again on every read.
            get { if (String.IsNullOrEmpty(mFormName)) SplitFormNameValue(Parameters[3].Value, out mFormName, out mFormValue); return mFormName; }
        }

        public string FormValue
        {
            get { if (String.IsNullOrEmpty(mFormValue)) SplitFormNameValue(Parameters[3].Value, out mFormName, out mFormValue); return mFormValue; }
        }

        public Attributes Attributes
        {
            // Parsed once, only when the ATTR parameter is non-empty; otherwise whatever
            // mAttributes already holds, possibly null, is returned.
            get { var p = Parameters[4].Value; if (!String.IsNullOrEmpty(p) && mAttributes == null) ParseAttributes(p); return mAttributes; }
        }

        public string XPath
        {
            get
            {
                // Cached after the first non-empty result; an empty XPath is re-read and
                // re-expanded on each access.
                if (String.IsNullOrEmpty(mXPath))
                {
                    mXPath = Parameters[5].Value;
                    mXPath = MacroManager.Instance.Player.Variables.ExpandVariables(mXPath);
                    // Removes one pair of enclosing double quotes after variable expansion, so
                    // "\"//div[@id='a']\"" becomes //div[@id='a'].
                    if (!String.IsNullOrEmpty(mXPath) && mXPath[0] == '"' && mXPath[mXPath.Length - 1] == '"')
                        mXPath = mXPath.Substring(1, mXPath.Length - 2);
                }
                return mXPath;
            }
        }

        public string Action
        {
            get
            {
                // An explicit setter value wins; otherwise the parameter is used, and when both
                // are empty the default ETc.Action is used.
                if (String.IsNullOrEmpty(mAction))
                    mAction = Parameters[6].Value;

                if (String.IsNullOrEmpty(mAction))
                    mAction = ETc.Action;

                return mAction;
            }
            set { mAction = value; }
        }

        public string Content
        {
            get
            {
                // Content is loaded only for the default action; for any other action the getter
                // returns the field unchanged, because the same parameter slot then carries the
                // EXTRACT value instead.
                if(Action.ToUpperInvariant() == ETc.Action)
                {
                    if (mContent == null)
                    {
                        // Reserved characters are restored before variable expansion, so text
                        // produced by expansion is not itself restored.
                        mContent = StringUtils.RestoreReservedCharacters(Parameters[7].Value, false);
                        mContent = MacroManager.Instance.Player.Variables.ExpandVariables(mContent);
                    }
                }

                return mContent;
            }
            set { mContent = value; }
        }

        public string Extract
        {
            get
            {
                // Reads the same parameter slot as Content, but only when the action is the
                // extract action; the comparison here is case-sensitive, unlike the one in
                // Content.
                if (Action == ETc.ActionExtract)
                {
                    if (String.IsNullOrEmpty(mExtract))
                        mExtract = Parameters[7].Value;
                }
                return mExtract;
            }
            set { mExtract = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Finds the element, records it on the player for later relative searches and coordinate
        /// use, and only then performs the action.
        /// </summary>
        protected override void DoPlay()
        {
            var player = MacroManager.Instance.Player;
            try
            {
                var window = MacroManager.Instance.Player.TargetWindow;
                if (window == null)
                    throw new MacroPlaybackException(this, "Cannot get target window", -1910);

                // A non-empty XPath takes precedence; otherwise the tag search runs, using the
                // node left by the previous TAG as the anchor for relative positions.
                player.LastNode = String.IsNullOrEmpty(XPath)
                                      ? FindElement(window, player.LastNode)
                                      : FindElementByXPath(window);

                // The navigator is kept as LastNode for the next relative search, while the COM
                // element and its screen coordinates serve the action and any commands that use
                // them.
                player.LastElement = player.LastNode == null ? null : player.LastNode.UnderlyingObject as IHTMLElement;
                player.LastElementCoordinates = HtmlDocumentHelper.GetElementCoordinates(player.LastElement);
            }
            catch (Exception e)
            {
                // On any lookup failure the player's last element state is cleared, so a following
                // relative TAG fails instead of anchoring to a stale element. Playback exceptions
                // are rethrown as they are, and all others are wrapped with the not-found code.
                player.LastNode = null;
                player.LastElement = null;
                player.LastElementCoordinates = new Point(0, 0);
                if (e is MacroPlaybackException) throw;
                throw new MacroPlaybackException(this, e.Message, -1300);
            }

            // Runs outside the try block, so a failing action does not clear LastNode and its
            // exceptions are not rewrapped.
            DoAction(player.LastElement);
        }

        /// <summary>
        /// Returns HTML element corresponding to the tag.
        /// </summary>
        /// <param name="window">The window to search in.</param>
        /// <param name="referenceElement">The reference element.</param>
        /// <returns></returns>
        public IHTMLElement GetTargetElement(IHTMLWindow2 window, IHTMLElement referenceElement)
        {
            // Relative positions use the next-sibling axis for positive POS and the
            // previous-sibling axis for negative POS; absolute positions use the document-wide tag
            // template. TagType does not enter this expression.
            var xpath = Relative
                            ? String.Format(
                                  HtmlXPathHelper.RelativeTagXPathPath,
                                  Pos > 0
                                      ? HtmlXPathHelper.XPathNextSibling
                                      : HtmlXPathHelper.XPathPrevSibling,
                                  TagName.ToLowerInvariant())
                            : String.Format(
                                  HtmlXPathHelper.AbsoluteTagXPathPath,
                                  TagName.ToLowerInvariant());

            if (Relative)
            {
                if (referenceElement != null)
                {
                    var refDoc = referenceElement.document as IHTMLDocument2;
                    // A reference element from a different window's document cannot anchor the
                    // search, so this is reported as not found.
                    if (refDoc != null && refDoc.parentWindow != window)
                        throw new MacroPlaybackException(this, String.Format(
                                "Element {0} {1} with {2} cannot be found",
                                TagName, TagType, Attributes), -1300);

                    // Prefixes the sibling expression with the reference element's own path so the
                    // siblings are taken from that element. Without a reference element the
                    // relative expression is evaluated from the document unanchored.
                    var refElementXPath = HtmlXPathHelper.GetXPathToNode((IHTMLDOMNode)referenceElement);
                    xpath = String.Format(HtmlXPathHelper.RelativeFromSelectedXPath, refElementXPath, xpath);
                }
            }
            else
            {
                xpath = String.Format(HtmlXPathHelper.AbsoluteTagXPathPath, TagName.ToLowerInvariant());
            }

            var document3 = IEWindowHelper.GetDocument(window) as IHTMLDocument3;
            if (document3 == null)
                throw new MacroPlaybackException(this, "Target window does not have a document", -1900);

            var xpathNav = new HtmlXPathNavigator(document3);
            var nodes = xpathNav.Select(xpath);

            // Only elements that pass the attribute and form filters are counted. POS=3 returns
            // the third match in document order; POS=-2 walks the reversed sequence and returns
            // the second match from the end.
            var index = 1;
            var elementsIterator = nodes.OfType<HtmlXPathNavigator>();
            // Reverse buffers the whole node sequence before iteration begins.
            if (Pos < 0)
                elementsIterator = elementsIterator.Reverse();

            foreach (var node in elementsIterator)
            {
                var element = node.UnderlyingObject as IHTMLElement;
                // GetParentForm may yield null for elements outside a form; MatchesForm treats a
                // null element as a match.
                var parentFrom = HtmlDocumentHelper.GetParentForm(element) as IHTMLElement;
                if (MatchesAttrs(element, Attributes) && MatchesForm(parentFrom, FormName, FormValue))
                {
                    // The counter advances even when MatchesFrame rejects the element, so a POS-th
                    // match past the page limit is not replaced by a later element and the method
                    // throws.
                    if (index++ == Math.Abs(Pos) && MatchesFrame(element))
                    {
                        return element;
                    }
                }
            }
            throw new MacroPlaybackException(this, String.Format(
                "Element {0} {1} with {2} cannot be found",
                TagName, TagType, Attributes), -1300);
        }

        #endregion Methods

        /// <summary>
        /// Chooses where the XPath search starts: the previously found node for relative POS, or
        /// the document root for absolute POS.
        /// </summary>
        private HtmlXPathNavigator FindElement(IHTMLWindow2 src, HtmlXPathNavigator refElement)
        {
            var pathPrefix = HtmlXPathHelper.AbsoluteTagXPathPath;

            // Relative POS=R
            if (Relative)
            {
                // A relative POS needs an element from an earlier TAG; without one nothing can be
                // resolved.
                if (refElement == null)
                    throw new MacroPlaybackException(this, String.Format("Element {0} {1} with {2} cannot be found",
                        TagName, TagType, Attributes), -1300);

                pathPrefix = Pos > 0
                                 ? HtmlXPathHelper.XPathNextSibling
                                 : HtmlXPathHelper.XPathPrevSibling;
                // Despite its name this holds the reference element's document; it is compared
                // with the target window's document to reject anchors from another frame or page.
                var refIEWindow = (refElement.UnderlyingObject as IHTMLElement).document as IHTMLDocument2;
                bool hasSameParentDoc = refIEWindow.Equals(IEWindowHelper.GetDocument(src));
                if (refIEWindow != null && !hasSameParentDoc)
                    throw new MacroPlaybackException(this, String.Format("Element {0} {1} with {2} cannot be found",
                        TagName, TagType, Attributes), -1300);

                // The search navigator is created from the previous node so the sibling axis is
                // evaluated relative to it.
                var rel_nav = new HtmlXPathNavigator(refElement);
                return FindElementCore(rel_nav, pathPrefix);
            }
            // Absolute POS=
            var document3 = IEWindowHelper.GetDocument(src) as IHTMLDocument3;
            if (document3 == null)
                throw new MacroPlaybackException(this, "Target window does not have a document", -1900);

            var nav = new HtmlXPathNavigator(document3);
            return FindElementCore(nav, pathPrefix);
        }

        /// <summary>
        /// Shared by the relative and absolute paths; the prefix decides whether the tag is
        /// searched by sibling axis or across the document.
        /// </summary>
        private HtmlXPathNavigator FindElementCore(HtmlXPathNavigator nav, string xpathPrefix)
        {
            string xpath = String.Format(HtmlXPathHelper.RelativeTagXPathPath, xpathPrefix, TagName.ToLowerInvariant());
            // A TYPE part such as INPUT:TEXT narrows the expression by the lower-cased type
            // through the helper's type template.
            if (!String.IsNullOrEmpty(TagType))
                xpath += String.Format(HtmlXPathHelper.XPathTagType, TagType.ToLowerInvariant());

            var nodes = nav.Select(xpath);
            // posIndex starts below any sourceIndex for forward walks and above any for backward
            // walks. Each counted element must lie strictly beyond the previous one in the walk
            // direction, so an element reached twice is counted once. Example forward:
            // sourceIndexes 5, 9, 9, 12 are counted as 1, 2, 3.
            int index = 1, posIndex = Pos > 0 ? -1 : Int32.MaxValue;
            var elementsIterator = nodes.OfType<HtmlXPathNavigator>();
            if (Pos < 0)
                elementsIterator = elementsIterator.Reverse();

            foreach (var node in elementsIterator)
            {
                var element = node.UnderlyingObject as IHTMLElement;
                var parentFrom = HtmlDocumentHelper.GetParentForm(element) as IHTMLElement;
                if (MatchesAttrs(element, Attributes) && MatchesForm(parentFrom, FormName, FormValue))
                {
                    // Skipping if the element has been already checked (happens when POS < 0).
                    if ((Pos > 0 && element.sourceIndex > posIndex) || (Pos < 0 && element.sourceIndex < posIndex))
                    {
                        posIndex = element.sourceIndex;
                        // As in GetTargetElement, the counter advances before the frame check, so
                        // a POS-th match beyond EndOfPage ends in the exception below.
                        if (index++ == Math.Abs(Pos) && MatchesFrame(element))
                        {
                            // Returns the navigator rather than the element so DoPlay can store it
                            // as the anchor for the next relative TAG.
                            return node;
                        }
                    }
                }
            }
            throw new MacroPlaybackException(this, String.Format("Element {0} {1} with {2} cannot be found",
                                                                 TagName, TagType, Attributes), -1300);
        }

        /// <summary>
        /// Uses only the first node the XPath selects; a match outside the page limit is treated as
        /// not found.
        /// </summary>
        private HtmlXPathNavigator FindElementByXPath(IHTMLWindow2 src)
        {
            var doc3 = IEWindowHelper.GetDocument(src) as IHTMLDocument3;
            if (doc3 == null)
                throw new MacroPlaybackException(this, "Target window does not have a document", -1900);

            var nav = new HtmlXPathNavigator(doc3);
            var node = nav.SelectSingleNode(XPath) as HtmlXPathNavigator;

            if (node != null)
            {
                var element = node.UnderlyingObject as IHTMLElement;
                if(element != null && MatchesFrame(element))
                {
                    // Overwrites the cached tag name, and the type for input elements, so the
                    // action dispatch and error messages use the element that was actually found.
                    mTagName = element.tagName;
                    if (element is IHTMLInputElement)
                        mTagType = (element as IHTMLInputElement).type;
                    return node;
                }
            }

            throw new MacroPlaybackException(this, String.Format("Element with XPath '{0}' cannot be found.", XPath), -1300);
        }

        /// <summary>
        /// Scrolls the element into view, with its bottom edge aligned to the visible area, before
        /// acting on it, so clicks and any coordinate-based events land on visible content.
        /// </summary>
        private void DoAction(IHTMLElement el)
        {
            el.scrollIntoView(false);

            // Extraction stores the text on the player and shows it; every other action changes or
            // clicks the element.
            if (Action == ETc.ActionExtract)
            {
                var player = MacroManager.Instance.Player;
                var extracted = ExtractFromElement(el);

                player.ExtractedText = extracted;
                player.ShowExtractedText();
            }
            else
            {
                DoActionOnElement(el);
            }

            // With MarkObject set the element gets a visible 2px border, green after extraction
            // and red after other actions.
            if(MacroManager.Instance.Player.MarkObject)
            {
                el.style.borderColor = Action == ETc.ActionExtract ? "#059a05" : "#FF0000";
                el.style.borderWidth = "2px";
                el.style.borderStyle = "solid";
            }
        }

        /// <summary>
        /// CONTENT of the form ${NAME} selects a special event handler instead of the normal fill.
        /// Otherwise the tag name and input type choose between setting a value, filling a
        /// checkbox, select or file input, or a plain click.
        /// </summary>
        private void DoActionOnElement(IHTMLElement el)
        {
            var player = MacroManager.Instance.Player;
            if (!String.IsNullOrEmpty(Content))
            {
                // Only the first ${...} occurrence in the content is examined.
                var reEvent = new System.Text.RegularExpressions.Regex(@"\$\{(\w+)\}", RegexOptions.IgnoreCase);
                var match = reEvent.Match(Content);
                if (match.Success)
                {
                    string EventName = match.Groups[1].Value;
                    switch (EventName.ToUpperInvariant())
                    {
                        case "BLUR":
                            // Content is cleared before throwing, so a later read of Content does
                            // not see the same event again.
                            Content = String.Empty;
                            throw new MacroPlaybackException(this, String.Format("Cannot simulate blur on element {0} {1} with {2}", TagName, TagType, Attributes), -1310, false);
                        case "HTTPEVENT":
                            DownloadImage(el);
                            return;
                        case "ONDBLCLICK":
                        case "ONDRAG":
                            SaveImage(el);
                            return;
                        case "CHANGEONLY":
                            FireSendMessageMouseEvents(el);
                            return;
                        default:
                            // Any ${...} name not listed above is rejected as a bad parameter.
                            throw new BadParameterException(string.Format("Parameter EVENT='{0}' is incorrect", Content));
                    }
                }
            }

            switch (TagName.ToUpperInvariant())
            {
                case TagCommand.ETagType.InputText:
                    switch (TagType.ToUpperInvariant())
                    {
                        case "TEXT":
                        case "HIDDEN":
                            // Values are set directly and then onchange and onblur are fired, so
                            // page scripts that listen for those events run.
                            el.setAttribute("value", Content, 0);
                            FireEvents(el, "onchange", "onblur");
                            return;
                        case "PASSWORD":
                            var password = Content;
                            // In an encryption mode other than None the content is treated as
                            // ciphertext. A platform error shows a message and leaves the field
                            // empty; any other decryption error aborts playback. Unlike text
                            // inputs, no events are fired here.
                            if (player.EncryptionPasswordMode != EncryptionPasswordMode.None)
                            {
                                try
                                {
                                    password = Encryption.DecryptMessage(password);
                                }
                                catch (PlatformNotSupportedException e)
                                {
                                    MessageBox.Show(String.Format("Cannot decrypt the password: {0}", e.Message),
                                        AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    password = String.Empty;
                                }
                                catch (Exception e)
                                {
                                    throw new MacroPlaybackException(this, e.Message, -1220, false);
                                }
                            }
                            el.setAttribute("value", password, 0);
                            return;
                        case TagCommand.ETagType.InputCheckbox:
                        case TagCommand.ETagType.InputRadio:
                            FillCheckbox(el, Content);
                            return;
                        case "FILE":
                            FillFileInput(el, Content);
                            return;
                    }
                    // Input types not listed fall through to the plain click at the end.
                    break;
                case TagCommand.ETagType.TextArea:
                    el.setAttribute("value", Content, 0);
                    FireEvents(el, "onchange", "onblur");
                    return;
                case TagCommand.ETagType.Select:
                    FillSelect(el, Content);
                    return;
            }

            // Default action: a click. The page-load wait is skipped while a target HTML dialog
            // window is active.
            el.click();
            if (MacroManager.Instance.TargetHTMLDialogWindow == null)
            {
                WebBrowserWaitHelper.WaitUntilLoaded(MacroManager.Instance.WebBrowser);
            }
        }

        /// <summary>
        /// Copies the image from the browser cache into the folder and name pattern configured for
        /// the download and save dialogs, instead of going through the dialog itself.
        /// </summary>
        private void DownloadImage(IHTMLElement el)
        {
            var file = HtmlDocumentHelper.GetAttribute(el, "src");
            if (String.IsNullOrEmpty(file))
                throw new MacroPlaybackException(this, string.Format("Element 'IMG' doesn't have a 'SRC' attribute: {0}.", el.innerText));

            // The cached copy's base name and extension feed GetSaveAsFileName as the defaults for
            // the file name pattern.
            var cachedFile = HtmlDocumentHelper.GetCacheFileName(file);
            var cachedFileExt = Path.GetExtension(cachedFile);
            var cachedFileName = Path.ChangeExtension(Path.GetFileName(cachedFile), null);

            var dialogHook = MacroManager.Instance.DialogHook;
            var parameters = dialogHook.DialogSettings.DownloadDialogParams;
            var subParameters = parameters.ChildSaveDialogParams;

            // The pending flag is cleared before the settings check, so it is reset even when this
            // method throws.
            parameters.DownloadPending = false;

            // Both the download dialog and its child save dialog must be enabled for playback;
            // their directory and file name settings decide the target path.
            if (!parameters.EnablePlayback || !subParameters.EnablePlayback)
            {
                throw new MacroPlaybackException(this,
                    "Cannot download image. Please, configure image downloading dialog settings.", -1230, false);
            }

            var newFile = StringUtils.GetSaveAsFileName(
                subParameters.Directory,
                subParameters.FileName,
                cachedFileName,
                cachedFileExt);

            try
            {
                // Overwrites an existing target. Disabling both dialog settings afterwards makes
                // this configuration apply to one download only.
                File.Copy(cachedFile, newFile, true);

                parameters.EnablePlayback = false;
                subParameters.EnablePlayback = false;
            }
            catch (Exception e)
            {
                throw new MacroPlaybackException(this, String.Format("Cannot download the image '{0}': {1}", newFile, e.Message));
            }
        }

        /// <summary>
        /// Renders the element as an image into the configured save location; the file name comes
        /// from the tag name and the current time through a resource format string.
        /// </summary>
        private void SaveImage(IHTMLElement el)
        {
            var dialogHook = MacroManager.Instance.DialogHook;
            var downParameters = dialogHook.DialogSettings.DownloadDialogParams;
            var downSubParameters = downParameters.ChildSaveDialogParams;
            downParameters.DownloadPending = false;

            var fileName = String.Format(Resources.TagCommand_DownloadTargetCommandName, el.tagName, DateTime.Now);
            var extension = Resources.TagCommand_DefaultSaveAsFileExt;

            // Same precondition as DownloadImage: both dialog settings must be enabled, and they
            // are switched off again after a successful save.
            if (!downParameters.EnablePlayback || !downSubParameters.EnablePlayback)
            {
                throw new MacroPlaybackException(this,
                    "Cannot download image. Please, configure image downloading dialog settings.", -1230, false);
            }

            var newFilename = StringUtils.GetSaveAsFileName(
                downSubParameters.Directory,
                downSubParameters.FileName,
                fileName,
                extension);

            try
            {
                var img = el as IHTMLImgElement;
                ScreenshotHelper.SaveImage(img, newFilename);

                downParameters.EnablePlayback = false;
                downSubParameters.EnablePlayback = false;
            }
            catch (Exception e)
            {
                throw new MacroPlaybackException(this, String.Format("Cannot download the image '{0}': {1}", newFilename, e.Message));
            }
        }

        /// <summary>
        /// For input elements, imitates typing: focus, select, clear, then append each character
        /// while firing key events. Other elements get the value set directly. Input elements
        /// receive onchange and onblur inside the branch and again after it.
        /// </summary>
        private void FillText(IHTMLElement el, string text)
        {
            if (el is IHTMLInputElement)
            {
                var input = (IHTMLElement2) el;
                input.focus();

                var inputEl = (IHTMLInputElement) el;
                inputEl.select();

                FireEvent(el, "onfocus");
                el.setAttribute("value", String.Empty);

                FireEvent(el, "onkeypress");
                foreach (var ch in text)
                {
                    inputEl.value += ch;
                    FireEvents(el, "onkeydown", "onkeypress", "onkeyup");
                }

                FireEvents(el, "onchange", "onblur");
            }
            else
            {
                el.setAttribute("value", text);
            }

            FireEvents(el, "onchange", "onblur");
        }

        /// <summary>
        /// Sends keystrokes to the browser's rendering window handle; the second argument tells the
        /// helper whether the browser is an external instance rather than the built-in one.
        /// </summary>
        private void SendKeysIE(string s)
        {
            var hwnd = IEWindowHelper.GetIEServerHwnd(MacroManager.Instance.WebBrowserHwnd, MacroManager.Instance.WebBrowserType != WebBrowserType.BuiltIn);
            
            valdaNia.Utils.Helpers.SendKeys.Send(hwnd, s, null);
        }

        /// <summary>
        /// Does nothing for non-select elements or empty text. Otherwise it clears the selection
        /// first, so only the requested options end up selected.
        /// </summary>
        private void FillSelect(IHTMLElement el, string text)
        {
            var e = el as IHTMLSelectElement;
            if (e == null) return;

            if (String.IsNullOrEmpty(text)) return;

            for (int i = 0; i < e.length; i++)
            {
                var option = (IHTMLOptionElement)e.item(i, 0);
                option.selected = false;
            }

            // The empty-value keyword selects every option in turn instead of naming specific
            // ones.
            if (StringUtils.EqualsNoCase(text, TagCommand.EValue.EmptyValue))
            {
                for (int i = 0; i < e.length; i++)
                {
                    var option = (IHTMLOptionElement)e.item(i, 0);
                    SelectOption(e, option);
                }

                return;
            }

            // Several choices can be given, separated by the value separator, which can be
            // escaped. A piece starting with '$' matches option text, one starting with '%'
            // matches option value, and anything else is treated as a position: "$Apple*" by text,
            // "%us" by value, "3" the third option.
            var texts = StringUtils.Split(text, TagCommand.EValue.ValueSeparator, TagCommand.EValue.Escape, false);
            foreach (var t in texts)
            {
                var txt = t;
                switch (txt.IndexOfAny(new [] {'$', '%'}))
                {
                    case 0:
                        FillSelectByText(e, t);
                        break;
                    default:
                        FillSelectByPosition(e, t);
                        break;
                }
            }
        }

        /// <summary>
        /// Selects the first option whose text or value matches the wildcard and stops; no match is
        /// an error.
        /// </summary>
        private void FillSelectByText(IHTMLSelectElement selectElement, string text)
        {
            for (int i = 0; i < selectElement.length; i++)
            {
                var option = (IHTMLOptionElement) selectElement.item(i, 0);
                if (option != null && ContainsIgnoreCase(option, text))
                {
                    SelectOption(selectElement, option);
                    return;
                }
            }

            throw new MacroPlaybackException(this,
                String.Format("Cannot select option '{0}'. Only {1} options are present.", text, selectElement.length),
                -1700);
        }

        /// <summary>
        /// Positions are 1-based, so 0 is rejected as a bad parameter. Example: "3" becomes index
        /// 2; with only 2 options the method throws.
        /// </summary>
        private void FillSelectByPosition(IHTMLSelectElement selectElement, string position)
        {
            var originalPosition = position;
            // Drops the first character when the piece starts with the TextValue constant.
            if (position.IndexOf(TagCommand.EValue.TextValue) == 0)
                position = position.Remove(0, 1);

            int index;
            if (int.TryParse(position, out index))
            {
                if (index == 0)
                    throw new BadParameterException("Option positions start with 1.");

                index -= 1;
                if (index >= selectElement.length)
                {
                    throw new MacroPlaybackException(this,
                        String.Format("Cannot select option '{0}'. Only {1} options are present.", originalPosition, selectElement.length),
                        -1700);
                }

                var option = (IHTMLOptionElement)selectElement.item(index, 0);
                if (option != null) SelectOption(selectElement, option);
            }
            else
            {
                throw new MacroPlaybackException(this,
                    String.Format("Select index '{0}' is out of range. Total number of options '{1}'.", index, selectElement.length),
                    -1700);
            }
        }

        /// <summary>
        /// For version strings starting at '7' or higher, for example "8.0", the select is clicked
        /// before and after setting the option, opening and closing the list; otherwise the option
        /// is set directly. onchange fires in both cases.
        /// </summary>
        private void SelectOption(IHTMLSelectElement selectElement, IHTMLOptionElement option)
        {
            var element = selectElement as IHTMLElement;
            if (element == null)
                return;

            var ieVersion = IEWindowHelper.GetIEVersion();
            if (!String.IsNullOrEmpty(ieVersion) &&
                ieVersion[0] >= '7')
            {
                element.click();
                option.selected = true;
                element.click();
            }
            else
            {
                option.selected = true;
            }

            FireEvent(element, "onchange");
        }

        /// <summary>
        /// The first character picks the field, '%' for the option value and anything else for its
        /// text, and is removed before the case-insensitive wildcard match. A null field is matched
        /// as empty.
        /// </summary>
        private bool ContainsIgnoreCase(IHTMLOptionElement option, string text)
        {
            var matchValue = text[0] == '%';
            text = text.Remove(0, 1);

            var value = (matchValue ? option.value : option.text) ?? String.Empty;

            var regExpOption = new Wildcard(text, RegexOptions.IgnoreCase);
            return regExpOption.IsMatch(value);
        }

        /// <summary>
        /// A checked or not-checked keyword sets the state explicitly and fires onclick. An empty
        /// argument clicks once, toggling the state. Any other value is rejected.
        /// </summary>
        private void FillCheckbox(IHTMLElement el, string arg)
        {
            var input = (IHTMLInputElement) el;
            if (StringUtils.MatchesOneOf(arg, new[] { TagCommand.EValue.Checked, Resources.TagCommand_ElementNotChecked }))
            {
                input.@checked = StringUtils.EqualsNoCase(arg, TagCommand.EValue.Checked);
                FireEvent(el, "onclick");
                return;
            }

            if (String.IsNullOrEmpty(arg))
            {
                el.click();
                return;
            }

            throw new MacroPlaybackException(this,
                String.Format("Cannot change '{0}' on Checkbox", arg), -1710);
        }

        /// <summary>
        /// Pre-answers the upload file dialog through the dialog hook, clicks the input to open it,
        /// and blocks until the hook reports the dialog closed or the page timeout passes.
        /// </summary>
        private void FillFileInput(IHTMLElement el, string fileName)
        {
            // The file is checked before the dialog is prepared. A relative path is looked up
            // against the downloads folder, the same folder the dialog uses.
            fileName = Path.Combine(MacroManager.Instance.Directories.FolderDownloads, fileName);
            // Path.Combine returns the second path when it is rooted, so absolute file names pass
            // through unchanged.
            if (!File.Exists(fileName))
                throw new FileNotFoundException(String.Format("File '{0}' cannot be found.", fileName), fileName);

            var dialogHook = MacroManager.Instance.DialogHook;
            var parameters = dialogHook.DialogSettings.SaveDialogParams;
            parameters.EnablePlayback = true;
            // Directory and file name are what the hook types into the dialog; the result OK
            // confirms it.
            parameters.Directory = Path.IsPathRooted(fileName)
                                       ? Path.GetDirectoryName(fileName)
                                       : MacroManager.Instance.Directories.FolderDownloads;
            parameters.FileName = Path.GetFileName(fileName);
            parameters.FileFormat = SaveAsFormat.None;
            parameters.DialogResult = DialogResult.OK;

            var dialogClosed = false;
            // The handler only flips the flag the wait polls; it is removed in finally so later
            // dialogs do not touch this closure.
            EventHandler<DialogClosedEventArgs> onDialogClosed = (sender, args) => dialogClosed = true;
            dialogHook.DialogClosed += onDialogClosed;
            try
            {
                el.click();
                WebBrowserWaitHelper.WaitUntil(() => dialogClosed, MacroManager.Instance.Player.TimeoutPage, false);
            }
            finally
            {
                dialogHook.DialogClosed -= onDialogClosed;
            }
        }

        /// <summary>
        /// Returns the text to extract according to EXTRACT. TXTALL and CHECKED are limited to
        /// specific tag types, and unknown keys raise a bad parameter error.
        /// </summary>
        private string ExtractFromElement(IHTMLElement el)
        {
            if (Extract == null)
                throw new BadParameterException(Resources.TagCommand_ForeignExtractValue);

            switch (Extract)
            {
                case "TXTALL":
                    if (TagName.ToUpperInvariant() != TagCommand.ETagType.Select)
                        throw new BadParameterException("All options can be extracted from SELECT elements only.");

                    var selectElement = (IHTMLSelectElement) el;
                    var options = new List<string>();
                    // All option texts are joined with ';', for example "Red;Green;Blue".
                    foreach (HTMLOptionElement option in selectElement)
                        options.Add(option.text);

                    return String.Join(";", options.ToArray());
                case TagCommand.EValue.Txt:
                    string extractedText = String.Empty;
                    switch (TagName.ToUpperInvariant())
                    {
                        case TagCommand.ETagType.InputText:
                            extractedText = HtmlDocumentHelper.GetAttribute(el, "value");
                            break;
                        case TagCommand.ETagType.TextArea:
                            var textArea = (IHTMLTextAreaElement) el;
                            extractedText = textArea.value;
                            break;
                        case TagCommand.ETagType.Select:
                            var select = (IHTMLSelectElement) el;
                            // Takes the currently selected option's text.
                            var selectedItem = (IHTMLOptionElement) select.item(select.selectedIndex, 0);
                            extractedText = selectedItem.text;
                            break;
                        case TagCommand.ETagType.Table:
                            var table = (IHTMLTable)el;
                            foreach(IHTMLTableRow row in table.rows)
                            {
                                var cells = new List<string>();
                                foreach (HTMLTableCellClass c in row.cells)
                                    cells.Add(c.innerText);

                                // Scripting mode joins cells with commas and separates rows with
                                // CRLF, with none after the last row. Otherwise each row is
                                // formatted as CSV using the regional settings and followed by a
                                // newline.
                                if(MacroManager.Instance.Player.ScriptingInterface)
                                    extractedText += String.Join(",", cells.ToArray()) + (row.rowIndex < table.rows.length - 1 ? "\r\n" : String.Empty);
                                else
                                    extractedText += StringUtils.FormatListToCsv(cells, MacroManager.Instance.Player.UseRegionalSettings) + 
                                        Environment.NewLine;
                            }
                            break;
                        default:
                            extractedText = el.innerText;
                            break;
                    }

                    // Turns a null result into an empty string.
                    return (!String.IsNullOrEmpty(extractedText)) ? extractedText : string.Empty;
                case TagCommand.EValue.Html:
                    // Each run of HTML comments together with its surrounding whitespace becomes
                    // one newline: "<b>a</b> <!--x--> <i>" becomes "<b>a</b>", a newline, then
                    // "<i>". Without Singleline, comments spanning line breaks are left in place.
                    return System.Text.RegularExpressions.Regex.Replace(el.outerHTML, @"\s*(<!--.*?-->)+\s*", Environment.NewLine);
                case TagCommand.EValue.Href:
                case TagCommand.EValue.Src:
                    // The attribute name is the extract key in lower case; an empty or missing
                    // attribute yields the empty-element resource text.
                    var attrValue = HtmlDocumentHelper.GetAttribute(el, Extract.ToLowerInvariant());
                    return !String.IsNullOrEmpty(attrValue) ? attrValue : Resources.TagCommand_ElementWasEmpty;
                case TagCommand.EValue.Checked:
                    // CHECKED only makes sense for checkbox and radio inputs; other types are
                    // rejected before the cast.
                    if(!StringUtils.MatchesOneOf(TagType, new[] { TagCommand.ETagType.InputCheckbox, TagCommand.ETagType.InputRadio }))
                        throw new BadParameterException(TagCommand.ErrorMessages.InvalidTagType);

                    return ((IHTMLInputElement)el).@checked ? Resources.TagCommand_ElementChecked : Resources.TagCommand_ElementNotChecked;
                case TagCommand.EValue.Title:
                    // An aria-label takes precedence over the title attribute.
                    var value = HtmlDocumentHelper.GetAttribute(el, "aria-label");
                    if (String.IsNullOrEmpty(value))
                        value = HtmlDocumentHelper.GetAttribute(el, "title");

                    return !String.IsNullOrEmpty(value) ? value : Resources.TagCommand_ElementWasEmpty;
                default:
                    throw new BadParameterException(Resources.TagCommand_ForeignExtractValue);
            }
        }

        /// <summary>
        /// Every attribute pair must pass the same wildcard test used for forms; an empty attribute
        /// set matches any element.
        /// </summary>
        private bool MatchesAttrs(IHTMLElement e, Attributes attrs)
        {
            return attrs.Count(pair => !MatchesForm(e, pair.Key, pair.Value)) == 0;
        }

        /// <summary>
        /// Returns true for a null element, an empty name, or an empty or any-value pattern, so
        /// missing criteria never exclude an element. The TextValue name compares the element's
        /// escaped inner text, and any other name compares that attribute's value against the
        /// case-insensitive wildcard.
        /// </summary>
        private bool MatchesForm(IHTMLElement e, string name, string value)
        {
            if (e == null) return true;
            if (String.IsNullOrEmpty(name)) return true;
            if (String.IsNullOrEmpty(value) || value.Equals(Resources.TagCommand_AnyValue)) return true;
            var reValue = new Wildcard(value, RegexOptions.IgnoreCase);
            var s = StringUtils.EqualsNoCase(name, TagCommand.EValue.TextValue) 
                ? StringUtils.EscapeTextContent(e.innerText ?? String.Empty) 
                : HtmlDocumentHelper.GetAttribute(e, name);
            return reValue.IsMatch(s);
        }

        /// <summary>
        /// Splits a "NAME:TYPE" pair such as "INPUT:TEXT" at ':' and expands variables in both
        /// halves.
        /// </summary>
        private void SplitTagNameValue(string s, out string name, out string type)
        {
            StringUtils.SplitNameValue(s, out name, out type, ':');
            name = MacroManager.Instance.Player.Variables.ExpandVariables(name);
            type = MacroManager.Instance.Player.Variables.ExpandVariables(type);
        }

        /// <summary>
        /// Both halves have reserved characters restored before variable expansion, matching the
        /// order used for CONTENT.
        /// </summary>
        private void SplitFormNameValue(string s, out string name, out string value)
        {
            StringUtils.SplitNameValue(s, out name, out value, ':');
            value = StringUtils.RestoreReservedCharacters(value, false);
            value = MacroManager.Instance.Player.Variables.ExpandVariables(value);
            name = StringUtils.RestoreReservedCharacters(name, false);
            name = MacroManager.Instance.Player.Variables.ExpandVariables(name);
        }

        /// <summary>
        /// Variables are expanded first, so POS may come from a variable. "R-2" gives relative -2,
        /// "3" gives absolute 3, and "-2", "0" or "R0" are rejected, because negative positions are
        /// only allowed in relative mode.
        /// </summary>
        private void ParseParameters(string s)
        {
            var variables = MacroManager.Instance.Player.Variables;
            s = variables.ExpandVariables(s);
            var re = new Regex(@"^R([-]?\d+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            var m = re.Match(s);
            mRelative = m.Success;
            if (mRelative.GetValueOrDefault() && mRelative.HasValue)
                s = m.Groups[1].Value;

            int pos;
            if (!int.TryParse(s, out pos) || (pos == 0 || (pos < 0 && !mRelative.GetValueOrDefault())))
                throw new BadParameterException(Resources.TagCommand_GetParametersInvalidPosEx);

            mPos = pos;
        }

        /// <summary>
        /// Starts a new set each call; empty text or "*" gives an empty set that matches any
        /// element.
        /// </summary>
        private Attributes ParseAttributes(string s)
        {
            mAttributes = new Attributes();
            
            if(String.IsNullOrEmpty(s) || s == "*")
                return mAttributes;

            // Conditions are joined with "&&"; each splits at its first colon into name and value,
            // for example "NAME:q&&CLASS:btn*" gives NAME=q and CLASS=btn*.
            var parts = s.Split(new[] { "&&" }, StringSplitOptions.RemoveEmptyEntries);
            var re = new Regex(@"([^:]+):(.*)");
            foreach (var p in parts)
            {
                var match = re.Match(p);
                if (!match.Success || match.Groups.Count != 3)
                    throw new BadParameterException(String.Format(Resources.TagCommand_GetParametersAttrInvalidEx, p));

                // Names are upper-cased, and values are restored, expanded and escaped with the
                // same escaping MatchesForm applies to inner text, so text comparisons use one
                // form.
                var name = match.Groups[1].Value.ToUpperInvariant();
                var value = StringUtils.RestoreReservedCharacters(match.Groups[2].Value, false);
                value = MacroManager.Instance.Player.Variables.ExpandVariables(value);
                value = StringUtils.EscapeTextContent(value);
                mAttributes.Add(name, value);
            }
            return mAttributes;
        }

        /// <summary>
        /// An EndOfPage of 0 means no limit; otherwise only elements whose sourceIndex is at or
        /// before it are accepted.
        /// </summary>
        private bool MatchesFrame(IHTMLElement e)
        {
            var player = MacroManager.Instance.Player;

            if (player.EndOfPage == 0) return true;

            var index = e.sourceIndex;

            return index <= player.EndOfPage;
        }

        #region Event generators

        /// <summary>
        /// Simulates a set of events on an element.
        /// </summary>
        /// <param name="element">The element to fire events on.</param>
        /// <param name="events">The collection of events to fire.</param>
        private void FireEvents(IHTMLElement element, params String[] events)
        {
            // Events fire in the order given.
            events.ToList().ForEach(e => FireEvent(element, e));
        }

        /// <summary>
        /// Simulates an event on an element.
        /// </summary>
        /// <param name="element">The element to fire event on.</param>
        /// <param name="eventName">The event to fire (e.g. 'onclick').</param>
        private void FireEvent(IHTMLElement element, string eventName)
        {
            if (element == null) return;
            var element3 = element as IHTMLElement3;
            // Does nothing when the element or document lacks the IE interfaces needed; the event
            // object is created without a template, through Missing.Value.
            var document4 = element.document as IHTMLDocument4;
            if (element3 != null && document4 != null)
            {
                object eventTemplate = Missing.Value;
                object eventObject = document4.CreateEventObject(ref eventTemplate);
                element3.FireEvent(eventName, ref eventObject);
            }
        }

        /// <summary>
        /// Opens the context menu of an element and saves its target through the download dialog.
        /// </summary>
        /// <param name="element">The element to fire event on.</param>
        private void FireSendMessageMouseEvents(IHTMLElement element)
        {
            // Right-button-down is sent to the browser's rendering window at the element's
            // coordinates, packed into lParam by MakeLong.
            var point = HtmlDocumentHelper.GetElementCoordinates(element);
            var hwnd = IEWindowHelper.GetIEServerHwnd(MacroManager.Instance.WebBrowserHwnd, MacroManager.Instance.WebBrowserType != WebBrowserType.BuiltIn);

            User32Dll.SendMessage(hwnd, User32Messages.WM_RBUTTONDOWN, (IntPtr)2,
                                  (IntPtr) Macros.MakeLong(point.X, point.Y));

            // Preparing the download dialog settings for the context menu command.
            var saveCommand = (IntPtr) 2268;
            var dialogSettings = MacroManager.Instance.DialogHook;
            DownloadDialogParams parameters = dialogSettings.DialogSettings.DownloadDialogParams;
            // Download settings are filled in only when playback is not already enabled, so an
            // existing configuration is kept. The defaults auto-close the dialog and save with the
            // "*" file name and all formats into the downloads folder.
            if (!parameters.EnablePlayback)
            {
                parameters.EnablePlayback = true;
                parameters.AutoCloseDialog = true;
                parameters.Wait = true;
                parameters.DialogResult = DialogResult.OK;

                var subParameters = parameters.ChildSaveDialogParams;
                subParameters.EnablePlayback = true;
                subParameters.Directory = MacroManager.Instance.Directories.FolderDownloads;
                subParameters.FileName = "*";
                subParameters.FileFormat = SaveAsFormat.All;
                subParameters.DialogResult = DialogResult.OK;
            }

            // Sends the command to the same window, then waits briefly so the browser can process
            // it.
            User32Dll.SendMessage(hwnd, User32Messages.WM_COMMAND, saveCommand, IntPtr.Zero);
            WebBrowserWaitHelper.Wait(100, false);
        }

        #endregion

        /// <summary>
        /// Holds the message used when CHECKED is extracted from an element that is not a checkbox
        /// or radio input.
        /// </summary>
        private static class ErrorMessages
        {
            public static string InvalidTagType = "Only checkbox and radio elements can be checked.";
        }
    }
}

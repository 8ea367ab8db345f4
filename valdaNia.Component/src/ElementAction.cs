/*
 * Runs one page-step command that finds an element in the current browser document and then acts
 * on it or reads data from it. The command text is matched by the class pattern, and each getter
 * parses its own match group the first time it is read and caches the result in a field. Execute
 * looks up the element inside the tab manager's InvokeOnClick callback through GetTargetElement.
 * GetTargetElement picks one of three searches: a direct XPath lookup, a walk over a DOM tag
 * collection, or an XPath walk relative to a previously found element. Execute then queues
 * PerformAction, which stores extracted data in the execution context or simulates typing,
 * clicking, option selection, checkbox changes, a file dialog, a screenshot or an image save.
 * ResetStepState clears most cached fields after every run, so the next execution parses the
 * command again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.XPath;
using mshtml;
using valdaNia.Core;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;

/// <summary>
/// A PageStep whose command is matched by the CreatePattern regex. Match groups 1 to 7 hold, in
/// order: the position, the tag and input type, the form attribute, the attribute filters, the
/// XPath, the action, and the value. Group 7 is read as the target value or as the secondary value
/// depending on the action.
/// </summary>
internal sealed class ElementAction : PageStep
{
    #region Constructors

    public ElementAction()
        : base()
    {
    }

    /// <summary>
    /// Every parsed field starts empty here, and the getters read it from the match groups the
    /// first time they are called.
    /// </summary>
    public ElementAction(string p_strCommand)
        : base(p_strCommand)
    {
    }

    /// <summary>
    /// Rebuilds command text from already-known parts and stores it through SetArgument. The
    /// element is stored first, so GetElement returns it before any execution. Name, value, XPath
    /// and position fragments are appended only when they are non-empty, so an empty part leaves no
    /// trace in the argument.
    /// </summary>
    public ElementAction(IHTMLElement p_objElement, int p_intEntry, bool p_blnStrict, string p_strName, string p_strValue, string p_strXpath, string p_strPosition = "")
    {
        SetElement(p_objElement);
        var oCommand = new StringBuilder();
        // The strict flag chooses between a StringTable fragment and an empty string for the first
        // format slot, and p_intEntry fills the second slot.
        oCommand.AppendFormat(StringTable.act(-1313139985), (p_blnStrict) ? StringTable.act(-1313120897) : string.Empty, p_intEntry);
        if (!string.IsNullOrEmpty(p_strName))
        {
            oCommand.AppendFormat(StringTable.act(-1313139972), p_strName);
        }
        if (!string.IsNullOrEmpty(p_strValue))
        {
            oCommand.AppendFormat(StringTable.act(-1313140020), p_strValue);
        }
        if (!string.IsNullOrEmpty(p_strXpath))
        {
            oCommand.AppendFormat(StringTable.act(-1313140004), p_strXpath);
        }
        if (!string.IsNullOrEmpty(p_strPosition))
        {
            oCommand.AppendFormat(StringTable.act(-1313140052), p_strPosition);
        }
        SetArgument(oCommand.ToString());
    }

    #endregion

    #region Fields

    /// <summary>
    /// Win32 message identifiers that SimulateFileClick sends to the browser render window through
    /// NativeMethods.awk.
    /// </summary>
    private const uint WM_RBUTTONDOWN = 0x0204;
    private const uint WM_COMMAND = 0x0111;

    /// <summary>
    /// ConstructPosition fills this field and _intPosition together from group 1. ResetStepState
    /// does not clear either of them, so once read they stay the same for later executions of this
    /// instance unless the setters change them.
    /// </summary>
    private bool? _isRelative;
    /// <summary>
    /// Either GetTagName or GetInputType fills both this field and _strInputType in one parse of
    /// group 2. When the element is located by XPath, GetTargetElement overwrites both with the
    /// found element's own values.
    /// </summary>
    private string _strTagName;
    private string _strInputType;
    /// <summary>
    /// The form attribute name and value come from one parse of group 3. Either getter fills both,
    /// and each part is passed through DecodeRegexPattern and akc().afp.
    /// </summary>
    private string _strFormAttributeName;
    private PatternRegex _objFormAttributeMatcher;
    private string _strFormAttributeValue;
    /// <summary>
    /// This stays null when group 4 is empty. Match treats a null map as "no constraint" and
    /// accepts every element.
    /// </summary>
    private ValueMap _objAttributeFilters;
    /// <summary>
    /// When this XPath from group 5 is non-empty, GetTargetElement looks up the element directly
    /// through InternalFind instead of counting occurrences.
    /// </summary>
    private string _strFilePath;
    private string _strTargetValue;
    private IHTMLElement _objElement;
    private int? _intPosition = null;
    /// <summary>
    /// The action and the secondary value start empty, so their getters fall through to the match
    /// groups on first use.
    /// </summary>
    private string _strAction = string.Empty;
    private string _strSecondaryValue = string.Empty;

    /// <summary>
    /// Shared by all instances. Its first group is upper-cased and compared with StringTable keys
    /// in SimulatePluginAction and ExpectingJSBrowserDialog to find a leading action keyword in the
    /// target value.
    /// </summary>
    private static Regex _actionRegex = new Regex(StringTable.act(-1313140037), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    /// <summary>
    /// Created on the first CreatePattern call with RegexOptions.Compiled and then reused by every
    /// instance, so the pattern is compiled only once.
    /// </summary>
    private static Regex _commandRegex = null;

    #endregion

    #region Overrides

    public override string GetName()
    {
        return StringTable.act(-1313140089);
    }

    protected override Regex CreatePattern()
    {
        if (_commandRegex == null)
        {
            _commandRegex = new Regex(StringTable.act(-1313140067), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        }
        return _commandRegex;
    }

    #endregion

    #region Properties

    public IHTMLElement GetElement()
    {
        return _objElement;
    }

    internal void SetElement(IHTMLElement p_objElement)
    {
        _objElement = p_objElement;
    }

    /// <summary>
    /// Parses group 1 only while no position is cached; SetOccurrence bypasses the parse. The sign
    /// of the value sets the search direction in the lookup methods: 3 means the third match
    /// walking forward, and -2 means the second match walking backward from the end.
    /// </summary>
    public int GetOccurrence()
    {
        if (!_intPosition.HasValue)
        {
            ConstructPosition(GetMatchGroups()[1].Value, out _intPosition, out _isRelative);
        }
        return _intPosition ?? 1;
    }

    public void SetOccurrence(int p_intPosition)
    {
        _intPosition = p_intPosition;
    }

    /// <summary>
    /// Shares ConstructPosition with GetOccurrence, so reading either one fills both cached values.
    /// </summary>
    public bool GetRelative()
    {
        if (!_isRelative.HasValue)
        {
            ConstructPosition(GetMatchGroups()[1].Value, out _intPosition, out _isRelative);
        }
        return _isRelative ?? false;
    }

    public void SetRelative(bool p_blnRelative)
    {
        _isRelative = p_blnRelative;
    }

    /// <summary>
    /// The cache test is IsNullOrEmpty, so an empty tag causes group 2 to be split again on every
    /// call. The split uses TrySplitOnFirst on ':' and then passes each part through akc().afp.
    /// </summary>
    public string GetTagName()
    {
        if (string.IsNullOrEmpty(_strTagName))
        {
            StringExtensions.TrySplitOnFirst(GetMatchGroups()[2].Value, out _strTagName, out _strInputType, ':');
            _strTagName = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strTagName, false);
            _strInputType = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strInputType, false);
        }
        return _strTagName;
    }

    private void SetTagName(string p_strTagName)
    {
        _strTagName = p_strTagName;
    }

    /// <summary>
    /// This parse also rewrites _strTagName. When a command has no input type, every call splits
    /// group 2 again and replaces any tag name that GetTargetElement set from the found element.
    /// </summary>
    public string GetInputType()
    {
        if (string.IsNullOrEmpty(_strInputType))
        {
            StringExtensions.TrySplitOnFirst(GetMatchGroups()[2].Value, out _strTagName, out _strInputType, ':');
            _strTagName = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strTagName, false);
            _strInputType = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strInputType, false);
        }
        return _strInputType;
    }

    private void SetInputType(string p_strInputType)
    {
        _strInputType = p_strInputType;
    }

    /// <summary>
    /// Both parts of group 3 are decoded with DecodeRegexPattern before akc().afp runs on them, and
    /// the value part is handled first.
    /// </summary>
    public string GetFormAttributeName()
    {
        if (string.IsNullOrEmpty(_strFormAttributeName))
        {
            StringExtensions.TrySplitOnFirst(GetMatchGroups()[3].Value, out _strFormAttributeName, out _strFormAttributeValue, ':');
            _strFormAttributeValue = StringExtensions.DecodeRegexPattern(_strFormAttributeValue, false);
            _strFormAttributeValue = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strFormAttributeValue, false);
            _strFormAttributeName = StringExtensions.DecodeRegexPattern(_strFormAttributeName, false);
            _strFormAttributeName = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strFormAttributeName, false);
        }
        return _strFormAttributeName;
    }

    private void SetFormAttributeName(string p_strName)
    {
        _strFormAttributeName = p_strName;
    }

    /// <summary>
    /// Built once from the form attribute value. ResetStepState sets it back to null so the next
    /// run builds it from the new value.
    /// </summary>
    public PatternRegex GetFormAttributeMatcher()
    {
        if (_objFormAttributeMatcher == null)
        {
            _objFormAttributeMatcher = new PatternRegex(GetFormAttributeValue());
        }
        return _objFormAttributeMatcher;
    }

    private void SetFormAttributeMatcher(PatternRegex p_objMatcher)
    {
        _objFormAttributeMatcher = p_objMatcher;
    }

    /// <summary>
    /// Uses the same parse as GetFormAttributeName, so whichever of the two is called first fills
    /// both fields.
    /// </summary>
    public string GetFormAttributeValue()
    {
        if (string.IsNullOrEmpty(_strFormAttributeValue))
        {
            StringExtensions.TrySplitOnFirst(GetMatchGroups()[3].Value, out _strFormAttributeName, out _strFormAttributeValue, ':');
            _strFormAttributeValue = StringExtensions.DecodeRegexPattern(_strFormAttributeValue, false);
            _strFormAttributeValue = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strFormAttributeValue, false);
            _strFormAttributeName = StringExtensions.DecodeRegexPattern(_strFormAttributeName, false);
            _strFormAttributeName = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strFormAttributeName, false);
        }
        return _strFormAttributeValue;
    }

    private void SetFormAttributeValue(string p_strValue)
    {
        _strFormAttributeValue = p_strValue;
    }

    /// <summary>
    /// Reads group 4 only while the map is null. ConstructXPathConstraint also assigns the field
    /// itself, so the map is cached even along that path.
    /// </summary>
    public ValueMap GetAttributeFilters()
    {
        if (_objAttributeFilters == null)
        {
            string oAttributes = GetMatchGroups()[4].Value;
            if (!string.IsNullOrEmpty(oAttributes))
            {
                _objAttributeFilters = ConstructXPathConstraint(oAttributes);
            }
        }
        return _objAttributeFilters;
    }

    private void SetAttributeFilters(ValueMap p_objFilters)
    {
        _objAttributeFilters = p_objFilters;
    }

    /// <summary>
    /// Reads group 5, passes it through akc().afp, and removes one pair of surrounding double
    /// quotes. For example, "\"//a\"" becomes "//a", while an unquoted path stays as it is.
    /// </summary>
    public string GetFilePath()
    {
        if (string.IsNullOrEmpty(_strFilePath))
        {
            _strFilePath = GetMatchGroups()[5].Value;
            _strFilePath = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strFilePath, false);
            if (!string.IsNullOrEmpty(_strFilePath))
            {
                if (_strFilePath[0] == '"' && _strFilePath[_strFilePath.Length - 1] == '"')
                {
                    _strFilePath = _strFilePath.Substring(1, _strFilePath.Length - 2);
                }
            }
        }
        return _strFilePath;
    }

    private void SetFilePath(string p_strFilePath)
    {
        _strFilePath = p_strFilePath;
    }

    /// <summary>
    /// Falls back to a default StringTable action key when group 6 is empty. Because
    /// SetAction(null) runs in ResetStepState, the next run reads group 6 again.
    /// </summary>
    public string GetAction()
    {
        if (string.IsNullOrEmpty(_strAction))
        {
            _strAction = GetMatchGroups()[6].Value;
        }
        if (string.IsNullOrEmpty(_strAction))
        {
            _strAction = StringTable.act(-1313137255);
        }
        return _strAction;
    }

    public void SetAction(string p_strAction)
    {
        _strAction = p_strAction;
    }

    /// <summary>
    /// Group 7 is decoded and expanded only when the upper-cased action equals the default action
    /// key and the field is null. For any other action this returns whatever SetTargetValue stored,
    /// which is null after a reset. The null test, rather than IsNullOrEmpty, means an empty string
    /// set by PerformAction stays cached.
    /// </summary>
    public string GetTargetValue()
    {
        if (GetAction().ToUpperInvariant() == StringTable.act(-1313137255) && _strTargetValue == null)
        {
            _strTargetValue = StringExtensions.DecodeRegexPattern(GetMatchGroups()[7].Value, false);
            _strTargetValue = MacroHost.GetInstance().GetAutomationHost().akc().afp(_strTargetValue, false);
        }
        return _strTargetValue;
    }

    public void SetTargetValue(string p_strValue)
    {
        _strTargetValue = p_strValue;
    }

    /// <summary>
    /// Reads group 7 raw, without decoding or expansion, and only for one action key. The
    /// comparison here is case-sensitive, unlike the upper-cased comparison in GetTargetValue.
    /// </summary>
    public string GetSecondaryValue()
    {
        if (GetAction() == StringTable.act(-1313137301) && string.IsNullOrEmpty(_strSecondaryValue))
        {
            _strSecondaryValue = GetMatchGroups()[7].Value;
        }
        return _strSecondaryValue;
    }

    public void SetSecondaryValue(string p_strValue)
    {
        _strSecondaryValue = p_strValue;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Ordering matters here. The element lookup runs inside InvokeOnClick, and its exception is
    /// handed back through an out variable and rethrown here. The action itself is queued with
    /// BeginInvoke, and the blnQueued flag ensures ResetStepState runs exactly once. It runs in the
    /// queued delegate when one was queued, and in this finally otherwise. Resetting here after
    /// queueing would clear the element and values before PerformAction reads them.
    /// </summary>
    protected override void Execute()
    {
        bool blnQueued = false;
        try
        {
            MacroHost oHost = MacroHost.GetInstance();
            ExecutionContext oContext = oHost.GetAutomationHost();
            IHTMLWindow2 loc_IHTMLWindow2 = oContext.anf();
            // Without a current HTML window there is nothing to search, so the step fails before
            // any lookup.
            if (loc_IHTMLWindow2 == null)
            {
                throw new SaveAsException(this, StringTable.act(-1313137283), -1910);
            }

            Exception oException = null;
            // GetTargetElement does not throw out of the callback. It reports failure through
            // oException, which is inspected right after the callback returns.
            oHost.GetTabManager().InvokeOnClick(loc_IHTMLWindow2, () => GetTargetElement(oHost, loc_IHTMLWindow2, out oException));
            if (oException != null)
            {
                throw oException;
            }

            // The element can still be null here without any exception, because GetTargetElement
            // swallows lookup failures when a script dialog is expected. In that case nothing is
            // queued and the finally block resets the state.
            if (GetElement() != null)
            {
                oHost.GetTabManager().BeginInvoke(() =>
                {
                    try
                    {
                        PerformAction(GetElement());
                    }
                    finally
                    {
                        ResetStepState();
                    }
                });
                blnQueued = true;
            }
        }
        finally
        {
            if (!blnQueued)
            {
                ResetStepState();
            }
        }
    }

    /// <summary>
    /// Clears every parsed field except position and relative, so the next run parses the command
    /// again. GetAttributeFilters is called before clearing, so a null map with a non-empty group 4
    /// is built and then discarded.
    /// </summary>
    private void ResetStepState()
    {
        {
            SetAction(null);
            if (GetAttributeFilters() != null)
            {
                GetAttributeFilters().Clear();
                SetAttributeFilters(null);
            }
            SetTargetValue(null);
            SetSecondaryValue(null);
            SetFormAttributeName(null);
            SetFormAttributeValue(null);
            SetFormAttributeMatcher(null);
            SetElement(null);
            SetTagName(null);
            SetInputType(null);
            SetFilePath(null);
        }
    }

    /// <summary>
    /// Builds an XPath from the tag and input type and walks its results, counting elements that
    /// pass the attribute and form filters. In relative mode, the StringTable axis fragment depends
    /// on the sign of the occurrence, and the start element's own XPath is prepended. The start
    /// element must belong to the same window, or the method throws the not-found error.
    /// </summary>
    internal IHTMLElement FindElementInWindow(IHTMLWindow2 p_objCurrentHTMLFrame, IHTMLElement p_objElementStart)
    {
        string xpath;
        if (GetRelative())
        {
            xpath = string.Format(StringTable.act(-1313137371), (GetOccurrence() > 0) ? StringTable.act(-1313137404) : StringTable.act(-1313137356), GetTagName().ToLowerInvariant());
            if (p_objElementStart != null)
            {
                var oStartDocument = p_objElementStart.document as IHTMLDocument2;
                if (oStartDocument != null && oStartDocument.parentWindow != p_objCurrentHTMLFrame)
                {
                    throw new SaveAsException(this, string.Format(StringTable.act(-1313137388), GetTagName(), GetInputType(), GetAttributeFilters()), -1300);
                }
                string oStartXPath = XPathBuilder.BuildNodeXPath((IHTMLDOMNode)p_objElementStart);
                xpath = string.Format(StringTable.act(-1313137494), oStartXPath, xpath);
            }
        }
        else
        {
            xpath = string.Format(StringTable.act(-1313137476), GetTagName().ToLowerInvariant());
        }
        // The input type predicate is appended only when a type is set, and it uses the
        // lower-cased type.
        xpath += !string.IsNullOrEmpty(GetInputType()) ? string.Format(StringTable.act(-1313137506), GetInputType().ToLowerInvariant()) : string.Empty;

        var oBrowserDocument = BrowserDocuments.GetWindowDocument(p_objCurrentHTMLFrame) as IHTMLDocument3;
        if (oBrowserDocument == null)
        {
            throw new SaveAsException(this, StringTable.act(-1313137558), -1900, true);
        }

        var lXmlNode = new HtmlXPathNavigator(oBrowserDocument);
        XPathNodeIterator oXpathResult = lXmlNode.Select(xpath);
        var oNodeX = 1;
        // The sentinel allows the first candidate in either direction: -1 lies below every
        // sourceIndex when walking forward, and int.MaxValue lies above every sourceIndex when
        // walking backward.
        var oNodeSrcIndex = ((GetOccurrence() > 0) ? -1 : int.MaxValue);
        IEnumerable<HtmlXPathNavigator> source = oXpathResult.OfType<HtmlXPathNavigator>();
        // Negative occurrences walk the XPath results in reverse, so -1 tests the last node first.
        if (GetOccurrence() < 0)
        {
            source = source.Reverse();
        }

        foreach (HtmlXPathNavigator oNav in source)
        {
            var element2 = oNav.UnderlyingObject as IHTMLElement;
            var formNode = ElementHelper.zu(element2);
            if (Match(element2, GetAttributeFilters()) && MatchForm(formNode, GetFormAttributeName(), GetFormAttributeMatcher()))
            {
                // The sourceIndex must keep moving in the walk direction. A node that does not
                // advance past the last accepted one is skipped and is not counted.
                if ((GetOccurrence() > 0 && element2.sourceIndex > oNodeSrcIndex) || (GetOccurrence() < 0 && element2.sourceIndex < oNodeSrcIndex))
                {
                    oNodeSrcIndex = element2.sourceIndex;
                    // The counter is compared before it is incremented. With occurrence 2, the
                    // first accepted node moves the counter from 1 to 2, and the second accepted
                    // node matches. If that node fails IsWithinElementLoading, the counter has
                    // already passed the target, so no later node can match and the method throws.
                    if (oNodeX++ == Math.Abs(GetOccurrence()) && IsWithinElementLoading(element2))
                    {
                        return element2;
                    }
                }
            }
        }

        throw new SaveAsException(this, string.Format(StringTable.act(-1313137388), GetTagName(), GetInputType(), GetAttributeFilters()), -1300);
    }

    /// <summary>
    /// Returns the 1-based position of GetElement among the tag's elements that pass both filters,
    /// in document order, or 0 when it is not among them. With a start element, only elements whose
    /// sourceIndex is greater than that of the start element's last child (or of the start itself)
    /// are counted.
    /// </summary>
    internal int FindElementIndex(IHTMLDocument2 p_objDocument, IHTMLElement p_objElementStart)
    {
        var oTags = (IHTMLElementCollection)p_objDocument.all.tags(GetTagName());
        int oCounter = 0;
        int oParentChildrenIndex = -1;
        if (p_objElementStart != null)
        {
            var oParentChildren = p_objElementStart.children as IHTMLElementCollection;
            var oLastChild = oParentChildren.item(oParentChildren.length - 1, Missing.Value) as IHTMLElement;
            p_objElementStart = oLastChild ?? p_objElementStart;
            oParentChildrenIndex = p_objElementStart.sourceIndex;
        }
        for (int oTagsIndex = 0; oTagsIndex < oTags.length; oTagsIndex++)
        {
            var oElm = (IHTMLElement)oTags.item(oTagsIndex, Missing.Value);
            if (oElm != null && oElm.sourceIndex > oParentChildrenIndex && Match(oElm, GetAttributeFilters()))
            {
                var oFormNode = ElementHelper.zu(oElm);
                if (MatchForm(oFormNode, GetFormAttributeName(), GetFormAttributeMatcher()))
                {
                    oCounter++;
                    if (ComDispatchHelper.IsSameComObject(oElm, GetElement()))
                    {
                        return oCounter;
                    }
                }
            }
        }
        return 0;
    }

    private void GetTargetElement(MacroHost p_objRa, IHTMLWindow2 p_objCurrentHTMLFrame, out Exception p_objException)
    {
        // For one browser kind, the process id from FileHandleNative.dig is registered with the
        // host before the search.
        if (MacroHost.GetProductKind() == BrowserKind.IEPluginNew)
        {
            p_objRa.RegisterProcessId(FileHandleNative.dig());
        }
        ExecutionContext r_objProfile = p_objRa.GetAutomationHost();
        p_objException = null;
        try
        {
            // With no XPath, r_objProfile.anu() chooses the search. When true, InternalMatch walks
            // a DOM tag collection from amh(). When false, PrevFormElement walks XPath results
            // from the stored navigator amj().
            if (string.IsNullOrEmpty(GetFilePath()))
            {
                if (r_objProfile.anu())
                {
                    r_objProfile.ami(InternalMatch(p_objCurrentHTMLFrame, r_objProfile.amh()));
                }
                else
                {
                    r_objProfile.amk(PrevFormElement(p_objCurrentHTMLFrame, r_objProfile.amj(), r_objProfile.amh()));
                    r_objProfile.ami(r_objProfile.amj().UnderlyingObject as IHTMLElement);
                }
            }
            else
            {
                // Direct XPath lookup. Afterwards the tag name and input type are taken from the
                // found element, so later messages and actions use the element's real tag rather
                // than group 2.
                r_objProfile.amk(InternalFind(p_objCurrentHTMLFrame, GetFilePath()));
                r_objProfile.ami(r_objProfile.amj().UnderlyingObject as IHTMLElement);
                if (r_objProfile.amh() != null)
                {
                    _strTagName = r_objProfile.amh().tagName;
                    if (r_objProfile.amh() is IHTMLInputElement)
                    {
                        _strInputType = ((IHTMLInputElement)r_objProfile.amh()).type;
                    }
                }
            }
            // The element is read back through amh() after each of the three paths. It is scrolled
            // into view before amm receives the result of ElementHelper.zv.
            SetElement(r_objProfile.amh());
            if (GetElement() != null)
            {
                GetElement().scrollIntoView(false);
                r_objProfile.amm(ElementHelper.zv(GetElement()));
            }
        }
        catch (Exception loc_Exception1)
        {
            // When the target value signals an expected script dialog, the error is dropped and no
            // exception is returned. Otherwise, ami and amm are reset, and any non-SaveAsException
            // error is wrapped with code -1300 and its original message.
            if (!ExpectingJSBrowserDialog())
            {
                r_objProfile.ami(null);
                r_objProfile.amm(new Point(0, 0));
                p_objException = ((loc_Exception1 is SaveAsException) ? loc_Exception1 : new SaveAsException(this, loc_Exception1.Message, -1300));
            }
        }
    }

    /// <summary>
    /// Walks document.all, or the tag's collection, by index instead of by XPath. A StringTable key
    /// in place of a tag name selects every element. In relative mode the walk starts at
    /// p_objDocRoot: walking forward it starts at that element's last child, walking backward it
    /// starts at the element itself.
    /// </summary>
    private IHTMLElement InternalMatch(IHTMLWindow2 p_objCurrentHTMLFrame, IHTMLElement p_objDocRoot)
    {
        var oMatchedNodeSrcIndex = ((GetOccurrence() > 0) ? -1 : int.MaxValue);
        var oDocument = BrowserDocuments.GetWindowDocument(p_objCurrentHTMLFrame);
        if (oDocument == null)
        {
            throw new SaveAsException(this, StringTable.act(-1313137558), -1900, true);
        }

        var oElements = (GetTagName() == StringTable.act(-1313127842)) ? oDocument.all : ((IHTMLElementCollection)oDocument.all.tags(GetTagName()));
        IHTMLElementCollection oParentChildren;
        IHTMLElement oLastChild;

        if (GetRelative())
        {
            if (GetOccurrence() > 0)
            {
                oParentChildren = (IHTMLElementCollection)p_objDocRoot.children;
                oLastChild = (IHTMLElement)oParentChildren.item(oParentChildren.length - 1, Missing.Value);
                p_objDocRoot = oLastChild ?? p_objDocRoot;
            }
            oMatchedNodeSrcIndex = p_objDocRoot.sourceIndex;
        }

        int k = 1;
        // oStart holds the sourceIndex of the last accepted element. A candidate is accepted only
        // when (sourceIndex - oStart) * oStep > 0. For example, walking backward with oStart 50,
        // index 40 gives (40 - 50) * -1 = 10 and is accepted, and 60 is rejected.
        int oStart = oMatchedNodeSrcIndex;
        var oLength = 0;
        var oCount = oElements.length;
        var oStep = 1;
        // For negative occurrences the loop runs from the last index down to 0, with -1 as the
        // stopping value.
        if (GetOccurrence() < 0)
        {
            oLength = oElements.length - 1;
            oCount = -1;
            oStep = -1;
        }
        for (int i = oLength; i != oCount; i += oStep)
        {
            var oElement = (IHTMLElement)oElements.item(i, Missing.Value);
            if (oElement != null && Match(oElement, GetAttributeFilters()))
            {
                var oFormNode = ElementHelper.zu(oElement);
                if (MatchForm(oFormNode, GetFormAttributeName(), GetFormAttributeMatcher()) && (oElement.sourceIndex - oStart) * oStep > 0)
                {
                    oStart = oElement.sourceIndex;
                    // The counting rule is the same as in FindElementInWindow: k is compared
                    // before it is incremented, and the element must also pass
                    // IsWithinElementLoading.
                    if (k++ == Math.Abs(GetOccurrence()) && IsWithinElementLoading(oElement))
                    {
                        return oElement;
                    }
                }
            }
        }

        throw new SaveAsException(this, string.Format(StringTable.act(-1313137388), GetTagName(), GetInputType(), GetAttributeFilters()), -1300);
    }

    /// <summary>
    /// In relative mode, the previous navigator is reused only when it wraps `element`; otherwise
    /// it is rebuilt from the element through PrevFormNode. The element's document must be the
    /// window's document. The XPath walk then runs from that navigator, using an axis fragment
    /// chosen by the sign of the occurrence. Outside relative mode, the walk starts from the whole
    /// window document and uses the initial gId key.
    /// </summary>
    private HtmlXPathNavigator PrevFormElement(IHTMLWindow2 window, HtmlXPathNavigator pPrevNavigator, IHTMLElement element)
    {
        string gId = StringTable.act(-1313137571);
        HtmlXPathNavigator oBrowserDocument;
        if (GetRelative())
        {
            // Equals compares the navigator's element with `element`. A missing navigator or a
            // different element forces the XPath to be rebuilt.
            if (pPrevNavigator == null || !((IHTMLElement)pPrevNavigator.UnderlyingObject).Equals(element))
            {
                if (element != null)
                {
                    pPrevNavigator = PrevFormNode(window, element);
                }
                else
                {
                    throw new SaveAsException(this, string.Format(StringTable.act(-1313137388), GetTagName(), GetInputType(), GetAttributeFilters()), -1300);
                }
            }
            gId = (GetOccurrence() > 0) ? StringTable.act(-1313137404) : StringTable.act(-1313137356);
            element = element ?? (pPrevNavigator.UnderlyingObject as IHTMLElement);
            var pElmDocument = element.document as IHTMLDocument2;
            // A match found in another frame's document does not count. The step fails with the
            // same not-found message.
            var oDocMatch = pElmDocument.Equals(BrowserDocuments.GetWindowDocument(window));
            if (pElmDocument != null && !oDocMatch)
            {
                throw new SaveAsException(this, string.Format(StringTable.act(-1313137388), GetTagName(), GetInputType(), GetAttributeFilters()), -1300);
            }
            oBrowserDocument = new HtmlXPathNavigator(pPrevNavigator);
            return InternalMatch(oBrowserDocument, gId);
        }

        var oWindowDocument = BrowserDocuments.GetWindowDocument(window) as IHTMLDocument3;
        if (oWindowDocument == null)
        {
            throw new SaveAsException(this, StringTable.act(-1313137558), -1900, true);
        }
        oBrowserDocument = new HtmlXPathNavigator(oWindowDocument);
        return InternalMatch(oBrowserDocument, gId);
    }

    /// <summary>
    /// Rebuilds the element's XPath and resolves it again in the window. The result must be the
    /// same COM object, or the method throws. A null element gives a null navigator.
    /// </summary>
    private HtmlXPathNavigator PrevFormNode(IHTMLWindow2 p_objCurrentHTMLFrame, IHTMLElement p_objFormNode)
    {
        if (p_objFormNode != null)
        {
            var oXPath = XPathBuilder.BuildNodeXPath((IHTMLDOMNode)p_objFormNode);
            var loc_XmlNodeWrapper = InternalFind(p_objCurrentHTMLFrame, oXPath);
            if (!ComDispatchHelper.IsSameComObject(loc_XmlNodeWrapper.UnderlyingObject, p_objFormNode))
            {
                throw new SaveAsException(this, StringTable.act(-1313137630));
            }
            return loc_XmlNodeWrapper;
        }
        return null;
    }

    /// <summary>
    /// XPath walk relative to a navigator. It uses the same tag and input-type expression and the
    /// same counting rule as FindElementInWindow, but returns the navigator rather than the
    /// element, so the caller can keep it as the next start point.
    /// </summary>
    private HtmlXPathNavigator InternalMatch(HtmlXPathNavigator p_objCurrentHTMLFrame, string p_strXPathUnderlying)
    {
        string oExpression = string.Format(StringTable.act(-1313137371), p_strXPathUnderlying, GetTagName().ToLowerInvariant());
        oExpression += !string.IsNullOrEmpty(GetInputType()) ? string.Format(StringTable.act(-1313137506), GetInputType().ToLowerInvariant()) : string.Empty;
        XPathNodeIterator formsList = p_objCurrentHTMLFrame.Select(oExpression);
        var gId = 1;
        var oMatchedSrcIndex = (GetOccurrence() > 0) ? -1 : int.MaxValue;
        IEnumerable<HtmlXPathNavigator> source = formsList.OfType<HtmlXPathNavigator>();

        if (GetOccurrence() < 0)
        {
            source = source.Reverse();
        }
        foreach (HtmlXPathNavigator oForms in source)
        {
            var oNavFormNode = oForms.UnderlyingObject as IHTMLElement;
            if (Match(oNavFormNode, GetAttributeFilters()))
            {
                var oFormNode = ElementHelper.zu(oNavFormNode);
                if (MatchForm(oFormNode, GetFormAttributeName(), GetFormAttributeMatcher()))
                {
                    if ((GetOccurrence() > 0 && oNavFormNode.sourceIndex > oMatchedSrcIndex) || (GetOccurrence() < 0 && oNavFormNode.sourceIndex < oMatchedSrcIndex))
                    {
                        oMatchedSrcIndex = oNavFormNode.sourceIndex;
                        if (gId++ == Math.Abs(GetOccurrence()) && IsWithinElementLoading(oNavFormNode))
                        {
                            return oForms;
                        }
                    }
                }
            }
        }

        throw new SaveAsException(this, string.Format(StringTable.act(-1313137388), GetTagName(), GetInputType(), GetAttributeFilters()), -1300);
    }

    /// <summary>
    /// Needs exactly one node for the XPath, and that node must be an IHTMLElement within the
    /// loading limit. Any other result raises code -1300 with the XPath in the message.
    /// </summary>
    private HtmlXPathNavigator InternalFind(IHTMLWindow2 p_objCurrentHTMLFrame, string p_strXPath)
    {
        var oWindows = BrowserDocuments.GetWindowDocument(p_objCurrentHTMLFrame) as IHTMLDocument3;
        if (oWindows == null)
        {
            throw new SaveAsException(this, StringTable.act(-1313137558), -1900, true);
        }
        var oDocument = new HtmlXPathNavigator(oWindows);
        var oNode = oDocument.SelectSingleNode(p_strXPath) as HtmlXPathNavigator;
        if (oNode != null)
        {
            var oMatchedDispatch = oNode.UnderlyingObject as IHTMLElement;
            if (oMatchedDispatch != null && IsWithinElementLoading(oMatchedDispatch))
            {
                return oNode;
            }
        }
        throw new SaveAsException(this, string.Format(StringTable.act(-1313137637), p_strXPath), -1300);
    }

    /// <summary>
    /// Runs on the queued delegate from Execute. For the data action, the extracted text goes to
    /// akl and then apq is called. Every other action goes through the simulators, unless a script
    /// dialog is expected. In that case the target value is emptied and a -1310 error is raised
    /// before anything is clicked. When ald() is true, the element gets a border whose color
    /// depends on the action.
    /// </summary>
    private void PerformAction(IHTMLElement p_objElement)
    {
        if (GetAction() == StringTable.act(-1313137301))
        {
            ExecutionContext loc_Context1 = MacroHost.GetInstance().GetAutomationHost();
            string oData = ExtractData(p_objElement);
            loc_Context1.akl(oData);
            loc_Context1.apq();
        }
        else
        {
            if (ExpectingJSBrowserDialog())
            {
                SetTargetValue(string.Empty);
                throw new SaveAsException(this, string.Format(StringTable.act(-1313136684), GetTagName(), GetInputType(), GetAttributeFilters()), -1310, false);
            }
            SimulatePluginAction(p_objElement);
        }
        if (MacroHost.GetInstance().GetAutomationHost().ald())
        {
            p_objElement.style.borderColor = (GetAction() == StringTable.act(-1313137301)) ? StringTable.act(-1313136805) : StringTable.act(-1313136828);
            p_objElement.style.borderWidth = StringTable.act(-1313136849);
            p_objElement.style.borderStyle = StringTable.act(-1313136859);
        }
    }

    /// <summary>
    /// First checks the target value for a leading action keyword. Three keywords save an image,
    /// take a screenshot or send the file-click messages, and then return. An unknown keyword
    /// raises a ScriptException. Without a keyword, the tag and input type choose the handler, and
    /// any element with no dedicated handler is simply clicked.
    /// </summary>
    private void SimulatePluginAction(IHTMLElement p_objElement)
    {
        ExecutionContext oContext = MacroHost.GetInstance().GetAutomationHost();
        if (!string.IsNullOrEmpty(GetTargetValue()))
        {
            var r_objMatch = _actionRegex.Match(GetTargetValue());
            if (r_objMatch.Success)
            {
                string oAction = r_objMatch.Groups[1].Value.ToUpperInvariant();
                if (oAction == StringTable.act(-1313136839))
                {
                    SetTargetValue(string.Empty);
                }
                else if (oAction == StringTable.act(-1313141633))
                {
                    SimulateImageClick(p_objElement);
                    return;
                }
                else if (oAction == StringTable.act(-1313136891) || oAction == StringTable.act(-1313136921))
                {
                    SimulateTagClick(p_objElement);
                    return;
                }
                else if (oAction == StringTable.act(-1313136909))
                {
                    SimulateFileClick(p_objElement);
                    return;
                }
                else
                {
                    throw new ScriptException(string.Format(StringTable.act(-1313136930), GetTargetValue()));
                }
            }
        }

        // The tag and input type comparisons use upper-cased values against StringTable keys. This
        // tag key is the one ExtractData reads through getAttribute; the other two are the keys
        // ExtractData casts to IHTMLTextAreaElement and IHTMLSelectElement.
        string oTagName = GetTagName().ToUpperInvariant();
        if (oTagName == StringTable.act(-1313136998))
        {
            string oInputType = GetInputType().ToUpperInvariant();
            // Two input types are typed into, one with focus first and one without. A third type
            // has its value decrypted through CryptoHelper when akw() is non-zero.
            if (oInputType == StringTable.act(-1313137038))
            {
                SimulateTextBoxInput(p_objElement, GetTargetValue(), true);
                return;
            }
            if (oInputType == StringTable.act(-1313137079))
            {
                SimulateTextBoxInput(p_objElement, GetTargetValue(), false);
                return;
            }
            if (oInputType == StringTable.act(-1313137062))
            {
                string oValue = GetTargetValue();
                if (oContext.akw() != 0)
                {
                    try
                    {
                        oValue = CryptoHelper.Decrypt(oValue);
                    }
                    catch (PlatformNotSupportedException loc_Exception1)
                    {
                        // PlatformNotSupportedException is not fatal. A message box reports it and
                        // the field is filled with an empty string. Any other decrypt failure
                        // stops the step with code -1220.
                        MessageBox.Show(string.Format(StringTable.act(-1313143018), loc_Exception1.Message), AssemblyInfoProvider.GetProduct(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        oValue = string.Empty;
                    }
                    catch (Exception loc_Exception2)
                    {
                        throw new SaveAsException(this, loc_Exception2.Message, -1220, false);
                    }
                }
                SimulateTextBoxInput(p_objElement, oValue, true);
                return;
            }
            // These two input type keys are the same pair that ExtractData checks before reading
            // the checked state.
            if (oInputType == StringTable.act(-1313137107) || oInputType == StringTable.act(-1313137092))
            {
                SimulateCheckboxClick(p_objElement, GetTargetValue());
                return;
            }
            if (oInputType == StringTable.act(-1313137104))
            {
                SimulateFileDownload(p_objElement, GetTargetValue());
                return;
            }
            // After a plain click, CheckForBrokenDialog runs on this branch and on the fallback
            // for other tags.
            p_objElement.click();
            CheckForBrokenDialog();
            return;
        }
        if (oTagName == StringTable.act(-1313137042))
        {
            SimulateTextBoxInput(p_objElement, GetTargetValue(), false);
            return;
        }
        if (oTagName == StringTable.act(-1313137055))
        {
            SimulateComboSelect(p_objElement, GetTargetValue());
            return;
        }
        p_objElement.click();
        CheckForBrokenDialog();
    }

    /// <summary>
    /// True only when the target value starts with the one keyword that PerformAction refuses to
    /// act on. GetTargetElement uses the same test to drop lookup errors.
    /// </summary>
    private bool ExpectingJSBrowserDialog()
    {
        if (!string.IsNullOrEmpty(GetTargetValue()))
        {
            var r_objMatch = _actionRegex.Match(GetTargetValue());
            if (r_objMatch.Success)
            {
                string tag = r_objMatch.Groups[1].Value;
                return tag.ToUpperInvariant() == StringTable.act(-1313136839);
            }
        }
        return false;
    }

    private void CheckForBrokenDialog()
    {
        // After a click, a null host HTML window makes the host call NavigateAndWait on the
        // browser.
        if (MacroHost.GetInstance().GetHtmlWindow() == null)
        {
            MacroHost.GetInstance().GetEventRouter().NavigateAndWait(MacroHost.GetInstance().GetBrowser(), true);
        }
    }

    /// <summary>
    /// When p_blnOverrideFocusSetting is true, the element is focused and pending messages are
    /// pumped before the value attribute is written. One specific COM error code from focus() is
    /// ignored, and every other COMException is rethrown. The element and two StringTable keys are
    /// then passed to ElementHelper.zp.
    /// </summary>
    private void SimulateTextBoxInput(IHTMLElement p_objElement, string p_strExpression, bool p_blnOverrideFocusSetting)
    {
        if (p_blnOverrideFocusSetting)
        {
            try
            {
                var loc_Object1 = ((IHTMLElement2)p_objElement);
                loc_Object1.focus();
            }
            catch (COMException loc_COMException1)
            {
                if (loc_COMException1.ErrorCode != -2146826178)
                {
                    throw;
                }
            }
            BrowserNavigator.PumpMessages(ApartmentFlags.None);
        }
        p_objElement.setAttribute(StringTable.act(-1313120729), p_strExpression, 0);
        ElementHelper.zp(p_objElement, new string[]
        {
            StringTable.act(-1313121556),
            StringTable.act(-1313121567)
        });
    }

    private void SimulateImageClick(IHTMLElement p_objElement)
    {
        // The image path comes from the element through ElementHelper.zm and ElementHelper.zr. An
        // empty first value stops the step, and the element's innerText appears in the message.
        var oImageSource = ElementHelper.zm(p_objElement, StringTable.act(-1313121577));
        if (string.IsNullOrEmpty(oImageSource))
        {
            throw new SaveAsException(this, string.Format(StringTable.act(-1313137145), p_objElement.innerText));
        }

        var oImagePath = ElementHelper.zr(oImageSource);
        string oExt = Path.GetExtension(oImagePath);
        string oFilename = Path.ChangeExtension(Path.GetFileName(oImagePath), null);
        DialogHook loc_DialogHook1 = MacroHost.GetInstance().GetDialogHook();
        DownloadDialogParams loc_DownloadDialogParams1 = loc_DialogHook1.DialogSettings.dpl();
        SaveDialogParams loc_SaveDialogParams1 = loc_DownloadDialogParams1.GetSaveParams();
        loc_DownloadDialogParams1.SetElevated(false);
        // Both the download and the save dialog settings must already be marked handled, or the
        // step fails with -1230. After a successful copy both flags are cleared, so a later image
        // or screenshot step fails this check until they are set again.
        if (!loc_DownloadDialogParams1.GetHandled() || !loc_SaveDialogParams1.GetHandled())
        {
            throw new SaveAsException(this, StringTable.act(-1313138271), -1230, false);
        }

        // The output path is built from the save folder and file name, the event log's bgl()
        // folder, and the image's base name and extension.
        var oFileName = StringExtensions.BuildOutputPath(loc_SaveDialogParams1.GetFolder(), loc_SaveDialogParams1.GetFileName(), MacroHost.GetInstance().GetEventLog().bgl(), oFilename, oExt);
        try
        {
            // Copies the image file and overwrites any existing file. Any copy failure is reported
            // with the target path and the original message.
            File.Copy(oImagePath, oFileName, true);
            loc_DownloadDialogParams1.SetHandled(false);
            loc_SaveDialogParams1.SetHandled(false);
        }
        catch (Exception loc_Exception1)
        {
            throw new SaveAsException(this, string.Format(StringTable.act(-1313141682), oFileName, loc_Exception1.Message));
        }
    }

    private void SimulateTagClick(IHTMLElement p_objElement)
    {
        DialogHook loc_DialogHook2 = MacroHost.GetInstance().GetDialogHook();
        DownloadDialogParams loc_DownloadDialogParams2 = loc_DialogHook2.DialogSettings.dpl();
        SaveDialogParams loc_SaveDialogParams2 = loc_DownloadDialogParams2.GetSaveParams();
        loc_DownloadDialogParams2.SetElevated(false);
        // The screenshot file name combines the tag name with DateTime.Now, and the extension is a
        // fixed StringTable key.
        var oFilename = string.Format(StringTable.act(-1313138345), p_objElement.tagName, DateTime.Now);
        var oExt = StringTable.act(-1313119732);
        if (!loc_DownloadDialogParams2.GetHandled() || !loc_SaveDialogParams2.GetHandled())
        {
            throw new SaveAsException(this, StringTable.act(-1313138271), -1230, false);
        }

        var oFileName = StringExtensions.BuildOutputPath(loc_SaveDialogParams2.GetFolder(), loc_SaveDialogParams2.GetFileName(), MacroHost.GetInstance().GetEventLog().bgl(), oFilename, oExt);
        // Only elements that support IHTMLElement2 can be captured. Any other element raises the
        // UnsupportedScreenshotTag code.
        var r_objAimedTagToScreenshot = p_objElement as IHTMLElement2;
        if (r_objAimedTagToScreenshot == null)
        {
            throw new SaveAsException(this, string.Format(StringTable.act(-1313138400), GetInputType()), ErrorCode.UnsupportedScreenshotTag);
        }

        // The border width is changed only for the capture and is restored in the finally block,
        // even when saving fails. The handled flags are cleared only after a successful save.
        var oVisibleBorderWidth = p_objElement.style.borderWidth;
        p_objElement.style.borderWidth = StringTable.act(-1313138463);
        try
        {
            try
            {
                BrowserScreenshots.SaveElementScreenshot(r_objAimedTagToScreenshot, oFileName);
                loc_DownloadDialogParams2.SetHandled(false);
                loc_SaveDialogParams2.SetHandled(false);
            }
            catch (Exception loc_Exception3)
            {
                throw new SaveAsException(this, string.Format(StringTable.act(-1313141682), oFileName, loc_Exception3.Message));
            }
        }
        finally
        {
            p_objElement.style.borderWidth = oVisibleBorderWidth;
        }
    }

    /// <summary>
    /// Sends a right-button-down message at the element's point to the render window found for the
    /// browser handle. The point comes from ElementHelper.zv, and the X and Y are packed by
    /// WordUtil.MakeLong. A WM_COMMAND message with a fixed command id follows, and then the host
    /// waits through WaitFor.
    /// </summary>
    private void SimulateFileClick(IHTMLElement p_objElement)
    {
        var r_objMousePos = ElementHelper.zv(p_objElement);
        var oMips = MacroHost.GetProductKind() == BrowserKind.IEPluginNew || MacroHost.GetProductKind() == BrowserKind.IEPluginOld;
        IntPtr lIntPtr = BrowserDocuments.FindRenderHandle(MacroHost.GetInstance().GetBrowserHandle(), oMips, true);
        NativeMethods.awk(lIntPtr, WM_RBUTTONDOWN, new IntPtr(2), new IntPtr(WordUtil.MakeLong(r_objMousePos.X, r_objMousePos.Y)));
        IntPtr oCommand = new IntPtr(2268L);
        DialogHook loc_DialogHook2 = MacroHost.GetInstance().GetDialogHook();
        DownloadDialogParams loc_DownloadDialogParams2 = loc_DialogHook2.DialogSettings.dpl();
        // The download and save settings are filled in only when nobody has marked them handled
        // yet. The settings set auto-confirm, keep-open and OK, with the folder from the event
        // log's bgl(), a file-name key and the Mht format.
        if (!loc_DownloadDialogParams2.GetHandled())
        {
            loc_DownloadDialogParams2.SetHandled(true);
            loc_DownloadDialogParams2.SetAutoConfirm(true);
            loc_DownloadDialogParams2.SetKeepOpen(true);
            loc_DownloadDialogParams2.SetResult(DialogResult.OK);
            SaveDialogParams loc_SaveDialogParams2 = loc_DownloadDialogParams2.GetSaveParams();
            loc_SaveDialogParams2.SetHandled(true);
            loc_SaveDialogParams2.SetFolder(MacroHost.GetInstance().GetEventLog().bgl());
            loc_SaveDialogParams2.SetFileName(StringTable.act(-1313127842));
            loc_SaveDialogParams2.SetFormat(SaveAsFormat.Mht);
            loc_SaveDialogParams2.SetResult(DialogResult.OK);
        }
        NativeMethods.awk(lIntPtr, WM_COMMAND, oCommand, IntPtr.Zero);
        MacroHost.GetInstance().GetEventRouter().WaitFor(100d, false);
    }

    /// <summary>
    /// The secondary value chooses what to extract, compared case-sensitively against StringTable
    /// keys. The choices are: every option's text for a select element, the visible text, the outer
    /// HTML, a named attribute, the checked state, or one of two attributes. An unknown instruction
    /// raises a ScriptException.
    /// </summary>
    private string ExtractData(IHTMLElement p_objElement)
    {
        string oExtractInstructions = GetSecondaryValue();
        if (oExtractInstructions == StringTable.act(-1313138441))
        {
            // Listing options applies only to the select tag. Any other tag raises a
            // ScriptException instead of returning an empty list.
            if (GetTagName().ToUpperInvariant() == StringTable.act(-1313137055))
            {
                var oSelectElement = (IHTMLSelectElement)p_objElement;
                var oOptions = new List<string>();
                foreach (HTMLOptionElement oOptionElement in oSelectElement)
                {
                    oOptions.Add(((DispHTMLOptionElement)oOptionElement).text);
                }
                return string.Join(StringTable.act(-1313138514), oOptions.ToArray());
            }
            throw new ScriptException(StringTable.act(-1313138527));
        }
        // Text extraction depends on the tag: the getAttribute value for the input tag key, .value
        // for a text area, the selected option's text for a select, a flattened table, and
        // innerText for anything else.
        if (oExtractInstructions == StringTable.act(-1313125072))
        {
            var elementText = string.Empty;
            var oDefaultElementName = GetTagName().ToUpperInvariant();
            if (oDefaultElementName == StringTable.act(-1313136998))
            {
                elementText = ElementHelper.zm(p_objElement, StringTable.act(-1313120729));
            }
            else if (oDefaultElementName == StringTable.act(-1313137042))
            {
                var oTextbox = (IHTMLTextAreaElement)p_objElement;
                elementText = oTextbox.value;
            }
            else if (oDefaultElementName == StringTable.act(-1313137055))
            {
                var oCombobox = (IHTMLSelectElement)p_objElement;
                var oOptionVal = oCombobox.selectedIndex;
                // selectedIndex is negative when no option is selected, and the result then stays
                // empty.
                if (oOptionVal >= 0)
                {
                    var oEntry = (IHTMLOptionElement)oCombobox.item(oOptionVal, 0);
                    elementText = oEntry.text;
                }
            }
            else if (oDefaultElementName == StringTable.act(-1313138581))
            {
                var oBrowserTable = (IHTMLTable)p_objElement;
                elementText = ExtractTextFromTable(oBrowserTable);
            }
            else
            {
                elementText = p_objElement.innerText;
            }
            // A null text value, such as a null innerText, is returned as an empty string.
            if (!string.IsNullOrEmpty(elementText))
            {
                return elementText;
            }
            return string.Empty;
        }
        if (oExtractInstructions == StringTable.act(-1313125062))
        {
            // The outer HTML is passed through one Regex.Replace, using a pattern and a
            // replacement from StringTable.
            return Regex.Replace(p_objElement.outerHTML, StringTable.act(-1313138561), StringTable.act(-1313120717));
        }
        // For these two keys, the lower-cased instruction is itself the attribute name. A missing
        // or empty attribute returns a fixed StringTable fallback.
        if (oExtractInstructions == StringTable.act(-1313138488) || oExtractInstructions == StringTable.act(-1313121619))
        {
            var oSrcAttr = ElementHelper.zm(p_objElement, GetSecondaryValue().ToLowerInvariant());
            if (!string.IsNullOrEmpty(oSrcAttr))
            {
                return oSrcAttr;
            }
            return StringTable.act(-1313114423);
        }
        // Returns one StringTable key when checked and another when unchecked.
        // SimulateCheckboxClick accepts the same two keys as target states.
        if (oExtractInstructions == StringTable.act(-1313138468))
        {
            var oTypeName = GetInputType();
            string[] loc_string3 = new string[]
            {
                StringTable.act(-1313137107),
                StringTable.act(-1313137092)
            };
            if (!StringExtensions.EqualsAnyIgnoreCase(oTypeName, loc_string3))
            {
                throw new ScriptException(ErrorMessages.InvalidCheckboxTarget);
            }
            var oCheckbox = (IHTMLInputElement)p_objElement;
            if (!oCheckbox.@checked)
            {
                return StringTable.act(-1313126849);
            }
            return StringTable.act(-1313126860);
        }
        // Reads a second attribute only when the first is empty, and uses the same fallback key as
        // the attribute branch.
        if (oExtractInstructions == StringTable.act(-1313121600))
        {
            var oMetaText = ElementHelper.zm(p_objElement, StringTable.act(-1313138573));
            if (string.IsNullOrEmpty(oMetaText))
            {
                oMetaText = ElementHelper.zm(p_objElement, StringTable.act(-1313138618));
            }
            if (!string.IsNullOrEmpty(oMetaText))
            {
                return oMetaText;
            }
            return StringTable.act(-1313114423);
        }
        throw new ScriptException(StringTable.act(-1313138596));
    }

    /// <summary>
    /// Flattens a table row by row. A cell whose direct children include nested tables contributes
    /// each nested table's text, extracted recursively, instead of its own innerText. With alx()
    /// true, cells are joined with a separator, and a row separator is added between rows but not
    /// after the last one. Otherwise each row becomes a CSV line through JoinCsvValues.
    /// </summary>
    private string ExtractTextFromTable(IHTMLTable p_objTable)
    {
        var loc_Text_StringBuilder1 = new StringBuilder();
        foreach (IHTMLTableRow oRow in p_objTable.rows)
        {
            List<string> loc_List_string2 = new List<string>();
            foreach (IHTMLElement oCell in oRow.cells)
            {
                var oHasChildTables = false;
                foreach (IHTMLElement oChild in (IHTMLElementCollection)oCell.children)
                {
                    if (StringExtensions.EqualsIgnoreCase(oChild.tagName, StringTable.act(-1313137681)))
                    {
                        oHasChildTables = true;
                        var oChildTable = (IHTMLTable)oChild;
                        loc_List_string2.Add(ExtractTextFromTable(oChildTable));
                    }
                }
                if (!oHasChildTables)
                {
                    loc_List_string2.Add(oCell.innerText);
                }
            }
            if (MacroHost.GetInstance().GetAutomationHost().alx())
            {
                // The row separator is skipped when rowIndex equals rows.length - 1. For example,
                // two rows (a, b) and (c, d) give "a", separator, "b", row separator, "c",
                // separator, "d".
                loc_Text_StringBuilder1.Append(string.Join(StringTable.act(-1313141617), loc_List_string2.ToArray()) + ((oRow.rowIndex < p_objTable.rows.length - 1) ? StringTable.act(-1313137693) : string.Empty));
            }
            else
            {
                loc_Text_StringBuilder1.AppendLine(StringExtensions.JoinCsvValues(loc_List_string2, Settings.Default.UseRegionalSettings));
            }
        }
        return loc_Text_StringBuilder1.ToString();
    }

    /// <summary>
    /// Returns without changing anything for a non-select element or an empty value. Otherwise
    /// every option is deselected before the requested ones are selected. A special key selects all
    /// options. A leading '$' or '%' is removed and kept as a prefix, and the rest is split into
    /// pieces, each handled by pattern or by number.
    /// </summary>
    private void SimulateComboSelect(IHTMLElement p_objElement, string p_strValue)
    {
        var oSelect = p_objElement as IHTMLSelectElement;
        if (oSelect == null || string.IsNullOrEmpty(p_strValue))
        {
            return;
        }

        for (int i = 0; i < oSelect.length; i++)
        {
            var oOption = (IHTMLOptionElement)oSelect.item(i, 0);
            oOption.selected = false;
        }
        if (StringExtensions.EqualsIgnoreCase(p_strValue, StringTable.act(-1313137715)))
        {
            for (int i = 0; i < oSelect.length; i++)
            {
                var oOption = (IHTMLOptionElement)oSelect.item(i, 0);
                SelectOptionItem(oSelect, oOption);
            }
            return;
        }

        var oSelectionPrefix = string.Empty;
        // The prefix counts only when it is the first character; IndexOfAny must return 0, not
        // just any position.
        if (p_strValue.IndexOfAny(new[] { '$', '%' }) == 0)
        {
            oSelectionPrefix = p_strValue[0].ToString(CultureInfo.InvariantCulture);
            p_strValue = p_strValue.Remove(0, 1);
        }

        foreach (string seq in StringExtensions.SplitByDelimiters(p_strValue, StringTable.act(-1313137725) + oSelectionPrefix, StringTable.act(-1313116229), false))
        {
            // In pattern mode, the prefix is put back in front of each piece because MatchObject
            // reads the first character: '%' matches the option value and any other character
            // matches the option text.
            if (StringExtensions.EqualsAnyIgnoreCase(oSelectionPrefix, new[] { StringTable.act(-1313137701), StringTable.act(-1313137709) }))
            {
                RegExComboSelect(oSelect, oSelectionPrefix + seq);
            }
            else
            {
                NumExComboSelect(oSelect, seq);
            }
        }
    }

    /// <summary>
    /// Selects only the first option whose text or value matches the pattern. When none match, it
    /// fails with -1700, and the message includes the pattern and the option count.
    /// </summary>
    private void RegExComboSelect(IHTMLSelectElement p_objSelectObject, string p_strOption)
    {
        for (int i = 0; i < p_objSelectObject.length; i++)
        {
            var oOption = (IHTMLOptionElement)p_objSelectObject.item(i, 0);
            if (oOption != null)
            {
                if (MatchObject(oOption, p_strOption))
                {
                    SelectOptionItem(p_objSelectObject, oOption);
                    return;
                }
            }
        }

        throw new SaveAsException(this, string.Format(StringTable.act(-1313137749), p_strOption, p_objSelectObject.length), -1700, false);
    }

    /// <summary>
    /// The number is 1-based after an optional leading StringTable character is removed. For
    /// example, "3" selects item index 2. Zero raises a ScriptException, a value at or beyond the
    /// option count gives -1700, and non-numeric text gives -1700 with a different message.
    /// </summary>
    private void NumExComboSelect(IHTMLSelectElement p_objSelectObject, string pid)
    {
        var oRelativeIndex = (pid.IndexOf(StringTable.act(-1313137814)) == 0) ? pid.Remove(0, 1) : pid;
        int oAbsoluteIndex;
        if (int.TryParse(oRelativeIndex, out oAbsoluteIndex))
        {
            if (oAbsoluteIndex == 0)
            {
                throw new ScriptException(StringTable.act(-1313137822));
            }

            int oListPos = oAbsoluteIndex - 1;
            if (oListPos >= p_objSelectObject.length)
            {
                throw new SaveAsException(this, string.Format(StringTable.act(-1313137749), pid, p_objSelectObject.length), -1700);
            }
            var oOption = (IHTMLOptionElement)p_objSelectObject.item(oListPos, 0);
            if (oOption != null)
            {
                SelectOptionItem(p_objSelectObject, oOption);
                return;
            }
        }
        else
        {
            throw new SaveAsException(this, string.Format(StringTable.act(-1313137869), pid, p_objSelectObject.length), -1700);
        }
    }

    private void SelectOptionItem(IHTMLSelectElement p_objSelectObject, IHTMLOptionElement p_objEntry)
    {
        var p_objSelectElement = p_objSelectObject as IHTMLElement;
        if (p_objSelectElement == null)
        {
            return;
        }

        var oDocument = (IHTMLDocument2)p_objSelectElement.document;
        // In document modes 7 and 8, the option is selected between two clicks on the select
        // element. Other modes only set the selected flag. In both cases ElementHelper.zq then
        // receives the element and a StringTable key.
        switch (BrowserDocuments.GetDocumentMode(oDocument))
        {
            case 7:
            case 8:
                {
                    p_objSelectElement.click();
                    p_objEntry.selected = true;
                    p_objSelectElement.click();
                    break;
                }
            default:
                {
                    p_objEntry.selected = true;
                    break;
                }
        }
        ElementHelper.zq(p_objSelectElement, StringTable.act(-1313121556), false);
    }

    /// <summary>
    /// The first character of the pattern must be the prefix that SimulateComboSelect put back; it
    /// is removed before decoding. The match ignores case, and a null option text or value is
    /// matched as an empty string.
    /// </summary>
    private bool MatchObject(IHTMLOptionElement p_objOption, string p_strPattern)
    {
        var oUseValue = p_strPattern[0] == '%';
        p_strPattern = p_strPattern.Remove(0, 1);
        p_strPattern = StringExtensions.DecodeRegexPattern(p_strPattern, false);
        var relement = ((oUseValue) ? p_objOption.value : p_objOption.text) ?? string.Empty;
        PatternRegex elementFilter = new PatternRegex(p_strPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        return elementFilter.IsMatch(relement);
    }

    /// <summary>
    /// The requested state must be one of the two keys ExtractData returns for checked and
    /// unchecked. An empty state just clicks the element, and any other text fails with -1710.
    /// </summary>
    private void SimulateCheckboxClick(IHTMLElement p_objElement, string p_strState)
    {
        var oInput = (IHTMLInputElement)p_objElement;
        var oSt = new[]
        {
            StringTable.act(-1313126860),
            StringTable.act(-1313126849)
        };
        if (StringExtensions.EqualsAnyIgnoreCase(p_strState, oSt))
        {
            var oBrowserDocument = (IHTMLDocument2)p_objElement.document;
            // Below document mode 9, the checked flag is written directly from the requested
            // state, and ElementHelper.zq is then called with a StringTable key.
            if (BrowserDocuments.GetDocumentMode(oBrowserDocument) < 9)
            {
                oInput.@checked = StringExtensions.EqualsIgnoreCase(p_strState, StringTable.act(-1313126860));
                ElementHelper.zq(p_objElement, StringTable.act(-1313121512), false);
                return;
            }
            var oElementType = oInput.type.ToLowerInvariant();
            // From mode 9, one input type key always goes through ElementHelper.zq whatever the
            // requested state. The other goes through it only when the current checked flag
            // differs from the requested one. Any other type is left unchanged.
            if (oElementType == StringTable.act(-1313137931))
            {
                ElementHelper.zq(p_objElement, StringTable.act(-1313121512), false);
                return;
            }
            if (oElementType == StringTable.act(-1313137975) && oInput.@checked != StringExtensions.EqualsIgnoreCase(p_strState, StringTable.act(-1313126860)))
            {
                ElementHelper.zq(p_objElement, StringTable.act(-1313121512), false);
            }
            return;
        }
        if (string.IsNullOrEmpty(p_strState))
        {
            p_objElement.click();
            return;
        }
        throw new SaveAsException(this, string.Format(StringTable.act(-1313137960), p_strState), -1710);
    }

    /// <summary>
    /// The file must exist. The save dialog settings are pre-filled before the click: a rooted path
    /// supplies its own folder, while a relative name is placed in the event log's bgl() folder.
    /// The click is followed by a wait until a DialogClosed event arrives or the ako() limit
    /// passes.
    /// </summary>
    private void SimulateFileDownload(IHTMLElement p_objElement, string p_strFile)
    {
        if (!File.Exists(p_strFile))
        {
            throw new FileNotFoundException(string.Format(StringTable.act(-1313116147), p_strFile), p_strFile);
        }
        DialogHook loc_DialogHook1 = MacroHost.GetInstance().GetDialogHook();
        SaveDialogParams loc_SaveDialogParams1 = loc_DialogHook1.DialogSettings.dpt();
        loc_SaveDialogParams1.SetHandled(true);
        loc_SaveDialogParams1.SetFolder(Path.IsPathRooted(p_strFile) ? Path.GetDirectoryName(p_strFile) : MacroHost.GetInstance().GetEventLog().bgl());
        loc_SaveDialogParams1.SetFileName(Path.GetFileName(p_strFile));
        loc_SaveDialogParams1.SetFormat(SaveAsFormat.UseDefault);
        loc_SaveDialogParams1.SetResult(DialogResult.OK);
        var closedThisTime = false;
        // closedThisTime is local to each call, so only a dialog that closes after the handler is
        // attached ends the wait.
        EventHandler<DialogClosedEventArgs> del = (sender, e) =>
        {
            closedThisTime = true;
        };
        loc_DialogHook1.DialogClosed += del;
        try
        {
            p_objElement.click();
            MacroHost.GetInstance().GetEventRouter().WaitUntil(() => closedThisTime, MacroHost.GetInstance().GetAutomationHost().ako(), true, true);
        }
        finally
        {
            // The handler is removed in the finally block, so it does not stay attached to the
            // shared dialog hook after the step ends or fails.
            loc_DialogHook1.DialogClosed -= del;
        }
    }

    /// <summary>
    /// A null map accepts every element. Otherwise every attribute pattern must match, and an empty
    /// map also accepts, because All is true on an empty sequence.
    /// </summary>
    private bool Match(IHTMLElement p_objRootNode, ValueMap p_objContraint)
    {
        return p_objContraint == null || p_objContraint.All(t => MatchAttribute(p_objRootNode, t.Key, t.Value));
    }

    private bool MatchForm(IHTMLFormElement p_objForm, string p_strAttribute, PatternRegex p_objPattern)
    {
        // Accepts when there is no form value, no attribute name or no pattern. It also accepts
        // when the pattern matches one fixed StringTable key, so such a pattern never filters
        // forms.
        if (p_objForm == null || string.IsNullOrEmpty(p_strAttribute) || p_objPattern == null || p_objPattern.IsMatch(StringTable.act(-1313138030)))
        {
            return true;
        }

        var oValue = ElementHelper.zm((IHTMLElement)p_objForm, p_strAttribute);
        return p_objPattern.IsMatch(oValue);
    }

    private bool MatchAttribute(IHTMLElement p_objElement, string p_strAttribute, PatternRegex p_objPattern)
    {
        if (p_objElement == null || string.IsNullOrEmpty(p_strAttribute) || p_objPattern == null)
        {
            return true;
        }

        // For the text key, the element's innerText is whitespace-normalized, and a null innerText
        // becomes empty. Every other attribute name is read through ElementHelper.zm.
        var oInnerText = StringExtensions.EqualsIgnoreCase(p_strAttribute, StringTable.act(-1313125072)) ? StringExtensions.NormalizeWhitespace(p_objElement.innerText ?? string.Empty) : ElementHelper.zm(p_objElement, p_strAttribute);
        return p_objPattern.IsMatch(oInnerText);
    }

    /// <summary>
    /// Expands the position through akc().afp. When the StringTable regex matches, the relative
    /// flag is set to true and the number is taken from group 1. The number must be a non-zero
    /// integer, and negative numbers are allowed only with the regex match. For example, a plain
    /// "2" gives position 2 walking forward, and a plain "-1" raises a ScriptException.
    /// </summary>
    private void ConstructPosition(string p_strPosition, out int? p_pos, out bool? p_isStrict)
    {
        ExecutionContext loc_Context1 = MacroHost.GetInstance().GetAutomationHost();
        p_strPosition = loc_Context1.akc().afp(p_strPosition, false);
        var loc_Regex1 = new Regex(StringTable.act(-1313138077), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        var loc_Match1 = loc_Regex1.Match(p_strPosition);
        p_isStrict = loc_Match1.Success;
        if (loc_Match1.Success)
        {
            p_strPosition = loc_Match1.Groups[1].Value;
        }
        int oIntResult;
        bool loc_Result1 = int.TryParse(p_strPosition, out oIntResult);
        if (!loc_Result1 || oIntResult == 0 || (oIntResult < 0 && !loc_Match1.Success))
        {
            throw new ScriptException(StringTable.act(-1313138064));
        }
        p_pos = oIntResult;
    }

    private ValueMap ConstructXPathConstraint(string p_strXpath)
    {
        // The new map is stored in the field as well as returned. An empty filter string, or one
        // equal to the StringTable key used elsewhere for "all tags", produces an empty map that
        // accepts every element.
        _objAttributeFilters = new ValueMap();
        if (string.IsNullOrEmpty(p_strXpath) || p_strXpath == StringTable.act(-1313127842))
        {
            return _objAttributeFilters;
        }

        // Splits on a StringTable separator and drops empty pieces. Each piece must match the pair
        // regex with exactly two capture groups, an attribute and a pattern, or a ScriptException
        // names the piece.
        string[] loc_string1 = p_strXpath.Split(new string[]
            {
                StringTable.act(-1313122751)
            }, StringSplitOptions.RemoveEmptyEntries);
        Regex loc_Regex1 = new Regex(StringTable.act(-1313138146));
        foreach (string seq in loc_string1)
        {
            var loc_Match1 = loc_Regex1.Match(seq);
            if (!loc_Match1.Success || loc_Match1.Groups.Count != 3)
            {
                throw new ScriptException(string.Format(StringTable.act(-1313135197), seq));
            }
            string oAttr = loc_Match1.Groups[1].Value.ToUpperInvariant();
            string oPattern = loc_Match1.Groups[2].Value;
            // A missing pattern becomes the same StringTable key that MatchForm accepts without
            // filtering. One special token becomes an empty pattern. Anything else is decoded,
            // expanded and whitespace-normalized, in the same way that MatchAttribute normalizes
            // innerText.
            if (string.IsNullOrEmpty(oPattern))
            {
                oPattern = StringTable.act(-1313127842);
            }
            else if (oPattern == StringTable.act(-1313116229))
            {
                oPattern = string.Empty;
            }
            else
            {
                oPattern = StringExtensions.DecodeRegexPattern(oPattern, false);
                oPattern = MacroHost.GetInstance().GetAutomationHost().akc().afp(oPattern, false);
                oPattern = StringExtensions.NormalizeWhitespace(oPattern);
            }
            // For the checked-state attribute key, the pattern is replaced by "True" or "False",
            // depending on whether it equals any of three StringTable keys.
            if (StringExtensions.EqualsIgnoreCase(oAttr, StringTable.act(-1313138468)))
            {
                string[] loc_string2 = new string[]
                {
                    StringTable.act(-1313135209),
                    StringTable.act(-1313135255),
                    StringTable.act(-1313123597)
                };
                oPattern = StringExtensions.EqualsAnyIgnoreCase(oPattern, loc_string2).ToString();
            }
            _objAttributeFilters.Add(oAttr, new PatternRegex(oPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant));
        }
        return _objAttributeFilters;
    }

    /// <summary>
    /// A zero limit from amd() accepts every element. Otherwise only elements whose sourceIndex is
    /// at or below the limit count. For example, with a limit of 120, an element at 130 is
    /// rejected.
    /// </summary>
    private bool IsWithinElementLoading(IHTMLElement p_objElement)
    {
        ExecutionContext g_objProfile = MacroHost.GetInstance().GetAutomationHost();
        return g_objProfile.amd() == 0 || p_objElement.sourceIndex <= g_objProfile.amd();
    }

    #endregion

    /// <summary>
    /// Holds the message raised when checked-state extraction targets an input that is not one of
    /// the two checkbox-like types.
    /// </summary>
    private static class ErrorMessages
    {
        public static string InvalidCheckboxTarget = StringTable.act(-1313139929);
    }
}

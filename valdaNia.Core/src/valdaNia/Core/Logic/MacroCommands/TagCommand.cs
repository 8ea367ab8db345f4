/*
 * Locates one element in the target browser page and then types into it, clicks it, selects
 * options in it, uploads a file through it, saves it, or extracts a value from it, as a TAG macro
 * command. The argument text is matched once against the TAG pattern, and each property reads its
 * own group on first use, expanding variables and caching the result. DoPlay finds the element on
 * the browser tab's thread through LocateElementInWindow, which uses an XPath, a CSS selector, or
 * a POS/TYPE/ATTR/FORM search, and stores the result on the player. It then queues ProcessElement
 * asynchronously, which either extracts a value into the player's extracted text or applies
 * CONTENT according to the tag name and input type. ClearParsedState runs after every play, so the
 * next run reads its arguments again with the current variable values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.XPath;
using mshtml;
using valdaNia.Core.ComInterop;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.Logic.MacroCommands
{
	/// <summary>
	/// A TAG macro command. Each nullable or empty field below means "not read yet" and is filled
	/// by its property from the parsed argument groups.
	/// </summary>
	public class TagCommand : Command
	{
		/// <summary>
		/// The element found by the last locate. LocateElementInWindow sets it through SetElement,
		/// and ClearParsedState resets it to null.
		/// </summary>
		private IHTMLElement element;

		/// <summary>
		/// Null until ParsePos runs. ParsePos fills this field and relative together from argument
		/// group 1.
		/// </summary>
		private int? pos;

		/// <summary>
		/// True only when POS was written with a leading R, as in R2. It is filled together with
		/// pos.
		/// </summary>
		private bool? relative;

		private string tagName;

		private string tagType;

		private string formName;

		/// <summary>
		/// A Wildcard built from FormValue on first read. Null means it has not been built yet.
		/// </summary>
		private Wildcard formValueRegex;

		private string formValue;

		/// <summary>
		/// Stays null when ATTR is empty. MatchesAttributes treats a null set as matching every
		/// element.
		/// </summary>
		private Entities.Attributes attributes;

		private string xPath;

		private string selector;

		private string content;

		/// <summary>
		/// An empty string means group 7 has not been read. The Action getter falls back to CONTENT
		/// when the group is empty.
		/// </summary>
		private string action = string.Empty;

		private string extract = string.Empty;

		/// <summary>
		/// Recognises a CONTENT value that starts, after optional spaces, with one of three
		/// angle-bracket keywords, ignoring case. Only group 1, the keyword itself, is read.
		/// </summary>
		private static Regex specialContentRegex = new Regex("^\\s*content:\\s*(<extract>|<savetargetas>|<targetfilename>)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

		/// <summary>
		/// Built once by the Regex property and shared by every TagCommand instance.
		/// </summary>
		private static Regex commandRegex = null;

		private static readonly string CheckedExtractMessage = "EXTRACT=CHECKED requires a checkbox or radio button.";

		/// <summary>
		/// Input types that ApplyContent clicks without writing a value, unless the element is
		/// content-editable.
		/// </summary>
		private static readonly string[] EditableInputTypes = new string[6]
		{
			"SUBMIT",
			"RESET",
			"BUTTON",
			"IMAGE",
			"HIDDEN",
			"HTML_EDITOR"
		};

		public override string Name
		{
			get
			{
				return "TAG";
			}
		}

		protected override Regex Regex
		{
			get
			{
				if (commandRegex == null)
				{
					// Groups: 1 POS, 2 TYPE, 3 FORM, 4 ATTR, 5 XPATH, 6 SELECTOR, 7 CONTENT or
					// EXTRACT, 8 its value. The getters read them by these group numbers.
					commandRegex = new Regex(RegexConstants.TagCommand, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				}
				return commandRegex;
			}
		}

		public IHTMLElement HTMLElement
		{
			get
			{
				return element;
			}
		}

		public int Pos
		{
			get
			{
				// ParsePos either sets both pos and relative or throws BadParameterException, so
				// an invalid POS fails on the first read of Pos or Relative.
				if (!pos.HasValue)
				{
					ParsePos(GetTagArguments()[1].Value, out pos, out relative);
				}
				int? num = pos;
				return (!num.HasValue) ? 1 : num.GetValueOrDefault();
			}
			set
			{
				pos = value;
			}
		}

		public bool Relative
		{
			get
			{
				if (!relative.HasValue)
				{
					ParsePos(GetTagArguments()[1].Value, out pos, out relative);
				}
				bool? flag = relative;
				// False unless ParsePos matched the R form.
				return flag.HasValue && flag.GetValueOrDefault();
			}
			set
			{
				relative = value;
			}
		}

		public string TagName
		{
			get
			{
				// Splits TYPE at ':' into name and type, so INPUT:TEXT gives name INPUT and type
				// TEXT. Reading either property fills both. Because the check is on emptiness, a
				// TYPE without a type part is split again on every TagType read.
				if (string.IsNullOrEmpty(tagName))
				{
					StringUtils.SplitNameValue(GetTagArguments()[2].Value, out tagName, out tagType, ':');
					tagName = MacroManager.Instance.Player.Variables.ExpandVariables(tagName, false);
					tagType = MacroManager.Instance.Player.Variables.ExpandVariables(tagType, false);
				}
				return tagName;
			}
			private set
			{
				tagName = value;
			}
		}

		public string TagType
		{
			get
			{
				if (string.IsNullOrEmpty(tagType))
				{
					StringUtils.SplitNameValue(GetTagArguments()[2].Value, out tagName, out tagType, ':');
					tagName = MacroManager.Instance.Player.Variables.ExpandVariables(tagName, false);
					tagType = MacroManager.Instance.Player.Variables.ExpandVariables(tagType, false);
				}
				return tagType;
			}
			private set
			{
				tagType = value;
			}
		}

		public string FormName
		{
			get
			{
				// Splits FORM at ':' into the form's attribute name and a value pattern, so
				// NAME:login gives name NAME and pattern login. Reserved characters are restored
				// before variables are expanded, for both halves.
				if (string.IsNullOrEmpty(formName))
				{
					StringUtils.SplitNameValue(GetTagArguments()[3].Value, out formName, out formValue, ':');
					formValue = StringUtils.RestoreReservedCharacters(formValue, false);
					formValue = MacroManager.Instance.Player.Variables.ExpandVariables(formValue, false);
					formName = StringUtils.RestoreReservedCharacters(formName, false);
					formName = MacroManager.Instance.Player.Variables.ExpandVariables(formName, false);
				}
				return formName;
			}
			private set
			{
				formName = value;
			}
		}

		public Wildcard FormValueRegex
		{
			get
			{
				if (formValueRegex == null)
				{
					// The pattern is built from FormValue and kept until ClearParsedState sets it
					// back to null.
					formValueRegex = new Wildcard(FormValue);
				}
				return formValueRegex;
			}
			private set
			{
				formValueRegex = value;
			}
		}

		public string FormValue
		{
			get
			{
				if (string.IsNullOrEmpty(formValue))
				{
					StringUtils.SplitNameValue(GetTagArguments()[3].Value, out formName, out formValue, ':');
					formValue = StringUtils.RestoreReservedCharacters(formValue, false);
					formValue = MacroManager.Instance.Player.Variables.ExpandVariables(formValue, false);
					formName = StringUtils.RestoreReservedCharacters(formName, false);
					formName = MacroManager.Instance.Player.Variables.ExpandVariables(formName, false);
				}
				return formValue;
			}
			private set
			{
				formValue = value;
			}
		}

		public Entities.Attributes Attributes
		{
			get
			{
				if (attributes == null)
				{
					// ATTR is expanded with the second argument true, unlike the other groups,
					// before it is parsed into name/pattern pairs.
					string value = GetTagArguments()[4].Value;
					value = MacroManager.Instance.Player.Variables.ExpandVariables(value, true);
					// An empty ATTR leaves attributes null, so every later read tries group 4
					// again and still yields null.
					if (!string.IsNullOrEmpty(value))
					{
						attributes = ParseAttributes(value);
					}
				}
				return attributes;
			}
			private set
			{
				attributes = value;
			}
		}

		public string XPath
		{
			get
			{
				if (string.IsNullOrEmpty(xPath))
				{
					xPath = GetTagArguments()[5].Value;
					// Variables are expanded first and the surrounding quotes are removed
					// afterwards, so a quoted XPath may itself contain variables.
					xPath = MacroManager.Instance.Player.Variables.ExpandVariables(xPath, false);
					xPath = StringUtils.DequoteString(xPath);
				}
				return xPath;
			}
			private set
			{
				xPath = value;
			}
		}

		public string Selector
		{
			get
			{
				if (string.IsNullOrEmpty(selector))
				{
					selector = GetTagArguments()[6].Value;
					// Goes through the same expansion and dequoting as XPath, then through
					// RemoveDoubleBackslashesInSelector before it is passed to querySelector.
					selector = MacroManager.Instance.Player.Variables.ExpandVariables(selector, false);
					selector = StringUtils.DequoteString(selector);
					selector = StringUtils.RemoveDoubleBackslashesInSelector(selector);
				}
				return selector;
			}
			private set
			{
				selector = value;
			}
		}

		public string Action
		{
			get
			{
				if (string.IsNullOrEmpty(action))
				{
					// Group 7 holds the keyword CONTENT or EXTRACT as written in the macro. A
					// command with neither is treated as CONTENT by the next step.
					action = GetTagArguments()[7].Value;
				}
				if (string.IsNullOrEmpty(action))
				{
					action = "CONTENT";
				}
				return action;
			}
			set
			{
				action = value;
			}
		}

		public string Content
		{
			get
			{
				// Group 8 is read only when the action is CONTENT, in any case. Null means not
				// read yet, so an empty string assigned by ApplyContent or ProcessElement is kept
				// as it is.
				if (Action.ToUpperInvariant() == "CONTENT" && content == null)
				{
					content = StringUtils.RestoreReservedCharacters(GetTagArguments()[8].Value, false);
					content = MacroManager.Instance.Player.Variables.ExpandVariables(content, false);
				}
				return content;
			}
			set
			{
				content = value;
			}
		}

		public string Extract
		{
			get
			{
				// Here the action is compared exactly as written, and group 8 becomes the name of
				// the value to extract.
				if (Action == "EXTRACT" && string.IsNullOrEmpty(extract))
				{
					extract = GetTagArguments()[8].Value;
				}
				return extract;
			}
			set
			{
				extract = value;
			}
		}

		/// <summary>
		/// Cache for GetTagArguments. ClearParsedState does not reset it, so the argument text is
		/// matched only once per command instance.
		/// </summary>
		private GroupCollection tagArguments;

		/// <summary>
		/// The TAG arguments split by RegexConstants.TagCommand: 1 POS, 2 TYPE, 3 FORM, 4 ATTR,
		/// 5 XPATH, 6 SELECTOR, 7 CONTENT or EXTRACT, 8 its value. Parsed once.
		/// </summary>
		internal GroupCollection GetTagArguments()
		{
			if (tagArguments == null)
			{
				var match = System.Text.RegularExpressions.Regex.Match(GetArguments() ?? string.Empty, RegexConstants.TagCommand, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
				if (!match.Success)
					throw new MacroLoadException(string.Format(Properties.Resources.CommandInvalidArguments, this, Index + 1 + MacroManager.Instance.Player.LineNumberDelta));
				tagArguments = match.Groups;
			}
			return tagArguments;
		}

		public TagCommand()
		{
		}

		public TagCommand(string arguments)
			: base(arguments)
		{
		}

		/// <summary>
		/// Builds command text from a recorded element in the order POS, TYPE, FORM, ATTR, CONTENT,
		/// skipping empty parts. For example, pos 2, relative true, type INPUT:TEXT and attribute
		/// NAME:q give "POS=R2 TYPE=INPUT:TEXT ATTR=NAME:q ".
		/// </summary>
		public TagCommand(IHTMLElement element, int pos, bool relative, string type, string form, string attribute, string content = "")
		{
			SetElement(element);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("POS={0}{1:d} ", relative ? "R" : string.Empty, pos);
			if (!string.IsNullOrEmpty(type))
			{
				stringBuilder.AppendFormat("TYPE={0} ", type);
			}
			if (!string.IsNullOrEmpty(form))
			{
				stringBuilder.AppendFormat("FORM={0} ", form);
			}
			if (!string.IsNullOrEmpty(attribute))
			{
				stringBuilder.AppendFormat("ATTR={0} ", attribute);
			}
			if (!string.IsNullOrEmpty(content))
			{
				stringBuilder.AppendFormat("CONTENT={0}", content);
			}
			SetCommandText(stringBuilder.ToString());
		}

		/// <summary>
		/// Builds command text as CSS, then XPath, then CONTENT, skipping empty parts. The element
		/// is stored directly, so nothing has to be located for it.
		/// </summary>
		public TagCommand(IHTMLElement element, string xpath = "", string selector = "", string content = "")
		{
			SetElement(element);
			StringBuilder stringBuilder = new StringBuilder();
			if (!string.IsNullOrEmpty(selector))
			{
				stringBuilder.AppendFormat("CSS={0} ", selector);
			}
			if (!string.IsNullOrEmpty(xpath))
			{
				stringBuilder.AppendFormat("XPath={0} ", xpath);
			}
			if (!string.IsNullOrEmpty(content))
			{
				stringBuilder.AppendFormat("CONTENT={0}", content);
			}
			SetCommandText(stringBuilder.ToString());
		}

		internal void SetElement(IHTMLElement htmlElement)
		{
			element = htmlElement;
		}

		/// <summary>
		/// Locating must run on the IE tab's thread. Because an exception inside that invoked
		/// delegate would not reach this caller, it is handed back through the out parameter and
		/// rethrown here.
		/// </summary>
		protected override void DoPlay()
		{
			bool queued = false;
			try
			{
				MacroManager macroManager = MacroManager.Instance;
				MacroPlayer player = macroManager.Player;
				IHTMLWindow2 targetWindow = player.TargetWindow;
				// Without a target window nothing is attempted, and the command fails with -1910.
				if (targetWindow == null)
				{
					throw new MacroPlaybackException(this, "Unable to get the target window.", -1910);
				}
				Exception error = null;
				// LocateElementInWindow stores the element through SetElement, which is why
				// HTMLElement is checked right after this call.
				macroManager.InvokeHelper.InvokeInIETabThread(targetWindow, new System.Action(() => LocateElementInWindow(macroManager, targetWindow, out error)));
				if (error != null)
				{
					throw error;
				}
				if (HTMLElement != null)
				{
					// The element is acted on asynchronously. When the action is queued, the parsed
					// state is cleared after ProcessElement has run, not in the finally block below.
					macroManager.InvokeHelper.InvokeAsync(new System.Action(() => { try { ProcessElement(HTMLElement); } finally { ClearParsedState(); } }));
					queued = true;
				}
			}
			finally
			{
				// Reached with queued false when the window was missing, when locating reported an
				// error, or when no element was set. In those cases the parsed state is cleared
				// here.
				if (!queued)
					ClearParsedState();
			}
		}

		/// <summary>
		/// Resets the lazily read values so the next play reads its arguments again with the
		/// current variables. pos, relative, selector and the cached argument groups are not reset.
		/// </summary>
		private void ClearParsedState()
		{
			{
				Action = null;
				if (Attributes != null)
				{
					Attributes.Clear();
					Attributes = null;
				}
				Content = null;
				Extract = null;
				FormName = null;
				FormValue = null;
				FormValueRegex = null;
				SetElement(null);
				TagName = null;
				TagType = null;
				XPath = null;
			}
		}

		internal IHTMLElement LocateElement(IHTMLWindow2 window, IHTMLElement current)
		{
			string path;
			if (Relative)
			{
				path = string.Format("{0}{1}", (Pos > 0) ? "following-sibling::" : "preceding-sibling::", TagName.ToLowerInvariant());
				if (current != null)
				{
					IHTMLDocument2 document = current.document as IHTMLDocument2;
					// An element from another window's document is reported with the same -1300
					// error as an element that was not found.
					if (document != null && !object.ReferenceEquals(document.parentWindow, window))
					{
						throw new MacroPlaybackException(this, $"Unable to locate element TAG TYPE={TagType} ATTR={Attributes}.", -1300);
					}
					string xPathToNode = HtmlXPathHelper.GetXPathToNode((IHTMLDOMNode)current);
					path = string.Format("{0}/{1}", xPathToNode, path);
				}
			}
			else
			{
				path = string.Format("//{0}", TagName.ToLowerInvariant());
			}
			// The type is lowercased so it compares with the lowercase type attribute.
			path += (!string.IsNullOrEmpty(TagType)) ? string.Format("[@type=\"{0}\"]", TagType.ToLowerInvariant()) : string.Empty;
			IHTMLDocument3 document3 = IEUtils.GetDocument(window) as IHTMLDocument3;
			if (document3 == null)
			{
				throw new MacroPlaybackException(this, "Unable to get the web page.", -1900, true);
			}
			XPathNodeIterator xPathNodeIterator = new HtmlXPathNavigator(document3).Select(path);
			int count = 1;
			// The start value lies beyond every source index, so the first candidate always
			// passes. After that, each accepted candidate must lie further in the search direction
			// than the one before it.
			int lastSourceIndex = (Pos > 0) ? (-1) : int.MaxValue;
			IEnumerable<HtmlXPathNavigator> navigators = xPathNodeIterator.OfType<HtmlXPathNavigator>();
			if (Pos < 0)
			{
				navigators = navigators.Reverse();
			}
			foreach (HtmlXPathNavigator navigator in navigators)
			{
				IHTMLElement candidate = navigator.UnderlyingObject as IHTMLElement;
				IHTMLFormElement parentForm = HtmlElementHelper.GetParentForm(candidate);
				if (!MatchesAttributes(candidate, Attributes) || !MatchesForm(parentForm, FormName, FormValueRegex))
				{
					continue;
				}
				if ((Pos > 0 && candidate.sourceIndex > lastSourceIndex) || (Pos < 0 && candidate.sourceIndex < lastSourceIndex))
				{
					lastSourceIndex = candidate.sourceIndex;
					// count advances for every accepted candidate. If the |Pos|-th candidate lies
					// beyond EndOfPage, the count moves past |Pos|, no later candidate can match,
					// and the search ends in the -1300 error.
					if (count++ == Math.Abs(Pos) && IsBeforeEndOfPage(candidate))
					{
						return candidate;
					}
				}
			}
			throw new MacroPlaybackException(this, $"Unable to locate element TAG TYPE={TagType} ATTR={Attributes}.", -1300);
		}

		/// <summary>
		/// Computes the 1-based POS that would select HTMLElement. Matching elements with this
		/// TagName are counted in collection order, only those after current when current is given,
		/// and the count is returned on reaching HTMLElement. For example, the third match returns
		/// 3. It returns 0 when the element is never reached.
		/// </summary>
		internal int GetElementPosition(IHTMLDocument2 document, IHTMLElement current)
		{
			IHTMLElementCollection collection = (IHTMLElementCollection)document.all.tags(TagName);
			int length = collection.length;
			int position = 0;
			int startIndex = -1;
			if (current != null)
			{
				IHTMLElementCollection children = current.children as IHTMLElementCollection;
				// Counting starts after the last child of current, so current's descendants are
				// not counted. When no last child is returned, current's own index is used.
				IHTMLElement lastChild = children.item(children.length - 1, Type.Missing) as IHTMLElement;
				current = (lastChild ?? current);
				startIndex = current.sourceIndex;
			}
			for (int i = 0; i < length; i++)
			{
				IHTMLElement candidate = collection.item(i, Type.Missing) as IHTMLElement;
				if (candidate == null || !MatchesAttributes(candidate, Attributes))
				{
					continue;
				}
				// An empty FormName skips the form test. All other candidates must also lie after
				// startIndex, which is -1 when there is no current element.
				if ((string.IsNullOrEmpty(FormName) || MatchesForm(HtmlElementHelper.GetParentForm(candidate), FormName, FormValueRegex)) && candidate.sourceIndex > startIndex)
				{
					position++;
					if (ComUtils.ReferenceEquals(candidate, HTMLElement))
					{
						return position;
					}
				}
			}
			return 0;
		}

		internal static Entities.Attributes ParseAttributes(string value)
		{
			Entities.Attributes result = new Entities.Attributes();
			// "NULL", "*" (the lone asterisk the TAG pattern admits) or an empty value yields an
			// empty set, which matches every element.
			if (string.IsNullOrEmpty(value) || value == "NULL" || value == "*")
			{
				return result;
			}
			// Conditions are joined with "&&"; empty pieces are dropped, so "A:1&&&&B:2" gives two
			// conditions.
			string[] parts = value.Split(new string[1]
			{
				"&&"
			}, StringSplitOptions.RemoveEmptyEntries);
			// The name ends at the first ":", so in "HREF:http://a" the name is HREF and the
			// pattern is "http://a".
			Regex regex = new Regex("^([-\\w]+):(.*)$");
			foreach (string part in parts)
			{
				Match match = regex.Match(part);
				if (!match.Success || match.Groups.Count != 3)
				{
					throw new BadParameterException($"Bad Attribute Parameter: '{part}'");
				}
				// Names are uppercased so each attribute name gives one key. The Wildcard is
				// case-insensitive.
				string name = match.Groups[1].Value.ToUpperInvariant();
				string text = match.Groups[2].Value;
				// A condition such as "NAME:" with nothing after the colon is rejected. An empty
				// value has to be written as APOS_NULL, which becomes an empty pattern.
				if (string.IsNullOrEmpty(text))
				{
					throw new BadParameterException($"Bad Attribute value: '{part}'");
				}
				if (text == "APOS_NULL")
				{
					text = string.Empty;
				}
				else
				{
					text = StringUtils.RestoreReservedCharacters(text, false);
					text = MacroManager.Instance.Player.Variables.ExpandVariables(text, false);
					// MatchesAttribute applies EscapeTextContent to inner text too, so TXT
					// patterns and page text are compared in the same escaped form.
					text = StringUtils.EscapeTextContent(text);
				}
				result.Add(name, new Wildcard(text, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant));
			}
			return result;
		}

		/// <summary>
		/// Runs on the IE tab's thread, which is registered with the manager first for the
		/// IEPluginNew host. When neither XPath nor selector is given, POS/TYPE/ATTR are used. A
		/// non-empty XPath takes precedence over a selector. For XPath and selector, TagName and
		/// TagType are taken from the element found, so ApplyContent branches on the page's real
		/// tag and input type.
		/// </summary>
		private void LocateElementInWindow(MacroManager macroManager, IHTMLWindow2 window, out Exception error)
		{
			if (MacroManager.HostAppType == HostAppType.IEPluginNew)
			{
				macroManager.AddKnownIEPluginThread(Kernel32Dll.GetCurrentThreadId());
			}
			MacroPlayer player = macroManager.Player;
			error = null;
			try
			{
				if (string.IsNullOrEmpty(XPath) && string.IsNullOrEmpty(Selector))
				{
					// Boost scans element collections from LastElement. Otherwise an XPath
					// navigator is used, continuing from LastNode, and the element is read back
					// from it.
					if (player.Boost)
					{
						player.LastElement = FindElementFast(window, player.LastElement);
					}
					else
					{
						player.LastNode = FindNode(window, player.LastNode, player.LastElement);
						player.LastElement = (player.LastNode.UnderlyingObject as IHTMLElement);
					}
				}
				else if (!string.IsNullOrEmpty(XPath))
				{
					player.LastNode = FindNodeByXPath(window, XPath);
					player.LastElement = (player.LastNode.UnderlyingObject as IHTMLElement);
					if (player.LastElement != null)
					{
						TagName = player.LastElement.tagName;
						if (player.LastElement is IHTMLInputElement)
						{
							TagType = (player.LastElement as IHTMLInputElement).type;
						}
					}
				}
				else if (!string.IsNullOrEmpty(Selector))
				{
					player.LastElement = FindBySelector(window);
					if (player.LastElement != null)
					{
						TagName = player.LastElement.tagName;
						if (player.LastElement is IHTMLInputElement)
						{
							TagType = (player.LastElement as IHTMLInputElement).type;
						}
					}
				}
				SetElement(player.LastElement);
				if (HTMLElement != null)
				{
					// The element is scrolled into view before its coordinates are stored on the
					// player, so the stored point reflects the scrolled page.
					HTMLElement.scrollIntoView(false);
					player.LastElementCoordinates = HtmlElementHelper.GetElementCoordinates(HTMLElement, true);
				}
			}
			catch (Exception ex)
			{
				// When CONTENT is <EXTRACT>, a failure is swallowed: no error is returned and the
				// player's last element is left unchanged. Otherwise the last element and its
				// coordinates are reset, and any exception that is not already a
				// MacroPlaybackException is wrapped with -1300.
				if (!IsExtractContent())
				{
					player.LastElement = null;
					player.LastElementCoordinates = new Point(0, 0);
					error = (ex is MacroPlaybackException) ? ex : new MacroPlaybackException(this, ex.Message, -1300);
				}
			}
		}

		/// <summary>
		/// An exception from querySelector is treated the same as no match. Both end in -1300 with
		/// the selector text in the message.
		/// </summary>
		private IHTMLElement FindBySelector(IHTMLWindow2 window)
		{
			IDocumentSelector documentSelector = IEUtils.GetDocument(window) as IDocumentSelector;
			if (documentSelector == null)
			{
				throw new MacroPlaybackException(this, "Unable to get the web page.", -1900, true);
			}
			IHTMLElement found = null;
			try
			{
				found = documentSelector.querySelector(Selector);
			}
			catch
			{
				found = null;
			}
			if (found != null)
			{
				return found;
			}
			throw new MacroPlaybackException(this, $"Unable to locate element selector: '{Selector}'.", -1300);
		}

		/// <summary>
		/// Scans document.all.tags(TagName), or every element when TagName is *. The condition
		/// (sourceIndex - lastSourceIndex) * step &gt; 0 means strictly after for step 1 and
		/// strictly before for step -1. For example, with lastSourceIndex 10 and step -1, a
		/// candidate at 7 gives (7 - 10) * -1 = 3 and is accepted.
		/// </summary>
		private IHTMLElement FindElementFast(IHTMLWindow2 window, IHTMLElement current)
		{
			int startIndex = (Pos > 0) ? (-1) : int.MaxValue;
			IHTMLDocument2 document = IEUtils.GetDocument(window);
			if (document == null)
			{
				throw new MacroPlaybackException(this, "Unable to get the web page.", -1900, true);
			}
			if (Relative)
			{
				// A forward relative search starts after current's last child, skipping its
				// descendants. A backward search starts at current itself.
				if (Pos > 0)
				{
					IHTMLElementCollection children = (IHTMLElementCollection)current.children;
					IHTMLElement lastChild = (IHTMLElement)children.item(children.length - 1, Type.Missing);
					current = (lastChild ?? current);
				}
				startIndex = current.sourceIndex;
			}
			int count = 1;
			int lastSourceIndex = startIndex;
			int step = (Pos > 0) ? 1 : (-1);
			// An asterisk means all elements, since tags() is given a concrete tag name.
			IHTMLElementCollection collection = (TagName != "*") ? ((IHTMLElementCollection)document.all.tags(TagName)) : document.all;
			int length = collection.length;
			if (length > 0)
			{
				int first = (Pos > 0) ? 0 : length;
				int last = (Pos > 0) ? length : 0;
				for (int i = first; i != last; i += step)
				{
					IHTMLElement candidate = collection.item(i, Type.Missing) as IHTMLElement;
					if (candidate != null && MatchesAttributes(candidate, Attributes))
					{
						IHTMLFormElement parentForm = HtmlElementHelper.GetParentForm(candidate);
						if (MatchesForm(parentForm, FormName, FormValueRegex) && (candidate.sourceIndex - lastSourceIndex) * step > 0)
						{
							lastSourceIndex = candidate.sourceIndex;
							if (count++ == Math.Abs(Pos) && IsBeforeEndOfPage(candidate))
							{
								return candidate;
							}
						}
					}
				}
			}
			else if (TagName != "*")
			{
				List<IHTMLElement> list = new List<IHTMLElement>();
				foreach (IHTMLElement item in document.all)
				{
					if (StringUtils.EqualsNoCase(item.tagName, TagName))
					{
						list.Add(item);
					}
				}
				if (Pos < 0)
				{
					list.Reverse();
				}
				foreach (IHTMLElement candidate in list)
				{
					if (MatchesAttributes(candidate, Attributes))
					{
						IHTMLFormElement parentForm = HtmlElementHelper.GetParentForm(candidate);
						if (MatchesForm(parentForm, FormName, FormValueRegex) && (candidate.sourceIndex - lastSourceIndex) * step > 0)
						{
							lastSourceIndex = candidate.sourceIndex;
							if (count++ == Math.Abs(Pos) && IsBeforeEndOfPage(candidate))
							{
								return candidate;
							}
						}
					}
				}
			}
			throw new MacroPlaybackException(this, $"Unable to locate element TAG TYPE={TagType} ATTR={Attributes}.", -1300);
		}

		/// <summary>
		/// A relative search needs a navigator positioned at current. When LastNode does not point
		/// at current, a navigator is rebuilt from current, and without a current element the
		/// search fails. A non-relative search selects with // from the document root.
		/// </summary>
		private HtmlXPathNavigator FindNode(IHTMLWindow2 window, HtmlXPathNavigator node, IHTMLElement current)
		{
			string axis = "//";
			if (Relative)
			{
				if (node == null || !((IHTMLElement)node.UnderlyingObject).Equals(current))
				{
					if (current != null)
					{
						node = GetNavigatorForElement(window, current);
					}
					else
					{
						throw new MacroPlaybackException(this, $"Unable to locate element TAG TYPE={TagType} ATTR={Attributes}.", -1300);
					}
				}
				axis = ((Pos > 0) ? "following-sibling::" : "preceding-sibling::");
				current = current ?? node.UnderlyingObject as IHTMLElement;
				IHTMLDocument2 document = current.document as IHTMLDocument2;
				// A current element from a different document than the window's is reported as not
				// found.
				bool sameDocument = document.Equals(IEUtils.GetDocument(window));
				if (document != null && !sameDocument)
				{
					throw new MacroPlaybackException(this, $"Unable to locate element TAG TYPE={TagType} ATTR={Attributes}.", -1300);
				}
				HtmlXPathNavigator htmlXPathNavigator = new HtmlXPathNavigator(node);
				return SelectNode(htmlXPathNavigator, axis);
			}
			IHTMLDocument3 document3 = IEUtils.GetDocument(window) as IHTMLDocument3;
			if (document3 == null)
			{
				throw new MacroPlaybackException(this, "Unable to get the web page.", -1900, true);
			}
			HtmlXPathNavigator documentNavigator = new HtmlXPathNavigator(document3);
			return SelectNode(documentNavigator, axis);
		}

		/// <summary>
		/// Maps an element back to a navigator by computing its XPath and selecting that path. The
		/// node reached must be the same COM object as current, or the relative search cannot
		/// continue.
		/// </summary>
		private HtmlXPathNavigator GetNavigatorForElement(IHTMLWindow2 window, IHTMLElement current)
		{
			if (current != null)
			{
				string xPathToNode = HtmlXPathHelper.GetXPathToNode((IHTMLDOMNode)current);
				HtmlXPathNavigator htmlXPathNavigator = FindNodeByXPath(window, xPathToNode);
				if (!ComUtils.ReferenceEquals(htmlXPathNavigator.UnderlyingObject, current))
				{
					throw new MacroPlaybackException(this, "Relative TAG POS requires a current element");
				}
				return htmlXPathNavigator;
			}
			return null;
		}

		private HtmlXPathNavigator SelectNode(HtmlXPathNavigator navigator, string axis)
		{
			// Uses the same path form and counting as LocateElement, but returns the navigator so
			// that FindNode's caller can keep it as LastNode.
			string path = string.Format("{0}{1}", axis, TagName.ToLowerInvariant());
			path += ((!string.IsNullOrEmpty(TagType)) ? string.Format("[@type=\"{0}\"]", TagType.ToLowerInvariant()) : string.Empty);
			XPathNodeIterator xPathNodeIterator = navigator.Select(path);
			int count = 1;
			int lastSourceIndex = (Pos > 0) ? (-1) : int.MaxValue;
			IEnumerable<HtmlXPathNavigator> navigators = xPathNodeIterator.OfType<HtmlXPathNavigator>();
			if (Pos < 0)
			{
				navigators = navigators.Reverse();
			}
			foreach (HtmlXPathNavigator item in navigators)
			{
				IHTMLElement candidate = item.UnderlyingObject as IHTMLElement;
				if (!MatchesAttributes(candidate, Attributes))
				{
					continue;
				}
				IHTMLFormElement parentForm = HtmlElementHelper.GetParentForm(candidate);
				if (!MatchesForm(parentForm, FormName, FormValueRegex))
				{
					continue;
				}
				if ((Pos > 0 && candidate.sourceIndex > lastSourceIndex) || (Pos < 0 && candidate.sourceIndex < lastSourceIndex))
				{
					lastSourceIndex = candidate.sourceIndex;
					if (count++ == Math.Abs(Pos) && IsBeforeEndOfPage(candidate))
					{
						return item;
					}
				}
			}
			throw new MacroPlaybackException(this, $"Unable to locate element TAG TYPE={TagType} ATTR={Attributes}.", -1300);
		}

		private HtmlXPathNavigator FindNodeByXPath(IHTMLWindow2 window, string path)
		{
			IHTMLDocument3 document = IEUtils.GetDocument(window) as IHTMLDocument3;
			if (document == null)
			{
				throw new MacroPlaybackException(this, "Unable to get the web page.", -1900, true);
			}
			// Only the first node selected by the path is used. It must be an element and lie
			// within EndOfPage.
			HtmlXPathNavigator htmlXPathNavigator = new HtmlXPathNavigator(document).SelectSingleNode(path) as HtmlXPathNavigator;
			IHTMLElement found = null;
			if (htmlXPathNavigator != null)
			{
				found = htmlXPathNavigator.UnderlyingObject as IHTMLElement;
			}
			if (found != null && IsBeforeEndOfPage(found))
			{
				return htmlXPathNavigator;
			}
			throw new MacroPlaybackException(this, $"Unable to locate element XPath=\"{path}\".", -1300);
		}

		/// <summary>
		/// Runs later through InvokeAsync, after DoPlay has returned. EXTRACT stores the value on
		/// the player and shows it. Otherwise a CONTENT of &lt;EXTRACT&gt; is reported as -1310
		/// with Content emptied, and any other content is applied.
		/// </summary>
		private void ProcessElement(IHTMLElement htmlElement)
		{
			if (Action == "EXTRACT")
			{
				MacroPlayer player = MacroManager.Instance.Player;
				string text = ExtractValue(htmlElement);
				player.ExtractedText = text;
				player.ShowExtractedText();
			}
			else
			{
				if (IsExtractContent())
				{
					Content = string.Empty;
					throw new MacroPlaybackException(this, $"Unable to save element type={TagType} attribute={Attributes}.", -1310, false);
				}
				ApplyContent(htmlElement);
			}
			// With MarkObject on, the element gets a 3px solid border, blue for EXTRACT and orange
			// for anything else.
			if (MacroManager.Instance.Player.MarkObject)
			{
				htmlElement.style.borderColor = ((Action == "EXTRACT") ? "Blue" : "Orange");
				htmlElement.style.borderWidth = "3px";
				htmlElement.style.borderStyle = "solid";
			}
		}

		/// <summary>
		/// A special CONTENT keyword is handled first and returns early, without waiting for the
		/// page. Otherwise the tag name and input type choose how the content is applied, and the
		/// page load is waited for afterwards.
		/// </summary>
		private void ApplyContent(IHTMLElement htmlElement)
		{
			MacroPlayer player = MacroManager.Instance.Player;
			if (!string.IsNullOrEmpty(Content))
			{
				Match match = specialContentRegex.Match(Content);
				if (match.Success)
				{
					string special = match.Groups[1].Value.ToUpperInvariant();
					if (!(special == "<EXTRACT>"))
					{
						if (special == "<SAVETARGETFILENAME>")
						{
							SaveFromCache(htmlElement);
							return;
						}
						if (special == "<TARGETFILENAME>" || special == "<SAVETARGETAS>")
						{
							SaveScreenshot(htmlElement);
							return;
						}
						if (special == "<SAVESCREENSHOT>")
						{
							SaveTargetAs(htmlElement);
							return;
						}
						throw new BadParameterException($"Bad CONTENT string value: '{Content}'");
					}
					// An <EXTRACT> keyword is dropped, and the element is then handled with empty
					// content; for example, a link is clicked.
					Content = string.Empty;
				}
			}
			string upperTagName = TagName.ToUpperInvariant();
			if (upperTagName == "INPUT")
			{
				string upperTagType = TagType.ToUpperInvariant();
				if (upperTagType == "TEXT")
				{
					// TEXT and PASSWORD inputs are focused before their value is written. HIDDEN
					// inputs are written without focus.
					SetValue(htmlElement, Content, true);
				}
				else if (upperTagType == "HIDDEN")
				{
					SetValue(htmlElement, Content, false);
				}
				else if (upperTagType == "PASSWORD")
				{
					string password = Content;
					// In any nonzero encryption mode the content is decrypted first.
					// PlatformNotSupportedException shows a message box and types an empty
					// password. Any other failure stops the command with -1220.
					if ((int)player.EncryptionPasswordMode != 0)
					{
						try
						{
							password = Encryption.DecryptPassword(password, null);
						}
						catch (PlatformNotSupportedException ex)
						{
							MessageBox.Show(string.Format("Unable to decrypt password {0}.", ex.Message), AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							password = string.Empty;
						}
						catch (Exception ex2)
						{
							throw new MacroPlaybackException(this, ex2.Message, -1220, false);
						}
					}
					SetValue(htmlElement, password, true);
				}
				else if (upperTagType == "CHECKBOX" || upperTagType == "RADIO")
				{
					SetChecked(htmlElement, Content);
				}
				else if (upperTagType == "FILE")
				{
					UploadFile(htmlElement, Content);
				}
				else
				{
					// A content-editable input, or a type not in EditableInputTypes, gets its value
					// set before the click. The types listed there (buttons) are only clicked.
					IHTMLElement3 htmlElement3 = htmlElement as IHTMLElement3;
					if ((htmlElement3 != null && htmlElement3.isContentEditable) || !StringUtils.MatchesOneOf(TagType, EditableInputTypes))
					{
						SetValue(htmlElement, Content, true);
					}
					htmlElement.click();
				}
			}
			else if (upperTagName == "TEXTAREA")
			{
				SetValue(htmlElement, Content, false);
			}
			else if (upperTagName == "SELECT")
			{
				SelectOptions(htmlElement, Content);
			}
			else if (!string.IsNullOrEmpty(Content) && File.Exists(Content))
			{
				UploadFile(htmlElement, Content);
			}
			else
			{
				htmlElement.click();
			}
			WaitForPage();
		}

		/// <summary>
		/// True only when Content begins with the &lt;EXTRACT&gt; keyword, in any case.
		/// </summary>
		private bool IsExtractContent()
		{
			if (!string.IsNullOrEmpty(Content))
			{
				Match match = specialContentRegex.Match(Content);
				if (match.Success)
				{
					return match.Groups[1].Value.ToUpperInvariant() == "<EXTRACT>";
				}
			}
			return false;
		}

		private void WaitForPage()
		{
			// No page-load wait is done while the target is an HTML dialog window.
			if (MacroManager.Instance.TargetHTMLDialogWindow == null)
			{
				MacroManager.Instance.WaitHelper.WaitPageLoad(MacroManager.Instance.WebBrowser, true);
			}
		}

		private void SetValue(IHTMLElement htmlElement, string value, bool focus)
		{
			// Focus is given first, and one COMException error code from focus is ignored while
			// all others are rethrown. Between steps the message loop is pumped without removing
			// messages, so page scripts react before the next step.
			if (focus)
			{
				try
				{
					((IHTMLElement2)htmlElement).focus();
				}
				catch (COMException ex)
				{
					if (ex.ErrorCode != -2146826178)
					{
						throw;
					}
				}
				WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
			}
			try
			{
				// A failure to write the VALUE attribute is ignored, and the events below are
				// still fired.
				htmlElement.setAttribute("VALUE", value, 0);
			}
			catch (Exception)
			{
			}
			WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
			// onchange is fired first, then onfocus and onblur, so page handlers see the new
			// value.
			HtmlElementHelper.FireEvent(htmlElement, "onchange", false);
			HtmlElementHelper.FireEvents(htmlElement, new string[2] { "onfocus", "onblur" });
			WaitHelper.RunMessageLoop(PeekMessageOption.PM_NOREMOVE);
		}

		/// <summary>
		/// Copies the browser cache file for the element's SaveUrl attribute to the save location
		/// chosen from the download dialog settings, or to the downloads folder. Both dialog
		/// entries must have playback enabled. On success both are switched off, so they apply to a
		/// single save.
		/// </summary>
		private void SaveFromCache(IHTMLElement htmlElement)
		{
			string attribute = HtmlElementHelper.GetAttribute(htmlElement, "SaveUrl");
			if (string.IsNullOrEmpty(attribute))
			{
				throw new MacroPlaybackException(this, string.Format("Cannot extract the SaveUrl attribute of {0}.", htmlElement.innerText));
			}
			string cacheFileName = HtmlDocumentHelper.GetCacheFileName(attribute);
			string extension = Path.GetExtension(cacheFileName);
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(cacheFileName);
			DownloadDialogParams downloadDialogParams = MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams;
			SaveDialogParams childSaveDialogParams = downloadDialogParams.ChildSaveDialogParams;
			downloadDialogParams.DownloadPending = false;
			MacroManager.Instance.DownloadManager?.RemoveIdle();
			if (!downloadDialogParams.EnablePlayback || !childSaveDialogParams.EnablePlayback)
			{
				throw new MacroPlaybackException(this, "Download dialog was cancelled.", -1230, false);
			}
			string saveAsFileName = StringUtils.GetSaveAsFileName(childSaveDialogParams.Directory, childSaveDialogParams.FileName, MacroManager.Instance.Directories.FolderDownloads, fileNameWithoutExtension, extension);
			try
			{
				File.Copy(cacheFileName, saveAsFileName, true);
				downloadDialogParams.EnablePlayback = false;
				childSaveDialogParams.EnablePlayback = false;
			}
			catch (Exception ex)
			{
				throw new MacroPlaybackException(this, $"Unable to save '{saveAsFileName}'. {ex.Message}");
			}
		}

		private void SaveScreenshot(IHTMLElement htmlElement)
		{
			DownloadDialogParams downloadDialogParams = MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams;
			SaveDialogParams childSaveDialogParams = downloadDialogParams.ChildSaveDialogParams;
			downloadDialogParams.DownloadPending = false;
			MacroManager.Instance.DownloadManager?.RemoveIdle();
			// The file name is the tag name plus the current time, with a .png extension, passed
			// to the same save-location logic as SaveFromCache.
			string fileNameWithoutExtension = $"{htmlElement.tagName}_{DateTime.Now}";
			string fileExtension = ".png";
			if (!downloadDialogParams.EnablePlayback || !childSaveDialogParams.EnablePlayback)
			{
				throw new MacroPlaybackException(this, "Download dialog was cancelled.", -1230, false);
			}
			string saveAsFileName = StringUtils.GetSaveAsFileName(childSaveDialogParams.Directory, childSaveDialogParams.FileName, MacroManager.Instance.Directories.FolderDownloads, fileNameWithoutExtension, fileExtension);
			IHTMLElement2 htmlElement2 = htmlElement as IHTMLElement2;
			if (htmlElement2 == null)
			{
				throw new MacroPlaybackException(this, $"Cannot save screenshot of {TagType}.", MacroErrorCodes.CannotSaveElementScreenshot);
			}
			// The element's border is widened to 3px during the capture and restored in the
			// finally block, whether or not saving succeeds.
			string borderWidth = htmlElement.style.borderWidth;
			htmlElement.style.borderWidth = "3px";
			try
			{
				ScreenshotHelper.SaveElementImage(htmlElement2, saveAsFileName);
				downloadDialogParams.EnablePlayback = false;
				childSaveDialogParams.EnablePlayback = false;
			}
			catch (Exception ex)
			{
				throw new MacroPlaybackException(this, $"Unable to save '{saveAsFileName}'. {ex.Message}");
			}
			finally
			{
				htmlElement.style.borderWidth = borderWidth;
			}
		}

		/// <summary>
		/// Sends the IE server window a message carrying the element's coordinates, then a second
		/// message with a fixed command id. Before the second message, and only if the download
		/// dialog is not already enabled, the dialog settings are set to close automatically and
		/// save into the downloads folder in Mht format.
		/// </summary>
		private void SaveTargetAs(IHTMLElement htmlElement)
		{
			Point elementCoordinates = HtmlElementHelper.GetElementCoordinates(htmlElement, true);
			bool isInternetExplorerPlugin = MacroManager.HostAppType == HostAppType.IEPluginNew || MacroManager.HostAppType == HostAppType.IEPluginOld;
			IntPtr ieServerHwnd = IEUtils.GetIEServerHwnd(MacroManager.Instance.WebBrowserHwnd, isInternetExplorerPlugin, true);
			User32Dll.SendMessage(ieServerHwnd, 516u, (IntPtr)2, (IntPtr)Macros.MakeLong(elementCoordinates.X, elementCoordinates.Y));
			IntPtr commandId = (IntPtr)2268;
			DownloadDialogParams downloadDialogParams = MacroManager.Instance.DialogHook.DialogSettings.DownloadDialogParams;
			if (!downloadDialogParams.EnablePlayback)
			{
				downloadDialogParams.EnablePlayback = true;
				downloadDialogParams.AutoCloseDialog = true;
				downloadDialogParams.Wait = true;
				downloadDialogParams.DialogResult = DialogResult.OK;
				SaveDialogParams childSaveDialogParams = downloadDialogParams.ChildSaveDialogParams;
				childSaveDialogParams.EnablePlayback = true;
				childSaveDialogParams.Directory = MacroManager.Instance.Directories.FolderDownloads;
				childSaveDialogParams.FileName = string.Empty;
				childSaveDialogParams.FileFormat = SaveAsFormat.Mht;
				childSaveDialogParams.DialogResult = DialogResult.OK;
			}
			User32Dll.SendMessage(ieServerHwnd, 273u, commandId, IntPtr.Zero);
			MacroManager.Instance.WaitHelper.Wait(100.0, false);
		}

		private string ExtractValue(IHTMLElement htmlElement)
		{
			// Matched exactly as written: uppercase keywords, lowercase href and src. Any other
			// value is read as an attribute name. An empty or null result becomes an empty string.
			switch (Extract)
			{
			case "TXTALL":
				if (TagName.ToUpperInvariant() == "SELECT")
				{
					IHTMLSelectElement selectElement = (IHTMLSelectElement)htmlElement;
					List<string> options = new List<string>();
					foreach (HTMLOptionElement option in selectElement)
					{
						options.Add(option.text);
					}
					// Option texts are joined with a pipe, so options One, Two and Three give
					// One|Two|Three.
					return string.Join("|", options.ToArray());
				}
				throw new BadParameterException("TXTALL can only be extracted from SELECT elements.");
			case "TXT":
			{
				string text = string.Empty;
				string upperTagName = TagName.ToUpperInvariant();
				if (upperTagName == "INPUT")
				{
					text = HtmlElementHelper.GetAttribute(htmlElement, "value");
				}
				else if (upperTagName == "TEXTAREA")
				{
					text = ((IHTMLTextAreaElement)htmlElement).value;
				}
				else if (upperTagName == "SELECT")
				{
					IHTMLSelectElement selectElement = (IHTMLSelectElement)htmlElement;
					int selectedIndex = selectElement.selectedIndex;
					// A selectedIndex of -1 means no option is selected, and the text stays empty.
					if (selectedIndex >= 0)
					{
						text = ((IHTMLOptionElement)selectElement.item(selectedIndex, 0)).text;
					}
				}
				else if (upperTagName == "TABLE")
				{
					text = ExtractTable((IHTMLTable)htmlElement);
				}
				else
				{
					text = htmlElement.innerText;
				}
				if (!string.IsNullOrEmpty(text))
				{
					return text;
				}
				return string.Empty;
			}
			case "HTM":
				// Unquoted href and src values in the outer HTML are wrapped in double quotes: <a
				// href=a.html> becomes <a href="a.html">. Values that already start with a quote
				// or APOS_ are left alone.
				return Regex.Replace(htmlElement.outerHTML, "(?<=href|src)[\\s\\n]*=[\\s\\n]*(?!APOS_|[\"'])(.+?)(?!APOS_|[\"'])[\\s\\n]*(?=>|[\\s\\n]\\w+[\\s\\n]*=[\\s\\n]*[\"'])", "=\"$1\"");
			case "href":
			case "src":
			{
				string attribute = HtmlElementHelper.GetAttribute(htmlElement, Extract.ToLowerInvariant());
				if (!string.IsNullOrEmpty(attribute))
				{
					return attribute;
				}
				return string.Empty;
			}
			case "CHECKED":
				if (!StringUtils.MatchesOneOf(TagType, new string[2] { "CHECKBOX", "RADIO" }))
				{
					throw new BadParameterException(CheckedExtractMessage);
				}
				// Returns the same two tokens that SetChecked accepts as CONTENT, so an extracted
				// state can be replayed.
				if (!((IHTMLInputElement)htmlElement).@checked)
				{
					return "!NOT_CHECKED";
				}
				return "CHECKED";
			case "TITLE":
			{
				// Falls back to the alt attribute when title is empty.
				string title = HtmlElementHelper.GetAttribute(htmlElement, "title");
				if (string.IsNullOrEmpty(title))
				{
					title = HtmlElementHelper.GetAttribute(htmlElement, "alt");
				}
				if (!string.IsNullOrEmpty(title))
				{
					return title;
				}
				return string.Empty;
			}
			default:
			{
				string value = HtmlElementHelper.GetAttribute(htmlElement, Extract);
				if (!string.IsNullOrEmpty(value))
				{
					return value;
				}
				return string.Empty;
			}
			}
		}

		/// <summary>
		/// Produces one line per row. A cell that holds tables adds one entry per nested table,
		/// each extracted recursively, instead of its own text. For the scripting interface, cells
		/// are joined with |~| and rows are separated by CRLF, with none after the last row.
		/// Otherwise each row becomes a CSV line that follows the regional-settings option.
		/// </summary>
		private string ExtractTable(IHTMLTable table)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (IHTMLTableRow row in table.rows)
			{
				List<string> list = new List<string>();
				foreach (IHTMLElement cell in row.cells)
				{
					bool hasNestedTable = false;
					foreach (IHTMLElement child in (IHTMLElementCollection)cell.children)
					{
						if (StringUtils.EqualsNoCase(child.tagName, "TABLE"))
						{
							hasNestedTable = true;
							IHTMLTable nestedTable = (IHTMLTable)child;
							list.Add(ExtractTable(nestedTable));
						}
					}
					if (!hasNestedTable)
					{
						list.Add(cell.innerText);
					}
				}
				if (MacroManager.Instance.Player.ScriptingInterface)
				{
					stringBuilder.Append(string.Join("|~|", list.ToArray()) + ((row.rowIndex < table.rows.length - 1) ? "\r\n" : string.Empty));
				}
				else
				{
					stringBuilder.AppendLine(StringUtils.FormatListToCsv(list, Settings.Default.UseRegionalSettings));
				}
			}
			return stringBuilder.ToString();
		}

		private void SelectOptions(IHTMLElement htmlElement, string value)
		{
			IHTMLSelectElement selectElement = htmlElement as IHTMLSelectElement;
			// A non-select element or empty content leaves the selection untouched.
			if (selectElement == null || string.IsNullOrEmpty(value))
			{
				return;
			}
			// Every option is cleared first, so only the options named in this command end up
			// selected.
			for (int i = 0; i < selectElement.length; i++)
			{
				((IHTMLOptionElement)selectElement.item(i, 0)).selected = false;
			}
			// !NEW_DEFAULT_STATE selects each option in turn through SelectOption, firing onchange
			// for each one.
			if (StringUtils.EqualsNoCase(value, "!NEW_DEFAULT_STATE"))
			{
				for (int j = 0; j < selectElement.length; j++)
				{
					IHTMLOptionElement optionElement = (IHTMLOptionElement)selectElement.item(j, 0);
					SelectOption(selectElement, optionElement);
				}
				return;
			}
			string prefix = string.Empty;
			// A leading $ matches option text and a leading % matches option value. Without
			// either, the pieces are 1-based indices. The prefix is stripped before splitting and
			// put back on each piece for OptionMatches.
			if (value.IndexOfAny(new char[2]
			{
				'$',
				'%'
			}) == 0)
			{
				prefix = value[0].ToString(CultureInfo.InvariantCulture);
				value = value.Remove(0, 1);
			}
			// The separator is a double quote followed by the prefix. Each piece is selected in
			// turn, which allows several options to be selected.
			string[] parts = StringUtils.Split(value, "\"" + prefix, "APOS_NULL", false);
			foreach (string part in parts)
			{
				if (StringUtils.MatchesOneOf(prefix, new string[2] { "$", "%" }))
				{
					SelectOptionByText(selectElement, prefix + part);
				}
				else
				{
					SelectOptionByIndex(selectElement, part);
				}
			}
		}

		private void SelectOptionByText(IHTMLSelectElement selectElement, string value)
		{
			for (int i = 0; i < selectElement.length; i++)
			{
				IHTMLOptionElement optionElement = (IHTMLOptionElement)selectElement.item(i, 0);
				if (optionElement != null && OptionMatches(optionElement, value))
				{
					SelectOption(selectElement, optionElement);
					return;
				}
			}
			throw new MacroPlaybackException(this, $"Unable to locate option '{value}' of {selectElement.length} options.", -1700, true);
		}

		private void SelectOptionByIndex(IHTMLSelectElement selectElement, string value)
		{
			int index;
			// Indices are 1-based, with an optional #, so #3 selects item 2. Zero or a non-number
			// is a bad parameter, and an index past the end gives -1700.
			if (int.TryParse((value.IndexOf("#") == 0) ? value.Remove(0, 1) : value, out index))
			{
				if (index == 0)
				{
					throw new BadParameterException("Bad CONTENT value.");
				}
				index--;
				if (index >= selectElement.length)
				{
					throw new MacroPlaybackException(this, $"Unable to locate option '{value}' of {selectElement.length} options.", -1700, true);
				}
				IHTMLOptionElement optionElement = (IHTMLOptionElement)selectElement.item(index, 0);
				if (optionElement != null)
				{
					SelectOption(selectElement, optionElement);
				}
				return;
			}
			throw new BadParameterException("Bad CONTENT value.");
		}

		private void SelectOption(IHTMLSelectElement selectElement, IHTMLOptionElement optionElement)
		{
			IHTMLElement htmlElement = selectElement as IHTMLElement;
			if (htmlElement == null)
			{
				return;
			}
			// In document modes 7 and 8 the select is clicked before and after the option is set.
			// onchange is fired in every mode.
			int documentMode = IEUtils.GetIEDocumentMode((IHTMLDocument2)htmlElement.document);
			if (documentMode >= 7 && documentMode <= 8)
			{
				htmlElement.click();
				optionElement.selected = true;
				htmlElement.click();
			}
			else
			{
				optionElement.selected = true;
			}
			HtmlElementHelper.FireEvent(htmlElement, "onchange", false);
		}

		private bool OptionMatches(IHTMLOptionElement optionElement, string value)
		{
			// The first character decides the match: % compares against the value, and anything
			// else, such as $, against the text. The pattern is a case-insensitive Wildcard, so
			// $Blue* matches the text "Blue sky".
			bool matchValue = value[0] == '%';
			value = value.Remove(0, 1);
			value = StringUtils.RestoreReservedCharacters(value, false);
			string optionText = matchValue ? optionElement.value : optionElement.text;
			if (optionText == null)
			{
				optionText = string.Empty;
			}
			Wildcard wildcard = new Wildcard(value, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			return wildcard.IsMatch(optionText);
		}

		private void SetChecked(IHTMLElement htmlElement, string value)
		{
			IHTMLInputElement inputElement = (IHTMLInputElement)htmlElement;
			if (StringUtils.MatchesOneOf(value, new string[2] { "CHECKED", "!NOT_CHECKED" }))
			{
				// Below document mode 9, checked is set directly. From mode 9 on, the element is
				// clicked (which checks it and fires its events), for a checkbox only when the
				// state would differ.
				if (IEUtils.GetIEDocumentMode((IHTMLDocument2)htmlElement.document) < 9)
				{
					inputElement.@checked = StringUtils.EqualsNoCase(value, "CHECKED");
					HtmlElementHelper.FireEvent(htmlElement, "onchange", false);
					return;
				}
				string inputType = inputElement.type.ToLowerInvariant();
				if (inputType == "radio")
				{
					htmlElement.click();
					return;
				}
				if (inputType != "checkbox")
				{
					return;
				}
				if (inputElement.@checked != StringUtils.EqualsNoCase(value, "CHECKED"))
				{
					htmlElement.click();
				}
			}
			else
			{
				// Empty content just clicks the element. Any value other than the two state tokens
				// fails with -1710.
				if (string.IsNullOrEmpty(value))
				{
					htmlElement.click();
					return;
				}
				throw new MacroPlaybackException(this, $"Unable to check element TAG CONTENT={value}.", -1710);
			}
		}

		private void UploadFile(IHTMLElement htmlElement, string fileName)
		{
			// A relative path is looked up in the downloads folder, the folder the dialog gets.
			fileName = Path.Combine(MacroManager.Instance.Directories.FolderDownloads, fileName);
			// The combined path must exist before the dialog is prepared, or FileNotFoundException
			// is thrown.
			if (!File.Exists(fileName))
			{
				throw new FileNotFoundException($"Unable to find file '{fileName}'.", fileName);
			}
			DialogHook dialogHook = MacroManager.Instance.DialogHook;
			SaveDialogParams saveDialogParams = dialogHook.DialogSettings.SaveDialogParams;
			// The save dialog settings carry the folder and file name that the dialog hook enters
			// into the file dialog opened by the click.
			saveDialogParams.EnablePlayback = true;
			saveDialogParams.Directory = (Path.IsPathRooted(fileName) ? Path.GetDirectoryName(fileName) : MacroManager.Instance.Directories.FolderDownloads);
			saveDialogParams.FileName = Path.GetFileName(fileName);
			saveDialogParams.FileFormat = SaveAsFormat.UseDefault;
			saveDialogParams.DialogResult = DialogResult.OK;
			bool finished = false;
			// Set when the dialog hook reports a closed dialog. WaitUntil polls this flag until it
			// is set or the page timeout runs out.
			EventHandler<DialogClosedEventArgs> value = delegate
			{
				finished = true;
			};
			dialogHook.DialogClosed += value;
			if (dialogHook.IEUploadDialogWatcher != null)
			{
				dialogHook.IEUploadDialogWatcher.StartWatching();
			}
			// Exceptions from the click or the wait are swallowed. The handler is removed in every
			// case.
			try
			{
				htmlElement.click();
				MacroManager.Instance.WaitHelper.WaitUntil(() => finished, MacroManager.Instance.Player.TimeoutPage, true, true, true);
			}
			catch (Exception)
			{
			}
			finally
			{
				dialogHook.DialogClosed -= value;
			}
		}

		private bool MatchesAttributes(IHTMLElement htmlElement, Entities.Attributes attributeSet)
		{
			// A null set matches every element, and so does an empty set, since All on no pairs is
			// true. Otherwise every name/pattern pair must match.
			return attributeSet == null || attributeSet.All((KeyValuePair<string, Wildcard> i) => MatchesAttribute(htmlElement, i.Key, i.Value));
		}

		private bool MatchesForm(IHTMLFormElement form, string name, Wildcard valuePattern)
		{
			// The form test passes when there is no parent form, no name or no pattern. It also
			// passes when the pattern matches the literal text nofmname, which turns the form
			// filter off.
			if (form == null || string.IsNullOrEmpty(name) || valuePattern == null || valuePattern.IsMatch("nofmname"))
			{
				return true;
			}
			string attribute = HtmlElementHelper.GetAttribute((IHTMLElement)form, name);
			return valuePattern.IsMatch(attribute);
		}

		private bool MatchesAttribute(IHTMLElement htmlElement, string name, Wildcard valuePattern)
		{
			if (htmlElement == null || string.IsNullOrEmpty(name) || valuePattern == null)
			{
				return true;
			}
			string text;
			// TXT is a pseudo attribute for the element's inner text, escaped to match how
			// ParseAttributes builds patterns.
			if (!StringUtils.EqualsNoCase(name, "TXT"))
			{
				text = HtmlElementHelper.GetAttribute(htmlElement, name);
			}
			else
			{
				text = StringUtils.EscapeTextContent(htmlElement.innerText ?? string.Empty);
			}
			return valuePattern.IsMatch(text);
		}

		private void ParsePos(string value, out int? position, out bool? isRelative)
		{
			value = MacroManager.Instance.Player.Variables.ExpandVariables(value, false);
			// R3 gives relative +3, R-2 gives relative -2, and 4 gives absolute 4. Zero in either
			// form, or a negative number without R, is a BadParameterException.
			Regex regex = new Regex("^\\s*R([+-]?\\d+)\\s*$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			Match match = regex.Match(value);
			isRelative = match.Success;
			if (match.Success)
			{
				value = match.Groups[1].Value;
			}
			int number;
			if (!int.TryParse(value, out number) || number == 0 || (number < 0 && !match.Success))
			{
				throw new BadParameterException("Bad POS parameter.");
			}
			position = number;
		}

		private bool IsBeforeEndOfPage(IHTMLElement htmlElement)
		{
			MacroPlayer player = MacroManager.Instance.Player;
			// An EndOfPage of 0 means no limit. Otherwise an element's source index may not exceed
			// it.
			return player.EndOfPage == 0 || !(htmlElement.sourceIndex > player.EndOfPage);
		}
	}
}

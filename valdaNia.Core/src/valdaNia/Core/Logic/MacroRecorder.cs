/*
 * Records what a user does in a hosted Internet Explorer browser control as a list of macro
 * commands. Start resets the macro, writes version, tab and URL header commands, attaches the
 * recorder to the page, and subscribes to dialog-hook and browser-replacement events; Stop removes
 * those subscriptions and detaches. DOM events (mousedown, click, change) go through OnHtmlEvent
 * to HandleElementClick or HandleElementChange, then RecordElementState, then RecordTagCommand,
 * which adds frame and tag commands and raises MacroUpdated. Each element is identified by tag
 * type, enclosing form, an attribute string and a 1-based position found by replaying a TagCommand
 * lookup. Dialog-close events add dialog-handling commands, mostly at the index of the most recent
 * tag or URL command. LastElement, LastMouseElement and LastFrameIdentifier carry context from one
 * event to the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using valdaNia.Core.DialogManager.Entities.DialogParams;
using valdaNia.Core.DialogManager.Entities.Enums;
using valdaNia.Core.DialogManager.Helpers;
using valdaNia.Core.DialogManager.Logic;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic.MacroCommands;
using valdaNia.Core.Helpers;
using mshtml;
using SHDocVw;
namespace valdaNia.Core.Logic
{
	public partial class MacroRecorder
	{
		public static class Constants
		{
			public const double SkipRecordingLimit = 20;
			/// <summary>
			/// The {0} placeholder is filled with the number of the tab that has focus.
			/// </summary>
			public const string MsgCloseOtherTabsConfirmation = "Currently TAB {0} has the focus. Click OK to make the current tab the first tab, close all other tabs and start a new recording session or click CANCEL to continue at the current position";
			/// <summary>
			/// Frame identifier of the top-level document, in the same "F=n" form that
			/// GetFrameIdentifier produces.
			/// </summary>
			public const string DefaultFrameIdentifier = "F=0";
			public const string MsgEncryptionNotSupported = "Encryption is not supported in this OS. {0}";
			public const string CommentDialogShown = "Dialog shown";
		}
		/// <summary>
		/// Backing field; the setter re-attaches the recorder when the mode changes during a
		/// recording.
		/// </summary>
		private RecordClickMode recordClickMode;
		private DSRecordMode dsRecordMode;
		/// <summary>
		/// Event proxies attached to the current page and its frames, kept so that
		/// DetachDocumentEvents can detach all of them at once and AttachDocumentEvents can skip
		/// sources that already have one.
		/// </summary>
		private readonly List<HtmlEventProxy> eventProxies = new List<HtmlEventProxy>();
		/// <summary>
		/// Window handle given to Start, kept so the recorder can be attached again after a mode
		/// change or a browser swap.
		/// </summary>
		private IntPtr recorderHwnd = IntPtr.Zero;
		public MacroRecorder()
		{
			// By default every element is recorded and timing is added.
			this.RecordAllElements = true;
			this.DSAddTiming = true;
		}
		/// <summary>
		/// The manager that owns this recorder; it is still being built when this runs.
		/// </summary>
		public MacroRecorder(MacroManager macroManager)
			: this()
		{
			// The other members reach the manager through MacroManager.Instance rather than
			// through this property.
			this.MacroManager = macroManager;
		}
		public MacroManager MacroManager { get; private set; }
		public Macro CurrentMacro { get; set; }
		public string LastFrameIdentifier { get; set; }
		private DateTime? CurrentOnLoadRecordingTime { get; set; }
		private IHTMLElement LastActiveElement { get; set; }
		private IHTMLElement LastMouseElement { get; set; }
		public IHTMLElement LastElement { get; set; }
		public RecordClickMode RecordClickMode
		{
			get
			{
				return this.recordClickMode;
			}
			set
			{
				// The recorder is detached with the old mode and attached with the new one; the
				// field is only overwritten afterwards, so DetachRecorder still gets the mode it
				// was attached with.
				if (this.recordClickMode != value)
				{
					if (MacroManager.Instance.Mode == PlayRecordMode.Recording)
					{
						DetachRecorder(MacroManager.Instance.WebBrowser, this.recordClickMode);
						AttachRecorder(MacroManager.Instance.WebBrowser, value, MacroManager.Instance.WebBrowserHwnd, this.recorderHwnd);
					}
					this.recordClickMode = value;
				}
			}
		}
		public bool RecordAllElements { get; set; }
		public DSRecordMode DSRecordMode
		{
			get
			{
				return this.dsRecordMode;
			}
			set
			{
				if (this.dsRecordMode != value)
				{
					// While recording, the compression flag is passed to the direct-screen
					// recorder for this process; it is true only for MouseClicks mode.
					if (MacroManager.Instance.Mode == PlayRecordMode.Recording)
					{
						int id = Process.GetCurrentProcess().Id;
						DirectScreenApi.HKRecord_SetCompression(MacroManager.Instance.WebBrowser, (uint)id, value == DSRecordMode.MouseClicks);
					}
					this.dsRecordMode = value;
				}
			}
		}
		public bool DSAddTiming { get; set; }
		public bool RecordingSuppressed { get; set; }
		public bool RelativeSelection { get; set; }
		public event MacroUpdatedEventHandler MacroUpdated;
		public event RecorderWaitProgressEventHandler WaitProgress;
		public event HtmlElementClickedEventHandler HtmlElementClicked;
		/// <summary>
		/// Builds the tag type used in TAG commands, for example input type="text" gives
		/// "INPUT:TEXT"; when type is missing or equals the tag name (case-insensitive), only the
		/// upper-cased tag name is returned, so an A without type gives "A".
		/// </summary>
		public static string GetTagTypeString(IHTMLElement element)
		{
			string type = HtmlElementHelper.GetAttribute(element, "type");
			if (string.IsNullOrEmpty(type) || StringUtils.EqualsNoCase(type, element.tagName))
			{
				return element.tagName.ToUpperInvariant();
			}
			return string.Format("{0}:{1}", element.tagName, type).ToUpper();
		}
		/// <summary>
		/// Used in Expert mode: the inner text as TXT (skipped for forms), then every specified
		/// attribute as NAME:value, joined with "&amp;"; attributes whose formatted value is empty
		/// are left out.
		/// </summary>
		public static string GetAllAttributes(IHTMLElement element)
		{
			List<string> list = new List<string>();
			if (!(element is IHTMLFormElement) && !string.IsNullOrEmpty(element.innerText))
			{
				list.Add(MacroRecorder.FormatProperty("TXT", StringUtils.EscapeTextContent(element.innerText)));
			}
			IEnumerable<string> specifiedAttributes = HtmlDocumentHelper.GetSpecifiedAttributes(element);
			foreach (string item in specifiedAttributes)
			{
				string text = MacroRecorder.GetAttributeProperty(element, item, null);
				if (!string.IsNullOrEmpty(text))
				{
					list.Add(text);
				}
			}
			return string.Join("&", list.ToArray());
		}
		/// <summary>
		/// Falls back to "EMPTY" when no property identifies the element.
		/// </summary>
		public static string GetIdentifyingElementProperty(IHTMLElement element, string excludeValue = null)
		{
			string text = MacroRecorder.FindIdentifyingProperty(element, excludeValue);
			if (string.IsNullOrEmpty(text))
			{
				return "EMPTY";
			}
			return text;
		}
		/// <summary>
		/// Falls back to "NAME:undefForm" when the form has no identifying property.
		/// </summary>
		public static string GetIdentifyingFormProperty(IHTMLFormElement formElement)
		{
			string text = MacroRecorder.FindIdentifyingProperty(formElement as IHTMLElement, null);
			if (string.IsNullOrEmpty(text))
			{
				return "NAME:undefForm";
			}
			return text;
		}
		/// <summary>
		/// Returns the first non-empty match in this order: id, name, src, action, text, type, then
		/// the inner text as TXT (not for forms), then "custom". A value that equals excludeValue
		/// (case-insensitive) is skipped, so the content being recorded is not used to identify its
		/// own element. For example, an input with id="q" gives "ID:q".
		/// </summary>
		private static string FindIdentifyingProperty(IHTMLElement element, string excludeValue)
		{
			string[] array = new string[]
			{
				"id",
				"name",
				"src",
				"action",
				"text",
				"type"
			};
			// Each entry may list several attribute names separated by ';' (see
			// GetAttributeProperties).
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				string propertyName = array2[i];
				string text = MacroRecorder.GetAttributeProperties(element, propertyName, excludeValue);
				if (!string.IsNullOrEmpty(text))
				{
					return text;
				}
			}
			string text2 = StringUtils.EscapeTextContent(element.innerText);
			if (!(element is IHTMLFormElement) && !string.IsNullOrEmpty(text2) && (string.IsNullOrEmpty(excludeValue) || !StringUtils.EqualsNoCase(text2, excludeValue)))
			{
				return MacroRecorder.FormatProperty("TXT", text2);
			}
			text2 = MacroRecorder.GetAttributeProperties(element, "custom", excludeValue);
			if (!string.IsNullOrEmpty(text2))
			{
				return text2;
			}
			return string.Empty;
		}
		/// <summary>
		/// Trims the value and replaces reserved characters; if nothing is left it returns an empty
		/// string, so callers treat the property as absent, otherwise it returns "NAME:value".
		/// </summary>
		private static string FormatProperty(string name, string value)
		{
			value = value.Trim();
			value = StringUtils.ReplaceReservedCharacters(value);
			if (value.Length <= 0)
			{
				return string.Empty;
			}
			return string.Format("{0}:{1}", name, value);
		}
		private static string GetAttributeProperty(IHTMLElement element, string attributeName, string excludeValue)
		{
			// The name is upper-cased both for the lookup and for the output, so "id" yields
			// "ID:...".
			attributeName = attributeName.ToUpperInvariant();
			string attribute = HtmlElementHelper.GetAttribute(element, attributeName);
			if (!string.IsNullOrEmpty(excludeValue) && StringUtils.EqualsNoCase(attribute, excludeValue))
			{
				return string.Empty;
			}
			return MacroRecorder.FormatProperty(attributeName, attribute);
		}
		/// <summary>
		/// Splits the names on ';' and joins the non-empty results with "&amp;"; for example
		/// "id;name" with both attributes set gives "ID:a&amp;NAME:b".
		/// </summary>
		private static string GetAttributeProperties(IHTMLElement element, string attributeNames, string excludeValue)
		{
			return string.Join("&", (from attributeName in attributeNames.Split(new char[]
			{
				';'
			})
			select MacroRecorder.GetAttributeProperty(element, attributeName, excludeValue) into property
			where !string.IsNullOrEmpty(property)
			select property).ToArray<string>());
		}
		/// <summary>
		/// Starts a recording into the macro; its only caller (MacroManager.RecordStart) passes
		/// append = false, a new recording, which is what this does.
		/// </summary>
		public void Start(Macro macro, IntPtr recorderHwnd, bool append)
		{
			Start(macro, recorderHwnd);
		}
		/// <summary>
		/// Order matters: player settings and recorder state are reset and the macro's commands
		/// cleared before the header commands are written, and the recorder is attached only after
		/// the header so that recorded events land after it.
		/// </summary>
		public void Start(Macro macro, IntPtr recorderHwnd)
		{
			// The password encryption mode is copied from settings so that recorded passwords
			// follow it.
			MacroManager.Instance.Player.EncryptionPasswordMode = Settings.Default.EncryptionPasswordMode;
			MacroManager.Instance.Player.ExtractDialog = false;
			// Resetting to the top frame makes the first element recorded inside a frame emit a
			// FRAME command.
			this.LastFrameIdentifier = "F=0";
			this.LastElement = null;
			this.LastMouseElement = null;
			this.recorderHwnd = recorderHwnd;
			this.CurrentMacro = macro;
			this.CurrentMacro.Commands.Clear();
			this.CurrentMacro.AddCommand(new VersionCommand(string.Format("BUILD={0}", VersionHelper.CoreVersion)), true, -1);
			// When tab 1 has focus, OPEN and T=1 are written; otherwise the user is asked, and OK
			// writes OPEN and stops the player, while Cancel writes no tab command.
			if (MacroManager.Instance.TabNumber == 1)
			{
				this.CurrentMacro.AddCommand(new TabCommand("OPEN"), true, -1);
				this.CurrentMacro.AddCommand(new TabCommand("T=1"), true, -1);
			}
			else
			{
				string text = string.Format("Currently TAB {0} has the focus. Click OK to make the current tab the first tab, close all other tabs and start a new recording session or click CANCEL to continue at the current position", MacroManager.Instance.TabNumber);
				if (MessageBox.Show(text, AssemblyHelper.AssemblyProduct, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK)
				{
					this.CurrentMacro.AddCommand(new TabCommand("OPEN"), true, -1);
					MacroManager.Instance.Player.PlayStop();
				}
			}
			string locationURL = MacroManager.Instance.WebBrowser.LocationURL;
			// Only http and https addresses (case-insensitive) become a GOTO; a page such as
			// about:blank is not recorded.
			if (!string.IsNullOrEmpty(locationURL) && (locationURL.StartsWith("http://", true, null) || locationURL.StartsWith("https://", true, null)))
			{
				this.AddUrlCommand(locationURL);
			}
			this.OnMacroUpdated();
			AttachRecorder(MacroManager.Instance.WebBrowser, this.RecordClickMode, MacroManager.Instance.WebBrowserHwnd, recorderHwnd);
			MacroManager.Instance.NewBrowserAttached += new NewBrowserAttachedEventHandler(this.OnNewBrowserAttached);
			DialogHook dialogHook = MacroManager.Instance.DialogHook;
			// The hook is installed on the synchronizing control's handle before its events are
			// subscribed.
			dialogHook.Install(MacroManager.Instance.InvokeHelper.SynchronizingControlHwnd);
			dialogHook.DialogShow += new EventHandler<DialogShowEventArgs>(this.OnDialogShow);
			dialogHook.DialogClosed += new EventHandler<DialogClosedEventArgs>(this.OnDialogClosed);
		}
		/// <summary>
		/// Removes the same handlers Start added, because delegate removal matches on target and
		/// method; clearing CurrentMacro makes AddUrlCommand and AddCustomCommand do nothing
		/// afterwards.
		/// </summary>
		public void Stop()
		{
			DialogHook dialogHook = MacroManager.Instance.DialogHook;
			dialogHook.DialogShow -= new EventHandler<DialogShowEventArgs>(this.OnDialogShow);
			dialogHook.DialogClosed -= new EventHandler<DialogClosedEventArgs>(this.OnDialogClosed);
			MacroManager.Instance.NewBrowserAttached -= new NewBrowserAttachedEventHandler(this.OnNewBrowserAttached);
			DetachRecorder(MacroManager.Instance.WebBrowser, this.RecordClickMode);
			this.CurrentMacro = null;
		}
		/// <summary>
		/// Does not raise MacroUpdated itself; callers such as Start raise it afterwards.
		/// </summary>
		public void AddUrlCommand(string url)
		{
			if (this.CurrentMacro == null)
			{
				return;
			}
			// A URL equal (case-insensitive) to that of the last command, when it is a UrlCommand,
			// is not added again, so a reload does not produce a second identical GOTO.
			if (this.CurrentMacro.Commands.Count > 0)
			{
				Command command = this.CurrentMacro.Commands[this.CurrentMacro.Commands.Count - 1];
				if (command is UrlCommand && StringUtils.EqualsNoCase(((UrlCommand)command).Url, url))
				{
					return;
				}
			}
			this.CurrentMacro.AddCommand(new UrlCommand(string.Format("GOTO={0}", url)), true, -1);
		}
		public void AddCustomCommand(Command cmd)
		{
			if (this.CurrentMacro == null)
			{
				return;
			}
			this.CurrentMacro.AddCommand(cmd, true, -1);
			this.OnMacroUpdated();
		}
		public void OnMacroUpdated()
		{
			if (this.MacroUpdated != null)
			{
				this.MacroUpdated(this, new EventArgs());
			}
		}
		public void OnWaitProgress(bool loading)
		{
			if (this.WaitProgress != null)
			{
				this.WaitProgress(this, new RecorderWaitProgressEventArgs(loading));
			}
		}
		public void OnHtmlElementClicked(IHTMLElement element)
		{
			if (this.HtmlElementClicked != null)
			{
				this.HtmlElementClicked(this, new HtmlElementClickedEventArgs(element));
			}
		}
		/// <summary>
		/// Returns "NAME=frameName" when a frame of that name in the top document holds this
		/// element's document; otherwise "F=n", where n is the frame id plus one, so a frame id of
		/// 1 gives "F=2".
		/// </summary>
		public string GetFrameIdentifier(IHTMLElement element)
		{
			int num = 0;
			try
			{
				SHDocVw.WebBrowserClass webBrowser = MacroManager.Instance.WebBrowser;
				if (webBrowser == null)
				{
					// With no browser, the exception is caught below and the result stays "F=0".
					throw new ArgumentNullException();
				}
				IHTMLDocument2 document = (IHTMLDocument2)element.document;
				string frameName = HtmlDocumentHelper.GetFrameName(webBrowser, document);
				IHTMLDocument2 topDocument = webBrowser.Document as IHTMLDocument2;
				if (!string.IsNullOrEmpty(frameName) && topDocument != null)
				{
					IHTMLFrameBase2 frameByName = HtmlDocumentHelper.GetFrameByName(topDocument, frameName);
					if (frameByName != null && IEUtils.GetDocument(frameByName) == document)
					{
						return string.Format("NAME={0}", frameName);
					}
				}
				num = HtmlDocumentHelper.GetFrameId(webBrowser, document) + 1;
			}
			catch (ArgumentNullException)
			{
			}
			return string.Format("F={0}", num);
		}
		/// <summary>
		/// Replays a TagCommand with the same type, form and attribute, raising Pos from 1 until
		/// the located element is the target or the lookup returns null. For example, the third
		/// matching link is missed at Pos 1 and 2 and found at 3, so 3 is returned. The result is 0
		/// when the element is not found or the lookup throws, and -1 when the element comes before
		/// referenceElement in source order.
		/// </summary>
		public int FindElementPosition(IHTMLElement element, string type, string form, string attribute, IHTMLElement referenceElement = null)
		{
			if (element == null)
			{
				throw new ArgumentNullException();
			}
			if (referenceElement != null && element.sourceIndex < referenceElement.sourceIndex)
			{
				return -1;
			}
			TagCommand tagCommand = new TagCommand(null, 1, referenceElement != null, type, form, attribute, string.Empty)
			{
				Macro = this.CurrentMacro
			};
			IHTMLDocument2 document = (IHTMLDocument2)element.document;
			IHTMLElement iHTMLElement = null;
			try
			{
				do
				{
					iHTMLElement = tagCommand.LocateElement(document.parentWindow, referenceElement);
					if (iHTMLElement == element)
					{
						break;
					}
					tagCommand.Pos++;
				}
				while (iHTMLElement != null);
			}
			catch (Exception)
			{
				Logger.WriteDebug("FindElementPosition(): can not find element pos, reason: ", new object[]
				{
					tagCommand
				});
			}
			// A loop that stopped on null, or an exception, leaves a different element here, so 0
			// means "not locatable".
			if (iHTMLElement != element)
			{
				return 0;
			}
			return tagCommand.Pos;
		}
		public void RemoveHighlighting()
		{
			if (this.LastElement != null)
			{
				this.SetHighlighting(this.LastElement, false);
			}
		}
		/// <summary>
		/// Before the highlight border is drawn, the element's original border is saved in the
		/// RECORDER_STYLE attribute; removing the highlight restores it from there. The border is
		/// dashed orange in relative-selection mode and solid blue otherwise.
		/// </summary>
		private void SetHighlighting(IHTMLElement element, bool highlight)
		{
			string attributeName = "RECORDER_STYLE";
			if (highlight)
			{
				element.setAttribute(attributeName, element.style.border, 0);
				element.style.border = this.RelativeSelection ? "#E08A00 3px dashed" : "#1673B3 3px solid";
				return;
			}
			element.style.border = HtmlElementHelper.GetAttribute(element, "RECORDER_STYLE");
		}
		/// <summary>
		/// Needs a document that also exposes IHTMLDocument3 with a root element; otherwise nothing
		/// is attached.
		/// </summary>
		private void AttachDocumentEvents(IHTMLDocument2 document)
		{
			IHTMLDocument3 document3 = document as IHTMLDocument3;
			if (document == null || document3 == null || document3.documentElement == null)
			{
				return;
			}
			IHTMLElement2 documentElement = document3.documentElement as IHTMLElement2;
			if (this.eventProxies.Find((HtmlEventProxy proxy) => proxy.Source == (object)document) == null)
			{
				// Click, and mousedown when RecordAllElements is set, are attached once to the
				// root element, so events bubbling up from any element of the page reach
				// OnHtmlEvent.
				HtmlEventProxy item = HtmlEventProxy.Create(HtmlEvent.onclick, documentElement, new HtmlEventHandler(this.OnHtmlEvent));
				this.eventProxies.Add(item);
				if (this.RecordAllElements)
				{
					item = HtmlEventProxy.Create(HtmlEvent.onmousedown, documentElement, new HtmlEventHandler(this.OnHtmlEvent));
					this.eventProxies.Add(item);
				}
			}
			// Change events are attached to each A, INPUT and TEXTAREA element that has no proxy
			// yet.
			string[] array = new string[]
			{
				"A",
				"INPUT",
				"TEXTAREA"
			};
			// The query is lazy and runs during AddRange.
			IEnumerable<HtmlEventProxy> collection = from tagName in array
			from element in document3.getElementsByTagName(tagName).Cast<IHTMLElement2>()
			where this.eventProxies.Find((HtmlEventProxy proxy) => proxy.Source == (object)element) == null
			select HtmlEventProxy.Create(HtmlEvent.onchange, element, new HtmlEventHandler(this.OnHtmlEvent));
			this.eventProxies.AddRange(collection);
		}
		private void AttachBrowserEvents(SHDocVw.WebBrowserClass webBrowser)
		{
			// All earlier proxies are detached first, because the page they were attached to has
			// been replaced.
			this.DetachDocumentEvents();
			IHTMLDocument2 document = webBrowser.Document as IHTMLDocument2;
			if (document == null)
			{
				return;
			}
			this.AttachDocumentEvents(document);
			foreach (IHTMLFrameBase2 current in HtmlDocumentHelper.GetFrames(document, false, false, false))
			{
				// Waits for each frame to finish loading so that its document exists before events
				// are attached to it.
				MacroManager.Instance.WaitHelper.WaitUntilFrameLoaded(current, true);
				this.AttachDocumentEvents(IEUtils.GetDocument(current));
			}
		}
		private void DetachDocumentEvents()
		{
			foreach (HtmlEventProxy current in this.eventProxies)
			{
				current.Detach();
			}
			this.eventProxies.Clear();
		}
		private bool ShouldRecordElement(IHTMLElement element, string type, string eventType)
		{
			// The html, body and frame elements are never recorded.
			if (element is IHTMLHtmlElement || element is IHTMLBodyElement || element is IHTMLFrameBase)
			{
				return false;
			}
			// On mousedown only spans and text areas are recorded; OnHtmlEvent ignores clicks on
			// these, so each of them is recorded once per click.
			if (eventType == "onmousedown")
			{
				return element is IHTMLSpanElement || element is IHTMLTextAreaElement;
			}
			// When not every element is recorded, anchors, spans and images still are, and so are
			// inputs other than BUTTON, PASSWORD, CHECKBOX and RADIO; all other elements are
			// skipped.
			if (!this.RecordAllElements && !(element is IHTMLAnchorElement) && !(element is IHTMLSpanElement) && !(element is IHTMLImgElement))
			{
				if (element is IHTMLInputElement)
				{
					return !StringUtils.MatchesOneOf(type, new string[]
					{
						"BUTTON",
						"PASSWORD",
						"CHECKBOX",
						"RADIO"
					});
				}
				return false;
			}
			return true;
		}
		private void RecordTagCommand(IHTMLElement element, string content, bool replaceReserved)
		{
			IHTMLElement iHTMLElement = this.LastElement;
			// When the same element is recorded again, its last TagCommand is removed and
			// replaced, so repeated typing or clicking leaves one command with the latest state.
			if (iHTMLElement == element && this.CurrentMacro.Commands.Count > 0)
			{
				this.CurrentMacro.RemoveLastCommand(typeof(TagCommand));
			}
			else
			{
				this.LastElement = element;
			}
			// LastElement is updated even while recording is suppressed.
			if (this.RecordingSuppressed)
			{
				return;
			}
			string frameIdentifier = this.GetFrameIdentifier(element);
			// When the frame changes, a FRAME command is added; a FRAME command that is the very
			// last command is dropped first, so consecutive frame switches leave only the latest
			// one.
			if (this.LastFrameIdentifier != frameIdentifier)
			{
				this.LastFrameIdentifier = frameIdentifier;
				FrameCommand frameCommand = this.CurrentMacro.FindLastCommand(typeof(FrameCommand)) as FrameCommand;
				if (frameCommand != null && frameCommand.Index == this.CurrentMacro.Commands.Count - 1)
				{
					this.CurrentMacro.Commands.Remove(frameCommand);
				}
				this.CurrentMacro.AddCommand(new FrameCommand(frameIdentifier), true, -1);
				this.OnMacroUpdated();
			}
			TagCommand tagCommand = this.CreateTagCommand(element, content, replaceReserved);
			if (tagCommand == null)
			{
				return;
			}
			this.CurrentMacro.AddCommand(tagCommand, true, -1);
			this.OnMacroUpdated();
			if (StringUtils.EqualsNoCase(tagCommand.TagType, "PASSWORD") && !string.IsNullOrEmpty(tagCommand.Content))
			{
				EncryptionPasswordMode passwordMode = MacroManager.Instance.Player.EncryptionPasswordMode;
				// Unless the mode is Storedkey, a SetCommand for !VAR1 is inserted just before the
				// tag command just added; an earlier last SetCommand with the same name and value
				// is removed first so it is not duplicated.
				if (passwordMode != EncryptionPasswordMode.Storedkey)
				{
					string text = EnumUtils.GetEnumDescription(passwordMode);
					SetCommand setCommand = this.CurrentMacro.FindLastCommand(typeof(SetCommand)) as SetCommand;
					if (setCommand != null && setCommand.VarName == "!VAR1" && setCommand.VarValue == text)
					{
						this.CurrentMacro.Commands.Remove(setCommand);
					}
					SetCommand setCommand2 = new SetCommand("!VAR1" + text);
					this.CurrentMacro.AddCommand(setCommand2, true, this.CurrentMacro.Commands.Count - 1);
					this.OnMacroUpdated();
				}
			}
		}
		/// <summary>
		/// Returns null when there is no element, when no attribute string identifies the element,
		/// or when its position cannot be found. The form is identified through the parent form's
		/// identifying property (empty when there is no form). Expert mode uses all attributes; the
		/// other modes use the first identifying property, excluding the content.
		/// </summary>
		private TagCommand CreateTagCommand(IHTMLElement element, string content, bool replaceReserved)
		{
			if (element == null)
			{
				return null;
			}
			string form = string.Empty;
			IHTMLFormElement parentForm = HtmlElementHelper.GetParentForm(element);
			if (parentForm != null)
			{
				form = MacroRecorder.FindIdentifyingProperty((IHTMLElement)parentForm, null);
			}
			string tagTypeString = MacroRecorder.GetTagTypeString(element);
			string text = (this.RecordClickMode == RecordClickMode.Expert) ? MacroRecorder.GetAllAttributes(element) : MacroRecorder.FindIdentifyingProperty(element, content);
			if (string.IsNullOrEmpty(text))
			{
				Logger.WriteDebug("FormSignign can't be empty. Element: {0}", new object[]
				{
					element.innerHTML
				});
				return null;
			}
			// No reference element is passed, so the position counts from the start of the
			// document.
			int num = this.FindElementPosition(element, tagTypeString, form, text, null);
			if (num == 0)
			{
				return null;
			}
			try
			{
				// Password content is encrypted when the mode is not No and the content is not
				// empty; if the platform cannot encrypt, a message is shown and the plain content
				// is recorded.
				if (StringUtils.EqualsNoCase(tagTypeString, "INPUT:PASSWORD") && MacroManager.Instance.Player.EncryptionPasswordMode != EncryptionPasswordMode.No && !string.IsNullOrEmpty(content))
				{
					content = Encryption.EncryptPassword(content);
				}
			}
			catch (PlatformNotSupportedException ex)
			{
				MessageBox.Show(string.Format("Encryption is not supported in this OS. {0}", ex.Message), AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			finally
			{
				// Reserved characters are replaced in the finally block, so this happens whether
				// or not encryption succeeded.
				if (replaceReserved)
				{
					content = StringUtils.ReplaceReservedCharacters(content);
				}
			}
			return new TagCommand(element, num, false, tagTypeString, form, text, content);
		}
		/// <summary>
		/// Records the pending value element, such as a typed-into field, before the page navigates
		/// away, then clears it; the type attribute is read again from the element.
		/// </summary>
		private void RecordLastMouseElement()
		{
			if (this.LastMouseElement == null)
			{
				return;
			}
			string attribute = HtmlElementHelper.GetAttribute(this.LastMouseElement, "type");
			this.HandleElementChange(this.LastMouseElement, attribute);
			this.LastMouseElement = null;
		}
		/// <summary>
		/// Each selected option becomes VALUE:, TEXT: or INDEX:, in that order of preference,
		/// joined with "&amp;"; for example "VALUE:a&amp;TEXT:Blue", or "INDEX:3" for a third
		/// option with no value and no text.
		/// </summary>
		private string GetSelectedOptions(IHTMLSelectElement selectElement)
		{
			List<string> list = new List<string>();
			for (int i = 0; i < selectElement.length; i++)
			{
				IHTMLOptionElement iHTMLOptionElement = (IHTMLOptionElement)selectElement.item(i, 0);
				if (iHTMLOptionElement != null && iHTMLOptionElement.selected)
				{
					string text;
					string text2;
					if (!string.IsNullOrEmpty(iHTMLOptionElement.value))
					{
						text = "VALUE";
						text2 = iHTMLOptionElement.value;
					}
					else if (!string.IsNullOrEmpty(iHTMLOptionElement.text))
					{
						text = "TEXT";
						text2 = StringUtils.EscapeTextContent(iHTMLOptionElement.text);
					}
					else
					{
						text = "INDEX";
						// The DOM index is 0-based and the recorded index 1-based.
						text2 = (iHTMLOptionElement.index + 1).ToString();
					}
					text2 = StringUtils.ReplaceReservedCharacters(text2);
					list.Add(text + ":" + text2);
				}
			}
			return string.Join("&", list.ToArray());
		}
		/// <summary>
		/// Ignored unless recording; moves the recorder from the old browser to the new one.
		/// </summary>
		private void OnNewBrowserAttached(object sender, NewBrowserAttachedEventArgs e)
		{
			if (MacroManager.Instance.Mode != PlayRecordMode.Recording)
			{
				return;
			}
			if (e.OldWebBrowser != null)
			{
				DetachRecorder(e.OldWebBrowser, this.RecordClickMode);
			}
			if (e.NewWebBrowser != null)
			{
				AttachRecorder(e.NewWebBrowser, this.RecordClickMode, e.NewWebBrowserHwnd, this.recorderHwnd);
			}
		}
		private void OnBeforeNavigate(string url, int flags, string target, ref object postData, string headers, ref bool cancel)
		{
			// The pending element is recorded before the page unloads.
			this.RecordLastMouseElement();
			// Wait progress starts only for navigations with no target or with the target
			// about:blank.
			if (string.IsNullOrEmpty(target) || target.ToLowerInvariant() == "about:blank")
			{
				this.OnWaitProgress(true);
			}
		}
		private void OnDocumentComplete(int windowIndex, int frameIndex)
		{
			// Only the completion of the top window's main document (both indexes 0) is handled;
			// frame completions are ignored.
			if (windowIndex != 0 || frameIndex != 0)
			{
				return;
			}
			Logger.WriteDebug("Recorder, DocumentComplete", new object[0]);
			this.AttachBrowserEvents(MacroManager.Instance.WebBrowser);
			// A new page starts in the top frame, so the next element in a frame emits a FRAME
			// command again.
			this.LastFrameIdentifier = "F=0";
			this.OnWaitProgress(false);
		}
		private void OnHtmlEvent(object sender, IHTMLEventObj2 e)
		{
			string attribute = HtmlElementHelper.GetAttribute(e.srcElement, "type");
			// The event object names the event without its "on" (click, mousedown, change).
			string a = "on" + e.type.ToLowerInvariant();
			if (a != null)
			{
				// Mousedown is always passed on; ShouldRecordElement limits it to spans and text
				// areas.
				if (a == "onmousedown")
				{
					this.HandleElementClick(e.srcElement, attribute, a);
					return;
				}
				if (a == "onclick")
				{
					// Clicks on spans and text areas are skipped because mousedown already
					// recorded them.
					if (!(e.srcElement is IHTMLSpanElement) && !(e.srcElement is IHTMLTextAreaElement))
					{
						this.HandleElementClick(e.srcElement, attribute, a);
					}
					return;
				}
				if (a == "onchange")
				{
					this.HandleElementChange(e.srcElement, attribute);
				}
			}
		}
		/// <summary>
		/// For elements that should be recorded: raises HtmlElementClicked, records the element's
		/// state and highlights it; value elements are also remembered so that their final value is
		/// recorded again before navigation.
		/// </summary>
		private void HandleElementClick(IHTMLElement element, string type, string eventType)
		{
			if (this.ShouldRecordElement(element, type, eventType))
			{
				this.OnHtmlElementClicked(element);
				this.RecordElementState(element, type);
				if (this.IsValueElement(element, type))
				{
					this.LastMouseElement = element;
				}
				this.SetHighlighting(element, true);
			}
		}
		private void HandleElementChange(IHTMLElement element, string type)
		{
			// A change event records the final value now, so the pending re-record is cancelled.
			if (this.IsValueElement(element, type))
			{
				this.LastMouseElement = null;
			}
			this.RecordElementState(element, type);
		}
		private void RecordElementState(IHTMLElement element, string type)
		{
			// BUTTON, FILE, PASSWORD and TEXT inputs record their value with reserved characters
			// replaced; checkbox and radio inputs record a check token; any other input type falls
			// through to empty content.
			if (element is IHTMLInputElement)
			{
				if (StringUtils.MatchesOneOf(type, new string[]
				{
					"BUTTON",
					"FILE",
					"PASSWORD",
					"TEXT"
				}))
				{
					this.RecordTagCommand(element, HtmlElementHelper.GetAttribute(element, "value"), true);
					return;
				}
				if (StringUtils.MatchesOneOf(type, new string[]
				{
					"CHECKBOX",
					"RADIO"
				}))
				{
					bool @checked = ((IHTMLInputElement)element).@checked;
					// The tokens TagCommand checks and extracts a checkbox or radio button with.
					this.RecordTagCommand(element, @checked ? "CHECKED" : "!NOT_CHECKED", false);
					return;
				}
			}
			else
			{
				// Text areas record their inner text and select elements their selected options;
				// all other elements get empty content.
				if (element is IHTMLTextAreaElement)
				{
					this.RecordTagCommand(element, element.innerText, true);
					return;
				}
				if (element is IHTMLSelectElement)
				{
					string selectedOptions = this.GetSelectedOptions((IHTMLSelectElement)element);
					this.RecordTagCommand(element, selectedOptions, false);
					return;
				}
			}
			this.RecordTagCommand(element, string.Empty, false);
		}
		/// <summary>
		/// True for text areas and for BUTTON, FILE, PASSWORD, CHECKBOX and RADIO inputs.
		/// </summary>
		private bool IsValueElement(IHTMLElement element, string type)
		{
			if (element is IHTMLTextAreaElement)
			{
				return true;
			}
			if (element is IHTMLInputElement)
			{
				return StringUtils.MatchesOneOf(type, new string[]
				{
					"BUTTON",
					"FILE",
					"PASSWORD",
					"CHECKBOX",
					"RADIO"
				});
			}
			return false;
		}
		/// <summary>
		/// For JavaScript dialogs, a "Dialog shown" comment marks the position where OnDialogClosed
		/// later puts the dialog command.
		/// </summary>
		private void OnDialogShow(object sender, DialogShowEventArgs e)
		{
			if (e.DialogType == DialogType.JavaScript)
			{
				this.CurrentMacro.AddCommand(new CommentCommand("Dialog shown"), -1);
				this.OnMacroUpdated();
			}
		}
		private void OnDialogClosed(object sender, DialogClosedEventArgs e)
		{
			// Clearing LastElement makes the next click on the same element add a new tag command
			// instead of replacing the previous one.
			this.LastElement = null;
			// Index of the most recent tag or URL command (-1 if there is none); most dialog
			// commands are added at this index.
			int num = this.CurrentMacro.Commands.FindLastIndex((Command command) => command.GetType() == typeof(TagCommand) || command.GetType() == typeof(UrlCommand));
			DialogSettings settings = MacroManager.Instance.DialogHook.DialogSettings;
			switch (e.DialogType)
			{
			case DialogType.Save:
			{
				SaveDialogParams saveDialogParams = (SaveDialogParams)e.Parameters;
				SaveDialogType dialogSubType = (SaveDialogType)e.DialogSubType;
				// Save As is added at the end and only for a positive result; a confirmed download
				// is added at the index of the last tag or URL command.
				if (dialogSubType == SaveDialogType.SaveAs)
				{
					string text9 = string.Format("CONTENT={0}", SaveDialogHandler.GetFileFormatString(saveDialogParams.FileFormat));
					if (DialogResultHelper.IsPositiveResult(saveDialogParams.DialogResult))
					{
						this.CurrentMacro.AddCommand(new SaveAsCommand(text9), true, -1);
					}
				}
				else if (dialogSubType == SaveDialogType.SaveDownload)
				{
					string text8 = "CONTENT=YES";
					if (DialogResultHelper.IsPositiveResult(saveDialogParams.DialogResult))
					{
						this.CurrentMacro.AddCommand(new OnDownloadCommand(text8), num);
					}
				}
				this.OnMacroUpdated();
				break;
			}
			case DialogType.Print:
			{
				PrintDialogParams printDialogParams = (PrintDialogParams)e.Parameters;
				// The printer index is 0-based and recorded 1-based, so 0 gives "PRINTER=1"; a
				// negative index gives DEFAULT.
				string printer = (printDialogParams.PrinterIndex >= 0) ? (printDialogParams.PrinterIndex + 1).ToString() : "DEFAULT";
				string text10 = string.Format("PRINTER={0} BUTTON={1}", printer, DialogResultHelper.ToButton(printDialogParams.DialogResult, e.DialogType));
				int printIndex = this.CurrentMacro.Commands.FindLastIndex((Command command) => command.GetType() == typeof(PrintCommand));
				// If the last command is a PrintCommand, the command is added at its index,
				// otherwise at the index of the last tag or URL command.
				this.CurrentMacro.AddCommand(new OnPrintCommand(text10), (printIndex == this.CurrentMacro.Commands.Count - 1) ? printIndex : num);
				this.OnMacroUpdated();
				break;
			}
			case DialogType.Login:
			{
				LoginDialogParams loginDialogParams = (LoginDialogParams)e.Parameters;
				string text6 = loginDialogParams.Password;
				// The password is encrypted as in CreateTagCommand and kept plain if the platform
				// cannot encrypt. Unless the mode is Storedkey, a !VAR1 SetCommand is added at num
				// and num is incremented, so the login command is added right after it.
				if (!string.IsNullOrEmpty(text6))
				{
					MacroPlayer player = MacroManager.Instance.Player;
					if (player.EncryptionPasswordMode != EncryptionPasswordMode.No)
					{
						try
						{
							text6 = Encryption.EncryptPassword(loginDialogParams.Password);
						}
						catch (PlatformNotSupportedException ex)
						{
							MessageBox.Show(string.Format("Encryption is not supported in this OS. {0}", ex.Message), AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
							text6 = loginDialogParams.Password;
						}
					}
					if (player.EncryptionPasswordMode != EncryptionPasswordMode.Storedkey)
					{
						this.CurrentMacro.AddCommand(new SetCommand("!VAR1" + EnumUtils.GetEnumDescription(player.EncryptionPasswordMode)), num);
						num++;
						this.OnMacroUpdated();
					}
				}
				string text7 = string.Format("USER={0} PASSWORD={1}", loginDialogParams.UserName, text6);
				this.CurrentMacro.AddCommand(new OnLoginCommand(text7), num);
				this.OnMacroUpdated();
				break;
			}
			case DialogType.JavaScript:
			{
				OnDialogCommand lastDialogCommand = this.CurrentMacro.FindLastCommand(typeof(OnDialogCommand)) as OnDialogCommand;
				CommentCommand commentCommand = this.CurrentMacro.FindLastCommand(typeof(CommentCommand)) as CommentCommand;
				// The "Dialog shown" placeholder, if present, is removed and its index reused. If
				// the previous OnDialogCommand sits just before that position, the counter is
				// incremented, otherwise it is reset; the first field records counter + 1, so a
				// second dialog right after a first one gets 2.
				int index = this.CurrentMacro.Commands.Count;
				if (commentCommand != null && commentCommand.Comment == "Dialog shown")
				{
					index = commentCommand.Index;
					this.CurrentMacro.Commands.Remove(commentCommand);
				}
				if (lastDialogCommand == null || lastDialogCommand.Index != index - 1)
				{
					JSDialogHandler.InvokeCounter = 0;
				}
				else
				{
					JSDialogHandler.InvokeCounter++;
				}
				JSDialogParams jSDialogParams = (JSDialogParams)e.Parameters;
				string text = string.Format("TYPE={0}BUTTON={1}", JSDialogHandler.InvokeCounter + 1, DialogResultHelper.ToButton(jSDialogParams.DialogResult, e.DialogType));
				if (!string.IsNullOrEmpty(jSDialogParams.EditText))
				{
					text = text + "CONTENT=" + jSDialogParams.EditText;
				}
				this.CurrentMacro.AddCommand(new OnDialogCommand(text), index);
				this.OnMacroUpdated();
				break;
			}
			case DialogType.Certificate:
			{
				SecurityDialogParams securityDialogParams = (SecurityDialogParams)e.Parameters;
				// A command is added only when the dialog's outcome differs in positivity from the
				// configured default in DialogSettings; outcomes that match the default produce no
				// command.
				if (DialogResultHelper.IsPositiveResult(settings.SecurityDialogParams.DialogResult) != DialogResultHelper.IsPositiveResult(securityDialogParams.DialogResult))
				{
					string text2 = string.Format("BUTTON={0}", DialogResultHelper.ToButton(securityDialogParams.DialogResult, e.DialogType));
					this.CurrentMacro.AddCommand(new OnSecurityDialogCommand(text2), num);
					this.OnMacroUpdated();
				}
				break;
			}
			case DialogType.Security:
			{
				SecurityDialogParams securityDialogParams2 = (SecurityDialogParams)e.Parameters;
				if (DialogResultHelper.IsPositiveResult(settings.SecurityDialogParams.DialogResult) != DialogResultHelper.IsPositiveResult(securityDialogParams2.DialogResult))
				{
					// The selected certificate index is recorded 1-based.
					string text3 = string.Format("TYPE={0}BUTTON={1}", securityDialogParams2.SelectedCertificate + 1, DialogResultHelper.ToButton(securityDialogParams2.DialogResult, e.DialogType));
					this.CurrentMacro.AddCommand(new OnCertificateDialogCommand(text3), num);
					this.OnMacroUpdated();
				}
				break;
			}
			case DialogType.Error:
			{
				ErrorDialogParams errorDialogParams = (ErrorDialogParams)e.Parameters;
				string text4 = string.Format("BUTTON={0}", DialogResultHelper.ToButton(errorDialogParams.DialogResult, e.DialogType));
				this.CurrentMacro.AddCommand(new OnErrorDialogCommand(text4), num);
				this.OnMacroUpdated();
				break;
			}
			case DialogType.WebPage:
			{
				WebPageDialogParams webPageDialogParams = (WebPageDialogParams)e.Parameters;
				// The key sequence is recorded with reserved characters replaced.
				string text5 = string.Format("{0}", StringUtils.ReplaceReservedCharacters(webPageDialogParams.KeySequence));
				this.CurrentMacro.AddCommand(new OnWebPageDialogCommand(text5), num);
				this.OnMacroUpdated();
				break;
			}
			}
		}
	}
}

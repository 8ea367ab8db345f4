/*
 * A Windows Forms panel, shown while a macro is being recorded, that takes the HTML element
 * clicked in the recorder and shows its text, markup, type, identifying attribute and position. It
 * also shows the value that would be extracted and builds a TAG command, with a FRAME line before
 * it when needed, which the Insert button adds to the recording. A click from the recorder, the Up
 * and Down buttons and a change of extract type all set the selected element or option and then
 * call GetInfo. GetInfo fills the fields in a fixed order and then GetExtractCommand builds the
 * command from them. Init suppresses recording and subscribes to manager and recorder events, and
 * the parent form's FormClosing handler, attached on Load, undoes both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valdaNia.Core.Entities.Enums;
using valdaNia.Core.Exceptions;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.Core.Logic.MacroCommands;
using mshtml;
using StringUtils = valdaNia.Core.Helpers.StringUtils;

namespace valdaNia.WinUI.Common
{
    public class TextExtractControl : UserControl
    {
        /// <summary>
        /// Command text for the Insert button: an optional FRAME line and a TAG line joined by
        /// Environment.NewLine; while null or empty, UpdateButtons keeps Insert disabled.
        /// </summary>
        private string m_extractCommand;
        /// <summary>
        /// True only after GetExtractResult read a table; it enables the list view and switches the
        /// result caption.
        /// </summary>
        private bool m_hasChildNodes;
        /// <summary>
        /// Element currently shown and highlighted in the page; replaced by recorder clicks and the
        /// Up and Down buttons, and may become null after Up.
        /// </summary>
        private IHTMLElement m_selectedElement;
        /// <summary>
        /// Frame identifier of the selected element, copied into the recorder's LastFrameIdentifier
        /// after Insert so the next command omits an unchanged FRAME line.
        /// </summary>
        private string m_selectedFrame;

        private IContainer components;
        private Label m_captionTextbox;
        private Label m_labelInnerTextCaption;
        private Label m_labelTagCaption;
        private TextBox m_labelTag;
        private Label m_labelAttribute;
        private ComboBox m_comboboxAttribute;
        private Label m_labelPositionCaption;
        private Label m_labelTypeCaption;
        private TextBox m_labelType;
        private Label m_labelIdentifyCaption;
        private TextBox m_labelIdentify;
        private TextBox m_textboxResult;
        private RoundedButton m_insertButton;
        private LinkLabel m_linkHelp;
        private ToolTip m_toolTip;
        private FlowLayoutPanel m_flowLayoutPanel;
        private Panel m_panelElement;
        private Panel m_panelCommand;
        private Panel m_panelResult;
        private TextBox m_labelInnerText;
        private TextBox m_labelPosition;
        private Panel m_panelTable;
        private ListView m_listView1;
        private Button m_buttonUp;
        private Button m_buttonDown;
        private LinkLabel m_linkWeb;
        private Label m_labelExtractResult;
        private Label m_labelResult;

        #region Properties

        private IHTMLElement Element
        {
            get { return m_selectedElement; }
            set { m_selectedElement = value; }
        }

        private string SelectedFrame
        {
            get { return m_selectedFrame; }
            set { m_selectedFrame = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="valdaNia.WinUI.Common.TextExtractControl"/> class.
        /// </summary>
        public TextExtractControl()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Inits this instance.
        /// </summary>
        private void Init()
        {
            // In the designer this returns before touching the MacroManager singleton, so the
            // control can be drawn without a recorder.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            MinimumSize = new Size(250, 170);
            Size = new Size(250, 170);

            // Index 0 is TXT, the first item added in InitializeComponent; setting it fires
            // SelectedIndexChanged, whose GetInfo call returns at once because no element is
            // selected yet.
            m_comboboxAttribute.SelectedIndex = 0;

            var recorder = MacroManager.Instance.Recorder;
            // Stays true while this control is open; form_FormClosing sets it back to false.
            recorder.RecordingSuppressed = true;

            // Both subscriptions are removed again in form_FormClosing.
            MacroManager.Instance.ModeChanged += m_macroManager_ModeChanged;
            recorder.HtmlElementClicked += recorder_HtmlElementClicked;

            UpdateButtons();
        }

        private void UpdateButtons()
        {
            m_insertButton.Enabled = !String.IsNullOrEmpty(m_extractCommand);
            m_listView1.Enabled = m_hasChildNodes;
            m_labelExtractResult.Text = (m_hasChildNodes) ? "Extract result (tag content)" : "Extract result";
        }

        /// <summary>
        /// Gets the extract command.
        /// </summary>
        private void GetExtractCommand()
        {
            if (null == Element)
            {
                return;
            }

            var recorder = MacroManager.Instance.Recorder;
            var result = string.Empty;

            // Resolved on every build so the frame comparison below uses the current element's
            // frame.
            SelectedFrame = recorder.GetFrameIdentifier(Element);

            // Example: if the recorder's last frame equals the selected frame, the result is only
            // the TAG line; otherwise "FRAME F=" plus the identifier and a newline come first.
            if (recorder.LastFrameIdentifier != SelectedFrame)
            {
                result = string.Format("FRAME F={0}{1}", SelectedFrame, Environment.NewLine);
            }

            // Slots {0} and {3} get empty strings, so position "3", type text T, identify text A
            // and extract type TXT give "TAG POS=3 TYPE=T ATTR=A EXTRACT=TXT".
            var txtCmd = "TAG{0} POS={1} TYPE={2}{3} ATTR={4} EXTRACT={5}";

            result += string.Format(txtCmd, string.Empty, m_labelPosition.Text, m_labelType.Text, string.Empty, m_labelIdentify.Text, m_comboboxAttribute.Text);
            m_extractCommand = result;

            UpdateButtons();
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        private void GetInfo()
        {
            if (null == Element)
            {
                return;
            }

            var element = Element;

            // Removing the highlight first restores the page colour, so outerHTML below does not
            // carry the highlight colour or the helper attribute, and the later re-highlight saves
            // the real colour.
            HighlightElement(element, false);

            m_captionTextbox.Text = "Extracted Result:";
            m_labelInnerText.Text = element.innerText;
            m_labelTag.Text = element.outerHTML;
            m_labelType.Text = MacroRecorder.GetTagTypeString(element);

            var result = string.Empty;
            // This value only feeds the identifying property: TXT uses innerText, HTM uses
            // innerHTML, and any other option is looked up as an attribute named by the option
            // text as it stands.
            string attr = m_comboboxAttribute.Text;
            if (attr == StringList.AttributeText)
            {
                result = element.innerText;
            }
            else if (attr == StringList.AttributeHtm)
            {
                result = element.innerHTML;
            }
            else
            {
                result = HtmlElementHelper.GetAttribute(element, m_comboboxAttribute.Text);
            }

            result = StringUtils.EscapeTextContent(result);

            m_labelIdentify.Text = MacroRecorder.GetIdentifyingElementProperty(element, result);
            // Runs after the type and identify boxes are filled because it reads both; the extract
            // result and the command come after it because the command reads the position.
            GetElementPosition();
            m_textboxResult.Text = GetExtractResult();

            GetExtractCommand();
            // Highlight is applied last so it is paired with the removal at the top of the next
            // GetInfo or handler.
            HighlightElement(element, true);
        }

        private string GetExtractResult()
        {
            // Clear removes both items and column headers, and the flag is reset so only the table
            // branch below can set it again.
            m_listView1.Clear();

            m_hasChildNodes = false;
  
            var rawValue = string.Empty;
            var element = Element;

            if (element == null) return rawValue;

            var attr = m_comboboxAttribute.Text;
            // CSV only yields a value for select elements, joining the option texts with ";":
            // options A, B and C give "A;B;C"; any other element gives an empty string.
            if (attr == StringList.AttributeCSV)
            {
                if (Element is IHTMLSelectElement)
                {
                    var tagSelect = (IHTMLSelectElement)Element;
                    var valueSelect = new List<string>();
                    foreach (HTMLOptionElement c in tagSelect)
                    {
                        valueSelect.Add(c.text);
                    }

                    rawValue = string.Join(";", valueSelect.ToArray());
                }
            }
            else if (attr == StringList.AttributeText)
            {
                if (Element is IHTMLInputTextElement)
                {
                    rawValue = HtmlElementHelper.GetAttribute(Element, "value");
                }
                else if (Element is IHTMLTextAreaElement)
                {
                    rawValue = ((IHTMLTextAreaElement)element).value;
                }
                else if (Element is IHTMLSelectElement)
                {
                    var tagSelect = (IHTMLSelectElement)Element;
                    var index = tagSelect.selectedIndex;
                    // A selectedIndex below zero means no option is chosen, so an empty result is
                    // returned.
                    if (index < 0) return rawValue;

                    rawValue = ((IHTMLOptionElement)tagSelect.item(index, 0)).text;
                }
                else if (Element is IHTMLTable)
                {
                    var tagTable = (IHTMLTable) Element;
                    m_listView1.BeginUpdate();
                    var sb = new StringBuilder();
                    var numOfCols = 0;
                    // Each row becomes one list view item, with the cell texts as subitems, and
                    // one CSV line; numOfCols ends as the last row's cell count, which sets how
                    // many headers are added.
                    foreach (IHTMLTableRow row in tagTable.rows)
                    {
                        var valueCol = new List<string>();
                        var cols = new List<ListViewItem>();

                        foreach (IHTMLElement col in row.cells)
                        {
                            valueCol.Add(col.innerText);
                            cols.Add(new ListViewItem(col.innerText));
                        }

                        numOfCols = cols.Count;

                        var lvi = new ListViewItem(valueCol.ToArray());

                        m_listView1.Items.Add(lvi);

                        // Each line's formatting depends on the UseRegionalSettings setting passed
                        // to FormatListToCsv.
                        sb.AppendLine(StringUtils.FormatListToCsv(valueCol, Core.Settings.Default.UseRegionalSettings));
                    }

                    rawValue = sb.ToString();

                    // Don't use Columns.Add(columnHeader) as it will copy and re-use the 
                    // same columnHeader reference, resulting in missing columns
                    for (var i = 1; i <= numOfCols; i++)
                    {
                        // A new header object per column; headers are named "Col 1", "Col 2" and
                        // so on.
                        m_listView1.Columns.Add(new ColumnHeader
                                                    {
                                                        Text = "Col " + i.ToString(), 
                                                        TextAlign = HorizontalAlignment.Left
                                                    });
                    }

                    m_listView1.EndUpdate();

                    // Only this branch sets the flag, so the list view is enabled only for tables
                    // in TXT mode.
                    m_hasChildNodes = true;
                }
                else
                {
                    rawValue = element.innerText;
                }
            }
            else if (attr == StringList.AttributeHtm)
            {
                // Removes processing instructions, script elements with their content, onclick
                // attributes and class attributes; '<div class="x" onclick="f()">a</div>' becomes
                // '<div >a</div>'.
                rawValue = Regex.Replace(element.outerHTML,
                                       (@"<\?.*?\>|\<script.*?\>(.*?\n*?)*?\</script\>|\bonclick=""(.*?)""|\b\s[cC][lL][aA][sS][sS]="".*?"""),
                                       "");
            }
            else if (attr == StringList.AttributeValue || attr == StringList.AttributeTitle)
            {
                // The option text is lowercased, so VALUE reads the "value" attribute and TITLE
                // reads "title".
                rawValue = HtmlElementHelper.GetAttribute(element, (m_comboboxAttribute.Text).ToLowerInvariant());
            }
            else if (attr == StringList.AttributeAlt)
            {
                var alt = HtmlElementHelper.GetAttribute(element, "alt");
                // An alt that is null or empty falls back to the title attribute.
                if (string.IsNullOrEmpty(alt))
                {
                    alt = HtmlElementHelper.GetAttribute(element, "title");
                }
                rawValue = alt;
            }

            return rawValue;
        }
        
        /// <summary>
        /// Gets the element position.
        /// </summary>
        private void GetElementPosition()
        {
            if (null == Element)
            {
                return;
            }

            // A position of zero or less shows "na", and that text then goes into the command as
            // POS=na.
            var position = MacroManager.Instance.Recorder.FindElementPosition(Element, m_labelType.Text, string.Empty, m_labelIdentify.Text, null);

            if (position > 0)
            {
                m_labelPosition.Text = position.ToString();
                return;
            }

            m_labelPosition.Text = "na";
        }

        /// <summary>
        /// Highlights the element.
        /// </summary>
        private void HighlightElement(IHTMLElement element, bool setHighlight)
        {
            if (null == element)
            {
                return;
            }

            const string bgColor = "#fdff51";

            try
            {
                if (setHighlight)
                {
                    // The current background colour is saved in a custom attribute before
                    // painting; calling this twice without unhighlighting in between would save
                    // the highlight colour instead.
                    element.setAttribute("recordOnlyShapeShifterColor", element.style.backgroundColor, 0);
                    element.style.backgroundColor = bgColor;
                    return;
                }

                // Restores the saved colour and removes the helper attribute.
                element.style.backgroundColor = HtmlElementHelper.GetAttribute(element, "recordOnlyShapeShifterColor");
                element.removeAttribute("recordOnlyShapeShifterColor", 1);
            }
            catch (Exception)
            {
                // element might have become stale
            }
        }
        #region Event handlers for controls

        void m_macroManager_ModeChanged(object sender, ModeChangedEventArgs e)
        {
            // The panel stays open while recording or paused; any other mode closes the parent
            // form, which runs form_FormClosing.
            if (e.Mode == PlayRecordMode.Record || e.Mode == PlayRecordMode.RecordPause)
            {
                return;
            }

            ParentForm.Close();
        }

        /// <summary>
        /// Event handler for recorder html element clicked
        /// </summary>
        void recorder_HtmlElementClicked(object sender, HtmlElementClickedEventArgs e)
        {
            // The old element is unhighlighted before it is replaced, on the thread that raised
            // the event.
            HighlightElement(Element, false);

            Element = e.ClickedElement;

            // GetInfo touches controls, so it is marshalled to the UI thread when the event
            // arrives on another thread.
            if (InvokeRequired)
            {
                Invoke(new Action(GetInfo));
                return;
            }

            GetInfo();
        }

		/// <summary>
        /// Handles the FormClosing event of the ParentForm control.
        /// </summary>
        void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Undoes everything Init set up and restores the page colour of the last selected
            // element.
            HighlightElement(Element, false);

            MacroManager.Instance.Recorder.HtmlElementClicked -= recorder_HtmlElementClicked;
            MacroManager.Instance.ModeChanged -= m_macroManager_ModeChanged;
            MacroManager.Instance.Recorder.RecordingSuppressed = false;
        }

        /// <summary>
        /// Handles the Click event of the button_insert control.
        /// </summary>
        void button_insert_Click(object sender, EventArgs e)
        {
            try
            {
                // Lines are split on Environment.NewLine with empty entries dropped and added in
                // order, so a FRAME line goes in before its TAG line.
                var txt = m_extractCommand.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                for (var i = 0; i < txt.Length; i++)
                {
                    var cmd = Command.FromString(txt[i], -1);

                    MacroManager.Instance.Recorder.AddCustomCommand(cmd);
                }
                // Lets the next GetExtractCommand skip the FRAME line while the same frame stays
                // selected.
                MacroManager.Instance.Recorder.LastFrameIdentifier = SelectedFrame;
            }
            catch (MacroLoadException)
            {   //No macro information, don't write command
                // On this exception, lines already added stay in the recording and
                // LastFrameIdentifier is not updated.
                MessageBox.Show("This text extract control version is incompatible with the recording application." + Environment.NewLine + "Recommended action: Update the iClick Recorder component.", 
                    AssemblyHelper.AssemblyProduct, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonUp control.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            if (null == Element)
            {
                return;
            }
            HighlightElement(Element, false);
            // At the top of the tree parentElement is null, so Element becomes null and GetInfo
            // returns without changing the fields.
            Element = Element.parentElement;
            GetInfo();
        }

        /// <summary>
        /// Handles the Click event of the buttonDown control.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            if (null == Element)
            {
                return;
            }

            var element = Element;

            HighlightElement(element, false);

            // Walks the children and skips nodes whose name contains "#" or "<!"; with children
            // #text then SPAN, SPAN is chosen.
            var currentNode = (IHTMLDOMNode)element;

            if (currentNode != null)
            {
                if (currentNode.hasChildNodes())
                {
                    var childNodes = currentNode.firstChild;
                    while (childNodes.nodeName.Contains(StringList.TagClosed) || childNodes.nodeName.Contains(StringList.TagEmpty))
                    {
                        // At the last sibling the loop stops even on a skipped kind of node, which
                        // then fails the element cast below.
                        if (childNodes.nextSibling == null)
                        {
                            break;
                        }

                        childNodes = childNodes.nextSibling;
                    }

                    var elementSelected = childNodes as IHTMLElement;
                    // If no element child is found, the current element is kept and GetInfo
                    // redraws it.
                    if (elementSelected != null)
                    {
                        Element = elementSelected;
                    }
                }
            }

            GetInfo();
        }

        private void window_Load(object sender, EventArgs e)
        {
            // FormClosing is attached here because by Load the control has been placed on its form
            // and ParentForm is available.
            ParentForm.FormClosing += form_FormClosing;
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var object_sender = sender as LinkLabel;
            // Tag holds the link type set in InitializeComponent; a missing or unknown Tag leaves
            // url null, so nothing opens.
            var type = object_sender.Tag as string ?? string.Empty;

            string url = null;
            switch (type)
            {
                case StringList.LinkTypeHelp:
                {
                    url = Helpers.UrlFormatHelper.GetUrlHelp(WebLinkList.KnowledgeBase_TextExtract);
                    break;
                }

                case StringList.LinkTypeWeb:
                {
                    url = Helpers.UrlFormatHelper.GetUrlWiki(WebLinkList.Wiki_TextExtract);
                    break;
                }
            }

            if (!string.IsNullOrEmpty(url))
            {
                // Opens the URL with the shell's default handler.
                Process.Start(url);
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip created in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds four stacked panels in a flow layout: element details, command settings, result
        /// text and table list; the three placeholder list items are removed by the first Clear in
        /// GetExtractResult.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var listViewItem1 = new ListViewItem(string.Empty);
            var listViewItem2 = new ListViewItem(string.Empty);
            var listViewItem3 = new ListViewItem(string.Empty);
            m_captionTextbox = new Label();
            m_labelInnerTextCaption = new Label();
            m_labelTagCaption = new Label();
            m_labelTag = new TextBox();
            m_labelAttribute = new Label();
            m_comboboxAttribute = new ComboBox();
            m_labelPositionCaption = new Label();
            m_labelTypeCaption = new Label();
            m_labelType = new TextBox();
            m_labelIdentifyCaption = new Label();
            m_labelIdentify = new TextBox();
            m_textboxResult = new TextBox();
            m_linkHelp = new LinkLabel();
            m_toolTip = new ToolTip(components);
            m_buttonDown = new Button();
            m_buttonUp = new Button();
            m_flowLayoutPanel = new FlowLayoutPanel();
            m_panelElement = new Panel();
            m_labelInnerText = new TextBox();
            m_panelCommand = new Panel();
            m_linkWeb = new LinkLabel();
            m_labelPosition = new TextBox();
            m_panelResult = new Panel();
            m_labelResult = new Label();
            m_panelTable = new Panel();
            m_listView1 = new ListView();
            m_labelExtractResult = new Label();
            m_insertButton = new RoundedButton();
            m_flowLayoutPanel.SuspendLayout();
            m_panelElement.SuspendLayout();
            m_panelCommand.SuspendLayout();
            m_panelResult.SuspendLayout();
            m_panelTable.SuspendLayout();
            SuspendLayout();
            // 
            // m_captionTextbox
            // 
            m_captionTextbox.AutoSize = true;
            m_captionTextbox.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            m_captionTextbox.Location = new Point(6, 4);
            m_captionTextbox.Name = "m_captionTextbox";
            m_captionTextbox.Size = new Size(164, 13);
            m_captionTextbox.TabIndex = 0;
            m_captionTextbox.Text = "Click on an element to extract";
            // 
            // m_labelInnerTextCaption
            // 
            m_labelInnerTextCaption.AutoSize = true;
            m_labelInnerTextCaption.Location = new Point(6, 37);
            m_labelInnerTextCaption.Name = "m_labelInnerTextCaption";
            m_labelInnerTextCaption.Size = new Size(72, 13);
            m_labelInnerTextCaption.TabIndex = 1;
            m_labelInnerTextCaption.Text = "Inner text:";
            // 
            // m_labelTagCaption
            // 
            m_labelTagCaption.AutoSize = true;
            m_labelTagCaption.Location = new Point(6, 83);
            m_labelTagCaption.Name = "m_labelTagCaption";
            m_labelTagCaption.Size = new Size(64, 13);
            m_labelTagCaption.TabIndex = 3;
            m_labelTagCaption.Text = "HTML tag:";
            // 
            // m_labelTag
            // 
            m_labelTag.Location = new Point(9, 100);
            m_labelTag.Multiline = true;
            m_labelTag.Name = "m_labelTag";
            m_labelTag.ReadOnly = true;
            m_labelTag.ScrollBars = ScrollBars.Vertical;
            m_labelTag.Size = new Size(215, 44);
            m_labelTag.TabIndex = 4;
            // 
            // m_labelAttribute
            // 
            m_labelAttribute.AutoSize = true;
            m_labelAttribute.Location = new Point(7, 7);
            m_labelAttribute.Name = "m_labelAttribute";
            m_labelAttribute.Size = new Size(66, 13);
            m_labelAttribute.TabIndex = 15;
            m_labelAttribute.Text = "Extract type:";
            // 
            // m_comboboxAttribute
            // 
            m_comboboxAttribute.DropDownStyle = ComboBoxStyle.DropDownList;
            m_comboboxAttribute.FormattingEnabled = true;
            m_comboboxAttribute.Items.AddRange(new object[]
                                                   {
                                                       StringList.AttributeText,
                                                       StringList.AttributeHtm,
                                                       StringList.AttributeAlt,
                                                       StringList.AttributeTitle,
                                                       StringList.AttributeCSV,
                                                       StringList.AttributeValue
                                                   });
            m_comboboxAttribute.Location = new Point(75, 4);
            m_comboboxAttribute.Name = "m_comboboxAttribute";
            m_comboboxAttribute.Size = new Size(64, 21);
            m_comboboxAttribute.TabIndex = 16;
            m_comboboxAttribute.SelectedIndexChanged += (sender, e) => GetInfo();
            // 
            // m_labelPositionCaption
            // 
            m_labelPositionCaption.AutoSize = true;
            m_labelPositionCaption.Location = new Point(9, 127);
            m_labelPositionCaption.Name = "m_labelPositionCaption";
            m_labelPositionCaption.Size = new Size(38, 13);
            m_labelPositionCaption.TabIndex = 6;
            m_labelPositionCaption.Text = "Position:";
            // 
            // m_labelTypeCaption
            // 
            m_labelTypeCaption.AutoSize = true;
            m_labelTypeCaption.Location = new Point(7, 106);
            m_labelTypeCaption.Name = "m_labelTypeCaption";
            m_labelTypeCaption.Size = new Size(44, 13);
            m_labelTypeCaption.TabIndex = 11;
            m_labelTypeCaption.Text = "Type:";
            // 
            // m_labelType
            // 
            m_labelType.BackColor = SystemColors.Control;
            m_labelType.Location = new Point(61, 103);
            m_labelType.Name = "m_labelType";
            m_labelType.ReadOnly = true;
            m_labelType.Size = new Size(57, 20);
            m_labelType.TabIndex = 12;
            m_labelType.TabStop = false;
            // 
            // m_labelIdentifyCaption
            // 
            m_labelIdentifyCaption.AutoSize = true;
            m_labelIdentifyCaption.Location = new Point(7, 34);
            m_labelIdentifyCaption.Name = "m_labelIdentifyCaption";
            m_labelIdentifyCaption.Size = new Size(45, 13);
            m_labelIdentifyCaption.TabIndex = 13;
            m_labelIdentifyCaption.Text = "Attribute:";
            // 
            // m_labelIdentify
            // 
            m_labelIdentify.Location = new Point(9, 49);
            m_labelIdentify.Multiline = true;
            m_labelIdentify.Name = "m_labelIdentify";
            m_labelIdentify.ReadOnly = true;
            m_labelIdentify.ScrollBars = ScrollBars.Vertical;
            m_labelIdentify.Size = new Size(215, 46);
            m_labelIdentify.TabIndex = 14;
            // 
            // m_textboxResult
            // 
            m_textboxResult.BackColor = Color.FromArgb(209, 211, 212);
            m_textboxResult.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            m_textboxResult.Location = new Point(9, 19);
            m_textboxResult.Multiline = true;
            m_textboxResult.Name = "m_textboxResult";
            m_textboxResult.ReadOnly = true;
            m_textboxResult.ScrollBars = ScrollBars.Vertical;
            m_textboxResult.Size = new Size(214, 128);
            m_textboxResult.TabIndex = 19;
            // 
            // m_linkHelp
            // 
            m_linkHelp.ActiveLinkColor = Color.FromArgb(241, 86, 76);
            m_linkHelp.AutoSize = true;
            m_linkHelp.LinkColor = Color.FromArgb(2, 107, 120);
            m_linkHelp.Location = new Point(163, 8);
            m_linkHelp.Name = "m_linkHelp";
            m_linkHelp.Size = new Size(60, 13);
            m_linkHelp.TabIndex = 22;
            m_linkHelp.TabStop = true;
            m_linkHelp.Tag = StringList.LinkTypeHelp;
            m_linkHelp.Text = "Online help";
            m_linkHelp.LinkClicked += linkLabel_LinkClicked;
            // 
            // m_buttonDown
            // 
            m_buttonDown.FlatAppearance.BorderSize = 0;
            m_buttonDown.FlatStyle = FlatStyle.Flat;
            m_buttonDown.Image = Properties.Resources.level_down22;
            m_buttonDown.Location = new Point(199, 26);
            m_buttonDown.Margin = new Padding(0);
            m_buttonDown.Name = "m_buttonDown";
            m_buttonDown.Padding = new Padding(1);
            m_buttonDown.Size = new Size(24, 24);
            m_buttonDown.TabIndex = 6;
            m_toolTip.SetToolTip(m_buttonDown, "Select child element");
            m_buttonDown.UseVisualStyleBackColor = true;
            m_buttonDown.Click += buttonDown_Click;
            // 
            // m_buttonUp
            // 
            m_buttonUp.FlatAppearance.BorderSize = 0;
            m_buttonUp.FlatStyle = FlatStyle.Flat;
            m_buttonUp.Image = Properties.Resources.level_up22;
            m_buttonUp.Location = new Point(175, 26);
            m_buttonUp.Margin = new Padding(0);
            m_buttonUp.Name = "m_buttonUp";
            m_buttonUp.Padding = new Padding(1);
            m_buttonUp.Size = new Size(24, 24);
            m_buttonUp.TabIndex = 5;
            m_toolTip.SetToolTip(m_buttonUp, "Select parent element");
            m_buttonUp.UseVisualStyleBackColor = true;
            m_buttonUp.Click += buttonUp_Click;
            // 
            // m_flowLayoutPanel
            // 
            m_flowLayoutPanel.AutoScroll = true;
            m_flowLayoutPanel.Controls.Add(m_panelElement);
            m_flowLayoutPanel.Controls.Add(m_panelCommand);
            m_flowLayoutPanel.Controls.Add(m_panelResult);
            m_flowLayoutPanel.Controls.Add(m_panelTable);
            m_flowLayoutPanel.Dock = DockStyle.Fill;
            m_flowLayoutPanel.Location = new Point(0, 0);
            m_flowLayoutPanel.Name = "m_flowLayoutPanel";
            m_flowLayoutPanel.Size = new Size(250, 670);
            m_flowLayoutPanel.TabIndex = 27;
            // 
            // m_panelElement
            // 
            m_panelElement.Controls.Add(m_buttonDown);
            m_panelElement.Controls.Add(m_buttonUp);
            m_panelElement.Controls.Add(m_labelTag);
            m_panelElement.Controls.Add(m_labelInnerTextCaption);
            m_panelElement.Controls.Add(m_labelInnerText);
            m_panelElement.Controls.Add(m_captionTextbox);
            m_panelElement.Controls.Add(m_labelTagCaption);
            m_panelElement.Location = new Point(3, 3);
            m_panelElement.Name = "m_panelElement";
            m_panelElement.Size = new Size(230, 150);
            m_panelElement.TabIndex = 0;
            // 
            // m_labelInnerText
            // 
            m_labelInnerText.BackColor = SystemColors.Control;
            m_labelInnerText.Location = new Point(9, 53);
            m_labelInnerText.Multiline = true;
            m_labelInnerText.Name = "m_labelInnerText";
            m_labelInnerText.ReadOnly = true;
            m_labelInnerText.Size = new Size(215, 23);
            m_labelInnerText.TabIndex = 2;
            // 
            // m_panelCommand
            // 
            m_panelCommand.Controls.Add(m_linkWeb);
            m_panelCommand.Controls.Add(m_labelPosition);
            m_panelCommand.Controls.Add(m_labelPositionCaption);
            m_panelCommand.Controls.Add(m_linkHelp);
            m_panelCommand.Controls.Add(m_comboboxAttribute);
            m_panelCommand.Controls.Add(m_insertButton);
            m_panelCommand.Controls.Add(m_labelAttribute);
            m_panelCommand.Controls.Add(m_labelIdentify);
            m_panelCommand.Controls.Add(m_labelIdentifyCaption);
            m_panelCommand.Controls.Add(m_labelTypeCaption);
            m_panelCommand.Controls.Add(m_labelType);
            m_panelCommand.Location = new Point(3, 159);
            m_panelCommand.Name = "m_panelCommand";
            m_panelCommand.Size = new Size(230, 150);
            m_panelCommand.TabIndex = 1;
            // 
            // m_linkWeb
            // 
            m_linkWeb.ActiveLinkColor = Color.FromArgb(241, 86, 76);
            m_linkWeb.AutoSize = true;
            m_linkWeb.LinkColor = Color.FromArgb(2, 107, 120);
            m_linkWeb.Location = new Point(148, 26);
            m_linkWeb.Name = "m_linkWeb";
            m_linkWeb.Size = new Size(75, 13);
            m_linkWeb.TabIndex = 26;
            m_linkWeb.TabStop = true;
            m_linkWeb.Tag = StringList.LinkTypeWeb;
            m_linkWeb.Text = "Wiki examples";
            m_linkWeb.LinkClicked += linkLabel_LinkClicked;
            // 
            // m_labelPosition
            // 
            m_labelPosition.BackColor = SystemColors.Control;
            m_labelPosition.Location = new Point(61, 126);
            m_labelPosition.Name = "m_labelPosition";
            m_labelPosition.ReadOnly = true;
            m_labelPosition.Size = new Size(57, 20);
            m_labelPosition.TabIndex = 25;
            m_labelPosition.TabStop = false;
            // 
            // m_panelResult
            // 
            m_panelResult.Controls.Add(m_labelResult);
            m_panelResult.Controls.Add(m_textboxResult);
            m_panelResult.Location = new Point(3, 315);
            m_panelResult.Name = "m_panelResult";
            m_panelResult.Size = new Size(230, 150);
            m_panelResult.TabIndex = 29;
            // 
            // m_labelResult
            // 
            m_labelResult.AutoSize = true;
            m_labelResult.Location = new Point(6, 3);
            m_labelResult.Name = "m_labelResult";
            m_labelResult.Size = new Size(55, 13);
            m_labelResult.TabIndex = 32;
            m_labelResult.Text = "Result:";
            // 
            // m_panelTable
            // 
            m_panelTable.Controls.Add(m_listView1);
            m_panelTable.Controls.Add(m_labelExtractResult);
            m_panelTable.Location = new Point(3, 471);
            m_panelTable.Name = "m_panelTable";
            m_panelTable.Size = new Size(230, 150);
            m_panelTable.TabIndex = 30;
            // 
            // m_listView1
            // 
            m_listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_listView1.AutoArrange = false;
            m_listView1.Enabled = false;
            m_listView1.GridLines = true;
            m_listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            m_listView1.Items.AddRange(new[] { listViewItem1, listViewItem2, listViewItem3 });
            m_listView1.Location = new Point(9, 18);
            m_listView1.Name = "m_listView1";
            m_listView1.Size = new Size(214, 129);
            m_listView1.TabIndex = 0;
            m_listView1.UseCompatibleStateImageBehavior = false;
            m_listView1.View = View.Details;
            // 
            // m_labelExtractResult
            // 
            m_labelExtractResult.AutoSize = true;
            m_labelExtractResult.Location = new Point(6, 2);
            m_labelExtractResult.Name = "m_labelExtractResult";
            m_labelExtractResult.Size = new Size(81, 13);
            m_labelExtractResult.TabIndex = 31;
            m_labelExtractResult.Text = "Extract result (tag content)";
            // 
            // m_insertButton
            // 
            m_insertButton.BackColor = Color.FromArgb(0, 123, 137);
            m_insertButton.Enabled = false;
            m_insertButton.FlatStyle = FlatStyle.Flat;
            m_insertButton.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            m_insertButton.ForeColor = Color.White;
            m_insertButton.Location = new Point(124, 106);
            m_insertButton.Name = "m_insertButton";
            m_insertButton.Radius = 10;
            m_insertButton.Size = new Size(100, 37);
            m_insertButton.TabIndex = 27;
            m_insertButton.Text = "Insert";
            m_insertButton.UseVisualStyleBackColor = false;
            m_insertButton.Click += button_insert_Click;
            // 
            // TextExtractControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(m_flowLayoutPanel);
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            MinimumSize = new Size(250, 670);
            Name = "TextExtractControl";
            Size = new Size(250, 670);
            Load += window_Load;
            m_flowLayoutPanel.ResumeLayout(false);
            m_panelElement.ResumeLayout(false);
            m_panelElement.PerformLayout();
            m_panelCommand.ResumeLayout(false);
            m_panelCommand.PerformLayout();
            m_panelResult.ResumeLayout(false);
            m_panelResult.PerformLayout();
            m_panelTable.ResumeLayout(false);
            m_panelTable.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }

    /// <summary>
    /// The attribute constants are both the extract-type combobox items and the EXTRACT= values in
    /// generated commands; the link types match LinkLabel.Tag values.
    /// </summary>
    internal static class StringList 
    {
        /// <summary>
        /// Attribute
        /// </summary>
        public const string AttributeText = "TXT";
        public const string AttributeHtm = "HTM";
        public const string AttributeTitle = "TITLE";
        public const string AttributeCSV = "CSV";
        public const string AttributeValue ="VALUE";
        public const string AttributeAlt = "ALT";

        /// <summary>
        /// Link
        /// </summary>
        public const string LinkTypeWeb = "web";
        public const string LinkTypeHelp = "help";

        /// <summary>
        /// Tag
        /// </summary>
        public const string TagClosed = "#";
        /// <summary>
        /// Both tag markers are matched against nodeName in buttonDown_Click to skip non-element
        /// child nodes.
        /// </summary>
        public const string TagEmpty = "<!";
    }
}

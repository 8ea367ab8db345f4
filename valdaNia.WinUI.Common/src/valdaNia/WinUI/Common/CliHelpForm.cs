/*
 * Shows command-line help: a link label on top, a read-only three-column grid of switches,
 * synonyms and descriptions, and a Close button. The constructor builds the controls in
 * InitializeComponent, then InitComponents sets the title and welcome text from the assembly title
 * and wires the link. Callers add rows through Populate before showing the form. Clicking the link
 * opens the wiki's Command_line page, and Close closes the form and sets DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using valdaNia.Core.Helpers;
using valdaNia.WinUI.Common.Helpers;

namespace valdaNia.WinUI.Common
{
    /// <summary>
    /// Dialog listing command-line switches with their synonyms and descriptions in a read-only
    /// grid; call Populate before showing it.
    /// </summary>
    public class CliHelpForm : Form
    {
        IContainer components;
        RoundedButton button;
        TableLayoutPanel layoutPanel;
        DataGridView dataGrid;
        LinkLabel label;
        DataGridViewTextBoxColumn switchColumn;
        DataGridViewTextBoxColumn synonymsColumn;
        DataGridViewTextBoxColumn descriptionColumn;

        public CliHelpForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the designer's placeholder title and label text
            // are replaced.
            InitComponents();
        }

        void InitComponents()
        {
            string application = AssemblyHelper.AssemblyTitle;
            // Appears in the welcome text and locates the link; it is also the link's data, which
            // the click handler does not read.
            string run = "run.exe";

            // init title
            Text = application + " command-line flags";

            // init welcome label
            label.Text = "Welcome to " + application + ".\nHere you can find the command-line switches that run.exe supports." + 
                         " To learn more specific information on how to use run.exe, visit our wiki: " + run + ".";
            // The link covers the first "run.exe" in the text, and that is the earlier mention, so
            // the link sits mid-sentence rather than on the trailing word.
            label.Links.Add(label.Text.IndexOf(run), run.Length, run);
            label.LinkClicked += LabelOnLinkClicked;
        }

        /// <summary>
        /// Each key goes in the Switch column, Item1 in Synonym(s) and Item2 in Description; an
        /// empty dictionary adds no rows and a null one throws on enumeration.
        /// </summary>
        public void Populate(Dictionary<string, (string[] Synonyms, string Description)> data)
        {
            foreach (var entity in data)
            {
                // A null synonym array becomes an empty cell; otherwise e.g. {"a","b"} shows as
                // "a, b".
                var synonyms = entity.Value.Item1 == null ? string.Empty : string.Join(", ", entity.Value.Item1);
                // Rows follow the dictionary's enumeration order; calling Populate again appends
                // rather than replaces.
                dataGrid.Rows.Add(entity.Key, synonyms, entity.Value.Item2);
            }
        }

        void CloseClick(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.OK;
        }

        void LabelOnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the wiki page in the default browser.
            Process.Start(UrlFormatHelper.GetUrlWiki("Command_line"));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows are 50 px for the label, the rest for the grid and 53 px for the button; the label
        /// and grid span both columns, so the button sits alone in the right 20% column.
        /// </summary>
        void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CliHelpForm));
            layoutPanel = new TableLayoutPanel();
            button = new RoundedButton();
            dataGrid = new DataGridView();
            switchColumn = new DataGridViewTextBoxColumn();
            synonymsColumn = new DataGridViewTextBoxColumn();
            descriptionColumn = new DataGridViewTextBoxColumn();
            label = new LinkLabel();
            layoutPanel.SuspendLayout();
            ((ISupportInitialize)(dataGrid)).BeginInit();
            SuspendLayout();
            // 
            // layoutPanel
            // 
            layoutPanel.ColumnCount = 2;
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            layoutPanel.Controls.Add(button, 1, 2);
            layoutPanel.Controls.Add(dataGrid, 0, 1);
            layoutPanel.Controls.Add(label, 0, 0);
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.Location = new Point(0, 0);
            layoutPanel.Name = "layoutPanel";
            layoutPanel.Padding = new Padding(10);
            layoutPanel.RowCount = 3;
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 50F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 53F));
            layoutPanel.Size = new Size(584, 361);
            layoutPanel.TabIndex = 1;
            // 
            // button
            // 
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button.BackColor = Color.FromArgb(0, 123, 137);
            button.FlatStyle = FlatStyle.Flat;
            button.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Pixel);
            button.ForeColor = Color.White;
            button.Location = new Point(471, 316);
            button.Name = "button";
            button.Radius = 10;
            button.Size = new Size(100, 32);
            button.TabIndex = 0;
            button.Text = "Close";
            button.UseVisualStyleBackColor = false;
            button.Click += CloseClick;
            // 
            // dataGrid
            // 
            dataGrid.AllowUserToAddRows = false;
            dataGrid.AllowUserToDeleteRows = false;
            dataGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGrid.BackgroundColor = SystemColors.ControlLight;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.ControlDarkDark;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.ControlDarkDark;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            dataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGrid.ColumnHeadersHeight = 40;
            dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGrid.Columns.AddRange(new DataGridViewColumn[] { switchColumn, synonymsColumn, descriptionColumn });
            layoutPanel.SetColumnSpan(dataGrid, 2);
            dataGrid.Dock = DockStyle.Fill;
            dataGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGrid.Location = new Point(20, 70);
            dataGrid.Margin = new Padding(10);
            dataGrid.Name = "dataGrid";
            dataGrid.ReadOnly = true;
            dataGrid.RowHeadersVisible = false;
            dataGrid.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGrid.RowTemplate.DefaultCellStyle.BackColor = SystemColors.ControlLight;
            dataGrid.RowTemplate.DefaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGrid.RowTemplate.DefaultCellStyle.ForeColor = SystemColors.ControlText;
            dataGrid.RowTemplate.DefaultCellStyle.Padding = new Padding(2);
            dataGrid.RowTemplate.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            dataGrid.RowTemplate.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            dataGrid.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            dataGrid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGrid.Size = new Size(544, 218);
            dataGrid.TabIndex = 1;
            // 
            // switchColumn
            // 
            switchColumn.HeaderText = "Switch";
            switchColumn.MinimumWidth = 100;
            switchColumn.Name = "switchColumn";
            switchColumn.ReadOnly = true;
            // 
            // synonymsColumn
            // 
            synonymsColumn.HeaderText = "Synonym(s)";
            synonymsColumn.MinimumWidth = 100;
            synonymsColumn.Name = "synonymsColumn";
            synonymsColumn.ReadOnly = true;
            // 
            // descriptionColumn
            // 
            descriptionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            descriptionColumn.HeaderText = "Description";
            descriptionColumn.Name = "descriptionColumn";
            descriptionColumn.ReadOnly = true;
            // 
            // label
            // 
            label.AutoSize = true;
            layoutPanel.SetColumnSpan(label, 2);
            label.LinkColor = Color.FromArgb(2, 107, 120);
            label.Location = new Point(20, 20);
            label.Margin = new Padding(10);
            label.Name = "label";
            label.Padding = new Padding(2);
            label.Size = new Size(39, 17);
            label.TabIndex = 2;
            label.TabStop = true;
            label.Text = "label";
            // 
            // CliHelpForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 361);
            Controls.Add(layoutPanel);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(300, 200);
            Name = "CliHelpForm";
            ShowInTaskbar = false;
            Text = "Command-line help";
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            ((ISupportInitialize)(dataGrid)).EndInit();
            ResumeLayout(false);
        }
    }
}

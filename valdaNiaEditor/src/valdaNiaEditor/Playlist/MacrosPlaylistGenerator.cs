/*
 * A modal WinForms dialog that builds a playlist of macro files, each with its own loop count, and
 * saves it as formatted JSON. Each list row holds its one-based order number in column 0, the file
 * name in column 1 with the full path kept in that sub-item's Tag, and four embedded controls in
 * columns 2 to 5: a loop counter and up, down and remove labels. The add, remove, move and clear
 * handlers must keep the embedded controls' row indices and the column 0 numbers in step with the
 * item indices, because the owner-draw handlers parse column 0 to find a row's controls. Saving
 * reads the rows in display order, serializes them, formats the JSON and writes it to the file the
 * user picks.
 */
using valdaNiaEditor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace valdaNiaEditor.Playlist
{
    public class MacrosPlaylistGenerator : Form
    {
        /// <summary>
        /// Holds the most recently created dialog; each call to Show replaces it with a new
        /// instance.
        /// </summary>
        private static MacrosPlaylistGenerator MsgBox;
        private IContainer components;
        private Button MacrosPlaylistBtnSave;
        private Button MacrosPlaylistBtnCancel;
        private Button valdaNiaPlaylistBtnSelectMacro;
        private OpenFileDialog openFileDialog1;
        private ListViewEx MacrosListView;
        private ColumnHeader MacroFileName;
        private TextBox textBox3Header1;
        private Button MacrosPlaylistBtnRemoveAll;
        /// <summary>
        /// Set on every mouse-up to the sub-item under the cursor, or null when the click misses
        /// every sub-item.
        /// </summary>
        private ListViewItem.ListViewSubItem SelectedLSI;
        private ColumnHeader loopNo;
        private ColumnHeader removeRow;
        private ColumnHeader macroIndex;
        private SaveFileDialog saveFileDialog1;
        /// <summary>
        /// Full path of the most recently added macro, copied into the new row's column 1 Tag.
        /// </summary>
        private string fullPath;
        private ColumnHeader moveUp;
        private ColumnHeader moveDown;
        
        #region "Colors pallete initialization"

        private readonly SolidBrush brushIps1 = new SolidBrush(Color.FromArgb(0, 123, 137));
        /// <summary>
        /// Fills selected rows and draws header text; its colour matches the colour DrawSubItem
        /// gives the embedded labels of a selected row.
        /// </summary>
        private readonly SolidBrush brushIps2 = new SolidBrush(Color.FromArgb(33, 156, 165));
        /// <summary>
        /// Background of the owner-drawn column headers.
        /// </summary>
        private readonly SolidBrush brushIps3 = new SolidBrush(Color.FromArgb(65, 64, 66));
        private readonly SolidBrush brushIps4 = new SolidBrush(Color.FromArgb(2, 107, 120));

        #endregion

        /// <summary>
        /// Builds the controls, then turns on double-buffered user painting so the owner-drawn list
        /// and its embedded controls repaint with less flicker.
        /// </summary>
        public MacrosPlaylistGenerator(EditorForm form)
        {
            InitializeComponent();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();
        }

        /// <summary>
        /// Blocks until the dialog closes and returns its result, which is Cancel when the Close
        /// button was used.
        /// </summary>
        public static DialogResult Show(EditorForm form)
        {
            MsgBox = new MacrosPlaylistGenerator(form);
            MsgBox.ShowDialog();
            return MsgBox.DialogResult;
        }

        // The following function is extracting .iim paths from ListView in Playlist Generator and
        // all loops (1 or more) inserted by a user in Designer control called Loops NumericUpDown.
        public List<PlaylistItem> ExtractMacrosLoopsData(ListView macrosList)
        {
            var list = new List<PlaylistItem>();

            // Rows are read in display order, so the list order becomes the playlist order; a row
            // whose column 1 Tag is null makes ToString throw a NullReferenceException.
            for (var i = 0; i < macrosList.Items.Count; i++)
            {
                var item = new PlaylistItem();
                item.macro = macrosList.Items[i].SubItems[1].Tag.ToString();
                
                // The counter's text is read from the form's own MacrosListView at column 2, row
                // i; text that does not parse throws ArgumentException, which escapes the Save
                // handler because that handler catches only IOException.
                if (!Int32.TryParse(MacrosListView.GetEmbeddedControl(2, i).Text, out var loopNumber))
                    throw new ArgumentException();
                item.loop = loopNumber;
                
                list.Add(item);
            }

            return list;
        }

        #region "Designer controls"

        /// <summary>
        /// Configures a new loop counter with a range of 1 to 1000 and a starting value of 1, and
        /// fixes its size at 50 by 20 by giving it equal minimum and maximum sizes.
        /// </summary>
        public void DesignerLoopsControl(NumericUpDown n)
        {
            n.AllowDrop = true;
            n.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            n.AutoSize = false;
            n.BackColor = Color.WhiteSmoke;
            n.BorderStyle = BorderStyle.FixedSingle;
            n.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            n.ForeColor = Color.FromArgb(65, 64, 66);
            n.ImeMode = ImeMode.On;
            n.Location = new Point(354, 99);
            // The int array gives the decimal's low, middle and high 32 bits plus a flags word;
            // here low is 1000 and everything else is zero, so the value is exactly 1000.
            n.Maximum = new decimal (new int[] {1000 ,0, 0, 0});
            n.Minimum = new decimal (new int[] {1, 0, 0, 0});
            n.Name = "LoopNumericUpDown";
            
            n.Size = new Size(50, 20);
            n.MinimumSize = new Size(50, 20);
            n.MaximumSize = new Size(50, 20);
            n.TabIndex = 0;
            n.TextAlign = HorizontalAlignment.Center;
            n.Value = new decimal (new int[] {1, 0, 0, 0});
        }

        /// <summary>
        /// The click handler acts on the currently selected row, not on the row that owns the
        /// clicked label.
        /// </summary>
        public void DesignerUpControl(Label u)
        {
            u.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            u.BackgroundImageLayout = ImageLayout.None;
            u.Cursor = Cursors.Hand;
            u.FlatStyle = FlatStyle.Flat;
            u.ForeColor = Color.White;
            u.Image = Resources.angle_up_20_4_ecf0f1_none;
            u.Location = new Point(508, 97);
            // The up, down and remove label helpers all give their labels this same Name, so a
            // label's Name does not tell which kind of control it is.
            u.Name = "MacrosPlayListRemoveRow";
            u.Size = new Size(19, 20);
            u.TabIndex = 0;
            u.MinimumSize = new Size(19, 20);
            u.MaximumSize = new Size(19, 20);
            u.Text = "";
            // Each helper is called once for each new label in AddMacro_Click, so each label gets
            // one subscription.
            u.Click += MoveRowUp_Click;
        }

        public void DesignerDownControl(Label d)
        {
            d.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            d.BackColor = Color.Transparent;
            d.BackgroundImageLayout = ImageLayout.None;
            d.Cursor = Cursors.Hand;
            d.FlatStyle = FlatStyle.Flat;
            d.ForeColor = Color.White;
            d.Image = Resources.angle_down_20_4_ecf0f1_none;
            d.Location = new Point(508, 97);
            d.Name = "MacrosPlayListRemoveRow";
            d.Size = new Size(19, 20);
            d.TabIndex = 0;
            d.MinimumSize = new Size(19, 20);
            d.MaximumSize = new Size(19, 20);
            d.Text = "";
            d.Click += MoveRowDown_Click;
        }

        /// <summary>
        /// The remove label has no Text assignment, unlike the up and down labels; clicking it
        /// removes the selected row.
        /// </summary>
        public void DesignerRemoverControl(Label r)
        {
            r.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            r.BackgroundImageLayout = ImageLayout.None;
            r.Cursor = Cursors.Hand;
            r.FlatStyle = FlatStyle.Flat;
            r.ForeColor = Color.White;
            r.Image = Resources.trash_o_20_4_ecf0f1_none;
            r.Location = new Point(508, 97);
            r.Name = "MacrosPlayListRemoveRow";
            r.Size = new Size(19, 20);
            r.TabIndex = 0;
            r.MinimumSize = new Size(19, 20);
            r.MaximumSize = new Size(19, 20);
            r.Click += RemoveRow_Click;
        }

        #endregion

        #region "Playlist interaction"
        
        /// <summary>
        /// Reapplies list settings that InitializeComponent also sets; with OwnerDraw on, the
        /// DrawItem, DrawSubItem and DrawColumnHeader handlers paint all rows and headers.
        /// </summary>
        private void MacrosPlaylistGenerator_Load(object sender, EventArgs e)
        {
            // Trigger OwnerDraw properties in ListView
            MacrosListView.OwnerDraw = true;
            MacrosListView.LabelEdit = true;
            MacrosListView.HideSelection = false;
            MacrosListView.MultiSelect = false;
            
            // Select full row for each item
            MacrosListView.FullRowSelect = true;

            MacrosListView.View = View.Details;
        }

        private void MacrosPlaylistBtnCancel_Click(object sender, EventArgs e)
        {
            // close editor window
            DialogResult = DialogResult.Cancel;
        }

        private void MacrosPlaylistBtnSave_Click(object sender, EventArgs e)
        {
            // The list is extracted and the JSON formatted before the save dialog opens, so a
            // parse failure stops the save before any file is chosen; an empty list still produces
            // JSON.
            var serializer = new JSONPlaylistSerializer();
            var data = ExtractMacrosLoopsData(MacrosListView);
            var json = serializer.SavePlaylist(data);
            
            // Format JSON output
            json = JSONFormatter.JSONOutputFormatter(json);

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // FileMode.Create overwrites an existing file; the nested usings dispose the
                    // writer before the stream, flushing the text to disk.
                    using (Stream playlistPath = File.Open(saveFileDialog1.FileName, FileMode.Create))
                    using (var PlaylistWriter = new StreamWriter(playlistPath))
                    {
                        PlaylistWriter.Write(json);
                    }
                }
                catch (IOException ex)
                {
                    // Only IOException is shown to the user here; any other exception thrown while
                    // writing propagates out of the handler.
                    DialogBox.Show(
                        $"Exception {ex.GetType().Name}" + " occurred: " + ex.Message,
                        "valdaNia Editor",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }

        private void AddMacro_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // rowCut is the zero-based index of the new row and itemCut its one-based display
                // number; with two rows present they are 2 and 3, and the row shows "3".
                var rowCut = (MacrosListView.Items.Count);
                var itemCut = (MacrosListView.Items.Count + 1);
                
                //adding item in macros List-view
                var item = new ListViewItem(itemCut.ToString());
                MacrosListView.Items.Add(item);
                // The grid shows only the bare file name; the full path goes into this sub-item's
                // Tag further down.
                item.SubItems.Add(openFileDialog1.SafeFileName);

                var loopEmbeddedControl = new NumericUpDown();
                // Each control is registered at its column and at row rowCut before it is styled;
                // columns 2 to 5 match the loop, up, down and remove headers.
                MacrosListView.AddEmbeddedControl(loopEmbeddedControl, 2, rowCut, DockStyle.Left);
                DesignerLoopsControl(loopEmbeddedControl);
                
                var moveUpEmbeddedControl = new Label();
                MacrosListView.AddEmbeddedControl(moveUpEmbeddedControl, 3, rowCut, DockStyle.Left);
                DesignerUpControl(moveUpEmbeddedControl);
                
                var moveDownEmbeddedControl = new Label();
                MacrosListView.AddEmbeddedControl(moveDownEmbeddedControl, 4, rowCut, DockStyle.Left);
                DesignerDownControl(moveDownEmbeddedControl);
                
                var removeEmbeddedControl = new Label();
                MacrosListView.AddEmbeddedControl(removeEmbeddedControl, 5, rowCut, DockStyle.Left);
                DesignerRemoverControl(removeEmbeddedControl);

                // itemCut - 1 equals rowCut, so both refer to the row just added; selecting it
                // makes it the target of the row buttons.
                MacrosListView.Items[itemCut - 1].ForeColor = Color.FromArgb(0, 123, 137);
                MacrosListView.Items[itemCut - 1].Selected = true;

                fullPath = openFileDialog1.FileName;

                MacrosListView.Items[rowCut].SubItems[1].Tag = fullPath;
                // Resets the dialog's file name to the pattern, so the next Add opens with the
                // filter instead of the previous file.
                openFileDialog1.FileName = "*.iim";
            }
        }

        /// <summary>
        /// Does nothing when no row is selected; otherwise it removes the selected row's four
        /// controls and then the item itself.
        /// </summary>
        private void RemoveRow_Click(object sender, EventArgs e)
        {
            if (MacrosListView.SelectedItems.Count == 0)
                return;

            var _rowIndex = MacrosListView.SelectedItems[0].Index;
            MacrosListView.RemoveEmbeddedControl(MacrosListView.GetEmbeddedControl(2, _rowIndex));
            MacrosListView.RemoveEmbeddedControl(MacrosListView.GetEmbeddedControl(3, _rowIndex));
            MacrosListView.RemoveEmbeddedControl(MacrosListView.GetEmbeddedControl(4, _rowIndex));
            MacrosListView.RemoveEmbeddedControl(MacrosListView.GetEmbeddedControl(5, _rowIndex));
            MacrosListView.SelectedItems[0].Remove();

            // Once item is removed from macro list, controls are updated in a way that
            // they are assigned to appropriate row in macro list
            for (var i = _rowIndex + 1; i < MacrosListView.Items.Count + 1; i++)
            {
                MacrosListView.ChangeControlRow(2, i, i - 1);
                MacrosListView.ChangeControlRow(3, i, i - 1);
                MacrosListView.ChangeControlRow(4, i, i - 1);
                MacrosListView.ChangeControlRow(5, i, i - 1);
            }

            // Macros order updated according to Index on each item in ListView
            for (var i = 0; i < MacrosListView.Items.Count; i++)
            {
                MacrosListView.Items[i].SubItems[0].Text = "";
                MacrosListView.Items[i].SubItems[0].Text = (i + 1).ToString();
            }
        }

        /// <summary>
        /// Moves the selected row up one place, and the top row wraps to the bottom; afterwards the
        /// rows are renumbered and the embedded controls are moved using the row's original index.
        /// </summary>
        private void MoveRowUp_Click(object sender, EventArgs e)
        {
            try
            {
                if (MacrosListView.SelectedItems.Count > 0)
                {
                    // Item to be moved
                    var item = MacrosListView.SelectedItems[0];

                    // Current index
                    var oldIndex = item.Index;

                    // To determine which row is going to be next after a move
                    var itemCount = MacrosListView.Items.Count;

                    // Reposition the item
                    if (oldIndex == 0)
                    {
                        MacrosListView.Items.Remove(item);
                        // After Remove, itemCount - 1 equals the new Count, so the insert appends;
                        // with three rows, the row at 0 is reinserted at index 2.
                        MacrosListView.Items.Insert(itemCount - 1, item);
                    }
                    else
                    {
                        MacrosListView.Items.Remove(item);
                        MacrosListView.Items.Insert(oldIndex - 1, item);
                    }

                    // Change order number on each row after the move
                    for (var i = 0; i < MacrosListView.Items.Count; i++)
                    {
                        MacrosListView.Items[i].SubItems[0].Text = "";
                        MacrosListView.Items[i].SubItems[0].Text = (i + 1).ToString();
                    }

                    // The controls are moved only when there are at least two rows; any exception
                    // in this handler is swallowed, so a failed move leaves the list as it was at
                    // that point.
                    if (MacrosListView.Items.Count > 1)
                    {
                        MacrosListView.MoveControlsUp(oldIndex);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Mirrors MoveRowUp_Click: the selected row moves down one place and the bottom row wraps
        /// to index 0.
        /// </summary>
        private void MoveRowDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (MacrosListView.SelectedItems.Count > 0)
                {
                    // Item to be moved
                    var item = MacrosListView.SelectedItems[0];
                    var oldIndex = item.Index;
                    var itemCount = MacrosListView.Items.Count;

                    // Reposition the item
                    if (oldIndex == itemCount - 1)
                    {
                        MacrosListView.Items.Remove(item);
                        MacrosListView.Items.Insert(0, item);
                    }
                    else
                    {
                        MacrosListView.Items.Remove(item);
                        MacrosListView.Items.Insert(oldIndex + 1, item);
                    }

                    // Change order number on each row after change
                    for (var i = 0; i < MacrosListView.Items.Count; i++)
                    {
                        MacrosListView.Items[i].SubItems[0].Text = "";
                        MacrosListView.Items[i].SubItems[0].Text = (i + 1).ToString();
                    }

                    if (MacrosListView.Items.Count > 1)
                    {
                        MacrosListView.MoveControlsDown(oldIndex);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Each row's four controls are looked up and removed by row index while the items still
        /// exist, and only then are the items cleared.
        /// </summary>
        private void RemoveAll_Click(object sender, EventArgs e)
        {
            for (var i = 0; i < MacrosListView.Items.Count; i++)
            {
                var embeddedControl2 = MacrosListView.GetEmbeddedControl(2, i);
                var embeddedControl3 = MacrosListView.GetEmbeddedControl(3, i);
                var embeddedControl4 = MacrosListView.GetEmbeddedControl(4, i);
                var embeddedControl5 = MacrosListView.GetEmbeddedControl(5, i);
                MacrosListView.RemoveEmbeddedControl(embeddedControl2);
                MacrosListView.RemoveEmbeddedControl(embeddedControl3);
                MacrosListView.RemoveEmbeddedControl(embeddedControl4);
                MacrosListView.RemoveEmbeddedControl(embeddedControl5);
            }

            MacrosListView.Items.Clear();
        }

        #endregion

        #region "Designer section"

        private void MacrosListView_MouseUp(object sender, MouseEventArgs e)
        {
            // A click that lands on no sub-item returns early; otherwise focus moves to that row's
            // loop counter so typed digits go to its count.
            ListViewHitTestInfo info = MacrosListView.HitTest(e.X, e.Y);
            SelectedLSI = info.SubItem;
            
            if (SelectedLSI == null)
                return;

            try
            {
                // Any exception while looking up or focusing the counter is ignored.
                MacrosListView.GetEmbeddedControl(2, info.Item.Index).Select();
                MacrosListView.GetEmbeddedControl(2, info.Item.Index).Focus();
            }

            catch (Exception)
            {
                // ignored
            }
        }

        private void lstItems_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // don't allow changing the width of any column
            e.Cancel = true;
            // Cancelling the change and resetting NewWidth to the current width keeps every column
            // at its set width.
            e.NewWidth = MacrosListView.Columns[e.ColumnIndex].Width;
        }

        // Designer columns in Playlist Generator window

        private void MacrosListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // Throws ArgumentException during painting if column 0 text is not an integer;
            // selected rows are filled with brushIps2 and get a focus rectangle, and other rows
            // get the default background.
            var graphics = e.Graphics;

            if (!Int32.TryParse(e.Item.SubItems[0].Text, out _))
                throw new ArgumentException();

            if (e.Item.Selected)
            {
                graphics.FillRectangle(brushIps2, e.Bounds);
                e.DrawFocusRectangle();
            }
            else
            {
                e.DrawBackground();
            }

            e.DrawText();
        }

        private void MacrosListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Column 0 text minus one gives the row index of the embedded controls, for example
            // "3" gives row 2.
            var graphics = e.Graphics;
            var itemId = 0;

            if (!Int32.TryParse(e.Item.SubItems[0].Text, out var itemIdd))
                throw new ArgumentException();
            itemId = itemIdd;
            itemId--;

            // The up, down and remove labels are coloured to match the row highlight when it is
            // selected and made transparent otherwise; lookup failures are ignored.
            if (e.Item.Selected)
            {
                graphics.FillRectangle(brushIps2, e.Bounds);
                try
                {
                    MacrosListView.GetEmbeddedControl(3, itemId).BackColor = Color.FromArgb(33, 156, 165);
                    MacrosListView.GetEmbeddedControl(4, itemId).BackColor = Color.FromArgb(33, 156, 165);
                    MacrosListView.GetEmbeddedControl(5, itemId).BackColor = Color.FromArgb(33, 156, 165);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            else
            {
                e.DrawBackground();
                try
                {
                    MacrosListView.GetEmbeddedControl(3, itemId).BackColor = Color.Transparent;
                    MacrosListView.GetEmbeddedControl(4, itemId).BackColor = Color.Transparent;
                    MacrosListView.GetEmbeddedControl(5, itemId).BackColor = Color.Transparent;
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            
            TextFormatFlags flags = TextFormatFlags.Default;

            // The default flags draw the sub-item text with its normal left alignment.
            e.DrawText(flags);
        }

        private void MacrosListView_MouseMove(object sender, MouseEventArgs e)
        {
            // The first time the mouse passes over an item, its bounds are invalidated and the
            // item's own Tag is set, so each item is repainted this way only once; this Tag is
            // separate from the column 1 sub-item Tag that holds the path.
            ListViewItem item = MacrosListView.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                if (item.Tag == null)
                {
                    MacrosListView.Invalidate(item.Bounds);
                    item.Tag = "tagged";
                }
            }
        }

        private void MacrosListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (var format = new StringFormat())
            {
                // Left alignment needs no case because it is the StringFormat default; Right and
                // Center map to Far and Center.
                switch (e.Header.TextAlign)
                {
                    case HorizontalAlignment.Right:
                        format.Alignment = StringAlignment.Far;
                        break;
                    case HorizontalAlignment.Center:
                        format.Alignment = StringAlignment.Center;
                        break;
                }
            
                e.Graphics.FillRectangle(brushIps3, e.Bounds);
                // A new bold font is created and disposed for every header drawn; the text uses
                // brushIps2 on a brushIps3 background.
                using (var f = new Font("Helvetica", 10, FontStyle.Bold))
                {
                    e.Graphics.DrawString(e.Header.Text, f, brushIps2, e.Bounds, format);
                }
            }
        }

        #endregion

        #region "Playlist editor form initialization"

        protected override void Dispose(bool disposing)
        {
            // The components container owns the tooltip created in InitializeComponent, so
            // disposing it disposes the tooltip too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the column headers fixes the column indices used elsewhere: 0 order number,
        /// 1 file name, 2 loops, 3 up, 4 down, 5 remove; the tooltip is created inactive, so its
        /// texts are not shown.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            MacrosPlaylistBtnRemoveAll = new System.Windows.Forms.Button();
            MacrosListView = new ListViewEx();
            macroIndex = new System.Windows.Forms.ColumnHeader();
            MacroFileName = new System.Windows.Forms.ColumnHeader();
            loopNo = new System.Windows.Forms.ColumnHeader();
            moveUp = new System.Windows.Forms.ColumnHeader();
            moveDown = new System.Windows.Forms.ColumnHeader();
            removeRow = new System.Windows.Forms.ColumnHeader();
            MacrosPlaylistBtnSave = new System.Windows.Forms.Button();
            MacrosPlaylistBtnCancel = new System.Windows.Forms.Button();
            valdaNiaPlaylistBtnSelectMacro = new System.Windows.Forms.Button();
            openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            textBox3Header1 = new System.Windows.Forms.TextBox();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            var toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            toolTip1.Active = false;
            toolTip1.AutoPopDelay = 5000;
            toolTip1.ForeColor = Color.FromArgb(65, 64, 66);
            toolTip1.InitialDelay = 500;
            toolTip1.ReshowDelay = 10000;
            toolTip1.ToolTipIcon = ToolTipIcon.Info;
            toolTip1.ToolTipTitle = "Select macro to edit number of loops";
            toolTip1.UseAnimation = false;
            // 
            // MacrosPlaylistBtnRemoveAll
            // 
            this.MacrosPlaylistBtnRemoveAll.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.MacrosPlaylistBtnRemoveAll.BackColor = System.Drawing.Color.FromArgb(65, 64, 66);
            this.MacrosPlaylistBtnRemoveAll.FlatAppearance.BorderSize = 0;
            this.MacrosPlaylistBtnRemoveAll.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.MacrosPlaylistBtnRemoveAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.MacrosPlaylistBtnRemoveAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MacrosPlaylistBtnRemoveAll.ForeColor = System.Drawing.Color.White;
            this.MacrosPlaylistBtnRemoveAll.Image = Resources.trash_o_28_4_ecf0f1_none;
            this.MacrosPlaylistBtnRemoveAll.Location = new System.Drawing.Point(517, 29);
            this.MacrosPlaylistBtnRemoveAll.Margin = new System.Windows.Forms.Padding(2);
            this.MacrosPlaylistBtnRemoveAll.Name = "MacrosPlaylistBtnRemoveAll";
            this.MacrosPlaylistBtnRemoveAll.Size = new System.Drawing.Size(54, 35);
            this.MacrosPlaylistBtnRemoveAll.TabIndex = 15;
            toolTip1.SetToolTip(this.MacrosPlaylistBtnRemoveAll, "Remove All");
            this.MacrosPlaylistBtnRemoveAll.UseVisualStyleBackColor = false;
            this.MacrosPlaylistBtnRemoveAll.Click += new System.EventHandler(this.RemoveAll_Click);
            // 
            // MacrosListView
            // 
            MacrosListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.MacrosListView.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.MacrosListView.AllowDrop = true;
            this.MacrosListView.BackColor = System.Drawing.Color.FromArgb(65, 64, 66);
            this.MacrosListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MacrosListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.macroIndex,
            this.MacroFileName,
            this.loopNo,
            this.moveUp,
            this.moveDown,
            this.removeRow});
            this.MacrosListView.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.MacrosListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F);
            this.MacrosListView.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.MacrosListView.FullRowSelect = true;
            this.MacrosListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.MacrosListView.HideSelection = false;
            this.MacrosListView.LabelEdit = true;
            this.MacrosListView.Location = new System.Drawing.Point(33, 69);
            this.MacrosListView.MaximumSize = new System.Drawing.Size(538, 372);
            this.MacrosListView.MinimumSize = new System.Drawing.Size(518, 372);
            this.MacrosListView.MultiSelect = false;
            this.MacrosListView.Name = "MacrosListView";
            this.MacrosListView.OwnerDraw = true;
            this.MacrosListView.Size = new System.Drawing.Size(538, 372);
            this.MacrosListView.TabIndex = 10;
            this.MacrosListView.TabStop = false;
            toolTip1.SetToolTip(this.MacrosListView, " ");
            this.MacrosListView.UseCompatibleStateImageBehavior = false;
            this.MacrosListView.View = System.Windows.Forms.View.Details;
            this.MacrosListView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.lstItems_ColumnWidthChanging);
            this.MacrosListView.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.MacrosListView_DrawColumnHeader);
            this.MacrosListView.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.MacrosListView_DrawItem);
            this.MacrosListView.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.MacrosListView_DrawSubItem);
            this.MacrosListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MacrosListView_MouseMove);
            this.MacrosListView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MacrosListView_MouseUp);
            // 
            // macroIndex
            // 
            this.macroIndex.Text = "";
            // 
            // MacroFileName
            // 
            this.MacroFileName.Text = "Macro Name";
            this.MacroFileName.Width = 258;
            // 
            // loopNo
            // 
            this.loopNo.Text = "Loops No.";
            this.loopNo.Width = 80;
            // 
            // moveUp
            // 
            this.moveUp.Text = "";
            this.moveUp.Width = 40;
            // 
            // moveDown
            // 
            this.moveDown.Text = "";
            this.moveDown.Width = 40;
            // 
            // removeRow
            // 
            this.removeRow.Text = "";
            // 
            // MacrosPlaylistBtnSave
            // 
            this.MacrosPlaylistBtnSave.BackColor = System.Drawing.Color.FromArgb(2, 107, 120);
            this.MacrosPlaylistBtnSave.FlatAppearance.BorderSize = 0;
            this.MacrosPlaylistBtnSave.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.MacrosPlaylistBtnSave.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.MacrosPlaylistBtnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MacrosPlaylistBtnSave.ForeColor = System.Drawing.Color.White;
            this.MacrosPlaylistBtnSave.Location = new System.Drawing.Point(483, 466);
            this.MacrosPlaylistBtnSave.Margin = new System.Windows.Forms.Padding(2);
            this.MacrosPlaylistBtnSave.Name = "MacrosPlaylistBtnSave";
            this.MacrosPlaylistBtnSave.Size = new System.Drawing.Size(88, 32);
            this.MacrosPlaylistBtnSave.TabIndex = 7;
            this.MacrosPlaylistBtnSave.Text = "Save Playlist";
            this.MacrosPlaylistBtnSave.UseVisualStyleBackColor = false;
            this.MacrosPlaylistBtnSave.Click += new System.EventHandler(this.MacrosPlaylistBtnSave_Click);
            // 
            // MacrosPlaylistBtnCancel
            // 
            this.MacrosPlaylistBtnCancel.BackColor = System.Drawing.Color.FromArgb(2, 107, 120);
            this.MacrosPlaylistBtnCancel.FlatAppearance.BorderSize = 0;
            this.MacrosPlaylistBtnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.MacrosPlaylistBtnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.MacrosPlaylistBtnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.MacrosPlaylistBtnCancel.ForeColor = System.Drawing.Color.White;
            this.MacrosPlaylistBtnCancel.Location = new System.Drawing.Point(372, 466);
            this.MacrosPlaylistBtnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.MacrosPlaylistBtnCancel.Name = "MacrosPlaylistBtnCancel";
            this.MacrosPlaylistBtnCancel.Size = new System.Drawing.Size(88, 32);
            this.MacrosPlaylistBtnCancel.TabIndex = 8;
            this.MacrosPlaylistBtnCancel.Text = "Close";
            this.MacrosPlaylistBtnCancel.UseVisualStyleBackColor = false;
            this.MacrosPlaylistBtnCancel.Click += new System.EventHandler(this.MacrosPlaylistBtnCancel_Click);
            // 
            // valdaNiaPlaylistBtnSelectMacro
            // 
            this.valdaNiaPlaylistBtnSelectMacro.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.valdaNiaPlaylistBtnSelectMacro.BackColor = System.Drawing.Color.FromArgb(65, 64, 66);
            this.valdaNiaPlaylistBtnSelectMacro.FlatAppearance.BorderSize = 0;
            this.valdaNiaPlaylistBtnSelectMacro.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(33, 156, 165);
            this.valdaNiaPlaylistBtnSelectMacro.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(0, 123, 137);
            this.valdaNiaPlaylistBtnSelectMacro.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.valdaNiaPlaylistBtnSelectMacro.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.valdaNiaPlaylistBtnSelectMacro.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.valdaNiaPlaylistBtnSelectMacro.Image = Resources.plus_28_4_ecf0f1_none;
            this.valdaNiaPlaylistBtnSelectMacro.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.valdaNiaPlaylistBtnSelectMacro.Location = new System.Drawing.Point(382, 29);
            this.valdaNiaPlaylistBtnSelectMacro.Margin = new System.Windows.Forms.Padding(2);
            this.valdaNiaPlaylistBtnSelectMacro.Name = "valdaNiaPlaylistBtnSelectMacro";
            this.valdaNiaPlaylistBtnSelectMacro.Size = new System.Drawing.Size(131, 35);
            this.valdaNiaPlaylistBtnSelectMacro.TabIndex = 10;
            this.valdaNiaPlaylistBtnSelectMacro.Text = "Add Macro";
            this.valdaNiaPlaylistBtnSelectMacro.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.valdaNiaPlaylistBtnSelectMacro.UseVisualStyleBackColor = false;
            this.valdaNiaPlaylistBtnSelectMacro.Click += new System.EventHandler(this.AddMacro_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "*.iim";
            this.openFileDialog1.Filter = "valdaNia Files (*.iim)|*.iim";
            this.openFileDialog1.ShowHelp = true;
            // 
            // textBox3Header1
            // 
            this.textBox3Header1.BackColor = System.Drawing.Color.FromArgb(65, 64, 66);
            this.textBox3Header1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox3Header1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.textBox3Header1.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.textBox3Header1.Location = new System.Drawing.Point(33, 36);
            this.textBox3Header1.Margin = new System.Windows.Forms.Padding(2);
            this.textBox3Header1.Multiline = true;
            this.textBox3Header1.Name = "textBox3Header1";
            this.textBox3Header1.ReadOnly = true;
            this.textBox3Header1.Size = new System.Drawing.Size(138, 25);
            this.textBox3Header1.TabIndex = 11;
            this.textBox3Header1.Text = "Macros Playlist";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "*.json";
            this.saveFileDialog1.Filter = "JSON Files (*.json)|*.json";
            this.saveFileDialog1.ShowHelp = true;
            // 
            // MacrosPlaylistGenerator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(65, 64, 66);
            this.ClientSize = new System.Drawing.Size(604, 527);
            this.Controls.Add(this.MacrosPlaylistBtnRemoveAll);
            this.Controls.Add(this.textBox3Header1);
            this.Controls.Add(this.valdaNiaPlaylistBtnSelectMacro);
            this.Controls.Add(this.MacrosListView);
            this.Controls.Add(this.MacrosPlaylistBtnCancel);
            this.Controls.Add(this.MacrosPlaylistBtnSave);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "MacrosPlaylistGenerator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "valdaNia Playlist Generator";
            this.Load += new System.EventHandler(this.MacrosPlaylistGenerator_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

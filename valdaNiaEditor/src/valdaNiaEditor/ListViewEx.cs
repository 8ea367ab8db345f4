using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    /// <summary>
    /// A details ListView that hosts controls in its cells. Each control is kept with its column
    /// and row and is laid over that cell's bounds whenever the view is laid out or scrolled.
    /// </summary>
    public class ListViewEx : ListView
    {
        private class EmbeddedControl
        {
            public Control Control;
            public int Column;
            public int Row;
            public DockStyle Dock;
        }

        private readonly List<EmbeddedControl> _controls = new List<EmbeddedControl>();

        public ListViewEx()
        {
            View = View.Details;
            ColumnWidthChanged += (sender, e) => PlaceControls();
            DrawItem += (sender, e) => PlaceControls();
        }

        public void AddEmbeddedControl(Control control, int column, int row, DockStyle dock)
        {
            _controls.Add(new EmbeddedControl { Control = control, Column = column, Row = row, Dock = dock });
            control.Click += (sender, e) => { int r = Row(control); if (r < Items.Count) Items[r].Selected = true; };
            Controls.Add(control);
            PlaceControls();
        }

        public Control GetEmbeddedControl(int column, int row)
        {
            return _controls.FirstOrDefault(c => c.Column == column && c.Row == row)?.Control;
        }

        public void RemoveEmbeddedControl(Control control)
        {
            _controls.RemoveAll(c => c.Control == control);
            Controls.Remove(control);
            PlaceControls();
        }

        public void ChangeControlRow(int column, int oldRow, int newRow)
        {
            var entry = _controls.FirstOrDefault(c => c.Column == column && c.Row == oldRow);
            if (entry != null)
                entry.Row = newRow;
            PlaceControls();
        }

        /// <summary>The controls follow an item moved up one row; the first row wraps to the end.</summary>
        public void MoveControlsUp(int row)
        {
            int last = Items.Count - 1;
            foreach (var c in _controls)
            {
                if (row == 0)
                    c.Row = c.Row == 0 ? last : c.Row - 1;
                else if (c.Row == row)
                    c.Row = row - 1;
                else if (c.Row == row - 1)
                    c.Row = row;
            }
            PlaceControls();
        }

        /// <summary>The controls follow an item moved down one row; the last row wraps to the top.</summary>
        public void MoveControlsDown(int row)
        {
            int last = Items.Count - 1;
            foreach (var c in _controls)
            {
                if (row == last)
                    c.Row = c.Row == last ? 0 : c.Row + 1;
                else if (c.Row == row)
                    c.Row = row + 1;
                else if (c.Row == row + 1)
                    c.Row = row;
            }
            PlaceControls();
        }

        private int Row(Control control)
        {
            return _controls.First(c => c.Control == control).Row;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            PlaceControls();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // WM_PAINT, WM_HSCROLL, WM_VSCROLL: the cells may have moved.
            if (m.Msg == 0x000F || m.Msg == 0x0114 || m.Msg == 0x0115)
                PlaceControls();
        }

        private void PlaceControls()
        {
            foreach (var c in _controls)
            {
                if (c.Row >= Items.Count || c.Column >= Columns.Count)
                {
                    c.Control.Visible = false;
                    continue;
                }
                var cell = Items[c.Row].SubItems.Count > c.Column ? Items[c.Row].SubItems[c.Column].Bounds : Items[c.Row].Bounds;
                int left = Enumerable.Range(0, c.Column).Sum(i => Columns[i].Width) + Items[c.Row].Bounds.Left;
                var bounds = new System.Drawing.Rectangle(left, cell.Top, Columns[c.Column].Width, cell.Height);
                if (c.Dock == DockStyle.Left)
                    bounds.Width = System.Math.Min(bounds.Width, c.Control.Width);
                if (c.Control.Bounds != bounds)
                    c.Control.Bounds = bounds;
                c.Control.Visible = bounds.Bottom > 0 && bounds.Top < ClientSize.Height;
            }
        }
    }
}

// Stand-in for XPTable (XPTable.dll, XPTable.Models): the table model, rows, cells and columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XPTable.Models
{
    public enum ColumnAlignment
    {
        Left,
        Center,
        Right
    }

    public class TableModel : Component
    {
        private int rowHeight = 20;

        public TableModel()
        {
            Rows = new RowCollection(this);
        }

        public RowCollection Rows { get; }

        public int RowHeight
        {
            get { return rowHeight; }
            set
            {
                if (value < 1 || value == rowHeight)
                {
                    return;
                }
                rowHeight = value;
                Changed();
            }
        }

        /// <summary>The table showing this model (set by Table.TableModel).</summary>
        internal Table Table { get; set; }

        internal void Changed()
        {
            Table?.ModelChanged();
        }

        internal void CellChanged()
        {
            Table?.RepaintFromAnyThread();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Rows.ClearInternal();
                Table = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Rows are added from worker threads while the UI thread paints, so every access takes the lock
    /// and enumeration walks a copy.
    /// </summary>
    public class RowCollection : IEnumerable
    {
        private readonly List<Row> rows = new List<Row>();
        private readonly TableModel owner;
        internal readonly object SyncRoot = new object();

        internal RowCollection(TableModel owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { lock (SyncRoot) return rows.Count; }
        }

        public Row this[int index]
        {
            get { lock (SyncRoot) return rows[index]; }
        }

        public int Add(Row row)
        {
            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }
            int index;
            lock (SyncRoot)
            {
                index = rows.Count;
                rows.Add(row);
                row.Index = index;
                row.TableModel = owner;
            }
            owner.Changed();
            return index;
        }

        public IEnumerator GetEnumerator()
        {
            return Snapshot().GetEnumerator();
        }

        internal Row[] Snapshot()
        {
            lock (SyncRoot) return rows.ToArray();
        }

        internal void Sort(Comparison<Row> comparison)
        {
            lock (SyncRoot)
            {
                // List.Sort is not stable; keep equal rows in their current order.
                var keyed = new List<Row>(rows);
                keyed.Sort((a, b) =>
                {
                    int c = comparison(a, b);
                    return c != 0 ? c : a.Index.CompareTo(b.Index);
                });
                rows.Clear();
                rows.AddRange(keyed);
                for (int i = 0; i < rows.Count; i++)
                {
                    rows[i].Index = i;
                }
            }
            owner.Changed();
        }

        internal void ClearInternal()
        {
            lock (SyncRoot)
            {
                foreach (Row row in rows)
                {
                    row.TableModel = null;
                    row.Index = -1;
                }
                rows.Clear();
            }
        }
    }

    public class Row
    {
        public Row(Cell[] cells)
        {
            Cells = new CellCollection(this, cells ?? new Cell[0]);
            Index = -1;
        }

        public CellCollection Cells { get; }

        /// <summary>Position of the row in its TableModel.Rows (-1 when not in a model).</summary>
        public int Index { get; internal set; }

        internal TableModel TableModel { get; set; }
    }

    public class CellCollection : IEnumerable
    {
        private readonly Cell[] cells;

        internal CellCollection(Row row, Cell[] cells)
        {
            this.cells = cells;
            foreach (Cell cell in cells)
            {
                if (cell != null)
                {
                    cell.Row = row;
                }
            }
        }

        public int Count
        {
            get { return cells.Length; }
        }

        public Cell this[int index]
        {
            get { return cells[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return cells.GetEnumerator();
        }
    }

    public class Cell
    {
        private string text;
        private Color foreColor = Color.Empty;
        private bool isChecked;

        public Cell(string text)
        {
            this.text = text;
            Editable = true;
        }

        public Cell(object value)
        {
            Data = value;
            text = value?.ToString();
            Editable = true;
        }

        public Cell(string text, bool check)
        {
            this.text = text;
            isChecked = check;
            Editable = true;
        }

        /// <summary>Shown text; setting it from any thread repaints the table.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                Repaint();
            }
        }

        /// <summary>Payload kept with the cell; not shown.</summary>
        public object Data { get; set; }

        public Color ForeColor
        {
            get { return foreColor; }
            set
            {
                foreColor = value;
                Repaint();
            }
        }

        /// <summary>False stops the user from toggling or pressing the cell.</summary>
        public bool Editable { get; set; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Repaint();
            }
        }

        public object Tag { get; set; }

        public string ToolTipText { get; set; }

        public Row Row { get; internal set; }

        private void Repaint()
        {
            Row?.TableModel?.CellChanged();
        }
    }

    public class ColumnModel
    {
        public ColumnModel(Column[] columns)
        {
            Columns = new ColumnCollection(columns ?? new Column[0]);
        }

        public ColumnCollection Columns { get; }
    }

    public class ColumnCollection : IEnumerable
    {
        private readonly Column[] columns;

        internal ColumnCollection(Column[] columns)
        {
            this.columns = columns;
        }

        public int Count
        {
            get { return columns.Length; }
        }

        public Column this[int index]
        {
            get { return columns[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }
    }

    /// <summary>
    /// A column knows how to paint its cells and how to order them when the table sorts by it.
    /// </summary>
    public abstract class Column
    {
        protected Column()
        {
            Width = 75;
            Sortable = true;
            Selectable = true;
            Alignment = ColumnAlignment.Left;
        }

        public string Text { get; set; }

        public int Width { get; set; }

        public ColumnAlignment Alignment { get; set; }

        /// <summary>A header click sorts the rows by this column.</summary>
        public bool Sortable { get; set; }

        /// <summary>False: clicking a cell of this column leaves the selection alone.</summary>
        public bool Selectable { get; set; }

        internal virtual void PaintCell(Graphics g, Rectangle bounds, Cell cell, Font font, Color foreColor, bool pressed)
        {
            PaintText(g, bounds, cell.Text, font, foreColor);
        }

        internal virtual int Compare(Cell a, Cell b)
        {
            return string.Compare(a?.Text, b?.Text, StringComparison.CurrentCulture);
        }

        internal void PaintText(Graphics g, Rectangle bounds, string text, Font font, Color color)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            if (Alignment == ColumnAlignment.Center)
            {
                flags |= TextFormatFlags.HorizontalCenter;
            }
            else if (Alignment == ColumnAlignment.Right)
            {
                flags |= TextFormatFlags.Right;
            }
            Rectangle r = Rectangle.Inflate(bounds, -3, 0);
            TextRenderer.DrawText(g, text, font, r, color, flags);
        }
    }

    public class TextColumn : Column
    {
    }

    public class NumberColumn : Column
    {
        public NumberColumn()
        {
            Alignment = ColumnAlignment.Right;
        }

        internal override int Compare(Cell a, Cell b)
        {
            decimal x, y;
            bool hx = TryNumber(a, out x), hy = TryNumber(b, out y);
            if (hx && hy)
            {
                return x.CompareTo(y);
            }
            if (hx != hy)
            {
                return hx ? 1 : -1;
            }
            return base.Compare(a, b);
        }

        private static bool TryNumber(Cell cell, out decimal value)
        {
            value = 0;
            if (cell == null)
            {
                return false;
            }
            if (cell.Data is IConvertible conv && !(cell.Data is string))
            {
                try
                {
                    value = conv.ToDecimal(null);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return decimal.TryParse(cell.Text, out value);
        }
    }

    public class CheckBoxColumn : Column
    {
        internal const int BoxSize = 13;

        public CheckBoxColumn()
        {
            DrawText = true;
        }

        /// <summary>Draw the cell text beside the box.</summary>
        public bool DrawText { get; set; }

        internal override void PaintCell(Graphics g, Rectangle bounds, Cell cell, Font font, Color foreColor, bool pressed)
        {
            bool withText = DrawText && !string.IsNullOrEmpty(cell.Text);
            int x;
            if (withText || Alignment == ColumnAlignment.Left)
            {
                x = bounds.X + 3;
            }
            else if (Alignment == ColumnAlignment.Right)
            {
                x = bounds.Right - BoxSize - 3;
            }
            else
            {
                x = bounds.X + (bounds.Width - BoxSize) / 2;
            }
            Rectangle box = new Rectangle(x, bounds.Y + (bounds.Height - BoxSize) / 2, BoxSize, BoxSize);
            using (var back = new SolidBrush(cell.Editable ? (pressed ? Color.FromArgb(220, 230, 245) : Color.White) : Color.FromArgb(235, 235, 235)))
            {
                g.FillRectangle(back, box);
            }
            using (var pen = new Pen(Color.FromArgb(28, 81, 128)))
            {
                g.DrawRectangle(pen, box.X, box.Y, box.Width - 1, box.Height - 1);
            }
            if (cell.Checked)
            {
                using (var pen = new Pen(Color.FromArgb(33, 161, 33), 2))
                {
                    g.DrawLines(pen, new[]
                    {
                        new Point(box.X + 3, box.Y + 6),
                        new Point(box.X + 5, box.Y + 9),
                        new Point(box.X + 10, box.Y + 3)
                    });
                }
            }
            if (withText)
            {
                Rectangle r = new Rectangle(box.Right + 2, bounds.Y, Math.Max(0, bounds.Right - box.Right - 2), bounds.Height);
                TextRenderer.DrawText(g, cell.Text, font, r, foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
            }
        }

        internal override int Compare(Cell a, Cell b)
        {
            int c = (a?.Checked ?? false).CompareTo(b?.Checked ?? false);
            return c != 0 ? c : base.Compare(a, b);
        }
    }

    public class ButtonColumn : Column
    {
        internal override void PaintCell(Graphics g, Rectangle bounds, Cell cell, Font font, Color foreColor, bool pressed)
        {
            Rectangle r = Rectangle.Inflate(bounds, -2, -2);
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            ControlPaint.DrawButton(g, r, pressed ? ButtonState.Pushed : (cell.Editable ? ButtonState.Normal : ButtonState.Inactive));
            if (pressed)
            {
                r.Offset(1, 1);
            }
            PaintText(g, r, cell.Text, font, foreColor);
        }
    }
}

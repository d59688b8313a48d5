// Stand-in for XPTable (XPTable.dll, XPTable.Renderers): how the column headers are painted.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Renderers
{
    public interface IHeaderRenderer
    {
        /// <summary>Paints one column header (column null: the empty strip after the last one); sort is this column's sort order.</summary>
        void PaintHeader(Graphics g, Rectangle bounds, Column column, Font font, bool hot, bool pressed, SortOrder sort);
    }

    /// <summary>Windows XP style headers: light gradient, orange line under the hot one.</summary>
    public class XPHeaderRenderer : IHeaderRenderer
    {
        public void PaintHeader(Graphics g, Rectangle bounds, Column column, Font font, bool hot, bool pressed, SortOrder sort)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            Color top = pressed ? Color.FromArgb(222, 223, 216) : Color.FromArgb(252, 252, 250);
            Color bottom = pressed ? Color.FromArgb(222, 223, 216) : Color.FromArgb(235, 234, 219);
            using (var brush = new LinearGradientBrush(bounds, top, bottom, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, bounds);
            }
            using (var pen = new Pen(Color.FromArgb(214, 210, 194)))
            {
                g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
            }
            using (var pen = new Pen(Color.FromArgb(199, 197, 178)))
            {
                g.DrawLine(pen, bounds.Right - 1, bounds.Top + 3, bounds.Right - 1, bounds.Bottom - 4);
            }
            if (hot && !pressed)
            {
                using (var brush = new SolidBrush(Color.FromArgb(248, 169, 0)))
                {
                    g.FillRectangle(brush, bounds.Left, bounds.Bottom - 3, bounds.Width - 1, 3);
                }
            }

            Rectangle text = Rectangle.Inflate(bounds, -4, 0);
            if (sort != SortOrder.None)
            {
                text.Width -= 12;
                int ax = bounds.Right - 14, ay = bounds.Top + bounds.Height / 2;
                Point[] arrow = sort == SortOrder.Ascending
                    ? new[] { new Point(ax, ay + 2), new Point(ax + 8, ay + 2), new Point(ax + 4, ay - 2) }
                    : new[] { new Point(ax, ay - 2), new Point(ax + 8, ay - 2), new Point(ax + 4, ay + 2) };
                using (var brush = new SolidBrush(Color.FromArgb(172, 168, 153)))
                {
                    g.FillPolygon(brush, arrow);
                }
            }
            if (pressed)
            {
                text.Offset(1, 1);
            }
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            if (column == null)
            {
                // the strip right of the last column
                return;
            }
            if (column.Alignment == ColumnAlignment.Center)
            {
                flags |= TextFormatFlags.HorizontalCenter;
            }
            else if (column.Alignment == ColumnAlignment.Right)
            {
                flags |= TextFormatFlags.Right;
            }
            TextRenderer.DrawText(g, column.Text ?? "", font, text, SystemColors.ControlText, flags);
        }
    }
}

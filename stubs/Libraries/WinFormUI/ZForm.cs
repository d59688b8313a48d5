// Stand-in for the ZXCL.WinFormUI skin library's ZForm: a borderless form that paints and handles its own caption.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZXCL.WinFormUI
{
    /// <summary>Colours of one caption box (close, maximize, minimize) per mouse state.</summary>
    public class CaptionBoxColor
    {
        public Color BackColorNormal { get; set; } = Color.Transparent;
        public Color BackColorHover { get; set; } = Color.FromArgb(60, 255, 255, 255);
        public Color BackColorPress { get; set; } = Color.FromArgb(90, 0, 0, 0);
        public Color ForeColorNormal { get; set; } = Color.Black;
        public Color ForeColorHover { get; set; } = Color.Black;
        public Color ForeColorPress { get; set; } = Color.Black;
    }

    public class ZForm : Form
    {
        private const int CaptionHeight = 30;
        private const int BoxWidth = 32;
        private const int BoxHeight = 24;
        private const int Grip = 5;

        private enum Box { None, Close, Maximize, Minimize }

        private Color captionColorStart = Color.FromArgb(232, 239, 248);
        private Color captionColorEnd = Color.FromArgb(200, 216, 238);
        private LinearGradientMode captionColorMode = LinearGradientMode.Vertical;
        private bool showIconOnCaption = true;

        private Box hoverBox = Box.None;
        private Box pressedBox = Box.None;
        private bool dragging;
        private Point dragMouse;
        private Point dragLocation;
        private AnchorStyles resizeEdges = AnchorStyles.None;
        private Rectangle resizeBounds;

        public ZForm()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // the caption is painted here, so the system frame stays off
            FormBorderStyle = FormBorderStyle.None;
            Padding = new Padding(1, CaptionHeight, 1, 1);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CaptionBoxColor CloseBoxColor { get; } = new CaptionBoxColor
        {
            BackColorHover = Color.Red,
            BackColorPress = Color.OrangeRed,
            ForeColorHover = Color.White,
            ForeColorPress = Color.White
        };

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CaptionBoxColor MaximizeBoxColor { get; } = new CaptionBoxColor();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CaptionBoxColor MinimizeBoxColor { get; } = new CaptionBoxColor();

        public Color CaptionColorStart
        {
            get { return captionColorStart; }
            set { captionColorStart = value; Invalidate(); }
        }

        public Color CaptionColorEnd
        {
            get { return captionColorEnd; }
            set { captionColorEnd = value; Invalidate(); }
        }

        public LinearGradientMode CaptionColorMode
        {
            get { return captionColorMode; }
            set { captionColorMode = value; Invalidate(); }
        }

        /// <summary>Whether the edges can be dragged to resize the form.</summary>
        public bool Resizable { get; set; } = true;

        /// <summary>Draw the form's icon at the left of the caption (the library's spelling).</summary>
        public bool ShowIconOnCaptionon
        {
            get { return showIconOnCaption; }
            set { showIconOnCaption = value; Invalidate(); }
        }

        private Rectangle CaptionRect
        {
            get { return new Rectangle(0, 0, ClientSize.Width, CaptionHeight); }
        }

        private Rectangle BoxRect(Box box)
        {
            int right = ClientSize.Width - 1;
            foreach (Box b in new[] { Box.Close, Box.Maximize, Box.Minimize })
            {
                if (!HasBox(b))
                {
                    continue;
                }
                right -= BoxWidth;
                if (b == box)
                {
                    return new Rectangle(right, 1, BoxWidth, BoxHeight);
                }
            }
            return Rectangle.Empty;
        }

        private bool HasBox(Box box)
        {
            if (!ControlBox)
            {
                return false;
            }
            switch (box)
            {
                case Box.Close:
                    return true;
                case Box.Maximize:
                    return MaximizeBox;
                case Box.Minimize:
                    return MinimizeBox;
            }
            return false;
        }

        private Box BoxAt(Point p)
        {
            foreach (Box b in new[] { Box.Close, Box.Maximize, Box.Minimize })
            {
                if (HasBox(b) && BoxRect(b).Contains(p))
                {
                    return b;
                }
            }
            return Box.None;
        }

        private AnchorStyles EdgesAt(Point p)
        {
            if (!Resizable || WindowState != FormWindowState.Normal)
            {
                return AnchorStyles.None;
            }
            AnchorStyles edges = AnchorStyles.None;
            if (p.X < Grip) edges |= AnchorStyles.Left;
            if (p.X >= ClientSize.Width - Grip) edges |= AnchorStyles.Right;
            if (p.Y < Grip) edges |= AnchorStyles.Top;
            if (p.Y >= ClientSize.Height - Grip) edges |= AnchorStyles.Bottom;
            return edges;
        }

        private static Cursor CursorFor(AnchorStyles edges)
        {
            bool l = (edges & AnchorStyles.Left) != 0, r = (edges & AnchorStyles.Right) != 0;
            bool t = (edges & AnchorStyles.Top) != 0, b = (edges & AnchorStyles.Bottom) != 0;
            if ((l && t) || (r && b)) return Cursors.SizeNWSE;
            if ((r && t) || (l && b)) return Cursors.SizeNESW;
            if (l || r) return Cursors.SizeWE;
            if (t || b) return Cursors.SizeNS;
            return Cursors.Default;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            Box box = BoxAt(e.Location);
            AnchorStyles edges = EdgesAt(e.Location);
            if (box != Box.None)
            {
                pressedBox = box;
                Invalidate(CaptionRect);
            }
            else if (edges != AnchorStyles.None)
            {
                resizeEdges = edges;
                resizeBounds = Bounds;
                dragMouse = MousePosition;
            }
            else if (CaptionRect.Contains(e.Location) && WindowState == FormWindowState.Normal)
            {
                dragging = true;
                dragMouse = MousePosition;
                dragLocation = Location;
            }
            Capture = pressedBox != Box.None || dragging || resizeEdges != AnchorStyles.None;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
            {
                Point m = MousePosition;
                Location = new Point(dragLocation.X + m.X - dragMouse.X, dragLocation.Y + m.Y - dragMouse.Y);
                return;
            }
            if (resizeEdges != AnchorStyles.None)
            {
                ResizeTo(MousePosition);
                return;
            }
            Box box = BoxAt(e.Location);
            if (box != hoverBox)
            {
                hoverBox = box;
                Invalidate(CaptionRect);
            }
            Cursor = box == Box.None ? CursorFor(EdgesAt(e.Location)) : Cursors.Default;
        }

        private void ResizeTo(Point mouse)
        {
            int dx = mouse.X - dragMouse.X, dy = mouse.Y - dragMouse.Y;
            Rectangle r = resizeBounds;
            int minW = Math.Max(MinimumSize.Width, BoxWidth * 3 + 40), minH = Math.Max(MinimumSize.Height, CaptionHeight + 20);
            if ((resizeEdges & AnchorStyles.Left) != 0)
            {
                int w = Math.Max(minW, r.Width - dx);
                r.X = r.Right - w;
                r.Width = w;
            }
            if ((resizeEdges & AnchorStyles.Right) != 0)
            {
                r.Width = Math.Max(minW, r.Width + dx);
            }
            if ((resizeEdges & AnchorStyles.Top) != 0)
            {
                int h = Math.Max(minH, r.Height - dy);
                r.Y = r.Bottom - h;
                r.Height = h;
            }
            if ((resizeEdges & AnchorStyles.Bottom) != 0)
            {
                r.Height = Math.Max(minH, r.Height + dy);
            }
            Bounds = r;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Box pressed = pressedBox;
            pressedBox = Box.None;
            dragging = false;
            resizeEdges = AnchorStyles.None;
            Capture = false;
            if (pressed == Box.None)
            {
                return;
            }
            Invalidate(CaptionRect);
            if (BoxAt(e.Location) != pressed)
            {
                return;
            }
            switch (pressed)
            {
                case Box.Close:
                    Close();
                    break;
                case Box.Maximize:
                    ToggleMaximize();
                    break;
                case Box.Minimize:
                    WindowState = FormWindowState.Minimized;
                    break;
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == MouseButtons.Left && HasBox(Box.Maximize) && CaptionRect.Contains(e.Location) && BoxAt(e.Location) == Box.None)
            {
                ToggleMaximize();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (hoverBox != Box.None)
            {
                hoverBox = Box.None;
                Invalidate(CaptionRect);
            }
            if (!dragging && resizeEdges == AnchorStyles.None)
            {
                Cursor = Cursors.Default;
            }
        }

        private void ToggleMaximize()
        {
            WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
            Invalidate();
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            // the top padding never shrinks below the caption (designer values and auto-scaling alike)
            Padding p = base.Padding;
            if (p.Top < CaptionHeight)
            {
                base.Padding = new Padding(p.Left, CaptionHeight, p.Right, p.Bottom);
                return;
            }
            base.OnPaddingChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate(CaptionRect);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle caption = CaptionRect;
            if (caption.Width <= 0)
            {
                return;
            }
            using (var brush = new LinearGradientBrush(caption, captionColorStart, captionColorEnd, captionColorMode))
            {
                g.FillRectangle(brush, caption);
            }

            int textLeft = 8;
            if (showIconOnCaption && ShowIcon && Icon != null)
            {
                g.DrawIcon(Icon, new Rectangle(8, (CaptionHeight - 16) / 2, 16, 16));
                textLeft = 30;
            }
            int boxesLeft = caption.Right;
            foreach (Box b in new[] { Box.Close, Box.Maximize, Box.Minimize })
            {
                if (HasBox(b))
                {
                    Rectangle r = BoxRect(b);
                    boxesLeft = r.Left;
                    PaintBox(g, b, r);
                }
            }
            float brightness = (captionColorStart.GetBrightness() + captionColorEnd.GetBrightness()) / 2;
            Color titleColor = brightness < 0.55f ? Color.White : Color.Black;
            var textRect = new Rectangle(textLeft, 0, Math.Max(0, boxesLeft - textLeft - 4), CaptionHeight);
            TextRenderer.DrawText(g, Text, Font, textRect, titleColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);

            Color border = ControlPaint.Dark(captionColorEnd, 0.1f);
            using (var pen = new Pen(border))
            {
                g.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }

        private void PaintBox(Graphics g, Box box, Rectangle r)
        {
            CaptionBoxColor colors = box == Box.Close ? CloseBoxColor : box == Box.Maximize ? MaximizeBoxColor : MinimizeBoxColor;
            Color back, fore;
            if (pressedBox == box && hoverBox == box)
            {
                back = colors.BackColorPress;
                fore = colors.ForeColorPress;
            }
            else if (hoverBox == box)
            {
                back = colors.BackColorHover;
                fore = colors.ForeColorHover;
            }
            else
            {
                back = colors.BackColorNormal;
                fore = colors.ForeColorNormal;
            }
            if (back.A > 0)
            {
                using (var brush = new SolidBrush(back))
                {
                    g.FillRectangle(brush, r);
                }
            }

            int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            SmoothingMode old = g.SmoothingMode;
            using (var pen = new Pen(fore, 1.5f))
            {
                switch (box)
                {
                    case Box.Close:
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        g.DrawLine(pen, cx - 5, cy - 5, cx + 5, cy + 5);
                        g.DrawLine(pen, cx + 5, cy - 5, cx - 5, cy + 5);
                        break;
                    case Box.Maximize:
                        if (WindowState == FormWindowState.Maximized)
                        {
                            g.DrawRectangle(pen, cx - 5, cy - 2, 8, 7);
                            g.DrawLine(pen, cx - 2, cy - 5, cx + 6, cy - 5);
                            g.DrawLine(pen, cx + 6, cy - 5, cx + 6, cy + 2);
                        }
                        else
                        {
                            g.DrawRectangle(pen, cx - 5, cy - 5, 10, 9);
                            g.DrawLine(pen, cx - 5, cy - 4, cx + 5, cy - 4);
                        }
                        break;
                    case Box.Minimize:
                        g.DrawLine(pen, cx - 5, cy + 3, cx + 5, cy + 3);
                        break;
                }
            }
            g.SmoothingMode = old;
        }
    }
}

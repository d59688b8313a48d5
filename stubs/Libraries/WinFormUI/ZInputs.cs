// Stand-in for the ZXCL.WinFormUI skin library's input boxes: ZComboBox, ZTextBoxEx, ZDateTimePicker, ImageStyle.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace ZXCL.WinFormUI
{
    /// <summary>Where ZTextBoxEx draws its Image.</summary>
    public enum ImageStyle
    {
        None,
        Left
    }

    /// <summary>
    /// A flat box around one inner editor: a border in the normal, hover or focus colour, and a
    /// watermark shown while the editor is empty and unfocused.
    /// </summary>
    public abstract class ZInputBase : UserControl
    {
        private Color borderColorNormal = Color.FromArgb(184, 184, 184);
        private Color borderColorHover = Color.FromArgb(153, 153, 153);
        private Color borderColorFocus = Color.FromArgb(71, 154, 255);
        private readonly Label water;
        private bool hover;

        protected ZInputBase()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            water = new Label
            {
                AutoSize = false,
                ForeColor = Color.DarkGray,
                BackColor = Color.White,
                TextAlign = ContentAlignment.MiddleLeft,
                Visible = false
            };
            water.Click += (s, e) => OnWaterClick();
            Controls.Add(water);
            Size = new Size(150, 23);
        }

        public Color BorderColorNormal
        {
            get { return borderColorNormal; }
            set { borderColorNormal = value; Invalidate(); }
        }

        public Color BorderColorHover
        {
            get { return borderColorHover; }
            set { borderColorHover = value; Invalidate(); }
        }

        public Color BorderColorFocus
        {
            get { return borderColorFocus; }
            set { borderColorFocus = value; Invalidate(); }
        }

        /// <summary>Hint shown in grey while the box is empty.</summary>
        public string WaterText
        {
            get { return water.Text; }
            set { water.Text = value ?? ""; UpdateWater(); }
        }

        /// <summary>The inner editor the watermark covers.</summary>
        protected abstract Control Editor { get; }

        /// <summary>Whether the editor holds nothing (the watermark may show).</summary>
        protected virtual bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Editor.Text); }
        }

        /// <summary>Wires hover tracking and the watermark to the inner editor; derived constructors call it.</summary>
        protected void AttachEditor()
        {
            Controls.Add(Editor);
            water.BringToFront();
            Editor.MouseEnter += (s, e) => UpdateHover();
            Editor.MouseLeave += (s, e) => UpdateHover();
            Editor.TextChanged += (s, e) => UpdateWater();
        }

        protected virtual void OnWaterClick()
        {
            Editor.Focus();
        }

        protected void UpdateWater()
        {
            if (Editor == null)
            {
                return;
            }
            bool show = !string.IsNullOrEmpty(water.Text) && IsEmpty && !ContainsFocus;
            if (show)
            {
                Rectangle r = Editor.Bounds;
                water.Bounds = new Rectangle(r.X, 1, Math.Max(0, WaterWidth), Math.Max(0, Height - 2));
                water.Font = Font;
                water.BackColor = Editor.BackColor;
            }
            water.Visible = show;
        }

        /// <summary>Width of the watermark from the editor's left edge.</summary>
        protected virtual int WaterWidth
        {
            get { return Editor.Width; }
        }

        private void UpdateHover()
        {
            bool h = IsHandleCreated && ClientRectangle.Contains(PointToClient(MousePosition));
            if (h != hover)
            {
                hover = h;
                Invalidate();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateHover();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateHover();
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            UpdateWater();
            Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            UpdateWater();
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (Editor != null)
            {
                LayoutEditor(new Rectangle(1, 1, Math.Max(0, Width - 2), Math.Max(0, Height - 2)));
                UpdateWater();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            PerformLayout();
        }

        /// <summary>Places the editor (and anything beside it) inside the border.</summary>
        protected abstract void LayoutEditor(Rectangle inner);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color border = ContainsFocus ? borderColorFocus : hover ? borderColorHover : borderColorNormal;
            using (var pen = new Pen(border))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }

    public class ZComboBox : ZInputBase
    {
        private readonly ComboBox combo;
        private bool showSearchButton;

        public ZComboBox()
        {
            combo = new ComboBox
            {
                FlatStyle = FlatStyle.Flat,
                DropDownStyle = ComboBoxStyle.DropDownList
            };
            combo.SelectedIndexChanged += (s, e) =>
            {
                UpdateWater();
                OnSelectedIndexChanged(e);
            };
            AttachEditor();
        }

        /// <summary>Raised with this ZComboBox (not the inner list) as sender.</summary>
        public event EventHandler SelectedIndexChanged;

        protected override Control Editor
        {
            get { return combo; }
        }

        protected override bool IsEmpty
        {
            get { return combo.SelectedIndex < 0 && string.IsNullOrEmpty(combo.Text); }
        }

        public ComboBox.ObjectCollection Items
        {
            get { return combo.Items; }
        }

        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
            set { combo.SelectedIndex = value; }
        }

        public object SelectedItem
        {
            get { return combo.SelectedItem; }
            set { combo.SelectedItem = value; }
        }

        /// <summary>True: the text can be typed; false: only an item can be picked.</summary>
        public bool Editable
        {
            get { return combo.DropDownStyle == ComboBoxStyle.DropDown; }
            set
            {
                combo.DropDownStyle = value ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                ApplySearch();
            }
        }

        /// <summary>Typing in an editable box suggests the matching items.</summary>
        public bool ShowSearchButton
        {
            get { return showSearchButton; }
            set { showSearchButton = value; ApplySearch(); }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return combo.Text; }
            set { combo.Text = value; }
        }

        private void ApplySearch()
        {
            bool on = showSearchButton && Editable;
            combo.AutoCompleteSource = on ? AutoCompleteSource.ListItems : AutoCompleteSource.None;
            combo.AutoCompleteMode = on ? AutoCompleteMode.SuggestAppend : AutoCompleteMode.None;
        }

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
        }

        protected override void OnWaterClick()
        {
            base.OnWaterClick();
            if (!Editable)
            {
                combo.DroppedDown = true;
            }
        }

        protected override int WaterWidth
        {
            // leave the drop-down arrow uncovered
            get { return Math.Max(0, combo.Width - SystemInformation.VerticalScrollBarWidth - 2); }
        }

        protected override void LayoutEditor(Rectangle inner)
        {
            combo.Font = Font;
            combo.Width = inner.Width;
            combo.Location = new Point(inner.X, inner.Y + Math.Max(0, (inner.Height - combo.Height) / 2));
        }
    }

    public class ZTextBoxEx : ZInputBase
    {
        private const int ButtonWidth = 18;
        private readonly TextBox box;
        private Image image;
        private ImageStyle imageStyle = ImageStyle.None;
        private bool showClose;
        private bool showSearch;
        private bool pressingClose;

        public ZTextBoxEx()
        {
            box = new TextBox { BorderStyle = BorderStyle.None };
            box.TextChanged += (s, e) =>
            {
                Invalidate();
                OnTextChanged(e);
            };
            AttachEditor();
        }

        protected override Control Editor
        {
            get { return box; }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value; }
        }

        public char PasswordChar
        {
            get { return box.PasswordChar; }
            set { box.PasswordChar = value; }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; PerformLayout(); Invalidate(); }
        }

        public ImageStyle ImageStyle
        {
            get { return imageStyle; }
            set { imageStyle = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>A × at the right clears the text.</summary>
        public bool ShowClose
        {
            get { return showClose; }
            set { showClose = value; PerformLayout(); Invalidate(); }
        }

        /// <summary>A magnifier at the right marks the box as a search box.</summary>
        public bool ShowSearch
        {
            get { return showSearch; }
            set { showSearch = value; PerformLayout(); Invalidate(); }
        }

        private bool HasImage
        {
            get { return image != null && imageStyle != ImageStyle.None; }
        }

        private Rectangle ImageRect
        {
            get
            {
                int size = Math.Min(16, Height - 4);
                int y = (Height - size) / 2;
                if (imageStyle == ImageStyle.Left)
                {
                    return new Rectangle(4, y, size, size);
                }
                return new Rectangle(Width - 4 - size - (showClose ? ButtonWidth : 0) - (showSearch ? ButtonWidth : 0), y, size, size);
            }
        }

        private Rectangle CloseRect
        {
            get { return showClose ? new Rectangle(Width - 1 - ButtonWidth - (showSearch ? ButtonWidth : 0), 1, ButtonWidth, Height - 2) : Rectangle.Empty; }
        }

        private Rectangle SearchRect
        {
            get { return showSearch ? new Rectangle(Width - 1 - ButtonWidth, 1, ButtonWidth, Height - 2) : Rectangle.Empty; }
        }

        protected override void LayoutEditor(Rectangle inner)
        {
            int left = inner.X + 3, right = inner.Right - 3;
            if (showSearch) right -= ButtonWidth;
            if (showClose) right -= ButtonWidth;
            if (HasImage)
            {
                if (imageStyle == ImageStyle.Left) left += 20;
                else right -= 20;
            }
            box.Font = Font;
            box.Bounds = new Rectangle(left, inner.Y + Math.Max(0, (inner.Height - box.Height) / 2), Math.Max(0, right - left), box.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            if (HasImage)
            {
                g.DrawImage(image, ImageRect);
            }
            if (showClose && box.TextLength > 0)
            {
                Rectangle r = CloseRect;
                int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
                SmoothingMode old = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (var pen = new Pen(pressingClose ? Color.DimGray : Color.DarkGray, 1.5f))
                {
                    g.DrawLine(pen, cx - 4, cy - 4, cx + 4, cy + 4);
                    g.DrawLine(pen, cx + 4, cy - 4, cx - 4, cy + 4);
                }
                g.SmoothingMode = old;
            }
            if (showSearch)
            {
                Rectangle r = SearchRect;
                int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
                SmoothingMode old = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                using (var pen = new Pen(Color.Gray, 1.5f))
                {
                    g.DrawEllipse(pen, cx - 5, cy - 5, 8, 8);
                    g.DrawLine(pen, cx + 2, cy + 2, cx + 5, cy + 5);
                }
                g.SmoothingMode = old;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            pressingClose = e.Button == MouseButtons.Left && CloseRect.Contains(e.Location) && box.TextLength > 0;
            if (pressingClose)
            {
                Invalidate(CloseRect);
            }
            box.Focus();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (pressingClose && CloseRect.Contains(e.Location))
            {
                box.Clear();
                box.Focus();
            }
            pressingClose = false;
            Invalidate();
        }
    }

    public class ZDateTimePicker : ZInputBase
    {
        private const int ButtonWidth = 20;
        private readonly TextBox box;
        private string format = "yyyy-MM-dd";
        private ToolStripDropDown popup;
        private MonthCalendar calendar;

        public ZDateTimePicker()
        {
            box = new TextBox { BorderStyle = BorderStyle.None, BackColor = Color.White };
            box.TextChanged += (s, e) => OnTextChanged(e);
            box.Click += (s, e) =>
            {
                if (box.ReadOnly)
                {
                    ShowCalendar();
                }
            };
            AttachEditor();
        }

        protected override Control Editor
        {
            get { return box; }
        }

        /// <summary>The date pattern of Text (DateTime.ToString format), default yyyy-MM-dd.</summary>
        public string Format
        {
            get { return format; }
            set
            {
                DateTime date;
                bool hadDate = TryGetDate(out date);
                format = string.IsNullOrEmpty(value) ? "yyyy-MM-dd" : value;
                if (hadDate)
                {
                    box.Text = date.ToString(format);
                }
            }
        }

        /// <summary>The date as text in Format.</summary>
        [Browsable(true)]
        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value; }
        }

        /// <summary>True: the date can also be typed; false: it is only picked from the calendar.</summary>
        public bool Editable
        {
            get { return !box.ReadOnly; }
            set
            {
                box.ReadOnly = !value;
                // a read-only TextBox turns grey; the picker keeps its white face
                box.BackColor = Color.White;
            }
        }

        private Rectangle ButtonRect
        {
            get { return new Rectangle(Width - 1 - ButtonWidth, 1, ButtonWidth, Math.Max(0, Height - 2)); }
        }

        private bool TryGetDate(out DateTime date)
        {
            return DateTime.TryParseExact(box.Text.Trim(), format, CultureInfo.CurrentCulture, DateTimeStyles.None, out date);
        }

        protected override void LayoutEditor(Rectangle inner)
        {
            box.Font = Font;
            int width = Math.Max(0, inner.Width - ButtonWidth - 4);
            box.Bounds = new Rectangle(inner.X + 3, inner.Y + Math.Max(0, (inner.Height - box.Height) / 2), width, box.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ButtonRect;
            Graphics g = e.Graphics;
            using (var pen = new Pen(Color.Gray))
            {
                // a small calendar page
                var page = new Rectangle(r.X + r.Width / 2 - 6, r.Y + r.Height / 2 - 5, 12, 11);
                g.DrawRectangle(pen, page);
                g.DrawLine(pen, page.X, page.Y + 3, page.Right, page.Y + 3);
                g.DrawLine(pen, page.X + 3, page.Y - 2, page.X + 3, page.Y + 1);
                g.DrawLine(pen, page.Right - 3, page.Y - 2, page.Right - 3, page.Y + 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && ButtonRect.Contains(e.Location))
            {
                ShowCalendar();
            }
        }

        private void ShowCalendar()
        {
            if (popup == null)
            {
                // Mono's MonthCalendar leaves the day grid blank at small sizes of some fonts (DejaVu below 11pt)
                calendar = new MonthCalendar { MaxSelectionCount = 1, Font = new Font(Font.FontFamily, Math.Max(Font.SizeInPoints, 11f)) };
                calendar.DateSelected += (s, e) =>
                {
                    box.Text = e.Start.ToString(format);
                    popup.Close();
                    box.Focus();
                };
                calendar.Size = calendar.PreferredSize;
                var host = new ToolStripControlHost(calendar) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = calendar.Size };
                // Mono's drop-down does not grow to its content
                popup = new ToolStripDropDown { Padding = Padding.Empty, AutoSize = false, Size = new Size(calendar.Width + 2, calendar.Height + 2) };
                popup.Items.Add(host);
            }
            DateTime date;
            calendar.SetDate(TryGetDate(out date) ? date : DateTime.Today);
            popup.Show(this, new Point(0, Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && popup != null)
            {
                popup.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Provides a semi-transparent overlay control that covers whatever lies beneath it. The Opaque
 * style and WS_EX_TRANSPARENT keep the area below from being erased, and OnPaint then fills the
 * whole control with BackColor at the chosen alpha. A loading image can be added at construction.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using InsuranceBrowser.Properties;

namespace InsuranceBrowser
{
    [ToolboxBitmap(typeof(MyOpaqueLayer))]
    public class MyOpaqueLayer : Control
    {
        private bool _transparentBG = true;
        /// <summary>
        /// Color.FromArgb throws outside 0–255; the setter does not check this, so a bad value
        /// fails at paint time.
        /// </summary>
        private int _alpha = 125; //半透明色FromArgb取值范围0~255

        private Container components = new Container();
        /// <summary>
        /// This constructor leaves the Opaque style unset and keeps the default alpha of 125.
        /// </summary>
        public MyOpaqueLayer()
        {

        }

        public MyOpaqueLayer(int Alpha, bool showLoadingImage)
        {
            SetStyle(ControlStyles.Opaque, true);//不绘制此控件所在矩形以下的任何背景
            CreateControl();
            _alpha = Alpha;

            if (showLoadingImage)
            {
                PictureBox pb = new PictureBox();
                pb.BackColor = Color.White;
                pb.Image = Resources.loading;
                pb.Name = "pictureBox_Loading";
                pb.Size = new Size(48, 48);
                pb.SizeMode = PictureBoxSizeMode.AutoSize;
                // The position is computed from the layer's size at construction time.
                // AnchorStyles.None then keeps the image at the same relative place when the layer
                // is resized.
                Point p = new Point(this.Location.X + ((this.Width - pb.Width) / 2), this.Location.Y + (this.Height - pb.Height) / 2 );
                pb.Location = p;
                pb.Anchor = AnchorStyles.None;
                Controls.Add(pb);
            }
           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //绘制方法
        protected override void OnPaint(PaintEventArgs e)
        {
            Pen p;
            SolidBrush b;
            // With alpha 125 the fill is about 49% opaque (125/255); with TransparentBG off,
            // BackColor is painted fully opaque.
            if (_transparentBG)
            {
                Color c = Color.FromArgb(_alpha, BackColor);
                p = new Pen(c, 0);
                b = new SolidBrush(c);
            }
            else
            {
                p = new Pen(BackColor, 0);
                b = new SolidBrush(BackColor);
            }

            base.OnPaint(e);

            float wx = Size.Width;//当前宽
            float hy = Size.Height;//当前高
            // A width-0 pen draws a one-pixel outline before the fill covers the same area.
            e.Graphics.DrawRectangle(p, 0, 0, wx, hy);
            e.Graphics.FillRectangle(b, 0, 0, wx, hy);
            p.Dispose();
            b.Dispose();
        }

        //重载CreateParams方法
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle = cp.ExStyle | 0x20; //开启 WS_EX_TRANSPARENT 标志
                return cp;
            }
        }

        /// <summary>
        /// 是否使用透明,默认为True
        /// </summary>
        [Category("myOpaqueLayer"), Description("是否使用透明,默认为True")]
        public bool TransparentBG
        {
            get { return _transparentBG; }
            set
            {
                // Each setter invalidates the control so that the overlay repaints with the new
                // value.
                _transparentBG = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 设置透明度
        /// </summary>
        [Category("myOpaqueLayer"), Description("设置透明度")]
        public int Alpha
        {
            get { return _alpha; }
            set
            {
                _alpha = value;
                this.Invalidate();
            }
        }

    }
}

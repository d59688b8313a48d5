// Stand-in for the Gdu.WinFormUI skin library's GMFormNone: a form with a shadow border of ShadowWidth pixels.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Gdu.WinFormUI
{
    /// <summary>
    /// The shadow is painted inside the form's edge (Mono has no layered shadow windows) and the
    /// padding keeps child controls off it. DefWndProc stays overridable.
    /// </summary>
    public class GMFormNone : Form
    {
        private int shadowWidth = 4;

        public GMFormNone()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            Padding = new Padding(shadowWidth);
        }

        public int ShadowWidth
        {
            get { return shadowWidth; }
            set
            {
                shadowWidth = Math.Max(0, value);
                Padding = new Padding(shadowWidth);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            for (int i = 0; i < shadowWidth; i++)
            {
                // darkest at the edge, fading towards the inside
                int alpha = 90 * (shadowWidth - i) / shadowWidth;
                using (var pen = new Pen(Color.FromArgb(alpha, Color.Black)))
                {
                    e.Graphics.DrawRectangle(pen, r.X + i, r.Y + i, r.Width - 1 - 2 * i, r.Height - 1 - 2 * i);
                }
            }
        }
    }
}

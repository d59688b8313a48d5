using IETollBar;
using InsuranceHelper;
using System;
using System.Windows.Forms;

namespace IEToolBarExample
{
    // Internet Explorer's part: the window, the browser, the band's site and the first navigation.
    public partial class IEHostForm : Form
    {
        private readonly string startUrl;

        public IEHostForm(string startUrl)
        {
            InitializeComponent();
            this.startUrl = startUrl;
            // IE hands the band its site before the band's window shows (the band's Load needs Explorer).
            ((IObjectWithSite)this.band).SetSite(this.browser);
            DESKBANDINFO info = new DESKBANDINFO { dwMask = DESKBANDINFO.DBIM_ACTUAL };
            ((IDeskBand)this.band).GetBandInfo(0, 0, ref info);
            this.band.Height = info.ptActual.y;
            ((IDeskBand)this.band).ShowDW(true);
        }

        // The band's Load has run onInitData by now, so the chosen company is known.
        private void IEHostForm_Shown(object sender, EventArgs e)
        {
            // IE gives the band its place only once the window shows, after the band has measured its items.
            this.band.Dock = System.Windows.Forms.DockStyle.Top;
            string url = this.startUrl;
            if (string.IsNullOrEmpty(url) && MyApplication.CurInsCompInfo != null)
            {
                url = MyApplication.CurInsCompInfo.CompUrl;
            }
            if (string.IsNullOrEmpty(url))
            {
                url = "about:blank";
            }
            object empty = Type.Missing;
            this.browser.Navigate(url, ref empty, ref empty, ref empty, ref empty);
        }
    }
}

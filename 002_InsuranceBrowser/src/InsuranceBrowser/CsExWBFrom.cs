using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;
using System.Windows.Forms;
using csExWB;
using InsuranceHelper;
using mshtml;
using WeifenLuo.WinFormsUI.Docking;

namespace InsuranceBrowser
{
    /// <summary>
    /// IE 内核的保险公司页面(lb/xhncx 以外的保险公司都在这里打开)
    /// </summary>
    public partial class CsExWBFrom : DockContent, IWebOperation
    {
        private cEXWB webBrowser;
        private SubmitWin sub;

        private Select selectWin;

        private string url;

        // Stands as window.myExtension in every page of this tab; quote scripts hand their result to it.
        private readonly PageExtension extension = new PageExtension();

        #region 配置方法
        public CsExWBFrom(string url)
        {
            this.InitializeComponent();
            this.url = url;
        }

        private void CsExWBFrom_Load(object sender, EventArgs e)
        {
            this.initWeb();

            // The top padding equals the main toolbar height so the page is not drawn beneath it.
            this.Padding = new Padding(0, ((MainForm)this.MdiParent).GetToolBarHeight(), 0, 0);
        }

        private void CsExWBFrom_Activated(object sender, EventArgs e)
        {
            MainForm mainForm = this.MdiParent as MainForm;
            if (webBrowser != null)
            {
                mainForm.SetButtons(webBrowser.CanGoBack, webBrowser.CanGoForward);
            }

            mainForm.Text = MyApplication.CurInsCompInfo.CompName + " - " + MyApplication.CurInsCompInfo.ChannelName + " - [出单工作台]";
        }

        private void CsExWBFrom_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Windows opened from this tab are closed and disposed together with it.
            if (sub != null && !sub.IsDisposed)
            {
                sub.Close();
                sub.Dispose();
            }
            if (this.selectWin != null && !this.selectWin.IsDisposed)
            {
                this.selectWin.Close();
                this.selectWin.Dispose();
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                // The parent repaints so the new title shows.
                if (this.MdiParent != null)
                    this.MdiParent.Invalidate();
            }
        }

        #endregion

        #region 初始化数据
        private void initWeb()
        {
            webBrowser = new cEXWB
            {
                Dock = DockStyle.Fill
            };
            this.toolStripContainer.ContentPanel.Controls.Add(this.webBrowser);
            webBrowser.DocumentComplete += webBrowser_DocumentComplete;
            webBrowser.TitleChange += webBrowser_TitleChange;
            webBrowser.StatusTextChange += webBrowser_StatusTextChange;
            webBrowser.Navigate(url);
        }

        private void webBrowser_DocumentComplete(object sender, UrlEventArgs args)
        {
            HTMLDocument doc = webBrowser.Document;
            if (doc == null)
                return;

            // Only the active tab drives the shared back/forward buttons.
            if (this.MdiParent != null && this == this.MdiParent.ActiveMdiChild)
            {
                ((MainForm)this.MdiParent).SetButtons(webBrowser.CanGoBack, webBrowser.CanGoForward);
            }

            attachExtension(doc);

            // Run fills the sign-in inputs once and then clears CanInput, so later pages are left alone.
            if (LoginPage.CanInput)
            {
                LoginPage.Run(doc);
            }
        }

        private void webBrowser_TitleChange(object sender, TitleChangeEventArgs args)
        {
            this.Text = args.Title;
        }

        private void webBrowser_StatusTextChange(object sender, StatusTextChangeEventArgs args)
        {
            toolStripStatusLabel.Text = args.Text;
        }

        /// <summary>
        /// Each loaded page has a new window object, so window.myExtension is set again on every page.
        /// </summary>
        private void attachExtension(HTMLDocument doc)
        {
            IExpando window = (IExpando)doc.parentWindow;
            PropertyInfo property = window.GetProperty("myExtension", BindingFlags.Default);
            if (property == null)
            {
                property = window.AddProperty("myExtension");
            }
            property.SetValue(window, this.extension, null);
        }
        #endregion

        #region 公共方法
        private void submit()
        {
            if (MyApplication.CurInsCompInfo == null)
                return;

            HTMLDocument doc = webBrowser.Document;
            UpdateUI.OnProcessCompanyUI(doc);
            string clientCode = MyApplication.CurInsCompInfo.ClientCode;
            // These client codes use the policy-number window in place of the submit window; dh does
            // so only on its single-frame pages. Only one copy exists per tab, and it is re-shown.
            if (clientCode == "gsc" || clientCode == "gy" || clientCode == "lb" || (clientCode == "dh" && doc != null && doc.frames.length < 2))
            {
                if (this.selectWin != null && !this.selectWin.IsDisposed)
                {
                    WindowsApi.ShowWindow(this.selectWin.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
                    WindowsApi.SetForegroundWindow(selectWin.Handle);
                    return;
                }
                selectWin = new Select();
                try
                {
                    var uri = new Uri(doc.url);
                    selectWin.Host = uri.Host + ":" + uri.Port;
                }
                catch { }
                selectWin.Doc = doc;
                selectWin.Handler = new Handler(((MainForm)this.MdiParent).checkData);
                selectWin.Show(this);
                return;
            }

            if (sub != null && !sub.IsDisposed)
            {
                WindowsApi.ShowWindow(sub.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
                return;
            }

            sub = new SubmitWin();
            sub.Handler = new Handler(((MainForm)this.MdiParent).checkData);
            sub.Document = doc;
            sub.Show(this);
        }

        private void submitForGongbao()
        {
            if (MyApplication.CurInsCompInfo == null)
                return;

            HTMLDocument doc = webBrowser.Document;
            UpdateUI.OnProcessCompanyUI(doc);
            // A co-insurance upload needs both the commercial and the compulsory policy on the page.
            if (MyApplication.CurInsCompInfo.ItemMatchType == "1" || !UpdateUI.UI.HasGongBaoSubmit)
            {
                MessageBox.Show("暂不支持共保上传", "提示");
                return;
            }

            if (sub != null && !sub.IsDisposed)
            {
                WindowsApi.ShowWindow(sub.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
                return;
            }

            sub = new SubmitWin();
            sub.Document = doc;
            sub.Handler = new Handler(((MainForm)this.MdiParent).checkData);
            sub.IsGongbao = true;
            sub.Show(this);
        }

        /// <summary>
        /// Runs the script in the page. A script gives its result to window.myExtension.SavePrice,
        /// which GetString then returns.
        /// </summary>
        private void runScript(string path)
        {
            HTMLDocument doc = webBrowser.Document;
            if (doc == null)
                throw new InvalidOperationException("页面尚未加载完成");

            // TaskForm passes only the folder when the company has no quote script.
            if (!File.Exists(path))
                throw new FileNotFoundException("没有找到报价脚本 " + path);
            string code = File.ReadAllText(path);
            attachExtension(doc);
            extension.Price = null;
            doc.parentWindow.execScript(code, "JScript");
        }
        #endregion

        #region IWebOperation接口成员
        void IWebOperation.ClearCache()
        {
            // Forgets the sign-in the site keeps, so the next company starts signed out.
            HTMLDocument doc = webBrowser == null ? null : webBrowser.Document;
            if (doc != null)
            {
                ((DispHTMLDocument)doc).execCommand("ClearAuthenticationCache", false, null);
            }
        }
        void IWebOperation.GoBack()
        {
            this.webBrowser.GoBack();
        }
        void IWebOperation.GoForward()
        {
            this.webBrowser.GoForward();
        }
        void IWebOperation.Navigate(string url)
        {
            this.webBrowser.Navigate(url);
        }
        void IWebOperation.Refresh()
        {
            this.webBrowser.Refresh();
        }
        void IWebOperation.RunScript()
        {
            // 运行脚本: a script file chosen by the user; its result is shown as the IE toolbar shows it.
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "脚本文件(*.js)|*.js";
                dialog.InitialDirectory = Path.Combine(Application.StartupPath, "files", "script");
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    runScript(dialog.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "运行脚本失败:\r\n" + ex.Message, "提示");
                    return;
                }
            }
            if (string.IsNullOrEmpty(extension.Price))
            {
                MessageBox.Show(this, "脚本没有返回结果", "提示");
                return;
            }
            new ScriptTestWin(extension.Price).ShowDialog();
        }
        void IWebOperation.RunScript(string path)
        {
            this.runScript(path);
        }
        void IWebOperation.Stop()
        {
            this.webBrowser.Stop();
        }
        void IWebOperation.Submit()
        {
            this.submit();
        }
        void IWebOperation.SubmitForGongbao()
        {
            this.submitForGongbao();
        }
        string IWebOperation.GetString()
        {
            return extension.Price;
        }
        #endregion

        /// <summary>
        /// window.myExtension of the tab's pages (page script calls it through IDispatch).
        /// </summary>
        [ComVisible(true)]
        public class PageExtension
        {
            public string Price { get; set; }

            public void SavePrice(string json)
            {
                this.Price = json;
            }
        }
    }
}

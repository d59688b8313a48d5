/*
 * Hosts a Chromium browser in a docked tab of the MDI main window and passes its back/forward
 * state, page title and status text on to the main window and the status bar, while IWebOperation
 * routes the toolbar's navigation and submit commands to it. When a page finishes loading while
 * LoginPage.CanInput is set and the current company code is "xhncx", a script is injected that
 * calls back into jsBound, registered as ClientObject, to fetch "user;password" and fill the login
 * form. jsBound clears CanInput once it hands out credentials, so each fill happens once until
 * CanInput is set again. On activation the tab registers its cookie reader as
 * MyApplication.GetCookieHandler, so cookies come from the tab activated last.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using WeifenLuo.WinFormsUI.Docking;
using System.Linq;
using InsuranceHelper;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using mshtml;
using Microsoft.Win32;
using System.Net.Http;

namespace InsuranceBrowser
{
    public partial class ChromiumForm : DockContent, IWebOperation
    {
        /// <summary>
        /// Created in Load, not in the constructor, so it is null until the form has loaded; the
        /// IWebOperation members use it without a null check.
        /// </summary>
        private ChromiumWebBrowser webBrowser;
        /// <summary>
        /// At most one live instance of each helper window is kept: submit reuses it while it is
        /// undisposed, and FormClosing closes and disposes it.
        /// </summary>
        private SubmitWin sub;

        private Select selectWin;


        /// <summary>
        /// Start address handed to the browser in initWeb; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private string url;

        /// <summary>
        /// IsLoginAddress accepts this host itself or any subdomain of it.
        /// </summary>
        private const string LoginHost = "cx.chinahuanong.com.cn";

        #region 陪置方法
        public ChromiumForm()
        {
            this.InitializeComponent();
        }

        public ChromiumForm(string url)
        {
            this.InitializeComponent();
            this.url = url;
        }

        private void ChromiumForm_Load(object sender, EventArgs e)
        {
            this.initWeb();

            // Top padding equal to the main window's toolbar height keeps the page below that
            // toolbar; the cast throws if the parent is not a MainForm.
            this.Padding = new Padding(0, ((MainForm)this.MdiParent).GetToolBarHeight(), 0, 0);
        }

        private void ChromiumForm_Activated(object sender, EventArgs e)
        {
            MainForm mainForm = this.MdiParent as MainForm;
            if (webBrowser != null)
            {
               
                mainForm.SetButtons(webBrowser.CanGoBack, webBrowser.CanGoForward);
            }
            // The cookie handler is replaced on each activation, so getCookies runs for the tab
            // that was activated last.
            MyApplication.GetCookieHandler = this.getCookies;

            mainForm.Text = InsuranceHelper.MyApplication.CurInsCompInfo.CompName + " - " + InsuranceHelper.MyApplication.CurInsCompInfo.ChannelName + " - [出单工作台]";
        }

        private void ChromiumForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The helper windows are owned by this tab and must not outlive it.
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
                // The parent is repainted so that it picks up the new tab title.
                base.Text = value; 
                if (this.MdiParent != null)
                    this.MdiParent.Invalidate();
            }
        }

        #endregion

        #region 初始化数据
        private void initWeb()
        {
            webBrowser = new ChromiumWebBrowser(url)
            {
                Dock = DockStyle.Fill
            };
            Controls.Add(webBrowser);
            this.toolStripContainer.ContentPanel.Controls.Add(this.webBrowser);
            webBrowser.DownloadHandler = new DownloadHandler();
            // The login script reaches jsBound under the name ClientObject and calls InputPwd on
            // it.
            this.webBrowser.RegisterJsObject("ClientObject", new jsBound(this), false);
            webBrowser.LoadingStateChanged += webBrowser_LoadingStateChanged;
            webBrowser.TitleChanged += webBrowser_TitleChanged;
            webBrowser.StatusMessage += webBrowser_StatusMessage;
            webBrowser.LoadError += OnLoadError;
        }
        private void webBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs args)
        {
            // CEF raises its events on its own thread; the toolbar and this tab belong to the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => webBrowser_LoadingStateChanged(sender, args)));
                return;
            }
            MainForm mainForm = this.MdiParent as MainForm;
            // Only the active tab drives the toolbar buttons, so loads in background tabs leave
            // them unchanged.
            if (this == mainForm.ActiveMdiChild)
            {
                mainForm.SetButtons(args.CanGoBack, args.CanGoForward);
            }
            // The fill is attempted only when loading has finished and a fill is still pending.
            if (!args.IsLoading && InsuranceHelper.LoginPage.CanInput)
            {
                LoginPage();
            }
        }

        private  void webBrowser_TitleChanged(object sender, TitleChangedEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => webBrowser_TitleChanged(sender, args)));
                return;
            }
            this.Text = args.Title;
        }

        private void webBrowser_StatusMessage(object sender, StatusMessageEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => webBrowser_StatusMessage(sender, args)));
                return;
            }
            toolStripStatusLabel.Text = args.Value;
        }

        private void OnLoadError(object sender, LoadErrorEventArgs args)
        {
            // A download or a new navigation aborts the load; that is no error to show.
            if (args.ErrorCode == CefErrorCode.Aborted)
                return;
            // Every other load failure is reported in a blocking message box.
            MessageBox.Show(args.ErrorText);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Runs the cookie visit on the UI thread through Invoke and blocks the caller until it is
        /// done. HttpOnly cookies for the current address are included, and nothing is waited for
        /// when the visit cannot start.
        /// </summary>
        private string getCookies()
        {
            StringBuilder sb = new StringBuilder();
            this.Invoke(new Action(() =>
            {
                var visitor = new CookieMonster();
                if (Cef.GetGlobalCookieManager().VisitUrlCookies(webBrowser.Address, true, visitor))
                {
                    visitor.WaitForAllCookies();
                }
                foreach (Tuple<string, string> item in visitor.NamesValues)
                {
                    sb.AppendLine(item.Item1 + "=" + item.Item2 + ";");

                }

            }));
            // Each cookie is appended as "name=value;" plus a line break. Cookies a=1 and b=2 give
            // "a=1;\r\nb=2;\r\n", and stripping the breaks leaves "a=1;b=2;".
            return sb.ToString().TrimEnd(new char[] { ';' }).Replace("\n", "").Replace("\r", "");
        }

        private void submit()
        {
            if (InsuranceHelper.MyApplication.CurInsCompInfo == null)
                return;

            InsuranceHelper.UpdateUI.OnProcessCompanyUI(null);
            var clientCode = InsuranceHelper.MyApplication.CurInsCompInfo.ClientCode;
            // These three client codes get the Select window, and all other codes get SubmitWin.
            if (clientCode == "gsc" || clientCode == "gy" || clientCode == "lb")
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
                    var uri = new Uri(webBrowser.Address);
                    selectWin.Host = uri.Host + ":" + uri.Port ;
                }
                catch { }
                selectWin.Show(this);
                return;
            }

            if (sub != null && !sub.IsDisposed)
            {
                // An open SubmitWin is only restored and is not brought to the foreground.
                WindowsApi.ShowWindow(sub.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
                return;
            }

            sub = new SubmitWin();

            sub.Show(this);
        }
        #endregion

        #region IWebOperation接口成员
        void IWebOperation.ClearCache()
        {

        }
        void IWebOperation.GoBack()
        {
            this.webBrowser.Back();
        }
        void IWebOperation.GoForward()
        {
            this.webBrowser.Forward();
        }
        void IWebOperation.Navigate(string url)
        {
            this.webBrowser.Load(url);
        }
        void IWebOperation.Refresh()
        {
            this.webBrowser.Reload();
        }
        void IWebOperation.RunScript()
        {

        }
        void IWebOperation.Stop()
        {

        }
        void IWebOperation.Submit()
        {
            this.submit();
        }
        void IWebOperation.SubmitForGongbao()
        {

        }
        #endregion

        #region 登录页面自动填充

        /// <summary>
        /// Runs after each finished load while a fill is pending. The script result is not awaited,
        /// and the script itself returns early when the page is not ready.
        /// </summary>
        private void LoginPage()
        {
            if (InsuranceHelper.MyApplication.CurInsCompInfo == null)
                return;
            string clientCode = InsuranceHelper.MyApplication.CurInsCompInfo.ClientCode;
            if (clientCode == "xhncx")
            {
                if (!IsLoginAddress(this.webBrowser.Address))
                    return;
                // The script stops quietly unless the user field, jQuery, angular and a password
                // input are all present. Credentials arrive as "user;password" and are split at the
                // first ";", so the password may hold one. Both the inputs and the angular scope
                // model are set, because a jQuery .val() alone fires no input event for angular.
                string js = @"
!function () {
  var userName = document.getElementById('userName')
  if (!userName)
    return;
  if ('undefined' == typeof $)
    return;
  if ('undefined' == typeof angular)
    return;

  if($('input[type=password]').length==0)
  return;
  var up = ClientObject.InputPwd();

  if(up==null || up =='')
    return;
  var element = document.getElementById('home');
  var scope = angular.element(element).scope();

  var password = $('input[type=password]').val(up.substring(up.indexOf(';') + 1));
  scope.loginCredential.pwd =up.substring(up.indexOf(';') + 1);
  $('#userName').val(up.split(';')[0]);
  scope.loginCredential.userCode = up.split(';')[0];
}();


";

                this.webBrowser.EvaluateScriptAsync(js);
            }
        }

        /// <summary>
        /// Gates jsBound.InputPwd, so credentials go only to an "xhncx" page on the login host.
        /// </summary>
        internal bool IsAtLoginPage()
        {
            if (this.webBrowser == null || InsuranceHelper.MyApplication.CurInsCompInfo == null)
                return false;
            if (InsuranceHelper.MyApplication.CurInsCompInfo.ClientCode != "xhncx")
                return false;
            return IsLoginAddress(this.webBrowser.Address);
        }

        /// <summary>
        /// With LoginHost "h.cn", "a.h.cn" and "H.CN" match, but "xh.cn" does not, because the
        /// suffix must start with a dot.
        /// </summary>
        private static bool IsLoginAddress(string address)
        {
            Uri uri;
            if (string.IsNullOrEmpty(address) || !Uri.TryCreate(address, UriKind.Absolute, out uri))
                return false;
            string host = uri.Host;
            return host.Equals(LoginHost, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + LoginHost, StringComparison.OrdinalIgnoreCase);
        }
        #endregion


        string IWebOperation.GetString()
        {
            return null;
        }

        void IWebOperation.RunScript(string path)
        { 
           
        }
    }

    /// <summary>
    /// Object reached from page script; it keeps the form so that it can check the page address and
    /// marshal work to the UI thread.
    /// </summary>
    class jsBound
    {

        private ChromiumForm form;
        public jsBound(ChromiumForm form)
        {
            this.form = form;


        }
        /// <summary>
        /// Called from page script off the UI thread, so LoginPage.init is run through Invoke
        /// before the account is read. It returns "" when the page is not the login page, no
        /// account is set, or either field is empty.
        /// </summary>
        public string InputPwd()
        {
            if (!form.IsAtLoginPage())
                return "";
            if (LoginPage.CanInput)
                form.Invoke(new Action(() =>
            {

                LoginPage.init();

            }));
            if (MyApplication.CurInsCompInfo.AccountInfo == null)
                return "";
            string userName = MyApplication.CurInsCompInfo.AccountInfo.UserName;
            string password = MyApplication.CurInsCompInfo.AccountInfo.Password;

            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                return "";

            // CanInput is cleared only once credentials are actually returned, so an empty result
            // leaves the next load free to retry.
            LoginPage.CanInput = false;

            return userName + ";" + password;
        }
    }


}

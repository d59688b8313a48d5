/*
 * Hosts an embedded Chromium portal page in an MDI child and opens insurer websites for the
 * company in CompId. Each Start* method maps CompId to a position in
 * MyApplication.CompAndChannelResponse. getCompInfo then picks the channel, URL, proxy and
 * accounts from saved defaults in defaultConfig or from UrlSelect dialogs, and the resulting
 * InsCompInfo goes to a new tab, a new process, the login client or an external browser. The
 * context menu edits those defaults; its channel tree is rebuilt on each opening and the config is
 * saved when it closes. Closing asks for confirmation and tells the login client to close.
 */
using CefSharp;
using CefSharp.WinForms;
using InsuranceHelper;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;


namespace InsuranceBrowser

{
    public partial class InsuranceAppForm : DockContent
    {
        /// <summary>
        /// Created in initWeb during Load. The methods called from page script and the address bar
        /// handlers use it, so they depend on Load having created it.
        /// </summary>
        private ChromiumWebBrowser webBrowser;
        /// <summary>
        /// Company that the Start* methods and the default-setting menus act on. It is matched
        /// against compId in MyApplication.CompAndChannelResponse and is never used as an index
        /// itself.
        /// </summary>
        public int CompId { get; set; }
        /// <summary>
        /// Per-user store of the default channel, URL, account and open option, built from the
        /// logged-in user's manNo; it stays null if Load failed.
        /// </summary>
        public DefaultConfig defaultConfig;
        /// <summary>
        /// Set once the user confirms closing, so a later FormClosing for this form passes without
        /// asking or messaging the login client again.
        /// </summary>
        private bool isExit;
        /// <summary>
        /// Set after the first opening of the open-option drop-down, because its items keep their
        /// CheckedChanged handlers for the form's lifetime.
        /// </summary>
        private bool isDefaultOpenBound;
        /// <summary>
        /// Created only in test mode and null otherwise.
        /// </summary>
        public TextBox AddressBar;

        public InsuranceAppForm()
        {
            InitializeComponent();

        }
        private void InsuranceAppForm_Load(object sender, EventArgs e)
        {
            try
            {
                initWeb();
                // The config is created after the browser. If either throws, the error is shown;
                // defaultConfig then stays null.
                defaultConfig = new DefaultConfig(MyApplication.UserInfo.manNo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "异常");
            }
        }
        /// <summary>
        /// Only the host and port of the configured server URL are kept, and the scheme is always
        /// http. For example, a server URL with https and no port gives Uri.Port 443, so the page
        /// is requested over http on port 443.
        /// </summary>
        private void initWeb()
        {
            Uri addr = new Uri(MyApplication.CustomizeInfo.ServerUrl);
            string webUrl = "http://" + addr.Host + ":" + addr.Port + "/portal/zhushouLogin.do";
            webBrowser = new ChromiumWebBrowser(webUrl);
            webBrowser.Dock = DockStyle.Fill;
            this.Controls.Add(webBrowser);

            // Must come after the browser is created, because it subscribes to
            // webBrowser.AddressChanged.
            addAddressBar();
            
            webBrowser.DownloadHandler = new DownloadHandler();
            webBrowser.MenuHandler = new MenuHandler();
            //主程序与Browser之间的交互
            JavaScriptBound jsBound = new JavaScriptBound(this);
            // Page script reaches this form's operations under the name ClientObject, through a
            // JavaScriptBound wrapper around this form.
            webBrowser.RegisterJsObject("ClientObject", jsBound, false);
            webBrowser.KeyboardHandler = new KeyboardHandler();
        }
        private void addAddressBar()
        {
            // Only in test mode is an editable address bar built, and it starts hidden; pressing
            // Enter loads whatever text it holds.
            if (MyApplication.CustomizeInfo.IsTest)
            {
                AddressBar = new TextBox();
                AddressBar.Dock = DockStyle.Top;
                AddressBar.Visible = false;
                this.Controls.Add(AddressBar);
                AddressBar.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        webBrowser.Load(AddressBar.Text);
                    }
                };
                // CefSharp raises AddressChanged off the form's thread, so the text is set through
                // Invoke on the UI thread.
                webBrowser.AddressChanged += (s, e) =>
                {
                    Action uiAction = () =>
                    {
                        AddressBar.Text = e.Address;
                    };
                    this.Invoke(uiAction);
                };
            }
        }
        /// <summary>
        /// When hosted in MainForm, the main toolbar is hidden while this form is active and shown
        /// again on Deactivate. Outside an MDI MainForm, both handlers do nothing.
        /// </summary>
        private void InsuranceAppForm_Activated(object sender, EventArgs e)
        {
            MainForm mForm = this.MdiParent as MainForm;

            if (mForm == null)
                return;
            mForm.SetToolBarVisible(false);
            mForm.Text = "保险应用服务平台 - [出单工作台]";

        }
        private void InsuranceAppForm_Deactivate(object sender, EventArgs e)
        {
            MainForm mForm = this.MdiParent as MainForm;
            if (mForm == null)
                return;
            mForm.SetToolBarVisible(true);

        }
        private void InsuranceAppForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isExit)
                return;
            // Cancel is the default button, so pressing Enter keeps the form open.
            if (MessageBox.Show("确定退出 出单工作台?", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                // Set before contacting the login client, so even if that call fails, the next
                // closing attempt does not ask again.
                isExit = true;
                IntPtr clientHandle = IntPtr.Zero;
                try
                {
                    // Stays IntPtr.Zero when this call throws, and then no message is sent.
                    clientHandle = WcfServer.GetSevice().GetClientHandle();
                }
                catch (Exception)
                {
                    // The login client is gone or faulted: there is none to tell, and the exit goes on.
                }
                if (clientHandle != IntPtr.Zero)
                {
                    // cData counts the bytes of "closeClient" under Encoding.Default plus one for
                    // a terminating zero: 11 ASCII bytes give 12.
                    int strLen = Encoding.Default.GetBytes("closeClient").Length;
                    WindowsApi.COPYDATASTRUCT copyDataStruct;
                    copyDataStruct.dwData = (IntPtr)100;
                    copyDataStruct.lpData = "closeClient";
                    copyDataStruct.cData = strLen + 1;
                    // SendMessage waits until the receiving window has handled WM_COPYDATA; dwData
                    // carries 100 alongside the text.
                    WindowsApi.SendMessage((int)clientHandle, WindowsApi.WM_COPYDATA, 0, ref copyDataStruct);
                }
            }
            else
            {
                // Declining keeps the form open and leaves isExit false, so the next attempt asks
                // again.
                e.Cancel = true;
            }
        }
        private void InsuranceAppForm_Resize(object sender, EventArgs e)
        {

        }

        #region js调用
        /// <summary>
        /// Called from page script: brings this form to the front and runs a portal function.
        /// ExecuteScriptAsync neither waits for nor returns a result.
        /// </summary>
        public void GotoInsCenter()
        {
            this.Activate();
            webBrowser.ExecuteScriptAsync("helperapi_gotoIns();");
        }
        public void GotoTaskCenter(string taskId_insId)
        {
            this.Activate();
            // JavaScriptStringEncode escapes quotes and backslashes, so an id such as a'b reaches
            // the page as the literal 'a\'b' instead of ending the string early.
            webBrowser.ExecuteScriptAsync("refeshManualQuotePage('" + HttpUtility.JavaScriptStringEncode(taskId_insId) + "')");
        }
        #endregion

        #region 排单
        /// <summary>
        /// Starts a second copy of this executable with the chosen company serialized as JSON and
        /// URL-encoded into one argument. UrlEncode turns spaces into + and quotes into %22, so the
        /// JSON stays a single command-line argument.
        /// </summary>
        public void StartWebOnNewWindow()
        {
            int curSelectedComp = this.getCompIndexByCompId(CompId);
            if (curSelectedComp < 0)
                return;
            InsCompInfo compInfo = getCompInfo(curSelectedComp);
            if (compInfo == null)
                return;

            string jsonArgs = Newtonsoft.Json.JsonConvert.SerializeObject(compInfo);
            Process.Start(Application.ExecutablePath, System.Web.HttpUtility.UrlEncode(jsonArgs));
        }
        /// <summary>
        /// False when no company was chosen or the login client failed, so IE was not started.
        /// </summary>
        public bool StartWebOnIEToolBar()
        {
            int curSelectedComp = this.getCompIndexByCompId(CompId);
            if (curSelectedComp < 0)
                return false;
            InsCompInfo compInfo = getCompInfo(curSelectedComp);
            if (compInfo == null)
                return false;
            try
            {
                // SaveInfo, with a null first argument, hands the company info to the login client
                // before StartIE(true) is requested. Any failure is shown and reported as false.
                WcfServer.GetSevice().SaveInfo(null, compInfo);
                WcfServer.GetSevice().StartIE(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "异常");
                return false;
            }
            return true;
        }
        public void StartWebOnIE()
        {

            int curSelectedComp = this.getCompIndexByCompId(CompId);
            if (curSelectedComp < 0)
                return;
            InsCompInfo compInfo = getCompInfo(curSelectedComp);
            if (compInfo == null)
                return;
            // Passes only the chosen URL to iexplore.exe; the proxy and accounts in compInfo are
            // not used here.
            Process.Start("iexplore.exe", compInfo.CompUrl);
        }
        public void StartWebOnDefaultBrowser()
        {
            int curSelectedComp = this.getCompIndexByCompId(CompId);
            if (curSelectedComp < 0)
                return;
            InsCompInfo compInfo = getCompInfo(curSelectedComp);
            if (compInfo == null)
                return;
            // Process.Start with a URL opens it through the shell's handler for its scheme,
            // normally the default browser.
            Process.Start(compInfo.CompUrl);
        }
        private void menuNewWindow_Click(object sender, EventArgs e)
        {
            StartWebOnNewWindow();
        }
        private void menuStartIEToolBar_Click(object sender, EventArgs e)
        {
            // The MDI parent is minimized only when the login client accepted the request.
            if (StartWebOnIEToolBar())

                WindowsApi.ShowWindow(this.MdiParent.Handle, WindowsApi.SW_SHOWMINIMIZED);
        }
        private void menuStartIE_Click(object sender, EventArgs e)
        {
            StartWebOnIE();
        }
        private void menuStartDefaultBrowser_Click(object sender, EventArgs e)
        {
            StartWebOnDefaultBrowser();
        }

        /// <summary>
        /// Returns the position of the first company whose compId matches, or -1. For compIds [7,
        /// 12, 9] and compId 12 it returns 1. Each position comes from IndexOf on a fresh list
        /// copy. First throws when nothing matches; the catch tells the user to log in again and
        /// returns -1, so callers stop.
        /// </summary>
        private int getCompIndexByCompId(int compId)
        {
            int ret = -1;
            try
            {
                ret = (from w in (from comp in MyApplication.CompAndChannelResponse
                                  select new { index = MyApplication.CompAndChannelResponse.ToList().IndexOf(comp), compId = comp.compId })
                       where w.compId == compId
                       select w.index).First();
            }
            catch
            {
                MessageBox.Show("请退出'出单工作台'重新登录再试", "提示");
            }
            return ret;
        }
        /// <summary>
        /// Builds the InsCompInfo for the company at curSelectedComp. It returns null when the user
        /// cancels a dialog or when no channel or URL is configured. The channel and the URL each
        /// come from a saved default when one matches, or else from a dialog. The accounts are all
        /// those listed under the chosen URL.
        /// </summary>
        private InsCompInfo getCompInfo(int curSelectedComp)
        {
            compAndChannelResponse[] comps = MyApplication.CompAndChannelResponse;
            channelResponse[] channels = MyApplication.CompAndChannelResponse[curSelectedComp].channelList;
            channelResponse channel = null;
            // With several channels, the saved default channel id is tried first. A missing or no
            // longer matching id leaves channel null and leads to the dialog.
            if (channels.Length > 1)
            {
                string defaultChannel = defaultConfig.GetDefaultChannelId(this.CompId.ToString());
                if (defaultChannel != null)
                {
                    try
                    {
                        channel = (from x in channels
                                   where x.channelId.ToString() == defaultChannel
                                   select x).First();
                    }
                    catch
                    {
                        //无效的设置
                    }
                }
                if (channel == null)
                {
                    UrlSelect urlSelect = new UrlSelect();
                    urlSelect.MsgType = 1;
                    urlSelect.Text = "请选择渠道";
                    for (int i = 0; i < channels.Length; i++)
                    {
                        // Each combo item carries its position in channels, and urlSelect.Index is
                        // then used directly as an index into channels.
                        urlSelect.comboBox.Items.Add(new ComboxItem(channels[i].channelName, i.ToString()));
                    }
                    urlSelect.ShowDialog(this);
                    urlSelect.Dispose();
                    if (urlSelect.DialogResult != DialogResult.OK)
                        return null;
                    channel = channels[urlSelect.Index];
                    // Ticking save stores the channel as this company's default and writes the
                    // config at once, so the dialog is skipped next time.
                    if (urlSelect.IsSave)
                    {
                        defaultConfig.SetDefaultChannel(this.CompId.ToString(), channel.channelId.ToString());
                        defaultConfig.Save();
                    }
                }
            }
            else if (channels.Length == 1)
            {
                // A single channel is used without asking.
                channel = channels[0];
            }
            else
            {
                // No channels at all: the same notice as for missing URLs is shown, and nothing
                // opens.
                MessageBox.Show("未配置保险公司网址, 请到保险应用服务平台/基础信息设置/保险公司管理, 选中该保险公司-->点击修改-->添加网址", "提示");
                return null;
            }
            InsCompInfo compInfo = new InsCompInfo()
            {
                CompId = comps[curSelectedComp].compId,
                CompName = comps[curSelectedComp].compName,
                HasBkNo = comps[curSelectedComp].hasBkNo,
                HasBzNo = comps[curSelectedComp].hasBzNo,
                HasFpNo = comps[curSelectedComp].hasFpNo,
                HasYsNo = comps[curSelectedComp].hasYsNo,
                ItemMatchType = comps[curSelectedComp].itemMatchType,
                ChannelId = channel.channelId,
                ChannelName = channel.channelName
            };

            insurDetailInfo[] details = channel.detail;

            if (details == null || details.Length == 0)
            {
                MessageBox.Show("未配置保险公司网址, 请到保险应用服务平台/基础信息设置/保险公司管理, 选中该保险公司-->点击修改-->添加网址", "提示");
                return null;
            }

            // Detail rows repeat the URL fields for each account under that URL, so grouping by
            // all URL fields leaves one entry per distinct URL. Two rows for one URL with
            // different accounts give one entry; the same id with a different address gives two.
            var urls = from x in details
                       group x by new { id = x.id, urlName = x.urlName, compUrls = x.compUrls, clientCode = x.clientCode, proxyIp = x.proxyIp, port = x.port } into g
                       select new { key = g.Key };

            var result = urls.ToArray();
            //result 是某个 compId 下的 url 列表, 需要通过设置或用户选择最终要登录的url

            int count = result.Count();

            if (count == 0)
                return null;
            int index = 0;

            // A single URL is used without asking. With several, a saved default id selects one;
            // if that id is no longer present, index stays 0 and the first URL is used without
            // asking. The dialog appears only when no default is saved.
            if (count > 1)
            {
                string urlid = defaultConfig.GetDefaultUrlId(compInfo.ChannelId.ToString());
                if (!string.IsNullOrEmpty(urlid))//设置过默认url
                {
                    var indexer = from w in (from item in result
                                             select new { indexer = Array.IndexOf(result, item), id = item.key.id })
                                  where w.id == urlid
                                  select w;
                    if (indexer.Count() > 0)
                        index = indexer.First().indexer;
                }
                else //没有设置过默认url, 弹出选择对话框
                {
                    UrlSelect urlSelect = new UrlSelect();
                    for (int i = 0; i < count; i++)
                    {
                        urlSelect.comboBox.Items.Add(new InsuranceHelper.ComboxItem(result[i].key.urlName, i.ToString()));
                    }
                    urlSelect.ShowDialog(this);
                    // Its answer stays readable once the dialog is released.
                    urlSelect.Dispose();
                    if (urlSelect.DialogResult != DialogResult.OK)
                        return null;
                    index = urlSelect.Index;
                    if (urlSelect.IsSave)
                    {
                        defaultConfig.SetDefaultUrl(compInfo.ChannelId.ToString(), result[index].key.id);
                        defaultConfig.Save();
                    }
                }

            }
            string url = result[index].key.compUrls;
            // Removes every "amp;", so a stored "a=1&amp;b=2" becomes "a=1&b=2". Any other "amp;"
            // in the URL is removed too.
            if (url.Contains("amp;"))
            {
                url = url.Replace("amp;", "");
            }
            compInfo.CompUrl = url;
            compInfo.UrlId = result[index].key.id;
            compInfo.ClientCode = result[index].key.clientCode;
            //proxy设置

            string proxyIp = result[index].key.proxyIp;
            string proxyPort = result[index].key.port;
            // The VPN question is asked only when both proxy address and port are set. The answer
            // fills Proxy with "address:port" or an empty string; otherwise Proxy keeps whatever
            // value InsCompInfo gives it.
            if (!string.IsNullOrEmpty(proxyIp) && !string.IsNullOrEmpty(proxyPort))
            {
                DialogResult dRet = MessageBox.Show("是否连接服务器VPN代理?\r\n\r\n如果本机本身能使用VPN, 请点击\"否\"", "提示", MessageBoxButtons.YesNo);
                if (dRet == DialogResult.Yes)
                {
                    compInfo.Proxy = proxyIp + ":" + proxyPort;
                }
                else
                {
                    compInfo.Proxy = "";
                }
            }
            // Takes only rows of the chosen URL that have an account id and merges identical
            // accounts. With none, the list is empty rather than null.
            var accounts = from x in details
                           where x.id == result[index].key.id && !string.IsNullOrEmpty(x.accId)
                           group x by new { accId = x.accId, accountName = x.accountName, username = x.username, password = x.password, macAddr = x.macAddr } into g
                           select new { key = g.Key };
            List<AccountInfo> accountList = new List<AccountInfo>();
            foreach (var item in accounts)
            {
                AccountInfo account = new AccountInfo();
                account.UserName = item.key.username;
                account.Password = item.key.password;
                account.MacAddress = item.key.macAddr;
                account.AccountName = item.key.accountName;
                account.AccountID = item.key.accId;
                accountList.Add(account);
            }
            compInfo.UserPwdList = accountList;
            return compInfo;
        }
        /// <summary>
        /// Opens the chosen site in a tab of the main window. Existing IWebOperation children are
        /// closed first, each after clearing its cache. The proxy is then set before the new tab
        /// loads the URL, and SetCompAndChannel receives "company - channel".
        /// </summary>
        public void StartWebOnNewTab()
        {
            int curSelectedComp = this.getCompIndexByCompId(CompId);
            if (curSelectedComp < 0)
                return;
            InsCompInfo compInfo = getCompInfo(curSelectedComp);
            if (compInfo == null)
                return;

            // Stored in MyApplication before the old tabs close and the new one opens.
            MyApplication.CurInsCompInfo = compInfo;

            // Requires this form to be an MDI child of MainForm; the cast throws otherwise.
            MainForm mForm = (MainForm)(this.MdiParent);
            foreach (Form f in mForm.MdiChildren)
            {
                if (f is IWebOperation)
                {
                    (f as IWebOperation).ClearCache();
                    f.Close();
                }
            }

            ProxySetting.SetProxy(compInfo.Proxy);
            mForm.AddTabPage(compInfo.CompUrl);
            mForm.SetCompAndChannel(compInfo.CompName + " - " + compInfo.ChannelName);
        }

        #endregion

        #region 默认设置相关
        /// <summary>
        /// ToolStripItem.Visible reads false while its drop-down is off screen, so
        /// menuOption0.Visible tells whether the open-option submenu is showing. The menu closes
        /// only when the pointer leaves and no submenu is open.
        /// </summary>
        private void ContextMenu_MouseLeave(object sender, EventArgs e)
        {
            if (!this.menuOption0.Visible && !this.menuDefaultOpen.DropDown.Visible && !menuDefaultChannel.DropDown.Visible)
            {
                ContextMenu.Close();
            }
        }

        /// <summary>
        /// Shared MouseLeave handler for the submenus of the default-settings tree. Leaving across
        /// the drop-down's left edge, toward the parent menu, keeps the menu open: Left 500 and
        /// pointer X 480 give 20, so it returns. Otherwise the whole context menu closes unless an
        /// item of this drop-down has its own drop-down showing.
        /// </summary>
        private void onItemMouseLeave(object sender, EventArgs e)
        {
            ToolStripDropDown dropdown = sender as ToolStripDropDown;
            if (dropdown.Left - Control.MousePosition.X > 0) return;
            bool menuCanBeClosed = true;
            foreach (var item in dropdown.Items)
            {
                if ((item as ToolStripMenuItem).DropDown.Visible)
                {
                    menuCanBeClosed = false;
                    break;
                }
            }
            if (menuCanBeClosed)
                ContextMenu.Close();
        }

        private void onItemCheckedChanged(object sender, EventArgs e)
        {
            ToolStripMenuItem curItem = sender as ToolStripMenuItem;
            ToolStripItem ownerItem = curItem.OwnerItem;
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription across openings, because a
        /// delegate for the same method and target matches the one added earlier.
        /// </summary>
        private void menuDefaultChannel_DropDownOpening(object sender, EventArgs e)
        {
            this.menuDefaultChannel.DropDown.MouseLeave -= new System.EventHandler(this.onItemMouseLeave);
            this.menuDefaultChannel.DropDown.MouseLeave += new System.EventHandler(this.onItemMouseLeave);
            // The tree is built only when empty. ContextMenu_Closing clears it, so each showing of
            // the context menu rebuilds it from current data and saved defaults.
            if (this.menuDefaultChannel.DropDownItems.Count == 0)
            {
                int curSelectedComp = this.getCompIndexByCompId(CompId);
                if (curSelectedComp < 0)
                    return;

                // Builds three levels: channels, then each channel's URLs, then each URL's
                // accounts. Every level starts with a disabled header, shows the saved default as
                // checked and ends with a clear item. Checking an item unchecks its siblings,
                // leaving one choice per level.
                channelResponse[] channels = MyApplication.CompAndChannelResponse[curSelectedComp].channelList;
                this.menuDefaultChannel.DropDownItems.Add("选择默认渠道:").Enabled = false;
                string defaultChannelId = defaultConfig.GetDefaultChannelId(CompId.ToString());
                foreach (var channel in channels)
                {
                    ToolStripMenuItem channelItem = this.menuDefaultChannel.DropDownItems.Add(channel.channelName) as ToolStripMenuItem;
                    channelItem.DropDown.MouseLeave += new System.EventHandler(this.onItemMouseLeave);
                    channelItem.ToolTipText = "点我设为默认渠道";
                    if (channel.channelId.ToString() == defaultChannelId)
                    {
                        channelItem.Checked = true;
                    }
                    else
                    {
                        channelItem.Checked = false;
                    }
                    channelItem.CheckOnClick = true;
                    // Records the default only when the item becomes checked. The sibling loop
                    // also unchecks the header and clear items. Changes stay in defaultConfig
                    // until ContextMenu_Closing saves them.
                    channelItem.CheckedChanged += (a, b) =>
                    {
                        if (channelItem.Checked)
                        {
                            foreach (ToolStripMenuItem x in this.menuDefaultChannel.DropDownItems)
                            {
                                if (x != channelItem)
                                {
                                    x.Checked = false;
                                }
                            }
                            this.defaultConfig.SetDefaultChannel(this.CompId.ToString(), channel.channelId.ToString());
                        }
                    };

                    //add url-pass items 
                    channelItem.DropDownItems.Add("选择默认网址:").Enabled = false;
                    insurDetailInfo[] details = channel.detail;
                    if (details == null || details.Length == 0)
                    {
                        MessageBox.Show("未配置保险公司网址, 请到保险应用服务平台/基础信息设置/保险公司管理, 选中该保险公司-->点击修改-->添加网址", "提示");
                        // Skips this channel's URLs; later channels and the "清除默认渠道" item are
                        // still added.
                        continue;
                    }
                    var urls = from x in details
                               group x by new { id = x.id, urlName = x.urlName, compUrls = x.compUrls, clientCode = x.clientCode, proxyIp = x.proxyIp, port = x.port } into g
                               select new { key = g.Key };
                    
                    string defaultUrlId = defaultConfig.GetDefaultUrlId(channel.channelId.ToString());
                    foreach (var url in urls)
                    {
                        ToolStripMenuItem urlItem = channelItem.DropDownItems.Add(url.key.urlName) as ToolStripMenuItem;
                        urlItem.DropDown.MouseLeave += new System.EventHandler(this.onItemMouseLeave);
                        urlItem.ToolTipText = "点我将 " + url.key.compUrls + " 设为默认网址";
                        if (url.key.id.ToString() == defaultUrlId)
                        {
                            urlItem.Checked = true;
                        }
                        else
                        {
                            urlItem.Checked = false;
                        }
                        urlItem.CheckOnClick = true;
                        // Runs on both checking and unchecking. When this item is checked, the
                        // loop first unchecks the earlier default, whose handler stores its own
                        // id; this handler then stores this id, so the last write is this item.
                        urlItem.CheckedChanged += (a, b) =>
                        {
                            if (urlItem.Checked)
                            {
                                foreach (ToolStripMenuItem x in channelItem.DropDownItems)
                                {
                                    if (x != urlItem)
                                    {
                                        x.Checked = false;
                                    }
                                }
                            }
                            this.defaultConfig.SetDefaultUrl(channel.channelId.ToString(), url.key.id);
                        };
                        urlItem.DropDownItems.Add("选择默认密码:").Enabled = false;
                        var accounts = from x in details
                                       where x.id == url.key.id && !string.IsNullOrEmpty(x.accId)
                                       group x by new { accId = x.accId, accountName = x.accountName, username = x.username, password = x.password, macAddr = x.macAddr } into g
                                       select new { key = g.Key };
                        // Accounts are looked up by URL id, so account defaults are kept per URL.
                        string defaultAccountId = defaultConfig.GetDefaultAccountId(url.key.id);
                        foreach (var user in accounts)
                        {
                            ToolStripMenuItem passItem = urlItem.DropDownItems.Add(user.key.accountName) as ToolStripMenuItem;
                            if (user.key.accId.ToString() == defaultAccountId)
                            {
                                passItem.Checked = true;
                            }
                            else
                            {
                                passItem.Checked = false;
                            }
                            passItem.ToolTipText = "点我将 工号: " + user.key.username + "  密码: " + user.key.password + " 设为默认值";
                            passItem.CheckOnClick = true;
                            // Same order as for URLs: siblings are unchecked first, then this
                            // account is recorded for the URL.
                            passItem.CheckedChanged += (a, b) =>
                            {
                                if (passItem.Checked)
                                {
                                    foreach (ToolStripMenuItem x in urlItem.DropDownItems)
                                    {
                                        if (x != passItem)
                                        {
                                            x.Checked = false;
                                        }
                                    }
                                }
                                this.defaultConfig.SetDefaultAccount(url.key.id, user.key.accId);
                            };


                        }
                        // The clear items edit only defaultConfig; the checks are read again when
                        // the tree is rebuilt on the next opening.
                        urlItem.DropDownItems.Add("清除默认密码").Click += (sender_, e_) =>
                        {
                            defaultConfig.ClearDefaultAccount(url.key.id);
                        };


                    }
                    channelItem.DropDownItems.Add("清除默认网址").Click += (sender_, e_) =>
                    {
                        defaultConfig.ClearDefaultUrl(channel.channelId.ToString());
                    };
                }
                // Once cleared, getCompInfo asks for the channel with its dialog again.
                this.menuDefaultChannel.DropDownItems.Add("清除默认渠道").Click += (a, b) => { defaultConfig.ClearDefaultChannel(this.CompId.ToString()); };

            }
        }

        //在新的菜单初始化之前,清除旧的,并保存设置
        private void ContextMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // Clearing makes the next DropDownOpening rebuild the tree. Save writes every change
            // made through the menus, including the open option.
            this.menuDefaultChannel.DropDownItems.Clear();
            this.defaultConfig.Save();
        }

        private void menuDefaultOpen_DropDownOpening(object sender, EventArgs e)
        {
            // Sets the checks to the saved option for CompId on every opening. Each item's Tag is
            // the option name passed to SetDefaultOption; the hidden IE and default-browser items
            // are included.
            string compid =  this.CompId.ToString();
            //当前保险公司的默认打开方式
            string defaultOption = defaultConfig.GetDefaultOptionName(compid);
            this.menuDefaultOpen.DropDown.MouseLeave -= new System.EventHandler(this.onItemMouseLeave);
            this.menuDefaultOpen.DropDown.MouseLeave += new System.EventHandler(this.onItemMouseLeave);
            foreach (ToolStripMenuItem item in this.menuDefaultOpen.DropDownItems)
            {
                if (item.Tag as string == defaultOption)
                {
                    item.Checked = true;
                }
                else
                {
                    item.Checked = false;
                }
                // The items stay from one opening to the next, so they get the handler once.
                if (this.isDefaultOpenBound)
                    continue;
                // Bound only on the first opening, when the Checked assignments above run with no
                // handler attached. On later openings those assignments can fire it, but they only
                // check the already-saved option, so SetDefaultOption stores the same value.
                item.CheckedChanged += (a, b) =>
                {
                    if (item.Checked)
                    {
                        foreach (ToolStripMenuItem x in this.menuDefaultOpen.DropDownItems)
                        {
                            if (x != item)
                            {
                                x.Checked = false;
                            }
                        }
                        defaultConfig.SetDefaultOption(this.CompId.ToString(), item.Tag as string);
                    }
                };
            }
            this.isDefaultOpenBound = true;
        }
        #endregion
    }
}

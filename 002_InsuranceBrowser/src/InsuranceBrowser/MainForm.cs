/*
 * Runs the main browser window: a tool strip above a docking panel whose document tabs hold web
 * pages. The back, forward, refresh, upload and script buttons pass their commands to the active
 * tab through IWebOperation. If MyApplication.CurInsCompInfo is set at load, for instance from the
 * first command-line argument, a company site tab opens at once; otherwise InsuranceAppForm is
 * shown. User details are pulled from WcfServer only when it reports a client handle, and many
 * handlers read and set the shared MyApplication fields. Cross-window requests arrive as
 * WM_COPYDATA messages and go to the InsuranceAppForm child, and the window closes itself once its
 * last document is removed.
 */
using Gdu.WinFormUI;
using InsuranceHelper;
using InsuranceHelper.Database;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace InsuranceBrowser
{
    public partial class MainForm : GMFormNone
    {
        /// <summary>
        /// This constructor reads no start data, so at load the company tab opens only if
        /// MyApplication.CurInsCompInfo was already set elsewhere.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            this.dockPanel.Theme = this.vS2013LightTheme;
            // InitializeComponent chose Font scaling; this line switches the form to DPI scaling
            // after it.
            this.AutoScaleMode = AutoScaleMode.Dpi;
        }

        public MainForm(string[] args)
        {
            InitializeComponent();

            this.dockPanel.Theme = this.vS2013LightTheme;
            this.AutoScaleMode = AutoScaleMode.Dpi;
            // This runs before Load fires, so MainForm_Load already sees the decoded company info.
            getStartInfo(args);
        }

  

        private void MainForm_Load(object sender, EventArgs e)
        {

            // User and customization data are fetched only when the WcfServer service reports a
            // non-zero client handle.
            if (isStarted())
            {
                onInitData();
            }

            // With company info, the proxy, the label and the first tab are set up here. Without
            // it, this window saves its handle with the service and opens InsuranceAppForm as a
            // docked document.
            if (MyApplication.CurInsCompInfo != null)
            {
                ProxySetting.SetProxy(MyApplication.CurInsCompInfo.Proxy);

                lbCompAndChannel.Text = MyApplication.CurInsCompInfo.CompName + " - " + MyApplication.CurInsCompInfo.ChannelName;

                AddTabPage(MyApplication.CurInsCompInfo.CompUrl);
            }
            else
            {
                // 存储浏览器窗体的句柄
                try
                {
                    // lbCompAndChannel_Click later reads a handle back through
                    // GetInsuranceBrowserHandle to bring a window forward and send it a message.
                    WcfServer.GetSevice().SaveInsuranceBrowserHandle(this.Handle);
                }
                catch (Exception)
                {
                    // 不做任何处理
                }

                InsuranceAppForm pForm = new InsuranceAppForm();
                pForm.Show(dockPanel);
            }
        }

        /// <summary>
        /// Returns true only when the service call succeeds and yields a non-zero handle; any
        /// exception, such as an unreachable service, gives false.
        /// </summary>
        private bool isStarted()
        {
            try
            {
                IntPtr clientHandle = WcfServer.GetSevice().GetClientHandle();
                if (clientHandle != IntPtr.Zero)
                {
                    return true;
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// args[0] is URL-decoded, then parsed as JSON into an InsCompInfo. If there is no argument
        /// or the text is malformed, the exception message is shown and
        /// MyApplication.CurInsCompInfo keeps its prior value.
        /// </summary>
        private void getStartInfo(string[] args)
        {
            try
            {
                JsonSerializer s = new JsonSerializer();
                StringReader sr = new StringReader(HttpUtility.UrlDecode(args[0]));
                MyApplication.CurInsCompInfo = s.Deserialize(new JsonTextReader(sr), typeof(InsCompInfo)) as InsCompInfo;
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Both ref values start as null so that the code can tell when the service leaves one
        /// unset. Only non-null results overwrite the MyApplication copies, and the labels change
        /// only when both user and customization data arrived.
        /// </summary>
        private void onInitData()
        {

            try
            {
                ManInfo manInfo = null;
                InsCompInfo insCompInfo = null;
                Customize customize = null;

                WcfServer.GetSevice().GetInfo(ref manInfo, ref insCompInfo, ref customize);

                MyApplication.CompAndChannelResponse = WcfServer.GetSevice().GetCompAndChannelResponse();

                if (manInfo != null)
                {
                    MyApplication.UserInfo = manInfo;
                }

                if (customize != null)
                {
                    MyApplication.CustomizeInfo = customize;
                }

                if (manInfo != null && customize != null)
                {
                    lbUser.Text = MyApplication.UserInfo.name + " _ " + MyApplication.CustomizeInfo.CompCode;
                    lbVersion.Text = "V " + MyApplication.CustomizeInfo.Version;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "异常");
            }
        }


        /// <summary>
        /// Scans the form's own controls and returns the first MdiClient, or null when there is
        /// none.
        /// </summary>
        private MdiClient FindMdiClient()
        {
            MdiClient client = null;

            foreach (Control c in Controls)
            {
                client = c as MdiClient;
                if (client != null)
                    break;
            }
            return client;
        }

        /// <summary>
        /// Anchoring is cleared before the move and resize. The strip is then placed one pixel in
        /// from the left at y 30, two pixels narrower than the client area, and anchored again so
        /// it stretches with the form.
        /// </summary>
        private void SetPanelTopLocation()
        {
            panelTop.Anchor = AnchorStyles.None;
            panelTop.Location = new System.Drawing.Point(1, 30);
            panelTop.Size = new System.Drawing.Size(this.ClientSize.Width - 2, 36);
            panelTop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }

        private void MainForm_MdiBarCreated(object sender, EventArgs e)
        {
        }

        private void MainForm_MdiChildActivate(object sender, EventArgs e)
        {

        }

        private void MainForm_Resize(object sender, EventArgs e)
        {
            SetPanelTopLocation();

            panelTopSizeChange();

        }

        /// <summary>
        /// Sizes the spacer label lbSplit to the strip width left after every other item and its
        /// horizontal margin.
        /// </summary>
        private void panelTopSizeChange()
        {
            // 调节公司和渠道的label的宽度
            int allItemsWidth = 0;

            foreach (ToolStripItem item in panelTop.Items)
            {
                if (item.Name != "lbSplit")
                {
                    allItemsWidth += item.Width + item.Margin.Horizontal;
                }
            }

            // Example: a 900-pixel strip whose other items take 850 pixels gives 900 - 850 - 1 =
            // 49.
            int splitWidth = this.panelTop.Width - allItemsWidth - 1;

            // The loop above adds btnSubmitAll whether or not it is visible, so a hidden one gets
            // its width and margin back; with a width of 76 and a margin of 5, the 49 becomes 130.
            if (!btnSubmitAll.Visible)
            {
                splitWidth = splitWidth + btnSubmitAll.Width + btnSubmitAll.Margin.Horizontal;
            }

            // A negative remainder means the items overflow, so the spacer drops to a 5-pixel
            // minimum.
            if (splitWidth >= 0)
            {
                lbSplit.Width = splitWidth;
            }
            else
            {
                lbSplit.Width = 5;
            }

            // When the spacer is at that minimum, the strip is hidden and shown again, which makes
            // it lay out its items once more.
            if (panelTop.Visible && lbSplit.Width <= 5)
            {
                panelTop.Visible = false;
                panelTop.Visible = true;
            }
        }

        /// <summary>
        /// The company text changes this label's width, so the spacer is computed again.
        /// </summary>
        private void lbCompAndChannel_TextChanged(object sender, EventArgs e)
        {
            panelTopSizeChange();
        }
        /// <summary>
        /// These button handlers cast the active MDI child to IWebOperation, so any document that
        /// can become active is expected to implement it; with no active child they do nothing.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild != null)
            {
                ((IWebOperation)this.ActiveMdiChild).GoBack();
            }
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild != null)
            {
                ((IWebOperation)this.ActiveMdiChild).GoForward();
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild != null)
            {
                ((IWebOperation)this.ActiveMdiChild).Refresh();
            }
        }

        /// <summary>
        /// Resets both login flags, sends the active tab back to the company URL, then closes every
        /// other document except InsuranceAppForm ones. With no active tab nothing happens; with no
        /// company selected only a prompt appears.
        /// </summary>
        private void btnGoHome_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild == null)
                return;

            if (MyApplication.CurInsCompInfo == null)
            {
                MessageBox.Show("请先选择保险公司", "提示");
                return;
            }

            LoginPage.CanInput = true;
            MyApplication.IsUploadPwd = true;
            ((IWebOperation)this.ActiveMdiChild).Navigate(MyApplication.CurInsCompInfo.CompUrl);

            foreach (Form form in this.MdiChildren)
            {
                if (form != this.ActiveMdiChild && !(form is InsuranceAppForm))
                    form.Close();
            }
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild != null)
            {
                ((IWebOperation)this.ActiveMdiChild).Submit();
            }
        }

        private void SubForGB_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild != null)
            {
                ((IWebOperation)this.ActiveMdiChild).SubmitForGongbao();
            }
        }

        /// <summary>
        /// Does nothing until a company is selected; otherwise it opens AccountMng without
        /// blocking, passing "update".
        /// </summary>
        private void btnMng_Click(object sender, EventArgs e)
        {
            if (MyApplication.CurInsCompInfo == null)
                return;

            AccountMng frm = new AccountMng("update");
            frm.Show();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpWin frm = new HelpWin();
            frm.ShowDialog();
        }

        /// <summary>
        /// After a Yes answer, this launches the Internet Options clearing entry point through
        /// rundll32 with a hidden window.
        /// </summary>
        private void btnClearHistory_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定清除缓存?", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                WindowsApi.ShellExecute(IntPtr.Zero, "open", "rundll32.exe", " InetCpl.cpl,ClearMyTracksByProcess 255", "", WindowsApi.ShowCommands.SW_HIDE);
            }
        }

        private void btnRestoreConfig_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("这将会清除所有默认设置(包括所有保险公司的默认渠道,网址,密码)\r\n\r\n如果只是想清除部分默认设置,请到欢迎界面选择需要修改的保险公司图标,点击鼠标右键进行相关操作\r\n\r\n确定清除?", "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Delete removes every user's defaults, so it needs no signed-in user.
                DefaultConfig config = new DefaultConfig(MyApplication.UserInfo?.manNo);
                config.Delete();
            }
        }

        /// <summary>
        /// Opens the Internet Options control panel in a separate rundll32 process; disposing the
        /// Process object frees only the local handle and leaves that process running.
        /// </summary>
        private void btnInternetOption_Click(object sender, EventArgs e)
        {
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo("rundll32.exe", "shell32.dll,Control_RunDLL   inetcpl.cpl");
            process.Start();
            process.Dispose();
        }

        private void btnRunScript_Click(object sender, EventArgs e)
        {
            if (this.ActiveMdiChild != null)
            {
                ((IWebOperation)this.ActiveMdiChild).RunScript();
            }
        }

        /// <summary>
        /// The dialog receives checkData as its Handler; each time the dialog calls it,
        /// btnSubmitAll visibility and the spacer are computed again. ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        private void btnSubmitAll_Click(object sender, EventArgs e)
        {
            SubmitWin_All submitFm = new SubmitWin_All();
            submitFm.Handler = new Handler(checkData);
            submitFm.ShowDialog();
        }

        public void SetToolBarVisible(bool visible)
        {
            this.panelTop.Visible = visible;
        }

        public void SetCompAndChannel(string str)
        {
            this.lbCompAndChannel.Text = str;
        }

        /// <summary>
        /// 增加官网挂载页面
        /// </summary>
        /// <param name="url">挂载的链接(公司官网)</param>
        public void AddTabPage(string url)
        {
            LoginPage.CanInput = true;
            MyApplication.IsUploadPwd = true;
            // Client codes "lb" and "xhncx" open in a ChromiumForm tab and any other code in a
            // CsExWBFrom tab; MyApplication.CurInsCompInfo must be non-null when this runs.
            if (MyApplication.CurInsCompInfo.ClientCode == "lb" || MyApplication.CurInsCompInfo.ClientCode == "xhncx")
            {
                new ChromiumForm(url)
                {
                    Text = "正在加载...",
                }.Show(dockPanel);
            }
            else
            {
                new CsExWBFrom(url)
                {
                    Text = "正在加载...",
                }.Show(dockPanel);
            }
        }

        /// <summary>
        /// Enabled state and icon always change together: enabled buttons show the normal image and
        /// disabled ones the gray variant.
        /// </summary>
        public void SetButtons(bool canBack, bool canForward)
        {
            btnBack.Enabled = canBack;

            if (canBack)
                btnBack.BackgroundImage = Properties.Resources.back;
            else
                btnBack.BackgroundImage = Properties.Resources.back_gray;

            btnForward.Enabled = canForward;

            if (canForward)
                btnForward.BackgroundImage = Properties.Resources.forward;
            else
                btnForward.BackgroundImage = Properties.Resources.forward_gray;
        }

        /// <summary>
        /// This may run off the UI thread, so visibility is set through Invoke. panelTopSizeChange
        /// is invoked afterwards too, and also runs when the check throws.
        /// </summary>
        public void checkData()
        {
            try
            {
                // If MyApplication.UserInfo is null, this line throws into the catch below, only
                // the message is shown, and the button keeps its current visibility.
                CacheData cacheData = new CacheData(MyApplication.UserInfo.manNo);

                if (cacheData.CheckData())
                {
                    this.Invoke(new Action(
                           () =>
                           {
                               btnSubmitAll.Visible = true;
                           }
                       ));
                  
                }
                else
                {
                    this.Invoke(new Action(
                              () =>
                              {
                                  btnSubmitAll.Visible = false;
                              }
                          ));
                }
            }
            catch(Exception exception)
            {
                MessageBox.Show(exception.Message,"异常");
            }

            this.Invoke(new Action(panelTopSizeChange));
        }

        public int GetToolBarHeight()
        {
            return panelTop.Height;
        }

        /// <summary>
        /// Each call opens a new CatchPolicyForm document and does not reuse an existing one.
        /// </summary>
        public void StartCatchPolicy()
        {
            new CatchPolicyForm().Show(dockPanel);
        }

        /// <summary>
        /// Runs for each removed document; once no MDI children remain, the dock panel is disposed
        /// and this window closes.
        /// </summary>
        private void dockPanel_ContentRemoved(object sender, DockContentEventArgs e)
        {
            if (this.MdiChildren.Length == 0)
            {
                dockPanel.Dispose();
                this.Close();
            }
        }

        /// <summary>
        /// Only WM_COPYDATA is handled here; every other message goes to the base handler.
        /// </summary>
        protected override void DefWndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WindowsApi.WM_COPYDATA:

                    WindowsApi.COPYDATASTRUCT lParam = (WindowsApi.COPYDATASTRUCT)m.GetLParam(typeof(WindowsApi.COPYDATASTRUCT));

                    // The text "gotoInsCenter" is checked first, whatever dwData holds, so the
                    // dwData of 100 set in lbCompAndChannel_Click has no effect on this path.
                    if (lParam.lpData == "gotoInsCenter")
                    {
                        //保险中心目前情况不可见可再次显示，所以直接找第一个页面
                        foreach (Form form in this.MdiChildren)
                        {
                            if (form is InsuranceAppForm)
                            {
                                ((InsuranceAppForm)form).GotoInsCenter();
                                return;
                            }
                        }
                    }
                    else if (lParam.dwData == (IntPtr)20171201)
                    {
                        foreach (Form form in this.MdiChildren)
                        {
                            if (form is InsuranceAppForm)
                            {
                                ((InsuranceAppForm)form).GotoTaskCenter(lParam.lpData);
                                return;
                            }
                        }
                    }

                    // A WM_COPYDATA that matches neither case, or finds no InsuranceAppForm, stops
                    // here and never reaches base.DefWndProc.
                    break;
                default:      // Let the form process the message
                    base.DefWndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// If the service call fails, the message is shown and nothing else happens.
        /// </summary>
        private void lbCompAndChannel_Click(object sender, EventArgs e)
        {
            IntPtr handle;
            try
            {
                handle = WcfServer.GetSevice().GetInsuranceBrowserHandle();
            }
            catch (Exception ex)
            {
                // The login client is gone or faulted: say so instead of ending the program.
                MessageBox.Show(ex.Message, "异常");
                return;
            }

            // With a zero handle the click does nothing.
            if (handle != IntPtr.Zero)
            {
                // If the stored handle belongs to another window, this one is minimized and that
                // one maximized. If it is this window, the message below arrives at its own
                // DefWndProc.
                if (this.Handle != handle)
                {
                    WindowsApi.ShowWindow(this.Handle, (int)WindowsApi.ShowCommands.SW_SHOWMINIMIZED);
                    WindowsApi.ShowWindow(handle, (int)WindowsApi.ShowCommands.SW_SHOWMAXIMIZED);
                }

                WindowsApi.COPYDATASTRUCT data;
                // cData is the string's byte count in the system default encoding plus one for a
                // terminating null; the 13-character ASCII text gives 13 + 1 = 14.
                int strLen = System.Text.Encoding.Default.GetBytes("gotoInsCenter").Length;
                data.dwData = (IntPtr)100;
                data.lpData = "gotoInsCenter";
                data.cData = strLen + 1;
                WindowsApi.SendMessage((int)handle, WindowsApi.WM_COPYDATA, 0, ref data);
            }
        }

        private void catchPolicyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new CatchPolicyForm().Show(dockPanel);
        }

        /// <summary>
        /// Holds the one task document opened from btnTask and is created again once disposed,
        /// while the menu item below always opens an extra TaskForm.
        /// </summary>
        TaskForm taskForm;
        private void taskToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TaskForm frm = new TaskForm();
            frm.Show(dockPanel);
        }

        private void btnTask_Click(object sender, EventArgs e)
        {
            if (taskForm == null || taskForm.IsDisposed)
            {
                taskForm = new TaskForm();
                taskForm.Show(dockPanel);
            }
            else
            {
                // An existing task form is restored with SW_SHOWNORMAL instead of opening a second
                // one.
                WindowsApi.ShowWindow(taskForm.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
            }
        }
    }
}

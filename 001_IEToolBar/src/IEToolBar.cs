/*
 * Runs as a toolbar band inside Internet Explorer and links the browser to a separate desktop
 * client reached through InsuranceHelper.WcfServer.GetSevice(). On load it subscribes to
 * DocumentComplete and fills the shared MyApplication user, company and customization data, which
 * drive the labels and the upload windows. After every finished page it caches the HTMLDocument
 * and, for a page whose title equals this band's GUID text, closes related IE windows and
 * navigates to the company URL. It then publishes itself to page script as window.myExtension, so
 * the page can call the Submit methods, SubmitHasData and SavePrice. Toolbar buttons open
 * SubmitWin, Select, SubmitWin_All and other dialogs, each given checkData as a callback, and most
 * buttons pass through checkLogin first.
 */
using InsuranceHelper;
using mshtml;
using SHDocVw;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;
using System.Text;
using System.Windows.Forms;

namespace IEToolBar
{
    /// <summary>
    /// The Guid value is the same text held in the guid field and used as the CLSID in hideToolBar.
    /// IExtension is set as the default COM interface, so it is the surface a page reaches through
    /// window.myExtension.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), Guid("c20b1fdf-21a0-40ae-abbc-b41aab9ce480"), ProgId("myExtension"), ComDefaultInterface(typeof(InsuranceHelper.NativeMethods.IExtension))]
    public class IEToolBar : IETollBar.BandObject, InsuranceHelper.NativeMethods.IExtension
    {
        /// <summary>
        /// Compared with document titles: a page titled with this value triggers the window cleanup
        /// and navigation in explorer_Complete and onInitData, and selects the navigation mode in
        /// onChangedCompany.
        /// </summary>
        private string guid = "c20b1fdf-21a0-40ae-abbc-b41aab9ce480";

        /// <summary>
        /// Set only in explorer_Complete and null until the first page completes. The Submit
        /// methods and btnSubmit_Click hand this cached page to their windows, not the browser's
        /// current Document.
        /// </summary>
        private HTMLDocument document;

        /// <summary>
        /// Becomes true only in BandObject_Load. Until then explorer_Complete does not publish
        /// myExtension or run the login and button scripts.
        /// </summary>
        private bool isRun;

        /// <summary>
        /// Holds at most one live SubmitWin. The Submit methods close an existing one and build a
        /// new one, while the buttons restore the existing one.
        /// </summary>
        private SubmitWin sub;

        /// <summary>
        /// Used in place of SubmitWin for the client codes handled in btnSubmit_Click.
        /// </summary>
        private Select selectWin;

        private IContainer components = null;

        private ToolStrip panelTop;

        private ToolStripLabel lbCompAndChannel;

        private ToolStripLabel lbSplit;

        private ToolStripButton btnSubmit;

        private ToolStripButton btnSubForGB;

        private ToolStripButton btnSubmit_All;

        private ToolStripButton btnHelp;

        private ToolStripButton btnMng;

        private ToolStripLabel lbUser;

        private ToolStripLabel lbVersion;

        private ToolStripDropDownButton btnMenu;

        private ToolStripMenuItem btnClearHistory;

        private ToolStripMenuItem btnRestoreConfig;

        private ToolStripMenuItem btnInternetOption;

        private ToolStripMenuItem btnRunScript;

        private ToolStripButton btnHome;

        private ToolStrip toolStrip;

        private ToolStripLabel toolStripLabel1;

        /// <summary>
        /// With CharSet.Auto this binds to the Unicode entry point on current Windows. It returns
        /// false on failure and records the error for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true, EntryPoint = "InternetSetCookie")]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        /// <summary>
        /// Builds only the controls. No service call happens until the Load event fires.
        /// </summary>
        public IEToolBar()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Reached from page script through myExtension. It refreshes the company UI state for the
        /// cached page and replaces any open SubmitWin with a new one pre-filled with the trimmed
        /// numbers. tbdNo and bdNo must not be null, because Trim would throw.
        /// </summary>
        public void Submit(string tbdNo, string bdNo, string insType)
        {
            InsuranceHelper.UpdateUI.OnProcessCompanyUI(this.document);
            // The previous window is closed, not reused, so its pre-filled values never mix with
            // the new call's values.
            if (this.sub != null && !this.sub.IsDisposed)
            {
                this.sub.Close();
            }
            this.sub = new SubmitWin();
            this.sub.TouBaoNo = tbdNo.Trim();
            this.sub.BaoDanNo = bdNo.Trim();
            this.sub.InsuranceType = insType;
            this.sub.Handler = new Handler(this.checkData);
            this.sub.Document = this.document;
            this.sub.Show();
        }

        /// <summary>
        /// Same as Submit, and also passes the applicant and car number. These two are passed
        /// untrimmed.
        /// </summary>
        public void Submit2(string tbdNo, string bdNo, string insType, string applyMan, string carNo)
        {
            InsuranceHelper.UpdateUI.OnProcessCompanyUI(this.document);
            if (this.sub != null && !this.sub.IsDisposed)
            {
                this.sub.Close();
            }
            this.sub = new SubmitWin();
            this.sub.TouBaoNo = tbdNo.Trim();
            this.sub.BaoDanNo = bdNo.Trim();
            this.sub.InsuranceType = insType;
            this.sub.CarNo = carNo;
            this.sub.ApplyMan = applyMan;
            this.sub.Handler = new Handler(this.checkData);
            this.sub.Document = this.document;
            this.sub.Show();
        }

        /// <summary>
        /// Same as Submit2 plus an input date. The date is trimmed, so it must not be null either.
        /// </summary>
        public void Submit3(string tbdNo, string bdNo, string insType, string applyMan, string carNo, string date)
        {
            InsuranceHelper.UpdateUI.OnProcessCompanyUI(this.document);
            if (this.sub != null && !this.sub.IsDisposed)
            {
                this.sub.Close();
            }
            this.sub = new SubmitWin();
            this.sub.TouBaoNo = tbdNo.Trim();
            this.sub.BaoDanNo = bdNo.Trim();
            this.sub.InputDate = date.Trim();
            this.sub.InsuranceType = insType;
            this.sub.CarNo = carNo;
            this.sub.ApplyMan = applyMan;
            this.sub.Handler = new Handler(this.checkData);
            this.sub.Document = this.document;
            this.sub.Show();
        }

        /// <summary>
        /// Same as Submit plus free-form extra information handed to SubmitWin.OtherInfo.
        /// </summary>
        public void Submit4(string tbdNo, string bdNo, string insType, string other)
        {
            InsuranceHelper.UpdateUI.OnProcessCompanyUI(this.document);
            if (this.sub != null && !this.sub.IsDisposed)
            {
                this.sub.Close();
            }
            this.sub = new SubmitWin();
            this.sub.TouBaoNo = tbdNo.Trim();
            this.sub.BaoDanNo = bdNo.Trim();
            this.sub.InsuranceType = insType;
            this.sub.Handler = new Handler(this.checkData);
            this.sub.Document = this.document;
            this.sub.OtherInfo = other;
            this.sub.Show();
        }

        /// <summary>
        /// Asks the service to open the company URL in Chrome, then quits IE windows that share
        /// this band's frame HWND and are not on about:blank. ShellWindows also lists Explorer
        /// shell windows, so the file name check keeps only iexplore.exe. An exception from one
        /// entry is swallowed so the loop still reaches the rest.
        /// </summary>
        public void StartOtherWebbrowser()
        {
            InsuranceHelper.WcfServer.GetSevice().StartChrome(MyApplication.CurInsCompInfo.CompUrl);
            IShellWindows shellWindows = new ShellWindows();
            foreach (InternetExplorer current in shellWindows)
            {
                try
                {
                    // Tabs in one frame share its HWND, so every non-blank tab of this frame
                    // matches, not only the current one.
                    if (Path.GetFileName(current.FullName).Equals("iexplore.exe", StringComparison.OrdinalIgnoreCase) && current.HWND == this.Explorer.HWND && current.LocationURL != "about:blank")
                    {
                        current.Quit();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// DocumentComplete also fires for each frame. The ReadyState check on the top-level
        /// browser lets the work run once the whole page is done. Every failure is swallowed so a
        /// bad page cannot break browsing.
        /// </summary>
        private void explorer_Complete(object pDisp, ref object URL)
        {
            if (this.Explorer.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE)
            {
                try
                {
                    this.document = (this.Explorer.Document as HTMLDocument);
                    if (this.document.title == this.guid)
                    {
                        // The service maps this window's HWND to another window handle. IE windows
                        // with that handle are quit unless they also show the GUID page.
                        int parentHwnd = InsuranceHelper.WcfServer.GetSevice().GetFlag(this.Explorer.HWND);
                        foreach (InternetExplorer current in new ShellWindows())
                        {
                            try
                            {
                                if (Path.GetFileName(current.FullName).ToLower().Equals("iexplore.exe") && current.HWND == parentHwnd && ((HTMLDocument)current.Document).title != this.guid)
                                {
                                    current.Quit();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // After the cleanup, the GUID page is replaced by the company site and the
                        // login page is allowed to accept input.
                        if (MyApplication.CurInsCompInfo != null)
                        {
                            LoginPage.CanInput = true;
                            object empty = Type.Missing;
                            this.Explorer.Navigate(MyApplication.CurInsCompInfo.CompUrl, ref empty, ref empty, ref empty, ref empty);
                        }
                    }
                    // Each new page gets a fresh window object, so the myExtension expando is
                    // added if missing and set to this on every load. This happens before
                    // LoginPage.Run and SubmitHelper.AddButton touch the page.
                    if (this.isRun)
                    {
                        IExpando iExpando = (IExpando)this.document.parentWindow;
                        PropertyInfo propertyInfo = iExpando.GetProperty("myExtension", BindingFlags.Default);
                        if (propertyInfo == null)
                        {
                            propertyInfo = iExpando.AddProperty("myExtension");
                        }
                        propertyInfo.SetValue(iExpando, this, null);
                        LoginPage.Run(this.document);
                        SubmitHelper.AddButton(this.document);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// isRun is set before subscribing, so the first completion after load already publishes
        /// myExtension. onInitData then fills the labels.
        /// </summary>
        private void BandObject_Load(object sender, EventArgs e)
        {
            this.isRun = true;
            this.Explorer.DocumentComplete += this.explorer_Complete;
            this.onInitData();
        }

        /// <summary>
        /// Callback handed to every upload window. CacheData for the current user's manNo reports
        /// whether cached data exists, and the batch button is shown only then. Invoke moves the
        /// visibility change onto the UI thread. toolChg runs afterwards because that button's
        /// width counts in the spacer calculation. A null UserInfo or a cache failure ends in the
        /// message box.
        /// </summary>
        private void checkData()
        {
            try
            {
                if (new CacheData(MyApplication.UserInfo.manNo).CheckData())
                {
                    base.Invoke(new Action(delegate
                    {
                        this.btnSubmit_All.Visible = true;
                    }));
                }
                else
                {
                    base.Invoke(new Action(delegate
                    {
                        this.btnSubmit_All.Visible = false;
                    }));
                }
            }
            catch (Exception ex)
            {
                // The message tells the user to turn off IE Protected Mode and restart the
                // browser.
                MessageBox.Show(ex.Message + "\r\n请在浏览器 -- 工具 -- Internet选项 -- 安全, 取消\"启用保护模式\", 重启浏览器");
            }
            this.toolChg();
        }

        /// <summary>
        /// GetInfo fills all three MyApplication statics by ref. The proxy step has its own try, so
        /// a missing company does not stop the labels from being filled.
        /// </summary>
        private void onInitData()
        {
            try
            {
                InsuranceHelper.WcfServer.GetSevice().GetInfo(ref MyApplication.UserInfo, ref MyApplication.CurInsCompInfo, ref MyApplication.CustomizeInfo);
                try
                {
                    ProxySetting.SetProxy(MyApplication.CurInsCompInfo.Proxy);
                }
                catch
                {
                }
                if (MyApplication.CurInsCompInfo != null)
                {
                    this.lbCompAndChannel.Text = MyApplication.CurInsCompInfo.CompName + " - " + MyApplication.CurInsCompInfo.ChannelName;
                }
                if (MyApplication.UserInfo != null)
                {
                    // With the null-conditional operator, CompCode shows as empty text when
                    // CustomizeInfo is null.
                    this.lbUser.Text = MyApplication.UserInfo.name + " _ " + MyApplication.CustomizeInfo?.CompCode;
                }
                if (MyApplication.CustomizeInfo != null)
                {
                    this.lbVersion.Text = "出单工作台 " + MyApplication.CustomizeInfo.Version;
                }
                // Under DzControl, each Must flag is true only for the exact string "1". For
                // example, HasFpNo "1" makes MustFpNo true, while "0" or null makes it false.
                if (MyApplication.CurInsCompInfo != null && MyApplication.CustomizeInfo != null && MyApplication.CustomizeInfo.DzControl)
                {
                    MyApplication.CustomizeInfo.MustYsNo = (MyApplication.CurInsCompInfo.HasYsNo == "1");
                    MyApplication.CustomizeInfo.MustFpNo = (MyApplication.CurInsCompInfo.HasFpNo == "1");
                    MyApplication.CustomizeInfo.MustBkNo = (MyApplication.CurInsCompInfo.HasBkNo == "1");
                    MyApplication.CustomizeInfo.MustBzNo = (MyApplication.CurInsCompInfo.HasBzNo == "1");
                }
                // Runs before the navigation, so the batch button state is set even when the title
                // check below throws.
                this.checkData();
                try
                {
                    if (((HTMLDocument)this.Explorer.Document).title.Equals(this.guid) && MyApplication.CurInsCompInfo != null)
                    {
                        object empty = Type.Missing;
                        this.Explorer.Navigate(MyApplication.CurInsCompInfo.CompUrl, ref empty, ref empty, ref empty, ref empty);
                    }
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // The Yes/No answer is ignored. The dialog only reports the failure.
                MessageBox.Show(ex.Message + "\r\n请重启浏览器再试!", "连接错误", MessageBoxButtons.YesNo);
            }
        }

        /// <summary>
        /// Click handler of the company label. After the login check it hands the user over to the
        /// client's insurance centre, and any failure is swallowed.
        /// </summary>
        private void btnChoose_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.checkLogin())
                {
                    this.gotoInsCenter();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing when the service returns a zero handle. Otherwise it minimizes this IE
        /// window, maximizes the client window and sends it a WM_COPYDATA command with dwData 100.
        /// cData is the byte length in the system ANSI encoding plus one for the terminating null:
        /// "gotoInsCenter" is 13 bytes, so cData is 14. SendMessage blocks until the client handles
        /// it.
        /// </summary>
        private void gotoInsCenter()
        {
            IntPtr insuranceBrowserHandle = InsuranceHelper.WcfServer.GetSevice().GetInsuranceBrowserHandle();
            if (insuranceBrowserHandle != System.IntPtr.Zero)
            {
                InsuranceHelper.WindowsApi.ShowWindow(new IntPtr(this.Explorer.HWND), WindowsApi.SW_SHOWMINIMIZED);
                InsuranceHelper.WindowsApi.ShowWindow(insuranceBrowserHandle, (int)WindowsApi.ShowCommands.SW_SHOWMAXIMIZED);
                int cData = Encoding.Default.GetBytes("gotoInsCenter").Length;
                WindowsApi.COPYDATASTRUCT copyDataStruct = default(WindowsApi.COPYDATASTRUCT);
                copyDataStruct.dwData = (System.IntPtr)100;
                copyDataStruct.lpData = "gotoInsCenter";
                copyDataStruct.cData = cData + 1;
                InsuranceHelper.WindowsApi.SendMessage((int)insuranceBrowserHandle, WindowsApi.WM_COPYDATA, 0, ref copyDataStruct);
            }
        }

        /// <summary>
        /// hasMegerActivex is true when the current page carries the GUID title. The service's
        /// reply must contain "isOK" and, on success, "url", or the indexer throws
        /// KeyNotFoundException. When the flag is false the navigation passes flag 1, which opens
        /// the URL in a new window. In both cases the authentication cache is cleared and
        /// onInitData reloads the shared data.
        /// </summary>
        private void onChangedCompany()
        {
            bool hasMegerActivex = false;
            if (((HTMLDocument)this.Explorer.Document).title == this.guid)
            {
                hasMegerActivex = true;
            }
            Dictionary<string, string> dictionary = InsuranceHelper.WcfServer.GetSevice().ChooseCompany(hasMegerActivex);
            if (dictionary["isOK"] == "true")
            {
                if (!hasMegerActivex)
                {
                    object flags = 1;
                    object empty = Type.Missing;
                    this.Explorer.Navigate(dictionary["url"], ref flags, ref empty, ref empty, ref empty);
                }
                else
                {
                    object empty = Type.Missing;
                    this.Explorer.Navigate(dictionary["url"], ref empty, ref empty, ref empty, ref empty);
                }
                ((DispHTMLDocument)this.Explorer.Document).execCommand("ClearAuthenticationCache", false, null);
                this.onInitData();
            }
        }

        /// <summary>
        /// Navigates to the company URL and sets CanInput and IsUploadPwd for the login logic that
        /// runs on the next completed page.
        /// </summary>
        private void btnHome_Click(object sender, EventArgs e)
        {
            if (this.checkLogin())
            {
                if (MyApplication.CurInsCompInfo != null)
                {
                    object empty = Type.Missing;
                    this.Explorer.Navigate(MyApplication.CurInsCompInfo.CompUrl, ref empty, ref empty, ref empty, ref empty);
                    LoginPage.CanInput = true;
                    MyApplication.IsUploadPwd = true;
                }
            }
        }

        /// <summary>
        /// The client codes gsc, gy and lb always use the Select window, and dh uses it when the
        /// page has fewer than two frames. For example, dh with 1 frame uses Select, while dh with
        /// 3 frames uses SubmitWin. An existing window of either kind is restored instead of
        /// rebuilt, so what the user entered survives.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            if (this.checkLogin())
            {
                if (MyApplication.CurInsCompInfo != null)
                {
                    InsuranceHelper.UpdateUI.OnProcessCompanyUI(this.document);
                    string clientCode = MyApplication.CurInsCompInfo.ClientCode;
                    if (!(clientCode == "gsc" || clientCode == "gy" || clientCode == "lb" || (clientCode == "dh" && this.document.frames.length < 2)))
                    {
                        if (this.sub != null && !this.sub.IsDisposed)
                        {
                            InsuranceHelper.WindowsApi.ShowWindow(this.sub.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
                        }
                        else
                        {
                            this.sub = new SubmitWin();
                            this.sub.Handler = new Handler(this.checkData);
                            this.sub.Document = this.document;
                            this.sub.Show();
                        }
                    }
                    else
                    {
                        if (this.selectWin != null && !this.selectWin.IsDisposed)
                        {
                            InsuranceHelper.WindowsApi.ShowWindow(this.selectWin.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
                            WindowsApi.SetForegroundWindow(this.selectWin.Handle);
                        }
                        else
                        {
                            this.selectWin = new Select();
                            try
                            {
                                // Uri.Port gives the scheme default when the URL names none, so an
                                // https page yields "host:443". A URL that cannot be parsed leaves
                                // Host unset.
                                Uri uri = new Uri(this.document.url);
                                this.selectWin.Host = uri.Host + ":" + uri.Port;
                            }
                            catch
                            {
                            }
                            this.selectWin.Doc = this.document;
                            this.selectWin.Handler = new Handler(this.checkData);
                            // Passing this makes the toolbar the owner, so the window stays above
                            // the browser.
                            this.selectWin.Show(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Modal, so the toolbar waits until the batch window closes. That window's callback
        /// refreshes the batch button.
        /// </summary>
        private void btnSubmit_All_Click(object sender, EventArgs e)
        {
            if (this.checkLogin())
            {
                new SubmitWin_All
                {
                    Handler = new Handler(this.checkData)
                }.ShowDialog();
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpWin helpWin = new HelpWin();
            helpWin.ShowDialog();
        }

        /// <summary>
        /// Returns true only when the client is connected. Otherwise, after the user confirms, it
        /// starts InsuranceClientX.exe from the DLL folder if that file exists. It still returns
        /// false so the caller stops and the user tries again once the client is running.
        /// </summary>
        private bool checkLogin()
        {
            if (!this.isStarted())
            {
                if (MessageBox.Show("当前未登录或未连接出单工作台, 是否现在登录?", "提示", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    return false;
                }
                string clientPath = InsuranceHelper.Util.Path.GetDllPath() + "\\InsuranceClientX.exe";
                if (File.Exists(clientPath))
                {
                    System.Diagnostics.Process.Start(clientPath);
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// A non-zero client handle means connected. Any service exception counts as not started.
        /// </summary>
        private bool isStarted()
        {
            try
            {
                if (InsuranceHelper.WcfServer.GetSevice().GetClientHandle() != System.IntPtr.Zero)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        private void panelTop_Resize(object sender, EventArgs e)
        {
            this.toolChg();
        }

        /// <summary>
        /// lbSplit is a spacer that pushes the items after it to the right edge. Its width is the
        /// strip width minus the width and horizontal margins of every other item, minus 1. The
        /// hidden batch button is still in Items, so its share is added back. For example, 800 -
        /// 700 - 1 = 99, and with an 81-pixel hidden button 99 + 81 = 180. A negative result is
        /// clamped to 5.
        /// </summary>
        private void toolChg()
        {
            int allItemsWidth = 0;
            foreach (ToolStripItem item in this.panelTop.Items)
            {
                if (item.Name != "lbSplit")
                {
                    allItemsWidth += (item.Width + item.Margin.Horizontal);
                }
            }
            int splitWidth = this.panelTop.Width - allItemsWidth - 1;
            if (!this.btnSubmit_All.Visible)
            {
                splitWidth += (this.btnSubmit_All.Width + this.btnSubmit_All.Margin.Horizontal);
            }
            if (splitWidth >= 0)
            {
                this.lbSplit.Width = splitWidth;
            }
            else
            {
                this.lbSplit.Width = 5;
            }
            // Hiding and showing the strip again makes it lay itself out anew when the spacer is
            // at its minimum.
            if (this.panelTop.Visible && this.lbSplit.Width <= 5)
            {
                this.panelTop.Visible = false;
                this.panelTop.Visible = true;
            }
        }

        /// <summary>
        /// FindWindow returns zero when no window has that title, and ShowWindow then has nothing
        /// to show.
        /// </summary>
        private void manage_Click(object sender, EventArgs e)
        {
            InsuranceHelper.WindowsApi.ShowWindow(InsuranceHelper.WindowsApi.FindWindow(null, "INSMngWinShow"), (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
        }

        /// <summary>
        /// Opens the Internet Options control panel through rundll32.
        /// </summary>
        private void internetOption_Click(object sender, EventArgs e)
        {
            new System.Diagnostics.Process
            {
                StartInfo = new ProcessStartInfo("rundll32.exe", "shell32.dll,Control_RunDLL   inetcpl.cpl")
            }.Start();
        }

        /// <summary>
        /// Runs only after confirmation. It calls ClearMyTracksByProcess with argument 255 in a
        /// hidden window and does not wait for it to finish.
        /// </summary>
        private void cleanIECache_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定清除缓存?", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                WindowsApi.ShellExecute(System.IntPtr.Zero, "open", "rundll32.exe", " InetCpl.cpl,ClearMyTracksByProcess 255", "", WindowsApi.ShowCommands.SW_HIDE);
            }
        }

        /// <summary>
        /// Opens account management only when a company is selected.
        /// </summary>
        private void btnMng_Click(object sender, EventArgs e)
        {
            if (MyApplication.CurInsCompInfo != null)
            {
                new AccountMng("update").Show();
            }
        }

        /// <summary>
        /// File.Delete does nothing when default.ini is absent, but throws when the Insurance
        /// folder itself does not exist.
        /// </summary>
        private void restore_Click(object sender, EventArgs e)
        {
            File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Insurance\\default.ini");
        }

        /// <summary>
        /// Starts the client executable when no InsuranceClientX process is running. Otherwise it
        /// minimizes this browser and asks the service to bring IE up through StartIE(false).
        /// </summary>
        private void toolStripLabel1_Click(object sender, EventArgs e)
        {
            if (System.Diagnostics.Process.GetProcessesByName("InsuranceClientX").Length == 0)
            {
                string clientPath = InsuranceHelper.Util.Path.GetDllPath() + "\\InsuranceClientX.exe";
                if (File.Exists(clientPath))
                {
                    System.Diagnostics.Process.Start(clientPath);
                }
            }
            else
            {
                InsuranceHelper.WindowsApi.ShowWindow(new IntPtr(this.Explorer.HWND), WindowsApi.SW_SHOWMINIMIZED);
                InsuranceHelper.WcfServer.GetSevice().StartIE(false);
            }
        }

        /// <summary>
        /// The menu item starts hidden. The script file is read in full and the reader closed
        /// before the text runs in the current page's window.
        /// </summary>
        private void btnRunScript_Click(object sender, EventArgs e)
        {
            string scriptPath = "D:\\script\\script.js";
            if (!File.Exists(scriptPath))
            {
                MessageBox.Show("脚本文件不存在\r\n目录:" + scriptPath);
            }
            else
            {
                StreamReader streamReader = new StreamReader(scriptPath);
                string scriptCode = streamReader.ReadToEnd();
                streamReader.Close();
                ((HTMLDocument)this.Explorer.Document).parentWindow.execScript(scriptCode, "Javascript");
            }
        }

        /// <summary>
        /// The cookie string is split on ';' and each piece is stored with the domain, the path and
        /// an expiry 10 minutes ahead in the "r" format. 8192 is passed as the flags argument to
        /// InternetSetCookieEx. The browser then navigates to the same URL.
        /// </summary>
        private void setCookie()
        {
            string url = "https://agent.insurer-one.example:10015/ddccallweb/";
            string domain = "domain=.insurer-one.example";
            string path = "path=/";
            string[] cookies = "SESSION_COOKIES_PLACEHOLDER".Split(new char[]
            {
                ';'
            });
            foreach (string cookie in cookies)
            {
                InsuranceHelper.WindowsApi.InternetSetCookieEx(url, null, string.Concat(new string[]
                {
                    cookie,
                    ";",
                    domain,
                    ";",
                    path,
                    ";expires=",
                    DateTime.Now.AddMinutes(10.0).ToString("r")
                }), 8192, 0);
            }
            object empty = Type.Missing;
            this.Explorer.Navigate(url, ref empty, ref empty, ref empty, ref empty);
        }

        /// <summary>
        /// Injects a loader script: if seajs is undefined it appends a script tag for it, polls
        /// every 100 ms until it is defined, then loads a module and calls its run function.
        /// </summary>
        private void runScript()
        {
            ((HTMLDocument)this.Explorer.Document).parentWindow.execScript("\r\n!function () {\r\n\r\n\r\n    //加载Sea.js\r\n    !function initSeajs() {\r\n        if ('undefined' == typeof seajs) {\r\n            var tag = document.createElement('script');\r\n            tag.src = 'http://download.vendor-scripts.example:33380/InsuranceClient/sea.js';\r\n            document.getElementsByTagName('head').item(0).appendChild(tag);\r\n        }\r\n    }();\r\n\r\n    //等待加载完成\r\n    !function waitSeajs() {\r\n        setTimeout(function () {\r\n            if ('undefined' == typeof seajs)\r\n                waitSeajs();\r\n            else\r\n                seajs.use('http://localhost:51330/scriptTest.js', function (pa) {\r\n                    pa.run();\r\n                });\r\n        }, 100);\r\n    }();\r\n\r\n\r\n}();\r\n\r\n", "Javascript");
        }

        /// <summary>
        /// Stores a single cookie through the wininet import above and then navigates to the URL it
        /// belongs to.
        /// </summary>
        private void test()
        {
            string url = "https://portal.insurer-two.example:8443/app/saaUserPower/uKey.do";
            IEToolBar.InternetSetCookie(url, null, "carnet=COOKIE_PLACEHOLDER; domain=portal.insurer-two.example; path=/;");
            object empty = Type.Missing;
            this.Explorer.Navigate(url, ref empty, ref empty, ref empty, ref empty);
        }

        /// <summary>
        /// Co-insurance upload. It reads the browser's current Document, not the cached field, and
        /// refreshes the company UI state before checking HasGongBaoSubmit. An ItemMatchType of "1"
        /// is always rejected. An existing SubmitWin is restored as it is, whatever mode it was
        /// opened in.
        /// </summary>
        private void btnSubForGB_Click(object sender, EventArgs e)
        {
            if (MyApplication.CurInsCompInfo != null)
            {
                HTMLDocument htmlDocument = this.Explorer.Document as HTMLDocument;
                InsuranceHelper.UpdateUI.OnProcessCompanyUI(htmlDocument);
                if (MyApplication.CurInsCompInfo.ItemMatchType == "1")
                {
                    MessageBox.Show("暂不支持共保上传", "提示");
                }
                else
                {
                    if (InsuranceHelper.UpdateUI.UI.HasGongBaoSubmit)
                    {
                        if (this.sub != null && !this.sub.IsDisposed)
                        {
                            InsuranceHelper.WindowsApi.ShowWindow(this.sub.Handle, (int)WindowsApi.ShowCommands.SW_SHOWNORMAL);
                        }
                        else
                        {
                            this.sub = new SubmitWin();
                            this.sub.Document = htmlDocument;
                            this.sub.Handler = new Handler(this.checkData);
                            this.sub.IsGongbao = true;
                            this.sub.Show();
                        }
                    }
                    else
                    {
                        MessageBox.Show("暂不支持共保上传", "提示");
                    }
                }
            }
        }

        public void SubmitHasData(string data)
        {
        }

        /// <summary>
        /// Shows a modal window with the JSON passed from the page. The page script's call returns
        /// only after the window closes.
        /// </summary>
        public void SavePrice(string json)
        {
            new ScriptTestWin(json).ShowDialog();
        }

        /// <summary>
        /// Disposes the designer components before the base band object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two strips. In panelTop the item order sets the layout: lbSplit follows the
        /// company label so toolChg can push every later item right. The toolStrip below holds a
        /// single link label. btnSubmit_All and btnRunScript start hidden, and Load is wired last.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(IEToolBar));
            this.panelTop = new ToolStrip();
            this.btnHome = new ToolStripButton();
            this.lbCompAndChannel = new ToolStripLabel();
            this.lbSplit = new ToolStripLabel();
            this.btnSubmit = new ToolStripButton();
            this.btnSubForGB = new ToolStripButton();
            this.btnSubmit_All = new ToolStripButton();
            this.btnHelp = new ToolStripButton();
            this.btnMng = new ToolStripButton();
            this.lbUser = new ToolStripLabel();
            this.lbVersion = new ToolStripLabel();
            this.btnMenu = new ToolStripDropDownButton();
            this.btnClearHistory = new ToolStripMenuItem();
            this.btnRestoreConfig = new ToolStripMenuItem();
            this.btnInternetOption = new ToolStripMenuItem();
            this.btnRunScript = new ToolStripMenuItem();
            this.toolStrip = new ToolStrip();
            this.toolStripLabel1 = new ToolStripLabel();
            this.panelTop.SuspendLayout();
            this.toolStrip.SuspendLayout();
            base.SuspendLayout();
            this.panelTop.AutoSize = false;
            this.panelTop.BackColor = System.Drawing.Color.White;
            this.panelTop.GripStyle = ToolStripGripStyle.Hidden;
            this.panelTop.Items.AddRange(new ToolStripItem[]
            {
                this.btnHome,
                this.lbCompAndChannel,
                this.lbSplit,
                this.btnSubmit,
                this.btnSubForGB,
                this.btnSubmit_All,
                this.btnHelp,
                this.btnMng,
                this.lbUser,
                this.lbVersion,
                this.btnMenu
            });
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.RenderMode = ToolStripRenderMode.System;
            this.panelTop.RightToLeft = RightToLeft.No;
            this.panelTop.Size = new System.Drawing.Size(800, 32);
            this.panelTop.Stretch = true;
            this.panelTop.TabIndex = 14;
            this.panelTop.Text = "toolStrip1";
            this.panelTop.Resize += new EventHandler(this.panelTop_Resize);
            this.btnHome.Image = global::IEToolBar.Properties.Resources.home;
            this.btnHome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHome.Margin = new Padding(5, 1, 10, 2);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(52, 29);
            this.btnHome.Text = "主页";
            this.btnHome.ToolTipText = "当前保险公司主页";
            this.btnHome.Click += new EventHandler(this.btnHome_Click);
            this.lbCompAndChannel.ActiveLinkColor = System.Drawing.Color.DimGray;
            this.lbCompAndChannel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lbCompAndChannel.Image = global::IEToolBar.Properties.Resources.menu_block;
            this.lbCompAndChannel.IsLink = true;
            this.lbCompAndChannel.LinkBehavior = LinkBehavior.NeverUnderline;
            this.lbCompAndChannel.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lbCompAndChannel.Name = "lbCompAndChannel";
            this.lbCompAndChannel.Size = new System.Drawing.Size(60, 29);
            this.lbCompAndChannel.Text = "未选择";
            this.lbCompAndChannel.ToolTipText = "点击可切换保险公司";
            this.lbCompAndChannel.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lbCompAndChannel.Click += new EventHandler(this.btnChoose_Click);
            this.lbSplit.AutoSize = false;
            this.lbSplit.Name = "lbSplit";
            this.lbSplit.Size = new System.Drawing.Size(20, 33);
            this.btnSubmit.BackColor = System.Drawing.Color.White;
            this.btnSubmit.Image = (System.Drawing.Image)componentResourceManager.GetObject("btnSubmit.Image");
            this.btnSubmit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSubmit.Margin = new Padding(5, 1, 0, 2);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.RightToLeft = RightToLeft.No;
            this.btnSubmit.Size = new System.Drawing.Size(76, 29);
            this.btnSubmit.Text = "上传数据";
            this.btnSubmit.ToolTipText = "上传保单数据";
            this.btnSubmit.Click += new EventHandler(this.btnSubmit_Click);
            this.btnSubForGB.BackColor = System.Drawing.Color.White;
            this.btnSubForGB.Image = global::IEToolBar.Properties.Resources.submit_gb;
            this.btnSubForGB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSubForGB.Margin = new Padding(5, 1, 0, 2);
            this.btnSubForGB.Name = "btnSubForGB";
            this.btnSubForGB.RightToLeft = RightToLeft.No;
            this.btnSubForGB.Size = new System.Drawing.Size(76, 29);
            this.btnSubForGB.Text = "共保上传";
            this.btnSubForGB.ToolTipText = "同时上传商业险和交强险";
            this.btnSubForGB.Click += new EventHandler(this.btnSubForGB_Click);
            this.btnSubmit_All.BackColor = System.Drawing.Color.White;
            this.btnSubmit_All.Image = global::IEToolBar.Properties.Resources.submit_All;
            this.btnSubmit_All.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSubmit_All.Margin = new Padding(5, 1, 0, 2);
            this.btnSubmit_All.Name = "btnSubmit_All";
            this.btnSubmit_All.RightToLeft = RightToLeft.No;
            this.btnSubmit_All.Size = new System.Drawing.Size(76, 29);
            this.btnSubmit_All.Text = "批量上传";
            this.btnSubmit_All.ToolTipText = "同时上传商业险和交强险";
            this.btnSubmit_All.Visible = false;
            this.btnSubmit_All.Click += new EventHandler(this.btnSubmit_All_Click);
            this.btnHelp.BackColor = System.Drawing.Color.White;
            this.btnHelp.Image = (System.Drawing.Image)componentResourceManager.GetObject("btnHelp.Image");
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Margin = new Padding(5, 1, 0, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.RightToLeft = RightToLeft.No;
            this.btnHelp.Size = new System.Drawing.Size(76, 29);
            this.btnHelp.Text = "使用帮助";
            this.btnHelp.ToolTipText = "使用使用帮助";
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            this.btnMng.BackColor = System.Drawing.Color.White;
            this.btnMng.Image = global::IEToolBar.Properties.Resources.mng;
            this.btnMng.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMng.Margin = new Padding(5, 1, 0, 2);
            this.btnMng.Name = "btnMng";
            this.btnMng.RightToLeft = RightToLeft.No;
            this.btnMng.Size = new System.Drawing.Size(76, 29);
            this.btnMng.Text = "账户管理";
            this.btnMng.ToolTipText = "管理保险公司的账号信息等";
            this.btnMng.Click += new EventHandler(this.btnMng_Click);
            this.lbUser.Image = global::IEToolBar.Properties.Resources.loginUser;
            this.lbUser.Margin = new Padding(20, 1, 0, 2);
            this.lbUser.Name = "lbUser";
            this.lbUser.RightToLeft = RightToLeft.No;
            this.lbUser.Size = new System.Drawing.Size(84, 29);
            this.lbUser.Text = "用户未登录";
            this.lbVersion.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbVersion.Margin = new Padding(10, 1, 0, 2);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.RightToLeft = RightToLeft.No;
            this.lbVersion.Size = new System.Drawing.Size(68, 29);
            this.lbVersion.Text = "出单工作台";
            this.btnMenu.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnMenu.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.btnClearHistory,
                this.btnRestoreConfig,
                this.btnInternetOption,
                this.btnRunScript
            });
            this.btnMenu.Image = global::IEToolBar.Properties.Resources.menu;
            this.btnMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMenu.Margin = new Padding(10, 1, 0, 2);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.ShowDropDownArrow = false;
            this.btnMenu.Size = new System.Drawing.Size(20, 29);
            this.btnMenu.Text = "设置";
            this.btnClearHistory.Name = "btnClearHistory";
            this.btnClearHistory.Size = new System.Drawing.Size(152, 22);
            this.btnClearHistory.Text = "删除缓存";
            this.btnClearHistory.Click += new EventHandler(this.cleanIECache_Click);
            this.btnRestoreConfig.Name = "btnRestoreConfig";
            this.btnRestoreConfig.Size = new System.Drawing.Size(152, 22);
            this.btnRestoreConfig.Text = "清除默认";
            this.btnRestoreConfig.Click += new EventHandler(this.restore_Click);
            this.btnInternetOption.Name = "btnInternetOption";
            this.btnInternetOption.Size = new System.Drawing.Size(152, 22);
            this.btnInternetOption.Text = "Internet 选项";
            this.btnInternetOption.Click += new EventHandler(this.internetOption_Click);
            this.btnRunScript.Name = "btnRunScript";
            this.btnRunScript.Size = new System.Drawing.Size(152, 22);
            this.btnRunScript.Text = "运行脚本";
            this.btnRunScript.Visible = false;
            this.btnRunScript.Click += new EventHandler(this.btnRunScript_Click);
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.Color.White;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripLabel1
            });
            this.toolStrip.Location = new System.Drawing.Point(0, 32);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = ToolStripRenderMode.System;
            this.toolStrip.RightToLeft = RightToLeft.No;
            this.toolStrip.Size = new System.Drawing.Size(800, 32);
            this.toolStrip.Stretch = true;
            this.toolStrip.TabIndex = 15;
            this.toolStrip.Text = "toolStrip1";
            this.toolStripLabel1.ActiveLinkColor = System.Drawing.Color.DimGray;
            this.toolStripLabel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.toolStripLabel1.IsLink = true;
            this.toolStripLabel1.LinkBehavior = LinkBehavior.NeverUnderline;
            this.toolStripLabel1.LinkColor = System.Drawing.SystemColors.ControlText;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(80, 29);
            this.toolStripLabel1.Text = "进入出单系统";
            this.toolStripLabel1.ToolTipText = "点击进入出单系统";
            this.toolStripLabel1.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.toolStripLabel1.Click += new EventHandler(this.toolStripLabel1_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            base.Controls.Add(this.toolStrip);
            base.Controls.Add(this.panelTop);
            base.Name = "IEToolBar";
            base.Size = new System.Drawing.Size(800, 125);
            base.Load += new EventHandler(this.BandObject_Load);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Calls ShowBrowserBar with this band's CLSID and show=false 50 times, sleeping 100 ms
        /// between calls, so it blocks the calling thread for about five seconds.
        /// </summary>
        private void hideToolBar()
        {
            for (int i = 0; i < 50; i++)
            {
                object clsid = "{c20b1fdf-21a0-40ae-abbc-b41aab9ce480}";
                object show = false;
                object size = 0;
                this.Explorer.ShowBrowserBar(ref clsid, ref show, ref size);
                System.Threading.Thread.Sleep(100);
            }
        }
    }
}

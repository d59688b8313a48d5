/*
 * Shows the policy numbers and details for one policy, or for two in co-insurance mode, lets the
 * user check them and sends them to the platform over SOAP. The caller sets the properties,
 * Document and IsGongbao, then shows the form. Load fills empty boxes from the page's input
 * elements and then lays out only the fields that apply. On submit, checkInput gates everything,
 * the arguments are built on the UI thread, and only the static Upload runs on a pool thread. A
 * network-level failure puts the call into CacheData so the static Upload can replay it later with
 * the same Method and Args.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;
using mshtml;
using Newtonsoft.Json;

namespace InsuranceHelper
{
    /// <summary>
    /// 上传数据: the policy on screen goes to the platform's save (saveMore for 共保). Values the
    /// caller did not set are read from the page's inputs; the user checks them and picks the
    /// 出单员 and 代单员.
    /// </summary>
    public partial class SubmitWin : Form
    {
        /// <summary>
        /// The properties below read and write the controls directly, so values the caller sets
        /// after construction are the ones the user sees, edits and uploads.
        /// </summary>
        public SubmitWin()
        {
            InitializeComponent();
        }

        #region 调用方设置的数据

        /// <summary>
        /// Has no separate field: the text box is the only store, so Load's fillFromPage treats a
        /// caller-set value as already filled.
        /// </summary>
        public string TouBaoNo
        {
            get { return this.tbTouBaoNo.Text; }
            set { this.tbTouBaoNo.Text = value; }
        }

        public string BaoDanNo
        {
            get { return this.tbBaoDanNo.Text; }
            set { this.tbBaoDanNo.Text = value; }
        }

        /// <summary>
        /// "0" 商业险, "1" 交强险, "" when none is chosen.
        /// </summary>
        public string InsuranceType
        {
            // The index doubles as the type code because the designer adds 商业险 first and 交强险
            // second, so index 0 gives "0" and index 1 gives "1".
            get { return this.cbInsuranceType.SelectedIndex < 0 ? "" : this.cbInsuranceType.SelectedIndex.ToString(); }
            // Any other value, including null, "" or "2", clears the selection to -1, which makes
            // checkInput demand a choice in single mode.
            set { this.cbInsuranceType.SelectedIndex = (value == "0" || value == "1") ? int.Parse(value) : -1; }
        }

        public string CarNo
        {
            get { return this.tbCarNo.Text; }
            set { this.tbCarNo.Text = value; }
        }

        public string ApplyMan
        {
            get { return this.tbApplyMan.Text; }
            set { this.tbApplyMan.Text = value; }
        }

        public string InputDate
        {
            get { return this.tbInputDate.Text; }
            set { this.tbInputDate.Text = value; }
        }

        /// <summary>
        /// Goes unchanged into webData's otherInfo key, with null sent as "".
        /// </summary>
        public string OtherInfo { get; set; }

        /// <summary>
        /// Called after each upload, so the caller can show or hide 批量上传.
        /// </summary>
        public Handler Handler { get; set; }

        /// <summary>
        /// The IE-engine page; null for a Chromium tab, whose cookies are uploaded instead.
        /// </summary>
        public HTMLDocument Document { get; set; }

        /// <summary>
        /// Upload both policies of a co-insurance page (the _0 商业 and _1 交强 blocks).
        /// </summary>
        public bool IsGongbao { get; set; }

        /// <summary>
        /// The page address for a Chromium tab, which has no Document (set by Select).
        /// </summary>
        internal string PageUrl { get; set; }

        #endregion

        /// <summary>
        /// All four stay false when CustomizeInfo is null, which hides those fields and leaves them
        /// out of both checkInput and webData.
        /// </summary>
        private bool mustYsNo, mustFpNo, mustBkNo, mustBzNo;

        /// <summary>
        /// Order matters: the must flags are read before layoutFields uses them to hide fields, and
        /// all filling happens before the layout runs.
        /// </summary>
        private void SubmitWin_Load(object sender, EventArgs e)
        {
            Customize cus = MyApplication.CustomizeInfo;
            if (cus != null)
            {
                this.mustYsNo = cus.MustYsNo;
                this.mustFpNo = cus.MustFpNo;
                this.mustBkNo = cus.MustBkNo;
                this.mustBzNo = cus.MustBzNo;
            }

            // In co-insurance the first row holds the _0 commercial policy and the second row the
            // _1 交强 policy; the single-mode insuranceType input is never read.
            if (this.IsGongbao)
            {
                this.Text = "共保上传";
                this.lbTouBaoNo.Text = "商业投保单号:";
                this.lbBaoDanNo.Text = "商业保单号:";
                fillFromPage(this.tbTouBaoNo, "touBaoNo_0");
                fillFromPage(this.tbBaoDanNo, "baoDanNo_0");
                fillFromPage(this.tbTouBaoNo1, "touBaoNo_1");
                fillFromPage(this.tbBaoDanNo1, "baoDanNo_1");
                // Both policies are for one car and one applicant.
                fillFromPage(this.tbCarNo, "carNo_0", "carNo_1");
                fillFromPage(this.tbApplyMan, "applyMan_0", "applyMan_1");
                fillFromPage(this.tbInputDate, "inputDate_0", "inputDate_1");
            }
            else
            {
                fillFromPage(this.tbTouBaoNo, "touBaoNo");
                fillFromPage(this.tbBaoDanNo, "baoDanNo");
                fillFromPage(this.tbCarNo, "carNo");
                fillFromPage(this.tbApplyMan, "applyMan");
                fillFromPage(this.tbInputDate, "inputDate");
                // The page value is only used when the caller left the type unset; the setter
                // keeps it only if it is exactly "0" or "1".
                if (this.InsuranceType == "")
                {
                    this.InsuranceType = readPage("insuranceType");
                }
            }

            // Only the logged-in user is offered; when UserInfo is null both combos stay empty,
            // but checkInput stops at its login check anyway.
            ManInfo user = MyApplication.UserInfo;
            if (user != null)
            {
                this.cbQdy.Items.Add(user.name);
                this.cbDdy.Items.Add(user.name);
                this.cbQdy.SelectedIndex = 0;
                this.cbDdy.SelectedIndex = 0;
            }

            layoutFields();
        }

        /// <summary>
        /// Places the fields shown in this mode two to a row, and sizes the window to them.
        /// </summary>
        private void layoutFields()
        {
            // Label and input pairs in display order; whether a pair is shown depends only on
            // whether its input (pair[1]) is in hidden.
            var all = new List<Control[]>
            {
                new Control[] { this.lbTouBaoNo, this.tbTouBaoNo },
                new Control[] { this.lbBaoDanNo, this.tbBaoDanNo },
                new Control[] { this.lbTouBaoNo1, this.tbTouBaoNo1 },
                new Control[] { this.lbBaoDanNo1, this.tbBaoDanNo1 },
                new Control[] { this.lbInsuranceType, this.cbInsuranceType },
                new Control[] { this.lbCarNo, this.tbCarNo },
                new Control[] { this.lbApplyMan, this.tbApplyMan },
                new Control[] { this.lbInputDate, this.tbInputDate },
                new Control[] { this.lbQdy, this.cbQdy },
                new Control[] { this.lbDdy, this.cbDdy },
                new Control[] { this.lbYsNo, this.tbYsNo },
                new Control[] { this.lbFpNo, this.tbFpNo },
                new Control[] { this.lbBkNo, this.tbBkNo },
                new Control[] { this.lbBzNo, this.tbBzNo },
            };
            // Co-insurance hides the type combo because each half has a fixed type; single mode
            // hides the second row of numbers.
            var hidden = new List<Control>();
            if (this.IsGongbao)
            {
                hidden.Add(this.cbInsuranceType);
            }
            else
            {
                hidden.Add(this.tbTouBaoNo1);
                hidden.Add(this.tbBaoDanNo1);
            }
            if (!this.mustYsNo) hidden.Add(this.tbYsNo);
            if (!this.mustFpNo) hidden.Add(this.tbFpNo);
            if (!this.mustBkNo) hidden.Add(this.tbBkNo);
            if (!this.mustBzNo) hidden.Add(this.tbBzNo);

            // Sizes are read from the controls, which the form's font scaling has already set.
            int labelWidth = this.lbTouBaoNo.Width;
            // A row is the box height plus a 9-pixel gap; a column is label plus box plus 20
            // pixels.
            int rowHeight = this.tbTouBaoNo.Height + 9;
            int columnWidth = labelWidth + this.tbTouBaoNo.Width + 20;
            int i = 0;
            foreach (Control[] pair in all)
            {
                bool show = !hidden.Contains(pair[1]);
                pair[0].Visible = pair[1].Visible = show;
                if (!show)
                {
                    continue;
                }
                // i counts only visible pairs, so hidden ones leave no gap. At designer sizes
                // (label 90, box 140 by 21) columnWidth is 250 and rowHeight is 30, so i=3 lands
                // at (260, 45), the designer's second-row right slot.
                int x = (i % 2) * columnWidth + 10;
                int y = (i / 2) * rowHeight + 15;
                pair[0].Location = new System.Drawing.Point(x, y);
                pair[1].Location = new System.Drawing.Point(x + labelWidth + 6, y);
                i++;
            }
            // At designer sizes width = 250*2 + 10 = 510. With 8 visible pairs, (8+1)/2 = 4 rows,
            // bottom = 4*30 + 25 = 145 and client height 145 + 27 + 15 = 187; an odd count rounds
            // up to a full row.
            int width = columnWidth * 2 + 10;
            int bottom = ((i + 1) / 2) * rowHeight + 25;
            // Cancel sits 20 pixels from the right edge (x = 510 - 20 - 80 = 410), and Submit sits
            // 12 pixels to its left.
            this.btnCancel.Location = new System.Drawing.Point(width - 20 - this.btnCancel.Width, bottom);
            this.btnSubmit.Location = new System.Drawing.Point(this.btnCancel.Left - 12 - this.btnSubmit.Width, bottom);
            // Vertically centres the status label on the button row.
            this.lbState.Location = new System.Drawing.Point(10, bottom + (this.btnSubmit.Height - this.lbState.Height) / 2);
            this.ClientSize = new System.Drawing.Size(width, bottom + this.btnSubmit.Height + 15);
        }

        /// <summary>
        /// Returns "" when there is no Document (Chromium tab), no element with that id, or an
        /// element that is not an input, so every fill is a no-op then.
        /// </summary>
        private string readPage(string id)
        {
            if (this.Document == null)
            {
                return "";
            }
            IHTMLInputElement input = this.Document.getElementById(id) as IHTMLInputElement;
            return (input == null || input.value == null) ? "" : input.value.Trim();
        }

        /// <summary>
        /// A box the caller left empty takes the first of these page inputs that has a value.
        /// </summary>
        private void fillFromPage(TextBox box, params string[] ids)
        {
            // The emptiness check runs before each read, so a caller-set value is never
            // overwritten. For carNo_0 then carNo_1, the second id is read only if the first gave
            // a blank value.
            foreach (string id in ids)
            {
                if (box.Text.Trim() != "")
                {
                    return;
                }
                box.Text = readPage(id);
            }
        }

        private bool checkInput()
        {
            // baoDanInfoExt, pageUrl and btnSubmit_Click dereference these three without null
            // checks, so this gate must run first.
            if (MyApplication.UserInfo == null || MyApplication.CurInsCompInfo == null || MyApplication.CustomizeInfo == null)
            {
                MessageBox.Show(this, "当前未登录或未选择保险公司", "提示");
                return false;
            }
            // Checks stop at the first failure, which shows its message and moves the focus to the
            // field at fault.
            if (this.IsGongbao)
            {
                if (!checkNo(this.tbTouBaoNo, this.tbBaoDanNo, "请输入商业险保单号或投保单号")
                    || !checkNo(this.tbTouBaoNo1, this.tbBaoDanNo1, "请输入交强险保单号或投保单号"))
                {
                    return false;
                }
            }
            else
            {
                if (!checkNo(this.tbTouBaoNo, this.tbBaoDanNo, "请输入保单号或投保单号"))
                {
                    return false;
                }
                if (this.InsuranceType == "")
                {
                    return fail(this.cbInsuranceType, "请选择险种");
                }
            }
            if (this.cbQdy.Text.Trim() == "")
            {
                return fail(this.cbQdy, "请选择出单员");
            }
            if (this.cbDdy.Text.Trim() == "")
            {
                return fail(this.cbDdy, "请选择代单员");
            }
            if (this.mustYsNo && this.tbYsNo.Text.Trim() == "")
            {
                return fail(this.tbYsNo, "请输入预收号");
            }
            if (this.mustFpNo && this.tbFpNo.Text.Trim() == "")
            {
                return fail(this.tbFpNo, "请输入发票号");
            }
            if (this.mustBkNo && this.tbBkNo.Text.Trim() == "")
            {
                return fail(this.tbBkNo, "请输入保卡号");
            }
            if (this.mustBzNo && this.tbBzNo.Text.Trim() == "")
            {
                return fail(this.tbBzNo, "请输入标志号");
            }
            return true;
        }

        /// <summary>
        /// A policy needs at least one of its two numbers; focus goes to the 保单号 box.
        /// </summary>
        private bool checkNo(TextBox touBaoNo, TextBox baoDanNo, string msg)
        {
            if (touBaoNo.Text.Trim() == "" && baoDanNo.Text.Trim() == "")
            {
                return fail(baoDanNo, msg);
            }
            return true;
        }

        private bool fail(Control control, string msg)
        {
            MessageBox.Show(this, msg, "提示");
            control.Focus();
            return false;
        }

        /// <summary>
        /// Falls back from the document's url to PageUrl and then to the company's CompUrl.
        /// </summary>
        private string pageUrl()
        {
            if (this.Document != null)
            {
                return this.Document.url;
            }
            return this.PageUrl ?? MyApplication.CurInsCompInfo.CompUrl;
        }

        /// <summary>
        /// The page HTML, or for a Chromium tab (no Document) the tab's cookies.
        /// </summary>
        private string pageHtml()
        {
            if (this.Document != null)
            {
                return this.Document.documentElement.outerHTML;
            }
            // The cookie delegate is optional; with none set, an empty string is uploaded as the
            // page content.
            return MyApplication.GetCookieHandler == null ? "" : MyApplication.GetCookieHandler();
        }

        /// <summary>
        /// One call builds one policy's JSON; in co-insurance both halves share the car number,
        /// applicant and input date and differ only in the numbers and type.
        /// </summary>
        private string webData(string touBaoNo, string baoDanNo, string insuranceType)
        {
            var data = new Dictionary<string, string>
            {
                { "touBaoNo", touBaoNo.Trim() },
                { "baoDanNo", baoDanNo.Trim() },
                { "insuranceType", insuranceType },
                { "carNo", this.tbCarNo.Text.Trim() },
                { "applyMan", this.tbApplyMan.Text.Trim() },
                { "inputDate", this.tbInputDate.Text.Trim() },
                { "otherInfo", this.OtherInfo ?? "" },
                { "url", pageUrl() ?? "" }
            };
            // The numbers the client settings require travel with the policy.
            if (this.mustYsNo) data["ysNo"] = this.tbYsNo.Text.Trim();
            if (this.mustFpNo) data["fpNo"] = this.tbFpNo.Text.Trim();
            if (this.mustBkNo) data["bkNo"] = this.tbBkNo.Text.Trim();
            if (this.mustBzNo) data["bzNo"] = this.tbBzNo.Text.Trim();
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Co-insurance passes null here, since each webData already carries its own type.
        /// </summary>
        private string baoDanInfoExt(string insuranceType)
        {
            BaoDanInfoExt extinfo = new BaoDanInfoExt();
            extinfo.insuranceType = insuranceType;
            extinfo.compCode = MyApplication.CustomizeInfo.CompCode;
            ManInfo user = MyApplication.UserInfo;
            extinfo.userId = user.manId;
            extinfo.userName = user.name;
            extinfo.deptId = user.deptId;
            string qdyName = this.cbQdy.Text.Trim();
            string ddyName = this.cbDdy.Text.Trim();
            // A name typed by hand has no id here; the platform matches it by name.
            extinfo.qdyId = qdyName == user.name ? user.manId.ToString() : "";
            extinfo.qdyName = qdyName;
            extinfo.ddyId = ddyName == user.name ? user.manId.ToString() : "";
            extinfo.ddyName = ddyName;
            InsCompInfo comp = MyApplication.CurInsCompInfo;
            extinfo.companyName = comp.CompName;
            extinfo.companyId = comp.CompId;
            extinfo.clientCode = comp.ClientCode;
            extinfo.channelId = comp.ChannelId;
            extinfo.channelName = comp.ChannelName;
            return JsonConvert.SerializeObject(extinfo);
        }

        /// <summary>
        /// async void event handler: validation and argument building run synchronously on the UI
        /// thread, and only the SOAP call is awaited.
        /// </summary>
        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            if (!checkInput())
            {
                return;
            }
            // The item holds the whole call so CacheData can replay it: Id is a 32-character hex
            // GUID and Time is local time.
            CacheData.Item item = new CacheData.Item
            {
                Id = Guid.NewGuid().ToString("N"),
                Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            // Every control and page read happens here on the UI thread; the pooled task touches
            // only item.Method and item.Args.
            string html = pageHtml();
            string company = MyApplication.CurInsCompInfo.CompName;
            if (this.IsGongbao)
            {
                item.Method = "saveMore";
                // The order must match Upload's saveMore call: commercial data, 交强 data, the same
                // page content twice, then the shared extension info.
                item.Args = new string[]
                {
                    webData(this.tbTouBaoNo.Text, this.tbBaoDanNo.Text, "0"),
                    webData(this.tbTouBaoNo1.Text, this.tbBaoDanNo1.Text, "1"),
                    html,
                    html,
                    baoDanInfoExt(null)
                };
                // Title shows each policy's 保单号 if set, otherwise its 投保单号.
                item.Title = company + " 共保 " + policyNo(this.tbTouBaoNo, this.tbBaoDanNo) + " / " + policyNo(this.tbTouBaoNo1, this.tbBaoDanNo1) + " " + this.tbCarNo.Text.Trim();
            }
            else
            {
                item.Method = "save";
                item.Args = new string[]
                {
                    webData(this.tbTouBaoNo.Text, this.tbBaoDanNo.Text, this.InsuranceType),
                    html,
                    baoDanInfoExt(this.InsuranceType)
                };
                item.Title = company + " " + this.cbInsuranceType.Text + " " + policyNo(this.tbTouBaoNo, this.tbBaoDanNo) + " " + this.tbCarNo.Text.Trim();
            }

            // Disabling the button stops a second submit while the await is pending.
            this.btnSubmit.Enabled = false;
            this.lbState.Text = "正在上传...";
            commonResponse response = null;
            Exception error = null;
            try
            {
                // Exceptions are caught rather than thrown so the button and status label are
                // always restored before any message box appears.
                response = await Task.Run(() => Upload(item.Method, item.Args));
            }
            catch (Exception ex)
            {
                error = ex;
            }
            this.btnSubmit.Enabled = true;
            this.lbState.Text = "";

            // Only network-level failures are cached; the form closes and Handler runs so the
            // caller can show 批量上传 for the new entry.
            if (error != null && IsUnreachable(error))
            {
                new CacheData(MyApplication.UserInfo.manNo).Add(item);
                this.Handler?.Invoke();
                MessageBox.Show(this, "无法连接平台(" + error.Message + "), 数据已保存在本机, 可稍后点击 [批量上传] 重新上传", "提示");
                this.Close();
                return;
            }
            this.Handler?.Invoke();
            // A thrown non-network error or a reposecode other than 1 keeps the form open for
            // another try; only reposecode 1 closes it.
            if (error != null)
            {
                MessageBox.Show(this, "上传失败: " + error.Message, "提示");
            }
            else if (response.reposecode == 1)
            {
                MessageBox.Show(this, string.IsNullOrEmpty(response.message) ? "上传成功" : response.message, "提示");
                this.Close();
            }
            else
            {
                MessageBox.Show(this, "上传失败: " + response.message, "提示");
            }
        }

        /// <summary>
        /// For example, 投保单号 "T1" and an empty 保单号 give "T1"; when both are set, the 保单号 wins.
        /// </summary>
        private static string policyNo(TextBox touBaoNo, TextBox baoDanNo)
        {
            return baoDanNo.Text.Trim() != "" ? baoDanNo.Text.Trim() : touBaoNo.Text.Trim();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 平台接口

        /// <summary>
        /// The platform's SOAP client; no proxy, since an insurer's proxy may be the default one.
        /// </summary>
        internal static CompClientServiceImplService CreateService()
        {
            CompClientServiceImplService service = new CompClientServiceImplService();
            service.Proxy = new WebProxy();
            // ServerUrl comes from CustomizeInfo, so callers must make sure it is non-null; this
            // form does so in checkInput.
            service.Url = MyApplication.CustomizeInfo.ServerUrl;
            return service;
        }

        /// <summary>
        /// Calls save or saveMore with the SOAP arguments in order (as CacheData keeps them).
        /// </summary>
        internal static commonResponse Upload(string method, string[] args)
        {
            // A new client per call, disposed when the call returns or throws.
            using (CompClientServiceImplService service = CreateService())
            {
                if (method == "saveMore")
                {
                    // Args are positional; a cached item must carry five for saveMore and three
                    // for save, or indexing throws.
                    return service.saveMore(args[0], args[1], args[2], args[3], args[4]);
                }
                return service.save(args[0], args[1], args[2]);
            }
        }

        /// <summary>
        /// The platform could not be reached: a network failure, not a fault or an HTTP error it sent.
        /// </summary>
        internal static bool IsUnreachable(Exception ex)
        {
            WebException webException = ex as WebException;
            // A timeout, DNS failure or refused connection counts as unreachable; an HTTP error
            // response (ProtocolError) or any non-WebException, such as a SOAP fault, does not.
            return webException != null && webException.Status != WebExceptionStatus.ProtocolError;
        }

        #endregion
    }
}

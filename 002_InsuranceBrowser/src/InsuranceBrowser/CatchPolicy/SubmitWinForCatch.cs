using System;
using System.Windows.Forms;
using InsuranceHelper;
using InsuranceHelper.Database;

namespace InsuranceBrowser.CatchPolicy
{
    /// <summary>
    /// 上传选项 of the catch centre: the company and channel being uploaded for, and the 出单员 and
    /// 代单员. OK gives BaoDanInfoExt; the caller fills insuranceType per policy.
    /// </summary>
    public partial class SubmitWinForCatch : Form
    {
        private string clientCode;

        public SubmitWinForCatch(string clientCode)
        {
            InitializeComponent();
            this.clientCode = clientCode;
        }

        /// <summary>
        /// "0" 商业 / "1" 交强, set for a single policy.
        /// </summary>
        public string InsuranceType { get; set; }

        public InsCompInfo compInfo { get; set; }

        public bool IsGongbao { get; set; }

        public bool IsAll { get; set; }

        public BaoDanInfoExt BaoDanInfoExt { get; private set; }

        private void SubmitWinForCatch_Load(object sender, EventArgs e)
        {
            if (this.IsGongbao)
            {
                this.Text = "共保上传";
            }
            else if (this.IsAll)
            {
                this.Text = "批量上传";
            }
            if (this.compInfo != null)
            {
                this.lbCompany.Text = this.compInfo.CompName;
                this.lbChannel.Text = this.compInfo.ChannelName;
            }
            this.lbTypeName.Visible = this.lbType.Visible = !string.IsNullOrEmpty(this.InsuranceType);
            this.lbType.Text = this.InsuranceType == "0" ? "商业险" : (this.InsuranceType == "1" ? "交强险" : this.InsuranceType);

            ManInfo user = MyApplication.UserInfo;
            if (user != null)
            {
                this.cbQdy.Items.Add(user.name);
                this.cbDdy.Items.Add(user.name);
                this.cbQdy.SelectedIndex = 0;
                this.cbDdy.SelectedIndex = 0;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string qdyName = this.cbQdy.Text.Trim();
            string ddyName = this.cbDdy.Text.Trim();
            if (qdyName == "")
            {
                MessageBox.Show(this, "请选择出单员", "提示");
                return;
            }
            if (ddyName == "")
            {
                MessageBox.Show(this, "请选择代单员", "提示");
                return;
            }

            // Filled as CatchPolicyForm's pure-data upload fills it, with the chosen people.
            BaoDanInfoExt extinfo = new BaoDanInfoExt();
            extinfo.insuranceType = this.InsuranceType;
            extinfo.compCode = MyApplication.CustomizeInfo.CompCode;
            ManInfo user = MyApplication.UserInfo;
            extinfo.userId = user.manId;
            extinfo.userName = user.name;
            extinfo.deptId = user.deptId;
            // A name typed by hand has no id here; the platform matches it by name.
            extinfo.qdyId = qdyName == user.name ? user.manId.ToString() : "";
            extinfo.qdyName = qdyName;
            extinfo.ddyId = ddyName == user.name ? user.manId.ToString() : "";
            extinfo.ddyName = ddyName;

            extinfo.companyName = this.compInfo.CompName;
            extinfo.companyId = this.compInfo.CompId;
            extinfo.clientCode = this.clientCode;
            extinfo.channelId = this.compInfo.ChannelId;
            extinfo.channelName = this.compInfo.ChannelName;
            // The lpa login reports itself as pa, as the pure-data upload does.
            if (extinfo.clientCode == "lpa")
            {
                extinfo.clientCode = "pa";
            }

            this.BaoDanInfoExt = extinfo;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}

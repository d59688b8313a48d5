using System;
using System.Windows.Forms;
using mshtml;

namespace InsuranceHelper
{
    /// <summary>
    /// 上传数据 for the sites whose pages do not say which policy is shown (gsc, gy, lb, dh): the
    /// user enters the policy number and type, then uploads through SubmitWin.
    /// </summary>
    public partial class Select : Form
    {
        public Select()
        {
            InitializeComponent();
        }

        /// <summary>
        /// "host:port" of the insurer page.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// The IE-engine page; null for a Chromium tab.
        /// </summary>
        public HTMLDocument Doc { get; set; }

        public Handler Handler { get; set; }

        private void Select_Load(object sender, EventArgs e)
        {
            this.lbHostValue.Text = this.Host;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string no = this.tbBaoDanNo.Text.Trim();
            if (no == "")
            {
                MessageBox.Show(this, "请输入保单号", "提示");
                this.tbBaoDanNo.Focus();
                return;
            }
            if (this.cbInsuranceType.SelectedIndex < 0)
            {
                MessageBox.Show(this, "请选择险种", "提示");
                this.cbInsuranceType.Focus();
                return;
            }
            SubmitWin sub = new SubmitWin();
            sub.BaoDanNo = no;
            sub.InsuranceType = this.cbInsuranceType.SelectedIndex.ToString();
            sub.Document = this.Doc;
            sub.Handler = this.Handler;
            if (this.Doc == null && !string.IsNullOrEmpty(this.Host))
            {
                sub.PageUrl = "http://" + this.Host + "/";
            }
            if (this.Owner != null)
            {
                sub.Show(this.Owner);
            }
            else
            {
                sub.Show();
            }
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

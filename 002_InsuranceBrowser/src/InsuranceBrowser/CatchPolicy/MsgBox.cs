using System;
using System.Windows.Forms;

namespace InsuranceBrowser.CatchPolicy
{
    /// <summary>
    /// 操作日志: a long message (the platform's answer and the uploaded data) in a scrollable box.
    /// </summary>
    public partial class MsgBox : Form
    {
        public MsgBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text shown; null shows an empty box.
        /// </summary>
        public string Msg
        {
            get { return this.tbMsg.Text; }
            set { this.tbMsg.Text = value ?? ""; }
        }

        /// <summary>
        /// Shown in the caption (the company name).
        /// </summary>
        public string Remark
        {
            get { return this.remark; }
            set
            {
                this.remark = value;
                this.Text = string.IsNullOrEmpty(value) ? "操作日志" : "操作日志 - " + value;
            }
        }

        private string remark;

        private void MsgBox_Shown(object sender, EventArgs e)
        {
            this.tbMsg.Select(0, 0);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

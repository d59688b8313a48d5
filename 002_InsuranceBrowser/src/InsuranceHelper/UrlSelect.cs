using System;
using System.Windows.Forms;

namespace InsuranceHelper
{
    /// <summary>
    /// 选择渠道/网址/账号: the caller fills comboBox with ComboxItem and reads Index and IsSave.
    /// </summary>
    public partial class UrlSelect : Form
    {
        /// <summary>
        /// What is being chosen: 0 网址 (default), 1 渠道, 2 账号. It names the item in the label and
        /// in the message shown when nothing is chosen.
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// The chosen item's position in comboBox, valid when DialogResult is OK.
        /// </summary>
        public int Index { get; private set; } = -1;

        /// <summary>
        /// 设为默认 was ticked.
        /// </summary>
        public bool IsSave { get; private set; }

        public UrlSelect()
        {
            InitializeComponent();
        }

        private string ItemName
        {
            get
            {
                switch (this.MsgType)
                {
                    case 1: return "渠道";
                    case 2: return "账号";
                    default: return "网址";
                }
            }
        }

        private void UrlSelect_Load(object sender, EventArgs e)
        {
            this.lbItem.Text = this.ItemName + ":";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (this.comboBox.SelectedIndex < 0)
            {
                MessageBox.Show(this, "请选择" + this.ItemName, "提示");
                return;
            }
            this.Index = this.comboBox.SelectedIndex;
            this.IsSave = this.cbDefault.Checked;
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

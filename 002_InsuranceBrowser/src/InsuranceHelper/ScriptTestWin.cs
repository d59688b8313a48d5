using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace InsuranceHelper
{
    /// <summary>
    /// Shows the quote the page script sent through SavePrice.
    /// </summary>
    public partial class ScriptTestWin : Form
    {
        private string json;

        public ScriptTestWin(string json)
        {
            InitializeComponent();
            this.json = json;
        }

        private void ScriptTestWin_Load(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.json))
            {
                this.tbPrice.Text = "页面未返回报价信息";
                return;
            }
            try
            {
                this.tbPrice.Text = JToken.Parse(this.json).ToString(Formatting.Indented).Replace("\r\n", "\n").Replace("\n", "\r\n");
            }
            catch (JsonException)
            {
                // Not JSON: the text is shown as the page sent it.
                this.tbPrice.Text = this.json;
            }
            this.tbPrice.Select(0, 0);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

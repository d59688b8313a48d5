/*
 * Fills a read-only text box with fixed help text when the window loads. The heading carries the
 * version from CustomizeInfo, or no version when that is null.
 */
using System;
using System.Windows.Forms;

namespace InsuranceHelper
{
    /// <summary>
    /// 使用帮助: what each toolbar button does.
    /// </summary>
    public partial class HelpWin : Form
    {
        public HelpWin()
        {
            InitializeComponent();
        }

        private void HelpWin_Load(object sender, EventArgs e)
        {
            string version = MyApplication.CustomizeInfo == null ? "" : MyApplication.CustomizeInfo.Version;
            this.tbHelp.Text = "出单工作台 " + version + "\r\n\r\n"
                + "首页: 打开当前保险公司的出单网址。\r\n\r\n"
                + "保险公司 - 渠道: 点击回到保险应用服务平台, 重新选择保险公司。\r\n\r\n"
                + "上传数据: 在保单或投保单页面点击, 核对保单号/投保单号、险种、出单员和代单员后上传到平台。"
                + "部分保险公司需先输入保单号并选择险种。\r\n\r\n"
                + "共保上传: 页面同时有商业险和交强险保单时, 两张保单一起上传。\r\n\r\n"
                + "批量上传: 平台连接失败时, 上传的数据会保存在本机; 有待上传数据时显示此按钮, 点击后重新上传。\r\n\r\n"
                + "任务中心: 查看报价任务, 报价完成后提交报价。\r\n\r\n"
                + "账户管理: 修改当前保险公司账号的用户名和密码, 保存到平台。\r\n\r\n"
                + "菜单: 清除默认(默认渠道、网址、账号和打开方式)、删除缓存、Internet 选项。\r\n\r\n"
                + "上传失败时请检查网络, 或联系管理员。";
            // Leaves the caret at the start with nothing selected.
            this.tbHelp.Select(0, 0);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

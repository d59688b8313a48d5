/*
 * Shows the current company's accounts in a combo box and, in "update" mode, sends a changed user
 * name and password to the platform. Load fills the accounts list and the combo box in the same
 * order, so a combo index is also an index into that list, and both the selection handler and save
 * depend on that. Save runs updateAccount away from the UI thread. Only when the platform answers
 * with reposecode 1 does it call updateLocal, which writes the new values into every copy the
 * program holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;

namespace InsuranceHelper
{
    /// <summary>
    /// 账户管理: the chosen company's accounts; a changed user name or password is saved to the
    /// platform (updateAccount).
    /// </summary>
    public partial class AccountMng : Form
    {
        /// <summary>
        /// Only compared against "update" on load; any other value, null included, hides the save
        /// button.
        /// </summary>
        private string mode;

        /// <summary>
        /// Kept parallel to cbAccount.Items: entry i is shown as item i.
        /// </summary>
        private List<AccountInfo> accounts = new List<AccountInfo>();

        /// <param name="mode">"update": the accounts can be changed and saved.</param>
        public AccountMng(string mode)
        {
            InitializeComponent();
            this.mode = mode;
        }

        private void AccountMng_Load(object sender, EventArgs e)
        {
            // Set before the early returns, so the button's visibility is settled even when no
            // company is current.
            this.btnSave.Visible = this.mode == "update";
            InsCompInfo comp = MyApplication.CurInsCompInfo;
            if (comp == null)
            {
                return;
            }
            this.lbCompany.Text = comp.CompName + " - " + comp.ChannelName;
            // UserPwdList takes precedence; the single AccountInfo is used only when the list is
            // null or empty.
            if (comp.UserPwdList != null && comp.UserPwdList.Count > 0)
            {
                this.accounts.AddRange(comp.UserPwdList);
            }
            else if (comp.AccountInfo != null)
            {
                this.accounts.Add(comp.AccountInfo);
            }
            if (this.accounts.Count == 0)
            {
                this.lbState.Text = "当前保险公司未配置账号";
                this.btnSave.Enabled = false;
                return;
            }
            int index = 0;
            foreach (AccountInfo account in this.accounts)
            {
                // Falls back to UserName when AccountName is null or empty, e.g. AccountName ""
                // and UserName "a01" shows "a01".
                this.cbAccount.Items.Add(string.IsNullOrEmpty(account.AccountName) ? account.UserName : account.AccountName);
                // Preselects the account whose ID matches the current AccountInfo; with no match
                // index stays 0, and with repeated IDs the last match wins.
                if (comp.AccountInfo != null && account.AccountID == comp.AccountInfo.AccountID)
                {
                    index = this.cbAccount.Items.Count - 1;
                }
            }
            // Setting SelectedIndex raises SelectedIndexChanged, which fills the user name and
            // password boxes.
            this.cbAccount.SelectedIndex = index;
        }

        private void cbAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            AccountInfo account = this.accounts[this.cbAccount.SelectedIndex];
            this.tbUserName.Text = account.UserName;
            this.tbPassword.Text = account.Password;
            this.lbState.Text = "";
        }

        private async void btnSave_Click(object sender, EventArgs e)
        {
            if (this.cbAccount.SelectedIndex < 0)
            {
                MessageBox.Show(this, "请选择账号", "提示");
                return;
            }
            AccountInfo account = this.accounts[this.cbAccount.SelectedIndex];
            // The user name is trimmed but the password is kept as typed, so surrounding spaces in
            // a password are compared and sent.
            string userName = this.tbUserName.Text.Trim();
            string password = this.tbPassword.Text;
            if (userName == "")
            {
                MessageBox.Show(this, "请输入用户名", "提示");
                return;
            }
            if (password == "")
            {
                MessageBox.Show(this, "请输入密码", "提示");
                return;
            }
            if (userName == account.UserName && password == account.Password)
            {
                MessageBox.Show(this, "用户名和密码未修改", "提示");
                return;
            }

            // Disabled only after validation passes, so the early returns leave the button usable.
            this.btnSave.Enabled = false;
            this.lbState.Text = "正在保存...";
            try
            {
                // The continuation after await resumes on the UI thread, so labels and message
                // boxes are set directly below.
                commonResponse response = await Task.Run(() =>
                {
                    using (CompClientServiceImplService service = SubmitWin.CreateService())
                    {
                        return service.updateAccount(account.AccountID, userName, password);
                    }
                });
                this.lbState.Text = "";
                // Any code other than 1 shows the platform's message and leaves the local copies
                // unchanged.
                if (response.reposecode == 1)
                {
                    updateLocal(account.AccountID, userName, password);
                    MessageBox.Show(this, string.IsNullOrEmpty(response.message) ? "保存成功" : response.message, "提示");
                }
                else
                {
                    MessageBox.Show(this, "保存失败: " + response.message, "提示");
                }
            }
            catch (Exception ex)
            {
                this.lbState.Text = "";
                MessageBox.Show(this, (SubmitWin.IsUnreachable(ex) ? "无法连接平台, 请稍后再试: " : "保存失败: ") + ex.Message, "提示");
            }
            // Reached after success, refusal and caught exceptions alike, because the catch does
            // not rethrow.
            this.btnSave.Enabled = true;
        }

        /// <summary>
        /// The copies this program holds take the saved values, so the next sign-in fill uses them.
        /// </summary>
        private void updateLocal(string accId, string userName, string password)
        {
            InsCompInfo comp = MyApplication.CurInsCompInfo;
            // Matches by AccountID, not by combo index, so every entry with that ID takes the new
            // values.
            foreach (AccountInfo account in this.accounts)
            {
                if (account.AccountID == accId)
                {
                    account.UserName = userName;
                    account.Password = password;
                }
            }
            // Handles an AccountInfo that is not one of the list objects; when it is one of them,
            // this writes the same values again.
            if (comp.AccountInfo != null && comp.AccountInfo.AccountID == accId)
            {
                comp.AccountInfo.UserName = userName;
                comp.AccountInfo.Password = password;
            }
            if (MyApplication.CompAndChannelResponse == null)
            {
                return;
            }
            foreach (compAndChannelResponse company in MyApplication.CompAndChannelResponse)
            {
                // The ?? fallbacks skip null channel or detail arrays instead of iterating them.
                foreach (channelResponse channel in company.channelList ?? new channelResponse[0])
                {
                    foreach (insurDetailInfo detail in channel.detail ?? new insurDetailInfo[0])
                    {
                        if (detail.accId == accId)
                        {
                            detail.username = userName;
                            detail.password = password;
                        }
                    }
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

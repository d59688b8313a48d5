/*
 * Fills a company site's login form with an account's user name and password. Run gets the page's
 * document, finds the first password input and a user input, writes the values, then clears
 * CanInput, so each opening of a site fills once. When no account is chosen yet, Run calls init.
 * init picks one from UserPwdList, asking the user when several exist and no usable default is
 * stored, and can save the choice as the default for the company's UrlId.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using InsuranceHelper.Database;
using mshtml;

namespace InsuranceHelper
{
    /// <summary>
    /// 登录页自动填写工号和密码.
    /// </summary>
    public static class LoginPage
    {
        /// <summary>
        /// Set when a company's site is opened; cleared once the login page is filled.
        /// </summary>
        public static bool CanInput;

        /// <summary>
        /// Picks the account to sign in with: the only one, the user's default, or the one the user chooses.
        /// </summary>
        public static void init()
        {
            InsCompInfo comp = MyApplication.CurInsCompInfo;
            // With no list, returns without touching AccountInfo; Run then finds no account and
            // fills nothing.
            if (comp == null || comp.UserPwdList == null || comp.UserPwdList.Count == 0)
            {
                return;
            }
            List<AccountInfo> accounts = comp.UserPwdList;
            // A single account is taken without a dialog or a default lookup.
            if (accounts.Count == 1)
            {
                comp.AccountInfo = accounts[0];
                return;
            }
            // With no signed-in user no default is read or saved, so the dialog shows and IsSave
            // has no effect.
            DefaultConfig config = MyApplication.UserInfo == null ? null : new DefaultConfig(MyApplication.UserInfo.manNo);
            string defaultId = config == null ? null : config.GetDefaultAccountId(comp.UrlId);
            if (!string.IsNullOrEmpty(defaultId))
            {
                // A stored default whose ID is no longer in the list falls through to the dialog.
                AccountInfo account = accounts.Find(x => x.AccountID == defaultId);
                if (account != null)
                {
                    comp.AccountInfo = account;
                    return;
                }
            }
            using (UrlSelect urlSelect = new UrlSelect())
            {
                urlSelect.MsgType = 2;
                urlSelect.Text = "请选择账号";
                for (int i = 0; i < accounts.Count; i++)
                {
                    string text = string.IsNullOrEmpty(accounts[i].AccountName) ? accounts[i].UserName : accounts[i].AccountName;
                    urlSelect.comboBox.Items.Add(new ComboxItem(text, i.ToString()));
                }
                // On cancel no account is set, so Run fills nothing and leaves CanInput set, and
                // the next page load asks again.
                if (urlSelect.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                comp.AccountInfo = accounts[urlSelect.Index];
                if (urlSelect.IsSave && config != null)
                {
                    config.SetDefaultAccount(comp.UrlId, comp.AccountInfo.AccountID);
                    config.Save();
                }
            }
        }

        /// <summary>
        /// Fills the user and password inputs of a login page once (IE engine).
        /// </summary>
        public static void Run(HTMLDocument doc)
        {
            if (!CanInput || doc == null || MyApplication.CurInsCompInfo == null)
            {
                return;
            }
            IHTMLElement password = null;
            IHTMLElement textBefore = null;
            // Scans in document order and stops at the first password input; textBefore ends as
            // the last text-like input before it, e.g. inputs [text, text "user", password] leave
            // "user".
            foreach (IHTMLElement element in doc.getElementsByTagName("input"))
            {
                string type = ((IHTMLInputElement)element).type;
                if (type == "password")
                {
                    password = element;
                    break;
                }
                // An empty type counts as text, the HTML default type for input.
                if (string.IsNullOrEmpty(type) || type == "text")
                {
                    textBefore = element;
                }
            }
            // No password input means nothing is filled and CanInput stays set for later pages.
            if (password == null)
            {
                return;
            }
            // The account is chosen here, so the dialog appears only once a page with a password
            // field loads.
            if (MyApplication.CurInsCompInfo.AccountInfo == null)
            {
                init();
            }
            AccountInfo account = MyApplication.CurInsCompInfo.AccountInfo;
            if (account == null)
            {
                return;
            }
            IHTMLElement user = findUserInput(doc) ?? textBefore;
            if (user != null)
            {
                ((IHTMLInputElement)user).value = account.UserName ?? "";
            }
            ((IHTMLInputElement)password).value = account.Password ?? "";
            // Cleared only after filling, so pages that failed the checks above can still be
            // filled later.
            CanInput = false;
        }

        // A page that names its user input plainly is trusted before the input in front of the password.
        private static IHTMLElement findUserInput(HTMLDocument doc)
        {
            foreach (string name in new[] { "username", "userName" })
            {
                IHTMLElement element = doc.getElementById(name);
                // Compared in uppercase, as HTML documents report tagName; for each spelling the
                // id is tried before the name.
                if (element != null && element.tagName == "INPUT")
                {
                    return element;
                }
                foreach (IHTMLElement named in doc.getElementsByName(name))
                {
                    if (named.tagName == "INPUT")
                    {
                        return named;
                    }
                }
            }
            return null;
        }
    }
}

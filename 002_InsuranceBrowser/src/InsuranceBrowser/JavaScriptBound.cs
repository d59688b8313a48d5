/*
 * Exposes methods that page script can call, and forwards them to the hosting InsuranceAppForm and
 * its MainForm parent. Every call that touches forms, menus or form state is wrapped in
 * form.Invoke, so that work runs on the form's thread. getUserInfo does not touch the UI, so it
 * runs directly and builds a comma-separated identity string.
 */
using System;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using InsuranceHelper;
using System.Windows.Forms;
using System.Net.Http.Headers;
using System.Security.Cryptography;

namespace InsuranceBrowser
{
    /// <summary>
    /// 与 js 交互的对象
    /// </summary>
    class JavaScriptBound
    {
        /// <summary>
        /// The form whose CompId, launch methods and context menu the script calls drive.
        /// </summary>
        private InsuranceAppForm form;

        public JavaScriptBound(InsuranceAppForm form)
        {
            this.form = form;
        }
        /// <summary>
        /// Returns "CompCode,manNo,t,hash", where hash is md5 of the password followed by the same
        /// t. The timestamp is read once, so the third field and the hashed text always match.
        /// </summary>
        public string getUserInfo()
        {
            var t = getTimeStamp();
            return InsuranceHelper.MyApplication.CustomizeInfo.CompCode + "," + InsuranceHelper.MyApplication.UserInfo.manNo
                + "," + t + "," + md5(InsuranceHelper.MyApplication.UserInfo.password + t);
        }
        public void startCatchPolicy()
        {
            // Relies on the form's MDI parent being a MainForm. If it is not, as yields null and
            // the call throws.
            form.Invoke(new Action(() =>
            {
                (form.MdiParent as MainForm).StartCatchPolicy();
            }));

        }
        /// <summary>
        /// CompId is set before the lookup so the chosen launch method sees it. A null option and
        /// any unrecognised option both fall back to a new tab.
        /// </summary>
        public void startWeb(int compId)
        {
            form.Invoke(new Action(() =>
            {
                form.CompId = compId;
                var option = form.defaultConfig.GetDefaultOptionName(compId.ToString());
                if (option == null || option == "newTab")
                {
                    form.StartWebOnNewTab();
                }
                else if (option == "newWindow")
                {
                    form.StartWebOnNewWindow();
                }
                else if(option == "IEToolBar")
                {
                    form.StartWebOnIEToolBar();
                }
                else if (option == "IE")
                {
                    form.StartWebOnIE();
                }
                else if(option == "defaultBrowser")
                {
                    form.StartWebOnDefaultBrowser();
                }
                else
                    form.StartWebOnNewTab();
            }));
        }
        /// <summary>
        /// The compId arrives as text, and non-numeric input makes int.Parse throw inside Invoke.
        /// The menu appears 50 pixels left of and 40 pixels above the cursor.
        /// </summary>
        public void rightMenu(string compId)
        {
            form.Invoke(new Action(() =>
            {
                form.CompId = int.Parse(compId);
                form.ContextMenu.Show(Control.MousePosition.X - 50, Control.MousePosition.Y - 40);
            }));
        }
        /// <summary>
        /// Gives the milliseconds since the Unix epoch in UTC as a decimal string. For example, 1.5
        /// seconds after the epoch gives "1500".
        /// </summary>
        private string getTimeStamp()
        {
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
        }
        /// <summary>
        /// Hashes the string's bytes in the system default encoding. BitConverter yields "AB-CD-…",
        /// and removing the dashes leaves 32 uppercase hex digits.
        /// </summary>
        private string md5(string str)
        {
            var bytes = Encoding.Default.GetBytes(str);
            using (MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
            }
        }

    }
}

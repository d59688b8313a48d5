/*
 * Plain data for one login account; AccountID is the key used to match accounts across lists and
 * in updateAccount.
 */
namespace InsuranceHelper.Database
{
    /// <summary>
    /// 保险公司网址的登录账号.
    /// </summary>
    public class AccountInfo
    {
        public string AccountID { get; set; }

        public string AccountName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string MacAddress { get; set; }
    }
}

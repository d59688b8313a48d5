using System.Collections.Generic;

namespace InsuranceHelper.Database
{
    /// <summary>
    /// 当前保险公司: the chosen company, channel, URL and account.
    /// </summary>
    public class InsCompInfo
    {
        public int CompId { get; set; }

        public string CompName { get; set; }

        public int ChannelId { get; set; }

        public string ChannelName { get; set; }

        public string UrlId { get; set; }

        public string CompUrl { get; set; }

        public string ClientCode { get; set; }

        /// <summary>
        /// The company's icon code, kept when ClientCode comes from the URL.
        /// </summary>
        public string OriginalClientCode { get; set; }

        /// <summary>
        /// "ip:port", or empty for no proxy.
        /// </summary>
        public string Proxy { get; set; }

        public string HasYsNo { get; set; }

        public string HasFpNo { get; set; }

        public string HasBkNo { get; set; }

        public string HasBzNo { get; set; }

        public string ItemMatchType { get; set; }

        /// <summary>
        /// The accounts of the chosen URL.
        /// </summary>
        public List<AccountInfo> UserPwdList { get; set; }

        /// <summary>
        /// The account used to sign in.
        /// </summary>
        public AccountInfo AccountInfo { get; set; }
    }
}

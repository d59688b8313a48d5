namespace InsuranceHelper.WebReference
{
    // The login client hands these over WCF (GetCompAndChannelResponse), so they stay plain classes.

    /// <summary>
    /// 保险公司及其渠道.
    /// </summary>
    public class compAndChannelResponse
    {
        public int compId { get; set; }

        public string compName { get; set; }

        public string iconCode { get; set; }

        public string hasYsNo { get; set; }

        public string hasFpNo { get; set; }

        public string hasBkNo { get; set; }

        public string hasBzNo { get; set; }

        public string itemMatchType { get; set; }

        public channelResponse[] channelList { get; set; }
    }

    /// <summary>
    /// 渠道.
    /// </summary>
    public class channelResponse
    {
        public int channelId { get; set; }

        public string channelName { get; set; }

        /// <summary>
        /// One row per URL and account.
        /// </summary>
        public insurDetailInfo[] detail { get; set; }
    }

    /// <summary>
    /// 网址与账号 (a URL without accounts has an empty accId).
    /// </summary>
    public class insurDetailInfo
    {
        public string id { get; set; }

        public string urlName { get; set; }

        public string compUrls { get; set; }

        public string clientCode { get; set; }

        public string proxyIp { get; set; }

        public string port { get; set; }

        public string accId { get; set; }

        public string accountName { get; set; }

        public string username { get; set; }

        public string password { get; set; }

        public string macAddr { get; set; }
    }
}

namespace InsuranceHelper.Database
{
    /// <summary>
    /// 客户端设置 (from the login client).
    /// </summary>
    public class Customize
    {
        public string CompCode { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// 单证控制: when set, the Must* flags follow the company's Has* flags.
        /// </summary>
        public bool DzControl { get; set; }

        public bool MustYsNo { get; set; }

        public bool MustFpNo { get; set; }

        public bool MustBkNo { get; set; }

        public bool MustBzNo { get; set; }

        public bool IsTest { get; set; }

        /// <summary>
        /// The platform's SOAP endpoint; its host and port also serve the portal page.
        /// </summary>
        public string ServerUrl { get; set; }
    }
}

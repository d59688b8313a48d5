namespace InsuranceHelper.Database
{
    /// <summary>
    /// 保单附加信息, uploaded as JSON with each policy.
    /// </summary>
    public class BaoDanInfoExt
    {
        public string insuranceType { get; set; }

        public string compCode { get; set; }

        public int userId { get; set; }

        public string userName { get; set; }

        public int deptId { get; set; }

        /// <summary>
        /// 出单员.
        /// </summary>
        public string qdyId { get; set; }

        public string qdyName { get; set; }

        /// <summary>
        /// 代单员.
        /// </summary>
        public string ddyId { get; set; }

        public string ddyName { get; set; }

        public int companyId { get; set; }

        public string companyName { get; set; }

        public string clientCode { get; set; }

        public int channelId { get; set; }

        public string channelName { get; set; }

        /// <summary>
        /// "1" for a pure-data upload.
        /// </summary>
        public string isPureData { get; set; }
    }
}

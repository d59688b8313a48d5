namespace InsuranceHelper.Database
{
    /// <summary>
    /// 登录用户 (from the login client).
    /// </summary>
    public class ManInfo
    {
        public int manId { get; set; }

        public string manNo { get; set; }

        public string name { get; set; }

        public string password { get; set; }

        public int deptId { get; set; }

        /// <summary>
        /// 可以纯数据上传.
        /// </summary>
        public bool pureDataUpload { get; set; }
    }
}

using System.Collections.Generic;

namespace InsuranceHelper.CatchPolicy
{
    /// <summary>
    /// Result of one detail fetch; Html holds the policy page.
    /// </summary>
    public class CatchResultData
    {
        /// <summary>
        /// WebBrowser执行JS保单抓取脚本所需要的数据
        /// </summary>
        public string WebData { get; set; }
        public string Html { get; set; }
        /// <summary>
        /// 0：商业 1：交强
        /// </summary>
        public string InsuranceType { get; set; }

    }
    public class PolicyItem
    {
        /// <summary>
        /// 应用保单号
        /// </summary>
        public string AppPolicyNo { get; set; }
        /// <summary>
        /// 保单号
        /// </summary>
        public string PolicyNo { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNo { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OperationTime { get; set; }
        /// <summary>
        /// 保险类别 交强 商业
        /// </summary>
        public string InsuranceType { get; set; }
        /// <summary>
        /// 客户
        /// </summary>
        public string Customer { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// Extra per-row values; the list query stores the voucher number and digest key here under
        /// "voucherNo" and "digestKey".
        /// </summary>
        public Dictionary<string ,string> MoreInfo{ get; set; }
    }
}

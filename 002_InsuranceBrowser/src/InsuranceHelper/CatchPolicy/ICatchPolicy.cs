using InsuranceHelper.Database;
using System.Collections.Generic;

namespace InsuranceHelper.CatchPolicy
{
    /// <summary>
    /// 保险公司策略
    /// </summary>
    public interface ICatchPolicy
    {
        /// <summary>
        /// Role keys mapped to the labels shown for them.
        /// </summary>
        Dictionary<string, string> ComboboxOneList { get; }

        /// <summary>
        /// Second option list; implementations may return null.
        /// </summary>
        Dictionary<string, string> ComboboxTwoList { get; }

        InsCompInfo InsCompInfo { get; set; }

        /// <summary>
        /// Form that hosts the role selector, filters and result table; set before Login is called.
        /// </summary>
        InsuranceBrowser.CatchPolicyForm ParentForm { set; }

        /// <summary>
        /// When set, QueryPolicyDetail treats its id as an index into this list rather than into
        /// the last query's results.
        /// </summary>
        List<string> PolicyNoList { set; }
        /// <summary>
        /// 登录
        /// </summary>
        /// <returns></returns>
        bool Login();

        /// <summary>
        /// 获取保单列表
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        List<PolicyItem> QueryPolicyList(QueryData param);

        /// <summary>
        /// 通过保险公司确定的Index 获取保单详细信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns>item1:保单html item2: 网页信息数据</returns>
        CatchResultData QueryPolicyDetail(int id);


        /// <summary>
        /// 通过保单号获取保单详细信息
        /// </summary>
        /// <param name="policyNo"></param>
        /// <returns>item1:保单html item2: 网页信息数据</returns>
        CatchResultData QueryPolicyDetailByNo(string policyNo);
        /// <summary>
        /// 关闭相关内容
        /// </summary>
        void Close();
    }
}

using InsuranceHelper.Database;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace InsuranceHelper.CatchPolicy
{
    /// <summary>
    /// Contract each insurer-specific policy fetcher implements so the host form can log in, query
    /// and read policies without knowing the insurer.
    /// </summary>
    public interface ICatchPolicy
    {
        List<PolicyItem> QueryPolicyList(QueryData param);
        CatchResultData QueryPolicyDetail(int id);
        CatchResultData QueryPolicyDetailByNo(string policyNo);
        /// <summary>
        /// Choice list for the first filter box.
        /// </summary>
        Dictionary<string, string> ComboboxOneList { get;}
        Dictionary<string, string> ComboboxTwoList { get;}
        InsCompInfo InsCompInfo{get;set;}
        Boolean Login();
        InsuranceBrowser.CatchPolicyForm ParentForm{set;}
        void Close();
        List<String> PolicyNoList{set;}
    }
}

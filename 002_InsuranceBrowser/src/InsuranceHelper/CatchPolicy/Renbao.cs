using InsuranceHelper.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using XPTable.Models;

namespace InsuranceHelper.CatchPolicy
{
    /// <summary>
    /// Catcher for the Renbao (PICC) agent portal at the account's CompUrl: signs in with a
    /// captcha, lists the chosen department's policies into the parent form's table and fetches
    /// each policy's data. All calls block on HttpClient, so they run off the UI thread and reach
    /// the form through Invoke.
    /// </summary>
    public class Renbao : ICatchPolicy
    {
        private InsCompInfo insCompInfo;
        private InsuranceBrowser.CatchPolicyForm parentForm;
        private List<string> policyNoList;
        private List<RbPolicy> policyList = new List<RbPolicy>();
        private List<RbDept> deptList = new List<RbDept>();
        private HttpClient httpClient;
        private Uri baseUri;
        private bool isLogined;

        Dictionary<string, string> ICatchPolicy.ComboboxOneList
        {
            get => null;
        }
        Dictionary<string, string> ICatchPolicy.ComboboxTwoList
        {
            get => null;
        }
        InsCompInfo ICatchPolicy.InsCompInfo
        {
            get => insCompInfo; set => insCompInfo = value;
        }
        InsuranceBrowser.CatchPolicyForm ICatchPolicy.ParentForm
        {
            set => parentForm = value;
        }
        List<string> ICatchPolicy.PolicyNoList
        {
            set => policyNoList = value;
        }

        private class RbDept
        {
            public string code { get; set; }
            public string name { get; set; }
        }
        private class RbPolicy
        {
            public string policyNo { get; set; }
            public string insuranceType { get; set; }
        }

        bool ICatchPolicy.Login()
        {
            return MyLogin();
        }

        /// <summary>
        /// The client is made on first use, because the portal address and the proxy come with
        /// InsCompInfo after construction. It keeps the session cookie.
        /// </summary>
        private HttpClient client()
        {
            if (httpClient == null)
            {
                baseUri = portalBase(insCompInfo.CompUrl);
                var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), UseCookies = true };
                if (!string.IsNullOrEmpty(insCompInfo.Proxy))
                {
                    handler.Proxy = new WebProxy(insCompInfo.Proxy);
                    handler.UseProxy = true;
                }
                httpClient = new HttpClient(handler);
                httpClient.MaxResponseContentBufferSize = 256000;
                httpClient.DefaultRequestHeaders.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C; .NET4.0E)");
                httpClient.Timeout = TimeSpan.FromSeconds(30);
            }
            return httpClient;
        }

        /// <summary>
        /// The folder of the portal's pages: "http://h/renbao/login.html" and "http://h/renbao"
        /// both give "http://h/renbao/".
        /// </summary>
        private static Uri portalBase(string compUrl)
        {
            var uri = new Uri(compUrl);
            string path = uri.AbsolutePath;
            if (!path.EndsWith("/"))
            {
                string last = path.Substring(path.LastIndexOf('/') + 1);
                path = last.Contains(".") ? path.Substring(0, path.LastIndexOf('/') + 1) : path + "/";
            }
            return new Uri(uri, path);
        }

        /// <summary>
        /// Sent from the thread pool, so that a call made on the UI thread (department switch)
        /// cannot wait on itself.
        /// </summary>
        private JObject post(string page, Dictionary<string, string> data)
        {
            var http = client();
            var response = Task.Run(() => http.PostAsync(new Uri(baseUri, page), new FormUrlEncodedContent(data))).GetAwaiter().GetResult();
            string result = Task.Run(() => response.Content.ReadAsStringAsync()).GetAwaiter().GetResult();
            if (!result.StartsWith("{"))
            {
                throw new Exception("人保平台返回异常: " + (int)response.StatusCode + " " + page);
            }
            return JObject.Parse(result);
        }

        private static bool isSuccess(JObject json)
        {
            return (bool?)json["success"] == true;
        }

        /// <summary>
        /// Code 99 means the portal's session is gone (timed out or signed out elsewhere).
        /// </summary>
        private static bool isSessionGone(JObject json)
        {
            return !isSuccess(json) && (string)json["code"] == "99";
        }

        private void showMessage(string text)
        {
            parentForm.Invoke(new Action(() =>
            {
                MessageBox.Show(parentForm, text, "提示");
            }));
        }

        private byte[] requestValidateCode()
        {
            string stamp = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            var http = client();
            return Task.Run(() => http.GetByteArrayAsync(new Uri(baseUri, "captcha.do?t=" + stamp))).GetAwaiter().GetResult();
        }

        private string getValidateCode()
        {
            string code = null;
            byte[] image = requestValidateCode();
            parentForm.Invoke(new Action(() =>
            {
                var codeForm = new InsuranceBrowser.ValidateCodeForm(image);
                codeForm.Method = requestValidateCode;
                codeForm.ShowDialog(parentForm);
                if (codeForm.DialogResult == DialogResult.OK)
                {
                    code = codeForm.CodeResult;
                }
            }));
            return code;
        }

        /// <summary>
        /// Asks for the captcha until the portal takes it or the user cancels; a wrong user name
        /// or password ends the sign-in.
        /// </summary>
        private bool login()
        {
            while (true)
            {
                string code = getValidateCode();
                if (code == null)
                {
                    return false;
                }
                var json = post("login.do", new Dictionary<string, string>
                {
                    {"username", insCompInfo.AccountInfo.UserName},
                    {"password", insCompInfo.AccountInfo.Password},
                    {"captcha", code}
                });
                if (isSuccess(json))
                {
                    deptList = json["departments"].Select(d => new RbDept { code = (string)d["code"], name = (string)d["name"] }).ToList();
                    return true;
                }
                if ((string)json["code"] == "2")
                {
                    showMessage((string)json["msg"] + ", 请重新输入");
                    continue;
                }
                showMessage("登录失败: " + json["msg"]);
                return false;
            }
        }

        /// <summary>
        /// Signs in, fills the department box and, after a re-sign-in, chooses again the
        /// department picked before (the portal starts on the first one).
        /// </summary>
        private bool MyLogin()
        {
            isLogined = false;
            if (!login())
            {
                return false;
            }
            parentForm.Invoke(new Action(initCbDepartment));
            string dept = selectedDept();
            if (dept != null && dept != deptList[0].code && !selectDept(dept, false))
            {
                return false;
            }
            isLogined = true;
            return true;
        }

        /// <summary>
        /// Shown only for an account of several departments, and filled only once, so a
        /// re-sign-in keeps the user's choice.
        /// </summary>
        private void initCbDepartment()
        {
            if (deptList.Count > 1 && deptList.Count != parentForm.cbDepartment.Items.Count)
            {
                parentForm.cbDepartment.Visible = parentForm.lbDepartment.Visible = true;
                parentForm.cbDepartment.SelectedIndexChanged -= CbDepartment_SelectedIndexChanged;
                parentForm.cbDepartment.Items.Clear();
                foreach (var dept in deptList)
                {
                    parentForm.cbDepartment.Items.Add(dept.code + "/" + dept.name);
                }
                parentForm.cbDepartment.SelectedIndex = 0;
                parentForm.cbDepartment.SelectedIndexChanged += CbDepartment_SelectedIndexChanged;
            }
        }

        private string selectedDept()
        {
            int index = -1;
            parentForm.Invoke(new Action(() => { index = parentForm.cbDepartment.SelectedIndex; }));
            if (deptList.Count > 1 && index >= 0 && index < deptList.Count)
            {
                return deptList[index].code;
            }
            return null;
        }

        private void CbDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = parentForm.cbDepartment.SelectedIndex;
            if (index >= 0 && index < deptList.Count)
            {
                selectDept(deptList[index].code, true);
            }
        }

        /// <summary>
        /// 切换机构
        /// </summary>
        private bool selectDept(string code, bool retry)
        {
            var json = post("selectDept.do", new Dictionary<string, string> { { "deptCode", code } });
            if (isSessionGone(json))
            {
                // MyLogin chooses the department in the box again itself.
                return retry && MyLogin();
            }
            if (!isSuccess(json))
            {
                showMessage("切换机构失败: " + json["msg"]);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The filters of the form: plate, insured and the input date (as start and end).
        /// </summary>
        private Dictionary<string, string> queryParam()
        {
            var param = new Dictionary<string, string>();
            parentForm.Invoke(new Action(() =>
            {
                param["plateNo"] = parentForm.tbCarNo.Text.Trim();
                param["insured"] = parentForm.tbCustomer.Text.Trim();
                param["startDate"] = parentForm.tbDatetime.Text.Trim();
                param["endDate"] = parentForm.tbDatetime.Text.Trim();
            }));
            return param;
        }

        /// <summary>
        /// Reads every page and adds its rows to the table; column 0's Tag is the row's index into
        /// policyList, which QueryPolicyDetail receives.
        /// </summary>
        List<PolicyItem> ICatchPolicy.QueryPolicyList(QueryData param)
        {
            var items = new List<PolicyItem>();
            policyList = new List<RbPolicy>();
            var data = queryParam();
            int page = 1;
            bool relogined = false;
            while (true)
            {
                data["pageNo"] = page.ToString();
                var json = post("policy/list.do", data);
                if (isSessionGone(json))
                {
                    if (relogined || !MyLogin())
                    {
                        break;
                    }
                    relogined = true;
                    continue;
                }
                if (!isSuccess(json))
                {
                    showMessage("查询失败: " + json["msg"]);
                    break;
                }
                foreach (var row in json["rows"])
                {
                    var item = new PolicyItem
                    {
                        PolicyNo = (string)row["policyNo"],
                        AppPolicyNo = (string)row["proposalNo"],
                        CarNo = (string)row["plateNo"],
                        Customer = (string)row["insured"],
                        OperationTime = (string)row["inputDate"],
                        InsuranceType = (string)row["kind"]
                    };
                    string type = item.InsuranceType == "0" ? "商业" : item.InsuranceType == "1" ? "交强" : "未知";
                    int index = policyList.Count;
                    item.ID = index.ToString();
                    items.Add(item);
                    policyList.Add(new RbPolicy { policyNo = item.PolicyNo, insuranceType = item.InsuranceType });
                    parentForm.Invoke(new Action(() =>
                    {
                        parentForm.table.TableModel.Rows.Add(new Row(new Cell[]{   new Cell(index + 1){Tag = index},
                                                                                new Cell(null, false),    new Cell(item.PolicyNo),   new Cell(item.CarNo),
                                                                                new Cell(item.Customer),  new Cell(type),            new Cell(item.OperationTime),new Cell("上传"){ForeColor = System.Drawing.Color.SteelBlue, Editable = false},new Cell("")}));
                    }));
                }
                if ((int)json["pageNo"] >= (int)json["totalPage"])
                {
                    break;
                }
                page++;
            }
            return items;
        }

        /// <summary>
        /// With an imported number list, id indexes that list; otherwise the last query's rows.
        /// </summary>
        CatchResultData ICatchPolicy.QueryPolicyDetail(int id)
        {
            if (policyNoList != null)
            {
                return queryDetail(policyNoList[id], true);
            }
            return queryDetail(policyList[id].policyNo, true);
        }

        CatchResultData ICatchPolicy.QueryPolicyDetailByNo(string policyNo)
        {
            return queryDetail(policyNo, true);
        }

        /// <summary>
        /// The portal's policy data goes to the platform as WebData; a policy the department does
        /// not hold throws with the portal's message, which the form shows.
        /// </summary>
        private CatchResultData queryDetail(string policyNo, bool retry)
        {
            var json = post("policy/detail.do", new Dictionary<string, string> { { "policyNo", policyNo } });
            if (isSessionGone(json))
            {
                if (retry && MyLogin())
                {
                    return queryDetail(policyNo, false);
                }
                return null;
            }
            if (!isSuccess(json))
            {
                throw new Exception((string)json["msg"]);
            }
            return new CatchResultData
            {
                Html = "",
                WebData = json["data"].ToString(Formatting.None),
                InsuranceType = (string)json["data"]["kind"]
            };
        }

        void ICatchPolicy.Close()
        {
            if (httpClient != null)
            {
                if (isLogined)
                {
                    try
                    {
                        var http = httpClient;
                        Task.Run(() => http.PostAsync(new Uri(baseUri, "logout.do"), new FormUrlEncodedContent(new Dictionary<string, string>()))).Wait(5000);
                    }
                    catch
                    {
                        // The session lapses on the portal anyway.
                    }
                }
                httpClient.Dispose();
                httpClient = null;
            }
            if (parentForm != null)
            {
                parentForm.cbDepartment.SelectedIndexChanged -= CbDepartment_SelectedIndexChanged;
                parentForm.cbDepartment.Items.Clear();
                parentForm.cbDepartment.Visible = false;
                parentForm.lbDepartment.Visible = false;
            }
        }
    }
}

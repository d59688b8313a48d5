/*
 * Pulls policy records from an insurer's web portal into the CatchPolicyForm, using one shared
 * HttpClient whose cookies carry the session. Login loads the login page and asks the user to type
 * a captcha in a dialog. It then encrypts password plus user name by calling the Encrypt script of
 * a local HTML page hosted in a WebBrowser, posts the credentials, reads the roles the account may
 * act as, and posts the chosen role. A list query pages through search results into the form's
 * table and policyList, and detail queries use the stored policy and quotation numbers to fetch
 * payment and preview JSON. UI work goes through parentForm.Invoke, and ParentForm and InsCompInfo
 * must be set before Login or any query.
 */
using HtmlAgilityPack;
using InsuranceHelper.CatchPolicy;
using InsuranceHelper.Database;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using XPTable.Models;
using ZXCL.WinFormUI;

namespace InsuranceHelper.CatchPolicy
{
    public class Taipingyang : ICatchPolicy
    {
        /// <summary>
        /// Supplies the user name and password read by login.
        /// </summary>
        private InsCompInfo insCompInfo;
        private InsuranceBrowser.CatchPolicyForm parentForm;
        /// <summary>
        /// When set, QueryPolicyDetail treats its id as an index into this list and searches the
        /// portal by that number; when null, the id indexes policyList instead.
        /// </summary>
        private System.Collections.Generic.List<string> policyNoList;
        /// <summary>
        /// Filled by queryPolicyList in the same order as rows are added to the form's table, so a
        /// row's first-cell Tag equals its index here when the table starts empty.
        /// </summary>
        private List<TpyPolicy> policyList;
        /// <summary>
        /// Set to true by initCbDepartment once the role combo box has been prepared after a
        /// successful login.
        /// </summary>
        private bool isLogined;
        /// <summary>
        /// This portal offers no combo box choices, so both lists return null.
        /// </summary>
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

        bool ICatchPolicy.Login()
        {
            return MyLogin();
        }

        CatchResultData ICatchPolicy.QueryPolicyDetail(int id)
        {
            var res = new CatchResultData();
            // With no number list, only WebData and InsuranceType are filled, Html stays null, and
            // InsuranceType is the raw policyType code kept in policyList.
            if (policyNoList == null)
            {
                var data = QueryPolicyDetail(id);
                res.Html = null;
                res.WebData = data;
                res.InsuranceType = this.policyList[id].insuranceType;
            }
            else
            {
                res = QueryPolicyDetailByNo(policyNoList[id]);
            }
            return res;

        }

        CatchResultData ICatchPolicy.QueryPolicyDetailByNo(string policyNo)
        {
            return QueryPolicyDetailByNo(policyNo);
        }

        System.Collections.Generic.List<PolicyItem> ICatchPolicy.QueryPolicyList(QueryData param)
        {
            // Query writes its results straight into the form's table and policyList, so this
            // method returns null rather than a list.
            Query();
            return null;
        }
        /// <summary>
        /// Hosts the local taipingyang.html page whose Encrypt script login calls to encode the
        /// password, so its document must be loaded before login runs.
        /// </summary>
        public WebBrowser WebHelper = new WebBrowser();
        public Taipingyang()
        {
            WebHelper.Navigate(Application.StartupPath + "\\files\\taipingyang\\taipingyang.html");
            initHttpClient();
        }
        /// <summary>
        /// One selectable identity. Token, user code and partner fields come from a userAuthVos
        /// entry, and agent code and name come from one of its agentAuthVos. For example, two
        /// partners with three agents each yield six roles.
        /// </summary>
        private class TpyRole
        {
            public string accessToken { get; set; }
            public string userCode { get; set; }
            public string partnerCode { get; set; }
            public string partnerName { get; set; }
            public string agentName { get; set; }
            public string agentCode { get; set; }
        }
        /// <summary>
        /// Keeps the numbers needed to fetch details later; insuranceType holds the raw policyType
        /// code, not the display label.
        /// </summary>
        private class TpyPolicy
        {
            public string quotationNo { get; set; }
            public string policyNo { get; set; }
            public string insuranceType { get; set; }
        }
        /// <summary>
        /// Every request goes through this one client, and its default handler keeps the session
        /// cookies, so replacing it drops the login.
        /// </summary>
        HttpClient httpClient;
        private List<TpyRole> tpyRoleList;
        /// <summary>
        /// Disposes any previous client before creating a new one, so the old session cookies are
        /// discarded.
        /// </summary>
        private void initHttpClient()
        {
            if (httpClient != null)
            {
                httpClient.Dispose();
                httpClient = null;
            }
            httpClient = new HttpClient();
            // Response bodies are buffered up to 256000 bytes; a larger body makes the read fail.
            httpClient.MaxResponseContentBufferSize = 256000;
            httpClient.DefaultRequestHeaders.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C; .NET4.0E)");
            httpClient.DefaultRequestHeaders.Connection.Add("keep-alive");
            httpClient.Timeout = TimeSpan.FromSeconds(30);
        }

        /// <summary>
        /// Sent over the shared client, so the captcha image and the later login post share the
        /// same session cookies.
        /// </summary>
        private byte[] requestValidateCode()
        {
            var request = new HttpRequestMessage();//请求地址
            request.Method = HttpMethod.Get;
            request.RequestUri = new Uri("http://issue.cpic.com.cn/ecar/auth/getCaptchaImage");
            var response = httpClient.SendAsync(request);//将组合的请求发送并返回响应结果
            return response.Result.Content.ReadAsByteArrayAsync().Result;
        }
        /// <summary>
        /// The dialog receives requestValidateCode as its refresh method. It returns the typed text
        /// on OK and null on any other result, which login treats as a cancel. It is a modal form,
        /// so login calls it through Invoke.
        /// </summary>
        private string getValidateCode()
        {
            var codeForm = new InsuranceBrowser.ValidateCodeForm(requestValidateCode());
            codeForm.Method = requestValidateCode;
            codeForm.ShowDialog();
            if (codeForm.DialogResult == DialogResult.OK)
            {
                return codeForm.CodeResult;
            }
            return null;
        }
        /// <summary>
        /// Loads the login page first so the session exists before the captcha is fetched. Returns
        /// true only after loginAfter has loaded the roles.
        /// </summary>
        private bool login()
        {
            //系统登录
            httpClient.GetAsync("http://issue.cpic.com.cn/ecar/view/portal/page/common/login.html").Wait();
            string code = "";
            // code stays "" only until the dialog closes; a null result means the user cancelled
            // and login stops without a message.
            parentForm.Invoke(new Action(() => { code = getValidateCode(); }));
            if (code == null)
            {
                return false;
            }
            string userName = insCompInfo.AccountInfo.UserName;
            string pwd = insCompInfo.AccountInfo.Password;
            // The script receives the password with the user name appended, e.g. password "abc"
            // and user "u1" give "abcu1".
            pwd += userName;
            string password = "";
            // InvokeScript has to run on the WebBrowser's own thread, hence the Invoke.
            parentForm.Invoke(new Action(() =>
            {
                password = WebHelper.Document.InvokeScript("Encrypt", new[] { pwd }).ToString();
            }));
            string uri = "http://issue.cpic.com.cn/ecar/j_spring_security_check";
            var data = new Dictionary<string, string>
            {
                {"j_password", password},
                {"j_username", userName},
                { "verify_code", code},
            };
            var formContent = new FormUrlEncodedContent(data);
            var request = new HttpRequestMessage();//请求地址
            request.Method = HttpMethod.Post;
            request.Content = formContent;
            request.RequestUri = new Uri(uri);
            // The referrer and XMLHttpRequest headers are sent with the post so the portal answers
            // in JSON; any non-JSON reply is treated as a failed login below.
            request.Headers.Referrer = new Uri("http://issue.cpic.com.cn/ecar/view/portal/page/common/login.html");
            request.Headers.Add("X-Requested-With", "XMLHttpRequest");
            var response = httpClient.SendAsync(request);//将组合的请求发送并返回响应结果
            string res = response.Result.Content.ReadAsStringAsync().Result;
            //判断切换登录页面
            if (!res.StartsWith("{"))
            {
                MessageBox.Show(parentForm, "登录失败, 请稍后再试！", "提示");
                return false;
            }
            var json = JObject.Parse(res);
            // Only the string "true" counts as success; any other value falls through to the
            // errCode checks.
            if (json["authentication"].ToString() == "true")
            {
                return loginAfter();
            }
            // Codes 1, 2 and 4 show a message and return false. Code 3 restarts login from the
            // start, with a new captcha dialog. Any other code returns false without a message.
            string errCode = json["errCode"].ToString();
            if (errCode == "1")
            {
                MessageBox.Show(parentForm, "用户名或密码错误！", "提示");
            }
            if (errCode == "2")
            {
                MessageBox.Show(parentForm, "用户已被锁定！", "提示");
            }
            if (errCode == "3")
            {
                return login();
            }
            if (errCode == "4")
            {
                MessageBox.Show(parentForm, "密码已过期！", "提示");
            }
            return false;
        }
        /// <summary>
        /// Loads the roles for the logged-in account. If the reply contains the login form field
        /// names, the session has been lost, so it logs in again and then retries. A reply that is
        /// not JSON fails. Each success replaces tpyRoleList.
        /// </summary>
        private bool loginAfter()
        {
            //初始化登录
            string quotationPreUri = "http://issue.cpic.com.cn/ecar/auth/queryFastLoginInfo";
            // The body is an empty meta/redata envelope; the portal replies with the account's
            // authorisations.
            var quotationPreContent = new StringContent("{\"meta\":{},\"redata\":{}}", System.Text.Encoding.UTF8, "application/json");//创建请求POST数据
            var quotationPreRquest = new HttpRequestMessage();//请求地址
            quotationPreRquest.Method = HttpMethod.Post;
            quotationPreRquest.Content = quotationPreContent;
            quotationPreRquest.RequestUri = new Uri(quotationPreUri);
            var quotationPreResponse = httpClient.PostAsync(quotationPreUri, quotationPreContent);//将组合的请求发送并返回响应结果
            string quotationPreResult = quotationPreResponse.Result.Content.ReadAsStringAsync().Result;//获取结果
            if (quotationPreResult.Contains("j_username") && quotationPreResult.Contains("_password"))
            {
                return login() && loginAfter();
            }
            else if (!quotationPreResult.StartsWith("{"))
            {
                return false;
            }
            //选择角色
            tpyRoleList = new List<TpyRole>();
            var json = JObject.Parse(quotationPreResult);
            // One role per agent under each account authorisation; the partner, token and user
            // code are copied onto every agent of that entry.
            foreach (var quotation in json["result"]["userAuthVos"])
            {
                foreach (var j in quotation["agentAuthVos"])
                {
                    var tpyRole = new TpyRole();
                    tpyRole.partnerName = quotation["partnerName"].ToString();
                    tpyRole.partnerCode = quotation["partnerCode"].ToString();
                    tpyRole.accessToken = quotation["accessToken"].ToString();
                    tpyRole.userCode = quotation["userCode"].ToString();
                    tpyRole.agentCode = j["agentCode"].ToString();
                    tpyRole.agentName = j["agentName"].ToString();
                    tpyRoleList.Add(tpyRole);
                }
            }
            return true;
        }


        /// <summary>
        /// Used by Login and by the query retries. After login succeeds, it fills the role combo
        /// box on the UI thread and posts the role selected there. It falls back to the first role
        /// when index 0 or nothing is selected. Returns false when login fails or the captcha is
        /// cancelled.
        /// </summary>
        private bool MyLogin()
        {

            //验证码识别
            bool suc = false;
            if (login())
            {

                parentForm.Invoke(new Action(() =>
                {
                    initCbDepartment();//加载切换角色
                    if (parentForm.cbDepartment.SelectedIndex > 0)
                    {
                        selectUser(tpyRoleList[parentForm.cbDepartment.SelectedIndex]);
                    }
                    else
                        selectUser(tpyRoleList[0]);
                    suc = true;
                }));
            }
            return suc;
        }
        /// <summary>
        /// Rebuilds the combo box only when there are several roles and more roles than items, so a
        /// repeat login with the same roles keeps the user's current selection.
        /// </summary>
        private void initCbDepartment()
        {
            if (tpyRoleList.Count > 1 && tpyRoleList.Count > parentForm.cbDepartment.Items.Count)
            {

                parentForm.cbDepartment.Visible = parentForm.lbDepartment.Visible = true;
                parentForm.cbDepartment.Items.Clear();
                // The change handler is detached while items are refilled and index 0 is set, so
                // filling the list does not post a role switch. Removing it before adding it back
                // also keeps it from being attached twice.
                parentForm.cbDepartment.SelectedIndexChanged -= CbDepartment_SelectedIndexChanged;
                foreach (var tpyRole in tpyRoleList)
                {
                    parentForm.cbDepartment.Items.Add(tpyRole.partnerCode + "/" + tpyRole.partnerName + "/" + tpyRole.agentName);
                }
                parentForm.cbDepartment.SelectedIndex = 0;
                parentForm.cbDepartment.SelectedIndexChanged += CbDepartment_SelectedIndexChanged;
            }
            isLogined = true;
        }

        /// <summary>
        /// Reloads the roles first, so an expired session is restored before switching. The
        /// selected index maps straight to tpyRoleList because items were added in that order.
        /// </summary>
        private void CbDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            ZXCL.WinFormUI.ZComboBox comboBox = sender as ZXCL.WinFormUI.ZComboBox;
            if (loginAfter())
            {
                if (comboBox.SelectedIndex > -1)
                {
                    //选择角色
                    selectUser(tpyRoleList[comboBox.SelectedIndex]);
                }
            }
        }
        /// <summary>
        /// 切换角色
        /// </summary>
        /// <param name="role"></param>
        private void selectUser(TpyRole role)
        {
            // Switches role by posting the role's token and codes to the same security endpoint as
            // the password login; the method returns nothing and does not inspect the reply.
            string uri = "http://issue.cpic.com.cn/ecar/j_spring_security_check";
            var data = new Dictionary<string, string>
            {
                {"access_token", role.accessToken},
                {"agent_code", role.agentCode},
                {"j_username", role.userCode},
                {"partner_code", role.partnerCode},
            };
            var formContent = new FormUrlEncodedContent(data);
            var request = new HttpRequestMessage();//请求地址
            request.Method = HttpMethod.Post;
            request.Content = formContent;
            request.RequestUri = new Uri(uri);
            request.Headers.Add("x-requested-with", "XMLHttpRequest");
            var response = httpClient.SendAsync(request);//将组合的请求发送并返回响应结果
            string res = response.Result.Content.ReadAsStringAsync().Result;
        }
        /// <summary>
        /// 报文参数
        /// </summary>
        /// <param name="policyNo"></param>
        /// <returns></returns>
        private string initParam(string policyNo = "", int page = 1)
        {
            // Doubled braces are literal braces for string.Format. Slot {0} takes either nothing
            // or a "pageNo":N, fragment placed before pageSize, and results come eight per page.
            string param = @"
{{
    ""meta"": {{
        {0}
        ""pageSize"": 8
    }},
    ""redata"": {{
        ""quotationNo"": """",
        ""insuredNo"": """",
        ""policyNo"": ""{1}"",
        ""licensePlate"": ""{2}"",
        ""policyHolder"": """",
        ""insurant"": ""{3}"",
        ""productType"": """",
        ""quotationState"": """",
        ""dateType"": ""101"",
        ""startDate"": ""{4}"",
        ""endDate"": ""{5}"",
        ""isPrint"": """"
    }}
}}
";
            // Form controls are read on the UI thread. Plate and customer text pass through
            // Unicode.ToUnicode, and the start and end dates both come from the same tbDatetime
            // box.
            parentForm.Invoke(new Action(() =>
            {
                string licensePlate = Unicode.ToUnicode(parentForm.tbCarNo.Text.Trim());
                string owner = Unicode.ToUnicode(parentForm.tbCustomer.Text.Trim());
                string startDate = parentForm.tbDatetime.Text.Trim();
                string endDate = parentForm.tbDatetime.Text.Trim();
                string pageNo = "\"pageNo\":";
                // Page 1 omits pageNo entirely; page 3 inserts "pageNo":3, into meta.
                if (page == 1)
                {
                    pageNo = "";
                }
                else
                {
                    pageNo += page + ",";
                }
                if (string.IsNullOrEmpty(policyNo))
                {
                    param = string.Format(param, pageNo, "", licensePlate, owner, startDate, endDate);
                }
                else
                {
                    // A policy-number search blanks plate, insured and dates so only the number
                    // filters the results.
                    param = string.Format(param, pageNo, policyNo, "", "", "", "");
                }
            }));

            return param;
        }

        private void Query()
        {
            // Starts a fresh policyList; the form's table is not cleared here, so its rows are
            // appended after any existing ones.
            policyList = new List<TpyPolicy>();
            queryPolicyList();
        }
        /// <summary>
        /// Fetches one page and recurses for the next one while pageNo is below totalPage, e.g.
        /// totalPage 3 requests pages 1, 2 and 3. errCode 99 runs a full MyLogin and retries the
        /// same page. Non-JSON replies, or replies without a success message code, end the paging
        /// silently.
        /// </summary>
        private void queryPolicyList(int page = 1)
        {
            string msgPreUri = "http://issue.cpic.com.cn/ecar/quotationPolicy/queryQuotationPolicy";
            var msgPreContent = new StringContent(initParam("", page), System.Text.Encoding.UTF8, "application/json");//创建请求POST数据
            var msgPreRquest = new HttpRequestMessage();//请求地址
            msgPreRquest.Method = HttpMethod.Post;
            msgPreRquest.Content = msgPreContent;
            msgPreRquest.RequestUri = new Uri(msgPreUri);
            msgPreRquest.Headers.Add("x-requested-with", "XMLHttpRequest");
            var msgPreResponse = httpClient.SendAsync(msgPreRquest);//将组合的请求发送并返回响应结果
            string msgPreResult = msgPreResponse.Result.Content.ReadAsStringAsync().Result;//获取结果
            if (!msgPreResult.StartsWith("{"))
            {
                return;
            }
            var json = JObject.Parse(msgPreResult);
            if (json["errCode"] != null)
            {
                string errorCode = json["errCode"].ToString();
                if (errorCode == "99")
                {
                    if (MyLogin())
                    {
                        queryPolicyList(page);
                    }
                    return;
                }
            }
            // A reply with no message or message.code is ignored.
            if (json["message"] == null)
            {
                return;
            }
            if (json["message"]["code"] == null)
            {
                return;
            }
            if (json["message"]["code"].ToString() == "success")
            {
                //将有用的保单号保存在list
                foreach (var policy in json["result"])
                {
                    // Entries without a policyNo are skipped; of the rest, only quotationState 5
                    // or 7 are kept.
                    if (policy["policyNo"] == null)
                    {
                        continue;
                    }
                    string quotationState = policy["quotationState"].ToString();
                    if (quotationState == "5" || quotationState == "7")
                    {
                        string policyNo = policy["policyNo"].ToString();
                        string licensePlate = policy["licensePlate"].ToString();
                        string insurant = policy["insurant"].ToString();
                        string recordedDate = policy["recordedDate"].ToString();
                        string policyType = policy["policyType"].ToString();
                        string quotationNo = policy["quotationNo"].ToString();
                        // policyType "0" and "1" get the two display labels and anything else gets
                        // the unknown label; policyList stores the raw code.
                        string type = "未知";
                        if (policyType == "0")
                        {
                            type = "商业";
                        }
                        else if (policyType == "1")
                        {
                            type = "交强";
                        }
                        // The row holds a one-based sequence number whose Tag is the zero-based
                        // position, an unchecked box, policy number, plate, insured, type label,
                        // recorded date, a non-editable upload cell and an empty cell.
                        parentForm.Invoke(new Action(() =>
                        {
                            int index = parentForm.table.TableModel.Rows.Count + 1;
                            parentForm.table.TableModel.Rows.Add(new Row(new Cell[]{   new Cell(index){Tag = index-1},
                                                                                    new Cell(null, false),    new Cell(policyNo),   new Cell(licensePlate),
                                                                                    new Cell(insurant),       new Cell(type),       new Cell(recordedDate),new Cell("上传"){ForeColor = System.Drawing.Color.SteelBlue, Editable = false},new Cell("")}));
                        }));

                        policyList.Add(new TpyPolicy()
                        {
                            policyNo = policyNo,
                            quotationNo = quotationNo,
                            insuranceType = policyType
                        });
                    }
                }
                // Reads pageNo back from the reply, so the next request follows the server's
                // numbering rather than the page argument.
                if ((int)json["meta"]["pageNo"] < (int)json["meta"]["totalPage"])
                {
                    queryPolicyList((int)json["meta"]["pageNo"] + 1);
                }
            }
        }

        /// <summary>
        /// index is a position in policyList as filled by the last Query.
        /// </summary>
        private string QueryPolicyDetail(int index)
        {
            return getBaoDanDetail4TPY(policyList[index].policyNo, policyList[index].quotationNo);
        }
        /// <summary>
        /// Searches by policy number alone and uses the first result's policyType and quotationNo.
        /// It returns an empty CatchResultData for non-JSON replies, empty results or a non-success
        /// code.
        /// </summary>
        private CatchResultData QueryPolicyDetailByNo(string policyNo)
        {
            string quotationPreUri = "http://issue.cpic.com.cn/ecar/quotationPolicy/queryQuotationPolicy";
            var quotationPreContent = new StringContent(initParam(policyNo, 1), System.Text.Encoding.UTF8, "application/json");//创建请求POST数据
            var quotationPreRquest = new HttpRequestMessage();//请求地址
            quotationPreRquest.Method = HttpMethod.Post;
            quotationPreRquest.Content = quotationPreContent;
            quotationPreRquest.RequestUri = new Uri(quotationPreUri);
            quotationPreRquest.Headers.Add("x-requested-with", "XMLHttpRequest");
            var quotationPreResponse = httpClient.SendAsync(quotationPreRquest);//将组合的请求发送并返回响应结果
            string quotationPreResult = quotationPreResponse.Result.Content.ReadAsStringAsync().Result;//获取结果
            if (!quotationPreResult.StartsWith("{"))
            {
                return new CatchResultData();
            }
            var json = JObject.Parse(quotationPreResult);
            if (json["message"]["code"].ToString() == "success")
            {
                if (json["result"].Count<JToken>() == 0)
                {
                    return new CatchResultData();
                }
                string type = json["result"][0]["policyType"].ToString();
                string quotationNo = json["result"][0]["quotationNo"].ToString();
                return new CatchResultData
                {
                    Html = "",
                    WebData = getBaoDanDetail4TPY(policyNo, quotationNo),
                    InsuranceType = type
                };
            }
            return new CatchResultData();//未查到数据
        }
        /// <summary>
        /// Posts a payment-record query by policy number and a quotation-preview query by quotation
        /// number. The two raw replies are joined unparsed as the JSON array text
        /// "[payment,preview]".
        /// </summary>
        private string getBaoDanDetail4TPY(string policyNo, string quotationNo)
        {
            //相关报文信息获取
            string cashBackUri = "http://issue.cpic.com.cn/ecar/paymentrecord/query";
            var cashBackContent = new StringContent("{\"meta\":{\"pageSize\":8},\"redata\":{\"quotationNo\":\"\",\"policyNo\":\"" + policyNo + "\",\"partyName\":\"\",\"policyHolder\":\"\",\"plateNo\":\"\",\"paymentType\":\"\",\"payStatus\":\"\",\"payNo\":\"\",\"chequeNo\":\"\",\"dateType\":\"101\",\"beginDate\":\"\",\"endDate\":\"\"}}", System.Text.Encoding.UTF8, "application/json");//创建请求POST数据
            string cashBackResult = httpClient.PostAsync(cashBackUri, cashBackContent).Result.Content.ReadAsStringAsync().Result;//获取结果

            string checkDetailUri = "http://issue.cpic.com.cn/ecar/quotationPreview/queryQuotationPreview";
            var checkDetailContent = new StringContent("{\"meta\":{},\"redata\":{\"quotationNo\":\"" + quotationNo + "\"}}", System.Text.Encoding.UTF8, "application/json");//创建请求POST数据
            string checkDetailResult = httpClient.PostAsync(checkDetailUri, checkDetailContent).Result.Content.ReadAsStringAsync().Result;//获取结果

            string datas = "[" + cashBackResult + "," + checkDetailResult + "]";
            // Either reply holding the login form field names means the session expired. It logs
            // in again and repeats both queries, or returns null if login fails.
            if (datas.Contains("j_username") && datas.Contains("_password"))
            {
                if (MyLogin())
                {
                    return getBaoDanDetail4TPY(policyNo, quotationNo);
                }
                else
                    return null;
            }
            else
            {
                return datas;
            }
        }

        /// <summary>
        /// Disposes the client and the browser and hides the role controls. The constructor is the
        /// only shown caller of initHttpClient, so this instance makes no further requests after
        /// Close.
        /// </summary>
        void ICatchPolicy.Close()
        {
            httpClient.Dispose();
            parentForm.cbDepartment.Items.Clear();
            parentForm.cbDepartment.Visible = false;
            parentForm.lbDepartment.Visible = false;
            parentForm.cbDepartment.SelectedIndexChanged -= CbDepartment_SelectedIndexChanged;
            WebHelper.Dispose();
            WebHelper = null;
        }
    }
}

/*
 * End-to-end tests that drive the insurance browser the way a user does: each test signs in
 * through the fake login client, serves pages and SOAP answers from the test server, starts
 * MainForm, and then checks screen state, recorded requests and client calls. The static App class
 * holds the steps most tests repeat: starting the main window until the portal page has loaded,
 * firing the portal's script calls, and waiting for the insurer tab to finish loading. Each test
 * runs inside Ui.Run and reads private controls through Priv, so control names must match the
 * forms. App.Portal and App.StartWeb only work after App.StartMain has opened the insurance
 * centre.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using csExWB;
using InsuranceHelper;
using InsuranceHelper.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static InsuranceBrowser.Tests.TestServer;

namespace InsuranceBrowser.Tests
{
    /// <summary>The program's steps the tests share: start, the portal's script calls, the insurer tab.</summary>
    internal static class App
    {
        /// <summary>
        /// The input ids and values here are the ones UploadPolicyOnScreen expects to find, in
        /// order, in the first SOAP argument, so changing one means changing that expected string
        /// too.
        /// </summary>
        public const string PolicyPage = "<html><head><title>保单详情</title></head><body><form>"
            + "<input id=\"touBaoNo\" value=\"TB001\"><input id=\"baoDanNo\" value=\"BD001\"><input id=\"carNo\" value=\"京A12345\">"
            + "<input id=\"applyMan\" value=\"李四\"><input id=\"inputDate\" value=\"2024-05-01\"><input id=\"insuranceType\" value=\"0\">"
            + "</form></body></html>";

        /// <summary>MainForm as the login client starts it, with the portal page loaded.</summary>
        public static MainForm StartMain()
        {
            // The link's javascript URL and the data-rightmenu attribute are the same ClientObject
            // calls that StartWeb and RightMenuChoice run directly.
            World.OnHtml("/portal/zhushouLogin.do", "<html><head><title>保险应用服务平台</title></head><body>"
                + "<a href=\"javascript:ClientObject.startWeb(1)\" data-rightmenu=\"ClientObject.rightMenu('1')\">保险1</a></body></html>");
            var main = new MainForm();
            main.Show();
            // The wait needs both the open insurance centre and the served page's title, so a
            // blank or still-loading portal does not count as started.
            Ui.WaitFor(() => Ui.Open<InsuranceAppForm>() != null && Portal.Title == "保险应用服务平台", "portal");
            return main;
        }

        /// <summary>
        /// The field is looked up again on every access, so it always refers to the insurance
        /// centre that is open at that moment.
        /// </summary>
        public static ChromiumWebBrowser Portal => Priv.Get<ChromiumWebBrowser>(Ui.Open<InsuranceAppForm>(), "webBrowser");

        /// <summary>Site root of an insurer's client code (FakeClient.Detail puts its URLs there).</summary>
        public static string Site(string clientCode) => "http://" + clientCode + ".insurer.example/";

        /// <summary>Opens an insurer as the portal's link does and waits for its IE-engine tab to show the page.</summary>
        public static cEXWB StartWeb(int compId)
        {
            // This runs the same call the portal's insurer link makes.
            Portal.ExecuteScriptAsync("ClientObject.startWeb(" + compId + ")");
            cEXWB web = null;
            Ui.WaitFor(() => MyApplication.CurInsCompInfo != null && Ui.Open<CsExWBFrom>() != null && (web = Priv.Get<cEXWB>(Ui.Open<CsExWBFrom>(), "webBrowser")) != null, "insurer tab");
            WaitPage(web, MyApplication.CurInsCompInfo.CompUrl);
            return web;
        }

        /// <summary>
        /// The URL has to match exactly, query string included, and the browser must be idle, so a
        /// redirect or a half-loaded page keeps the wait going.
        /// </summary>
        public static void WaitPage(cEXWB web, string url) =>
            Ui.WaitFor(() => !web.IsBusy && web.Document != null && web.Document.url == url, "page " + url);

        public static ToolStripItem Tool(Form form, string name) => Priv.Get<ToolStripItem>(form, name);

        /// <summary>The named members of a JSON object, joined with "|".</summary>
        public static string Fields(string json, params string[] names)
        {
            JObject o = JObject.Parse(json);
            // A missing member casts to null, which string.Join writes as an empty slot; for
            // example Fields("{\"a\":1}", "a", "b") gives "1|".
            return string.Join("|", names.Select(n => (string)o[n]));
        }
    }

    /// <summary>One test per job of the program (JOBS.md 1-16, 21, 22), started where the user starts.</summary>
    public class ProgramJobsTests
    {
        /// <summary>
        /// Every test shares one fake login client and changes it through SignIn, Settings and
        /// Down.
        /// </summary>
        private static FakeClient Client => FakeClient.Instance;

        [Fact]
        public void StartSignedIn() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            MainForm main = App.StartMain();

            // The two tool strip labels are joined so that one assert checks the user label and
            // the version label together.
            Assert.Equal("张三 _ C001|V 2.1.0", App.Tool(main, "lbUser").Text + "|" + App.Tool(main, "lbVersion").Text);
            // When the window starts it registers its handle with the login client, and the call
            // is recorded with that handle.
            Assert.Contains("SaveInsuranceBrowserHandle(" + main.Handle + ")", Client.Calls);
            Assert.Same(Ui.Open<InsuranceAppForm>(), main.ActiveMdiChild);
            // This confirms the portal was requested from the test server's port and not from a
            // real platform.
            Assert.Equal(World.Port, World.Requests.First(r => r.Path == "/portal/zhushouLogin.do").Url.Port);

            // A platform address that is no URL leaves the insurance centre empty, and says why.
            Client.Settings.ServerUrl = "platform";
            using (var dialogs = new Dialogs())
            {
                new MainForm().Show();
                Ui.WaitFor(() => dialogs.Texts.Count > 0, "error");
                // UriFormatException messages start with "Invalid URI", and Assert.Single also
                // checks that only one dialog appeared.
                Assert.StartsWith("Invalid URI", Assert.Single(dialogs.Texts));
            }
        });

        [Fact]
        public void StartWithCompany() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            // Proxy points at the Vpn server, so the page can only load if the program routes the
            // insurer's traffic through the proxy given in the start argument.
            var comp = new InsCompInfo { CompId = 1, CompName = "保险1", ChannelName = "渠道1", ClientCode = "pa", CompUrl = App.Site("pa") + "login", Proxy = "127.0.0.1:" + Vpn.Port };
            // The start argument's proxy carries the page.
            Vpn.OnHtml(App.Site("pa"), "<html><head><title>平安登录</title></head><body></body></html>");

            // The start argument is the company info serialized to JSON and then URL-encoded.
            var main = new MainForm(new[] { HttpUtility.UrlEncode(JsonConvert.SerializeObject(comp)) });
            main.Show();
            Ui.WaitFor(() => Ui.Open<CsExWBFrom>()?.Text == "平安登录", "insurer page");

            Assert.Equal("保险1 - 渠道1", App.Tool(main, "lbCompAndChannel").Text);
            // When started with a company, the program opens only the insurer tab and never the
            // insurance centre.
            Assert.Null(Ui.Open<InsuranceAppForm>());
        });

        [Fact]
        public void OpenInsurerFromPortal() => Ui.Run(() =>
        {
            Client.SignIn("pa", "lb");
            World.OnHtml(App.Site("pa"), "<html><head><title>平安</title></head></html>");
            World.OnHtml(App.Site("lb"), "<html><head><title>利宝</title></head></html>");
            MainForm main = App.StartMain();

            // The returned document URL is the company URL with the account query, which is also
            // what StartWeb waited for.
            Assert.Equal(App.Site("pa") + "login?u=u1", App.StartWeb(1).Document.url);
            Assert.Equal("保险1 - 渠道1", App.Tool(main, "lbCompAndChannel").Text);

            // lb opens in Chromium, and the first insurer's IE tab closes.
            App.Portal.ExecuteScriptAsync("ClientObject.startWeb(2)");
            Ui.WaitFor(() => Ui.Open<ChromiumForm>()?.Text == "利宝", "Chromium tab");
            // Opening a second insurer must close the earlier IE tab.
            Assert.DoesNotContain(main.MdiChildren, f => f is CsExWBFrom);
            Assert.Equal("保险2 - 渠道2", App.Tool(main, "lbCompAndChannel").Text);
        });

        [Fact]
        public void PortalRightMenuDefaults() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            App.StartMain();
            InsuranceAppForm app = Ui.Open<InsuranceAppForm>();
            // The nested submenus are read through a function because they are looked up each time
            // the context menu is shown, after one right-click.
            Func<ToolStripMenuItem> url = () => (ToolStripMenuItem)((ToolStripMenuItem)Priv.Get<ToolStripMenuItem>(app, "menuDefaultChannel").DropDownItems[1]).DropDownItems[1];

            // Each choice is one right-click on the company and one click in its menu.
            RightMenuChoice(app, "menuDefaultOpen", () => Priv.Get<ToolStripMenuItem>(app, "menuOption1"));
            // Setting the open option to its first choice is stored as "newWindow" for company
            // "1".
            Assert.Equal("newWindow", new DefaultConfig("m007").GetDefaultOptionName("1"));
            RightMenuChoice(app, "menuDefaultChannel", () => url().DropDownItems[1]);
            Assert.Equal("a1", new DefaultConfig("m007").GetDefaultAccountId("u1"));
            RightMenuChoice(app, "menuDefaultChannel", () => url().DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "清除默认密码"));
            Assert.Null(new DefaultConfig("m007").GetDefaultAccountId("u1"));
            Assert.Equal("newWindow", new DefaultConfig("m007").GetDefaultOptionName("1"));
        });

        /// <summary>
        /// Each call reopens the context menu from the portal, clicks one item, and closes the menu
        /// if the click left it open, so the next call starts from a closed menu.
        /// </summary>
        private static void RightMenuChoice(InsuranceAppForm app, string submenu, Func<ToolStripItem> item)
        {
            App.Portal.ExecuteScriptAsync("ClientObject.rightMenu('1')");
            Ui.WaitFor(() => app.ContextMenu.Visible, "context menu");
            Priv.Get<ToolStripMenuItem>(app, submenu).ShowDropDown();
            item().PerformClick();
            if (app.ContextMenu.Visible)
                app.ContextMenu.Close();
            // Pumping messages lets the click's handlers finish before the test reads the saved
            // defaults.
            Ui.Pump();
        }

        [Fact]
        public void PortalSignOnToken() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            App.StartMain();

            // EvaluateScriptAsync gives back a task; its Result is the response, and the
            // response's Result is the value the script returned.
            var answer = App.Portal.EvaluateScriptAsync("ClientObject.getUserInfo()");
            Ui.WaitFor(() => answer.IsCompleted, "getUserInfo");

            // The answer has four comma-separated parts: the company code, the user name, a
            // timestamp and a hash.
            string[] parts = ((string)answer.Result.Result).Split(',');
            Assert.Equal("C001,m007", parts[0] + "," + parts[1]);
            // This is milliseconds since the Unix epoch in UTC; the token's timestamp has to fall
            // in the minute before the check, so a value from 61 seconds earlier fails.
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            Assert.InRange(long.Parse(parts[2]), now - 60000, now);
            // The fourth part has to be the MD5 of the fixed prefix followed by the timestamp
            // text, in the system default encoding, written as uppercase hex with BitConverter's
            // dashes removed.
            Assert.Equal(BitConverter.ToString(MD5.Create().ComputeHash(Encoding.Default.GetBytes("pw-7" + parts[2]))).Replace("-", ""), parts[3]);
        });

        [Fact]
        public void BrowseInsurerTab() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            string home = App.Site("pa") + "login?u=u1", next = App.Site("pa") + "page2";
            World.OnHtml(App.Site("pa") + "login", "<html><body><a id=\"next\" href=\"/page2\">下一页</a></body></html>");
            World.OnHtml(next, "<html><body></body></html>");
            MainForm main = App.StartMain();
            using (var dialogs = new Dialogs())
            {
                // Home with no insurer chosen only shows a message and navigates nowhere.
                Priv.Click(main, "btnGoHome_Click");
                Assert.Equal(new[] { "请先选择保险公司" }, dialogs.Texts);
            }

            cEXWB web = App.StartWeb(1);
            web.Document.getElementById("next").click();
            App.WaitPage(web, next);
            // After one link click there is history behind the page and none ahead of it.
            Assert.True(App.Tool(main, "btnBack").Enabled && !App.Tool(main, "btnForward").Enabled);
            Priv.Click(main, "btnBack_Click");
            App.WaitPage(web, home);
            Assert.True(App.Tool(main, "btnForward").Enabled);
            Priv.Click(main, "btnForward_Click");
            App.WaitPage(web, next);
            // Counting the earlier /page2 loads first means that exactly one more request proves
            // the refresh reloaded the page.
            int loads = World.Requests.Count(r => r.Path == "/page2");
            Priv.Click(main, "btnRefresh_Click");
            Ui.WaitFor(() => World.Requests.Count(r => r.Path == "/page2") == loads + 1, "reload");

            // Home goes back to the company URL and closes the other tabs but the insurance centre.
            App.Portal.ExecuteScriptAsync("ClientObject.startCatchPolicy()");
            Ui.WaitFor(() => Ui.Open<CatchPolicyForm>() != null, "catch centre");
            // The insurer tab is activated again so that Home acts on it and not on the task
            // centre that just opened.
            Ui.Open<CsExWBFrom>().Activate();
            Ui.Pump();
            Priv.Click(main, "btnGoHome_Click");
            App.WaitPage(web, home);
            // The types are sorted by name so the order does not depend on the MDI child order;
            // only the insurer tab and the insurance centre are left.
            Assert.Equal(new[] { typeof(CsExWBFrom), typeof(InsuranceAppForm) }, main.MdiChildren.Select(f => f.GetType()).OrderBy(t => t.Name));
        });

        [Fact]
        public void SignInFilledOnLoginPage() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            World.OnHtml(App.Site("pa"), "<html><body><form><input type=\"text\" id=\"username\" name=\"username\">"
                + "<input type=\"password\" id=\"password\" name=\"password\"></form></body></html>");
            App.StartMain();

            mshtml.HTMLDocument page = App.StartWeb(1).Document;
            // The wait ends once LoginPage stops accepting input, which is the point where filling
            // has finished.
            Ui.WaitFor(() => !LoginPage.CanInput, "fill");

            // Account a1's user name and password should be typed into the login form's fields.
            Assert.Equal("user-a1", ((mshtml.IHTMLInputElement)page.getElementById("username")).value);
            Assert.Equal("pwd-a1", ((mshtml.IHTMLInputElement)page.getElementById("password")).value);
        });

        /// <summary>Clicks 上传 in the upload window and waits for the platform's answer.</summary>
        private static void Upload(SubmitWin sub, string answer)
        {
            using (var dialogs = new Dialogs())
            {
                Priv.Click(sub, "btnSubmit_Click");
                // The upload window disposes itself once the platform has answered, and that
                // answer is the only dialog it shows.
                Ui.WaitFor(() => sub.IsDisposed, "upload");
                Assert.Equal(new[] { answer }, dialogs.Texts);
            }
        }

        [Fact]
        public void UploadPolicyOnScreen() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            World.OnHtml(App.Site("pa"), App.PolicyPage);
            // The SOAP handler answers success and echoes the policy number from the first
            // argument, so the shown message proves which page was read.
            World.OnSoap(call => Tuple.Create(1, "已保存 " + JObject.Parse(call.Args[0])["baoDanNo"]));
            MainForm main = App.StartMain();
            cEXWB web = App.StartWeb(1);

            Priv.Click(main, "btnSubmit_Click");
            Upload(Ui.Open<SubmitWin>(), "已保存 BD001");

            SoapCall save = World.SoapCalls.Single();
            Assert.Equal("save", save.Operation);
            // The first argument carries the page's fields plus the tab's current URL.
            Assert.Equal("TB001|BD001|0|京A12345|李四|2024-05-01|" + web.Document.url,
                App.Fields(save.Args[0], "touBaoNo", "baoDanNo", "insuranceType", "carNo", "applyMan", "inputDate", "url"));
            // The second argument carries the page's HTML.
            Assert.Contains("value=\"BD001\"", save.Args[1]);
            // The third argument carries the signed-in user, the company, the channel and the
            // client code.
            Assert.Equal("C001|7|张三|7|张三|1|10|pa|0",
                App.Fields(save.Args[2], "compCode", "userId", "qdyName", "qdyId", "ddyName", "companyId", "channelId", "clientCode", "insuranceType"));
        });

        [Fact]
        public void CoInsuranceUpload() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            // The two policies use suffixes _0 and _1, and only the first has a car number, yet
            // both uploads expect that same car number.
            World.OnHtml(App.Site("pa"), "<html><body><p>商业险</p><input id=\"baoDanNo_0\" value=\"SY01\"><input id=\"carNo_0\" value=\"京B1\">"
                + "<p>交强险</p><input id=\"baoDanNo_1\" value=\"JQ01\"></body></html>");
            World.OnSoap(call => Tuple.Create(1, "共保已保存"));
            MainForm main = App.StartMain();
            App.StartWeb(1);

            Priv.Click(main, "SubForGB_Click");
            Upload(Ui.Open<SubmitWin>(), "共保已保存");

            SoapCall call = World.SoapCalls.Single();
            // A co-insurance upload is one saveMore call with one JSON argument per policy, in
            // page order.
            Assert.Equal("saveMore", call.Operation);
            Assert.Equal("SY01|0|京B1", App.Fields(call.Args[0], "baoDanNo", "insuranceType", "carNo"));
            Assert.Equal("JQ01|1|京B1", App.Fields(call.Args[1], "baoDanNo", "insuranceType", "carNo"));
        });

        [Fact]
        public void BatchUpload() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            World.OnSoap(call => Tuple.Create(1, "补传成功"));
            MainForm main = App.StartMain();
            // What an upload that found the platform unreachable left, and the check it then makes.
            string[] args = { "{\"baoDanNo\":\"BD9\"}", "<html/>", "{}" };
            // A cached item holds the method and the exact arguments to resend, and checkData
            // shows the batch button when the cache has items.
            new CacheData("m007").Add(new CacheData.Item { Title = "保险1 BD9", Method = "save", Args = args });
            main.checkData();
            Assert.True(App.Tool(main, "btnSubmitAll").Available);

            // The handler drives the batch window: it presses upload while the button is enabled
            // and the first row is not yet green, and closes the window once the button is
            // disabled and the count label reports one success.
            using (new Dialogs(handle: form =>
            {
                var submit = Priv.Get<Button>(form, "btnSubmit");
                if (submit.Enabled && Priv.Get<ListView>(form, "lvData").Items[0].ForeColor != System.Drawing.Color.Green)
                    submit.PerformClick();
                else if (!submit.Enabled && Priv.Get<Label>(form, "lbCount").Text.StartsWith("上传成功 1 条"))
                    form.Close();
                return true;
            }))
                Priv.Click(main, "btnSubmitAll_Click");

            // The batch sends the cached arguments unchanged, and after success the cache is empty
            // and the button is hidden.
            Assert.Equal(args, World.SoapCalls.Single().Args);
            Assert.False(new CacheData("m007").CheckData());
            Assert.False(App.Tool(main, "btnSubmitAll").Available);
        });

        [Fact]
        public void TaskCentre() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            // The task list reply is wrapped in parentheses; the second task has no plate number
            // and the lower frame number.
            World.On("http://uat.quote-platform.example/bxtx_manage_v3/v3/queryUserToDoTask.do", r => Reply.Text(
                "({\"code\":0,\"data\":[{\"serviceId\":\"s1\",\"taskType\":\"1\",\"taskId\":\"T100\",\"palteNo\":\"京A12345\",\"frmNo\":\"VIN1\","
                + "\"fileUrls\":[\"http://uat.quote-platform.example/photo/1.png\"]},"
                + "{\"serviceId\":\"s2\",\"taskType\":\"1\",\"taskId\":\"T200\",\"frmNo\":\"VIN0\",\"fileUrls\":[\"http://uat.quote-platform.example/photo/2.png\"]}]})"));
            // A photo as a camera gives it, over 256000 bytes.
            var photo = new MemoryStream();
            new System.Drawing.Bitmap(400, 300).Save(photo, System.Drawing.Imaging.ImageFormat.Bmp);
            // This route is a prefix, so one handler serves every photo URL.
            World.On("http://uat.quote-platform.example/photo/", r => new Reply { ContentType = "image/bmp", Body = photo.ToArray() });
            World.OnHtml(App.Site("pa"), "<html><body><input id=\"quoteNo\" value=\"Q1\"><input id=\"totalPremium\" value=\"3200\"></body></html>");
            MainForm main = App.StartMain();
            App.StartWeb(1);

            Priv.Click(main, "btnTask_Click");
            TaskForm task = Ui.Open<TaskForm>();
            var table = Priv.Get<XPTable.Models.Table>(task, "table1");
            Ui.WaitFor(() => table.Visible, "task list");
            // The user id is sent as the manId query parameter.
            Assert.Equal("7", World.Requests.Single(r => r.Path.EndsWith("ToDoTask.do")).Query["manId"]);
            Assert.Equal(new[] { "0", "京A12345", "VIN1", "提交" }, Enumerable.Range(0, 4).Select(c => table.TableModel.Rows[0].Cells[c].Text));

            // Sorted by frame number, each row keeps its task: the second row's photo, 300 wide in proportion.
            Mouse.Click(table, new System.Drawing.Point(1 + 60 + 100 + 60, table.HeaderHeight / 2));
            // The header click at x 221 sorts by frame number: VIN0 comes before VIN1, so the
            // first cells read 1 then 0, each keeping its original task index.
            Assert.Equal(new[] { "1", "0" }, Enumerable.Range(0, 2).Select(r => table.TableModel.Rows[r].Cells[0].Text));
            // Row 1 is now the first task, so its photo 1.png is the one fetched.
            Mouse.ClickCell(table, 1, 1);
            var panel = Priv.Get<Panel>(task, "panel1");
            Ui.WaitFor(() => panel.Controls.Count == 1, "photo");
            Assert.Equal("/photo/1.png", World.Requests.Last(r => r.Path.StartsWith("/photo/")).Path);
            // The 400 by 300 bitmap is scaled to width 300, and its height is 300 × 300 / 400 =
            // 225.
            Assert.Equal(new System.Drawing.Size(300, 225), panel.Controls[0].Size);

            // 提交 reads the quote with the insurer's script in the active tab and posts it to the
            // platform. TaskForm takes the script from Application.StartupPath, here the test host's
            // folder, so the program's script is lent there.
            World.On("http://uat.quote-platform.example/bxtx_manage_v3/v3/modifyQuota.do", r => Reply.Text("({\"code\":\"0\"})"));
            string lent = Path.Combine(Application.StartupPath, "files");
            // made is true only when the folder did not exist already, so the finally block
            // removes only a folder this test created.
            bool made = !Directory.Exists(lent);
            try
            {
                Directory.CreateDirectory(Path.Combine(lent, "script"));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files", "script", "pingan.js"), Path.Combine(lent, "script", "pingan.js"), true);
                using (var dialogs = new Dialogs(DialogResult.Yes))
                {
                    // Clicking column 3 of row 1 presses 提交 for task T100, and the dialog helper
                    // answers Yes to the confirmation.
                    Mouse.ClickCell(table, 1, 3);
                    Assert.StartsWith("提交报价任务成功", dialogs.Last);
                }
            }
            finally
            {
                if (made)
                    Directory.Delete(lent, true);
            }
            // The quote is posted as a JSON string in the jsonParam form field.
            var sent = JObject.Parse(World.Requests.Single(r => r.Path.EndsWith("modifyQuota.do")).Form["jsonParam"]);
            Assert.Equal("T100|7|Q1|3200", sent["taskId"] + "|" + sent["userId"] + "|" + sent["quoteNo"] + "|" + sent["totalPremium"]);
            // The task centre asks the login client for the browser's registered handle.
            Assert.Contains("GetInsuranceBrowserHandle()", Client.Calls);
        });

        [Fact]
        public void Help() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            MainForm main = App.StartMain();
            string help = null;

            using (new Dialogs(handle: form =>
            {
                // The handler reads the help text; returning false leaves the window as it is,
                // unlike the batch handler.
                help = Priv.Get<TextBox>(form, "tbHelp").Text;
                return false;
            }))
                Priv.Click(main, "btnHelp_Click");

            Assert.StartsWith("出单工作台 2.1.0", help);
            Assert.Contains("批量上传", help);
        });

        [Fact]
        public void AccountManagement() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            World.OnHtml(App.Site("pa"), App.PolicyPage);
            World.OnSoap(call => Tuple.Create(1, "账号已更新"));
            MainForm main = App.StartMain();
            App.StartWeb(1);

            Priv.Click(main, "btnMng_Click");
            AccountMng mng = Ui.Open<AccountMng>();
            // Pumping lets the account window fill in its fields before they are read.
            Ui.Pump();
            Assert.Equal("user-a1", Priv.Get<TextBox>(mng, "tbUserName").Text);
            Priv.Get<TextBox>(mng, "tbPassword").Text = "new-pw";
            using (var dialogs = new Dialogs())
            {
                Priv.Click(mng, "btnSave_Click");
                Ui.WaitFor(() => dialogs.Texts.Count == 1, "save");
                Assert.Equal("账号已更新", dialogs.Last);
            }

            // Saving sends the account id, the user name and the new password as three SOAP
            // arguments.
            Assert.Equal(new[] { "a1", "user-a1", "new-pw" }, World.SoapCalls.Single().Args);
            // The new password must also replace both in-memory copies, in the current company
            // info and in the company and channel list.
            Assert.Equal("new-pw", MyApplication.CurInsCompInfo.UserPwdList[0].Password);
            Assert.Equal("new-pw", MyApplication.CompAndChannelResponse[0].channelList[0].detail[0].password);
        });

        [Fact]
        public void ClearDefaults() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            var config = new DefaultConfig("m007");
            // The default is saved to disk before start so the restore button has something to
            // clear.
            config.SetDefaultOption("1", "IE");
            config.Save();
            MainForm main = App.StartMain();

            // Cancelling the confirmation leaves the saved default as it was.
            using (new Dialogs(DialogResult.Cancel))
                Priv.Click(main, "btnRestoreConfig_Click");
            Assert.Equal("IE", new DefaultConfig("m007").GetDefaultOptionName("1"));
            using (var dialogs = new Dialogs(DialogResult.OK))
            {
                Priv.Click(main, "btnRestoreConfig_Click");
                Assert.StartsWith("这将会清除所有默认设置", dialogs.Last);
            }
            Assert.Null(new DefaultConfig("m007").GetDefaultOptionName("1"));
            // Confirming removes both the stored defaults and the default.ini file under local
            // application data.
            Assert.False(File.Exists(Path.Combine(Ui.LocalAppData, "Insurance", "default.ini")));

            // With no user known (the login client was not running at the start), they go all the same.
            config.SetDefaultOption("1", "IE");
            MyApplication.UserInfo = null;
            using (new Dialogs(DialogResult.OK))
                Priv.Click(main, "btnRestoreConfig_Click");
            Assert.False(File.Exists(Path.Combine(Ui.LocalAppData, "Insurance", "default.ini")));
        });

        [Fact]
        public void BackToInsuranceCentreAndTaskJump() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            World.OnHtml(App.Site("pa"), App.PolicyPage);
            MainForm main = App.StartMain();
            App.StartWeb(1);
            Assert.IsType<CsExWBFrom>(main.ActiveMdiChild);

            // The company label and the task centre's jump send WM_COPYDATA to the registered window.
            App.Tool(main, "lbCompAndChannel").PerformClick();
            Assert.IsType<InsuranceAppForm>(main.ActiveMdiChild);
            // The using block disposes the task form after its jump has been sent.
            using (var task = new TaskForm())
                Priv.Call(task, "gotoTaskCenter", "T100");
            // A message that is neither is dropped.
            var other = new WindowsApi.COPYDATASTRUCT { dwData = (IntPtr)5, lpData = "T200", cData = 5 };
            WindowsApi.SendMessage((int)main.Handle, WindowsApi.WM_COPYDATA, 0, ref other);
            // Pump(100) gives the sent message time to be handled.
            Ui.Pump(100);

            // Skip(1) drops the startWeb script from App.StartWeb, so only the two scripts from
            // the messages remain and the unknown message adds none.
            Assert.Equal(new[] { "helperapi_gotoIns();", "refeshManualQuotePage('T100')" }, App.Portal.ExecutedScripts.Skip(1));

            // With the login client failing, the label says so and the program goes on.
            Client.Down = true;
            using (var dialogs = new Dialogs())
            {
                App.Tool(main, "lbCompAndChannel").PerformClick();
                // Assert.Single checks that the failing client produces exactly one dialog.
                Assert.Contains("登录客户端故障", Assert.Single(dialogs.Texts));
            }
        });

        [Fact]
        public void ExitAsksThenTellsClient() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            MainForm main = App.StartMain();
            InsuranceAppForm app = Ui.Open<InsuranceAppForm>();

            using (var dialogs = new Dialogs(DialogResult.Cancel))
            {
                app.Close();
                Assert.Equal(new[] { "确定退出 出单工作台?" }, dialogs.Texts);
            }
            Assert.False(app.IsDisposed);
            // The GetClientHandle calls are counted before the confirmed exit, so exactly one more
            // call is expected.
            int asked = Client.Calls.Count(c => c == "GetClientHandle()");
            using (new Dialogs(DialogResult.OK))
            {
                app.Close();
                Ui.Pump();
            }
            Assert.Equal(asked + 1, Client.Calls.Count(c => c == "GetClientHandle()"));
            // The main window is either disposed or hidden once the insurance centre closes.
            Assert.True(main.IsDisposed || !main.Visible);

            // With the login client failing, the exit goes through all the same.
            main = App.StartMain();
            Client.Down = true;
            using (new Dialogs(DialogResult.OK))
            {
                Ui.Open<InsuranceAppForm>().Close();
                Ui.Pump();
            }
            Assert.True(main.IsDisposed || !main.Visible);
        });

        [Fact]
        public void PortalKeys() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            // The key assertions below run with the test setting turned on.
            Client.Settings.IsTest = true;
            App.StartMain();
            ChromiumWebBrowser browser = App.Portal;

            Priv.Call(browser, "OnKeyDown", new KeyEventArgs(Keys.F2));
            Assert.True(Ui.Open<InsuranceAppForm>().AddressBar.Visible);
            // Counting requests first means that exactly one more request shows F5 reloaded the
            // portal.
            int loads = World.Requests.Count;
            Priv.Call(browser, "OnKeyDown", new KeyEventArgs(Keys.F5));
            Ui.WaitFor(() => World.Requests.Count == loads + 1, "reload");
            Priv.Call(browser, "OnKeyDown", new KeyEventArgs(Keys.F12));
            Ui.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.Text.StartsWith("开发者工具")), "dev tools");
        });

        [Fact]
        public void DownloadSaved() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            // The GUID keeps the file name from matching anything already in the Downloads folder.
            string name = "policy-" + Guid.NewGuid().ToString("N") + ".xls";
            World.On("/files/", r =>
            {
                Reply reply = Reply.Text("policy data", "application/vnd.ms-excel");
                reply.Headers.Add(new KeyValuePair<string, string>("Content-Disposition", "attachment; filename=" + name));
                return reply;
            });
            App.StartMain();
            // The download is expected under the user profile's Downloads folder with the name
            // from Content-Disposition.
            string saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", name);
            try
            {
                App.Portal.Load(World.Url + "/files/report");
                Ui.WaitFor(() => File.Exists(saved), "download");
                Ui.Pump();
                // The file is read only after pumping messages, so the browser's handlers can
                // finish with it first.
                Assert.Equal("policy data", File.ReadAllText(saved));
                // Showing it in Explorer is Windows only.
                Ui.Errors.Clear();
            }
            finally
            {
                // The saved file is deleted even if an assert fails.
                File.Delete(saved);
            }
        });
    }
}

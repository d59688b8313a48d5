/*
 * Checks the insurance browser's rules end to end under xunit: each test runs on the UI thread
 * through Ui.Run and signs the shared FakeClient in. It then puts canned pages, SOAP answers or a
 * proxy on the test servers (World, Vpn), drives forms through their private members with Priv,
 * and collects message boxes with Dialogs. State shared across a test lives in the FakeClient
 * singleton, MyApplication's static current insurer and the per-user DefaultConfig and CacheData
 * stores on disk. Most tests therefore sign in, set servers and saved defaults, then start the
 * main form, and only then act and assert.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using InsuranceHelper;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;
using Xunit;
using static InsuranceBrowser.Tests.TestServer;

namespace InsuranceBrowser.Tests
{
    /// <summary>The rules, branches and error paths the program's jobs rest on.</summary>
    public class RulesTests
    {
        /// <summary>
        /// The one FakeClient all tests share, so SignIn and edits to Companies change the same
        /// object that later calls in the test read.
        /// </summary>
        private static FakeClient Client => FakeClient.Instance;

        // Mono's WCF client can wait for its reply on the UI thread's synchronization context, which
        // the waiting call blocks until the timeout.
        [Fact]
        public void ClientCallsFromUiThreadAnswer() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            // The cast works because WCF proxies implement IContextChannel, and the five-second
            // OperationTimeout turns a hang into a failed assertion instead of a stuck run.
            IClientService client = WcfServer.GetSevice();
            // The program calls the client on its UI thread (MainForm_Load, the company label, exit).
            ((IContextChannel)client).OperationTimeout = TimeSpan.FromSeconds(5);
            // The hang comes now and then: fifty calls meet it.
            for (int i = 0; i < 50; i++)
                Assert.Single(client.GetCompAndChannelResponse());
        });

        /// <summary>Insurer 1 (pa): channel 10 with one URL; channel 20 with URL u2 (VPN proxy, accounts a2, a3) and URL u3 (no account).</summary>
        private static void TwoChannels(Action<DefaultConfig> defaults = null)
        {
            Client.SignIn("pa");
            insurDetailInfo u3 = FakeClient.Detail("u3", "pa", null);
            u3.compUrls = App.Site("pa") + "login?u=u3&amp;x=1";
            string port = Vpn.Port.ToString();
            compAndChannelResponse comp = Client.Companies[0];
            // Keeps channel 10 from the signed-in company and appends channel 20. Its two u2
            // entries share a URL id but carry accounts a2 and a3 behind the local VPN proxy port,
            // which later tests expect to appear as one URL with both accounts.
            comp.channelList = new[] { comp.channelList[0], new channelResponse { channelId = 20, channelName = "渠道B",
                detail = new[] { FakeClient.Detail("u2", "pa", "a2", "127.0.0.1", port), FakeClient.Detail("u2", "pa", "a3", "127.0.0.1", port), u3 } } };
            World.OnHtml(App.Site("pa"), App.PolicyPage);
            // Defaults are written for user m007 before StartMain, so the program finds them when
            // it first reads the store.
            var config = new DefaultConfig("m007");
            defaults?.Invoke(config);
            config.Save();
            App.StartMain();
        }

        /// <summary>
        /// Saved u3 opens channel 20 with no proxy (null), no accounts and no dialog. Saved u9 is
        /// not in channel 20, so the first URL u2 is used: refusing the VPN leaves Proxy empty
        /// rather than null, with two accounts and one dialog.
        /// </summary>
        [Theory]
        [InlineData("u3", "u3|null|0|0")]    // saved: no question; u3 has no proxy and no account
        [InlineData("u9", "u2||2|1")]        // gone: the first URL, whose VPN question is answered No
        public void SavedChannelAndUrlOpenWithoutAsking(string savedUrl, string expected) => Ui.Run(() =>
        {
            TwoChannels(c => { c.SetDefaultChannel("1", "20"); c.SetDefaultUrl("20", savedUrl); });
            // Every message box is answered No and its text is collected.
            using (var dialogs = new Dialogs(DialogResult.No))
            {
                App.StartWeb(1);
                InsCompInfo comp = MyApplication.CurInsCompInfo;
                Assert.Equal(20, comp.ChannelId);
                Assert.Equal(expected, comp.UrlId + "|" + (comp.Proxy ?? "null") + "|" + comp.UserPwdList.Count + "|" + dialogs.Texts.Count);
                // The expected u3 URL has a plain ampersand where TwoChannels stored "&amp;", so
                // the program must unescape it.
                Assert.Equal(savedUrl == "u3" ? App.Site("pa") + "login?u=u3&x=1" : App.Site("pa") + "login?u=u2", comp.CompUrl);
            }
        });

        [Fact]
        public void UnsavedChoicesAreAskedSavedAndProxyOffered() => Ui.Run(() =>
        {
            TwoChannels();
            // Index 1 picks channel 20 in the channel list, then index 0 picks u2 in that
            // channel's URL list, in the order the forms open.
            int[] choices = { 1, 0 };
            int next = 0;
            // The handler claims only UrlSelect forms; every other box, including the VPN
            // question, gets the Yes answer.
            using (var dialogs = new Dialogs(DialogResult.Yes, form =>
            {
                // The channel, then the URL: the given item, "save as default" ticked.
                if (!(form is UrlSelect select))
                    return false;
                select.comboBox.SelectedIndex = choices[next++];
                Priv.Get<CheckBox>(select, "cbDefault").Checked = true;
                Priv.Click(select, "btnOK_Click");
                return true;
            }))
            {
                App.StartWeb(1);
                Assert.Equal("请选择渠道", dialogs.Texts[0]);
                Assert.StartsWith("是否连接服务器VPN代理?", dialogs.Last);
            }

            Assert.Equal("127.0.0.1:" + Vpn.Port, MyApplication.CurInsCompInfo.Proxy);
            // Waits until the VPN server itself receives the login page request, which shows the
            // browser really goes through the proxy.
            Ui.WaitFor(() => Vpn.Requests.Any(r => r.Url.AbsoluteUri == App.Site("pa") + "login?u=u2"), "the page through the VPN proxy");
            Assert.Equal(new[] { "a2", "a3" }, MyApplication.CurInsCompInfo.UserPwdList.Select(a => a.AccountID));
            var saved = new DefaultConfig("m007");
            // Read back from disk: channel 20 for insurer 1 and URL u2 for channel 20, saved
            // because the default box was ticked.
            Assert.Equal("20|u2", saved.GetDefaultChannelId("1") + "|" + saved.GetDefaultUrlId("20"));
        });

        [Fact]
        public void PortalOpensByTheSavedOption() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            var config = new DefaultConfig("m007");
            // With option IEToolBar saved for insurer 1, startWeb takes the IE toolbar path
            // instead of opening an embedded tab.
            config.SetDefaultOption("1", "IEToolBar");
            config.Save();
            MainForm main = App.StartMain();

            // Calls startWeb through the portal page's ClientObject bridge, the same way a click
            // on the portal would.
            App.Portal.ExecuteScriptAsync("ClientObject.startWeb(1)");
            Ui.WaitFor(() => Client.Calls.Contains("StartIE(True)"), "IE toolbar start");
            Assert.Contains("SaveInfo(保险1," + App.Site("pa") + "login?u=u1)", Client.Calls);
            // No CsExWBFrom child, so no embedded browser tab was opened.
            Assert.DoesNotContain(main.MdiChildren, f => f is CsExWBFrom);

            // With the login client failing, the right menu's IE浏览器 says so and the program goes on.
            Client.Down = true;
            using (var dialogs = new Dialogs())
            {
                Priv.Click(Ui.Open<InsuranceAppForm>(), "menuStartIEToolBar_Click");
                Assert.Contains("登录客户端故障", Assert.Single(dialogs.Texts));
            }
        });

        [Fact]
        public void BadStartArgumentIsShownAndPortalOpens() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            // An empty portal login page is enough for the insurance centre to open.
            World.OnHtml("/portal/zhushouLogin.do", "<html></html>");
            using (var dialogs = new Dialogs())
            {
                // The start argument is URL-encoded JSON cut off after its first key, so it can't
                // be parsed. One message shows, the portal still opens, and no current insurer is
                // set.
                new MainForm(new[] { "%7B%22CompName%22%3A" }).Show();
                Ui.WaitFor(() => Ui.Open<InsuranceAppForm>() != null, "insurance centre");
                Assert.Single(dialogs.Texts);
            }
            Assert.Null(MyApplication.CurInsCompInfo);
        });

        [Fact]
        public void ToolbarSpacerTakesTheRestOfTheWidth() => Ui.Run(() =>
        {
            Client.SignIn("pa");
            World.OnHtml(App.Site("pa"), App.PolicyPage);
            MainForm main = App.StartMain();
            App.StartWeb(1);    // the toolbar shows on an insurer tab
            var strip = Priv.Get<ToolStrip>(main, "panelTop");
            ToolStripItem spacer = App.Tool(main, "lbSplit");
            // The room left over is the strip width minus one, minus the width and horizontal
            // margins of every other available item; the spacer should take exactly that.
            Func<int> rest = () => strip.Width - 1 - strip.Items.Cast<ToolStripItem>().Where(i => i != spacer && i.Available).Sum(i => i.Width + i.Margin.Horizontal);

            main.Size = new System.Drawing.Size(1200, 700);
            Ui.Pump();
            Assert.Equal(rest(), spacer.Width);
            // 批量上传 appears: the spacer gives up its room.
            new CacheData("m007").Add(new CacheData.Item { Title = "t", Method = "save", Args = new[] { "{}", "", "{}" } });
            main.checkData();
            Assert.True(App.Tool(main, "btnSubmitAll").Available);
            Assert.Equal(rest(), spacer.Width);
            main.Size = new System.Drawing.Size(300, 700);
            Ui.Pump();
            // At 300 pixels wide the spacer is held at 5 pixels rather than shrinking to the
            // leftover room.
            Assert.Equal(5, spacer.Width);
        });

        /// <summary>
        /// Code -1 clears the state label and shows the server's message. Code 2 and an empty list
        /// both show the no-data text. A non-JSON page leaves the loading text. A number where an
        /// object is expected shows the Json.NET error in the label.
        /// </summary>
        [Theory]
        [InlineData("({\"code\":-1,\"msg\":\"请重新登录\"})", "", "请重新登录")]
        [InlineData("({\"code\":2,\"msg\":\"x\"})", "没有数据!", null)]
        [InlineData("({\"code\":0,\"data\":[]})", "没有数据!", null)]
        [InlineData("<html>502 Bad Gateway</html>", "正在获取信息...", null)]
        [InlineData("({\"code\":0,\"data\":[1]})", "获取任务失败: Cannot access child value on Newtonsoft.Json.Linq.JValue.", null)]
        public void TaskListReplies(string reply, string state, string message) => Ui.Run(() =>
        {
            Client.SignIn("pa");
            Client.FillMyApplication();
            // Every task-list request gets this case's reply, wrapped in parentheses as the real
            // reply is.
            World.On("http://uat.quote-platform.example/bxtx_manage_v3/v3/queryUserToDoTask.do", r => Reply.Text(reply));
            using (var dialogs = new Dialogs())
            {
                var task = new TaskForm();
                task.Show();
                var label = Priv.Get<Label>(task, "lbState");
                // Under Mono the reply can be handled on the loading thread itself (InvokeRequired is
                // false until the form's handle is made), so the label may change before the message shows.
                Ui.Until(() => message != null ? dialogs.Texts.Count > 0 : label.Text != "正在获取信息...", 3000);

                Assert.Equal(state, label.Text);
                Assert.Equal(message == null ? new string[0] : new[] { message }, dialogs.Texts);
                // The task table stays hidden in every case, since no reply here holds a usable
                // task.
                Assert.False(Priv.Get<Control>(task, "table1").Visible);
            }
        });

        /// <summary>
        /// The login host itself and one of its subdomains get the filled user and password. A host
        /// that only ends with the same letters, without a dot before them, gets nothing.
        /// </summary>
        [Theory]
        [InlineData("http://cx.chinahuanong.com.cn/", "user-a1;pwd-a1")]
        [InlineData("http://a.cx.chinahuanong.com.cn/", "user-a1;pwd-a1")]
        [InlineData("http://xcx.chinahuanong.com.cn/", "")]
        public void XhncxPasswordOnlyOnItsLoginHost(string site, string expected) => Ui.Run(() =>
        {
            Client.SignIn("xhncx");
            Client.Companies[0].channelList[0].detail[0].compUrls = site + "login";
            World.OnHtml(site, "<html><head><title>登录</title></head><body><input id=\"userName\"><input type=\"password\"></body></html>");
            App.StartMain();

            App.Portal.ExecuteScriptAsync("ClientObject.startWeb(1)");
            ChromiumWebBrowser browser = null;
            // Waits for the browser form and for its page title to match the served login page, so
            // the page's script bridge is ready.
            Ui.WaitFor(() => Ui.Open<ChromiumForm>() != null && (browser = Priv.Get<ChromiumWebBrowser>(Ui.Open<ChromiumForm>(), "webBrowser"))?.Title == "登录", "login page");
            Ui.Pump();
            var answer = browser.EvaluateScriptAsync("ClientObject.InputPwd()");
            Ui.WaitFor(() => answer.IsCompleted, "InputPwd");

            Assert.Equal(expected, answer.Result.Result);
            // CanInput is expected true exactly when nothing was filled.
            Assert.Equal(expected == "", LoginPage.CanInput);
        });

        /// <summary>An upload window with insurer 1 chosen, as SubmitWin finds MyApplication on an insurer tab.</summary>
        private static SubmitWin Upload(string touBaoNo, string baoDanNo, string type, bool mustYsNo = false)
        {
            Client.SignIn("pa");
            // MustYsNo makes the pre-receipt number a required field.
            Client.Settings.MustYsNo = mustYsNo;
            Client.FillMyApplication();
            // Sets the current insurer directly instead of opening an insurer tab.
            MyApplication.CurInsCompInfo = new InsCompInfo { CompId = 1, CompName = "保险1", ChannelId = 10, ClientCode = "pa", CompUrl = App.Site("pa") };
            var sub = new SubmitWin { TouBaoNo = touBaoNo, BaoDanNo = baoDanNo, InsuranceType = type };
            sub.Show();
            return sub;
        }

        /// <summary>
        /// The cases are: no policy and no proposal number; a proposal number with no type; a
        /// policy number while the pre-receipt number is required.
        /// </summary>
        [Theory]
        [InlineData("", "", "0", false, "请输入保单号或投保单号")]
        [InlineData("TB1", "", "", false, "请选择险种")]
        [InlineData("", "BD1", "1", true, "请输入预收号")]
        public void UploadNeedsItsFields(string touBaoNo, string baoDanNo, string type, bool mustYsNo, string message) => Ui.Run(() =>
        {
            SubmitWin sub = Upload(touBaoNo, baoDanNo, type, mustYsNo);
            using (var dialogs = new Dialogs())
            {
                Priv.Click(sub, "btnSubmit_Click");
                Assert.Equal(new[] { message }, dialogs.Texts);
            }
            // Failed checks stop the upload before any request reaches the test server.
            Assert.Empty(World.Requests);
        });

        [Fact]
        public void UnreachablePlatformKeepsTheUpload() => Ui.Run(() =>
        {
            SubmitWin sub = Upload("", "BD7", "1");
            // The server URL points at a free port where nothing listens, so the upload's call
            // cannot connect.
            MyApplication.CustomizeInfo.ServerUrl = "http://127.0.0.1:" + FreePort() + "/CompClientService";
            int told = 0;
            // Counting the handler shows it runs once even though the upload failed.
            sub.Handler = () => told++;
            using (var dialogs = new Dialogs())
            {
                Priv.Click(sub, "btnSubmit_Click");
                Ui.WaitFor(() => sub.IsDisposed, "upload");
                Assert.StartsWith("无法连接平台", dialogs.Last);
            }

            CacheData.Item kept = new CacheData("m007").Load().Single();
            // The kept item is a save with three arguments; its first argument's JSON holds
            // baoDanNo BD7 and insuranceType 1.
            Assert.Equal("save|3|BD7|1", kept.Method + "|" + kept.Args.Length + "|" + App.Fields(kept.Args[0], "baoDanNo", "insuranceType"));
            Assert.Equal(1, told);
        });

        [Fact]
        public void PlatformRefusalIsShownAndNotKept() => Ui.Run(() =>
        {
            SubmitWin sub = Upload("", "BD7", "0");
            // Every SOAP call is answered with code 0 and the given refusal text.
            World.OnSoap(call => Tuple.Create(0, "保单号重复"));
            using (var dialogs = new Dialogs())
            {
                Priv.Click(sub, "btnSubmit_Click");
                Ui.WaitFor(() => dialogs.Texts.Count == 1, "answer");
                Assert.Equal("上传失败: 保单号重复", dialogs.Last);
            }
            Assert.False(sub.IsDisposed);
            // A refused upload stays open and is not cached for a later retry.
            Assert.False(new CacheData("m007").CheckData());
        });

        /// <summary>
        /// gsc always asks for the policy number first. dh asks only when its page has no frames;
        /// with two frames the upload window opens with empty fields.
        /// </summary>
        [Theory]
        [InlineData("gsc", 0, true)]
        [InlineData("dh", 0, true)]
        [InlineData("dh", 2, false)]
        public void SomeSitesAskThePolicyNumberFirst(string clientCode, int frames, bool asks) => Ui.Run(() =>
        {
            Client.SignIn(clientCode);
            World.OnHtml(App.Site(clientCode), "<html><body>" + string.Concat(Enumerable.Repeat("<iframe src=\"about:blank\"></iframe>", frames)) + "</body></html>");
            MainForm main = App.StartMain();
            App.StartWeb(1);

            Priv.Click(main, "btnSubmit_Click");
            if (asks)
            {
                Select select = Ui.Open<Select>();
                // The host label shows the insurer's host with port 80.
                Assert.Equal(clientCode + ".insurer.example:80", Priv.Get<Label>(select, "lbHostValue").Text);
                Priv.Get<TextBox>(select, "tbBaoDanNo").Text = "BD5";
                Priv.Get<ComboBox>(select, "cbInsuranceType").SelectedIndex = 1;
                Priv.Click(select, "btnOK_Click");
            }
            SubmitWin sub = Ui.Open<SubmitWin>();
            Assert.Equal(asks ? "BD5|1" : "|", sub.BaoDanNo + "|" + sub.InsuranceType);
        });

        /// <summary>
        /// Both item match types end in the same unsupported co-insurance message and no upload
        /// window.
        /// </summary>
        [Theory]
        [InlineData("0", "<p>交强险</p><input id=\"baoDanNo\" value=\"JQ1\">")]
        [InlineData("1", "<p>商业险</p><input id=\"baoDanNo_0\" value=\"SY1\"><p>交强险</p><input id=\"baoDanNo_1\" value=\"JQ1\">")]
        public void CoInsuranceNeedsBothPoliciesAndTheCompany(string itemMatchType, string body) => Ui.Run(() =>
        {
            Client.SignIn("pa");
            Client.Companies[0].itemMatchType = itemMatchType;
            World.OnHtml(App.Site("pa"), "<html><body>" + body + "</body></html>");
            MainForm main = App.StartMain();
            App.StartWeb(1);

            using (var dialogs = new Dialogs())
            {
                Priv.Click(main, "SubForGB_Click");
                Assert.Equal(new[] { "暂不支持共保上传" }, dialogs.Texts);
            }
            Assert.Null(Ui.Open<SubmitWin>());
        });

        [Fact]
        public void StoresAreKeptPerUser() => Ui.Run(() =>
        {
            var mine = new DefaultConfig("m1");
            mine.SetDefaultUrl("10", "u1");
            mine.SetDefaultAccount("u1", "a1");
            mine.Save();
            // Saving m2 must not drop m1's entries, although both users share one default.ini.
            new DefaultConfig("m2").Save();
            mine = new DefaultConfig("m1");
            mine.ClearDefaultUrl("10");
            mine.Save();
            // The cleared URL reads empty, m1's account stays, and m2 has no account of its own.
            Assert.Equal("|a1|", new DefaultConfig("m1").GetDefaultUrlId("10") + "|" + new DefaultConfig("m1").GetDefaultAccountId("u1") + "|" + new DefaultConfig("m2").GetDefaultAccountId("u1"));
            // The file the IE toolbar's 清除默认 deletes.
            Assert.True(File.Exists(Path.Combine(Ui.LocalAppData, "Insurance", "default.ini")));

            new CacheData("m1").Add(new CacheData.Item { Title = "t1", Method = "save", Args = new[] { "w", "h", "e" } });
            new CacheData("m1").Add(new CacheData.Item { Title = "t2", Method = "saveMore", Args = new[] { "w0", "w1", "h0", "h1", "e" } });
            Assert.False(new CacheData("m2").CheckData());
            var kept = new CacheData("m1").Load();
            // Removing the first item by its Id leaves t2 with its five arguments in their order.
            new CacheData("m1").Remove(kept[0].Id);
            Assert.Equal("t2:saveMore:w0,w1,h0,h1,e", string.Join(";", new CacheData("m1").Load().Select(i => i.Title + ":" + i.Method + ":" + string.Join(",", i.Args))));
        });

        // The portal keeps one DefaultConfig for its life while LoginPage and 清除默认 make their own.
        [Fact]
        public void DefaultsAreNotWrittenBackByAnOlderInstance() => Ui.Run(() =>
        {
            var portal = new DefaultConfig("m1");
            // This account is set on a second instance without a Save call, yet it must survive
            // the older portal instance's Save.
            new DefaultConfig("m1").SetDefaultAccount("u1", "a1");
            portal.SetDefaultOption("1", "IE");
            portal.Save();
            Assert.Equal("a1|IE", new DefaultConfig("m1").GetDefaultAccountId("u1") + "|" + new DefaultConfig("m1").GetDefaultOptionName("1"));
            // After Delete, the portal's next Save must bring back neither the account nor its own
            // option; the portal instance also reads its option as empty.
            new DefaultConfig("m1").Delete();
            portal.Save();
            Assert.Equal("|", new DefaultConfig("m1").GetDefaultAccountId("u1") + "|" + portal.GetDefaultOptionName("1"));
        });
    }
}

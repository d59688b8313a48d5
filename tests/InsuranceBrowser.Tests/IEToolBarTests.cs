/*
 * Runs the IE toolbar band inside a hosted browser, with a fake login client and a local test
 * server, and checks what the band shows, fills in and uploads. IEWindow acts as the host: it
 * sites the band on the browser, sizes it from its band info, shows it, and then navigates and
 * waits for pages. Each test first calls Chosen to sign the client in, pick the company and
 * register its pages. It then acts through the band's click handlers or the page's script, and
 * reads the dialogs and SOAP calls that were recorded. Every test body runs inside Ui.Run, and all
 * waiting goes through Ui.WaitFor and Ui.Pump.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IETollBar;
using InsuranceHelper;
using InsuranceHelper.Database;
using mshtml;
using Newtonsoft.Json.Linq;
using SHDocVw;
using Xunit;

namespace InsuranceBrowser.Tests
{
    /// <summary>The IE toolbar band in Internet Explorer (JOBS.md 23).</summary>
    public class IEToolBarTests
    {
        /// <summary>
        /// Internet Explorer's part as 001_IEToolBar/example plays it: a window with the band above
        /// the browser; the band gets its site and size before it shows.
        /// </summary>
        private sealed class IEWindow : Form
        {
            /// <summary>
            /// The browser fills whatever space the band leaves.
            /// </summary>
            public readonly WebBrowserClass Browser = new WebBrowserClass { Dock = DockStyle.Fill };
            public readonly global::IEToolBar.IEToolBar Band = new global::IEToolBar.IEToolBar { Dock = DockStyle.Top };

            public IEWindow()
            {
                ClientSize = new Size(1000, 700);
                Controls.Add(Browser);
                // Adding the Fill browser before the Top band makes the band dock first, so the
                // browser gets only the area below it.
                Controls.Add(Band);
                ((IObjectWithSite)Band).SetSite(Browser);
                // DBIM_ACTUAL asks only for the band's actual size, and its y value becomes the
                // band's height before ShowDW, keeping the order site, then size, then show.
                var info = new DESKBANDINFO { dwMask = DESKBANDINFO.DBIM_ACTUAL };
                ((IDeskBand)Band).GetBandInfo(0, 0, ref info);
                Band.Height = info.ptActual.y;
                ((IDeskBand)Band).ShowDW(true);
                Show();
            }

            /// <summary>
            /// The cast gives null while no document is loaded, which Wait handles with ?. on the
            /// url.
            /// </summary>
            public HTMLDocument Page => (HTMLDocument)Browser.Document;

            /// <summary>Goes to the address; waits until the page it ends on has completed.</summary>
            public HTMLDocument Go(string url, string endsOn = null)
            {
                // Navigate takes its optional arguments by ref, so each needs its own variable,
                // and Type.Missing leaves them unset.
                object none = Type.Missing, none2 = none, none3 = none, none4 = none;
                Browser.Navigate(url, ref none, ref none2, ref none3, ref none4);
                // endsOn lets a caller wait on the page a redirect lands on, as with the start
                // page, instead of the address asked for.
                return Wait(endsOn ?? url);
            }

            public HTMLDocument Wait(string url)
            {
                // Both conditions are needed because ReadyState can still read complete for the
                // previous page before the new url appears.
                Ui.WaitFor(() => Browser.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE && Page?.url == url, "page " + url);
                // The short pump gives the band's handlers time to act on the finished page before
                // the test reads it.
                Ui.Pump(100);
                return Page;
            }

            /// <summary>
            /// Calls the band's handler method of that name through Priv, as a button click would.
            /// </summary>
            public void Click(string handler) => Priv.Click(Band, handler);
        }

        /// <summary>The company the login client chose for IE; its site has a sign-in page at /login and a policy at /policy.</summary>
        private static InsCompInfo Chosen(string clientCode = "pa")
        {
            FakeClient.Instance.SignIn(clientCode);
            FakeClient.Instance.Company = new InsCompInfo
            {
                CompId = 1, CompName = "保险1", ChannelId = 10, ChannelName = "渠道1", UrlId = "u1", ClientCode = clientCode, CompUrl = App.Site(clientCode) + "login",
                UserPwdList = new List<AccountInfo> { new AccountInfo { AccountID = "a1", UserName = "user-a1", Password = "pwd-a1" } }
            };
            // The username and password inputs are what the band fills from the first account in
            // UserPwdList.
            TestServer.World.OnHtml(App.Site(clientCode) + "login", "<html><body><form><input type=\"text\" id=\"username\" name=\"username\">"
                + "<input type=\"password\" id=\"password\" name=\"password\"></form></body></html>");
            TestServer.World.OnHtml(App.Site(clientCode) + "policy", App.PolicyPage);
            return FakeClient.Instance.Company;
        }

        private static string Value(HTMLDocument page, string id) => ((IHTMLInputElement)page.getElementById(id)).value;

        private static string Field(string json, string name) => (string)JObject.Parse(json)[name];

        /// <summary>上传 in the open SubmitWin; gives the message the platform's answer shows.</summary>
        private static string Upload(SubmitWin sub)
        {
            // Dialogs records the text of the message boxes shown while it is in scope.
            using (var dialogs = new Dialogs())
            {
                Priv.Click(sub, "btnSubmit_Click");
                Ui.WaitFor(() => dialogs.Texts.Count > 0, "upload");
                return dialogs.Last;
            }
        }

        [Fact]
        public void ToolbarInIE() => Ui.Run(() =>
        {
            Chosen();
            // The answer echoes the baoDanNo sent in the first argument's JSON, so the shown
            // message proves which policy number was uploaded.
            TestServer.World.OnSoap(call => Tuple.Create(1, "已保存 " + Field(call.Args[0], "baoDanNo")));
            var ie = new IEWindow();
            // The labels show company and channel, the signed-in user, and the version.
            Assert.Equal(new[] { "保险1 - 渠道1", "张三 _ C001", "出单工作台 2.1.0" },
                new[] { "lbCompAndChannel", "lbUser", "lbVersion" }.Select(name => Priv.Get<ToolStripItem>(ie.Band, name).Text));

            // The policy page gets the toolbar's 上传数据 button, whose script calls window.myExtension.
            ie.Go(App.Site("pa") + "policy").getElementById("insuranceHelperSubmit").click();
            SubmitWin sub = Ui.Open<SubmitWin>();
            // All four values are read from the policy page, with 0 as the insurance type.
            Assert.Equal("TB001|BD001|0|京A12345", string.Join("|", sub.TouBaoNo, sub.BaoDanNo, sub.InsuranceType, sub.CarNo));
            Assert.Equal("已保存 BD001", Upload(sub));

            // Single fails on zero or several calls, so exactly one save must have happened.
            TestServer.SoapCall save = TestServer.World.SoapCalls.Single();
            Assert.Equal(App.Site("pa") + "policy", Field(save.Args[0], "url"));
            Assert.Contains("id=\"baoDanNo\"", save.Args[1]);
            // The third argument carries the login client's details: client code, user and company
            // id.
            Assert.Equal("pa|张三|1", Field(save.Args[2], "clientCode") + "|" + Field(save.Args[2], "qdyName") + "|" + Field(save.Args[2], "companyId"));
        });

        [Fact]
        public void StartPageOpensTheSiteSignedInAndHomeNeedsTheClient() => Ui.Run(() =>
        {
            InsCompInfo comp = Chosen();
            // The start page has only a title, and the band is expected to move on from it to the
            // company's sign-in page.
            TestServer.World.OnHtml("/ie/start", "<html><head><title>c20b1fdf-21a0-40ae-abbc-b41aab9ce480</title></head></html>");
            var ie = new IEWindow();

            // The page the login client opens IE on hands over to the company's sign-in page, filled once.
            HTMLDocument login = ie.Go(TestServer.World.Url + "/ie/start", comp.CompUrl);
            // The band asks the login client for a flag, passing the browser's window handle.
            Assert.Contains("GetFlag(" + ie.Browser.HWND + ")", FakeClient.Instance.Calls);
            Assert.Equal("user-a1|pwd-a1", Value(login, "username") + "|" + Value(login, "password"));
            // After the first fill, CanInput is off, so the page is filled only once.
            Assert.False(LoginPage.CanInput);

            // 主页 goes back there and fills it again.
            ie.Go(App.Site("pa") + "policy");
            ie.Click("btnHome_Click");
            Assert.Equal("user-a1", Value(ie.Wait(comp.CompUrl), "username"));

            // With the login client gone, the band asks to sign in first and does nothing else.
            FakeClient.Instance.ClientHandle = IntPtr.Zero;
            ie.Go(App.Site("pa") + "policy");
            // Each prompt is answered with Cancel, so both clicks must ask once and start nothing.
            using (var dialogs = new Dialogs(DialogResult.Cancel))
            {
                ie.Click("btnHome_Click");
                ie.Click("btnSubmit_Click");
                Assert.Equal(2, dialogs.Texts.Count(t => t == "当前未登录或未连接出单工作台, 是否现在登录?"));
            }
            // The pause gives any stray navigation or window time to appear before the test checks
            // that none did.
            Ui.Pump(300);
            Assert.Equal(App.Site("pa") + "policy", ie.Page.url);
            Assert.Null(Ui.Open<SubmitWin>());
        });

        [Fact]
        public void PageScriptCallsFillTheUploadAndShowThePrice() => Ui.Run(() =>
        {
            Chosen();
            TestServer.World.OnSoap(call => Tuple.Create(1, "已保存"));
            var ie = new IEWindow();
            IHTMLWindow2 window = ie.Go(App.Site("pa") + "policy").parentWindow;

            // Submit2 trims its arguments, so ' T2 ' arrives as T2.
            window.execScript("window.myExtension.Submit2(' T2 ', ' B2 ', '1', '王五', '沪C3')");
            SubmitWin first = Ui.Open<SubmitWin>();
            Assert.Equal("T2|B2|1|王五|沪C3", string.Join("|", first.TouBaoNo, first.BaoDanNo, first.InsuranceType, first.ApplyMan, first.CarNo));
            // A second call replaces the open SubmitWin instead of opening another, and the date
            // is trimmed too.
            window.execScript("window.myExtension.Submit3('T3', 'B3', '0', '赵六', '沪D4', ' 2024-06-01 ')");
            SubmitWin sub = Ui.Open<SubmitWin>();
            Assert.True(first.IsDisposed);
            Assert.Equal("B3|赵六|沪D4|2024-06-01", string.Join("|", sub.BaoDanNo, sub.ApplyMan, sub.CarNo, sub.InputDate));
            // Submit4 leaves the rest to the page's inputs and carries the page's extra data.
            window.execScript("window.myExtension.Submit4('T4', 'B4', '0', '{\"seat\":5}')");
            sub = Ui.Open<SubmitWin>();
            // The applicant is not among Submit4's arguments, so it comes from the policy page's
            // inputs.
            Assert.Equal("B4|李四", sub.BaoDanNo + "|" + sub.ApplyMan);
            Upload(sub);
            Assert.Equal("{\"seat\":5}", Field(TestServer.World.SoapCalls.Single().Args[0], "otherInfo"));

            string price = null;
            // The callback records the text of the price box in each dialog it receives.
            using (new Dialogs(handle: f => (price = Priv.Get<TextBox>(f, "tbPrice").Text) == null))
                window.execScript("window.myExtension.SavePrice('{\"total\":3200}')");
            // The price JSON is shown indented by two spaces, with CRLF line breaks.
            Assert.Equal("{\r\n  \"total\": 3200\r\n}", price);

            // The site goes to Chrome, and this IE window closes.
            window.execScript("window.myExtension.StartOtherWebbrowser()");
            // The login client is given the company's sign-in address.
            Assert.Contains("StartChrome(" + App.Site("pa") + "login)", FakeClient.Instance.Calls);
            Ui.WaitFor(() => ie.IsDisposed, "IE closed");
        });

        [Fact]
        public void UploadButtonsPickTheDialogForThePage() => Ui.Run(() =>
        {
            Chosen("gsc");
            TestServer.World.OnHtml(App.Site("gsc") + "gb", "<html><body><input id=\"baoDanNo_0\" value=\"SY01\"><input id=\"baoDanNo_1\" value=\"JQ01\"></body></html>");
            TestServer.World.OnSoap(call => Tuple.Create(1, "共保已保存"));
            var ie = new IEWindow();

            // gsc's pages show no policy to read: its number is asked for first.
            ie.Go(App.Site("gsc") + "policy");
            ie.Click("btnSubmit_Click");
            // The Select dialog gets the site's host and port.
            Assert.Equal("gsc.insurer.example:80", Ui.Open<Select>().Host);
            using (var dialogs = new Dialogs())
            {
                ie.Click("btnSubForGB_Click");
                // On a page without the joint-policy inputs, the joint upload shows only this
                // message.
                Assert.Equal(new[] { "暂不支持共保上传" }, dialogs.Texts);
            }

            ie.Go(App.Site("gsc") + "gb");
            // The gb page has two inputs, and their values become the two policy numbers.
            ie.Click("btnSubForGB_Click");
            Assert.Equal("共保已保存", Upload(Ui.Open<SubmitWin>()));
            TestServer.SoapCall call = TestServer.World.SoapCalls.Single();
            // A joint upload goes through saveMore, with each policy's JSON in its own argument.
            Assert.Equal("saveMore|SY01|JQ01", call.Operation + "|" + Field(call.Args[0], "baoDanNo") + "|" + Field(call.Args[1], "baoDanNo"));
        });
    }
}

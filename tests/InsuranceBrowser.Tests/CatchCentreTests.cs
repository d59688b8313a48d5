/*
 * Drives the catch centre form through whole user scenarios against a scripted test server, then
 * checks both what the table shows and what the server received. Each test signs the fake client
 * in with Open and acts through Act. Act answers the windows an action opens inside a Dialogs
 * scope, passes Ui.WaitFor a check on the form's private isLoading flag, and returns the window
 * texts. Some catchers can't sign in here; tests reach them through FailedSignIn and give them
 * session state by reflection. Uploads are checked from World.SoapCalls or from the last SOAP
 * envelope the server received.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using InsuranceBrowser.CatchPolicy;
using InsuranceHelper.CatchPolicy;
using Newtonsoft.Json.Linq;
using Xunit;
using ZXCL.WinFormUI;
using XRow = XPTable.Models.Row;

namespace InsuranceBrowser.Tests
{
    /// <summary>The catch centre (JOBS.md 17-20) and the catchers it drives.</summary>
    public class CatchCentreTests
    {
        private static TestServer World => TestServer.World;
        /// <summary>
        /// Set once, as yyyy-MM-dd. Portal rows carry it as inputDate, and the portal's list
        /// returns only rows whose inputDate equals both startDate and endDate, so the expectations
        /// require the catcher to query today alone.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>
        /// The Renbao portal (the protocol of stubs/Platform/RenbaoPortal.cs) on the test server: one
        /// session by cookie, a captcha per sign-in, two departments, a list of two rows a page, details.
        /// </summary>
        private sealed class Portal
        {
            /// <summary>
            /// Open sets the first account's compUrls to Site + "login.html", so the catcher starts
            /// here, and the constructor routes every request under Site to Serve.
            /// </summary>
            public const string Site = "http://zbtf.insurer.example/renbao/";
            /// <summary>The last code given out, and codes typed into the dialogs before it.</summary>
            public string Captcha;
            /// <summary>
            /// Reply dequeues from here first, so a test can queue wrong codes. Once the queue is
            /// empty, Reply types Captcha, the latest code, which is the one that signs in.
            /// </summary>
            public readonly Queue<string> Typed = new Queue<string>();
            /// <summary>
            /// One JObject per policy, with policyNo, plateNo, insured, kind, inputDate and dept.
            /// List and detail requests see only the rows of the session's current dept.
            /// </summary>
            public readonly List<JObject> Policies;
            /// <summary>
            /// session is the RBSID cookie value now valid, pending is the code still waiting for a
            /// login, and dept is the session's department; a null dept means not logged in.
            /// </summary>
            private string session, pending, dept;

            /// <param name="policies">"policyNo|plate|insured|kind", in department D1 unless "|D2" follows.</param>
            public Portal(params string[] policies)
            {
                // Each spec is split on '|' and spliced into relaxed JSON with single-quoted
                // values, so its parts must not hold a single quote. For example, "P2|京A2|x|0|D2"
                // gives policyNo P2, kind 0 and dept D2, while a four-part spec gets D1.
                Policies = policies.Select(x => x.Split('|')).Select(p => JObject.Parse("{policyNo:'" + p[0] + "',plateNo:'" + p[1] + "',insured:'" + p[2]
                    + "',kind:'" + p[3] + "',inputDate:'" + Today + "',dept:'" + (p.Length > 4 ? p[4] : "D1") + "'}")).ToList();
                World.On(Site, Serve);
            }

            /// <summary>
            /// Forgets the session without telling the client. The next request with the old cookie
            /// then counts as unknown and, outside captcha and login, gets the code 99 reply.
            /// </summary>
            public void EndSession() => session = null;

            /// <summary>
            /// The form fields of every recorded request to one portal page, oldest first; tests
            /// count them to see how often the catcher logged in or chose a department.
            /// </summary>
            public List<NameValueCollection> Posts(string page) => World.Requests.Where(r => r.Path == "/renbao/" + page).Select(r => r.Form).ToList();

            public bool Reply(Form form) => Answer(form, Typed.Count > 0 ? Typed.Dequeue() : Captcha);

            private TestServer.Reply Serve(TestServer.Request r)
            {
                // code takes pending before it is cleared just below, so a login can use only the
                // code of a captcha fetched right before it. Any request in between, or a second
                // login, finds pending null and gets code 2.
                string page = r.Path.Substring("/renbao/".Length), code = pending;
                NameValueCollection form = r.Form;
                // A request is known only while a session exists and its Cookie header carries
                // that session's RBSID value.
                bool known = session != null && (r.Headers["Cookie"] ?? "").Contains("RBSID=" + session);
                pending = null; // a code counts once
                if (page == "captcha.do")
                {
                    var reply = new TestServer.Reply { ContentType = "image/png", Body = Png() };
                    // Only an unknown request gets a new session cookie. A known one keeps its
                    // department on the next line, while a new session starts with none and must
                    // log in again.
                    if (!known)
                        reply.Headers.Add(new KeyValuePair<string, string>("Set-Cookie", "RBSID=" + (session = Guid.NewGuid().ToString("N")) + "; Path=/renbao/"));
                    dept = known ? dept : null;
                    // Random.Next(1000, 10000) gives 1000 to 9999, so the code always has four
                    // digits. It becomes both pending, for the next login, and Captcha, for Reply
                    // and the assertions.
                    pending = Captcha = new Random().Next(1000, 10000).ToString();
                    return reply;
                }
                if (page == "login.do")
                {
                    // The code is checked before the password, so a wrong code gives code '2' even
                    // when the password is also wrong. A good login puts the session in D1 and
                    // offers both departments.
                    if (!known || code == null || form["captcha"] != code)
                        return Json("{success:false,code:'2',msg:'验证码错误'}");
                    if (form["username"] != "user-a1" || form["password"] != "pwd-a1")
                        return Json("{success:false,code:'1',msg:'用户名或密码错误'}");
                    dept = "D1";
                    return Json("{success:true,departments:[{code:'D1',name:'一部'},{code:'D2',name:'二部'}]}");
                }
                // Every other page needs a known session that has logged in, else it gets code 99.
                if (!known || dept == null)
                    return Json("{success:false,code:'99',msg:'会话已失效'}");
                if (page == "selectDept.do")
                {
                    dept = form["deptCode"];
                    return Json("{success:true}");
                }
                // Detail and list both search only the current department, so a D2 policy is not
                // found until the catcher has selected D2.
                List<JObject> mine = Policies.Where(p => (string)p["dept"] == dept).ToList();
                JObject found = mine.FirstOrDefault(x => (string)x["policyNo"] == form["policyNo"]);
                if (page == "policy/detail.do")
                    return Json(found == null ? "{success:false,code:'404',msg:'本机构下未找到保单: " + form["policyNo"] + "'}" : "{success:true,data:" + found + "}");
                // plateNo and insured are substring matches: "京A" takes 京A11111 and 京A22222 but
                // not 京B33333, and an empty field matches every row. Both fields must be posted,
                // since string.Contains throws on null.
                List<JObject> rows = mine.Where(p => ((string)p["plateNo"]).Contains(form["plateNo"]) && ((string)p["insured"]).Contains(form["insured"])
                    && (string)p["inputDate"] == form["startDate"] && (string)p["inputDate"] == form["endDate"]).ToList();
                int pageNo = int.Parse(form["pageNo"]);
                // Two rows a page, and totalPage = max(1, (count + 1) / 2). Three matching rows
                // give 2 pages, page 2 being Skip(2).Take(2), the third row alone; no rows give
                // one empty page. A missing pageNo makes int.Parse throw.
                return Json(new JObject { ["success"] = true, ["pageNo"] = pageNo, ["totalPage"] = Math.Max(1, (rows.Count + 1) / 2),
                    ["rows"] = new JArray(rows.Skip((pageNo - 1) * 2).Take(2)) }.ToString());
            }
        }

        /// <summary>The user's answer to the captcha (the code) and to the upload options (OK).</summary>
        private static bool Answer(Form form, string code)
        {
            // The captcha window gets the code typed into tbCode before its OK handler runs; the
            // upload options window is only confirmed. Any other window is left alone, and false
            // tells the caller it was not answered here.
            if (form is ValidateCodeForm)
                Priv.Get<TextBox>(form, "tbCode").Text = code;
            if (form is ValidateCodeForm || form is SubmitWinForCatch)
                Priv.Click(form, "btnOK_Click");
            return form is ValidateCodeForm || form is SubmitWinForCatch;
        }

        /// <summary>
        /// Tests write relaxed JSON with bare keys and single quotes. Parsing and reprinting sends
        /// the catcher standard JSON and makes a malformed reply throw in the test itself.
        /// </summary>
        private static TestServer.Reply Json(string json) => TestServer.Reply.Text(JToken.Parse(json).ToString(), "application/json");

        /// <summary>
        /// A blank 60 by 20 PNG; its content is never read, because codes are typed from Captcha.
        /// </summary>
        private static byte[] Png()
        {
            using (var image = new Bitmap(60, 20))
            using (var png = new MemoryStream())
            {
                image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                return png.ToArray();
            }
        }

        /// <summary>The catch centre of a signed-in user whose one company, channel and account are the given insurer's.</summary>
        private static CatchPolicyForm Open(string clientCode = "zbtf", bool pureData = false, params InsuranceHelper.WebReference.compAndChannelResponse[] companies)
        {
            // All of this happens before CatchPolicyForm is created. Companies are replaced only
            // when some are given. Whichever list is used needs a first company with a first
            // channel and account, which always gets the Portal's login page as compUrls, whatever
            // the client code.
            FakeClient.Instance.SignIn(clientCode);
            FakeClient.Instance.Companies = companies.Length > 0 ? companies : FakeClient.Instance.Companies;
            FakeClient.Instance.Companies[0].channelList[0].detail[0].compUrls = Portal.Site + "login.html";
            FakeClient.Instance.User.pureDataUpload = pureData;
            FakeClient.Instance.FillMyApplication();
            var form = new CatchPolicyForm();
            form.Show();
            return form;
        }

        private static CatchPolicyForm SignIn(Portal portal, bool pureData = false)
        {
            CatchPolicyForm form = Open(pureData: pureData);
            // Choosing the first company starts its sign-in and portal.Reply answers the captcha,
            // so the form comes back logged in with the session in D1.
            Choose(form, "cbCompany", 0, portal.Reply);
            return form;
        }

        /// <summary>
        /// The centre on an account whose sign-in fails here (it needs IE's engine to encrypt the
        /// password); the catcher it made stays, as after any failed sign-in.
        /// </summary>
        private static CatchPolicyForm FailedSignIn(string clientCode, out ICatchPolicy catcher)
        {
            CatchPolicyForm form = Open(clientCode);
            // Any code will do: the sign-in fails after it.
            Assert.StartsWith("登录异常", Choose(form, "cbCompany", 0, f => Answer(f, "1234")).Last());
            // The catcher built for the failed sign-in is read from the form's private catchPolicy
            // field, so the test can call it or give it session state directly.
            catcher = Priv.Get<ICatchPolicy>(form, "catchPolicy");
            return form;
        }

        /// <summary>The user's action, the windows it opens answered; waits for the work it starts and gives those windows' texts.</summary>
        private static List<string> Act(CatchPolicyForm form, Action action, Func<Form, bool> dialogs = null, DialogResult answer = DialogResult.OK)
        {
            using (var shown = new Dialogs(answer, dialogs))
            {
                // The Dialogs scope spans both the action and the wait, so windows that open while
                // the started work runs are answered too; Texts holds them in order.
                action();
                Ui.WaitFor(() => !Priv.Get<bool>(form, "isLoading"), "catch centre at rest", 20000);
                Ui.Pump(100);
                return shown.Texts;
            }
        }

        /// <summary>
        /// Handlers named lb… are LinkLabel handlers and get LinkLabelLinkClickedEventArgs with no
        /// link; the others get EventArgs.Empty, and the form is always the sender. So
        /// "btQuery_Click" gets EventArgs.Empty and "lbImport_LinkClicked" gets the link arguments.
        /// </summary>
        private static List<string> Click(CatchPolicyForm form, string handler, Func<Form, bool> dialogs = null, DialogResult answer = DialogResult.OK) =>
            Act(form, () => Priv.Call(form, handler, form, handler.StartsWith("lb") ? new LinkLabelLinkClickedEventArgs(null) : EventArgs.Empty), dialogs, answer);

        /// <summary>
        /// Setting SelectedIndex, rather than calling a handler, goes through the box's own change
        /// event, the path a user's pick takes.
        /// </summary>
        private static List<string> Choose(CatchPolicyForm form, string box, int index, Func<Form, bool> dialogs = null) =>
            Act(form, () => Combo(form, box).SelectedIndex = index, dialogs);

        /// <summary>
        /// Cells are addressed by column: 1 is the row's check box, 7 its upload link and 8 its
        /// state. So column 7 uploads one row and column 8 opens its log.
        /// </summary>
        private static void ClickCell(CatchPolicyForm form, int row, int column, Func<Form, bool> dialogs) =>
            Act(form, () => Mouse.ClickCell(form.table, row, column), dialogs);

        /// <summary>Records each operation log (MsgBox) that opens, which Dialogs then closes; other windows go to <paramref name="next"/>.</summary>
        private static Func<Form, bool> Logs(List<string> logs, Func<Form, bool> next)
        {
            // seen makes each MsgBox count once however often the handler is asked about it, so a
            // test can wait for logs.Count to reach a number.
            var seen = new HashSet<Form>();
            return f =>
            {
                if (f is MsgBox && seen.Add(f))
                    logs.Add(((MsgBox)f).Msg);
                return !(f is MsgBox) && next(f);
            };
        }

        private static ZComboBox Combo(CatchPolicyForm form, string name) => Priv.Get<ZComboBox>(form, name);

        private static string[] Items(ZComboBox box) => box.Items.Cast<object>().Select(x => x.ToString()).ToArray();

        private static IEnumerable<XRow> Rows(CatchPolicyForm form) => form.table.TableModel.Rows.Cast<XRow>();

        /// <summary>The rows as shown: number, policy, plate, insured, type, date.</summary>
        private static string[] Shown(CatchPolicyForm form) =>
            Rows(form).Select(r => string.Join("|", new[] { 0, 2, 3, 4, 5, 6 }.Select(c => r.Cells[c].Text))).ToArray();

        private static string[] Column(CatchPolicyForm form, int column) => Rows(form).Select(r => r.Cells[column].Text).ToArray();

        private static void Check(CatchPolicyForm form, params int[] rows)
        {
            // Each click on column 1 toggles that row's box, which the co-insurance test relies
            // on; rows are clicked in the order given.
            foreach (int row in rows)
                Mouse.ClickCell(form.table, row, 1);
        }

        /// <summary>
        /// Reads one top-level value of a JSON text as a string. It gives null when the key is
        /// absent and throws when the text is not JSON.
        /// </summary>
        private static string Field(string json, string name) => (string)JToken.Parse(json)[name];

        /// <summary>Argument i of the last upload to the platform (a null one is left out of the envelope).</summary>
        private static string Uploaded(int i)
        {
            var doc = new System.Xml.XmlDocument();
            // Last throws if nothing has been posted to the SOAP path yet; the //argN path finds
            // that element at any depth of the envelope.
            doc.LoadXml(World.Requests.Last(r => r.Path == "/CompClientService").Body);
            return doc.SelectSingleNode("//arg" + i)?.InnerText;
        }

        [Fact]
        public void PortalSignIn() => Ui.Run(() =>
        {
            var portal = new Portal();
            CatchPolicyForm form = Open("zbtf", false, FakeClient.Insurer(1, "zbtf", FakeClient.Detail("u1", "zbtf", "a1"), FakeClient.Detail("u2", "zbtf", null)),
                FakeClient.Insurer(2, "gsc"));
            // Two insurers are given, yet the company box must list only 保险1; of its two accounts,
            // only the one built with an account name must appear in the account box.
            Assert.Equal(new[] { "保险1" }, Items(Combo(form, "cbCompany")));

            Image captcha = null;
            Choose(form, "cbCompany", 0, f =>
            {
                // The captcha == null guard refreshes the picture only in the first captcha
                // window. That second captcha.do replaces pending, so the login must carry its
                // code, portal.Captcha.
                if (f is ValidateCodeForm && captcha == null)
                {
                    // A click on the picture fetches a new captcha, whose code then signs in.
                    var picture = Priv.Get<PictureBox>(f, "CodePicture");
                    captcha = picture.Image;
                    Priv.Call(picture, "OnClick", EventArgs.Empty);
                }
                return portal.Reply(f);
            });

            Assert.Equal("渠道1", Combo(form, "cbChannel").Text);
            Assert.Equal(new[] { "网址u1 - 账号a1" }, Items(Combo(form, "cbAccount")));
            Assert.NotNull(captcha);
            // Two captcha requests: the one the window opened with and the one the click on its
            // picture made.
            Assert.Equal(2, World.Requests.Count(r => r.Path == "/renbao/captcha.do"));
            NameValueCollection login = portal.Posts("login.do").Single();
            Assert.Equal(new[] { "user-a1", "pwd-a1", portal.Captcha }, new[] { login["username"], login["password"], login["captcha"] });
            Assert.True(form.cbDepartment.Visible);
            Assert.Equal(new[] { "D1/一部", "D2/二部" }, Items(form.cbDepartment));

            // No Act or wait here: selectDept.do with D2 must already have been posted by the time
            // setting SelectedIndex returns.
            form.cbDepartment.SelectedIndex = 1;
            Assert.Equal("D2", portal.Posts("selectDept.do").Single()["deptCode"]);
        });

        [Fact]
        public void SignInFailuresAndUnsupportedAccount() => Ui.Run(() =>
        {
            var portal = new Portal();
            CatchPolicyForm form = Open();
            // The account keeps its user name but gets a wrong password, so the portal answers
            // code 1 once the captcha is right.
            FakeClient.Instance.Companies[0].channelList[0].detail[0].password = "wrong";

            // A wrong code is asked again; a wrong password ends the sign-in with the portal's reason.
            portal.Typed.Enqueue("0000");
            // Trace: the first window gets the queued 0000, so the login gets code 2 and the form
            // asks again. The second window gets the real Captcha, so the login gets code 1 and
            // the form stops with the portal's message. That makes four window texts, two logins
            // and no department box.
            Assert.Equal(new[] { "请输入验证码", "验证码错误, 请重新输入", "请输入验证码", "登录失败: 用户名或密码错误" }, Choose(form, "cbCompany", 0, portal.Reply));
            Assert.False(form.cbDepartment.Visible);
            Assert.Equal(2, portal.Posts("login.do").Count);

            // A cancelled captcha fails Taipingyang's sign-in.
            World.On("http://issue.cpic.com.cn/ecar/auth/getCaptchaImage", r => new TestServer.Reply { ContentType = "image/png", Body = Png() });
            FailedSignIn("tpy", out ICatchPolicy taipingyang);
            // Login called directly, with every window answered Cancel, must return false.
            using (new Dialogs(DialogResult.Cancel))
                Assert.False(taipingyang.Login());

            // An account of a client code with no catcher.
            form = Open("pa", false, FakeClient.Insurer(1, "pa", FakeClient.Detail("u1", "lpa", "a1")));
            // Choosing this company must show the not-supported message and nothing else.
            Assert.Equal(new[] { "暂不支持, 敬请期待!" }, Choose(form, "cbCompany", 0));
        });

        [Fact]
        public void Query() => Ui.Run(() =>
        {
            // All five policies are in D1. With plate "京A" and the padded customer name, P1, P2
            // and P3 match; P4 fails on the plate and P5 on the insured. Three rows make two
            // pages, the posted insured is trimmed, and kind 0 shows as 商业 and 1 as 交强.
            var portal = new Portal("P1|京A11111|李四|0", "P2|京A11111|李四|1", "P3|京A22222|李四|0", "P4|京B33333|李四|0", "P5|京A44444|王五|0");
            CatchPolicyForm form = SignIn(portal);
            form.tbCarNo.Text = "京A";
            form.tbCustomer.Text = " 李四 ";

            Click(form, "btQuery_Click");

            Assert.Equal(new[] { "1|P1|京A11111|李四|商业|" + Today, "2|P2|京A11111|李四|交强|" + Today, "3|P3|京A22222|李四|商业|" + Today }, Shown(form));
            Assert.Equal(new[] { "1|京A|李四|" + Today, "2|京A|李四|" + Today },
                portal.Posts("policy/list.do").Select(f => f["pageNo"] + "|" + f["plateNo"] + "|" + f["insured"] + "|" + f["startDate"]));
        });

        [Fact]
        public void RenbaoSignsInAgainWhenTheSessionIsGone() => Ui.Run(() =>
        {
            // P2 is the only D2 policy, so listing it proves the catcher went back to D2 after
            // signing in again.
            var portal = new Portal("P1|京A1|李四|0", "P2|京A2|李四|0|D2");
            World.OnSoap(call => Tuple.Create(1, "ok"));
            CatchPolicyForm form = SignIn(portal);
            form.cbDepartment.SelectedIndex = 1;
            // The cookie the catcher holds is now stale, so its next list request gets code 99.
            portal.EndSession();

            // The list asks for the captcha again, goes back to the department chosen, and lists once.
            Click(form, "btQuery_Click", portal.Reply);
            Assert.Equal(new[] { "P2" }, Column(form, 2));
            // Two logins: the first sign-in and the one after the session ended. selectDept is
            // posted once for the user's choice and once on re-entry.
            Assert.Equal(2, portal.Posts("login.do").Count);
            Assert.Equal(new[] { "D2", "D2" }, portal.Posts("selectDept.do").Select(f => f["deptCode"]));

            // So does a detail.
            portal.EndSession();
            // The only row, P2, is uploaded after the session ended again, which takes a third
            // login before the detail can be read.
            ClickCell(form, 0, 7, portal.Reply);
            Assert.Equal("成功", form.table.TableModel.Rows[0].Cells[8].Text);
            Assert.Equal("P2", Field(World.SoapCalls.Single().Args[0], "policyNo"));
            Assert.Equal(3, portal.Posts("login.do").Count);
        });

        /// <summary>An .xls/.xlsx with the given first column (null: no row).</summary>
        private static string Workbook(string extension, params string[] firstColumn)
        {
            // Only ".xls" gets the binary HSSF format; any other extension, ".XLSM" included, gets
            // an XSSF workbook saved under that name.
            NPOI.SS.UserModel.IWorkbook book = extension == ".xls" ? (NPOI.SS.UserModel.IWorkbook)new NPOI.HSSF.UserModel.HSSFWorkbook() : new NPOI.XSSF.UserModel.XSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = book.CreateSheet("保单");
            // Row i of the sheet holds firstColumn[i]. A null skips that row entirely, while " "
            // makes a row whose cell is blank.
            for (int i = 0; i < firstColumn.Length; i++)
                if (firstColumn[i] != null)
                    sheet.CreateRow(i).CreateCell(0).SetCellValue(firstColumn[i]);
            // A new GUID names each temp file, so runs never share one; Import deletes it after
            // use.
            string path = Path.Combine(Path.GetTempPath(), "catch-" + Guid.NewGuid().ToString("N") + extension);
            using (var file = File.Create(path))
                book.Write(file);
            return path;
        }

        /// <summary>导入, the file picked in the file dialog as the user picks it.</summary>
        private static void Import(CatchPolicyForm form, string path)
        {
            Click(form, "lbImport_LinkClicked", f =>
            {
                // The file dialog is found by its "File name:" label and "Open" button; the name
                // box is the combo box whose top is nearest the label's.
                Label label = f.Controls.OfType<Label>().Single(l => l.Text == "File name:");
                f.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First().Text = path;
                f.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                return true;
            });
            // Deleted only after Click returns, that is, after the import has finished with the
            // file.
            File.Delete(path);
        }

        [Fact]
        public void ImportPolicyNumbers() => Ui.Run(() =>
        {
            var portal = new Portal("P1|京A1|李四|0", "P2|京A2|李四|1");
            World.OnSoap(call => Tuple.Create(1, "ok"));
            CatchPolicyForm form = SignIn(portal);

            // The header cell is not imported; each number becomes a row showing only its number,
            // and the table panel is shown.
            Import(form, Workbook(".xlsx", "保单号", "P1", "P2"));

            Assert.Equal(new[] { "1|P1||||", "2|P2||||" }, Shown(form));
            Assert.True(Priv.Get<Panel>(form, "plTable").Visible);
            // The imported numbers are what the rows upload.
            ClickCell(form, 1, 7, portal.Reply);
            // Row 1 is P2. Its upload reads P2's detail, and the type sent, 1, is P2's kind from
            // the portal, not something the import supplied.
            Assert.Equal("P2", portal.Posts("policy/detail.do").Single()["policyNo"]);
            Assert.Equal("1", Field(World.SoapCalls.Single().Args[2], "insuranceType"));
        });

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        [InlineData(".XLSM")]
        public void ImportSkipsHeaderAndBlankRows(string extension) => Ui.Run(() =>
        {
            var portal = new Portal("P1|京A1|李四|0", "P4|京A4|李四|0");
            World.OnSoap(call => Tuple.Create(1, "ok"));
            CatchPolicyForm form = SignIn(portal);

            // Sheet row 0 is the header, 1 is P1, 2 is absent, 3 is blank and 4 is P4. Blank rows
            // are skipped, but the numbers shown are 1 and 4, the sheet rows the numbers came
            // from.
            Import(form, Workbook(extension, "保单号", "P1", null, " ", "P4"));

            Assert.Equal(new[] { "1|P1||||", "4|P4||||" }, Shown(form));
            // Each row uploads its own number, whatever blank rows stood above it.
            form.table.TableModel.Rows[0].Cells[1].Checked = form.table.TableModel.Rows[1].Cells[1].Checked = true;
            Click(form, "lbAllSubmit_LinkClicked", portal.Reply);
            // Detail requests for P1 then P4 show that each row uploads its own number.
            Assert.Equal(new[] { "P1", "P4" }, portal.Posts("policy/detail.do").Select(f => f["policyNo"]));
            Assert.Equal(new[] { "成功", "成功" }, Column(form, 8));
        });

        [Fact]
        public void Uploads() => Ui.Run(() =>
        {
            var portal = new Portal("P1|京A1|李四|0", "P2|京A1|李四|1", "P3|京B2|王五|0");
            // The platform refuses P3 with code 0 and accepts the others.
            World.OnSoap(call => Field(call.Args[0], "policyNo") == "P3" ? Tuple.Create(0, "保单已存在") : Tuple.Create(1, "已保存"));
            CatchPolicyForm form = SignIn(portal);
            // No plate or customer is typed, so the empty filters match all three rows: one page
            // of two and one of one.
            Click(form, "btQuery_Click");
            var logs = new List<string>();
            Func<Form, bool> answer = Logs(logs, portal.Reply);

            // One row through its upload link: the platform refuses it, and its log opens.
            ClickCell(form, 2, 7, answer);
            // Row 2 is P3, so its upload is refused and its log opens.
            Ui.WaitFor(() => logs.Count == 1, "log");
            TestServer.SoapCall save = World.SoapCalls.Single();
            Assert.Equal("save", save.Operation);
            // The ext JSON of that save carries P3's kind 0, the platform's company code, the
            // seller's name and id, and the company, channel and client code of the account in
            // use.
            Assert.Equal("0|C001|张三|7|1|10|zbtf", string.Join("|", new[] { "insuranceType", "compCode", "qdyName", "qdyId", "companyId", "channelId", "clientCode" }
                .Select(k => Field(save.Args[2], k))));
            Assert.StartsWith("保单已存在", logs[0]);
            // Only the refused row gets a state; the others stay blank.
            Assert.Equal(new[] { "", "", "失败" }, Column(form, 8));

            // Select-all, then the batch: successes uncheck, the refused one stays checked.
            Priv.Get<CheckBox>(form, "cbAllSelect").Checked = true;
            Assert.All(Rows(form), r => Assert.True(r.Cells[1].Checked));
            Click(form, "lbAllSubmit_LinkClicked", portal.Reply);
            // Skip(1) passes over the single-row upload; the batch sends rows in table order, P3
            // included again.
            Assert.Equal(new[] { "P1", "P2", "P3" }, World.SoapCalls.Skip(1).Select(c => Field(c.Args[0], "policyNo")));
            Assert.Equal(new[] { "成功", "成功", "失败" }, Column(form, 8));
            // Rows that uploaded are unchecked, while the refused one stays checked so it can be
            // sent again.
            Assert.Equal(new[] { false, false, true }, Rows(form).Select(r => r.Cells[1].Checked));

            // A state cell opens its log.
            ClickCell(form, 1, 8, answer);
            // Row 1, P2, opens a log that starts with the platform's reply.
            Assert.StartsWith("已保存", logs.Last());
        });

        [Fact]
        public void UploadsThePlatformFailsTwiceShowAsFailed() => Ui.Run(() =>
        {
            var portal = new Portal("P1|京A1|李四|0", "P2|京A2|李四|1");
            // Every SOAP call fails on the server side.
            World.OnSoap(call => throw new InvalidOperationException("平台故障"));
            CatchPolicyForm form = SignIn(portal);
            Click(form, "btQuery_Click");
            var logs = new List<string>();

            // The upload link and the batch each try twice, then mark the row failed and go on.
            ClickCell(form, 0, 7, Logs(logs, portal.Reply));
            Ui.WaitFor(() => logs.Count == 1, "log");
            Priv.Get<CheckBox>(form, "cbAllSelect").Checked = true;
            Click(form, "lbAllSubmit_LinkClicked", portal.Reply);

            // Six calls: one row by its link and two by the batch, each tried twice.
            Assert.Equal(6, World.SoapCalls.Count);
            Assert.Equal(new[] { "失败", "失败" }, Column(form, 8));
            Assert.All(form.table.ColumnModel.Columns.Cast<XPTable.Models.Column>(), c => Assert.True(c.Sortable));
        });

        [Fact]
        public void CoInsuranceNeedsTwoRowsOfOnePlateAndSendsCommercialFirst() => Ui.Run(() =>
        {
            // Row 0 is the compulsory J1 and row 1 the commercial S1 on the same plate; S2 has
            // another plate.
            var portal = new Portal("J1|京A1|李四|1", "S1|京A1|李四|0", "S2|京B2|李四|0");
            World.OnSoap(call => Tuple.Create(1, "共保已保存"));
            CatchPolicyForm form = SignIn(portal);
            Click(form, "btQuery_Click");

            using (var dialogs = new Dialogs(handle: portal.Reply))
            {
                // Checks toggle. {0} gives "choose two"; adding 1 and 2 makes three, "choose two"
                // again; clicking 1 leaves 0 and 2, whose plates differ. Clicking 2 then 1 leaves
                // 0 and 1, one plate, so the co-insurance window opens and the pair uploads.
                foreach (int[] rows in new[] { new[] { 0 }, new[] { 1, 2 }, new[] { 1 }, new[] { 2, 1 } })
                {
                    Check(form, rows);
                    Priv.Call(form, "lbGongbaoSubmit_LinkClicked", form, new LinkLabelLinkClickedEventArgs(null));
                }
                Assert.Equal(new[] { "请选择两张保单", "请选择两张保单", "所选择的两张保单车牌不一致", "共保上传" }, dialogs.Texts);
            }

            TestServer.SoapCall call = World.SoapCalls.Single();
            Assert.Equal("saveMore", call.Operation);
            // The commercial S1 is sent first even though the compulsory J1 is the upper row.
            Assert.Equal(new[] { "S1", "J1" }, call.Args.Take(2).Select(a => Field(a, "policyNo")));
            // Both uploaded rows show success and are unchecked; S2 was never part of the upload.
            Assert.Equal(new[] { "成功", "成功", "" }, Column(form, 8));
            Assert.Equal(new[] { false, false, false }, Rows(form).Select(r => r.Cells[1].Checked));
        });

        [Fact]
        public void PureDataUploadAsksFirstAndTakesTheUserAsSeller() => Ui.Run(() =>
        {
            var portal = new Portal("P1|京A1|李四|0", "P2|京A2|李四|1");
            World.OnSoap(call => Tuple.Create(1, "已保存"));
            CatchPolicyForm form = SignIn(portal, pureData: true);
            Click(form, "btQuery_Click");
            // The pure-data link appears because the user was opened with pureDataUpload set.
            Assert.True(Priv.Get<LinkLabel>(form, "lbsubmitOnlyData").Visible);
            Check(form, 1);

            // Answering No to the confirmation must send nothing.
            Click(form, "lbsubmitOnlyData_LinkClicked", answer: DialogResult.No);
            Assert.Empty(World.SoapCalls);
            Assert.Equal(new[] { "确定上传纯数据?" }, Click(form, "lbsubmitOnlyData_LinkClicked", answer: DialogResult.Yes));

            TestServer.SoapCall save = World.SoapCalls.Single();
            // P2's upload marks isPureData 1, keeps its type 1 and names the signed-in user as
            // ddyName.
            Assert.Equal("P2|1|1|张三", Field(save.Args[0], "policyNo") + "|" + string.Join("|", new[] { "isPureData", "insuranceType", "ddyName" }.Select(k => Field(save.Args[2], k))));
            Assert.Equal(new[] { "", "成功" }, Column(form, 8));
            Assert.False(form.table.TableModel.Rows[1].Cells[1].Checked);
        });

        /// <summary>Pingan's portal is HTTPS only: its requests reach the test server as plain HTTP, host kept.</summary>
        private sealed class PlainHttp : DelegatingHandler
        {
            /// <summary>
            /// Every request goes through the test server as proxy. SendAsync first turns it into
            /// plain HTTP on port 80, so the proxied request keeps its host and path, which
            /// World.On's http registration matches.
            /// </summary>
            public PlainHttp() : base(new HttpClientHandler { Proxy = new WebProxy(World.Url), UseProxy = true }) { }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
            {
                // UriBuilder keeps host, path and query; only the scheme and port change.
                request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = "http", Port = 80 }.Uri;
                return base.SendAsync(request, token);
            }
        }

        [Fact]
        public void PinganListPagesDetailAndRoleFallback() => Ui.Run(() =>
        {
            const string site = "http://icorepnbs.pingan.com.cn/icore_pnbs/";
            var rows = new[] { "P1|京A1|机动车商业保险", "P2|京A2|交强险", "P3|京A3|驾乘意外险" };
            World.On(site + "do/app/workbench/qryWaitTaskInfo", r =>
            {
                // By number only the partner-network role finds it; the list has two rows a page.
                JObject q = JObject.Parse(r.Body);
                // A list query, with no voucherNo, gets the rows two a page: page 1 is P1 and P2,
                // page 2 is P3. A query by number finds a row only when it carries
                // partnerWorknetCode.
                string[][] found = (q["voucherNo"] == null ? rows.Skip(2 * ((int)q["page"] - 1)).Take(2)
                    : q["partnerWorknetCode"] == null ? new string[0] : new[] { q["voucherNo"] + "|京A9|交强险" }).Select(x => x.Split('|')).ToArray();
                TestServer.Reply reply = Json("{pageIndex:" + (q["page"] ?? 1) + ",pageSize:2,datalist:["
                    + string.Join(",", found.Select(x => "{policyNo:'" + x[0] + "',vehicleLicenceCode:'" + x[1] + "',productName:'" + x[2] + "',insuredName:'李四',dateInput:'2024-05-01'}")) + "]}");
                // For each row in order, the digest header gives voucherNo as V plus the policy
                // number and digestKey as K plus it, for example VP2 and KP2 for P2.
                reply.Headers.Add(new KeyValuePair<string, string>("x-iCore_fa-digest",
                    "{\"datalist\":[" + string.Join(",", found.Select(x => "{\"voucherNo\":{\"val\":\"V" + x[0] + "\",\"digestKey\":\"K" + x[0] + "\"}}")) + "]}"));
                return reply;
            });
            // The detail page echoes its voucherNo and _u query values, so its text shows which
            // voucher and key the catcher used.
            World.On(site + "quotationDetail.tpl", r => TestServer.Reply.Html("<html>保单 " + r.Query["voucherNo"] + " " + r.Query["_u"] + "</html>"));
            World.OnSoap(call => Tuple.Create(1, "已保存"));
            CatchPolicyForm form = FailedSignIn("pa", out ICatchPolicy pingan);
            // The session its sign-in leaves: the client, the account's role values and department.
            Priv.Set(pingan, "httpClient", new HttpClient(new PlainHttp()));
            pingan.GetType().GetProperty("roleValueList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(pingan, new Dictionary<string, string> { { "inputById", "UM1" }, { "agentCode", "" }, { "partnerWorknetCode", "PW1" }, { "dealerCodes", "" } });
            Priv.Set(pingan, "departmentCode", "DEP1");
            Priv.Set(pingan, "isLogined", true);
            Priv.Call(pingan, "initCbRole");
            form.tbCarNo.Text = "京A";

            // The customer box is empty, so the queries carry only the plate filter.
            Click(form, "btQuery_Click");

            // The product name decides the type: the commercial product shows 商业, 交强险 shows 交强,
            // and the accident product shows 未知.
            Assert.Equal(new[] { "1|P1|京A1|李四|商业|2024-05-01", "2|P2|京A2|李四|交强|2024-05-01", "3|P3|京A3|李四|未知|2024-05-01" }, Shown(form));
            // Two list queries, for pages 1 and 2, each with inputById UM1, department DEP1, the
            // plate and today.
            Assert.Equal(new[] { "1|UM1|DEP1|京A|" + Today, "2|UM1|DEP1|京A|" + Today }, World.Requests.Where(r => r.Path.EndsWith("qryWaitTaskInfo"))
                .Select(r => JObject.Parse(r.Body)).Select(q => q["page"] + "|" + q["inputById"] + "|" + q["departmentCode"] + "|" + q["vehicleLicenceCode"] + "|" + q["queryDateBegin"]));

            // A row's detail page is found by the voucher number and digest key of its list row.
            ClickCell(form, 1, 7, f => Answer(f, null));
            // Row 1 is P2. Its detail is fetched with VP2 and KP2 from its own digest entry, that
            // page goes up as arg1, and the ext carries type 1.
            Assert.Equal("<html>保单 VP2 KP2</html>|1", Uploaded(1) + "|" + Field(Uploaded(2), "insuranceType"));

            // By number (上传 beside the box): each role the account holds, in order, until one finds it.
            // Its worker leaves the label and the log to the UI thread.
            form.tbPolicy.Text = " P7 ";
            // With this on, WinForms throws when a control is touched from a thread other than its
            // own, so the test fails if the worker updates the label or opens the log off the UI
            // thread. The setting is static, so finally turns it off again.
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                // The two windows are the upload options and the log for 保险1.
                Assert.Equal(new[] { "上传数据", "操作日志 - 保险1" }, Click(form, "btSubmit_Click", f => Answer(f, null)));
            }
            finally
            {
                Control.CheckForIllegalCrossThreadCalls = false;
            }
            // Only by-number queries carry voucherNo. The first, under inputById UM1, finds
            // nothing; the second, under partnerWorknetCode PW1, finds P7. So the trimmed number
            // is tried once per role, in order, until a role finds it.
            Assert.Equal(new[] { "UM1", "PW1" }, World.Requests.Where(r => r.Body.Contains("voucherNo"))
                .Select(r => JObject.Parse(r.Body)).Select(q => (string)(q["inputById"] ?? q["partnerWorknetCode"])));
            // What was uploaded is P7's detail page, fetched with the VP7 and KP7 from its digest.
            Assert.Equal("<html>保单 VP7 KP7</html>", Uploaded(1));
        });

        [Fact]
        public void TaipingyangListPagesAndDetail() => Ui.Run(() =>
        {
            const string site = "http://issue.cpic.com.cn/ecar/";
            World.On(site + "quotationPolicy/queryQuotationPolicy", r =>
            {
                // Page 1 also holds a quotation not yet a policy (state 3) and a row with no policy number.
                int page = (int?)JObject.Parse(r.Body)["meta"]["pageNo"] ?? 1;
                // Page 1 holds P1, a state-3 quotation P0 and an empty row; page 2 holds P2. The
                // table must show only P1 and P2.
                return Json("{message:{code:'success'},meta:{pageNo:" + page + ",totalPage:2},result:" + (page == 1
                    ? "[{policyNo:'P1',quotationState:'5',licensePlate:'沪A1',insurant:'李四',recordedDate:'5-01',policyType:'0',quotationNo:'Q1'},{policyNo:'P0',quotationState:'3'},{}]"
                    : "[{policyNo:'P2',quotationState:'7',licensePlate:'沪A2',insurant:'李四',recordedDate:'5-02',policyType:'1',quotationNo:'Q2'}]") + "}");
            });
            // The payment record echoes the policy number, and the preview echoes the quotation
            // number, so the uploaded data shows which keys the catcher sent.
            World.On(site + "paymentrecord/query", r => Json("{pay:'" + JObject.Parse(r.Body)["redata"]["policyNo"] + "'}"));
            World.On(site + "quotationPreview/queryQuotationPreview", r => Json("{preview:'" + JObject.Parse(r.Body)["redata"]["quotationNo"] + "'}"));
            World.On(site + "auth/getCaptchaImage", r => new TestServer.Reply { ContentType = "image/png", Body = Png() });
            World.OnSoap(call => Tuple.Create(1, "已保存"));
            CatchPolicyForm form = FailedSignIn("tpy", out ICatchPolicy taipingyang);
            form.tbCustomer.Text = "李四";

            Click(form, "btQuery_Click");

            Assert.Equal(new[] { "1|P1|沪A1|李四|商业|5-01", "2|P2|沪A2|李四|交强|5-02" }, Shown(form));
            // The first query leaves pageNo out and the second asks for 2; both carry the insured
            // and today as the start date.
            Assert.Equal(new[] { "|李四|" + Today, "2|李四|" + Today }, World.Requests.Where(r => r.Path.EndsWith("queryQuotationPolicy"))
                .Select(r => JObject.Parse(r.Body)).Select(q => q["meta"]["pageNo"] + "|" + q["redata"]["insurant"] + "|" + q["redata"]["startDate"]));

            ClickCell(form, 1, 7, f => Answer(f, null));
            // arg0 is a JSON array: P2's payment record first, then the preview for its quotation
            // Q2.
            JArray data = JArray.Parse(Uploaded(0));
            Assert.Equal("P2|Q2|1", data[0]["pay"] + "|" + data[1]["preview"] + "|" + Field(Uploaded(2), "insuranceType"));
        });
    }
}

// Stands in for the Renbao (PICC) agent portal the catch centre signs in to: captcha, sign-in, department, policy list and detail, quote page.
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class RenbaoPortal
    {
        class Session
        {
            public string Captcha;
            public JObject Account;
            public string Dept;
        }

        static readonly Sessions<Session> sessions =
            new Sessions<Session>("RBSID", "/renbao/", TimeSpan.FromMinutes((int?)Program.Data["renbao"]["sessionMinutes"] ?? 20));
        static readonly Random random = new Random();
        static string lastCaptcha = "";

        static JObject Data => (JObject)Program.Data["renbao"];

        public static void Handle(HttpListenerContext ctx)
        {
            string page = ctx.Request.Url.AbsolutePath.Substring("/renbao/".Length);
            Session s = sessions.Get(ctx);
            switch (page)
            {
                case "":
                case "login.html":
                    LoginPage(ctx, null);
                    return;
                case "captcha.do":
                    Captcha(ctx, s);
                    return;
                case "tester/captcha":
                    // For the tester: the code of the last captcha image given out.
                    Web.Send(ctx, 200, "text/plain", lastCaptcha);
                    return;
                case "login.do":
                    var login = Web.Form(ctx);
                    JObject answer = Login(ctx, s, login);
                    // The page's form goes on to the quote page; the catch centre reads the JSON.
                    if (login["page"] == null)
                        Json(ctx, answer);
                    else if ((bool)answer["success"])
                        Web.Redirect(ctx, "quote.html");
                    else
                        LoginPage(ctx, (string)answer["msg"]);
                    return;
                case "logout.do":
                    sessions.End(ctx);
                    Json(ctx, new JObject { ["success"] = true });
                    return;
            }
            if (page == "quote.html")
            {
                if (s == null || s.Account == null)
                    Web.Redirect(ctx, "login.html");
                else
                    Web.Html(ctx, "中国人保 代理人平台 - 车险报价", "<h1>中国人保 代理人平台</h1>\n<p>当前用户: " + Web.Enc((string)s.Account["name"]) + "</p>\n"
                        + Quotes.Body("rb", (JObject)Data["quote"], Web.Query(ctx)));
                return;
            }
            NameValueCollection form = Web.Form(ctx);
            if (s == null || s.Account == null)
            {
                Json(ctx, Fail("99", "会话已失效, 请重新登录"));
                return;
            }
            if (page == "selectDept.do")
            {
                string code = form["deptCode"];
                if (!s.Account["departments"].Any(d => (string)d["code"] == code))
                {
                    Json(ctx, Fail("3", "无此机构: " + code));
                    return;
                }
                s.Dept = code;
                Json(ctx, new JObject { ["success"] = true, ["deptCode"] = code });
            }
            else if (page == "policy/list.do")
                Json(ctx, List(s, form));
            else if (page == "policy/detail.do")
                Json(ctx, Detail(s, form["policyNo"]));
            else
                Web.Send(ctx, 404, "text/plain", "人保平台没有 " + page);
        }

        static void LoginPage(HttpListenerContext ctx, string error)
        {
            Web.Html(ctx, "中国人保 代理人平台 - 登录",
                "<h1>中国人保 代理人平台</h1>\n" + (error == null ? "" : "<p class=\"error\">" + Web.Enc(error) + "</p>\n")
                + "<form method=\"post\" action=\"login.do\">\n<input type=\"hidden\" name=\"page\" value=\"1\">\n"
                + "<label>用户名</label><input type=\"text\" id=\"username\" name=\"username\">\n"
                + "<label>密码</label><input type=\"password\" id=\"password\" name=\"password\">\n"
                + "<label>验证码</label><input type=\"text\" id=\"captcha\" name=\"captcha\"><img src=\"captcha.do\" alt=\"验证码\">\n"
                + "<input type=\"submit\" value=\"登录\">\n</form>");
        }

        static JObject Fail(string code, string msg)
        {
            return new JObject { ["success"] = false, ["code"] = code, ["msg"] = msg };
        }

        static void Json(HttpListenerContext ctx, JObject answer)
        {
            Web.Send(ctx, 200, "application/json", answer.ToString(Newtonsoft.Json.Formatting.None));
        }

        /// <summary>A new code for the session (one is started if needed), drawn as a PNG.</summary>
        static void Captcha(HttpListenerContext ctx, Session s)
        {
            if (s == null)
            {
                s = new Session();
                sessions.Start(ctx, s);
            }
            string code;
            lock (random)
                code = random.Next(1000, 10000).ToString();
            s.Captcha = lastCaptcha = code;
            Program.Log("人保 验证码 " + code);
            byte[] png;
            lock (Program.Drawing)
            using (var bmp = new Bitmap(100, 36))
            {
                using (var g = Graphics.FromImage(bmp))
                using (var font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    g.Clear(Color.White);
                    lock (random)
                        for (int i = 0; i < 6; i++)
                            g.DrawLine(Pens.LightGray, random.Next(100), random.Next(36), random.Next(100), random.Next(36));
                    g.DrawString(code, font, Brushes.DarkRed, 18, 5);
                }
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Png);
                    png = ms.ToArray();
                }
            }
            Web.Send(ctx, 200, "image/png", png);
        }

        /// <summary>The captcha counts once; on success the account's first department is chosen.</summary>
        static JObject Login(HttpListenerContext ctx, Session s, NameValueCollection form)
        {
            if (s == null || s.Captcha == null)
                return Fail("2", "验证码已失效, 请刷新验证码");
            string expected = s.Captcha;
            s.Captcha = null;
            if ((form["captcha"] ?? "").Trim() != expected)
                return Fail("2", "验证码错误");
            JObject account = Data["accounts"].OfType<JObject>()
                .FirstOrDefault(a => (string)a["username"] == (form["username"] ?? "").Trim() && (string)a["password"] == form["password"]);
            if (account == null)
                return Fail("1", "用户名或密码错误");
            s.Account = account;
            s.Dept = (string)account["departments"][0]["code"];
            Program.Log("人保 登录 " + account["username"]);
            return new JObject
            {
                ["success"] = true,
                ["userName"] = account["name"],
                ["deptCode"] = s.Dept,
                ["departments"] = account["departments"].DeepClone()
            };
        }

        /// <summary>The policies of the session's department, input between the dates, filtered and paged.</summary>
        static JObject List(Session s, NameValueCollection form)
        {
            string plate = (form["plateNo"] ?? "").Trim(), insured = (form["insured"] ?? "").Trim();
            string start = (form["startDate"] ?? "").Trim(), end = (form["endDate"] ?? "").Trim();
            int pageSize = (int?)Data["pageSize"] ?? 10;
            int pageNo;
            if (!int.TryParse(form["pageNo"], out pageNo) || pageNo < 1)
                pageNo = 1;
            var rows = Data["policies"].OfType<JObject>().Where(p => (string)p["dept"] == s.Dept).Select(Row)
                .Where(p => plate == "" || ((string)p["plateNo"]).Contains(plate))
                .Where(p => insured == "" || ((string)p["insured"]).Contains(insured))
                .Where(p => start == "" || string.CompareOrdinal((string)p["inputDate"], start) >= 0)
                .Where(p => end == "" || string.CompareOrdinal((string)p["inputDate"], end) <= 0)
                .OrderByDescending(p => (string)p["inputDate"]).ThenBy(p => (string)p["policyNo"]).ToList();
            int totalPage = Math.Max(1, (rows.Count + pageSize - 1) / pageSize);
            return new JObject
            {
                ["success"] = true,
                ["pageNo"] = pageNo,
                ["pageSize"] = pageSize,
                ["total"] = rows.Count,
                ["totalPage"] = totalPage,
                ["rows"] = new JArray(rows.Skip((pageNo - 1) * pageSize).Take(pageSize)
                    .Select(p => new JObject(p.Properties().Where(x => x.Name != "applicant" && x.Name != "premium" && x.Name != "startDate" && x.Name != "endDate"))))
            };
        }

        static JObject Detail(Session s, string policyNo)
        {
            JObject p = Data["policies"].OfType<JObject>().FirstOrDefault(x => (string)x["policyNo"] == (policyNo ?? "").Trim() && (string)x["dept"] == s.Dept);
            if (p == null)
                return Fail("404", "本机构下未找到保单: " + policyNo);
            JObject row = Row(p);
            row["deptName"] = s.Account["departments"].First(d => (string)d["code"] == s.Dept)["name"];
            return new JObject { ["success"] = true, ["data"] = row };
        }

        /// <summary>A policy as the portal shows it; it was input "daysAgo" days before today and runs a year from the next day.</summary>
        static JObject Row(JObject p)
        {
            var row = (JObject)p.DeepClone();
            DateTime input = DateTime.Today.AddDays(-((int?)p["daysAgo"] ?? 0));
            row["inputDate"] = input.ToString("yyyy-MM-dd");
            row["startDate"] = input.AddDays(1).ToString("yyyy-MM-dd");
            row["endDate"] = input.AddYears(1).ToString("yyyy-MM-dd");
            row["kindName"] = (string)p["kind"] == "0" ? "商业" : "交强";
            row.Remove("daysAgo");
            return row;
        }
    }
}

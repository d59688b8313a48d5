// Stands in for the insurers' own web sites (login page, policy page, co-insurance page, quote page) under /site/<clientCode>/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class Sites
    {
        static readonly Dictionary<string, Sessions<string>> sessions = new Dictionary<string, Sessions<string>>();

        public static void Handle(HttpListenerContext ctx)
        {
            string[] parts = ctx.Request.Url.AbsolutePath.Split('/'); // "", "site", code, page
            string code = parts.Length > 2 ? parts[2] : "";
            JObject site;
            lock (Program.Sync)
                site = Program.Data["sites"][code] as JObject;
            if (site == null)
            {
                Web.Send(ctx, 404, "text/plain", "没有这个保险公司网站: " + code);
                return;
            }
            string page = parts.Length > 3 ? parts[3] : "";
            Sessions<string> store;
            lock (sessions)
            {
                if (!sessions.TryGetValue(code, out store))
                    sessions[code] = store = new Sessions<string>("SID_" + code, "/site/" + code + "/", TimeSpan.FromMinutes(30));
            }
            string name = (string)site["name"];

            if (page == "login.do" && ctx.Request.HttpMethod == "POST")
            {
                var form = Web.Form(ctx);
                string user = (form["username"] ?? "").Trim();
                bool ok = site["accounts"].Any(a => (string)a["username"] == user && (string)a["password"] == form["password"]);
                Program.Log("网站 " + code + " 登录 " + user + (ok ? " 成功" : " 失败"));
                if (!ok)
                {
                    LoginPage(ctx, name, "用户名或密码错误");
                    return;
                }
                store.Start(ctx, user);
                Web.Redirect(ctx, "policy.html");
                return;
            }
            if (page == "" || page == "login.html")
            {
                LoginPage(ctx, name, null);
                return;
            }
            string signedIn = store.Get(ctx);
            if (signedIn == null)
            {
                Web.Redirect(ctx, "login.html");
                return;
            }
            var policies = site["policies"].OfType<JObject>().ToList();
            if (page == "logout.do")
            {
                store.End(ctx);
                Web.Redirect(ctx, "login.html");
            }
            else if (page == "policy.html")
            {
                string no = Web.Query(ctx)["no"];
                JObject policy = no == null ? policies.FirstOrDefault() : policies.FirstOrDefault(p => (string)p["baoDanNo"] == no);
                if (policy == null)
                {
                    Web.Send(ctx, 404, "text/html", "<html><head><meta charset=\"utf-8\"><title>未找到</title></head><body>未找到保单 " + Web.Enc(no) + "</body></html>");
                    return;
                }
                var sb = new StringBuilder();
                sb.Append(Header(name, signedIn));
                sb.Append("<h2>保单信息</h2>\n<form id=\"policyForm\">\n").Append(Block(policy, "")).Append("</form>\n");
                sb.Append(Links(policies, site));
                Web.Html(ctx, name + " - 保单 " + policy["baoDanNo"], sb.ToString());
            }
            else if (page == "gongbao.html")
            {
                // The pair is the first plate that has both a commercial and a compulsory policy.
                var pair = policies.GroupBy(p => (string)p["carNo"])
                    .Select(g => new { sy = g.FirstOrDefault(p => (string)p["insuranceType"] == "0"), jq = g.FirstOrDefault(p => (string)p["insuranceType"] == "1") })
                    .FirstOrDefault(g => g.sy != null && g.jq != null);
                if (pair == null)
                {
                    Web.Html(ctx, name + " - 共保", Header(name, signedIn) + "<p>没有同一车牌的商业与交强保单</p>\n" + Links(policies, site));
                    return;
                }
                var sb = new StringBuilder();
                sb.Append(Header(name, signedIn));
                sb.Append("<h2>共保保单: 商业险与交强险</h2>\n<form id=\"policyForm\">\n<fieldset><legend>商业险</legend>\n").Append(Block(pair.sy, "_0"))
                    .Append("</fieldset>\n<fieldset><legend>交强险</legend>\n").Append(Block(pair.jq, "_1")).Append("</fieldset>\n</form>\n");
                sb.Append(Links(policies, site));
                Web.Html(ctx, name + " - 共保 " + pair.sy["carNo"], sb.ToString());
            }
            else if (page == "quote.html" && site["quote"] is JObject rates)
                Web.Html(ctx, name + " - 车险报价", Header(name, signedIn) + Quotes.Body(code, rates, Web.Query(ctx)) + Links(policies, site));
            else
                Web.Send(ctx, 404, "text/plain", name + " 没有 " + page);
        }

        static void LoginPage(HttpListenerContext ctx, string name, string error)
        {
            Web.Html(ctx, name + " - 登录",
                "<h1>" + Web.Enc(name) + " 业务系统</h1>\n"
                + (error == null ? "" : "<p class=\"error\">" + Web.Enc(error) + "</p>\n")
                + "<form method=\"post\" action=\"login.do\">\n"
                + "<label>用户名</label><input type=\"text\" id=\"username\" name=\"username\">\n"
                + "<label>密码</label><input type=\"password\" id=\"password\" name=\"password\">\n"
                + "<input type=\"submit\" value=\"登录\">\n</form>");
        }

        static string Header(string name, string user)
        {
            return "<h1>" + Web.Enc(name) + " 业务系统</h1>\n<p>当前用户: " + Web.Enc(user) + " <a href=\"logout.do\">退出</a></p>\n";
        }

        /// <summary>The inputs the upload window reads, by id (with "_0"/"_1" on a co-insurance page).</summary>
        static string Block(JObject p, string suffix)
        {
            var sb = new StringBuilder();
            string[][] fields =
            {
                new[] { "touBaoNo", "投保单号" }, new[] { "baoDanNo", "保单号" }, new[] { "carNo", "车牌号" },
                new[] { "applyMan", "投保人" }, new[] { "inputDate", "录单日期" }, new[] { "insuranceType", "险种" }
            };
            foreach (string[] f in fields)
                sb.Append("<p><label>" + f[1] + "</label><input type=\"text\" id=\"" + f[0] + suffix + "\" name=\"" + f[0] + suffix
                    + "\" value=\"" + Web.Enc((string)p[f[0]]) + "\"></p>\n");
            sb.Append("<p>险种名称: " + ((string)p["insuranceType"] == "0" ? "商业" : "交强") + "</p>\n");
            return sb.ToString();
        }

        // The list names no cover type, so a single policy page speaks only of its own.
        static string Links(List<JObject> policies, JObject site)
        {
            var sb = new StringBuilder("<h3>保单列表</h3>\n<ul>\n");
            foreach (JObject p in policies)
                sb.Append("<li><a href=\"policy.html?no=" + Uri.EscapeDataString((string)p["baoDanNo"]) + "\">" + Web.Enc((string)p["baoDanNo"])
                    + " " + Web.Enc((string)p["carNo"]) + "</a></li>\n");
            sb.Append("<li><a href=\"gongbao.html\">共保保单</a></li>\n");
            if (site["quote"] != null)
                sb.Append("<li><a href=\"quote.html\">车险报价</a></li>\n");
            sb.Append("</ul>");
            return sb.ToString();
        }
    }
}

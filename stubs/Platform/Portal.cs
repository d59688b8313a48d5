// Stands in for the platform's portal page (保险应用服务平台) that the insurance-centre tab shows.
using System;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class Portal
    {
        /// <summary>The title of the start page the login client opens IE on: the IE toolbar knows it by this title and goes on to the chosen company.</summary>
        const string IeStartTitle = "c20b1fdf-21a0-40ae-abbc-b41aab9ce480";

        public static void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            if (path == "/portal/zhushouLogin.do")
                Page(ctx);
            else if (path == "/portal/ieStart.html")
                Web.Html(ctx, IeStartTitle, "<p>正在打开保险公司网址…</p>");
            else if (path == "/portal/sso.do")
                SignOn(ctx);
            else
                Web.Send(ctx, 404, "text/plain", "门户没有 " + path);
        }

        /// <summary>
        /// One link per company and the catch centre, written as the links the program's script
        /// bridge (ClientObject) follows.
        /// </summary>
        static void Page(HttpListenerContext ctx)
        {
            var sb = new StringBuilder();
            sb.Append("<script>\n"
                + "function helperapi_gotoIns() { document.getElementById('companies').scrollIntoView(); }\n"
                + "function refeshManualQuotePage(id) { location.href = 'zhushouLogin.do?task=' + encodeURIComponent(id); }\n"
                + "</script>\n");
            sb.Append("<h1>保险应用服务平台</h1>\n");
            string task = Web.Query(ctx)["task"];
            if (!string.IsNullOrEmpty(task))
                sb.Append("<p>人工报价: 任务 " + Web.Enc(task) + "</p>\n");
            sb.Append("<h2>保险公司</h2>\n<ul id=\"companies\">\n");
            lock (Program.Sync)
            {
                foreach (JObject comp in Program.Data["companies"])
                {
                    string id = (string)comp["compId"];
                    sb.Append("<li><a href=\"javascript:ClientObject.startWeb(" + id + ")\" data-rightmenu=\"ClientObject.rightMenu('" + id + "')\">"
                        + Web.Enc((string)comp["compName"]) + "</a></li>\n");
                }
            }
            sb.Append("</ul>\n<h2>工具</h2>\n<ul>\n<li><a href=\"javascript:ClientObject.startCatchPolicy()\">抓单中心</a></li>\n</ul>");
            Web.Html(ctx, "保险应用服务平台", sb.ToString());
        }

        /// <summary>Checks the token "compCode,manNo,timestamp,MD5(password+timestamp)" of getUserInfo.</summary>
        static void SignOn(HttpListenerContext ctx)
        {
            string[] parts = (Web.Query(ctx)["info"] ?? "").Split(',');
            JObject user;
            string compCode;
            lock (Program.Sync)
            {
                user = (JObject)Program.Data["user"].DeepClone();
                compCode = (string)Program.Data["customize"]["CompCode"];
            }
            string err = null;
            if (parts.Length != 4)
                err = "登录信息应为 单位代码,工号,时间戳,签名";
            else if (parts[0] != compCode)
                err = "单位代码不符: " + parts[0];
            else if (parts[1] != (string)user["manNo"])
                err = "工号不存在: " + parts[1];
            else if (!string.Equals(parts[3], Web.Md5((string)user["password"] + parts[2]), StringComparison.OrdinalIgnoreCase))
                err = "签名不符";
            var answer = err == null
                ? new JObject { ["success"] = true, ["name"] = user["name"], ["manNo"] = user["manNo"] }
                : new JObject { ["success"] = false, ["msg"] = err };
            Web.Send(ctx, 200, "application/json", answer.ToString());
        }
    }
}

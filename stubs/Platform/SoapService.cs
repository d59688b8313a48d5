// Stands in for the platform's SOAP service CompClientServiceImplService (save, saveMore, updateAccount).
using System;
using System.Linq;
using System.Net;
using System.Security;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class SoapService
    {
        const string SoapEnv = "http://schemas.xmlsoap.org/soap/envelope/";
        const string Ns = "http://webservice.platform.example/";

        public static void Handle(HttpListenerContext ctx)
        {
            if (ctx.Request.HttpMethod != "POST")
            {
                Web.Send(ctx, 200, "text/plain", "CompClientServiceImplService (SOAP 1.1, " + Ns + "): save, saveMore, updateAccount");
                return;
            }
            var doc = new XmlDocument();
            try
            {
                doc.LoadXml(Web.Body(ctx));
            }
            catch (XmlException ex)
            {
                Fault(ctx, "请求不是有效的 XML: " + ex.Message);
                return;
            }
            var nsm = new XmlNamespaceManager(doc.NameTable);
            nsm.AddNamespace("soap", SoapEnv);
            XmlNode op = doc.SelectSingleNode("/soap:Envelope/soap:Body/*", nsm);
            if (op == null || op.NamespaceURI != Ns)
            {
                Fault(ctx, "没有 " + Ns + " 的操作");
                return;
            }
            // The parts are unqualified children arg0..argN.
            Func<int, string> arg = i =>
            {
                XmlNode n = op.SelectSingleNode("arg" + i);
                return n == null ? null : n.InnerText;
            };
            Tuple<int, string> result;
            switch (op.LocalName)
            {
                case "save":
                    result = Uploads.Save(arg(0), arg(1), arg(2));
                    break;
                case "saveMore":
                    result = Uploads.SaveMore(arg(0), arg(1), arg(2), arg(3), arg(4));
                    break;
                case "updateAccount":
                    result = UpdateAccount(arg(0), arg(1), arg(2));
                    break;
                default:
                    Fault(ctx, "未知的操作: " + op.LocalName);
                    return;
            }
            Program.Log("SOAP " + op.LocalName + " → " + result.Item1 + " " + result.Item2);
            Web.Send(ctx, 200, "text/xml",
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><S:Envelope xmlns:S=\"" + SoapEnv + "\"><S:Body>"
                + "<ns2:" + op.LocalName + "Response xmlns:ns2=\"" + Ns + "\"><return><message>" + SecurityElement.Escape(result.Item2)
                + "</message><reposecode>" + result.Item1 + "</reposecode></return></ns2:" + op.LocalName + "Response>"
                + "</S:Body></S:Envelope>");
        }

        static void Fault(HttpListenerContext ctx, string text)
        {
            Program.Log("SOAP fault: " + text);
            Web.Send(ctx, 500, "text/xml",
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><S:Envelope xmlns:S=\"" + SoapEnv + "\"><S:Body><S:Fault>"
                + "<faultcode>S:Client</faultcode><faultstring>" + SecurityElement.Escape(text) + "</faultstring>"
                + "</S:Fault></S:Body></S:Envelope>");
        }

        /// <summary>Changes the user name and password the platform keeps for one insurer account.</summary>
        static Tuple<int, string> UpdateAccount(string accId, string userName, string password)
        {
            if (string.IsNullOrWhiteSpace(accId))
                return Tuple.Create(0, "缺少账户编号");
            if (string.IsNullOrWhiteSpace(userName))
                return Tuple.Create(0, "用户名不能为空");
            if (string.IsNullOrEmpty(password))
                return Tuple.Create(0, "密码不能为空");
            lock (Program.Sync)
            {
                var rows = Program.Data["companies"]
                    .SelectMany(c => c["channelList"].SelectMany(ch => ch["detail"].Select(d => new { comp = c, row = (JObject)d })))
                    .Where(x => (string)x.row["accId"] == accId).ToList();
                if (rows.Count == 0)
                    return Tuple.Create(0, "账户不存在: " + accId);
                foreach (var x in rows)
                {
                    x.row["username"] = userName.Trim();
                    x.row["password"] = password;
                }
                return Tuple.Create(1, "账户已更新: " + rows[0].comp["compName"] + " " + rows[0].row["accountName"] + ", 用户名 " + userName.Trim());
            }
        }
    }
}

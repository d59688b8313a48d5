// Stands in for the insurers' car-insurance quote pages (pa, tpy and the Renbao portal): the quote the task centre's scripts read.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class Quotes
    {
        /// <summary>
        /// The quote form (plate and frame number) and, for a frame number the car data knows, the quote:
        /// inputs with the ids the quote scripts read (quoteNo, bizPremium, forcePremium, taxPremium, totalPremium).
        /// </summary>
        public static string Body(string code, JObject rates, NameValueCollection query)
        {
            string plate = (query["plateNo"] ?? "").Trim(), frame = (query["frmNo"] ?? "").Trim().ToUpperInvariant();
            var sb = new StringBuilder("<h2>车险报价</h2>\n<form method=\"get\" action=\"quote.html\">\n");
            sb.Append(Field("plateNo", "车牌号", plate, false)).Append(Field("frmNo", "车架号", frame, false));
            sb.Append("<input type=\"submit\" value=\"报价\">\n</form>\n");
            if (frame == "")
                return sb.ToString();
            JObject car, rules;
            lock (Program.Sync)
            {
                car = Program.Data["vehicles"].OfType<JObject>().FirstOrDefault(v => (string)v["frmNo"] == frame);
                rules = (JObject)Program.Data["quoteRules"];
            }
            if (car == null)
                return sb.Append("<p class=\"error\">车型库中没有车架号 " + Web.Enc(frame) + "</p>\n").ToString();

            // Commercial: a base plus a rate of the new-car price, times the company's discount;
            // compulsory by seats and vehicle tax by displacement, from the rule tables.
            decimal price = (decimal)car["price"], displacement = (decimal)car["displacement"];
            int seats = (int)car["seats"];
            decimal biz = Math.Round(((decimal)rates["bizBase"] + price * (decimal)rates["bizRate"]) * (decimal)rates["discount"], 2);
            decimal force = (decimal)rules["compulsory"].First(c => seats <= (int)c["maxSeats"])["premium"];
            decimal tax = (decimal)rules["vehicleTax"].First(t => displacement <= (decimal)t["upTo"])["tax"];
            string quoteNo = "Q" + code.ToUpperInvariant() + DateTime.Today.ToString("yyyyMMdd") + frame.Substring(Math.Max(0, frame.Length - 6));
            Program.Log("报价 " + code + " " + frame + ": 商业 " + biz + " 交强 " + force + " 车船税 " + tax);

            sb.Append("<h3>报价结果</h3>\n<p>车型: " + Web.Enc((string)car["model"]) + ", 新车购置价 " + Money(price) + " 元, "
                + seats + " 座, 排量 " + displacement.ToString(CultureInfo.InvariantCulture) + " L</p>\n");
            sb.Append(Field("quoteNo", "报价单号", quoteNo, true))
                .Append(Field("bizPremium", "商业险保费", Money(biz), true))
                .Append(Field("forcePremium", "交强险保费", Money(force), true))
                .Append(Field("taxPremium", "车船税", Money(tax), true))
                .Append(Field("totalPremium", "保费合计", Money(biz + force + tax), true));
            return sb.ToString();
        }

        static string Money(decimal d)
        {
            return d.ToString("0.00", CultureInfo.InvariantCulture);
        }

        static string Field(string id, string label, string value, bool readOnly)
        {
            return "<p><label for=\"" + id + "\">" + label + "</label><input type=\"text\" id=\"" + id + "\" name=\"" + id
                + "\" value=\"" + Web.Enc(value) + "\"" + (readOnly ? " readonly" : "") + "></p>\n";
        }
    }
}

// Stands in for the platform's policy store: checks and keeps each upload that save/saveMore receive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class Uploads
    {
        class Policy
        {
            public string No;
            public string Type;
            public string CarNo;
        }

        static readonly List<JObject> kept = new List<JObject>();

        public static string ListJson()
        {
            lock (kept)
                return new JArray(kept).ToString(Formatting.Indented);
        }

        public static Tuple<int, string> Save(string webData, string html, string ext)
        {
            string err;
            JObject extJson = CheckExt(ext, out err);
            if (extJson == null)
                return Tuple.Create(0, err);
            if (string.IsNullOrWhiteSpace(webData) && string.IsNullOrWhiteSpace(html))
                return Tuple.Create(0, "保单数据为空: 没有页面数据, 也没有网页内容");
            Policy p = ReadPolicy(webData, html, "");
            if (p.No == null)
                return Tuple.Create(0, "页面数据中没有保单号或投保单号");
            if (!string.IsNullOrEmpty((string)extJson["insuranceType"]))
                p.Type = (string)extJson["insuranceType"];
            if (p.Type != "0" && p.Type != "1")
                return Tuple.Create(0, "险种类型无效: " + (p.Type ?? "空") + " (应为 0 商业 或 1 交强)");

            var record = new JObject
            {
                ["method"] = "save",
                ["companyName"] = extJson["companyName"],
                ["clientCode"] = extJson["clientCode"],
                ["policyNo"] = p.No,
                ["insuranceType"] = p.Type,
                ["carNo"] = p.CarNo,
                ["qdyName"] = extJson["qdyName"],
                ["ddyName"] = extJson["ddyName"],
                ["webData"] = webData,
                ["html"] = html,
                ["ext"] = extJson
            };
            return Keep(record, extJson["companyName"] + " " + TypeName(p.Type) + "保单 " + p.No + (p.CarNo != null ? " (车牌 " + p.CarNo + ")" : ""));
        }

        /// <summary>Co-insurance: the commercial ("0") policy comes first, the compulsory ("1") one second.</summary>
        public static Tuple<int, string> SaveMore(string webData0, string webData1, string html0, string html1, string ext)
        {
            string err;
            JObject extJson = CheckExt(ext, out err);
            if (extJson == null)
                return Tuple.Create(0, err);
            if (string.IsNullOrWhiteSpace(webData0) && string.IsNullOrWhiteSpace(html0)
                || string.IsNullOrWhiteSpace(webData1) && string.IsNullOrWhiteSpace(html1))
                return Tuple.Create(0, "共保上传需两张保单的数据, 有一张为空");
            Policy p0 = ReadPolicy(webData0, html0, "_0");
            Policy p1 = ReadPolicy(webData1, html1, "_1");
            if (p0.No == null || p1.No == null)
                return Tuple.Create(0, "共保上传: 第" + (p0.No == null ? "一" : "二") + "张保单没有保单号或投保单号");
            if (p0.No == p1.No)
                return Tuple.Create(0, "共保上传的两张保单相同: " + p0.No);
            if (p0.Type != null && p0.Type != "0" || p1.Type != null && p1.Type != "1")
                return Tuple.Create(0, "共保上传需商业保单在前、交强保单在后, 收到 " + TypeName(p0.Type) + "、" + TypeName(p1.Type));
            if (p0.CarNo != null && p1.CarNo != null && p0.CarNo != p1.CarNo)
                return Tuple.Create(0, "两张保单车牌不一致: " + p0.CarNo + " / " + p1.CarNo);

            var record = new JObject
            {
                ["method"] = "saveMore",
                ["companyName"] = extJson["companyName"],
                ["clientCode"] = extJson["clientCode"],
                ["policyNo"] = p0.No,
                ["policyNo1"] = p1.No,
                ["carNo"] = p0.CarNo ?? p1.CarNo,
                ["qdyName"] = extJson["qdyName"],
                ["ddyName"] = extJson["ddyName"],
                ["webData"] = webData0,
                ["webData1"] = webData1,
                ["html"] = html0,
                ["html1"] = html1,
                ["ext"] = extJson
            };
            return Keep(record, extJson["companyName"] + " 共保 商业保单 " + p0.No + " 与 交强保单 " + p1.No);
        }

        /// <summary>A repeat of the same company and policy number replaces the earlier upload.</summary>
        static Tuple<int, string> Keep(JObject record, string what)
        {
            lock (kept)
            {
                int old = kept.FindIndex(r => (string)r["companyName"] == (string)record["companyName"]
                    && (string)r["policyNo"] == (string)record["policyNo"] && (string)r["policyNo1"] == (string)record["policyNo1"]);
                string id = old >= 0 ? (string)kept[old]["id"] : "U" + (kept.Count + 1).ToString("0000");
                var full = new JObject { ["id"] = id, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                full.Merge(record);
                if (old >= 0)
                    kept[old] = full;
                else
                    kept.Add(full);
                string msg = "上传成功: " + (old >= 0 ? "已更新 " : "已保存 ") + what + ", 编号 " + id;
                Program.Log("保存 " + id + " " + record["method"] + " " + what + " 出单员 " + record["qdyName"]);
                return Tuple.Create(1, msg);
            }
        }

        /// <summary>The BaoDanInfoExt JSON must name a company of the platform, and its user and channel if given.</summary>
        static JObject CheckExt(string ext, out string err)
        {
            err = null;
            JObject json;
            try
            {
                json = JObject.Parse(ext ?? "");
            }
            catch (JsonException)
            {
                err = "保单附加信息不是有效的 JSON 对象";
                return null;
            }
            lock (Program.Sync)
            {
                string compCode = (string)Program.Data["customize"]["CompCode"];
                string givenCode = (string)json["compCode"];
                if (!string.IsNullOrEmpty(givenCode) && givenCode != compCode)
                    err = "单位代码 " + givenCode + " 与平台的 " + compCode + " 不符";

                JObject comp = Program.Company((string)json["companyId"] ?? "");
                if (comp == null)
                    comp = ((JArray)Program.Data["companies"]).OfType<JObject>()
                        .FirstOrDefault(c => (string)c["compName"] == (string)json["companyName"]);
                if (err == null && comp == null)
                    err = "未知的保险公司: " + json["companyId"] + " " + json["companyName"];

                string channelId = (string)json["channelId"];
                if (err == null && !string.IsNullOrEmpty(channelId) && channelId != "0"
                    && !comp["channelList"].Any(ch => (string)ch["channelId"] == channelId))
                    err = "渠道 " + channelId + " 不属于 " + comp["compName"];

                string userId = (string)json["userId"];
                string manId = (string)Program.Data["user"]["manId"];
                if (err == null && !string.IsNullOrEmpty(userId) && userId != "0" && userId != manId)
                    err = "用户 " + userId + " 不是本平台的用户";
                if (err != null)
                    return null;
                json["companyName"] = comp["compName"];
                return json;
            }
        }

        /// <summary>
        /// Reads the policy number, type and plate from the page data (JSON from the upload window
        /// or a catcher) or else from the inputs of the page HTML (ids with the co-insurance suffix).
        /// </summary>
        static Policy ReadPolicy(string webData, string html, string suffix)
        {
            var p = new Policy();
            JToken data = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(webData))
                    data = JToken.Parse(webData);
            }
            catch (JsonException)
            {
            }
            Func<string[], string> find = names =>
            {
                foreach (string name in names)
                {
                    string v = data == null ? null : FindValue(data, name, suffix);
                    if (string.IsNullOrEmpty(v) && html != null)
                        v = InputValue(html, name + suffix) ?? (suffix == "" ? null : InputValue(html, name));
                    if (!string.IsNullOrEmpty(v))
                        return v.Trim();
                }
                return null;
            };
            p.No = find(new[] { "baoDanNo", "policyNo", "touBaoNo", "proposalNo", "quotationNo" });
            p.Type = find(new[] { "insuranceType", "kind", "policyType" });
            p.CarNo = find(new[] { "carNo", "plateNo", "licensePlate" });
            return p;
        }

        static string FindValue(JToken token, string name, string suffix)
        {
            if (token is JObject obj)
            {
                foreach (string key in new[] { name + suffix, name })
                {
                    JToken v = obj[key];
                    if (v != null && v.Type != JTokenType.Object && v.Type != JTokenType.Array && !string.IsNullOrEmpty((string)v))
                        return (string)v;
                }
            }
            foreach (JToken child in token.Children())
            {
                string v = FindValue(child is JProperty prop ? prop.Value : child, name, suffix);
                if (v != null)
                    return v;
            }
            return null;
        }

        static string InputValue(string html, string id)
        {
            foreach (Match m in Regex.Matches(html, "<input\\b[^>]*>", RegexOptions.IgnoreCase))
            {
                if (!Regex.IsMatch(m.Value, "\\bid\\s*=\\s*[\"']?" + Regex.Escape(id) + "[\"'\\s/>]", RegexOptions.IgnoreCase))
                    continue;
                Match v = Regex.Match(m.Value, "\\bvalue\\s*=\\s*(\"([^\"]*)\"|'([^']*)')", RegexOptions.IgnoreCase);
                return v.Success ? System.Net.WebUtility.HtmlDecode(v.Groups[2].Success ? v.Groups[2].Value : v.Groups[3].Value) : null;
            }
            return null;
        }

        static string TypeName(string type)
        {
            return type == "0" ? "商业" : type == "1" ? "交强" : "未知险种";
        }
    }
}

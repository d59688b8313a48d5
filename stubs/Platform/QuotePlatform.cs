// Stands in for the quote platform (uat.quote-platform.example/bxtx_manage_v3/v3/...): to-do quote tasks, their photos, quotes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class QuotePlatform
    {
        /// <summary>Quotes received, by task id; a quoted task is no longer to do.</summary>
        static readonly Dictionary<string, JObject> quotes = new Dictionary<string, JObject>();

        public static void Handle(HttpListenerContext ctx)
        {
            string op = ctx.Request.Url.AbsolutePath.Substring("/bxtx_manage_v3/v3/".Length);
            if (op == "photo.do")
            {
                Photo(ctx);
                return;
            }
            string callback = Web.Query(ctx)["jsonpCallback"] ?? "";
            JObject answer;
            if (op == "queryUserToDoTask.do")
                answer = ToDo(ctx, Web.Query(ctx)["manId"]);
            else if (op == "modifyQuota.do")
                answer = ModifyQuota(Web.Form(ctx));
            else
            {
                Web.Send(ctx, 404, "text/plain", "报价平台没有 " + op);
                return;
            }
            // JSONP as the task centre reads it: callback(json), here with an empty callback "(json)".
            Web.Send(ctx, 200, "application/javascript", callback + "(" + answer.ToString(Newtonsoft.Json.Formatting.None) + ")");
        }

        static JObject Task(string taskId)
        {
            return Program.Data["quoteTasks"].OfType<JObject>().FirstOrDefault(t => (string)t["taskId"] == taskId);
        }

        static JObject ToDo(HttpListenerContext ctx, string manId)
        {
            if (string.IsNullOrEmpty(manId) || (string)Program.Data["user"]["manId"] != manId)
                return new JObject { ["code"] = "-1", ["msg"] = "用户不存在: " + manId };
            string photoBase = "http://" + Web.Authority(ctx) + "/bxtx_manage_v3/v3/photo.do";
            var data = new JArray();
            lock (quotes)
            {
                foreach (JObject t in Program.Data["quoteTasks"].Where(t => (string)t["manId"] == manId && !quotes.ContainsKey((string)t["taskId"])))
                {
                    var urls = new JArray();
                    for (int i = 0; i < t["photos"].Count(); i++)
                        urls.Add(photoBase + "?taskId=" + Uri.EscapeDataString((string)t["taskId"]) + "&no=" + i);
                    data.Add(new JObject
                    {
                        ["serviceId"] = t["serviceId"],
                        ["taskType"] = t["taskType"],
                        ["taskId"] = t["taskId"],
                        ["palteNo"] = t["plateNo"],
                        ["frmNo"] = t["frmNo"],
                        ["fileUrls"] = urls
                    });
                }
            }
            return new JObject { ["code"] = "0", ["msg"] = data.Count + " 个待报价任务", ["data"] = data };
        }

        /// <summary>jsonParam is {"taskId","remark","userId","fileIds",...quote fields}.</summary>
        static JObject ModifyQuota(System.Collections.Specialized.NameValueCollection form)
        {
            Func<string, JObject> fail = msg => new JObject { ["code"] = "-1", ["msg"] = msg };
            JObject param;
            try
            {
                param = JObject.Parse(form["jsonParam"] ?? "");
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return fail("jsonParam 不是有效的 JSON");
            }
            string taskId = (string)param["taskId"];
            JObject task = Task(taskId);
            if (task == null)
                return fail("任务不存在: " + taskId);
            if ((string)param["userId"] != form["manId"] || (string)task["manId"] != form["manId"])
                return fail("任务 " + taskId + " 不属于用户 " + form["manId"]);
            var quote = new JObject(param.Properties().Where(p => p.Name != "taskId" && p.Name != "remark" && p.Name != "userId" && p.Name != "fileIds"));
            if (!quote.HasValues)
                return fail("报价信息为空");
            lock (quotes)
            {
                if (quotes.ContainsKey(taskId))
                    return fail("任务 " + taskId + " 已报价");
                quotes[taskId] = quote;
            }
            string text = string.Join(", ", quote.Properties().Select(p => p.Name + "=" + p.Value.ToString(Newtonsoft.Json.Formatting.None)));
            Program.Log("报价 " + taskId + " (" + task["plateNo"] + "): " + text);
            return new JObject { ["code"] = "0", ["msg"] = "已保存任务 " + taskId + " 的报价: " + text };
        }

        /// <summary>A photo drawn from the task's data: its title, the plate and the frame number.</summary>
        static void Photo(HttpListenerContext ctx)
        {
            var q = Web.Query(ctx);
            JObject task = Task(q["taskId"]);
            int no;
            if (task == null || !int.TryParse(q["no"], out no) || no < 0 || no >= task["photos"].Count())
            {
                Web.Send(ctx, 404, "text/plain", "没有这张照片");
                return;
            }
            JToken photo = task["photos"][no];
            int w = (int?)photo["width"] ?? 800, h = (int?)photo["height"] ?? 600;
            byte[] png;
            lock (Program.Drawing)
            using (var bmp = new Bitmap(w, h))
            {
                using (var g = Graphics.FromImage(bmp))
                using (var font = new Font("WenQuanYi Zen Hei", Math.Min(w / 24f, h / 12f), GraphicsUnit.Pixel))
                using (var pen = new Pen(Color.SteelBlue, 6))
                {
                    g.Clear(Color.FromArgb(236, 242, 248));
                    g.DrawRectangle(pen, 10, 10, w - 20, h - 20);
                    string text = photo["title"] + "\n车牌号: " + task["plateNo"] + "\n车架号: " + task["frmNo"] + "\n任务: " + task["taskId"];
                    g.DrawString(text, font, Brushes.Black, 40, 40);
                }
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Png);
                    png = ms.ToArray();
                }
            }
            Web.Send(ctx, 200, "image/png", png);
        }
    }
}

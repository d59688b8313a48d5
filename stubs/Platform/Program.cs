// Stands in for the platform server, the quote platform and the Renbao portal: one HTTP listener on port 18090.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Platform
{
    static class Program
    {
        /// <summary>The data file; changes (accounts) are made under Sync.</summary>
        public static JObject Data;
        public static readonly object Sync = new object();
        /// <summary>libgdiplus draws text from one thread at a time: two at once crash the process (seen in pango).</summary>
        public static readonly object Drawing = new object();
        /// <summary>The outside hosts it stands in for besides its own address (the quote platform); others are unreachable.</summary>
        static readonly string[] Hosts = { "uat.quote-platform.example" };

        static int Main(string[] args)
        {
            string path = args.Length > 0 ? args[0] : Path.Combine("stubs", "data", "platform.json");
            if (!File.Exists(path))
            {
                Console.Error.WriteLine("数据文件不存在: " + Path.GetFullPath(path));
                return 1;
            }
            Data = JObject.Parse(File.ReadAllText(path, Encoding.UTF8));

            // "+" so that proxy requests (absolute URL, outside Host) and Host: localhost are both taken.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://+:18090/");
            listener.Start();
            Console.WriteLine("Platform stand-in on http://127.0.0.1:18090/ (data " + Path.GetFullPath(path) + ")");
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            var host = new Uri("http://" + Web.Authority(ctx));
            if (!host.IsLoopback && !Hosts.Contains(host.Host))
            {
                Log("无法连接 http://" + host.Authority + path);
                Web.Drop(ctx);
                return;
            }
            try
            {
                if (path == "/CompClientService")
                    SoapService.Handle(ctx);
                else if (path == "/uploads")
                    Web.Send(ctx, 200, "application/json", Uploads.ListJson());
                else if (path.StartsWith("/portal/"))
                    Portal.Handle(ctx);
                else if (path.StartsWith("/site/"))
                    Sites.Handle(ctx);
                else if (path.StartsWith("/bxtx_manage_v3/v3/"))
                    QuotePlatform.Handle(ctx);
                else if (path.StartsWith("/renbao/"))
                    RenbaoPortal.Handle(ctx);
                else
                    Web.Send(ctx, 404, "text/plain", "本服务不提供 http://" + Web.Authority(ctx) + path);
            }
            catch (Exception ex)
            {
                Console.WriteLine("错误 " + ctx.Request.Url + ": " + ex);
                try { Web.Send(ctx, 500, "text/plain", ex.Message); } catch { }
            }
        }

        public static void Log(string text)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + text);
        }

        /// <summary>The company (compAndChannelResponse) with this id, or null.</summary>
        public static JObject Company(string compId)
        {
            return ((JArray)Data["companies"]).OfType<JObject>().FirstOrDefault(c => (string)c["compId"] == compId);
        }
    }
}

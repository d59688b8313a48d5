// Stands in for the HTTP side of the outside servers: request reading, answers, cookies and sessions.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Platform
{
    static class Web
    {
        /// <summary>The host the client asked for: from Host, since a proxied request's Url carries the listener's port.</summary>
        public static string Authority(HttpListenerContext ctx)
        {
            return ctx.Request.Headers["Host"] ?? ctx.Request.Url.Authority;
        }

        public static string Body(HttpListenerContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>Form fields of a POST body, else the query string.</summary>
        public static NameValueCollection Form(HttpListenerContext ctx)
        {
            if (ctx.Request.HttpMethod == "POST")
                return HttpUtility.ParseQueryString(Body(ctx), Encoding.UTF8);
            return Query(ctx);
        }

        public static NameValueCollection Query(HttpListenerContext ctx)
        {
            return HttpUtility.ParseQueryString(ctx.Request.Url.Query, Encoding.UTF8);
        }

        public static void Send(HttpListenerContext ctx, int status, string contentType, string text)
        {
            Send(ctx, status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        public static void Send(HttpListenerContext ctx, int status, string contentType, byte[] bytes)
        {
            var res = ctx.Response;
            res.StatusCode = status;
            res.ContentType = contentType;
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.OutputStream.Close();
        }

        /// <summary>
        /// Closes the connection without an answer, as when a host can't be reached. Mono's Abort
        /// sends the headers first, so the socket is closed before it.
        /// </summary>
        public static void Drop(HttpListenerContext ctx)
        {
            const BindingFlags inner = BindingFlags.NonPublic | BindingFlags.Instance;
            object connection = typeof(HttpListenerContext).GetProperty("Connection", inner)?.GetValue(ctx);
            (connection?.GetType().GetField("sock", inner)?.GetValue(connection) as Socket)?.Close();
            ctx.Response.Abort();
        }

        public static void Html(HttpListenerContext ctx, string title, string body)
        {
            Send(ctx, 200, "text/html", "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + Enc(title)
                + "</title></head>\n<body>\n" + body + "\n</body></html>");
        }

        public static void Redirect(HttpListenerContext ctx, string location)
        {
            ctx.Response.AddHeader("Location", location);
            Send(ctx, 302, "text/plain", "→ " + location);
        }

        public static string Enc(string s)
        {
            return HttpUtility.HtmlEncode(s ?? "");
        }

        public static string Cookie(HttpListenerContext ctx, string name)
        {
            string header = ctx.Request.Headers["Cookie"];
            if (header == null)
                return null;
            foreach (string part in header.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim() == name)
                    return part.Substring(eq + 1).Trim();
            }
            return null;
        }

        // Mono's HttpListener drops Response.Cookies, so the header is written by hand.
        public static void SetCookie(HttpListenerContext ctx, string name, string value, string path)
        {
            ctx.Response.AppendHeader("Set-Cookie", name + "=" + value + "; Path=" + path + "; HttpOnly");
        }

        public static string NewToken()
        {
            var bytes = new byte[12];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }

        public static string Md5(string s)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "");
        }
    }

    /// <summary>Cookie sessions of one site; each lapses after its idle time.</summary>
    class Sessions<T> where T : class
    {
        private readonly Dictionary<string, Tuple<T, DateTime>> items = new Dictionary<string, Tuple<T, DateTime>>();
        private readonly string cookie;
        private readonly string path;
        private readonly TimeSpan idle;

        public Sessions(string cookie, string path, TimeSpan idle)
        {
            this.cookie = cookie;
            this.path = path;
            this.idle = idle;
        }

        public T Get(HttpListenerContext ctx)
        {
            string id = Web.Cookie(ctx, cookie);
            lock (items)
            {
                Tuple<T, DateTime> entry;
                if (id == null || !items.TryGetValue(id, out entry))
                    return null;
                if (DateTime.Now - entry.Item2 > idle)
                {
                    items.Remove(id);
                    return null;
                }
                items[id] = Tuple.Create(entry.Item1, DateTime.Now);
                return entry.Item1;
            }
        }

        public void Start(HttpListenerContext ctx, T value)
        {
            string id = Web.NewToken();
            lock (items)
                items[id] = Tuple.Create(value, DateTime.Now);
            Web.SetCookie(ctx, cookie, id, path);
        }

        public void End(HttpListenerContext ctx)
        {
            string id = Web.Cookie(ctx, cookie);
            if (id != null)
                lock (items)
                    items.Remove(id);
        }
    }
}

// Part of the page engine behind the CefSharp and IE stand-ins: the process's one HTTP session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Page
{
    /// <summary>What one request brought back.</summary>
    public sealed class FetchResult
    {
        public string Url;              // after redirects
        public int StatusCode;
        public string MimeType;
        public string FileName;         // from Content-Disposition, else the URL
        public bool IsAttachment;
        public byte[] Body;
        public string Html;             // the page to show; null for a download

        public bool IsDownload => Html == null;
    }

    /// <summary>
    /// One HttpClient and one CookieContainer for the whole process, as a browser shares its session
    /// between tabs. The proxy is WebRequest.DefaultWebProxy (http_proxy/no_proxy, or ProxySetting's).
    /// </summary>
    public static class WebSession
    {
        public static readonly CookieContainer Cookies = new CookieContainer();
        private static readonly HashSet<string> SeenOrigins = new HashSet<string>();
        private static HttpClient _client;

        /// <summary>Accept-Language sent with each request (CefSettings.Locale sets it).</summary>
        public static string AcceptLanguage = "zh-CN,zh;q=0.9";

        private static HttpClient Client
        {
            get
            {
                lock (SeenOrigins)
                {
                    if (_client == null)
                    {
                        var handler = new HttpClientHandler
                        {
                            CookieContainer = Cookies,
                            UseCookies = true,
                            AllowAutoRedirect = true,
                            UseProxy = true,
                            Proxy = new DefaultProxy(),
                            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
                        };
                        _client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
                    }
                    return _client;
                }
            }
        }

        // Mono's handler reads the default proxy once; ProxySetting changes it per company.
        private sealed class DefaultProxy : IWebProxy
        {
            public ICredentials Credentials { get => WebRequest.DefaultWebProxy?.Credentials; set { } }
            public Uri GetProxy(Uri destination) => WebRequest.DefaultWebProxy?.GetProxy(destination) ?? destination;
            public bool IsBypassed(Uri host) => WebRequest.DefaultWebProxy?.IsBypassed(host) ?? true;
        }

        internal static void Remember(Uri uri)
        {
            lock (SeenOrigins) SeenOrigins.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
        }

        public static async Task<FetchResult> FetchAsync(string url, IList<KeyValuePair<string, string>> postData, string referrer, CancellationToken cancel)
        {
            var uri = new Uri(url);
            if (uri.IsFile)
                return FromFile(uri);
            // Every about: URL yields the same empty page here, with status 200 and an empty body,
            // whereas Chromium and IE show their own content for about: pages other than
            // about:blank.
            if (uri.Scheme == "about")
                return new FetchResult { Url = url, StatusCode = 200, MimeType = "text/html", Body = new byte[0], Html = "<html><head><title></title></head><body></body></html>" };
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null) req.Content = new FormUrlEncodedContent(postData);
            req.Headers.TryAddWithoutValidation("Accept", "text/html,application/xhtml+xml,*/*;q=0.8");
            req.Headers.TryAddWithoutValidation("Accept-Language", AcceptLanguage);
            req.Headers.TryAddWithoutValidation("User-Agent", "Mozilla/5.0 (Windows NT 6.1) InsuranceBrowser");
            if (!string.IsNullOrEmpty(referrer) && referrer.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                req.Headers.Referrer = new Uri(referrer);
            Remember(uri);
            using (var resp = await Client.SendAsync(req, cancel).ConfigureAwait(false))
            {
                var final = resp.RequestMessage?.RequestUri ?? uri;
                Remember(final);
                var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var result = new FetchResult
                {
                    Url = final.ToString(),
                    StatusCode = (int)resp.StatusCode,
                    MimeType = resp.Content.Headers.ContentType?.MediaType ?? "",
                    Body = body
                };
                var disp = resp.Content.Headers.ContentDisposition;
                result.IsAttachment = disp != null && string.Equals(disp.DispositionType, "attachment", StringComparison.OrdinalIgnoreCase);
                result.FileName = FileNameOf(disp, final);
                if (!result.IsAttachment)
                    result.Html = ToHtml(body, result.MimeType, resp.Content.Headers.ContentType?.CharSet);
                if (!resp.IsSuccessStatusCode && result.Html == null)
                    throw new HttpRequestException((int)resp.StatusCode + " " + resp.ReasonPhrase);
                return result;
            }
        }

        private static FetchResult FromFile(Uri uri)
        {
            var body = File.ReadAllBytes(uri.LocalPath);
            string ext = Path.GetExtension(uri.LocalPath).ToLowerInvariant();
            // Only .htm, .html and .txt are read as pages. Any other local file gets
            // application/octet-stream, so ToHtml returns null and the file becomes a download.
            // Chromium and IE would instead show common types such as images inside the browser.
            string mime = ext == ".htm" || ext == ".html" ? "text/html" : ext == ".txt" ? "text/plain" : "application/octet-stream";
            return new FetchResult
            {
                Url = uri.ToString(), StatusCode = 200, MimeType = mime, Body = body,
                FileName = Path.GetFileName(uri.LocalPath), Html = ToHtml(body, mime, null)
            };
        }

        private static string FileNameOf(ContentDispositionHeaderValue disp, Uri uri)
        {
            string name = disp?.FileNameStar ?? disp?.FileName;
            if (!string.IsNullOrEmpty(name)) return Path.GetFileName(name.Trim('"'));
            name = Path.GetFileName(Uri.UnescapeDataString(uri.AbsolutePath));
            return string.IsNullOrEmpty(name) ? "download" : name;
        }

        // HTML is shown as it is, other text inside <pre>; anything else is a download (null).
        private static string ToHtml(byte[] body, string mime, string charset)
        {
            mime = (mime ?? "").ToLowerInvariant();
            bool html = mime == "" || mime == "text/html" || mime == "application/xhtml+xml";
            bool text = mime.StartsWith("text/") || mime.EndsWith("json") || mime.EndsWith("xml") || mime.EndsWith("javascript");
            if (!html && !text) return null;
            string s = Decode(body, charset);
            if (html) return s;
            return "<html><head><title></title></head><body><pre>" + System.Net.WebUtility.HtmlEncode(s) + "</pre></body></html>";
        }

        private static string Decode(byte[] body, string charset)
        {
            if (string.IsNullOrEmpty(charset))
            {
                // The page's own <meta charset> decides when the header does not (GBK sites).
                string head = Encoding.ASCII.GetString(body, 0, Math.Min(body.Length, 2048));
                var m = Regex.Match(head, @"charset\s*=\s*[""']?([\w-]+)", RegexOptions.IgnoreCase);
                if (m.Success) charset = m.Groups[1].Value;
            }
            Encoding enc = Encoding.UTF8;
            if (!string.IsNullOrEmpty(charset))
            {
                try { enc = Encoding.GetEncoding(charset.Trim('"')); }
                catch (ArgumentException) { }
            }
            return enc.GetString(body);
        }

        /// <summary>The cookies the session would send to this URL.</summary>
        public static List<Cookie> CookiesFor(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return new List<Cookie>();
            lock (Cookies) return Cookies.GetCookies(uri).Cast<Cookie>().ToList();
        }

        /// <summary>Removes a cookie that CookiesFor returned (the container's own object, so expiring it drops it).</summary>
        public static void Delete(Cookie c)
        {
            lock (Cookies) c.Expired = true;
        }

        /// <summary>Ends the sessions: every cookie without an expiry date goes (IE's ClearAuthenticationCache).</summary>
        public static void ClearSessionCookies()
        {
            string[] origins;
            lock (SeenOrigins) origins = SeenOrigins.ToArray();
            foreach (var o in origins)
                foreach (var c in CookiesFor(o))
                    if (c.Expires == DateTime.MinValue)
                        Delete(c);
        }
    }
}

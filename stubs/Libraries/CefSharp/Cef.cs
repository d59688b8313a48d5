// Stand-in for CefSharp 51 (CefSharp.Core): start-up settings and the global cookie store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Stubs.Page;

namespace CefSharp
{
    public class CefSettings
    {
        public string Locale { get; set; } = "en-US";
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class Cef
    {
        private static readonly ICookieManager Cookies = new CookieManager();

        public static bool IsInitialized { get; private set; }

        /// <summary>Once per process, before the first browser; the locale becomes the pages' Accept-Language.</summary>
        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized) return false;
            if (!string.IsNullOrEmpty(settings?.Locale))
            {
                string lang = settings.Locale.Split('-')[0];
                WebSession.AcceptLanguage = settings.Locale + (lang != settings.Locale ? "," + lang + ";q=0.9" : "");
            }
            IsInitialized = true;
            return true;
        }

        public static ICookieManager GetGlobalCookieManager() => Cookies;
    }

    public class Cookie
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Domain { get; set; }
        public string Path { get; set; }
        public bool Secure { get; set; }
        public bool HttpOnly { get; set; }
        public DateTime? Expires { get; set; }
        public DateTime Creation { get; set; }
    }

    public interface ICookieVisitor : IDisposable
    {
        bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie);
    }

    public interface ICookieManager
    {
        bool VisitUrlCookies(string url, bool includeHttpOnly, ICookieVisitor visitor);
    }

    /// <summary>Reads the cookies the browsers share (WebSession) and hands them to a visitor on another thread.</summary>
    internal sealed class CookieManager : ICookieManager
    {
        /// <summary>
        /// With no matching cookies this stub disposes the visitor at once and returns false
        /// without any Visit call; CEF returns false only when cookies cannot be accessed.
        /// </summary>
        public bool VisitUrlCookies(string url, bool includeHttpOnly, ICookieVisitor visitor)
        {
            var cookies = WebSession.CookiesFor(url).Where(c => includeHttpOnly || !c.HttpOnly).ToList();
            if (cookies.Count == 0)
            {
                visitor.Dispose();
                return false;
            }
            Task.Run(() =>
            {
                try
                {
                    for (int i = 0; i < cookies.Count; i++)
                    {
                        var c = cookies[i];
                        bool delete = false;
                        bool more = visitor.Visit(new Cookie
                        {
                            Name = c.Name, Value = c.Value, Domain = c.Domain, Path = c.Path, Secure = c.Secure,
                            HttpOnly = c.HttpOnly, Creation = c.TimeStamp,
                            Expires = c.Expires == DateTime.MinValue ? (DateTime?)null : c.Expires
                        }, i, cookies.Count, ref delete);
                        if (delete) WebSession.Delete(c);
                        if (!more) break;
                    }
                }
                finally
                {
                    visitor.Dispose();
                }
            });
            return true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using CefSharp;

namespace InsuranceBrowser
{
    /// <summary>
    /// 收集页面的 Cookie(上传时 getCookies 用)
    /// </summary>
    public class CookieMonster : ICookieVisitor
    {
        private readonly List<Tuple<string, string>> cookies = new List<Tuple<string, string>>();
        private readonly ManualResetEvent gotAllCookies = new ManualResetEvent(false);

        public IEnumerable<Tuple<string, string>> NamesValues
        {
            get
            {
                lock (cookies)
                {
                    return cookies.ToArray();
                }
            }
        }

        public bool Visit(Cookie cookie, int count, int total, ref bool deleteCookie)
        {
            lock (cookies)
            {
                cookies.Add(new Tuple<string, string>(cookie.Name, cookie.Value));
            }
            // CEF may call from its own thread; the last cookie releases the waiting caller.
            if (count == total - 1)
            {
                gotAllCookies.Set();
            }
            return true;
        }

        public void WaitForAllCookies()
        {
            // A visitor that is never called (no cookie) must not block the UI for ever.
            gotAllCookies.WaitOne(TimeSpan.FromSeconds(5));
        }

        public void Dispose()
        {
            // Also ends a wait when CEF drops the visitor before the last cookie.
            gotAllCookies.Set();
        }
    }
}

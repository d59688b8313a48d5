// Stand-in for CefSharp 51 (CefSharp.dll): IWebBrowser, IBrowser and the WebBrowserExtensions helpers.
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using CefSharp.WinForms;

namespace CefSharp
{
    public interface IWebBrowser : IDisposable
    {
        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        void GoBack();
        void GoForward();
        void Reload(bool ignoreCache = false);
    }

    public static class WebBrowserExtensions
    {
        private static ChromiumWebBrowser Control(IWebBrowser browser) =>
            browser as ChromiumWebBrowser ?? throw new ArgumentException("不是 ChromiumWebBrowser", nameof(browser));

        /// <summary>Records the script and runs it in the page; an error in it goes nowhere, as in CEF.</summary>
        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
            Control(browser).RunScript(script, null);
        }

        public static Task<JavascriptResponse> EvaluateScriptAsync(this IWebBrowser browser, string script, TimeSpan? timeout = null)
        {
            return Control(browser).RunScript(script, timeout);
        }

        public static void Back(this IWebBrowser browser) => browser.GetBrowser().GoBack();
        public static void Forward(this IWebBrowser browser) => browser.GetBrowser().GoForward();
        public static void Reload(this IWebBrowser browser) => browser.GetBrowser().Reload();

        /// <summary>A small window with the page's HTML.</summary>
        public static void ShowDevTools(this IBrowser browser)
        {
            var owner = (browser as ChromiumWebBrowser.BrowserHost)?.Owner
                        ?? throw new ArgumentException("不是 ChromiumWebBrowser 的浏览器", nameof(browser));
            owner.ShowSource();
        }
    }
}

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
        string Address { get; }
        string Title { get; }
        bool CanGoBack { get; }
        bool CanGoForward { get; }
        bool IsLoading { get; }
        void Load(string url);
        void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true);
        IBrowser GetBrowser();
    }

    public interface IBrowser
    {
        bool CanGoBack { get; }
        bool CanGoForward { get; }
        bool IsLoading { get; }
        void GoBack();
        void GoForward();
        void Reload(bool ignoreCache = false);
        void StopLoad();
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
        public static void Stop(this IWebBrowser browser) => browser.GetBrowser().StopLoad();

        /// <summary>A small window with the page's HTML.</summary>
        public static void ShowDevTools(this IBrowser browser)
        {
            var owner = (browser as ChromiumWebBrowser.BrowserHost)?.Owner
                        ?? throw new ArgumentException("不是 ChromiumWebBrowser 的浏览器", nameof(browser));
            owner.ShowSource();
        }
    }
}

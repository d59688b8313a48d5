// Stand-in for Internet Explorer's SHDocVw COM interop (Interop.SHDocVw.dll): the IE browser object and its window list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using mshtml;
using Stubs.Page;

namespace SHDocVw
{
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_COMPLETE = 4
    }

    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);

    /// <summary>The IE browser object as a Control that shows the page (the shared page engine).</summary>
    public class WebBrowserClass : PageView
    {
        private readonly InternetExplorer _window;

        public WebBrowserClass()
        {
            _window = new InternetExplorer(this);
            ShellWindows.Register(_window);
        }

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        public int HWND => Handle.ToInt32();
        public tagREADYSTATE ReadyState { get; private set; } = tagREADYSTATE.READYSTATE_UNINITIALIZED;
        public object Document => PageDocument;
        public string LocationURL => PageAddress;

        /// <summary>PostData (byte[], form-encoded) makes it a POST; the other arguments are not used here.</summary>
        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            NavigateTo(URL, IEPage.FormFields(PostData));
        }

        // Browser bars (IE's side/tool bands) are shown by IE itself; nothing to show here.
        public void ShowBrowserBar(ref object pvaClsid, ref object pvarShow, ref object pvarSize)
        {
        }

        internal void Quit()
        {
            RunOnUi(() =>
            {
                var form = FindForm();
                if (form != null) form.Close();
                else Dispose();
            });
        }

        protected override void OnPageLoadingChanged(bool isLoading)
        {
            if (isLoading) ReadyState = tagREADYSTATE.READYSTATE_LOADING;
        }

        protected override void OnPageLoaded(HTMLDocument document) => Complete();

        // IE shows its own error page and completes that document.
        protected override void OnPageLoadFailed(string url, string errorText) => Complete();

        private void Complete()
        {
            ReadyState = tagREADYSTATE.READYSTATE_COMPLETE;
            object url = LocationURL;
            DocumentComplete?.Invoke(this, ref url);
        }

        protected override void OnPageDownload(FetchResult download) => IEPage.SaveDownload(download);

        protected override void Dispose(bool disposing)
        {
            ShellWindows.Unregister(_window);
            base.Dispose(disposing);
        }
    }

    public class InternetExplorer
    {
        private readonly WebBrowserClass _browser;

        internal InternetExplorer(WebBrowserClass browser)
        {
            _browser = browser;
        }

        // The program's path as IE gives it, the file name in capitals.
        public string FullName { get; } = Path.Combine(Path.GetPathRoot(Environment.CurrentDirectory),
            "Program Files", "Internet Explorer", "IEXPLORE.EXE");
        public int HWND => _browser.HWND;
        public string LocationURL => _browser.LocationURL;
        public object Document => _browser.Document;
        public void Quit() => _browser.Quit();
    }

    public interface IShellWindows : IEnumerable
    {
    }

    /// <summary>The IE windows open in this process (every WebBrowserClass is one).</summary>
    public class ShellWindows : IShellWindows
    {
        private static readonly List<InternetExplorer> Open = new List<InternetExplorer>();
        private readonly InternetExplorer[] _snapshot;

        public ShellWindows()
        {
            lock (Open) _snapshot = Open.ToArray();
        }

        internal static void Register(InternetExplorer ie)
        {
            lock (Open) Open.Add(ie);
        }

        internal static void Unregister(InternetExplorer ie)
        {
            lock (Open) Open.Remove(ie);
        }

        public IEnumerator GetEnumerator() => _snapshot.GetEnumerator();
    }
}

namespace Stubs.Page
{
    /// <summary>What the IE-engine controls (WebBrowserClass, cEXWB) share beyond the page engine.</summary>
    internal static class IEPage
    {
        public static List<KeyValuePair<string, string>> FormFields(object postData)
        {
            string body = postData is byte[] b ? Encoding.UTF8.GetString(b) : postData as string;
            if (string.IsNullOrEmpty(body)) return null;
            string Unescape(string v) => Uri.UnescapeDataString(v.Replace('+', ' '));
            return body.Split('&').Where(p => p.Length > 0).Select(p =>
            {
                int eq = p.IndexOf('=');
                return eq < 0 ? new KeyValuePair<string, string>(Unescape(p), "")
                              : new KeyValuePair<string, string>(Unescape(p.Substring(0, eq)), Unescape(p.Substring(eq + 1)));
            }).ToList();
        }

        // IE saves a download to the user's Downloads folder.
        public static void SaveDownload(FetchResult download)
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, download.FileName), download.Body);
        }
    }
}

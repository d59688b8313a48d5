// Stand-in for CefSharp 51's WinForms control (CefSharp.WinForms.ChromiumWebBrowser) over the shared page engine.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using HtmlAgilityPack;
using mshtml;
using Stubs.Page;

namespace CefSharp.WinForms
{
    /// <summary>
    /// A Chromium tab without Chromium: the page engine loads and paints the page and runs its script
    /// (links, buttons, the scripts the host runs) on a thread of its own, as CEF's renderer does;
    /// page script reaches the objects given to RegisterJsObject.
    /// </summary>
    public class ChromiumWebBrowser : PageView, IWebBrowser
    {
        private readonly Dictionary<string, KeyValuePair<object, bool>> _bound = new Dictionary<string, KeyValuePair<object, bool>>();
        private readonly BrowserHost _browser;
        private string _requested;
        private static int _downloadId;
        private readonly object _queueLock = new object();
        private Task _scriptQueue = Task.FromResult(0);
        private HTMLDocument _blank;

        public ChromiumWebBrowser(string address)
        {
            _browser = new BrowserHost(this);
            _requested = address;
            NavigateTo(address);
        }

        public IDownloadHandler DownloadHandler { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }

        /// <summary>Every script given to ExecuteScriptAsync/EvaluateScriptAsync, in order.</summary>
        public List<string> ExecutedScripts { get; } = new List<string>();

        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;
        public event EventHandler<LoadErrorEventArgs> LoadError;

        public string Address => string.IsNullOrEmpty(PageAddress) ? _requested : PageAddress;
        public string Title => PageTitle;
        public bool CanGoBack => HistoryCanGoBack;
        public bool CanGoForward => HistoryCanGoForward;
        public bool IsLoading => PageIsLoading;

        public void Load(string url)
        {
            _requested = url;
            NavigateTo(url);
        }

        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true)
        {
            // This stub accepts a registration at any time, while CefSharp throws once the
            // underlying browser has been created.
            lock (_bound) _bound[name] = new KeyValuePair<object, bool>(objectToBind, camelCaseJavascriptNames);
        }

        /// <summary>
        /// In this stub the browser object exists from construction on; CefSharp has none until the
        /// underlying browser is created.
        /// </summary>
        public IBrowser GetBrowser() => _browser;

        #region page engine hooks

        protected override void OnPageAddressChanged(string address) =>
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(_browser, address));

        protected override void OnPageTitleChanged(string title) =>
            TitleChanged?.Invoke(this, new TitleChangedEventArgs(title));

        protected override void OnPageLoadingChanged(bool isLoading) =>
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(_browser, CanGoBack, CanGoForward, isLoading));

        protected override void OnPageStatusText(string text) =>
            StatusMessage?.Invoke(this, new StatusMessageEventArgs(_browser, text));

        protected override void OnPageLoadFailed(string url, string errorText) =>
            LoadError?.Invoke(this, new LoadErrorEventArgs(_browser, errorText, url));

        protected override PageScript CreatePageScript(HTMLDocument document) =>
            new PageScript(document, false, () =>
            {
                lock (_bound) return _bound.Select(b => new KeyValuePair<string, object>(b.Key, b.Value.Key)).ToList();
            });

        // Page script runs in order, off the UI thread (bound objects are called there too, as CEF does).
        protected override void RunInPage(Action work) => Enqueue(() => { work(); return 0; });

        // Until the first page arrives scripts run in the initial blank page, which has the bound objects already (as in CEF).
        private HTMLDocument ScriptDocument()
        {
            var doc = PageDocument;
            if (doc != null) return doc;
            lock (_queueLock)
            {
                if (_blank == null)
                {
                    _blank = new HTMLDocument("about:blank", "<html><head></head><body></body></html>");
                    _blank.Script = CreatePageScript(_blank);
                }
                return _blank;
            }
        }

        private Task<T> Enqueue<T>(Func<T> work)
        {
            lock (_queueLock)
            {
                var next = _scriptQueue.ContinueWith(_ => work(), TaskScheduler.Default);
                _scriptQueue = next;
                return next;
            }
        }

        protected override string FooterText
        {
            get
            {
                string last;
                lock (ExecutedScripts) last = ExecutedScripts.LastOrDefault();
                if (last == null) return null;
                last = string.Join(" ", last.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                return "已执行脚本: " + (last.Length > 120 ? last.Substring(0, 120) + "…" : last);
            }
        }

        #endregion

        #region scripts

        /// <summary>Runs the script in the page; the response holds its completion value or the error.</summary>
        internal Task<JavascriptResponse> RunScript(string script, TimeSpan? timeout)
        {
            lock (ExecutedScripts) ExecutedScripts.Add(script);
            RunOnUi(Invalidate);
            var work = Enqueue(() =>
            {
                try
                {
                    return new JavascriptResponse { Success = true, Result = ScriptDocument().Script.Evaluate(script) };
                }
                catch (Exception e)
                {
                    return new JavascriptResponse { Success = false, Message = "Uncaught " + PageScript.Describe(e) };
                }
            });
            if (timeout == null) return work;
            return Task.WhenAny(work, Task.Delay(timeout.Value)).ContinueWith(t =>
                t.Result == work ? work.Result : new JavascriptResponse { Success = false, Message = "Timeout" });
        }

        #endregion

        #region downloads

        protected override void OnPageDownload(FetchResult download)
        {
            if (DownloadHandler == null) return;    // CEF drops a download nobody handles
            var item = new DownloadItem
            {
                Id = Interlocked.Increment(ref _downloadId),
                Url = download.Url,
                SuggestedFileName = download.FileName,
                MimeType = download.MimeType,
                TotalBytes = download.Body.Length
            };
            DownloadHandler.OnBeforeDownload(_browser, item, new BeforeDownload(this, item, download.Body));
        }

        private void SaveDownload(DownloadItem item, byte[] body, string path)
        {
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"), item.SuggestedFileName);
            else if (Directory.Exists(path))
                path = Path.Combine(path, item.SuggestedFileName);
            var itemCallback = new DownloadItemCallback();
            item.FullPath = Path.GetFullPath(path);
            item.IsInProgress = true;
            RunOnUi(() => DownloadHandler?.OnDownloadUpdated(_browser, item, itemCallback));
            Directory.CreateDirectory(Path.GetDirectoryName(item.FullPath));
            // The whole body is written at once on the thread that called Continue, so the handler
            // gets only a start and a finished update; CEF streams the file and reports progress
            // along the way.
            File.WriteAllBytes(item.FullPath, body);
            RunOnUi(() =>
            {
                item.ReceivedBytes = body.Length;
                item.PercentComplete = 100;
                item.IsInProgress = false;
                item.IsComplete = true;
                DownloadHandler?.OnDownloadUpdated(_browser, item, itemCallback);
            });
        }

        private sealed class BeforeDownload : IBeforeDownloadCallback
        {
            private readonly ChromiumWebBrowser _owner;
            private readonly DownloadItem _item;
            private byte[] _body;

            public BeforeDownload(ChromiumWebBrowser owner, DownloadItem item, byte[] body)
            {
                _owner = owner; _item = item; _body = body;
            }

            // No save dialog here: the file goes where the path (or the default) says.
            public void Continue(string downloadPath, bool showDialog)
            {
                var body = Interlocked.Exchange(ref _body, null);
                if (body != null) _owner.SaveDownload(_item, body, downloadPath);
            }
        }

        /// <summary>
        /// This callback has no members, so a handler cannot cancel, pause or resume a save, which
        /// CefSharp's IDownloadItemCallback allows.
        /// </summary>
        private sealed class DownloadItemCallback : IDownloadItemCallback
        {
        }

        #endregion

        #region keys and context menu

        private static CefEventFlags Flags(Keys modifiers)
        {
            var f = CefEventFlags.None;
            if ((modifiers & Keys.Shift) != 0) f |= CefEventFlags.ShiftDown;
            if ((modifiers & Keys.Control) != 0) f |= CefEventFlags.ControlDown;
            if ((modifiers & Keys.Alt) != 0) f |= CefEventFlags.AltDown;
            return f;
        }

        /// <summary>
        /// Only RawKeyDown and KeyUp reach the handler here, with e.KeyValue passed as the native
        /// key code; CEF also sends Char events for typed characters.
        /// </summary>
        private bool SendKey(KeyType type, KeyEventArgs e)
        {
            var h = KeyboardHandler;
            if (h == null) return false;
            bool shortcut = false;
            var flags = Flags(e.Modifiers);
            return h.OnPreKeyEvent(this, _browser, type, (int)e.KeyCode, e.KeyValue, flags, e.Alt, ref shortcut)
                   || h.OnKeyEvent(this, _browser, type, (int)e.KeyCode, e.KeyValue, flags, e.Alt);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (SendKey(KeyType.RawKeyDown, e)) e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (SendKey(KeyType.KeyUp, e)) e.Handled = true;
        }

        // CEF asks the menu handler first; the page's own right-click script runs as well.
        protected override void OnPageContextClick(HtmlNode node, Point screenPoint)
        {
            var client = PointToClient(screenPoint);
            string link = node?.Name == "a" ? HtmlEntity.DeEntitize(node.GetAttributeValue("href", "") ?? "") : "";
            var parameters = new MenuParams { XCoord = client.X, YCoord = client.Y, LinkUrl = link, PageUrl = Address };
            var frame = new MainFrame();
            var model = new MenuModel();
            model.AddItem(CefMenuCommand.Back, "后退");
            model.AddItem(CefMenuCommand.Forward, "前进");
            model.AddItem(CefMenuCommand.Reload, "重新加载");
            model.AddItem(CefMenuCommand.ViewSource, "查看网页源代码");
            var handler = MenuHandler;
            handler?.OnBeforeContextMenu(this, _browser, frame, parameters, model);
            var callback = new MenuCallback(this, handler, frame, parameters);
            bool handled = handler != null && handler.RunContextMenu(this, _browser, frame, parameters, model, callback);
            if (!handled && model.Count > 0)
            {
                var menu = new ContextMenuStrip();
                for (int i = 0; i < model.Count; i++)
                {
                    var cmd = model.GetCommandIdAt(i);
                    var mi = menu.Items.Add(model.GetLabelAt(i));
                    mi.Enabled = cmd != CefMenuCommand.Back && cmd != CefMenuCommand.Forward
                                 || cmd == CefMenuCommand.Back && CanGoBack || cmd == CefMenuCommand.Forward && CanGoForward;
                    mi.Click += (s, e) => callback.Continue(cmd, CefEventFlags.None);
                }
                menu.Closed += (s, e) => BeginInvoke(new Action(callback.Cancel));
                menu.Show(this, client);
            }
            base.OnPageContextClick(node, screenPoint);
        }

        private void RunMenuCommand(CefMenuCommand cmd)
        {
            switch (cmd)
            {
                case CefMenuCommand.Back: _browser.GoBack(); break;
                case CefMenuCommand.Forward: _browser.GoForward(); break;
                case CefMenuCommand.Reload: _browser.Reload(); break;
                case CefMenuCommand.ViewSource: ShowSource(); break;
            }
        }

        /// <summary>
        /// View source here opens a read-only window with the page's current markup as the engine
        /// holds it; CEF saves the frame's source to a temporary file and opens it in the default
        /// text viewer.
        /// </summary>
        internal void ShowSource()
        {
            RunOnUi(() =>
            {
                var f = new Form
                {
                    Text = "开发者工具 - " + Address,
                    Size = new Size(640, 480),
                    StartPosition = FormStartPosition.CenterParent
                };
                var source = new TextBox
                {
                    Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false,
                    Dock = DockStyle.Fill, Font = Font,
                    Text = (PageDocument?.documentElement?.outerHTML ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n")
                };
                f.Controls.Add(source);
                f.Shown += (s, e) => source.Select(0, 0);
                f.Show(FindForm());
            });
        }

        private sealed class MenuCallback : IRunContextMenuCallback
        {
            private readonly ChromiumWebBrowser _owner;
            private readonly IContextMenuHandler _handler;
            private readonly IFrame _frame;
            private readonly IContextMenuParams _params;
            private int _done;

            public MenuCallback(ChromiumWebBrowser owner, IContextMenuHandler handler, IFrame frame, IContextMenuParams p)
            {
                _owner = owner; _handler = handler; _frame = frame; _params = p;
            }

            public void Continue(CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                if (Interlocked.Exchange(ref _done, 1) != 0) return;
                _owner.RunOnUi(() =>
                {
                    if (_handler == null || !_handler.OnContextMenuCommand(_owner, _owner._browser, _frame, _params, commandId, eventFlags))
                        _owner.RunMenuCommand(commandId);
                    _handler?.OnContextMenuDismissed(_owner, _owner._browser, _frame);
                });
            }

            public void Cancel()
            {
                if (Interlocked.Exchange(ref _done, 1) != 0) return;
                _owner.RunOnUi(() => _handler?.OnContextMenuDismissed(_owner, _owner._browser, _frame));
            }
        }

        private sealed class MenuParams : IContextMenuParams
        {
            public int XCoord { get; set; }
            public int YCoord { get; set; }
            public string LinkUrl { get; set; }
            public string PageUrl { get; set; }
        }

        private sealed class MenuModel : IMenuModel
        {
            private readonly List<KeyValuePair<CefMenuCommand, string>> _items = new List<KeyValuePair<CefMenuCommand, string>>();
            public int Count => _items.Count;

            public bool Clear()
            {
                _items.Clear();
                return true;
            }

            public bool AddItem(CefMenuCommand commandId, string label)
            {
                _items.Add(new KeyValuePair<CefMenuCommand, string>(commandId, label));
                return true;
            }

            public CefMenuCommand GetCommandIdAt(int index) => index >= 0 && index < _items.Count ? _items[index].Key : CefMenuCommand.NotFound;
            public string GetLabelAt(int index) => index >= 0 && index < _items.Count ? _items[index].Value : null;
        }

        /// <summary>
        /// Handlers get a frame with no members here, unlike CefSharp's IFrame, which gives the
        /// frame's URL, navigation and script execution.
        /// </summary>
        private sealed class MainFrame : IFrame
        {
        }

        #endregion

        /// <summary>The browser behind the control (what CEF hands to handlers).</summary>
        internal sealed class BrowserHost : IBrowser
        {
            internal readonly ChromiumWebBrowser Owner;
            public BrowserHost(ChromiumWebBrowser owner) { Owner = owner; }

            /// <summary>
            /// This stub offers only back, forward and reload, while CefSharp's IBrowser also
            /// exposes frames, the host and identifiers.
            /// </summary>
            public void GoBack() => Owner.RunOnUi(() => Owner.HistoryGo(-1));
            public void GoForward() => Owner.RunOnUi(() => Owner.HistoryGo(1));
            /// <summary>
            /// ignoreCache is ignored here, where CEF reloads without the cache when it is true.
            /// </summary>
            public void Reload(bool ignoreCache = false) => Owner.RunOnUi(Owner.ReloadPage);
        }
    }
}

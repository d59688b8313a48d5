// Stand-in for the csExWB extended WebBrowser control (csExWB.cEXWB), IE-engine tab over the shared page engine.
using System;
using mshtml;
using Stubs.Page;

namespace csExWB
{
    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(string url) { Url = url; }
        public string Url { get; }
    }

    public class TitleChangeEventArgs : EventArgs
    {
        public TitleChangeEventArgs(string title) { Title = title; }
        public string Title { get; }
    }

    public class StatusTextChangeEventArgs : EventArgs
    {
        public StatusTextChangeEventArgs(string text) { Text = text; }
        public string Text { get; }
    }

    /// <summary>An IE-engine browser control: page, history, and page script that reaches the window's expandos.</summary>
    public class cEXWB : PageView
    {
        /// <summary>After each load (also after a failed one, whose error page is then shown).</summary>
        public event EventHandler<UrlEventArgs> DocumentComplete;
        /// <summary>When a new page has arrived, before DocumentComplete.</summary>
        public event EventHandler<UrlEventArgs> NavigateComplete2;
        public event EventHandler<TitleChangeEventArgs> TitleChange;
        public event EventHandler<StatusTextChangeEventArgs> StatusTextChange;

        public void Navigate(string url) => NavigateTo(url);
        public void GoBack() => HistoryGo(-1);
        public void GoForward() => HistoryGo(1);
        public new void Refresh() => ReloadPage();
        public void Stop() => StopLoading();

        public bool CanGoBack => HistoryCanGoBack;
        public bool CanGoForward => HistoryCanGoForward;
        public bool IsBusy => PageIsLoading;
        public string LocationUrl => PageAddress;
        /// <summary>The status line: the link under the mouse.</summary>
        public string StatusText { get; private set; } = "";
        public HTMLDocument Document => PageDocument;

        protected override void OnPageTitleChanged(string title) =>
            TitleChange?.Invoke(this, new TitleChangeEventArgs(title));

        protected override void OnPageStatusText(string text)
        {
            StatusText = text;
            StatusTextChange?.Invoke(this, new StatusTextChangeEventArgs(text));
        }

        protected override void OnPageLoaded(HTMLDocument document)
        {
            NavigateComplete2?.Invoke(this, new UrlEventArgs(LocationUrl));
            DocumentComplete?.Invoke(this, new UrlEventArgs(LocationUrl));
        }

        protected override void OnPageLoadFailed(string url, string errorText) =>
            DocumentComplete?.Invoke(this, new UrlEventArgs(url));

        protected override void OnPageDownload(FetchResult download) => IEPage.SaveDownload(download);
    }
}

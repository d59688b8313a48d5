/*
 * Sends every CEF download through a save dialog and, once a download finishes, opens Windows
 * Explorer with the saved file selected.
 */
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using InsuranceHelper;
using CefSharp;
using CefSharp.WinForms;
using System.Diagnostics;

namespace InsuranceBrowser
{
    /// <summary>
    /// 下载处理
    /// </summary>
    class DownloadHandler : IDownloadHandler
    {
        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            // The empty path leaves the suggested name and folder to CEF, and true makes CEF show
            // the save dialog so the user picks the location.
            callback.Continue(string.Empty, true);
        }

        public void OnDownloadUpdated(CefSharp.IBrowser browser, CefSharp.DownloadItem downloadItem, CefSharp.IDownloadItemCallback callback)
        {
            // This callback fires on each progress change, so only an update flagged complete
            // launches Explorer, and partial progress opens nothing.
            if (downloadItem.IsComplete)
            {
                var path = downloadItem.FullPath;
                // The "/Select," switch opens the containing folder with the file highlighted, for
                // example "/Select, C:\Downloads\a.pdf".
                var args = string.Format("/Select, {0}", path);
                Process.Start(new ProcessStartInfo("Explorer.exe", args));
            }
        }
    }
}

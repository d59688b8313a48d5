/*
 * Operations the main window's toolbar invokes on the current web tab, including running a script
 * file whose result is read back through GetString.
 */
namespace InsuranceBrowser
{
    /// <summary>
    /// 网页标签页的操作(主窗口工具栏通过它操作当前标签页)
    /// </summary>
    public interface IWebOperation
    {
        void ClearCache();

        void GoBack();

        void GoForward();

        void Navigate(string url);

        void Refresh();

        void RunScript();

        /// <summary>
        /// 在页面中运行脚本文件, 结果由 GetString 取回
        /// </summary>
        void RunScript(string path);

        void Stop();

        void Submit();

        void SubmitForGongbao();

        string GetString();
    }
}

using System.Net;

namespace InsuranceHelper
{
    /// <summary>
    /// 代理设置 for the whole process.
    /// </summary>
    public static class ProxySetting
    {
        // Captured before the first change, so an empty proxy can go back to it.
        private static readonly IWebProxy systemProxy = WebRequest.DefaultWebProxy;

        /// <summary>
        /// "ip:port" sets that proxy; null or empty goes back to the system default.
        /// </summary>
        public static void SetProxy(string proxy)
        {
            if (string.IsNullOrEmpty(proxy))
            {
                WebRequest.DefaultWebProxy = systemProxy;
            }
            else
            {
                WebRequest.DefaultWebProxy = new WebProxy(proxy.Trim());
            }
        }
    }
}

using System;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;

namespace InsuranceHelper
{
    /// <summary>
    /// 全局状态: the signed-in user, the chosen company and the client settings.
    /// </summary>
    public static class MyApplication
    {
        // Fields, not properties: IEToolBar passes them by ref to GetInfo.
        public static ManInfo UserInfo;

        public static InsCompInfo CurInsCompInfo;

        public static Customize CustomizeInfo;

        public static compAndChannelResponse[] CompAndChannelResponse;

        public static bool IsUploadPwd;

        /// <summary>
        /// Gives the cookies of the active Chromium tab; SubmitWin uploads them in place of the page HTML.
        /// </summary>
        public static Func<string> GetCookieHandler;
    }
}

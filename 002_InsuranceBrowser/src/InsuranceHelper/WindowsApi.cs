/*
 * Holds the Win32 constants, the COPYDATASTRUCT layout and the P/Invoke entry points from user32,
 * shell32 and wininet: finding and showing windows, sending WM_COPYDATA to another process,
 * opening files, and setting cookies for WinINet.
 */
using System;
using System.Runtime.InteropServices;

namespace InsuranceHelper
{
    /// <summary>
    /// Win32 调用.
    /// </summary>
    public static class WindowsApi
    {
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The same value as ShowCommands.SW_SHOWMINIMIZED, as an int for ShowWindow's nCmdShow.
        /// </summary>
        public const int SW_SHOWMINIMIZED = 2;

        public enum ShowCommands : int
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3
        }

        /// <summary>
        /// WM_COPYDATA 的数据.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// The fields follow the Win32 COPYDATASTRUCT order: dwData, then the byte count, then
            /// the data pointer.
            /// </summary>
            public IntPtr dwData;

            /// <summary>
            /// This is a byte count. Since lpData is marshalled as ANSI, it is the ANSI byte
            /// length, which is more than the character count for non-ASCII text.
            /// </summary>
            public int cData;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("shell32.dll")]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        /// <summary>
        /// With SetLastError set, Marshal.GetLastWin32Error gives the failure reason after a call.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        public static extern int InternetSetCookieEx(string lpszURL, string lpszCookieName, string lpszCookieData, int dwFlags, int dwReserved);
    }
}

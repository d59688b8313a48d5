/*
 * Acts on raw key-down events before the page sees them, then always returns false, so the page
 * still receives every key. The address-bar toggle works only when the customization's IsTest flag
 * is set. It reaches the hosting form through the browser control's parent.
 */
using System;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using InsuranceHelper;

namespace InsuranceBrowser
{
    /// <summary>
    /// 键盘处理
    /// </summary>
    public class KeyboardHandler : IKeyboardHandler
    {
        // F12 开发工具
        // F5 刷新页面
        // F2 显示隐藏地址栏
        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // Only RawKeyDown is matched, so each press acts once, and the key-up and char events
            // for the same key are ignored.
            if (type == KeyType.RawKeyDown)
            {
                if (windowsKeyCode == (int)Keys.F12)
                {
                    browser.ShowDevTools();
                }
                else if (windowsKeyCode == (int)Keys.F5)
                {
                    browser.Reload();
                }
                else if (windowsKeyCode == (int)Keys.F2)
                {
                    //显示隐藏地址栏
                    if (MyApplication.CustomizeInfo.IsTest)
                    {
                        // Assumes the browser control's direct parent is an InsuranceAppForm. Any
                        // other parent yields null here.
                        var form = (((ChromiumWebBrowser)browserControl).Parent as InsuranceAppForm);
                        // CEF calls this handler on its own thread, so the visibility change is
                        // sent to the form's thread.
                        form.Invoke(new Action(() =>
                        {
                            form.AddressBar.Visible = !form.AddressBar.Visible;
                        }));
                    }
                }
            }
            // Returning false marks the key as unhandled, so it continues to the page, and
            // isKeyboardShortcut is left unchanged.
            return false;
        }

        /// <summary>
        /// No post-page key handling is done; every key is reported as unhandled.
        /// </summary>
        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            return false;
        }
    }
}

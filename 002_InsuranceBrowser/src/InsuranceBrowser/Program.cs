/*
 * Starts the program by initializing the Chromium engine with a Chinese locale and the GPU
 * disabled, then running MainForm and passing any command-line arguments to it.
 */
using CefSharp;
using CefSharp.WinForms;
using InsuranceHelper;
using System;
using System.Windows.Forms;


namespace InsuranceBrowser
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            CefSettings settings = new CefSettings() { Locale = "zh-CN" };
            settings.CefCommandLineArgs.Add("disable-gpu", "1");
            // The engine is initialized before any form exists, so browser controls that MainForm
            // builds find it ready.
            Cef.Initialize(settings);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0)
            {
                Application.Run(new MainForm(args));
            }
            else
            {
                Application.Run(new MainForm());
            }
        }
    }
}

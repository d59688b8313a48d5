/*
 * Lets a WinForms UserControl act as an Internet Explorer toolbar band by implementing the shell's
 * band COM interfaces over its own window. SetSite is the entry point: it stores the site, keeps
 * the input-object site for focus reports, finds the hosting browser, and moves the control's
 * window under the site's window. GetBandInfo reports sizes taken from the child controls, and the
 * focus overrides report focus changes back to the stored input site. The static
 * Register/Unregister pair writes and removes the registry entries IE reads, and the interface
 * declarations below fix the vtable layout these methods are called through.
 */
using Microsoft.Win32;
using SHDocVw;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IETollBar
{
    // The toolbar's window as Internet Explorer hosts it: a desk band. IE creates the band, hands it
    // its site (SetSite), asks for the window and its size, then shows, focuses and closes it.
    public class BandObject : UserControl, IObjectWithSite, IDeskBand, IDockingWindow, IOleWindow, IInputObject
    {
        /// <summary>
        /// HRESULTs for the [PreserveSig] methods; S_FALSE is the success-but-no answer that
        /// HasFocusIO and TranslateAcceleratorIO give.
        /// </summary>
        private const int S_OK = 0;
        private const int S_FALSE = 1;
        private const int E_FAIL = unchecked((int)0x80004005);
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        // SID_SWebBrowserApp is IID_IWebBrowserApp; the service is asked for IWebBrowser2.
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        private static readonly Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E");

        // Band category and the key IE reads its toolbars from.
        private const string CATID_CommBand = "{00021494-0000-0000-C000-000000000046}";
        private const string ToolbarKey = @"Software\Microsoft\Internet Explorer\Toolbar";

        /// <summary>
        /// Null until SetSite runs and again after SetSite(null); GetSite answers from it, and
        /// SetSite releases it before replacing it.
        /// </summary>
        private object site;

        /// <summary>
        /// Null whenever the site does not implement IInputObjectSite, in which case focus changes
        /// are simply not reported.
        /// </summary>
        private IInputObjectSite inputSite;

        /// <summary>The browser window that hosts the band.</summary>
        protected WebBrowserClass Explorer { get; private set; }

        /// <summary>
        /// Called by SetSite to move the control's window under the site's window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public virtual void SetSite(object pUnkSite)
        {
            // Releasing the old site's runtime wrapper keeps a later SetSite, including
            // SetSite(null), from holding the previous site alive.
            if (this.site != null && Marshal.IsComObject(this.site))
            {
                Marshal.ReleaseComObject(this.site);
            }
            this.site = pUnkSite;
            this.inputSite = pUnkSite as IInputObjectSite;
            // A null site clears Explorer; BrowserOf can also give null when the site offers no
            // browser.
            this.Explorer = pUnkSite == null ? null : BrowserOf(pUnkSite);
            // IE's site is the rebar: the band's window must be its child to be shown there.
            IOleWindow siteWindow = pUnkSite as IOleWindow;
            if (siteWindow != null)
            {
                IntPtr parent;
                // GetWindow is not [PreserveSig], so a failing HRESULT is thrown out of SetSite;
                // reading this.Handle creates the control's window if it does not exist yet.
                siteWindow.GetWindow(out parent);
                SetParent(this.Handle, parent);
            }
        }

        /// <summary>
        /// Tries the site itself first; otherwise asks the site's service provider for
        /// IWebBrowser2. Returns null when the site is neither a browser nor a service provider.
        /// </summary>
        private static WebBrowserClass BrowserOf(object unkSite)
        {
            WebBrowserClass browser = unkSite as WebBrowserClass;
            if (browser != null)
            {
                return browser;
            }
            IOleServiceProvider provider = unkSite as IOleServiceProvider;
            if (provider == null)
            {
                return null;
            }
            Guid sid = SID_SWebBrowserApp;
            Guid iid = IID_IWebBrowser2;
            object webBrowser;
            // QueryService is not [PreserveSig], so a refused service surfaces as an exception
            // here rather than as a null result.
            provider.QueryService(ref sid, ref iid, out webBrowser);
            browser = webBrowser as WebBrowserClass;
            // An object from QueryService arrives as a generic COM wrapper, so the as-cast fails;
            // CreateWrapperOfType rewraps it as WebBrowserClass.
            if (browser == null && webBrowser != null && Marshal.IsComObject(webBrowser))
            {
                browser = (WebBrowserClass)Marshal.CreateWrapperOfType(webBrowser, typeof(WebBrowserClass));
            }
            return browser;
        }

        /// <summary>
        /// Gives E_FAIL with no site; otherwise QueryInterface's own HRESULT passes through,
        /// ppvSite stays zero on failure, and on success the caller owns the reference in ppvSite.
        /// </summary>
        public virtual int GetSite(ref Guid riid, out IntPtr ppvSite)
        {
            ppvSite = IntPtr.Zero;
            if (this.site == null)
            {
                return E_FAIL;
            }
            // GetIUnknownForObject adds a reference; the finally drops it whether or not
            // QueryInterface succeeds.
            IntPtr unknown = Marshal.GetIUnknownForObject(this.site);
            try
            {
                return Marshal.QueryInterface(unknown, ref riid, out ppvSite);
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        /// <summary>
        /// One handle answers GetWindow for IOleWindow, IDockingWindow and IDeskBand alike.
        /// </summary>
        public virtual void GetWindow(out IntPtr phwnd)
        {
            phwnd = this.Handle;
        }

        public virtual int ContextSensitiveHelp(bool fEnterMode)
        {
            return E_NOTIMPL;
        }

        public virtual void ShowDW(bool fShow)
        {
            this.Visible = fShow;
        }

        /// <summary>
        /// Disposing the control destroys its window and child controls.
        /// </summary>
        public virtual void CloseDW(uint dwReserved)
        {
            this.Dispose();
        }

        // Desk bands never get this call (see IDockingWindow).
        public virtual int ResizeBorderDW(IntPtr prcBorder, object punkToolbarSite, bool fReserved)
        {
            return E_NOTIMPL;
        }

        /// <summary>
        /// Fills only the members whose DBIM_ flag IE set in dwMask. Example: one child at Top 2
        /// with Height 24 gives a height of 26 for minimum, maximum and actual size, so the band's
        /// height is fixed at 26, while width runs from MinimumSize.Width, reports the current
        /// Width as actual, and has a maximum of -1 and a sizing step of 1.
        /// </summary>
        public virtual void GetBandInfo(uint dwBandID, uint dwViewMode, ref DESKBANDINFO pdbi)
        {
            int height = this.ContentHeight();
            if ((pdbi.dwMask & DESKBANDINFO.DBIM_MINSIZE) != 0)
            {
                pdbi.ptMinSize.x = this.MinimumSize.Width;
                pdbi.ptMinSize.y = height;
            }
            if ((pdbi.dwMask & DESKBANDINFO.DBIM_MAXSIZE) != 0)
            {
                pdbi.ptMaxSize.x = -1;
                pdbi.ptMaxSize.y = height;
            }
            if ((pdbi.dwMask & DESKBANDINFO.DBIM_INTEGRAL) != 0)
            {
                pdbi.ptIntegral.x = 1;
                pdbi.ptIntegral.y = 1;
            }
            if ((pdbi.dwMask & DESKBANDINFO.DBIM_ACTUAL) != 0)
            {
                pdbi.ptActual.x = this.Width;
                pdbi.ptActual.y = height;
            }
            if ((pdbi.dwMask & DESKBANDINFO.DBIM_TITLE) != 0)
            {
                pdbi.wszTitle = this.Text;
            }
            if ((pdbi.dwMask & DESKBANDINFO.DBIM_MODEFLAGS) != 0)
            {
                pdbi.dwModeFlags = DESKBANDINFO.DBIMF_NORMAL;
            }
            // No own colour: the host paints the band's background.
            pdbi.dwMask &= ~DESKBANDINFO.DBIM_BKCOLOR;
        }

        // The band is as tall as its controls reach (the design size leaves room below them).
        private int ContentHeight()
        {
            // Bottom is Top plus Height, so the lowest-reaching child decides the height; with no
            // children, or all ending at 0, the control's own Height is used.
            int bottom = 0;
            foreach (Control control in this.Controls)
            {
                bottom = Math.Max(bottom, control.Bottom);
            }
            return bottom > 0 ? bottom : this.Height;
        }

        /// <summary>
        /// Only activation does anything; deactivation and activation both return S_OK, and msg is
        /// not read.
        /// </summary>
        public virtual int UIActivateIO(int fActivate, ref MSG msg)
        {
            if (fActivate != 0)
            {
                this.Focus();
            }
            return S_OK;
        }

        /// <summary>
        /// ContainsFocus also counts child controls, so focus inside any child gives S_OK.
        /// </summary>
        public virtual int HasFocusIO()
        {
            return this.ContainsFocus ? S_OK : S_FALSE;
        }

        /// <summary>
        /// Rebuilds the native MSG as a WinForms Message so the control's own key processing runs;
        /// S_OK tells IE the key was consumed, S_FALSE hands it back.
        /// </summary>
        public virtual int TranslateAcceleratorIO(ref MSG msg)
        {
            Message message = Message.Create(msg.hwnd, (int)msg.message, msg.wParam, msg.lParam);
            return this.PreProcessMessage(ref message) ? S_OK : S_FALSE;
        }

        // IE moves the keyboard focus between bands only when told that it came or went.
        protected override void OnGotFocus(EventArgs e)
        {
            // The base call runs the control's own GotFocus handlers before IE is told.
            base.OnGotFocus(e);
            if (this.inputSite != null)
            {
                // The band passes itself as the input object that gained focus; 1 means gained and
                // 0, below, means lost.
                this.inputSite.OnFocusChangeIS(this, 1);
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (this.inputSite != null)
            {
                this.inputSite.OnFocusChangeIS(this, 0);
            }
        }

        /// <summary>
        /// Runs when the assembly is registered for COM. The "B" format gives the braced CLSID,
        /// which names the class key holding the CommBand category and is also written as a value
        /// under IE's toolbar key in HKLM.
        /// </summary>
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            string clsid = t.GUID.ToString("B");
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + clsid))
            {
                key.SetValue(null, t.Name);
                key.CreateSubKey(@"Implemented Categories\" + CATID_CommBand).Close();
            }
            using (RegistryKey toolbar = Registry.LocalMachine.CreateSubKey(ToolbarKey))
            {
                toolbar.SetValue(clsid, t.Name);
            }
        }

        /// <summary>
        /// Undoes Register; both deletes pass false and a missing toolbar key is skipped, so
        /// unregistering twice does not throw.
        /// </summary>
        [ComUnregisterFunction]
        public static void Unregister(Type t)
        {
            string clsid = t.GUID.ToString("B");
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\" + clsid, false);
            using (RegistryKey toolbar = Registry.LocalMachine.OpenSubKey(ToolbarKey, true))
            {
                if (toolbar != null)
                {
                    toolbar.DeleteValue(clsid, false);
                }
            }
        }
    }

    /// <summary>
    /// These structs cross into native code, so field order and types must match the native layouts
    /// exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINTL
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        public IntPtr hwnd;
        public uint message;
        public IntPtr wParam;
        public IntPtr lParam;
        public uint time;
        public POINTL pt;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DESKBANDINFO
    {
        public const uint DBIM_MINSIZE = 0x1;
        public const uint DBIM_MAXSIZE = 0x2;
        public const uint DBIM_INTEGRAL = 0x4;
        public const uint DBIM_ACTUAL = 0x8;
        public const uint DBIM_TITLE = 0x10;
        public const uint DBIM_MODEFLAGS = 0x20;
        public const uint DBIM_BKCOLOR = 0x40;
        public const uint DBIMF_NORMAL = 0x0;

        public uint dwMask;
        public POINTL ptMinSize;
        public POINTL ptMaxSize;
        public POINTL ptIntegral;
        public POINTL ptActual;
        /// <summary>
        /// Marshalled as an inline 256-character Unicode buffer; a longer Text is cut to fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string wszTitle;
        public uint dwModeFlags;
        public int crBkgnd;
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352")]
    public interface IObjectWithSite
    {
        void SetSite([In, MarshalAs(UnmanagedType.IUnknown)] object pUnkSite);

        /// <summary>
        /// [PreserveSig] methods return the HRESULT as is; the others turn a thrown exception into
        /// a failure HRESULT and a failure HRESULT into an exception.
        /// </summary>
        [PreserveSig]
        int GetSite(ref Guid riid, out IntPtr ppvSite);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000114-0000-0000-C000-000000000046")]
    public interface IOleWindow
    {
        void GetWindow(out IntPtr phwnd);

        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);
    }

    // COM interfaces repeat their bases' methods, in vtable order.
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("012DD920-7B26-11D0-8CA9-00A0C92DBFE8")]
    public interface IDockingWindow
    {
        void GetWindow(out IntPtr phwnd);

        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);

        void ShowDW(bool fShow);

        void CloseDW(uint dwReserved);

        [PreserveSig]
        int ResizeBorderDW(IntPtr prcBorder, [In, MarshalAs(UnmanagedType.IUnknown)] object punkToolbarSite, bool fReserved);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("EB0FE172-1A3A-11D0-89B3-00A0C90A90AC")]
    public interface IDeskBand
    {
        void GetWindow(out IntPtr phwnd);

        [PreserveSig]
        int ContextSensitiveHelp(bool fEnterMode);

        void ShowDW(bool fShow);

        void CloseDW(uint dwReserved);

        [PreserveSig]
        int ResizeBorderDW(IntPtr prcBorder, [In, MarshalAs(UnmanagedType.IUnknown)] object punkToolbarSite, bool fReserved);

        void GetBandInfo(uint dwBandID, uint dwViewMode, ref DESKBANDINFO pdbi);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("68284FAA-6A48-11D0-8C78-00C04FD918B4")]
    public interface IInputObject
    {
        [PreserveSig]
        int UIActivateIO(int fActivate, ref MSG msg);

        [PreserveSig]
        int HasFocusIO();

        [PreserveSig]
        int TranslateAcceleratorIO(ref MSG msg);
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("F1DB8392-7331-11D0-8C99-00A0C92DBFE8")]
    public interface IInputObjectSite
    {
        [PreserveSig]
        int OnFocusChangeIS([MarshalAs(UnmanagedType.IUnknown)] object punkObj, int fSetFocus);
    }

    // COM's IServiceProvider (not System.IServiceProvider): how IE's site hands out the browser.
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
    public interface IOleServiceProvider
    {
        /// <summary>
        /// out object receives the service already wrapped as a runtime callable wrapper, which
        /// BrowserOf then casts or rewraps.
        /// </summary>
        void QueryService(ref Guid guidService, ref Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppvObject);
    }
}

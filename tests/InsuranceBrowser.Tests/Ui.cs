using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using InsuranceHelper;
using Xunit;

// WinForms state is global (open forms, MyApplication), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InsuranceBrowser.Tests
{
    /// <summary>
    /// Runs each test body on one UI thread with a message loop, as the program runs, from the same
    /// clean start: no open forms, empty MyApplication and per-user store, no server handlers.
    /// </summary>
    public static class Ui
    {
        private static readonly Control invoker;

        /// <summary>Exceptions the UI thread's callbacks threw (Application.ThreadException); a test fails on them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>%LOCALAPPDATA% of this run (Mono takes it from XDG_DATA_HOME).</summary>
        public static readonly string LocalAppData = Path.Combine(Path.GetTempPath(), "ib-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        static Ui()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", LocalAppData);
            EventHandler clean = (s, e) => { if (Directory.Exists(LocalAppData)) Directory.Delete(LocalAppData, true); };
            AppDomain.CurrentDomain.DomainUnload += clean;
            AppDomain.CurrentDomain.ProcessExit += clean;
            // Outside hosts reach the test server as the start command's http_proxy sends them to the
            // Platform stand-in; Mono's HttpClient reads these when each client is made.
            Environment.SetEnvironmentVariable("http_proxy", TestServer.World.Url);
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
            // Mono's WCF host keeps pool threads blocked while it waits for requests; at the pool's
            // two-core minimum the test server's and the program's pool work then queue behind them.
            ThreadPool.SetMinThreads(32, 32);
            // The UI thread makes its own control (WinForms ties it to the thread that creates it)
            // and must not touch Ui's fields before this constructor ends.
            Control control = null;
            Exception failure = null;
            var errors = Errors;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                // The test host outlives a thread's unhandled exception, so a failed start is handed
                // back rather than left for the wait below to hang on.
                try
                {
                    // The X11 driver starts first: started from a control's constructor, Mono fails to
                    // open the display in a few starts in a hundred ("Could not open display").
                    _ = Screen.PrimaryScreen.Bounds;
                    Application.ThreadException += (s, e) => { lock (errors) errors.Add(e.Exception); };
                    control = new Control();
                    control.CreateControl();
                    Dialogs.StartWatching();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                ready.Set();
                if (failure == null)
                    Application.Run();
            }) { IsBackground = true, Name = "UI" };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            if (failure != null)
                throw new InvalidOperationException("the UI thread did not start", failure);
            invoker = control;
        }

        /// <summary>The test body, on the UI thread, between a clean start and a clean end.</summary>
        public static void Run(Action body)
        {
            ExceptionDispatchInfo failure = null;
            IAsyncResult done = invoker.BeginInvoke(new Action(() =>
            {
                try
                {
                    Reset();
                    body();
                    Dialogs.ThrowIfUnexpected();
                    lock (Errors)
                        if (Errors.Count > 0)
                            throw new AggregateException("UI thread errors", Errors);
                }
                catch (Exception e)
                {
                    failure = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    CloseAll();
                }
            }));
            if (!done.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("the test body did not finish (a window left waiting?)");
            failure?.Throw();
        }

        /// <summary>Pumps messages until the condition holds; false on timeout.</summary>
        public static bool Until(Func<bool> condition, int milliseconds = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>Until, failing with what was open, asked and answered.</summary>
        public static void WaitFor(Func<bool> condition, string what, int milliseconds = 10000)
        {
            if (!Until(condition, milliseconds))
                Assert.Fail("timed out waiting for " + what + "; forms: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'"))
                    + "; requests: " + string.Join(", ", TestServer.World.Requests.Select(r => r.Method + " " + r.Url))
                    + "; client: " + string.Join(", ", FakeClient.Instance.Calls) + "; errors: " + string.Join(", ", Errors.Select(e => e.Message)));
        }

        /// <summary>Lets pending messages and page loads run.</summary>
        public static void Pump(int milliseconds = 200) => Until(() => false, milliseconds);

        public static T Open<T>() where T : Form => Application.OpenForms.OfType<T>().LastOrDefault();

        private static void Reset()
        {
            lock (Errors) Errors.Clear();
            Dialogs.Unexpected.Clear();
            MyApplication.UserInfo = null;
            MyApplication.CurInsCompInfo = null;
            MyApplication.CustomizeInfo = null;
            MyApplication.CompAndChannelResponse = null;
            MyApplication.IsUploadPwd = false;
            MyApplication.GetCookieHandler = null;
            LoginPage.CanInput = false;
            ProxySetting.SetProxy(null);
            TestServer.World.Reset();
            TestServer.Vpn.Reset();
            FakeClient.Instance.Reset();
            string store = Path.Combine(LocalAppData, "Insurance");
            if (Directory.Exists(store))
                Directory.Delete(store, true);
        }

        private static void CloseAll()
        {
            using (new Dialogs())
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToArray())
                {
                    // The insurance centre asks before it closes; a test's end is no user's exit.
                    if (form is InsuranceAppForm)
                        Priv.Set(form, "isExit", true);
                    form.Dispose();
                }
                Pump(50);
            }
        }
    }

    /// <summary>Reaches the private handlers and fields of the program's forms.</summary>
    public static class Priv
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static T Find<T>(object target, Func<Type, T> member) where T : class
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                if (member(t) is T found)
                    return found;
            return null;
        }

        public static T Get<T>(object target, string name)
        {
            FieldInfo f = Find(target, t => t.GetField(name, All));
            if (f != null)
                return (T)f.GetValue(target);
            PropertyInfo p = Find(target, t => t.GetProperty(name, All)) ?? throw new MissingMemberException(target.GetType().Name, name);
            return (T)p.GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            (Find(target, t => t.GetField(name, All)) ?? throw new MissingMemberException(target.GetType().Name, name)).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = Find(target, t => t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length))
                ?? throw new MissingMethodException(target.GetType().Name, name);
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>An event handler as the designer wires it: name(object sender, EventArgs e).</summary>
        public static void Click(object form, string handler) => Call(form, handler, form, EventArgs.Empty);
    }

    /// <summary>Mouse clicks as the controls receive them.</summary>
    public static class Mouse
    {
        public static void Click(Control control, Point at)
        {
            var e = new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0);
            Priv.Call(control, "OnMouseDown", e);
            Priv.Call(control, "OnMouseUp", e);
        }

        /// <summary>A click in the middle of a cell of an XPTable scrolled to the top.</summary>
        public static void ClickCell(XPTable.Models.Table table, int row, int column)
        {
            int x = 1 + table.ColumnModel.Columns.Cast<XPTable.Models.Column>().Take(column).Sum(c => c.Width) + table.ColumnModel.Columns[column].Width / 2;
            int height = table.TableModel.RowHeight;
            Click(table, new Point(x, 1 + table.HeaderHeight + row * height + height / 2));
        }
    }
}

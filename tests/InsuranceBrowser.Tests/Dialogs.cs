using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace InsuranceBrowser.Tests
{
    /// <summary>
    /// Answers the modal windows (MessageBox, ShowDialog) that appear while it is in scope and records
    /// their text, so code that asks the user does not block a test. A WinForms timer on the UI thread
    /// looks at the open forms, as the modal loops keep running timers. A modal window that appears
    /// with no Dialogs in scope is closed and fails the test.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        private static readonly Stack<Dialogs> scopes = new Stack<Dialogs>();
        private static readonly HashSet<Form> seen = new HashSet<Form>();
        private static bool busy;

        /// <summary>Texts of the modal windows that appeared with no Dialogs in scope.</summary>
        internal static readonly List<string> Unexpected = new List<string>();

        private readonly DialogResult answer;
        private readonly Func<Form, bool> handle;

        /// <summary>A MessageBox's message, or another dialog's caption, in order of appearance.</summary>
        public readonly List<string> Texts = new List<string>();

        /// <param name="answer">The button chosen for a window <paramref name="handle"/> leaves alone.</param>
        /// <param name="handle">Called on each timer tick while a modal window is open; true means it
        /// deals with the window (it may close it later), false means give it the default answer.</param>
        public Dialogs(DialogResult answer = DialogResult.OK, Func<Form, bool> handle = null)
        {
            this.answer = answer;
            this.handle = handle;
            scopes.Push(this);
        }

        public string Last => Texts.LastOrDefault();

        public void Dispose()
        {
            if (scopes.Count > 0 && scopes.Peek() == this)
                scopes.Pop();
        }

        internal static void StartWatching()
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) => Tick();
            timer.Start();
        }

        internal static void ThrowIfUnexpected()
        {
            if (Unexpected.Count > 0)
                throw new Xunit.Sdk.XunitException("unexpected dialog: " + string.Join(" | ", Unexpected));
        }

        /// <summary>The message of a Mono MessageBox, or the window's caption.</summary>
        public static string TextOf(Form form)
        {
            FieldInfo f = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return f != null ? (string)f.GetValue(form) : form.Text;
        }

        /// <summary>Sets a modal window's result, which closes it, on the window's own thread.</summary>
        public static void Close(Form form, DialogResult result)
        {
            Action close = () => { if (!form.IsDisposed) form.DialogResult = result; };
            if (form.InvokeRequired)
                form.BeginInvoke(close);
            else
                close();
        }

        private static void Tick()
        {
            if (busy)
                return;
            busy = true;
            try
            {
                seen.RemoveWhere(f => f.IsDisposed || !f.Visible);
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!form.Modal || form.IsDisposed || !form.Visible)
                        continue;
                    Dialogs scope = scopes.Count > 0 ? scopes.Peek() : null;
                    bool first = seen.Add(form);
                    if (first)
                    {
                        if (scope != null)
                            scope.Texts.Add(TextOf(form));
                        else
                            Unexpected.Add(TextOf(form));
                    }
                    if (scope != null && scope.handle != null && scope.handle(form))
                        continue;
                    if (first)
                        Close(form, scope != null ? scope.answer : DialogResult.Cancel);
                }
            }
            finally
            {
                busy = false;
            }
        }
    }
}

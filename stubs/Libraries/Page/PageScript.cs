// Part of the page engine behind the CefSharp and IE stand-ins: page JavaScript, run by Jint against the page's DOM.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HtmlAgilityPack;
using Jint;
using Jint.Native;
using Jint.Runtime;
using Jint.Runtime.Interop;
using mshtml;

namespace Stubs.Page
{
    /// <summary>
    /// The script engine of one loaded page. Its globals are <c>window</c> (the global object itself),
    /// <c>document</c> (the page's HTMLDocument: its elements are the same objects C# code gets, as in IE),
    /// <c>location</c> and the host objects (IE: the window's expando properties; Chromium: the objects
    /// given to RegisterJsObject), which script calls through Jint's CLR interop.
    /// </summary>
    public sealed class PageScript
    {
        private readonly HTMLDocument _doc;
        private readonly Func<IEnumerable<KeyValuePair<string, object>>> _hostObjects;
        private readonly Engine _engine;
        private readonly HashSet<string> _hostNames = new HashSet<string>();

        /// <summary>What <c>location.href = url</c> does (the control showing the page navigates).</summary>
        internal Action<string> Navigate;

        /// <param name="ignoreCase">IE looks member names up without case (IDispatch); Chromium with it, and
        /// also under the camel-case name (RegisterJsObject's camelCaseJavascriptNames).</param>
        public PageScript(HTMLDocument doc, bool ignoreCase, Func<IEnumerable<KeyValuePair<string, object>>> hostObjects)
        {
            _doc = doc;
            _hostObjects = hostObjects;
            var resolver = ignoreCase
                ? new TypeResolver { MemberNameComparer = StringComparer.OrdinalIgnoreCase }
                : new TypeResolver { MemberNameCreator = CamelNames };
            // A page that loops must not hang the program (IE and Chromium offer to stop such a script).
            // Statements are counted, not time: a host call that waits on a dialog is not cut off.
            _engine = new Engine(o => o.SetTypeResolver(resolver).MaxStatements(1000000));
            _engine.Execute("var window = this, self = this;");
            _engine.SetValue("document", doc);
            _engine.SetValue("location", new Location(this));
        }

        private static IEnumerable<string> CamelNames(MemberInfo m)
        {
            yield return m.Name;
            string camel = char.ToLowerInvariant(m.Name[0]) + m.Name.Substring(1);
            if (camel != m.Name) yield return camel;
        }

        /// <summary>Runs a script; returns its completion value as a .NET value. Script errors throw.</summary>
        public object Evaluate(string code)
        {
            return Locked(() => ToClr(_engine.Evaluate(code ?? "")));
        }

        /// <summary>Runs an event handler attribute (onclick) with <c>this</c> the element; false when it returned false.</summary>
        public bool RunHandler(string body, HtmlNode node)
        {
            return Locked(() =>
            {
                var handler = _engine.Evaluate("(function (event) {\n" + body + "\n})");
                var result = _engine.Invoke(handler, _doc.Wrap(node), new object[] { JsValue.Undefined });
                return !(result.IsBoolean() && !result.AsBoolean());
            });
        }

        /// <summary>The page's own inline scripts, in order, when it has loaded; one that fails does not stop the rest.</summary>
        internal void RunInlineScripts()
        {
            var scripts = _doc.Dom.DocumentNode.Descendants("script")
                .Where(s => s.GetAttributeValue("src", null) == null
                            && s.GetAttributeValue("type", "text/javascript").IndexOf("javascript", StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(s => s.InnerHtml).ToList();
            foreach (var code in scripts)
            {
                try
                {
                    Evaluate(code);
                }
                catch (Exception e)
                {
                    Report(_doc.url, e);
                }
            }
        }

        /// <summary>A script error as the browsers word it ("ReferenceError: x is not defined").</summary>
        public static string Describe(Exception e)
        {
            if (e is JavaScriptException js) return js.Error.ToString();
            if (e is StatementsCountOverflowException) return "脚本运行超时";
            return e.Message;
        }

        /// <summary>A browser reports a script error of the page on its console and goes on.</summary>
        internal static void Report(string where, Exception e)
        {
            Console.Error.WriteLine("脚本错误 (" + where + "): " + Describe(e));
        }

        // One script at a time per page: Jint's engine is single-threaded, and the control paints the
        // DOM from the UI thread (it skips a repaint while a script holds the page).
        private T Locked<T>(Func<T> work)
        {
            lock (_doc.Sync)
            {
                try
                {
                    SyncHostObjects();
                    return work();
                }
                finally
                {
                    _doc.OnChanged();
                }
            }
        }

        // Host objects can be added after the page loaded (IE tabs set window.myExtension on DocumentComplete).
        private void SyncHostObjects()
        {
            var now = new HashSet<string>();
            foreach (var h in _hostObjects())
            {
                if (h.Value == null) continue;
                now.Add(h.Key);
                _engine.SetValue(h.Key, h.Value);
            }
            foreach (var gone in _hostNames.Where(n => !now.Contains(n)).ToList())
                _engine.Global.Delete(gone);
            _hostNames.Clear();
            _hostNames.UnionWith(now);
        }

        // Numbers that are whole come back as int, as CEF gives them.
        private static object ToClr(JsValue v)
        {
            object o = v.ToObject();
            if (o is double d && d == Math.Floor(d) && d >= int.MinValue && d <= int.MaxValue) return (int)d;
            return o;
        }

        /// <summary>window.location: reading gives the page's address, setting href goes to another page.</summary>
        public sealed class Location
        {
            private readonly PageScript _owner;
            internal Location(PageScript owner) { _owner = owner; }

            public string href
            {
                get => _owner._doc.url;
                set
                {
                    string target = Uri.TryCreate(new Uri(_owner._doc.url), value ?? "", out var u) ? u.ToString() : value;
                    _owner.Navigate?.Invoke(target);
                }
            }
        }
    }
}

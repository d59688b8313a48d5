// Stand-in for Internet Explorer's mshtml COM interop (Microsoft.mshtml.dll): the page DOM over HtmlAgilityPack.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;
using HtmlAgilityPack;
using Stubs.Page;

namespace mshtml
{
    public interface IHTMLElement
    {
        string tagName { get; }
        string innerText { get; set; }
        string outerHTML { get; }
        void insertAdjacentHTML(string where, string html);
        void click();
    }

    public interface IHTMLInputElement
    {
        string value { get; set; }
        string type { get; set; }
    }

    public interface IHTMLElementCollection : IEnumerable
    {
        object item(object name = null, object index = null);
    }

    public interface FramesCollection
    {
        int length { get; }
    }

    public interface IHTMLWindow2
    {
        object execScript(string code, string language = "JScript");
    }

    public interface DispHTMLDocument
    {
        bool execCommand(string cmdID, bool showUI = false, object value = null);
    }

    /// <summary>A loaded page. Changes made through its elements change the parsed DOM.</summary>
    public class HTMLDocument : DispHTMLDocument
    {
        internal readonly HtmlDocument Dom;
        private readonly string _url;
        private readonly HTMLWindow2Class _window;

        // Set by the control that shows the page: click() on an element acts like the user's click,
        // scrollIntoView() brings it into view.
        internal Action<HtmlNode> ClickHandler;
        internal Action<HtmlNode> ScrollHandler;
        // Held while a script runs on the page.
        internal readonly object Sync = new object();
        private PageScript _script;
        // Raised after any change to the DOM, so the showing control repaints.
        internal event EventHandler Changed;

        public HTMLDocument(string url, string html)
        {
            _url = url ?? "about:blank";
            Dom = new HtmlDocument();
            Dom.LoadHtml(html ?? "");
            _window = new HTMLWindow2Class(this);
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The page's script engine; IE's unless the showing control gives its own.</summary>
        internal PageScript Script
        {
            get { lock (Sync) return _script ?? (_script = new PageScript(this, true, _window.HostObjects)); }
            set { lock (Sync) _script = value; }
        }

        internal IHTMLElement Wrap(HtmlNode node)
        {
            return node == null ? null : new HTMLElementNode(this, node);
        }

        public string title
        {
            get
            {
                var t = Dom.DocumentNode.SelectSingleNode("//title");
                return t == null ? "" : HtmlEntity.DeEntitize(t.InnerText).Trim();
            }
            set
            {
                var t = Dom.DocumentNode.SelectSingleNode("//title");
                if (t == null)
                {
                    var head = Dom.DocumentNode.SelectSingleNode("//head") ?? Dom.DocumentNode;
                    t = Dom.CreateElement("title");
                    head.PrependChild(t);
                }
                t.InnerHtml = HtmlDocument.HtmlEncode(value ?? "");
                OnChanged();
            }
        }

        public string url => _url;

        /// <summary>
        /// Gives null when the markup has no body tag, because this stub only searches the parsed
        /// markup; IE's parser adds a body element that the markup leaves out.
        /// </summary>
        public IHTMLElement body => Wrap(Dom.DocumentNode.SelectSingleNode("//body"));

        /// <summary>
        /// Without an html tag in the markup, this stub falls back to the document node, whose
        /// tagName here is an empty string; IE's parser always builds an HTML root element.
        /// </summary>
        public IHTMLElement documentElement =>
            Wrap(Dom.DocumentNode.SelectSingleNode("/html") ?? Dom.DocumentNode);

        public IHTMLWindow2 parentWindow => _window;

        public FramesCollection frames => new FrameList(
            Dom.DocumentNode.Descendants().Count(n => n.Name == "frame" || n.Name == "iframe"));

        public IHTMLElement getElementById(string elementId)
        {
            if (string.IsNullOrEmpty(elementId)) return null;
            return Wrap(Dom.DocumentNode.Descendants()
                .FirstOrDefault(n => n.NodeType == HtmlNodeType.Element && n.GetAttributeValue("id", null) == elementId));
        }

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            string tag = (v ?? "").ToLowerInvariant();
            return new HTMLElementList(this, Dom.DocumentNode.Descendants()
                .Where(n => n.NodeType == HtmlNodeType.Element && (tag == "*" || n.Name == tag)));
        }

        public IHTMLElementCollection getElementsByName(string v)
        {
            return new HTMLElementList(this, Dom.DocumentNode.Descendants()
                .Where(n => n.NodeType == HtmlNodeType.Element && n.GetAttributeValue("name", null) == v));
        }

        public IHTMLElement createElement(string eTag)
        {
            return Wrap(Dom.CreateElement((eTag ?? "div").ToLowerInvariant()));
        }

        public bool execCommand(string cmdID, bool showUI = false, object value = null)
        {
            // Only the command the tool bar sends; it ends the sign-in sessions as IE does.
            if (string.Equals(cmdID, "ClearAuthenticationCache", StringComparison.OrdinalIgnoreCase))
            {
                WebSession.ClearSessionCookies();
                return true;
            }
            return false;
        }

        private class FrameList : FramesCollection
        {
            public FrameList(int n) { length = n; }
            public int length { get; }
        }
    }

    /// <summary>The page's window: holds expando properties (window.myExtension) and records execScript.</summary>
    public class HTMLWindow2Class : IHTMLWindow2, IExpando
    {
        private readonly HTMLDocument _doc;
        private readonly Dictionary<string, ExpandoProperty> _props = new Dictionary<string, ExpandoProperty>();

        /// <summary>Every script passed to execScript, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();

        internal HTMLWindow2Class(HTMLDocument doc)
        {
            _doc = doc;
        }

        /// <summary>Runs the script in the page at once; a script error throws as IE's does (callers catch it).</summary>
        public object execScript(string code, string language = "JScript")
        {
            // The language argument is ignored, so every script runs as JavaScript in Jint; IE
            // runs the code in the engine that language names, such as VBScript.
            Scripts.Add(code);
            try
            {
                _doc.Script.Evaluate(code);
            }
            catch (Exception e)
            {
                throw new COMException(PageScript.Describe(e), unchecked((int)0x80020101));
            }
            return null;    // IE's execScript gives no value back
        }

        /// <summary>The expando properties, which page script reaches as window.Name.</summary>
        internal IEnumerable<KeyValuePair<string, object>> HostObjects()
        {
            lock (_props) return _props.Select(p => new KeyValuePair<string, object>(p.Key, p.Value.Value)).ToList();
        }

        // IExpando / IReflect
        public FieldInfo AddField(string name) => throw new NotSupportedException();
        public MethodInfo AddMethod(string name, Delegate method) => throw new NotSupportedException();

        public PropertyInfo AddProperty(string name)
        {
            lock (_props)
            {
                if (!_props.TryGetValue(name, out var p))
                    _props[name] = p = new ExpandoProperty(name, GetType());
                return p;
            }
        }

        public void RemoveMember(MemberInfo m)
        {
            lock (_props) _props.Remove(m.Name);
        }

        public PropertyInfo GetProperty(string name, BindingFlags bindingAttr)
        {
            lock (_props) return _props.TryGetValue(name, out var p) ? p : null;
        }

        public PropertyInfo GetProperty(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
            => GetProperty(name, bindingAttr);

        public PropertyInfo[] GetProperties(BindingFlags bindingAttr)
        {
            lock (_props) return _props.Values.Cast<PropertyInfo>().ToArray();
        }

        public MemberInfo[] GetMember(string name, BindingFlags bindingAttr)
        {
            var p = GetProperty(name, bindingAttr);
            return p == null ? new MemberInfo[0] : new MemberInfo[] { p };
        }

        public MemberInfo[] GetMembers(BindingFlags bindingAttr) => GetProperties(bindingAttr);
        public MethodInfo GetMethod(string name, BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers) => null;
        public MethodInfo GetMethod(string name, BindingFlags bindingAttr) => null;
        public MethodInfo[] GetMethods(BindingFlags bindingAttr) => new MethodInfo[0];
        public FieldInfo GetField(string name, BindingFlags bindingAttr) => null;
        public FieldInfo[] GetFields(BindingFlags bindingAttr) => new FieldInfo[0];

        public object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
        {
            var p = GetProperty(name, invokeAttr);
            if (p == null) throw new MissingMemberException("window", name);
            if ((invokeAttr & (BindingFlags.SetProperty | BindingFlags.PutDispProperty)) != 0 && args != null && args.Length > 0)
            {
                p.SetValue(this, args[0], null);
                return null;
            }
            return p.GetValue(this, null);
        }

        public Type UnderlyingSystemType => GetType();

        /// <summary>A property added at run time; its value is kept here.</summary>
        private sealed class ExpandoProperty : PropertyInfo
        {
            private readonly string _name;
            private readonly Type _owner;
            private object _value;

            public ExpandoProperty(string name, Type owner)
            {
                _name = name;
                _owner = owner;
            }

            public object Value { get { lock (this) return _value; } }

            public override string Name => _name;
            public override Type DeclaringType => _owner;
            public override Type ReflectedType => _owner;
            public override Type PropertyType => typeof(object);
            public override PropertyAttributes Attributes => PropertyAttributes.None;
            public override bool CanRead => true;
            public override bool CanWrite => true;
            public override MethodInfo[] GetAccessors(bool nonPublic) => new MethodInfo[0];
            public override MethodInfo GetGetMethod(bool nonPublic) => null;
            public override MethodInfo GetSetMethod(bool nonPublic) => null;
            public override ParameterInfo[] GetIndexParameters() => new ParameterInfo[0];

            public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
            {
                lock (this) return _value;
            }

            public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture)
            {
                lock (this) _value = value;
            }

            public override object[] GetCustomAttributes(bool inherit) => new object[0];
            public override object[] GetCustomAttributes(Type attributeType, bool inherit) => new object[0];
            public override bool IsDefined(Type attributeType, bool inherit) => false;
        }
    }

    /// <summary>One element of the page; also answers as an input element.</summary>
    internal class HTMLElementNode : IHTMLElement, IHTMLInputElement
    {
        private readonly HTMLDocument _doc;
        internal readonly HtmlNode Node;

        public HTMLElementNode(HTMLDocument doc, HtmlNode node)
        {
            _doc = doc;
            Node = node;
        }

        private string Attr(string name) => Node.GetAttributeValue(name, null) is string s ? HtmlEntity.DeEntitize(s) : null;

        private void SetAttr(string name, string value)
        {
            Node.SetAttributeValue(name, value ?? "");
            _doc.OnChanged();
        }

        public string tagName => Node.NodeType == HtmlNodeType.Document ? "" : Node.Name.ToUpperInvariant();

        public string innerText
        {
            get => HtmlEntity.DeEntitize(Node.InnerText);
            set
            {
                Node.RemoveAllChildren();
                Node.AppendChild(_doc.Dom.CreateTextNode(HtmlDocument.HtmlEncode(value ?? "")));
                _doc.OnChanged();
            }
        }

        public string outerHTML => Node.OuterHtml;

        // For page script (the standard DOM names the quote scripts and the portal use).
        public string textContent => innerText;
        public void scrollIntoView() => _doc.ScrollHandler?.Invoke(Node);

        public void insertAdjacentHTML(string where, string html)
        {
            var frag = HtmlNode.CreateNode("<div>" + html + "</div>");
            var nodes = frag.ChildNodes.ToList();
            switch ((where ?? "").ToLowerInvariant())
            {
                case "beforebegin":
                    foreach (var n in nodes) Node.ParentNode.InsertBefore(n, Node);
                    break;
                case "afterbegin":
                    for (int i = nodes.Count - 1; i >= 0; i--) Node.PrependChild(nodes[i]);
                    break;
                case "beforeend":
                    foreach (var n in nodes) Node.AppendChild(n);
                    break;
                case "afterend":
                    var anchor = Node;
                    foreach (var n in nodes) { Node.ParentNode.InsertAfter(n, anchor); anchor = n; }
                    break;
                default:
                    throw new ArgumentException("where: " + where);
            }
            _doc.OnChanged();
        }

        public void click()
        {
            // Nothing happens unless the showing control has set ClickHandler; IE's click() fires
            // the element's click event and its default action on its own.
            _doc.ClickHandler?.Invoke(Node);
        }

        // A textarea keeps its value as its text; every other element in its value attribute.
        public string value
        {
            // In this stub, any element can be cast to IHTMLInputElement and read through value
            // and type; in IE, that cast fails for elements that are not input elements.
            get => Node.Name == "textarea" ? HtmlEntity.DeEntitize(Node.InnerText) : Attr("value") ?? "";
            set
            {
                if (Node.Name == "textarea") innerText = value;
                else SetAttr("value", value);
            }
        }

        public string type { get => (Attr("type") ?? (Node.Name == "input" ? "text" : "")).ToLowerInvariant(); set => SetAttr("type", value); }
    }

    internal class HTMLElementList : IHTMLElementCollection
    {
        private readonly HTMLDocument _doc;
        private readonly List<HtmlNode> _nodes;

        public HTMLElementList(HTMLDocument doc, IEnumerable<HtmlNode> nodes)
        {
            _doc = doc;
            _nodes = nodes.ToList();
        }

        // A number (page script passes a double) is a position; a string an id or name.
        public object item(object name = null, object index = null)
        {
            if (!(name is string key))
                return At(Convert.ToInt32(name ?? index ?? 0));
            var matches = _nodes.Where(n => n.GetAttributeValue("id", null) == key || n.GetAttributeValue("name", null) == key).ToList();
            if (index != null)
            {
                int i = Convert.ToInt32(index);
                return i >= 0 && i < matches.Count ? _doc.Wrap(matches[i]) : null;
            }
            if (matches.Count == 0) return null;
            if (matches.Count == 1) return _doc.Wrap(matches[0]);
            return new HTMLElementList(_doc, matches);
        }

        private object At(int i) => i >= 0 && i < _nodes.Count ? _doc.Wrap(_nodes[i]) : null;

        public IEnumerator GetEnumerator()
        {
            foreach (var n in _nodes) yield return _doc.Wrap(n);
        }
    }
}

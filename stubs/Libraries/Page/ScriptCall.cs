// Part of the page engine behind the CefSharp and IE stand-ins: page script calls into host objects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Stubs.Page
{
    /// <summary>How a script name finds a .NET method.</summary>
    public enum NameRule
    {
        Exact,
        CamelCase,  // CefSharp with camelCaseJavascriptNames: JS "startWeb" is .NET StartWeb or startWeb
        IgnoreCase  // IDispatch (IE) looks names up without case
    }

    /// <summary>
    /// One call <c>Name.method(literal, ...)</c> found in a script. No script engine runs here, so a
    /// call with literal arguments (numbers, strings, true/false/null) is the only thing a script can do.
    /// </summary>
    public sealed class ScriptCall
    {
        public string ObjectName { get; private set; }
        public string MethodName { get; private set; }
        public object[] Args { get; private set; }

        private static readonly Regex Head = new Regex(
            @"(?<![\w$.])(?:window\s*\.\s*)?([A-Za-z_$][\w$]*)\s*\.\s*([A-Za-z_$][\w$]*)\s*\(",
            RegexOptions.Compiled);

        /// <summary>A script that is exactly one call (an optional "javascript:", "window." and ";" around it).</summary>
        public static bool TryParse(string script, out ScriptCall call)
        {
            call = null;
            if (script == null) return false;
            string s = script.Trim();
            if (s.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) s = s.Substring(11).Trim();
            var m = Head.Match(s);
            if (!m.Success || m.Index != 0) return false;
            int pos = m.Index + m.Length;
            if (!ParseArgs(s, ref pos, out var args)) return false;
            string rest = s.Substring(pos).Trim().TrimEnd(';').Trim();
            if (rest.Length > 0) return false;
            call = new ScriptCall { ObjectName = m.Groups[1].Value, MethodName = m.Groups[2].Value, Args = args };
            return true;
        }

        /// <summary>Every call with literal arguments on an object the host knows, in script order.</summary>
        public static List<ScriptCall> FindAll(string script, Func<string, bool> isHostObject)
        {
            var found = new List<ScriptCall>();
            if (string.IsNullOrEmpty(script)) return found;
            string s = script;
            if (s.TrimStart().StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                s = s.TrimStart().Substring(11);
            int start = 0;
            while (start < s.Length)
            {
                var m = Head.Match(s, start);
                if (!m.Success) break;
                int pos = m.Index + m.Length;
                if (isHostObject(m.Groups[1].Value) && ParseArgs(s, ref pos, out var args))
                {
                    found.Add(new ScriptCall { ObjectName = m.Groups[1].Value, MethodName = m.Groups[2].Value, Args = args });
                    start = pos;
                }
                else
                {
                    start = m.Index + 1;
                }
            }
            return found;
        }

        /// <summary>Calls the method on <paramref name="target"/>, converting the literals to the parameter types.</summary>
        public object InvokeOn(object target, NameRule rule)
        {
            var candidates = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(mi => NameMatches(mi.Name, rule))
                .OrderBy(mi => mi.GetParameters().Length == Args.Length ? 0 : 1);
            foreach (var mi in candidates)
            {
                var ps = mi.GetParameters();
                if (ps.Length < Args.Length) continue;
                var values = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    if (i < Args.Length) ok = TryConvert(Args[i], ps[i].ParameterType, out values[i]);
                    else if (ps[i].IsOptional) values[i] = ps[i].DefaultValue;
                    else ok = false;
                }
                if (!ok) continue;
                try
                {
                    return mi.Invoke(target, values);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    throw e.InnerException;
                }
            }
            throw new MissingMethodException(ObjectName + "." + MethodName + " (" + Args.Length + " 个参数) 不存在");
        }

        private bool NameMatches(string netName, NameRule rule)
        {
            switch (rule)
            {
                case NameRule.IgnoreCase:
                    return string.Equals(netName, MethodName, StringComparison.OrdinalIgnoreCase);
                case NameRule.CamelCase:
                    return netName == MethodName || char.ToLowerInvariant(netName[0]) + netName.Substring(1) == MethodName;
                default:
                    return netName == MethodName;
            }
        }

        private static bool TryConvert(object arg, Type type, out object value)
        {
            value = null;
            var underlying = Nullable.GetUnderlyingType(type);
            if (arg == null)
            {
                if (type.IsValueType && underlying == null) return false;
                return true;
            }
            var t = underlying ?? type;
            try
            {
                if (t == typeof(object) || t.IsInstanceOfType(arg)) value = arg;
                else if (t == typeof(string)) value = Convert.ToString(arg, CultureInfo.InvariantCulture);
                else if (t.IsEnum) value = arg is string es ? Enum.Parse(t, es, true) : Enum.ToObject(t, arg);
                else if (t == typeof(bool) && arg is string bs) value = bool.Parse(bs);
                else value = Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        // Reads "lit, lit, ...)" from pos (just after the opening parenthesis); pos ends after ")".
        private static bool ParseArgs(string s, ref int pos, out object[] args)
        {
            var list = new List<object>();
            args = null;
            SkipSpace(s, ref pos);
            if (pos < s.Length && s[pos] == ')')
            {
                pos++;
                args = list.ToArray();
                return true;
            }
            while (pos < s.Length)
            {
                if (!ParseLiteral(s, ref pos, out var v)) return false;
                list.Add(v);
                SkipSpace(s, ref pos);
                if (pos >= s.Length) return false;
                if (s[pos] == ',') { pos++; SkipSpace(s, ref pos); continue; }
                if (s[pos] == ')') { pos++; args = list.ToArray(); return true; }
                return false;
            }
            return false;
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        private static bool ParseLiteral(string s, ref int pos, out object value)
        {
            value = null;
            if (pos >= s.Length) return false;
            char c = s[pos];
            if (c == '\'' || c == '"')
            {
                var sb = new StringBuilder();
                int i = pos + 1;
                while (i < s.Length && s[i] != c)
                {
                    if (s[i] == '\\' && i + 1 < s.Length)
                    {
                        char e = s[++i];
                        switch (e)
                        {
                            case 'n': sb.Append('\n'); break;
                            case 'r': sb.Append('\r'); break;
                            case 't': sb.Append('\t'); break;
                            case 'u':
                                if (i + 4 >= s.Length) return false;
                                sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16));
                                i += 4;
                                break;
                            default: sb.Append(e); break;
                        }
                    }
                    else sb.Append(s[i]);
                    i++;
                }
                if (i >= s.Length) return false;
                pos = i + 1;
                value = sb.ToString();
                return true;
            }
            var m = Regex.Match(s.Substring(pos), @"^(-?\d+(\.\d+)?([eE][+-]?\d+)?|true|false|null|undefined)(?![\w$])");
            if (!m.Success) return false;
            string tok = m.Value;
            pos += tok.Length;
            if (tok == "true") value = true;
            else if (tok == "false") value = false;
            else if (tok == "null" || tok == "undefined") value = null;
            else if (int.TryParse(tok, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var n)) value = n;
            else if (long.TryParse(tok, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var l)) value = l;
            else value = double.Parse(tok, CultureInfo.InvariantCulture);
            return true;
        }

        public override string ToString() => ObjectName + "." + MethodName + "(" + Args.Length + ")";
    }
}

using System.Text;

namespace InsuranceHelper
{
    public static class Unicode
    {
        /// <summary>
        /// Writes every non-ASCII character as a JavaScript escape, e.g. "京A1" gives "\u4eacA1".
        /// </summary>
        public static string ToUnicode(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            StringBuilder sb = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                if (c > 127)
                {
                    // Each UTF-16 char is escaped on its own, so "x4" always fits in four digits,
                    // and a character outside the BMP becomes two surrogate escapes.
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}

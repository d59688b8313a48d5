using System.Web;
using mshtml;

namespace InsuranceHelper
{
    /// <summary>
    /// 在保单页面上加 "上传数据" 按钮.
    /// </summary>
    public static class SubmitHelper
    {
        private const string ButtonId = "insuranceHelperSubmit";

        /// <summary>
        /// Puts the button into a policy page once; it calls window.myExtension.Submit with the page's values.
        /// </summary>
        public static void AddButton(HTMLDocument doc)
        {
            if (doc == null || doc.body == null || doc.getElementById(ButtonId) != null)
            {
                return;
            }
            // A co-insurance page has only the suffixed blocks; its commercial ("_0") one is offered first.
            string suffix = null;
            foreach (string s in new[] { "", "_0", "_1" })
            {
                if (doc.getElementById("baoDanNo" + s) != null || doc.getElementById("touBaoNo" + s) != null)
                {
                    suffix = s;
                    break;
                }
            }
            if (suffix == null)
            {
                return;
            }
            string tbdNo = valueOf(doc, "touBaoNo" + suffix);
            string bdNo = valueOf(doc, "baoDanNo" + suffix);
            string type = valueOf(doc, "insuranceType" + suffix);
            // The values go in as literals: the call must work without running page script.
            string onclick = "window.myExtension.Submit(" + literal(tbdNo) + "," + literal(bdNo) + "," + literal(type) + ")";
            string html = "<input type=\"button\" id=\"" + ButtonId + "\" value=\"上传数据\" onclick=\"" + HttpUtility.HtmlAttributeEncode(onclick) + "\">";
            doc.body.insertAdjacentHTML("afterBegin", html);
        }

        private static string valueOf(HTMLDocument doc, string id)
        {
            IHTMLElement element = doc.getElementById(id);
            return element == null ? "" : (((IHTMLInputElement)element).value ?? "").Trim();
        }

        private static string literal(string value)
        {
            return "'" + HttpUtility.JavaScriptStringEncode(value) + "'";
        }
    }
}

using mshtml;

namespace InsuranceHelper
{
    /// <summary>
    /// What the current page offers to the toolbar.
    /// </summary>
    public class CompanyUI
    {
        /// <summary>
        /// The page holds both a 商业 and a 交强 policy, so 共保上传 can send them together.
        /// </summary>
        public bool HasGongBaoSubmit { get; set; }
    }

    public static class UpdateUI
    {
        public static CompanyUI UI = new CompanyUI();

        /// <summary>
        /// Looks at the page on screen; null (a Chromium tab) offers nothing.
        /// </summary>
        public static void OnProcessCompanyUI(HTMLDocument doc)
        {
            UI.HasGongBaoSubmit = doc != null && (hasBothBlocks(doc) || namesBoth(doc));
        }

        private static bool hasBothBlocks(HTMLDocument doc)
        {
            return hasBlock(doc, "_0") && hasBlock(doc, "_1");
        }

        private static bool hasBlock(HTMLDocument doc, string suffix)
        {
            return doc.getElementById("baoDanNo" + suffix) != null || doc.getElementById("touBaoNo" + suffix) != null;
        }

        private static bool namesBoth(HTMLDocument doc)
        {
            string text = doc.body == null ? null : doc.body.innerText;
            return text != null && text.Contains("商业") && text.Contains("交强");
        }
    }
}

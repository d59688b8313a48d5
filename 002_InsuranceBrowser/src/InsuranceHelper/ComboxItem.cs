/*
 * Pairs display text with a value for a combo box, which shows each item through ToString, hence
 * Text.
 */
namespace InsuranceHelper
{
    /// <summary>
    /// 下拉框的一项: shows Text, carries Value.
    /// </summary>
    public class ComboxItem
    {
        public ComboxItem(string text, string value)
        {
            this.Text = text;
            this.Value = value;
        }

        public string Text { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return this.Text;
        }
    }
}

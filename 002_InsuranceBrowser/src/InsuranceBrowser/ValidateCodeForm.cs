/*
 * Shows a verification code image and returns the text the user types. The image comes from the
 * bytes passed to the constructor or, when none were passed, from the Method callback, which is
 * also called again whenever the picture is clicked. On OK or Enter, a non-blank trimmed entry is
 * stored in CodeResult and the form closes with DialogResult.OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace InsuranceBrowser
{
    public partial class ValidateCodeForm : ZXCL.WinFormUI.ZForm
    {
        /// <summary>
        /// Null when the parameterless constructor is used; Load then takes the image from Method,
        /// so Method must be set in that case.
        /// </summary>
        byte[] imageByte;

        /// <summary>
        /// 调用函数, 无参返回数组
        /// </summary>
        public System.Func<byte[]> Method { get; set; }

        public string CodeResult { get; set; }

        public ValidateCodeForm()
        {
            InitializeComponent();
        }

        public ValidateCodeForm(byte[] imageByte)
        {
            InitializeComponent();
            this.imageByte = imageByte;
        }

        /// <summary>
        /// Returns null for bytes that do not decode, which leaves the picture empty. The stream
        /// stays open, as the bitmap reads from it for as long as it lives.
        /// </summary>
        System.Drawing.Bitmap ToImage(byte[] imageByte)
        {
            try
            {
                System.IO.MemoryStream ms = new System.IO.MemoryStream(imageByte);
                return new System.Drawing.Bitmap(ms);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private void ValidateCodeForm_Load(object sender, System.EventArgs e)
        {
            if (imageByte == null)
            {
                CodePicture.Image = ToImage(Method());
            }
            else
            {
                CodePicture.Image = ToImage(imageByte);
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            submit();
        }

        /// <summary>
        /// Blank or whitespace-only input shows a prompt and leaves the form open with CodeResult
        /// unchanged.
        /// </summary>
        void submit()
        {
            string ValidateStr = tbCode.Text.Trim();
            if (ValidateStr != "")
            {
                this.CodeResult = ValidateStr; // 返回给父窗体的输入值
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("请输入验证码!");
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Closes without setting CodeResult or DialogResult, so a caller that showed the form
            // modally gets Cancel.
            this.Close();
        }

        private void tbCode_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter submits the same way as the OK button.
            if (e.KeyChar == (char)Keys.Enter)
                submit();
        }

        private void CodePicture_Click(object sender, System.EventArgs e)
        {
            // Fetches a fresh image through Method even when the form was built with bytes, so
            // clicking needs Method to be set.
            CodePicture.Image = ToImage(Method());
        }
    }
}

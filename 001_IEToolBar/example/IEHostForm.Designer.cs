namespace IEToolBarExample
{
    partial class IEHostForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.browser = new SHDocVw.WebBrowserClass();
            this.band = new IEToolBar.IEToolBar();
            this.SuspendLayout();
            // 
            // browser
            // 
            this.browser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browser.Location = new System.Drawing.Point(0, 125);
            this.browser.Name = "browser";
            this.browser.Size = new System.Drawing.Size(1000, 575);
            this.browser.TabIndex = 1;
            // 
            // band
            // 
            this.band.Location = new System.Drawing.Point(0, 0);
            this.band.Name = "band";
            this.band.TabIndex = 0;
            // 
            // IEHostForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 700);
            this.Controls.Add(this.browser);
            this.Controls.Add(this.band);
            this.Name = "IEHostForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Internet Explorer";
            this.Shown += new System.EventHandler(this.IEHostForm_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        private SHDocVw.WebBrowserClass browser;
        private IEToolBar.IEToolBar band;
    }
}

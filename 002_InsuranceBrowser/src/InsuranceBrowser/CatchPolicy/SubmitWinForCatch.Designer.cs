namespace InsuranceBrowser.CatchPolicy
{
    partial class SubmitWinForCatch
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbCompanyName;
        private System.Windows.Forms.Label lbCompany;
        private System.Windows.Forms.Label lbChannelName;
        private System.Windows.Forms.Label lbChannel;
        private System.Windows.Forms.Label lbTypeName;
        private System.Windows.Forms.Label lbType;
        private System.Windows.Forms.Label lbQdyName;
        private System.Windows.Forms.ComboBox cbQdy;
        private System.Windows.Forms.Label lbDdyName;
        private System.Windows.Forms.ComboBox cbDdy;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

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
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lbCompanyName = new System.Windows.Forms.Label();
            this.lbCompany = new System.Windows.Forms.Label();
            this.lbChannelName = new System.Windows.Forms.Label();
            this.lbChannel = new System.Windows.Forms.Label();
            this.lbTypeName = new System.Windows.Forms.Label();
            this.lbType = new System.Windows.Forms.Label();
            this.lbQdyName = new System.Windows.Forms.Label();
            this.cbQdy = new System.Windows.Forms.ComboBox();
            this.lbDdyName = new System.Windows.Forms.Label();
            this.cbDdy = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbCompanyName
            // 
            this.lbCompanyName.Location = new System.Drawing.Point(20, 20);
            this.lbCompanyName.Name = "lbCompanyName";
            this.lbCompanyName.Size = new System.Drawing.Size(70, 20);
            this.lbCompanyName.TabIndex = 0;
            this.lbCompanyName.Text = "保险公司:";
            this.lbCompanyName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbCompany
            // 
            this.lbCompany.Location = new System.Drawing.Point(96, 20);
            this.lbCompany.Name = "lbCompany";
            this.lbCompany.Size = new System.Drawing.Size(200, 20);
            this.lbCompany.TabIndex = 1;
            this.lbCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbChannelName
            // 
            this.lbChannelName.Location = new System.Drawing.Point(20, 48);
            this.lbChannelName.Name = "lbChannelName";
            this.lbChannelName.Size = new System.Drawing.Size(70, 20);
            this.lbChannelName.TabIndex = 2;
            this.lbChannelName.Text = "渠道:";
            this.lbChannelName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbChannel
            // 
            this.lbChannel.Location = new System.Drawing.Point(96, 48);
            this.lbChannel.Name = "lbChannel";
            this.lbChannel.Size = new System.Drawing.Size(200, 20);
            this.lbChannel.TabIndex = 3;
            this.lbChannel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbTypeName
            // 
            this.lbTypeName.Location = new System.Drawing.Point(20, 76);
            this.lbTypeName.Name = "lbTypeName";
            this.lbTypeName.Size = new System.Drawing.Size(70, 20);
            this.lbTypeName.TabIndex = 4;
            this.lbTypeName.Text = "险种:";
            this.lbTypeName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbType
            // 
            this.lbType.Location = new System.Drawing.Point(96, 76);
            this.lbType.Name = "lbType";
            this.lbType.Size = new System.Drawing.Size(200, 20);
            this.lbType.TabIndex = 5;
            this.lbType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbQdyName
            // 
            this.lbQdyName.Location = new System.Drawing.Point(20, 106);
            this.lbQdyName.Name = "lbQdyName";
            this.lbQdyName.Size = new System.Drawing.Size(70, 20);
            this.lbQdyName.TabIndex = 6;
            this.lbQdyName.Text = "出单员:";
            this.lbQdyName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbQdy
            // 
            this.cbQdy.FormattingEnabled = true;
            this.cbQdy.Location = new System.Drawing.Point(96, 106);
            this.cbQdy.Name = "cbQdy";
            this.cbQdy.Size = new System.Drawing.Size(200, 20);
            this.cbQdy.TabIndex = 7;
            // 
            // lbDdyName
            // 
            this.lbDdyName.Location = new System.Drawing.Point(20, 138);
            this.lbDdyName.Name = "lbDdyName";
            this.lbDdyName.Size = new System.Drawing.Size(70, 20);
            this.lbDdyName.TabIndex = 8;
            this.lbDdyName.Text = "代单员:";
            this.lbDdyName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbDdy
            // 
            this.cbDdy.FormattingEnabled = true;
            this.cbDdy.Location = new System.Drawing.Point(96, 138);
            this.cbDdy.Name = "cbDdy";
            this.cbDdy.Size = new System.Drawing.Size(200, 20);
            this.cbDdy.TabIndex = 9;
            // 
            // btnOK
            // 
            this.btnOK.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(96, 180);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(200, 180);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SubmitWinForCatch
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 225);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lbDdyName);
            this.Controls.Add(this.cbDdy);
            this.Controls.Add(this.lbQdyName);
            this.Controls.Add(this.cbQdy);
            this.Controls.Add(this.lbTypeName);
            this.Controls.Add(this.lbType);
            this.Controls.Add(this.lbChannelName);
            this.Controls.Add(this.lbChannel);
            this.Controls.Add(this.lbCompanyName);
            this.Controls.Add(this.lbCompany);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SubmitWinForCatch";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "上传数据";
            this.Load += new System.EventHandler(this.SubmitWinForCatch_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

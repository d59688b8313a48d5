namespace InsuranceHelper
{
    partial class Select
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbHost;
        private System.Windows.Forms.Label lbHostValue;
        private System.Windows.Forms.Label lbBaoDanNo;
        private System.Windows.Forms.TextBox tbBaoDanNo;
        private System.Windows.Forms.Label lbInsuranceType;
        private System.Windows.Forms.ComboBox cbInsuranceType;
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
            this.lbHost = new System.Windows.Forms.Label();
            this.lbHostValue = new System.Windows.Forms.Label();
            this.lbBaoDanNo = new System.Windows.Forms.Label();
            this.tbBaoDanNo = new System.Windows.Forms.TextBox();
            this.lbInsuranceType = new System.Windows.Forms.Label();
            this.cbInsuranceType = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbHost
            // 
            this.lbHost.Location = new System.Drawing.Point(20, 20);
            this.lbHost.Name = "lbHost";
            this.lbHost.Size = new System.Drawing.Size(70, 20);
            this.lbHost.TabIndex = 0;
            this.lbHost.Text = "网站:";
            this.lbHost.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbHostValue
            // 
            this.lbHostValue.Location = new System.Drawing.Point(96, 20);
            this.lbHostValue.Name = "lbHostValue";
            this.lbHostValue.Size = new System.Drawing.Size(200, 20);
            this.lbHostValue.TabIndex = 1;
            this.lbHostValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbBaoDanNo
            // 
            this.lbBaoDanNo.Location = new System.Drawing.Point(20, 52);
            this.lbBaoDanNo.Name = "lbBaoDanNo";
            this.lbBaoDanNo.Size = new System.Drawing.Size(70, 21);
            this.lbBaoDanNo.TabIndex = 2;
            this.lbBaoDanNo.Text = "保单号:";
            this.lbBaoDanNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbBaoDanNo
            // 
            this.tbBaoDanNo.Location = new System.Drawing.Point(96, 52);
            this.tbBaoDanNo.Name = "tbBaoDanNo";
            this.tbBaoDanNo.Size = new System.Drawing.Size(200, 21);
            this.tbBaoDanNo.TabIndex = 3;
            // 
            // lbInsuranceType
            // 
            this.lbInsuranceType.Location = new System.Drawing.Point(20, 84);
            this.lbInsuranceType.Name = "lbInsuranceType";
            this.lbInsuranceType.Size = new System.Drawing.Size(70, 21);
            this.lbInsuranceType.TabIndex = 4;
            this.lbInsuranceType.Text = "险种:";
            this.lbInsuranceType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbInsuranceType
            // 
            this.cbInsuranceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInsuranceType.FormattingEnabled = true;
            this.cbInsuranceType.Items.AddRange(new object[] {
            "商业险",
            "交强险"});
            this.cbInsuranceType.Location = new System.Drawing.Point(96, 84);
            this.cbInsuranceType.Name = "cbInsuranceType";
            this.cbInsuranceType.Size = new System.Drawing.Size(200, 20);
            this.cbInsuranceType.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(96, 124);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(200, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // Select
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 170);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cbInsuranceType);
            this.Controls.Add(this.lbInsuranceType);
            this.Controls.Add(this.tbBaoDanNo);
            this.Controls.Add(this.lbBaoDanNo);
            this.Controls.Add(this.lbHostValue);
            this.Controls.Add(this.lbHost);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Select";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "上传数据";
            this.Load += new System.EventHandler(this.Select_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

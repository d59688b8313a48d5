namespace InsuranceBrowser
{
    partial class ValidateCodeForm
    {
        #region Windows 窗体设计器支持所需的方法

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox CodePicture;
        private System.Windows.Forms.TextBox tbCode;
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

        #endregion

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tbCode = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.CodePicture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.CodePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // tbCode
            // 
            this.tbCode.Location = new System.Drawing.Point(58, 123);
            this.tbCode.Name = "tbCode";
            this.tbCode.Size = new System.Drawing.Size(178, 21);
            this.tbCode.TabIndex = 1;
            this.tbCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbCode_KeyPress);
            // 
            // btnOK
            // 
            this.btnOK.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Location = new System.Drawing.Point(60, 176);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(162, 176);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // CodePicture
            // 
            this.CodePicture.Location = new System.Drawing.Point(58, 48);
            this.CodePicture.Name = "CodePicture";
            this.CodePicture.Size = new System.Drawing.Size(177, 50);
            this.CodePicture.TabIndex = 0;
            this.CodePicture.TabStop = false;
            this.CodePicture.Click += new System.EventHandler(this.CodePicture_Click);
            // 
            // ValidateCodeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(290, 226);
            this.CloseBoxColor.BackColorHover = System.Drawing.Color.Red;
            this.CloseBoxColor.BackColorNormal = System.Drawing.Color.Transparent;
            this.CloseBoxColor.BackColorPress = System.Drawing.Color.OrangeRed;
            this.CloseBoxColor.ForeColorHover = System.Drawing.Color.White;
            this.CloseBoxColor.ForeColorNormal = System.Drawing.Color.Black;
            this.CloseBoxColor.ForeColorPress = System.Drawing.Color.White;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbCode);
            this.Controls.Add(this.CodePicture);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MaximizeBoxColor.BackColorHover = System.Drawing.Color.CornflowerBlue;
            this.MaximizeBoxColor.BackColorNormal = System.Drawing.Color.Transparent;
            this.MaximizeBoxColor.BackColorPress = System.Drawing.Color.RoyalBlue;
            this.MaximizeBoxColor.ForeColorHover = System.Drawing.Color.White;
            this.MaximizeBoxColor.ForeColorNormal = System.Drawing.Color.Black;
            this.MaximizeBoxColor.ForeColorPress = System.Drawing.Color.White;
            this.MinimizeBox = false;
            this.MinimizeBoxColor.BackColorHover = System.Drawing.Color.CornflowerBlue;
            this.MinimizeBoxColor.BackColorNormal = System.Drawing.Color.Transparent;
            this.MinimizeBoxColor.BackColorPress = System.Drawing.Color.RoyalBlue;
            this.MinimizeBoxColor.ForeColorHover = System.Drawing.Color.White;
            this.MinimizeBoxColor.ForeColorNormal = System.Drawing.Color.Black;
            this.MinimizeBoxColor.ForeColorPress = System.Drawing.Color.White;
            this.Name = "ValidateCodeForm";
            this.Resizable = false;
            this.ShowIconOnCaptionon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "请输入验证码";
            this.Load += new System.EventHandler(this.ValidateCodeForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.CodePicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

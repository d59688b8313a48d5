namespace InsuranceHelper
{
    partial class SubmitWin
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbTouBaoNo;
        private System.Windows.Forms.TextBox tbTouBaoNo;
        private System.Windows.Forms.Label lbBaoDanNo;
        private System.Windows.Forms.TextBox tbBaoDanNo;
        private System.Windows.Forms.Label lbTouBaoNo1;
        private System.Windows.Forms.TextBox tbTouBaoNo1;
        private System.Windows.Forms.Label lbBaoDanNo1;
        private System.Windows.Forms.TextBox tbBaoDanNo1;
        private System.Windows.Forms.Label lbInsuranceType;
        private System.Windows.Forms.ComboBox cbInsuranceType;
        private System.Windows.Forms.Label lbCarNo;
        private System.Windows.Forms.TextBox tbCarNo;
        private System.Windows.Forms.Label lbApplyMan;
        private System.Windows.Forms.TextBox tbApplyMan;
        private System.Windows.Forms.Label lbInputDate;
        private System.Windows.Forms.TextBox tbInputDate;
        private System.Windows.Forms.Label lbQdy;
        private System.Windows.Forms.ComboBox cbQdy;
        private System.Windows.Forms.Label lbDdy;
        private System.Windows.Forms.ComboBox cbDdy;
        private System.Windows.Forms.Label lbYsNo;
        private System.Windows.Forms.TextBox tbYsNo;
        private System.Windows.Forms.Label lbFpNo;
        private System.Windows.Forms.TextBox tbFpNo;
        private System.Windows.Forms.Label lbBkNo;
        private System.Windows.Forms.TextBox tbBkNo;
        private System.Windows.Forms.Label lbBzNo;
        private System.Windows.Forms.TextBox tbBzNo;
        private System.Windows.Forms.Label lbState;
        private System.Windows.Forms.Button btnSubmit;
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
            this.lbTouBaoNo = new System.Windows.Forms.Label();
            this.tbTouBaoNo = new System.Windows.Forms.TextBox();
            this.lbBaoDanNo = new System.Windows.Forms.Label();
            this.tbBaoDanNo = new System.Windows.Forms.TextBox();
            this.lbTouBaoNo1 = new System.Windows.Forms.Label();
            this.tbTouBaoNo1 = new System.Windows.Forms.TextBox();
            this.lbBaoDanNo1 = new System.Windows.Forms.Label();
            this.tbBaoDanNo1 = new System.Windows.Forms.TextBox();
            this.lbInsuranceType = new System.Windows.Forms.Label();
            this.cbInsuranceType = new System.Windows.Forms.ComboBox();
            this.lbCarNo = new System.Windows.Forms.Label();
            this.tbCarNo = new System.Windows.Forms.TextBox();
            this.lbApplyMan = new System.Windows.Forms.Label();
            this.tbApplyMan = new System.Windows.Forms.TextBox();
            this.lbInputDate = new System.Windows.Forms.Label();
            this.tbInputDate = new System.Windows.Forms.TextBox();
            this.lbQdy = new System.Windows.Forms.Label();
            this.cbQdy = new System.Windows.Forms.ComboBox();
            this.lbDdy = new System.Windows.Forms.Label();
            this.cbDdy = new System.Windows.Forms.ComboBox();
            this.lbYsNo = new System.Windows.Forms.Label();
            this.tbYsNo = new System.Windows.Forms.TextBox();
            this.lbFpNo = new System.Windows.Forms.Label();
            this.tbFpNo = new System.Windows.Forms.TextBox();
            this.lbBkNo = new System.Windows.Forms.Label();
            this.tbBkNo = new System.Windows.Forms.TextBox();
            this.lbBzNo = new System.Windows.Forms.Label();
            this.tbBzNo = new System.Windows.Forms.TextBox();
            this.lbState = new System.Windows.Forms.Label();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbTouBaoNo
            // 
            this.lbTouBaoNo.Location = new System.Drawing.Point(10, 15);
            this.lbTouBaoNo.Name = "lbTouBaoNo";
            this.lbTouBaoNo.Size = new System.Drawing.Size(90, 21);
            this.lbTouBaoNo.TabIndex = 0;
            this.lbTouBaoNo.Text = "投保单号:";
            this.lbTouBaoNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbTouBaoNo
            // 
            this.tbTouBaoNo.Location = new System.Drawing.Point(106, 15);
            this.tbTouBaoNo.Name = "tbTouBaoNo";
            this.tbTouBaoNo.Size = new System.Drawing.Size(140, 21);
            this.tbTouBaoNo.TabIndex = 1;
            // 
            // lbBaoDanNo
            // 
            this.lbBaoDanNo.Location = new System.Drawing.Point(260, 15);
            this.lbBaoDanNo.Name = "lbBaoDanNo";
            this.lbBaoDanNo.Size = new System.Drawing.Size(90, 21);
            this.lbBaoDanNo.TabIndex = 2;
            this.lbBaoDanNo.Text = "保单号:";
            this.lbBaoDanNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbBaoDanNo
            // 
            this.tbBaoDanNo.Location = new System.Drawing.Point(356, 15);
            this.tbBaoDanNo.Name = "tbBaoDanNo";
            this.tbBaoDanNo.Size = new System.Drawing.Size(140, 21);
            this.tbBaoDanNo.TabIndex = 3;
            // 
            // lbTouBaoNo1
            // 
            this.lbTouBaoNo1.Location = new System.Drawing.Point(10, 45);
            this.lbTouBaoNo1.Name = "lbTouBaoNo1";
            this.lbTouBaoNo1.Size = new System.Drawing.Size(90, 21);
            this.lbTouBaoNo1.TabIndex = 4;
            this.lbTouBaoNo1.Text = "交强投保单号:";
            this.lbTouBaoNo1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbTouBaoNo1
            // 
            this.tbTouBaoNo1.Location = new System.Drawing.Point(106, 45);
            this.tbTouBaoNo1.Name = "tbTouBaoNo1";
            this.tbTouBaoNo1.Size = new System.Drawing.Size(140, 21);
            this.tbTouBaoNo1.TabIndex = 5;
            // 
            // lbBaoDanNo1
            // 
            this.lbBaoDanNo1.Location = new System.Drawing.Point(260, 45);
            this.lbBaoDanNo1.Name = "lbBaoDanNo1";
            this.lbBaoDanNo1.Size = new System.Drawing.Size(90, 21);
            this.lbBaoDanNo1.TabIndex = 6;
            this.lbBaoDanNo1.Text = "交强保单号:";
            this.lbBaoDanNo1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbBaoDanNo1
            // 
            this.tbBaoDanNo1.Location = new System.Drawing.Point(356, 45);
            this.tbBaoDanNo1.Name = "tbBaoDanNo1";
            this.tbBaoDanNo1.Size = new System.Drawing.Size(140, 21);
            this.tbBaoDanNo1.TabIndex = 7;
            // 
            // lbInsuranceType
            // 
            this.lbInsuranceType.Location = new System.Drawing.Point(10, 75);
            this.lbInsuranceType.Name = "lbInsuranceType";
            this.lbInsuranceType.Size = new System.Drawing.Size(90, 21);
            this.lbInsuranceType.TabIndex = 8;
            this.lbInsuranceType.Text = "险种:";
            this.lbInsuranceType.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbInsuranceType
            // 
            this.cbInsuranceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInsuranceType.Items.AddRange(new object[] {
            "商业险",
            "交强险"});
            this.cbInsuranceType.FormattingEnabled = true;
            this.cbInsuranceType.Location = new System.Drawing.Point(106, 75);
            this.cbInsuranceType.Name = "cbInsuranceType";
            this.cbInsuranceType.Size = new System.Drawing.Size(140, 20);
            this.cbInsuranceType.TabIndex = 9;
            // 
            // lbCarNo
            // 
            this.lbCarNo.Location = new System.Drawing.Point(260, 75);
            this.lbCarNo.Name = "lbCarNo";
            this.lbCarNo.Size = new System.Drawing.Size(90, 21);
            this.lbCarNo.TabIndex = 10;
            this.lbCarNo.Text = "车牌号:";
            this.lbCarNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbCarNo
            // 
            this.tbCarNo.Location = new System.Drawing.Point(356, 75);
            this.tbCarNo.Name = "tbCarNo";
            this.tbCarNo.Size = new System.Drawing.Size(140, 21);
            this.tbCarNo.TabIndex = 11;
            // 
            // lbApplyMan
            // 
            this.lbApplyMan.Location = new System.Drawing.Point(10, 105);
            this.lbApplyMan.Name = "lbApplyMan";
            this.lbApplyMan.Size = new System.Drawing.Size(90, 21);
            this.lbApplyMan.TabIndex = 12;
            this.lbApplyMan.Text = "投保人:";
            this.lbApplyMan.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbApplyMan
            // 
            this.tbApplyMan.Location = new System.Drawing.Point(106, 105);
            this.tbApplyMan.Name = "tbApplyMan";
            this.tbApplyMan.Size = new System.Drawing.Size(140, 21);
            this.tbApplyMan.TabIndex = 13;
            // 
            // lbInputDate
            // 
            this.lbInputDate.Location = new System.Drawing.Point(260, 105);
            this.lbInputDate.Name = "lbInputDate";
            this.lbInputDate.Size = new System.Drawing.Size(90, 21);
            this.lbInputDate.TabIndex = 14;
            this.lbInputDate.Text = "录入日期:";
            this.lbInputDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbInputDate
            // 
            this.tbInputDate.Location = new System.Drawing.Point(356, 105);
            this.tbInputDate.Name = "tbInputDate";
            this.tbInputDate.Size = new System.Drawing.Size(140, 21);
            this.tbInputDate.TabIndex = 15;
            // 
            // lbQdy
            // 
            this.lbQdy.Location = new System.Drawing.Point(10, 135);
            this.lbQdy.Name = "lbQdy";
            this.lbQdy.Size = new System.Drawing.Size(90, 21);
            this.lbQdy.TabIndex = 16;
            this.lbQdy.Text = "出单员:";
            this.lbQdy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbQdy
            // 
            this.cbQdy.FormattingEnabled = true;
            this.cbQdy.Location = new System.Drawing.Point(106, 135);
            this.cbQdy.Name = "cbQdy";
            this.cbQdy.Size = new System.Drawing.Size(140, 20);
            this.cbQdy.TabIndex = 17;
            // 
            // lbDdy
            // 
            this.lbDdy.Location = new System.Drawing.Point(260, 135);
            this.lbDdy.Name = "lbDdy";
            this.lbDdy.Size = new System.Drawing.Size(90, 21);
            this.lbDdy.TabIndex = 18;
            this.lbDdy.Text = "代单员:";
            this.lbDdy.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbDdy
            // 
            this.cbDdy.FormattingEnabled = true;
            this.cbDdy.Location = new System.Drawing.Point(356, 135);
            this.cbDdy.Name = "cbDdy";
            this.cbDdy.Size = new System.Drawing.Size(140, 20);
            this.cbDdy.TabIndex = 19;
            // 
            // lbYsNo
            // 
            this.lbYsNo.Location = new System.Drawing.Point(10, 165);
            this.lbYsNo.Name = "lbYsNo";
            this.lbYsNo.Size = new System.Drawing.Size(90, 21);
            this.lbYsNo.TabIndex = 20;
            this.lbYsNo.Text = "预收号:";
            this.lbYsNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbYsNo
            // 
            this.tbYsNo.Location = new System.Drawing.Point(106, 165);
            this.tbYsNo.Name = "tbYsNo";
            this.tbYsNo.Size = new System.Drawing.Size(140, 21);
            this.tbYsNo.TabIndex = 21;
            // 
            // lbFpNo
            // 
            this.lbFpNo.Location = new System.Drawing.Point(260, 165);
            this.lbFpNo.Name = "lbFpNo";
            this.lbFpNo.Size = new System.Drawing.Size(90, 21);
            this.lbFpNo.TabIndex = 22;
            this.lbFpNo.Text = "发票号:";
            this.lbFpNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbFpNo
            // 
            this.tbFpNo.Location = new System.Drawing.Point(356, 165);
            this.tbFpNo.Name = "tbFpNo";
            this.tbFpNo.Size = new System.Drawing.Size(140, 21);
            this.tbFpNo.TabIndex = 23;
            // 
            // lbBkNo
            // 
            this.lbBkNo.Location = new System.Drawing.Point(10, 195);
            this.lbBkNo.Name = "lbBkNo";
            this.lbBkNo.Size = new System.Drawing.Size(90, 21);
            this.lbBkNo.TabIndex = 24;
            this.lbBkNo.Text = "保卡号:";
            this.lbBkNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbBkNo
            // 
            this.tbBkNo.Location = new System.Drawing.Point(106, 195);
            this.tbBkNo.Name = "tbBkNo";
            this.tbBkNo.Size = new System.Drawing.Size(140, 21);
            this.tbBkNo.TabIndex = 25;
            // 
            // lbBzNo
            // 
            this.lbBzNo.Location = new System.Drawing.Point(260, 195);
            this.lbBzNo.Name = "lbBzNo";
            this.lbBzNo.Size = new System.Drawing.Size(90, 21);
            this.lbBzNo.TabIndex = 26;
            this.lbBzNo.Text = "标志号:";
            this.lbBzNo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbBzNo
            // 
            this.tbBzNo.Location = new System.Drawing.Point(356, 195);
            this.tbBzNo.Name = "tbBzNo";
            this.tbBzNo.Size = new System.Drawing.Size(140, 21);
            this.tbBzNo.TabIndex = 27;
            // 
            // lbState
            // 
            this.lbState.ForeColor = System.Drawing.Color.SteelBlue;
            this.lbState.Location = new System.Drawing.Point(10, 236);
            this.lbState.Name = "lbState";
            this.lbState.Size = new System.Drawing.Size(290, 20);
            this.lbState.TabIndex = 28;
            // 
            // btnSubmit
            // 
            this.btnSubmit.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnSubmit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSubmit.Location = new System.Drawing.Point(316, 230);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(80, 27);
            this.btnSubmit.TabIndex = 29;
            this.btnSubmit.Text = "上传";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(408, 230);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 27);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SubmitWin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(510, 270);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.lbState);
            this.Controls.Add(this.tbBzNo);
            this.Controls.Add(this.lbBzNo);
            this.Controls.Add(this.tbBkNo);
            this.Controls.Add(this.lbBkNo);
            this.Controls.Add(this.tbFpNo);
            this.Controls.Add(this.lbFpNo);
            this.Controls.Add(this.tbYsNo);
            this.Controls.Add(this.lbYsNo);
            this.Controls.Add(this.cbDdy);
            this.Controls.Add(this.lbDdy);
            this.Controls.Add(this.cbQdy);
            this.Controls.Add(this.lbQdy);
            this.Controls.Add(this.tbInputDate);
            this.Controls.Add(this.lbInputDate);
            this.Controls.Add(this.tbApplyMan);
            this.Controls.Add(this.lbApplyMan);
            this.Controls.Add(this.tbCarNo);
            this.Controls.Add(this.lbCarNo);
            this.Controls.Add(this.cbInsuranceType);
            this.Controls.Add(this.lbInsuranceType);
            this.Controls.Add(this.tbBaoDanNo1);
            this.Controls.Add(this.lbBaoDanNo1);
            this.Controls.Add(this.tbTouBaoNo1);
            this.Controls.Add(this.lbTouBaoNo1);
            this.Controls.Add(this.tbBaoDanNo);
            this.Controls.Add(this.lbBaoDanNo);
            this.Controls.Add(this.tbTouBaoNo);
            this.Controls.Add(this.lbTouBaoNo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SubmitWin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "上传数据";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SubmitWin_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

namespace InsuranceBrowser
{
    partial class TaskForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskForm));
            this.table1 = new XPTable.Models.Table();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lbState = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.table1)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // table1
            // 
            this.table1.AlternatingRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(237)))), ((int)(((byte)(245)))));
            this.table1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.table1.Location = new System.Drawing.Point(3, 26);
            this.table1.Name = "table1";
            this.table1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(183)))), ((int)(((byte)(201)))));
            this.table1.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(66)))), ((int)(((byte)(121)))));
            this.table1.Size = new System.Drawing.Size(381, 515);
            this.table1.TabIndex = 0;
            this.table1.Text = "table1";
            this.table1.UnfocusedSelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(201)))), ((int)(((byte)(210)))), ((int)(((byte)(221)))));
            this.table1.UnfocusedSelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(66)))), ((int)(((byte)(121)))));
            this.table1.Visible = false;
            this.table1.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.table1_CellButtonClicked);
            this.table1.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.Table1_SelectionChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(390, 26);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(587, 515);
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.lbState);
            this.panel2.Controls.Add(this.table1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(5, 30);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(990, 555);
            this.panel2.TabIndex = 3;
            // 
            // lbState
            // 
            this.lbState.AutoSize = true;
            this.lbState.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbState.Location = new System.Drawing.Point(290, 2);
            this.lbState.Name = "lbState";
            this.lbState.Size = new System.Drawing.Size(169, 21);
            this.lbState.TabIndex = 3;
            this.lbState.Text = "正在获取信息...";
            // 
            // TaskForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CaptionColorEnd = System.Drawing.Color.DodgerBlue;
            this.CaptionColorMode = System.Drawing.Drawing2D.LinearGradientMode.Horizontal;
            this.CaptionColorStart = System.Drawing.Color.SteelBlue;
            this.ClientSize = new System.Drawing.Size(1000, 590);
            this.CloseBoxColor.BackColorHover = System.Drawing.Color.Red;
            this.CloseBoxColor.BackColorNormal = System.Drawing.Color.Transparent;
            this.CloseBoxColor.BackColorPress = System.Drawing.Color.OrangeRed;
            this.CloseBoxColor.ForeColorHover = System.Drawing.Color.White;
            this.CloseBoxColor.ForeColorNormal = System.Drawing.Color.Black;
            this.CloseBoxColor.ForeColorPress = System.Drawing.Color.White;
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBoxColor.BackColorHover = System.Drawing.Color.CornflowerBlue;
            this.MaximizeBoxColor.BackColorNormal = System.Drawing.Color.Transparent;
            this.MaximizeBoxColor.BackColorPress = System.Drawing.Color.RoyalBlue;
            this.MaximizeBoxColor.ForeColorHover = System.Drawing.Color.White;
            this.MaximizeBoxColor.ForeColorNormal = System.Drawing.Color.Black;
            this.MaximizeBoxColor.ForeColorPress = System.Drawing.Color.White;
            this.MinimizeBoxColor.BackColorHover = System.Drawing.Color.CornflowerBlue;
            this.MinimizeBoxColor.BackColorNormal = System.Drawing.Color.Transparent;
            this.MinimizeBoxColor.BackColorPress = System.Drawing.Color.RoyalBlue;
            this.MinimizeBoxColor.ForeColorHover = System.Drawing.Color.White;
            this.MinimizeBoxColor.ForeColorNormal = System.Drawing.Color.Black;
            this.MinimizeBoxColor.ForeColorPress = System.Drawing.Color.White;
            this.Name = "TaskForm";
            this.Padding = new System.Windows.Forms.Padding(5, 30, 5, 5);
            this.Text = "任务中心";
            this.Load += new System.EventHandler(this.TaskForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.table1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private XPTable.Models.Table table1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lbState;
    }
}

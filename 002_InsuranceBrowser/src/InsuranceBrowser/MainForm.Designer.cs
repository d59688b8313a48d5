namespace InsuranceBrowser
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panelTop = new System.Windows.Forms.ToolStrip();
            this.btnBack = new System.Windows.Forms.ToolStripButton();
            this.btnForward = new System.Windows.Forms.ToolStripButton();
            this.btnRefresh = new System.Windows.Forms.ToolStripButton();
            this.btnGoHome = new System.Windows.Forms.ToolStripButton();
            this.lbCompAndChannel = new System.Windows.Forms.ToolStripLabel();
            this.lbSplit = new System.Windows.Forms.ToolStripLabel();
            this.btnSubmit = new System.Windows.Forms.ToolStripButton();
            this.SubForGB = new System.Windows.Forms.ToolStripButton();
            this.btnSubmitAll = new System.Windows.Forms.ToolStripButton();
            this.btnTask = new System.Windows.Forms.ToolStripButton();
            this.btnHelp = new System.Windows.Forms.ToolStripButton();
            this.btnMng = new System.Windows.Forms.ToolStripButton();
            this.lbUser = new System.Windows.Forms.ToolStripLabel();
            this.lbVersion = new System.Windows.Forms.ToolStripLabel();
            this.btnMenu = new System.Windows.Forms.ToolStripDropDownButton();
            this.btnClearHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.btnRestoreConfig = new System.Windows.Forms.ToolStripMenuItem();
            this.btnInternetOption = new System.Windows.Forms.ToolStripMenuItem();
            this.btnRunScript = new System.Windows.Forms.ToolStripMenuItem();
            this.catchPolicyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.taskToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.vS2013LightTheme = new WeifenLuo.WinFormsUI.Docking.VS2013LightTheme();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = false;
            this.panelTop.BackColor = System.Drawing.Color.White;
            this.panelTop.Dock = System.Windows.Forms.DockStyle.None;
            this.panelTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.panelTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnBack,
            this.btnForward,
            this.btnRefresh,
            this.btnGoHome,
            this.lbCompAndChannel,
            this.lbSplit,
            this.btnSubmit,
            this.SubForGB,
            this.btnSubmitAll,
            this.btnTask,
            this.btnHelp,
            this.btnMng,
            this.lbUser,
            this.lbVersion,
            this.btnMenu});
            this.panelTop.Location = new System.Drawing.Point(26, 174);
            this.panelTop.Name = "panelTop";
            this.panelTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.panelTop.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.panelTop.Size = new System.Drawing.Size(909, 36);
            this.panelTop.Stretch = true;
            this.panelTop.TabIndex = 13;
            this.panelTop.Text = "toolStrip1";
            // 
            // btnBack
            // 
            this.btnBack.BackgroundImage = global::InsuranceBrowser.Properties.Resources.back;
            this.btnBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 12, 2);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(23, 33);
            this.btnBack.Text = "后退";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnForward
            // 
            this.btnForward.BackgroundImage = global::InsuranceBrowser.Properties.Resources.forward;
            this.btnForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnForward.Margin = new System.Windows.Forms.Padding(0, 1, 12, 2);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(23, 33);
            this.btnForward.Text = "前进";
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundImage = global::InsuranceBrowser.Properties.Resources.refresh;
            this.btnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(0, 1, 12, 2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(23, 33);
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnGoHome
            // 
            this.btnGoHome.BackgroundImage = global::InsuranceBrowser.Properties.Resources.home;
            this.btnGoHome.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnGoHome.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnGoHome.Margin = new System.Windows.Forms.Padding(0, 1, 12, 2);
            this.btnGoHome.Name = "btnGoHome";
            this.btnGoHome.Size = new System.Drawing.Size(23, 33);
            this.btnGoHome.Text = "保险公司主页";
            this.btnGoHome.Click += new System.EventHandler(this.btnGoHome_Click);
            // 
            // lbCompAndChannel
            // 
            this.lbCompAndChannel.ActiveLinkColor = System.Drawing.Color.DimGray;
            this.lbCompAndChannel.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbCompAndChannel.Image = global::InsuranceBrowser.Properties.Resources.menu_block;
            this.lbCompAndChannel.IsLink = true;
            this.lbCompAndChannel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lbCompAndChannel.LinkColor = System.Drawing.SystemColors.ControlText;
            this.lbCompAndChannel.Margin = new System.Windows.Forms.Padding(20, 1, 0, 2);
            this.lbCompAndChannel.Name = "lbCompAndChannel";
            this.lbCompAndChannel.Size = new System.Drawing.Size(60, 33);
            this.lbCompAndChannel.Text = "未选择";
            this.lbCompAndChannel.ToolTipText = "点击可切换保险公司";
            this.lbCompAndChannel.VisitedLinkColor = System.Drawing.SystemColors.ControlText;
            this.lbCompAndChannel.Click += new System.EventHandler(this.lbCompAndChannel_Click);
            this.lbCompAndChannel.TextChanged += new System.EventHandler(this.lbCompAndChannel_TextChanged);
            // 
            // lbSplit
            // 
            this.lbSplit.AutoSize = false;
            this.lbSplit.Name = "lbSplit";
            this.lbSplit.Size = new System.Drawing.Size(20, 33);
            // 
            // btnSubmit
            // 
            this.btnSubmit.BackColor = System.Drawing.Color.White;
            this.btnSubmit.Image = global::InsuranceBrowser.Properties.Resources.submit;
            this.btnSubmit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSubmit.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnSubmit.Size = new System.Drawing.Size(76, 33);
            this.btnSubmit.Text = "上传数据";
            this.btnSubmit.ToolTipText = "上传保单数据";
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // SubForGB
            // 
            this.SubForGB.BackColor = System.Drawing.Color.White;
            this.SubForGB.Image = global::InsuranceBrowser.Properties.Resources.submit_gb;
            this.SubForGB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SubForGB.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.SubForGB.Name = "SubForGB";
            this.SubForGB.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.SubForGB.Size = new System.Drawing.Size(76, 33);
            this.SubForGB.Text = "共保上传";
            this.SubForGB.ToolTipText = "同时上传商业险和交强险";
            this.SubForGB.Click += new System.EventHandler(this.SubForGB_Click);
            // 
            // btnSubmitAll
            // 
            this.btnSubmitAll.BackColor = System.Drawing.Color.White;
            this.btnSubmitAll.Image = global::InsuranceBrowser.Properties.Resources.submit_All;
            this.btnSubmitAll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSubmitAll.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.btnSubmitAll.Name = "btnSubmitAll";
            this.btnSubmitAll.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnSubmitAll.Size = new System.Drawing.Size(76, 33);
            this.btnSubmitAll.Text = "批量上传";
            this.btnSubmitAll.ToolTipText = "同时上传商业险和交强险";
            this.btnSubmitAll.Visible = false;
            this.btnSubmitAll.Click += new System.EventHandler(this.btnSubmitAll_Click);
            // 
            // btnTask
            // 
            this.btnTask.BackColor = System.Drawing.Color.White;
            this.btnTask.Image = global::InsuranceBrowser.Properties.Resources.task;
            this.btnTask.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTask.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.btnTask.Name = "btnTask";
            this.btnTask.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnTask.Size = new System.Drawing.Size(76, 33);
            this.btnTask.Text = "任务中心";
            this.btnTask.ToolTipText = "同时上传商业险和交强险";
            this.btnTask.Click += new System.EventHandler(this.btnTask_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.BackColor = System.Drawing.Color.White;
            this.btnHelp.Image = global::InsuranceBrowser.Properties.Resources.help;
            this.btnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnHelp.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnHelp.Size = new System.Drawing.Size(76, 33);
            this.btnHelp.Text = "使用帮助";
            this.btnHelp.ToolTipText = "使用使用帮助";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnMng
            // 
            this.btnMng.BackColor = System.Drawing.Color.White;
            this.btnMng.Image = global::InsuranceBrowser.Properties.Resources.mng;
            this.btnMng.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMng.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.btnMng.Name = "btnMng";
            this.btnMng.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnMng.Size = new System.Drawing.Size(76, 33);
            this.btnMng.Text = "账户管理";
            this.btnMng.ToolTipText = "管理保险公司的账号信息等";
            this.btnMng.Click += new System.EventHandler(this.btnMng_Click);
            // 
            // lbUser
            // 
            this.lbUser.Image = global::InsuranceBrowser.Properties.Resources.loginUser;
            this.lbUser.Margin = new System.Windows.Forms.Padding(20, 1, 0, 2);
            this.lbUser.Name = "lbUser";
            this.lbUser.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lbUser.Size = new System.Drawing.Size(84, 33);
            this.lbUser.Text = "用户未登录";
            // 
            // lbVersion
            // 
            this.lbVersion.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbVersion.Margin = new System.Windows.Forms.Padding(10, 1, 0, 2);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lbVersion.Size = new System.Drawing.Size(68, 17);
            this.lbVersion.Text = "出单工作台";
            // 
            // btnMenu
            // 
            this.btnMenu.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnClearHistory,
            this.btnRestoreConfig,
            this.btnInternetOption,
            this.btnRunScript,
            this.catchPolicyToolStripMenuItem,
            this.taskToolStripMenuItem});
            this.btnMenu.Image = global::InsuranceBrowser.Properties.Resources.menu;
            this.btnMenu.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMenu.Margin = new System.Windows.Forms.Padding(10, 1, 12, 2);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.ShowDropDownArrow = false;
            this.btnMenu.Size = new System.Drawing.Size(20, 20);
            this.btnMenu.Text = "设置";
            // 
            // btnClearHistory
            // 
            this.btnClearHistory.Name = "btnClearHistory";
            this.btnClearHistory.Size = new System.Drawing.Size(152, 22);
            this.btnClearHistory.Text = "删除缓存";
            this.btnClearHistory.Click += new System.EventHandler(this.btnClearHistory_Click);
            // 
            // btnRestoreConfig
            // 
            this.btnRestoreConfig.Name = "btnRestoreConfig";
            this.btnRestoreConfig.Size = new System.Drawing.Size(152, 22);
            this.btnRestoreConfig.Text = "清除默认";
            this.btnRestoreConfig.Click += new System.EventHandler(this.btnRestoreConfig_Click);
            // 
            // btnInternetOption
            // 
            this.btnInternetOption.Name = "btnInternetOption";
            this.btnInternetOption.Size = new System.Drawing.Size(152, 22);
            this.btnInternetOption.Text = "Internet 选项";
            this.btnInternetOption.Click += new System.EventHandler(this.btnInternetOption_Click);
            // 
            // btnRunScript
            // 
            this.btnRunScript.Name = "btnRunScript";
            this.btnRunScript.Size = new System.Drawing.Size(152, 22);
            this.btnRunScript.Text = "运行脚本";
            this.btnRunScript.Visible = false;
            this.btnRunScript.Click += new System.EventHandler(this.btnRunScript_Click);
            // 
            // catchPolicyToolStripMenuItem
            // 
            this.catchPolicyToolStripMenuItem.Name = "catchPolicyToolStripMenuItem";
            this.catchPolicyToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.catchPolicyToolStripMenuItem.Text = "抓单中心";
            this.catchPolicyToolStripMenuItem.Visible = false;
            this.catchPolicyToolStripMenuItem.Click += new System.EventHandler(this.catchPolicyToolStripMenuItem_Click);
            // 
            // taskToolStripMenuItem
            // 
            this.taskToolStripMenuItem.Name = "taskToolStripMenuItem";
            this.taskToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.taskToolStripMenuItem.Text = "任务中心";
            this.taskToolStripMenuItem.Visible = false;
            this.taskToolStripMenuItem.Click += new System.EventHandler(this.taskToolStripMenuItem_Click);
            // 
            // dockPanel
            // 
            this.dockPanel.AllowEndUserDocking = false;
            this.dockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingMdi;
            this.dockPanel.DockBackColor = System.Drawing.Color.White;
            this.dockPanel.Location = new System.Drawing.Point(2, 2);
            this.dockPanel.Name = "dockPanel";
            this.dockPanel.ShowDocumentIcon = true;
            this.dockPanel.Size = new System.Drawing.Size(976, 471);
            this.dockPanel.TabIndex = 15;
            this.dockPanel.ContentRemoved += new System.EventHandler<WeifenLuo.WinFormsUI.Docking.DockContentEventArgs>(this.dockPanel_ContentRemoved);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(980, 475);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.dockPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Location = new System.Drawing.Point(100, 50);
            this.Name = "MainForm";
            this.ShadowWidth = 0;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "出单工作台";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.MdiChildActivate += new System.EventHandler(this.MainForm_MdiChildActivate);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ToolStrip panelTop;
        private System.Windows.Forms.ToolStripLabel lbVersion;
        private System.Windows.Forms.ToolStripButton btnHelp;
        private System.Windows.Forms.ToolStripLabel lbUser;
        private System.Windows.Forms.ToolStripButton SubForGB;
        private System.Windows.Forms.ToolStripButton btnSubmit;
        private System.Windows.Forms.ToolStripLabel lbSplit;
        private System.Windows.Forms.ToolStripButton btnBack;
        private System.Windows.Forms.ToolStripButton btnForward;
        private System.Windows.Forms.ToolStripButton btnRefresh;
        private System.Windows.Forms.ToolStripLabel lbCompAndChannel;
        private System.Windows.Forms.ToolStripButton btnGoHome;
        private System.Windows.Forms.ToolStripButton btnMng;
        private System.Windows.Forms.ToolStripDropDownButton btnMenu;
        private System.Windows.Forms.ToolStripMenuItem btnClearHistory;
        private System.Windows.Forms.ToolStripMenuItem btnRestoreConfig;
        private System.Windows.Forms.ToolStripMenuItem btnInternetOption;
        private System.Windows.Forms.ToolStripButton btnSubmitAll;
        private System.Windows.Forms.ToolStripMenuItem btnRunScript;
        private WeifenLuo.WinFormsUI.Docking.VS2013LightTheme vS2013LightTheme;
        public WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel;
        private System.Windows.Forms.ToolStripMenuItem catchPolicyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem taskToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton btnTask;
    }
}

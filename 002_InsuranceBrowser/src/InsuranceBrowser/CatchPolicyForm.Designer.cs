namespace InsuranceBrowser
{
    partial class CatchPolicyForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CatchPolicyForm));
            this.btSubmit = new System.Windows.Forms.Button();
            this.lbCarNo = new System.Windows.Forms.Label();
            this.lbCustomer = new System.Windows.Forms.Label();
            this.lbDatetime = new System.Windows.Forms.Label();
            this.btQuery = new System.Windows.Forms.Button();
            this.lbPolicy = new System.Windows.Forms.Label();
            this.lbImport = new System.Windows.Forms.LinkLabel();
            this.lbRole = new System.Windows.Forms.Label();
            this.cbAllSelect = new System.Windows.Forms.CheckBox();
            this.lbGongbaoSubmit = new System.Windows.Forms.LinkLabel();
            this.lbAllSubmit = new System.Windows.Forms.LinkLabel();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.lbsubmitOnlyData = new System.Windows.Forms.LinkLabel();
            this.lbState = new System.Windows.Forms.Label();
            this.lyQuery = new System.Windows.Forms.TableLayoutPanel();
            this.tbCarNo = new ZXCL.WinFormUI.ZTextBoxEx();
            this.cbRole = new ZXCL.WinFormUI.ZComboBox();
            this.tbCustomer = new ZXCL.WinFormUI.ZTextBoxEx();
            this.tbDatetime = new ZXCL.WinFormUI.ZDateTimePicker();
            this.plTable = new System.Windows.Forms.Panel();
            this.table = new XPTable.Models.Table();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lyCompany = new System.Windows.Forms.TableLayoutPanel();
            this.cbAccount = new ZXCL.WinFormUI.ZComboBox();
            this.cbChannel = new ZXCL.WinFormUI.ZComboBox();
            this.cbCompany = new ZXCL.WinFormUI.ZComboBox();
            this.cbDepartment = new ZXCL.WinFormUI.ZComboBox();
            this.lbDepartment = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tbPolicy = new ZXCL.WinFormUI.ZTextBoxEx();
            this.lbMethodOne = new System.Windows.Forms.Label();
            this.plMethodOne = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lbShowMethodOne = new System.Windows.Forms.Label();
            this.lyPolicyNo = new System.Windows.Forms.TableLayoutPanel();
            this.plMethodTwo = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lbShowMethodTwo = new System.Windows.Forms.Label();
            this.lbMethodTwo = new System.Windows.Forms.Label();
            this.lyQuery.SuspendLayout();
            this.plTable.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.table)).BeginInit();
            this.lyCompany.SuspendLayout();
            this.plMethodOne.SuspendLayout();
            this.lyPolicyNo.SuspendLayout();
            this.plMethodTwo.SuspendLayout();
            this.SuspendLayout();
            // 
            // btSubmit
            // 
            this.btSubmit.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btSubmit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btSubmit.Location = new System.Drawing.Point(349, 3);
            this.btSubmit.Name = "btSubmit";
            this.btSubmit.Size = new System.Drawing.Size(68, 23);
            this.btSubmit.TabIndex = 2;
            this.btSubmit.Text = "上传保单";
            this.btSubmit.UseVisualStyleBackColor = true;
            this.btSubmit.Click += new System.EventHandler(this.btSubmit_Click);
            // 
            // lbCarNo
            // 
            this.lbCarNo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbCarNo.AutoSize = true;
            this.lbCarNo.Location = new System.Drawing.Point(3, 9);
            this.lbCarNo.Name = "lbCarNo";
            this.lbCarNo.Size = new System.Drawing.Size(53, 12);
            this.lbCarNo.TabIndex = 4;
            this.lbCarNo.Text = "车 牌 号";
            // 
            // lbCustomer
            // 
            this.lbCustomer.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbCustomer.AutoSize = true;
            this.lbCustomer.Location = new System.Drawing.Point(214, 9);
            this.lbCustomer.Name = "lbCustomer";
            this.lbCustomer.Size = new System.Drawing.Size(53, 12);
            this.lbCustomer.TabIndex = 4;
            this.lbCustomer.Text = "被保险人";
            // 
            // lbDatetime
            // 
            this.lbDatetime.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDatetime.AutoSize = true;
            this.lbDatetime.Location = new System.Drawing.Point(424, 9);
            this.lbDatetime.Name = "lbDatetime";
            this.lbDatetime.Size = new System.Drawing.Size(53, 12);
            this.lbDatetime.TabIndex = 4;
            this.lbDatetime.Text = "录单时间";
            // 
            // btQuery
            // 
            this.btQuery.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btQuery.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            this.btQuery.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btQuery.Location = new System.Drawing.Point(567, 33);
            this.btQuery.Name = "btQuery";
            this.btQuery.Size = new System.Drawing.Size(60, 23);
            this.btQuery.TabIndex = 2;
            this.btQuery.Text = "查询";
            this.btQuery.UseVisualStyleBackColor = true;
            this.btQuery.Click += new System.EventHandler(this.btQuery_Click);
            // 
            // lbPolicy
            // 
            this.lbPolicy.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lbPolicy.AutoSize = true;
            this.lbPolicy.Location = new System.Drawing.Point(3, 9);
            this.lbPolicy.Name = "lbPolicy";
            this.lbPolicy.Size = new System.Drawing.Size(53, 12);
            this.lbPolicy.TabIndex = 4;
            this.lbPolicy.Text = "保 单 号";
            // 
            // lbImport
            // 
            this.lbImport.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lbImport.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbImport.AutoSize = true;
            this.lbImport.LinkColor = System.Drawing.Color.DodgerBlue;
            this.lbImport.Location = new System.Drawing.Point(423, 9);
            this.lbImport.Name = "lbImport";
            this.lbImport.Size = new System.Drawing.Size(65, 12);
            this.lbImport.TabIndex = 5;
            this.lbImport.TabStop = true;
            this.lbImport.Text = "导入保单号";
            this.lbImport.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.lbImport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbImport_LinkClicked);
            // 
            // lbRole
            // 
            this.lbRole.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbRole.AutoSize = true;
            this.lbRole.Location = new System.Drawing.Point(3, 39);
            this.lbRole.Name = "lbRole";
            this.lbRole.Size = new System.Drawing.Size(53, 12);
            this.lbRole.TabIndex = 4;
            this.lbRole.Text = "角    色";
            this.lbRole.Visible = false;
            // 
            // cbAllSelect
            // 
            this.cbAllSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbAllSelect.AutoSize = true;
            this.cbAllSelect.Location = new System.Drawing.Point(19, 142);
            this.cbAllSelect.Name = "cbAllSelect";
            this.cbAllSelect.Size = new System.Drawing.Size(48, 16);
            this.cbAllSelect.TabIndex = 10;
            this.cbAllSelect.Text = "全选";
            this.cbAllSelect.UseVisualStyleBackColor = true;
            this.cbAllSelect.CheckedChanged += new System.EventHandler(this.cbAllSelect_CheckedChanged);
            // 
            // lbGongbaoSubmit
            // 
            this.lbGongbaoSubmit.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lbGongbaoSubmit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbGongbaoSubmit.AutoSize = true;
            this.lbGongbaoSubmit.LinkColor = System.Drawing.Color.DodgerBlue;
            this.lbGongbaoSubmit.Location = new System.Drawing.Point(95, 143);
            this.lbGongbaoSubmit.Name = "lbGongbaoSubmit";
            this.lbGongbaoSubmit.Size = new System.Drawing.Size(53, 12);
            this.lbGongbaoSubmit.TabIndex = 5;
            this.lbGongbaoSubmit.TabStop = true;
            this.lbGongbaoSubmit.Text = "共保上传";
            this.lbGongbaoSubmit.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.lbGongbaoSubmit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbGongbaoSubmit_LinkClicked);
            // 
            // lbAllSubmit
            // 
            this.lbAllSubmit.ActiveLinkColor = System.Drawing.Color.SteelBlue;
            this.lbAllSubmit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbAllSubmit.AutoSize = true;
            this.lbAllSubmit.LinkColor = System.Drawing.Color.DodgerBlue;
            this.lbAllSubmit.Location = new System.Drawing.Point(189, 143);
            this.lbAllSubmit.Name = "lbAllSubmit";
            this.lbAllSubmit.Size = new System.Drawing.Size(53, 12);
            this.lbAllSubmit.TabIndex = 5;
            this.lbAllSubmit.TabStop = true;
            this.lbAllSubmit.Text = "批量上传";
            this.lbAllSubmit.VisitedLinkColor = System.Drawing.Color.DodgerBlue;
            this.lbAllSubmit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbAllSubmit_LinkClicked);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog1";
            // 
            // lbsubmitOnlyData
            // 
            this.lbsubmitOnlyData.ActiveLinkColor = System.Drawing.Color.DimGray;
            this.lbsubmitOnlyData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbsubmitOnlyData.AutoSize = true;
            this.lbsubmitOnlyData.LinkColor = System.Drawing.Color.DimGray;
            this.lbsubmitOnlyData.Location = new System.Drawing.Point(316, 143);
            this.lbsubmitOnlyData.Name = "lbsubmitOnlyData";
            this.lbsubmitOnlyData.Size = new System.Drawing.Size(65, 12);
            this.lbsubmitOnlyData.TabIndex = 5;
            this.lbsubmitOnlyData.TabStop = true;
            this.lbsubmitOnlyData.Text = "纯数据上传";
            this.lbsubmitOnlyData.VisitedLinkColor = System.Drawing.Color.DimGray;
            this.lbsubmitOnlyData.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbsubmitOnlyData_LinkClicked);
            // 
            // lbState
            // 
            this.lbState.AutoSize = true;
            this.lbState.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbState.Location = new System.Drawing.Point(63, 30);
            this.lbState.Name = "lbState";
            this.lbState.Size = new System.Drawing.Size(29, 12);
            this.lbState.TabIndex = 11;
            this.lbState.Text = "状态";
            this.lbState.Visible = false;
            // 
            // lyQuery
            // 
            this.lyQuery.ColumnCount = 7;
            this.lyQuery.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyQuery.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.lyQuery.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyQuery.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.lyQuery.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyQuery.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.lyQuery.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.lyQuery.Controls.Add(this.tbCarNo, 1, 0);
            this.lyQuery.Controls.Add(this.lbCarNo, 0, 0);
            this.lyQuery.Controls.Add(this.lbCustomer, 2, 0);
            this.lyQuery.Controls.Add(this.lbDatetime, 4, 0);
            this.lyQuery.Controls.Add(this.lbRole, 0, 1);
            this.lyQuery.Controls.Add(this.cbRole, 1, 1);
            this.lyQuery.Controls.Add(this.tbCustomer, 3, 0);
            this.lyQuery.Controls.Add(this.tbDatetime, 5, 0);
            this.lyQuery.Controls.Add(this.btQuery, 5, 1);
            this.lyQuery.Location = new System.Drawing.Point(30, 244);
            this.lyQuery.Name = "lyQuery";
            this.lyQuery.RowCount = 2;
            this.lyQuery.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.lyQuery.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.lyQuery.Size = new System.Drawing.Size(750, 60);
            this.lyQuery.TabIndex = 12;
            this.lyQuery.Visible = false;
            // 
            // tbCarNo
            // 
            this.tbCarNo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tbCarNo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tbCarNo.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.tbCarNo.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.tbCarNo.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.tbCarNo.Image = null;
            this.tbCarNo.ImageStyle = ZXCL.WinFormUI.ImageStyle.None;
            this.tbCarNo.Location = new System.Drawing.Point(64, 3);
            this.tbCarNo.Name = "tbCarNo";
            this.tbCarNo.PasswordChar = '\0';
            this.tbCarNo.ShowClose = true;
            this.tbCarNo.ShowSearch = false;
            this.tbCarNo.Size = new System.Drawing.Size(142, 23);
            this.tbCarNo.TabIndex = 17;
            this.tbCarNo.WaterText = "";
            // 
            // cbRole
            // 
            this.cbRole.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbRole.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.cbRole.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.cbRole.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.cbRole.Editable = false;
            this.cbRole.Location = new System.Drawing.Point(63, 33);
            this.cbRole.Name = "cbRole";
            this.cbRole.SelectedIndex = -1;
            this.cbRole.ShowSearchButton = false;
            this.cbRole.Size = new System.Drawing.Size(144, 23);
            this.cbRole.TabIndex = 17;
            this.cbRole.Visible = false;
            this.cbRole.WaterText = "";
            // 
            // tbCustomer
            // 
            this.tbCustomer.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tbCustomer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tbCustomer.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.tbCustomer.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.tbCustomer.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.tbCustomer.Image = null;
            this.tbCustomer.ImageStyle = ZXCL.WinFormUI.ImageStyle.None;
            this.tbCustomer.Location = new System.Drawing.Point(274, 3);
            this.tbCustomer.Name = "tbCustomer";
            this.tbCustomer.PasswordChar = '\0';
            this.tbCustomer.ShowClose = true;
            this.tbCustomer.ShowSearch = false;
            this.tbCustomer.Size = new System.Drawing.Size(142, 23);
            this.tbCustomer.TabIndex = 17;
            this.tbCustomer.WaterText = "";
            // 
            // tbDatetime
            // 
            this.tbDatetime.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.tbDatetime.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.tbDatetime.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.tbDatetime.Editable = true;
            this.tbDatetime.Format = "yyyy-MM-dd";
            this.tbDatetime.Location = new System.Drawing.Point(483, 3);
            this.tbDatetime.Name = "tbDatetime";
            this.tbDatetime.Size = new System.Drawing.Size(144, 23);
            this.tbDatetime.TabIndex = 18;
            this.tbDatetime.WaterText = "";
            // 
            // plTable
            // 
            this.plTable.Controls.Add(this.table);
            this.plTable.Controls.Add(this.cbAllSelect);
            this.plTable.Controls.Add(this.lbAllSubmit);
            this.plTable.Controls.Add(this.lbsubmitOnlyData);
            this.plTable.Controls.Add(this.lbGongbaoSubmit);
            this.plTable.Location = new System.Drawing.Point(30, 336);
            this.plTable.Name = "plTable";
            this.plTable.Size = new System.Drawing.Size(783, 170);
            this.plTable.TabIndex = 15;
            this.plTable.Visible = false;
            // 
            // table
            // 
            this.table.AlternatingRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(237)))), ((int)(((byte)(245)))));
            this.table.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.table.EnableToolTips = true;
            this.table.FullRowSelect = true;
            this.table.Location = new System.Drawing.Point(0, 0);
            this.table.Name = "table";
            this.table.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(183)))), ((int)(((byte)(201)))));
            this.table.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(66)))), ((int)(((byte)(121)))));
            this.table.Size = new System.Drawing.Size(734, 123);
            this.table.SortedColumnBackColor = System.Drawing.Color.Transparent;
            this.table.TabIndex = 7;
            this.table.Text = "table1";
            this.table.UnfocusedSelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(201)))), ((int)(((byte)(210)))), ((int)(((byte)(221)))));
            this.table.UnfocusedSelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(66)))), ((int)(((byte)(121)))));
            this.table.CellMouseEnter += new XPTable.Events.CellMouseEventHandler(this.table1_CellMouseEnter);
            this.table.CellMouseLeave += new XPTable.Events.CellMouseEventHandler(this.table1_CellMouseLeave);
            this.table.CellClick += new XPTable.Events.CellMouseEventHandler(this.table_CellClick);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 18;
            this.label1.Text = "保险公司";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(226, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 18;
            this.label2.Text = "渠  道";
            // 
            // lyCompany
            // 
            this.lyCompany.ColumnCount = 8;
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyCompany.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 170F));
            this.lyCompany.Controls.Add(this.cbAccount, 5, 0);
            this.lyCompany.Controls.Add(this.cbChannel, 3, 0);
            this.lyCompany.Controls.Add(this.label1, 0, 0);
            this.lyCompany.Controls.Add(this.cbCompany, 1, 0);
            this.lyCompany.Controls.Add(this.cbDepartment, 7, 0);
            this.lyCompany.Controls.Add(this.lbDepartment, 6, 0);
            this.lyCompany.Controls.Add(this.label3, 4, 0);
            this.lyCompany.Controls.Add(this.label2, 2, 0);
            this.lyCompany.Location = new System.Drawing.Point(30, 50);
            this.lyCompany.Name = "lyCompany";
            this.lyCompany.RowCount = 1;
            this.lyCompany.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.lyCompany.Size = new System.Drawing.Size(860, 30);
            this.lyCompany.TabIndex = 12;
            // 
            // cbAccount
            // 
            this.cbAccount.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbAccount.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.cbAccount.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.cbAccount.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.cbAccount.Editable = true;
            this.cbAccount.Location = new System.Drawing.Point(483, 3);
            this.cbAccount.Name = "cbAccount";
            this.cbAccount.SelectedIndex = -1;
            this.cbAccount.ShowSearchButton = false;
            this.cbAccount.Size = new System.Drawing.Size(144, 23);
            this.cbAccount.TabIndex = 17;
            this.cbAccount.WaterText = "请选择账户";
            this.cbAccount.SelectedIndexChanged += new System.EventHandler(this.CbAccount_SelectedIndexChanged);
            // 
            // cbChannel
            // 
            this.cbChannel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbChannel.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.cbChannel.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.cbChannel.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.cbChannel.Editable = true;
            this.cbChannel.Location = new System.Drawing.Point(273, 3);
            this.cbChannel.Name = "cbChannel";
            this.cbChannel.SelectedIndex = -1;
            this.cbChannel.ShowSearchButton = false;
            this.cbChannel.Size = new System.Drawing.Size(144, 23);
            this.cbChannel.TabIndex = 17;
            this.cbChannel.WaterText = "请选择渠道";
            this.cbChannel.SelectedIndexChanged += new System.EventHandler(this.CbChannel_SelectedIndexChanged);
            // 
            // cbCompany
            // 
            this.cbCompany.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbCompany.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.cbCompany.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.cbCompany.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.cbCompany.Editable = true;
            this.cbCompany.Location = new System.Drawing.Point(63, 3);
            this.cbCompany.Name = "cbCompany";
            this.cbCompany.SelectedIndex = -1;
            this.cbCompany.ShowSearchButton = false;
            this.cbCompany.Size = new System.Drawing.Size(144, 23);
            this.cbCompany.TabIndex = 17;
            this.cbCompany.WaterText = "请选择保险公司";
            this.cbCompany.SelectedIndexChanged += new System.EventHandler(this.CbCompany_SelectedIndexChanged);
            // 
            // cbDepartment
            // 
            this.cbDepartment.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbDepartment.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.cbDepartment.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.cbDepartment.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.cbDepartment.Editable = false;
            this.cbDepartment.Location = new System.Drawing.Point(693, 3);
            this.cbDepartment.Name = "cbDepartment";
            this.cbDepartment.SelectedIndex = -1;
            this.cbDepartment.ShowSearchButton = false;
            this.cbDepartment.Size = new System.Drawing.Size(163, 23);
            this.cbDepartment.TabIndex = 17;
            this.cbDepartment.Visible = false;
            this.cbDepartment.WaterText = "";
            // 
            // lbDepartment
            // 
            this.lbDepartment.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lbDepartment.AutoSize = true;
            this.lbDepartment.Location = new System.Drawing.Point(634, 9);
            this.lbDepartment.Name = "lbDepartment";
            this.lbDepartment.Size = new System.Drawing.Size(53, 12);
            this.lbDepartment.TabIndex = 18;
            this.lbDepartment.Text = "代理机构";
            this.lbDepartment.Visible = false;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(436, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 18;
            this.label3.Text = "账  户";
            // 
            // tbPolicy
            // 
            this.tbPolicy.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tbPolicy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tbPolicy.BorderColorFocus = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(154)))), ((int)(((byte)(255)))));
            this.tbPolicy.BorderColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.tbPolicy.BorderColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(184)))), ((int)(((byte)(184)))));
            this.tbPolicy.Image = null;
            this.tbPolicy.ImageStyle = ZXCL.WinFormUI.ImageStyle.None;
            this.tbPolicy.Location = new System.Drawing.Point(66, 3);
            this.tbPolicy.Name = "tbPolicy";
            this.tbPolicy.PasswordChar = '\0';
            this.tbPolicy.ShowClose = true;
            this.tbPolicy.ShowSearch = false;
            this.tbPolicy.Size = new System.Drawing.Size(274, 23);
            this.tbPolicy.TabIndex = 17;
            this.tbPolicy.WaterText = "";
            // 
            // lbMethodOne
            // 
            this.lbMethodOne.AutoSize = true;
            this.lbMethodOne.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbMethodOne.Location = new System.Drawing.Point(3, 1);
            this.lbMethodOne.Name = "lbMethodOne";
            this.lbMethodOne.Size = new System.Drawing.Size(113, 12);
            this.lbMethodOne.TabIndex = 11;
            this.lbMethodOne.Text = "方式一: 保单号抓单";
            this.lbMethodOne.Click += new System.EventHandler(this.lbMethodOne_Click);
            // 
            // plMethodOne
            // 
            this.plMethodOne.Controls.Add(this.panel2);
            this.plMethodOne.Controls.Add(this.lbShowMethodOne);
            this.plMethodOne.Controls.Add(this.lbMethodOne);
            this.plMethodOne.Location = new System.Drawing.Point(30, 20);
            this.plMethodOne.Name = "plMethodOne";
            this.plMethodOne.Size = new System.Drawing.Size(702, 25);
            this.plMethodOne.TabIndex = 18;
            this.plMethodOne.Click += new System.EventHandler(this.plMethodOne_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel2.Location = new System.Drawing.Point(3, 19);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(600, 1);
            this.panel2.TabIndex = 19;
            // 
            // lbShowMethodOne
            // 
            this.lbShowMethodOne.AutoSize = true;
            this.lbShowMethodOne.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbShowMethodOne.Location = new System.Drawing.Point(606, 10);
            this.lbShowMethodOne.Name = "lbShowMethodOne";
            this.lbShowMethodOne.Size = new System.Drawing.Size(53, 12);
            this.lbShowMethodOne.TabIndex = 11;
            this.lbShowMethodOne.Text = "点击展开";
            this.lbShowMethodOne.Click += new System.EventHandler(this.lbShowMethodOne_Click);
            // 
            // lyPolicyNo
            // 
            this.lyPolicyNo.ColumnCount = 4;
            this.lyPolicyNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.lyPolicyNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 286F));
            this.lyPolicyNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 74F));
            this.lyPolicyNo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.lyPolicyNo.Controls.Add(this.lbPolicy, 0, 0);
            this.lyPolicyNo.Controls.Add(this.tbPolicy, 1, 0);
            this.lyPolicyNo.Controls.Add(this.btSubmit, 2, 0);
            this.lyPolicyNo.Controls.Add(this.lbState, 1, 1);
            this.lyPolicyNo.Controls.Add(this.lbImport, 3, 0);
            this.lyPolicyNo.Location = new System.Drawing.Point(30, 85);
            this.lyPolicyNo.Name = "lyPolicyNo";
            this.lyPolicyNo.RowCount = 2;
            this.lyPolicyNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.lyPolicyNo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.lyPolicyNo.Size = new System.Drawing.Size(492, 60);
            this.lyPolicyNo.TabIndex = 12;
            // 
            // plMethodTwo
            // 
            this.plMethodTwo.Controls.Add(this.panel4);
            this.plMethodTwo.Controls.Add(this.lbShowMethodTwo);
            this.plMethodTwo.Controls.Add(this.lbMethodTwo);
            this.plMethodTwo.Location = new System.Drawing.Point(30, 165);
            this.plMethodTwo.Name = "plMethodTwo";
            this.plMethodTwo.Size = new System.Drawing.Size(702, 25);
            this.plMethodTwo.TabIndex = 18;
            this.plMethodTwo.Click += new System.EventHandler(this.plMethodTwo_Click);
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel4.Location = new System.Drawing.Point(3, 19);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(600, 1);
            this.panel4.TabIndex = 19;
            // 
            // lbShowMethodTwo
            // 
            this.lbShowMethodTwo.AutoSize = true;
            this.lbShowMethodTwo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbShowMethodTwo.Location = new System.Drawing.Point(606, 10);
            this.lbShowMethodTwo.Name = "lbShowMethodTwo";
            this.lbShowMethodTwo.Size = new System.Drawing.Size(53, 12);
            this.lbShowMethodTwo.TabIndex = 11;
            this.lbShowMethodTwo.Text = "点击展开";
            this.lbShowMethodTwo.Click += new System.EventHandler(this.lbShowMethodTwo_Click);
            // 
            // lbMethodTwo
            // 
            this.lbMethodTwo.AutoSize = true;
            this.lbMethodTwo.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lbMethodTwo.Location = new System.Drawing.Point(3, 1);
            this.lbMethodTwo.Name = "lbMethodTwo";
            this.lbMethodTwo.Size = new System.Drawing.Size(101, 12);
            this.lbMethodTwo.TabIndex = 11;
            this.lbMethodTwo.Text = "方式二: 查询抓单";
            this.lbMethodTwo.Click += new System.EventHandler(this.lbMethodTwo_Click);
            // 
            // CatchPolicyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(921, 537);
            this.Controls.Add(this.lyQuery);
            this.Controls.Add(this.plMethodTwo);
            this.Controls.Add(this.plMethodOne);
            this.Controls.Add(this.plTable);
            this.Controls.Add(this.lyCompany);
            this.Controls.Add(this.lyPolicyNo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CatchPolicyForm";
            this.Text = "数据抓取";
            this.Activated += new System.EventHandler(this.CatchPolicyForm_Activated);
            this.Deactivate += new System.EventHandler(this.CatchPolicyForm_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CatchPolicyForm_FormClosing);
            this.Load += new System.EventHandler(this.CatchPolicyForm_Load);
            this.lyQuery.ResumeLayout(false);
            this.lyQuery.PerformLayout();
            this.plTable.ResumeLayout(false);
            this.plTable.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.table)).EndInit();
            this.lyCompany.ResumeLayout(false);
            this.lyCompany.PerformLayout();
            this.plMethodOne.ResumeLayout(false);
            this.plMethodOne.PerformLayout();
            this.lyPolicyNo.ResumeLayout(false);
            this.lyPolicyNo.PerformLayout();
            this.plMethodTwo.ResumeLayout(false);
            this.plMethodTwo.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Button btSubmit;
        private System.Windows.Forms.Button btQuery;
        private System.Windows.Forms.Label lbPolicy;
        private System.Windows.Forms.LinkLabel lbImport;
        private System.Windows.Forms.CheckBox cbAllSelect;
        private System.Windows.Forms.LinkLabel lbGongbaoSubmit;
        private System.Windows.Forms.LinkLabel lbAllSubmit;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.LinkLabel lbsubmitOnlyData;
        private System.Windows.Forms.Label lbState;
        private System.Windows.Forms.TableLayoutPanel lyQuery;
        public XPTable.Models.Table table;
        public System.Windows.Forms.Label lbCarNo;
        public System.Windows.Forms.Label lbCustomer;
        public System.Windows.Forms.Label lbDatetime;
        public System.Windows.Forms.Label lbRole;
        private System.Windows.Forms.Panel plTable;
        private ZXCL.WinFormUI.ZComboBox cbCompany;
        private ZXCL.WinFormUI.ZComboBox cbChannel;
        private ZXCL.WinFormUI.ZComboBox cbAccount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel lyCompany;
        private System.Windows.Forms.Label label3;
        public ZXCL.WinFormUI.ZComboBox cbDepartment;
        public System.Windows.Forms.Label lbDepartment;
        public ZXCL.WinFormUI.ZComboBox cbRole;
        public ZXCL.WinFormUI.ZTextBoxEx tbCarNo;
        public ZXCL.WinFormUI.ZTextBoxEx tbCustomer;
        public ZXCL.WinFormUI.ZTextBoxEx tbPolicy;
        public ZXCL.WinFormUI.ZDateTimePicker tbDatetime;
        private System.Windows.Forms.Label lbMethodOne;
        private System.Windows.Forms.Panel plMethodOne;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel lyPolicyNo;
        private System.Windows.Forms.Panel plMethodTwo;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lbMethodTwo;
        private System.Windows.Forms.Label lbShowMethodOne;
        private System.Windows.Forms.Label lbShowMethodTwo;
    }
}

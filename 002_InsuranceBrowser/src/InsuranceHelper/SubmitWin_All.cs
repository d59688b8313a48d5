/*
 * Lists the uploads that CacheData holds for the signed-in user and sends them to the platform
 * again, one row at a time. Load reads the cache into the list view, and each row keeps its
 * CacheData.Item in Tag. A click on 全部上传 runs SubmitWin.Upload for each pending row on a worker
 * thread, then writes the outcome into the row. Only an accepted item leaves the cache and loses
 * its Tag, so a later click retries just the failed ones. Handler is called when a pass ends.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using InsuranceHelper.WebReference;

namespace InsuranceHelper
{
    /// <summary>
    /// 批量上传: the uploads kept in CacheData while the platform was unreachable are sent again;
    /// those the platform accepts leave the cache.
    /// </summary>
    public partial class SubmitWin_All : Form
    {
        /// <summary>
        /// Created in Load, so Submit depends on Load having run first; Submit removes accepted
        /// items through this same instance.
        /// </summary>
        private CacheData cacheData;

        public SubmitWin_All()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called after the uploads, so the caller can hide 批量上传 when nothing waits.
        /// </summary>
        public Handler Handler { get; set; }

        private void SubmitWin_All_Load(object sender, EventArgs e)
        {
            this.cacheData = new CacheData(MyApplication.UserInfo.manNo);
            // Columns stay in the order title, time, result, because Submit and DoubleClick read
            // and write SubItems[2] as the result.
            foreach (CacheData.Item item in this.cacheData.Load())
            {
                ListViewItem row = new ListViewItem(new string[] { item.Title, item.Time, "等待上传" });
                row.Tag = item;
                this.lvData.Items.Add(row);
            }
            this.lbCount.Text = "共 " + this.lvData.Items.Count + " 条待上传数据";
            // An empty cache leaves the button disabled, so Submit never runs on an empty list.
            this.btnSubmit.Enabled = this.lvData.Items.Count > 0;
        }

        /// <summary>
        /// Each await comes back to the UI thread, so rows are changed directly; the button is
        /// disabled first, so a second click cannot start an overlapping pass.
        /// </summary>
        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            this.btnSubmit.Enabled = false;
            int success = 0, fail = 0;
            foreach (ListViewItem row in this.lvData.Items)
            {
                CacheData.Item item = (CacheData.Item)row.Tag;
                // A null Tag marks a row that an earlier pass already uploaded.
                if (item == null)
                {
                    continue;
                }
                row.SubItems[2].Text = "正在上传...";
                string result;
                try
                {
                    // Items go one after another, in list order; the form stays responsive while
                    // each upload runs.
                    commonResponse response = await Task.Run(() => SubmitWin.Upload(item.Method, item.Args));
                    // Any code but 1 counts as failure and keeps the item in the cache.
                    if (response.reposecode == 1)
                    {
                        this.cacheData.Remove(item.Id);
                        // Uploaded rows are not sent again by a second click.
                        row.Tag = null;
                        row.ForeColor = System.Drawing.Color.Green;
                        result = "成功: " + response.message;
                        success++;
                    }
                    else
                    {
                        row.ForeColor = System.Drawing.Color.Red;
                        result = "失败: " + response.message;
                        fail++;
                    }
                }
                catch (Exception ex)
                {
                    row.ForeColor = System.Drawing.Color.Red;
                    // An exception fails only this row; the loop goes on and the item stays
                    // cached.
                    result = (SubmitWin.IsUnreachable(ex) ? "无法连接平台: " : "失败: ") + ex.Message;
                    fail++;
                }
                row.SubItems[2].Text = result;
            }
            this.lbCount.Text = "上传成功 " + success + " 条, 失败 " + fail + " 条";
            // The counts cover only this pass: 3 accepted and 2 failed shows "上传成功 3 条, 失败 2 条"
            // and leaves the button enabled for a retry, while 0 failed disables it.
            this.btnSubmit.Enabled = fail > 0;
            this.Handler?.Invoke();
        }

        private void lvData_DoubleClick(object sender, EventArgs e)
        {
            // The whole result of a row, which the column may cut short.
            if (this.lvData.SelectedItems.Count > 0)
            {
                ListViewItem row = this.lvData.SelectedItems[0];
                MessageBox.Show(this, row.Text + "\r\n\r\n" + row.SubItems[2].Text, "上传结果");
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * Lists a user's pending quote tasks in a table, shows each task's photos, and submits a quote
 * read from the active browser page back to the task service. On load, a background thread fetches
 * the task list with the shared HttpClient, fills taskInfoList and adds one row per task through
 * Invoke. Selecting a row downloads that task's photos into panel1, where the user can drag, zoom,
 * rotate and raise them. Clicking a row's button runs the insurer's script in the owner's active
 * MDI child, posts the result, and can hand the task id to another window with WM_COPYDATA. Both
 * row handlers find the task by parsing the index stored in the row's first cell.
 */
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;
using XPTable.Renderers;
using InsuranceHelper;
using System;

namespace InsuranceBrowser
{
    public partial class TaskForm : ZXCL.WinFormUI.ZForm
    {
        /// <summary>
        /// One pending quote task. Its position in taskInfoList is the number in its row's first
        /// cell, which stays with the row when the table is sorted.
        /// </summary>
        private class TaskInfo
        {
            /// <summary>
            /// serviceId
            /// </summary>
            public string serviceId { get; set; }
            /// <summary>
            /// taskType
            /// </summary>
            public string taskType { get; set; }
            /// <summary>
            /// taskId
            /// </summary>
            public string taskId { get; set; }
            /// <summary>
            /// 车牌号
            /// </summary>
            public string plateNo { get; set; }
            /// <summary>
            /// 车架号
            /// </summary>
            public string frmNo { get; set; }
            /// <summary>
            /// 图片地址
            /// </summary>
            public List<string> fileUrls { get; set; }
        }

        /// <summary>
        /// Drag state shared by every picture's mouse handlers: it is set on MouseDown, read on
        /// MouseMove and cleared on MouseUp, and CurX and CurY hold the press point in the
        /// picture's own coordinates.
        /// </summary>
        bool Mousedown;//鼠标在控件上按下时判断标识
        int CurX;//记录鼠标的当前的X坐标
        int CurY;//记录鼠标的当前的Y坐标
        /// <summary>
        /// Holds the most recently downloaded photo; each picture box keeps its own reference to
        /// its image.
        /// </summary>
        Image img;
        /// <summary>
        /// Created in TaskForm_Load before the loader thread starts, then used by that thread and
        /// by the UI-thread handlers.
        /// </summary>
        HttpClient httpClient;
        /// <summary>
        /// Null until getTasks has parsed a successful response; the row handlers index into it
        /// with the number from a row's first cell.
        /// </summary>
        List<TaskInfo> taskInfoList;

        /// <summary>
        /// Task indices start at 0, so this value matches no task and the first selection always
        /// loads photos.
        /// </summary>
        int curIndex = -5;

        public TaskForm()
        {
            InitializeComponent();
            table1.HeaderRenderer = new XPHeaderRenderer();
        }

        /// <summary>
        /// Builds the four columns: index, plate number, frame number and a button column whose
        /// cells trigger submit. Only column3 does not set Sortable to false.
        /// </summary>
        private void initTable()
        {
            TextColumn column1 = new TextColumn();
            column1.Alignment = ColumnAlignment.Center;
            column1.Text = "序号";
            column1.Width = 60;
            column1.Sortable = false;

            TextColumn column2 = new TextColumn();
            column2.Alignment = ColumnAlignment.Center;
            column2.Text = "车牌号";
            column2.Width = 100;
            column2.Sortable = false;

            TextColumn column3 = new TextColumn();
            column3.Alignment = ColumnAlignment.Center;
            column3.Text = "车架号";
            column3.Width = 120;

            ButtonColumn column4 = new ButtonColumn();
            column4.Alignment = ColumnAlignment.Center;
            column4.Text = "任务";
            column4.Width = 60;
            column4.Sortable = false;

            table1.ColumnModel = new ColumnModel(new Column[] { column1, column2, column3, column4 });

            table1.FullRowSelect = true;
        }

        private void Table1_SelectionChanged(object sender, SelectionEventArgs e)
        {
            if (table1.SelectedIndicies.Length == 0)
            {
                return;
            }
            // The task comes from the first cell's number, not from the selected row's position,
            // so the right task is found even when rows are in a different order.
            int rowIndex = int.Parse(table1.TableModel.Rows[table1.SelectedIndicies[0]].Cells[0].Text); //task index starts from 0
            // Selecting the row already shown returns early, which keeps the current photos along
            // with any dragging, zooming or rotating done on them.
            if (rowIndex == curIndex)
            {
                return;
            }
            curIndex = rowIndex;

            ///清除上一个
            // A copy, as each Dispose takes the picture out of panel1.Controls; the photos go too.
            foreach (var item in panel1.Controls.Cast<Control>().ToArray())
            {
                (item as PictureBox)?.Image?.Dispose();
                item.Dispose();
            }
            panel1.Controls.Clear();
            panel1.Refresh();
            // Pictures cascade from (10,10) in 50-pixel diagonal steps, so the second is at
            // (60,60), and each one is brought in front of the earlier ones.
            int y = 10;
            foreach (string url in taskInfoList[rowIndex].fileUrls)
            {
                // Blocks until the whole photo has downloaded, so the form waits for each URL in
                // turn; a failed request throws out of this handler.
                img = Image.FromStream(httpClient.GetAsync(url).Result.Content.ReadAsStreamAsync().Result);
                PictureBox pic = new PictureBox();
                pic.SizeMode = PictureBoxSizeMode.Zoom;
                pic.Image = img;
                pic.Location = new System.Drawing.Point(y, y);
                pic.Width = 300;
                // Keeps the aspect ratio at 300 pixels wide: an 800×600 photo gets a height of
                // 300×600/800 = 225.
                pic.Height = (int)(300.0 * img.Height / img.Width);
                panel1.Controls.Add(pic);
                pic.BringToFront();
                pic.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                pic.MouseWheel += new MouseEventHandler(P_MouseWheel);
                pic.Click += new EventHandler(P_Click);
                pic.MouseDown += new MouseEventHandler(P_MouseDown);
                pic.MouseMove += new MouseEventHandler(P_MouseMove);
                pic.MouseUp += new MouseEventHandler(P_MouseUp);
                pic.DoubleClick += new EventHandler(P_DoubleClick);
                y += 50;
            }
        }

        private void P_DoubleClick(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            // Rotates the image data itself by 90 degrees clockwise; the box then takes its old
            // height as its width and recomputes its height from the rotated image, so a 300×225
            // box showing an 800×600 photo becomes 225 wide and 225×800/600 = 300 high.
            pic.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
            int w = pic.Height;
            pic.Width = w;
            pic.Height = (int)(w * 1.0 * pic.Image.Height / pic.Image.Width);
            pic.Refresh();
            panel1.Refresh();
        }

        private void P_Click(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            // Raises the clicked picture above the others it overlaps.
            pic.BringToFront();
            panel1.Refresh();
        }

        private void P_MouseWheel(object sender, MouseEventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            // A non-negative wheel delta enlarges the picture by 10% and a negative one shrinks it
            // by 10%. The height uses the old width times the same factor and the image's aspect
            // ratio, so a 300-wide box of an 800×600 photo becomes 330×247 after truncation.
            if (e.Delta >= 0)
            {
                int w = pic.Width;
                pic.Width = (int)(w * 1.1);
                pic.Height = (int)(w * 1.1 * pic.Image.Height / pic.Image.Width);
            }
            else
            {
                int w = pic.Width;
                pic.Width = (int)(w * 0.9);
                pic.Height = (int)(w * 0.9 * pic.Image.Height / pic.Image.Width);
            }
            panel1.Refresh();
        }

        private void P_MouseDown(object sender, MouseEventArgs e)
        {
            // e.X and e.Y are relative to the picture, so they record where on the picture it was
            // grabbed.
            CurX = e.X;
            CurY = e.Y;
            Mousedown = true;
        }

        private void P_MouseMove(object sender, MouseEventArgs e)
        {
            if (Mousedown)
            {
                // Cursor.Position is in screen coordinates; converting it to panel1's coordinates
                // and subtracting the grab offset keeps the grabbed point under the cursor while
                // dragging.
                Point currentScreenPos = panel1.PointToClient(Cursor.Position);

                Control c = sender as Control;
                c.Location = new Point(currentScreenPos.X - CurX,
                                         currentScreenPos.Y - CurY);
                panel1.Refresh();
            }
        }

        private void P_MouseUp(object sender, MouseEventArgs e)
        {
            Mousedown = false;
        }

        void initHttpClient()
        {
            // One client serves the task list request, every photo download and the quote post.
            httpClient = new HttpClient();
            // 设置返回流的最大字节数 (照片常大于 256K, 故取最大值)
            httpClient.MaxResponseContentBufferSize = int.MaxValue;
            // 设置请求头信息
            httpClient.DefaultRequestHeaders.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; WOW64; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C; .NET4.0E)");
            // 设置获取返回流的超时时间
            httpClient.Timeout = TimeSpan.FromSeconds(30);
        }

        private void TaskForm_Load(object sender, EventArgs e)
        {
            initTable();
            initHttpClient();
            // Tasks are fetched on a background thread, so every control access in getTasks goes
            // through Invoke. A failure there is shown rather than ending the program.
            Thread thd = new Thread(() =>
            {
                try
                {
                    getTasks();
                }
                catch (Exception ex)
                {
                    // The form may already be closed when the request fails, and invoking on a
                    // disposed form would throw.
                    if (!this.IsDisposed)
                        BeginInvoke(new Action(() => { lbState.Text = "获取任务失败: " + ex.GetBaseException().Message; }));
                }
            });
            // A background thread does not keep the process running if the form closes while the
            // request is still pending.
            thd.IsBackground = true;
            thd.Start();
        }

        /// <summary>
        /// 获取报价任务
        /// </summary>
        private void getTasks()
        {
            string url = "http://uat.quote-platform.example/bxtx_manage_v3/v3/queryUserToDoTask.do?jsonpCallback=&manId=" + MyApplication.UserInfo.manId;
            string result = httpClient.GetAsync(url).Result.Content.ReadAsStringAsync().Result;
            // The response comes wrapped in parentheses as a JSONP body. After they are stripped,
            // anything that does not start with '{' makes the method return and leaves the status
            // label unchanged.
            result = result.TrimStart('(').TrimEnd(')');
            if (!result.StartsWith("{"))
            {
                return;
            }
            JObject json = JObject.Parse(result);
            // Code "0" is success. Code "-1" shows the server's msg text in a box, and any other
            // code is reported as no data.
            if (json["code"].ToString() != "0")
            {
                if (json["code"].ToString() == "-1")
                {
                    Invoke(new Action(() =>
                    {
                        lbState.Text = "";
                        MessageBox.Show(this, json["msg"].ToString(), "提示");
                    }));
                }
                else
                {
                    Invoke(new Action(() =>
                    {
                        lbState.Text = "没有数据!";
                    }));
                }
                return;
            }

            // An empty data array is also reported as no data, and the table stays hidden.
            if (json["data"].Count() == 0)
            {
                Invoke(new Action(() =>
                {
                    lbState.Text = "没有数据!";
                }));
                return;
            }

            // The list and the table model are replaced together, so a row's number always indexes
            // the list built in this call.
            taskInfoList = new List<TaskInfo>();
            Invoke(new Action(() =>
            {
                //先初始化行
                table1.TableModel = new XPTable.Models.TableModel();
            }));
            int n = 0;
            foreach (var item in json["data"])
            {
                TaskInfo taskInfo = new TaskInfo();
                taskInfo.serviceId = item["serviceId"].ToString();
                taskInfo.taskType = item["taskType"].ToString();
                taskInfo.taskId = item["taskId"].ToString();
                // A missing "palteNo" or "frmNo" key becomes an empty string, so those cells never
                // hold null.
                if (item["palteNo"] != null)
                {
                    taskInfo.plateNo = item["palteNo"].ToString();
                }
                else
                {
                    taskInfo.plateNo = "";
                }
                if (item["frmNo"] != null)
                {
                    taskInfo.frmNo = item["frmNo"].ToString();
                }
                else
                {
                    taskInfo.frmNo = "";
                }

                List<string> files = new List<string>();
                // Every task item must carry a fileUrls array; the text of each element becomes
                // one photo URL.
                foreach (var srcUrl in item["fileUrls"])
                {
                    files.Add(srcUrl.ToString());
                }
                taskInfo.fileUrls = files;

                taskInfoList.Add(taskInfo);

                // Invoke waits until the row has been added before the loop continues, so the
                // lambda reads n before n++ changes it.
                Invoke(new Action(() =>
                {
                    table1.TableModel.Rows.Add(new XPTable.Models.Row(new Cell[]
                {
                    new Cell(n.ToString()),
                    new Cell(taskInfo.plateNo),
                    new Cell(taskInfo.frmNo),
                    new Cell("提交"){ ForeColor=Color.RoyalBlue }
                }));
                }));
                n++;
            }
            // The table stays hidden until every row is in; then the status label is cleared.
            Invoke(new Action(() =>
            {
                table1.Visible = true;
                table1.TableModel.RowHeight = 21;
                table1.EndUpdate();

                lbState.Text = "";
            }));
        }

        /// <summary>
        /// Reads the quote from the active browser page and posts it for the task at
        /// taskInfoList[id]. The script file is chosen by the current insurer's client code, and
        /// "pa" and "lpa" share one script.
        /// </summary>
        private void submit(int id)
        {
            string remark = "";

            string jsFilePath = Application.StartupPath + @"\files\script\";
            //取报价信息要根据不同的页面执行不同脚本
            string clientCode = MyApplication.CurInsCompInfo.ClientCode;
            if (clientCode == "pa" || clientCode == "lpa")
            {
                jsFilePath += @"pingan.js";
            }
            else if (clientCode == "tpy")
            {
                jsFilePath += @"taipingyang.js";
            }
            else if (clientCode == "zbtf")
            {
                jsFilePath += @"renbao.js";
            }
            // The cast of the active MDI child happens outside the try. A missing owner, or a
            // child that is not an IWebOperation, throws to table1_CellButtonClicked, which shows
            // the message. With no active child, the method returns without a message.
            if (base.Owner.ActiveMdiChild != null)
            {
                IWebOperation w = (IWebOperation)base.Owner.ActiveMdiChild;
                try
                {
                    // GetString is called after RunScript, and its text becomes the remark. A
                    // failure in either call shows the advice text and ends the submit.
                    w.RunScript(jsFilePath);
                    remark = w.GetString();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "获取报价信息失败, 请在报价界面, 报完价之后再点击\r\n错误详情:\r\n" + ex.Message);
                    return;
                }
            }
            else
            {
                return;
            }

            if (String.IsNullOrEmpty(remark))
            {
                MessageBox.Show(this, "获取报价信息为空");
                return;
            }

            string userId = MyApplication.UserInfo.manId.ToString();
            // The remark must be JSON object text: its leading '{' is dropped and the rest is
            // appended after the fixed fields, so {"price":1} yields
            // {"taskId":"T1","remark":"","userId":"7","fileIds":[],"price":1}.
            string jsonParam = "{\"taskId\":\"" + taskInfoList[id].taskId + "\",\"remark\":\"\",\"userId\":\"" + userId + "\",\"fileIds\":[]," + remark.TrimStart('{');
            var postData = new FormUrlEncodedContent(new Dictionary<string, string>()
            {
                { "jsonParam", jsonParam },
                { "manId", userId }
            });
            string url = "http://uat.quote-platform.example/bxtx_manage_v3/v3/modifyQuota.do?jsonpCallback=";
            // Posts on the UI thread and blocks until the reply arrives; the reply is unwrapped
            // the same way as in getTasks.
            string result = httpClient.PostAsync(url, postData).Result.Content.ReadAsStringAsync().Result;
            result = result.TrimStart('(').TrimEnd(')');
            if (result.StartsWith("{"))
            {
                JObject json = JObject.Parse(result);
                // Only code "0" counts as success; any other reply, parsed or not, is shown raw.
                if (json["code"].ToString() == "0")
                {
                    if (MessageBox.Show(this, "提交报价任务成功! \r\n\r\n是否跳转到 [人工报价] 页面报价?", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        gotoTaskCenter(taskInfoList[id].taskId);
                    }
                }
                else
                {
                    MessageBox.Show(this, "提交失败:" + result, "提示");
                }
            }
            else
            {
                MessageBox.Show(this, "提交失败:" + result, "提示");
            }
        }

        /// <summary>
        /// 转到人工报价, 直接报价
        /// </summary>
        /// <param name="taskId"></param>
        void gotoTaskCenter(string taskId)
        {
            // Hands the task to the window whose handle the WCF service returns; a zero handle
            // skips everything.
            IntPtr handle = WcfServer.GetSevice().GetInsuranceBrowserHandle();
            if (handle != IntPtr.Zero)
            {
                // When that window is not this one, this form is minimized and the other is
                // maximized before the message is sent.
                if (this.Handle != handle)
                {
                    WindowsApi.ShowWindow(this.Handle, WindowsApi.SW_SHOWMINIMIZED); //关闭自己
                    WindowsApi.ShowWindow(handle, (int)WindowsApi.ShowCommands.SW_SHOWMAXIMIZED); //打开别人
                }
                // cData counts the bytes of taskId in Encoding.Default plus one for a terminating
                // zero, so "T100" gives 5.
                int len = Encoding.Default.GetBytes(taskId).Length;
                WindowsApi.COPYDATASTRUCT copyDataStruct;
                copyDataStruct.dwData = (IntPtr)20171201;
                copyDataStruct.lpData = taskId;
                copyDataStruct.cData = len + 1;
                WindowsApi.SendMessage((int)handle, WindowsApi.WM_COPYDATA, 0, ref copyDataStruct);
            }
        }

        /// <summary>
        /// e.Row is the row's position; the task index comes from the row's first cell. DoEvents
        /// lets the status text paint before submit blocks. Any exception from submit is shown, and
        /// the label is cleared in every case.
        /// </summary>
        private void table1_CellButtonClicked(object sender, CellButtonEventArgs e)
        {
            try
            {
                lbState.Text = "正在提交...";
                Application.DoEvents();
                submit(int.Parse(table1.TableModel.Rows[e.Row].Cells[0].Text));
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, ex.Message, "提示");
            }
            lbState.Text = "";
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Uses the first task, so taskInfoList must already be filled and non-empty or this
            // throws.
            gotoTaskCenter(taskInfoList[0].taskId);
        }
    }
}

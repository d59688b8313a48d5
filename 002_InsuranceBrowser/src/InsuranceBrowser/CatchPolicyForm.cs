/*
 * Runs a docked form that logs in to an account through an ICatchPolicy and uploads the policy
 * data it fetches to the server service. Three cascading combo boxes pick company, channel and
 * account; choosing an account fills insCompInfo, builds the matching ICatchPolicy and logs it in
 * on a worker thread. Policies are then fetched one at a time by typed number, or as table rows
 * filled by a query or an Excel import, and each fetch is sent through the lazily built Service
 * together with a BaoDanInfoExt taken from a SubmitWinForCatch dialog. Slow work runs on
 * background threads under an overlay, and the overlay's isLoading flag keeps the form from
 * closing meanwhile.
 */
using InsuranceBrowser.CatchPolicy;
using InsuranceHelper;
using InsuranceHelper.CatchPolicy;
using InsuranceHelper.Database;
using InsuranceHelper.WebReference;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using XPTable.Models;

namespace InsuranceBrowser
{
    public partial class CatchPolicyForm : DockContent
    {
        /// <summary>
        /// Overlay that covers the whole form during slow work. It is created on the first
        /// ShowLayer call and then only shown and hidden.
        /// </summary>
        private MyOpaqueLayer m_OpaqueLayer;
        /// <summary>
        /// Set by ShowLayer and cleared by HideLayer. CatchPolicyForm_FormClosing cancels closing
        /// while it is true.
        /// </summary>
        private bool isLoading = false;

        /// <summary>
        /// Used only by lbImport_LinkClicked to try opening the chosen file before reading it.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr _lopen(string lpPathName, int iReadWrite);

        /// <summary>
        /// Closes the handle that _lopen returned, so the FileStream that follows can open the
        /// file.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// Captured from MyApplication when the form is constructed. initCbCompany filters it into
        /// compList.
        /// </summary>
        private InsuranceHelper.WebReference.compAndChannelResponse[] compResponses = MyApplication.CompAndChannelResponse;
        /// <summary>
        /// Holds the same entries as cbCompany.Items, in the same order, so a combo index is also a
        /// list index. initCbCompany rebuilds both together.
        /// </summary>
        private List<InsuranceHelper.WebReference.compAndChannelResponse> compList;
        /// <summary>
        /// Channels of the selected company, filled alongside cbChannel.Items. initCbAccount reads
        /// channels from compList rather than from this list.
        /// </summary>
        private List<InsuranceHelper.WebReference.channelResponse> channelList;

        /// <summary>
        /// The active implementation for the selected account. It is null until an account is
        /// chosen, and it is closed and cleared whenever company, channel or account changes. Every
        /// upload handler reads it.
        /// </summary>
        private ICatchPolicy catchPolicy;
        /// <summary>
        /// Settings of the selected company, channel and account. CbAccount_SelectedIndexChanged
        /// replaces it, the upload dialogs receive it as compInfo, and pure-data uploads copy its
        /// fields.
        /// </summary>
        private InsCompInfo insCompInfo = new InsCompInfo();

        /// <summary>
        /// Accounts of the selected channel that have an accountName, kept index for index with
        /// cbAccount.Items.
        /// </summary>
        private List<InsuranceHelper.WebReference.insurDetailInfo> detailList = new List<InsuranceHelper.WebReference.insurDetailInfo>();

        public CatchPolicyForm()
        {
            InitializeComponent();
        }

        private void CatchPolicyForm_Load(object sender, EventArgs e)
        {
            // The company list comes first, because every later step indexes compList through
            // cbCompany.SelectedIndex.
            this.initCbCompany();
            // The pure-data upload link appears only when the logged-in user's pureDataUpload flag
            // is set.
            this.lbsubmitOnlyData.Visible = MyApplication.UserInfo.pureDataUpload;

            // Shows today's date in the picker's own format, "yyyy-MM-dd" as set in the designer.
            this.tbDatetime.Text = DateTime.Now.ToString(this.tbDatetime.Format);
            // Column definitions are built once here. Later steps swap in new TableModel instances
            // but keep this ColumnModel.
            this.initTableHeader();
        }

        private void initCbCompany()
        {
            // Clearing cbCompany.Items before rebuilding compList keeps the two aligned even if
            // this runs again.
            this.cbCompany.Items.Clear();
            this.compList = new List<InsuranceHelper.WebReference.compAndChannelResponse>();
            foreach (InsuranceHelper.WebReference.compAndChannelResponse item in this.compResponses)
            {
                // Only entries whose iconCode is one of these three codes are offered. Any other
                // entry in compResponses never reaches the combo box.
                if (item.iconCode == "pa" || item.iconCode == "tpy" || item.iconCode == "zbtf")
                {
                    this.compList.Add(item);
                    this.cbCompany.Items.Add(item.compName);
                }
            }
        }

        private void CbCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.initCbChannel();
        }

        private void initCbChannel()
        {
            // Changing the company invalidates both lower levels, so the channel and account
            // choices are emptied and unselected first.
            this.cbChannel.Items.Clear();
            this.cbAccount.Items.Clear();
            this.cbChannel.SelectedIndex = -1;
            this.cbAccount.SelectedIndex = -1;

            // A policy object already logged in for the old selection is closed and dropped, and
            // the result table hidden, so no upload can use the previous account.
            if (this.catchPolicy != null)
            {
                this.catchPolicy.Close();
                this.catchPolicy = null;
                this.plTable.Visible = false;
            }

            int index = this.cbCompany.SelectedIndex;

            // When no company is selected, cbChannel stays empty.
            if (index < 0)
            {
                return;
            }

            // Rebuilt from the chosen company's channelList in the same order as cbChannel.Items.
            this.channelList = new List<InsuranceHelper.WebReference.channelResponse>();
            foreach (InsuranceHelper.WebReference.channelResponse item in this.compList[index].channelList)
            {
                this.channelList.Add(item);
                this.cbChannel.Items.Add(item.channelName);
            }

            // With exactly one channel it is selected automatically. That raises
            // CbChannel_SelectedIndexChanged and fills the accounts without a user click.
            if (this.compList[index].channelList.Length == 1)
            {
                this.cbChannel.SelectedIndex = 0;
            }
        }

        private void CbChannel_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.initCbAccount();
        }


        private void initCbAccount()
        {
            // A new channel invalidates the account level, so the accounts are cleared before the
            // policy object is closed.
            this.cbAccount.Items.Clear();
            this.cbAccount.SelectedIndex = -1;

            if (this.catchPolicy != null)
            {
                this.catchPolicy.Close();
                this.catchPolicy = null;
                this.plTable.Visible = false;
            }

            int index = this.cbChannel.SelectedIndex;

            // Both the channel and the company must be selected, since the detail array is reached
            // through both indexes.
            if (index < 0)
            {
                return;
            }

            int compIndex = this.cbCompany.SelectedIndex;
            if (compIndex < 0)
            {
                return;
            }

            InsuranceHelper.WebReference.insurDetailInfo[] details = compList[compIndex].channelList[index].detail;
            // A channel with no detail array leaves cbAccount empty, and no policy object is
            // created.
            if (details == null)
            {
                return;
            }

            // This list and cbAccount.Items are filled together, skipping the same entries, so
            // accountIndex in CbAccount_SelectedIndexChanged addresses the right detail. For
            // example, details [A, B with null accountName, C] give combo items 0 = A and 1 = C.
            this.detailList = new List<InsuranceHelper.WebReference.insurDetailInfo>();
            foreach (InsuranceHelper.WebReference.insurDetailInfo item in details)
            {
                // Details without an accountName are left out of both lists.
                if (item.accountName != null)
                {
                    this.cbAccount.Items.Add(item.urlName + " - " + item.accountName);
                    this.detailList.Add(item);
                }
            }

            // A single account is selected automatically, which starts the login through
            // CbAccount_SelectedIndexChanged.
            if (this.cbAccount.Items.Count == 1)
            {
                this.cbAccount.SelectedIndex = 0;
            }
        }

        private void CbAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reset first, so an incomplete selection leaves an empty InsCompInfo rather than the
            // previous account's settings.
            this.insCompInfo = new InsCompInfo();

            int channelIndex = this.cbChannel.SelectedIndex;
            if (channelIndex < 0)
            {
                return;
            }

            int compIndex = this.cbCompany.SelectedIndex;

            if (compIndex < 0)
            {
                return;
            }

            int accountIndex = this.cbAccount.SelectedIndex;
            if (accountIndex < 0)
            {
                return;
            }

            // Company-level fields come from compList, and the channel from its channelList at the
            // channel index. The account fields below come from detailList.
            this.insCompInfo.OriginalClientCode = this.compList[compIndex].iconCode;
            this.insCompInfo.CompId = this.compList[compIndex].compId;
            this.insCompInfo.CompName = this.compList[compIndex].compName;
            this.insCompInfo.HasBkNo = this.compList[compIndex].hasBkNo;
            this.insCompInfo.HasBzNo = this.compList[compIndex].hasBzNo;
            this.insCompInfo.HasFpNo = this.compList[compIndex].hasFpNo;
            this.insCompInfo.HasYsNo = this.compList[compIndex].hasYsNo;
            this.insCompInfo.ItemMatchType = this.compList[compIndex].itemMatchType;
            this.insCompInfo.ChannelId = this.compList[compIndex].channelList[channelIndex].channelId;
            this.insCompInfo.ChannelName = this.compList[compIndex].channelList[channelIndex].channelName;
            this.insCompInfo.AccountInfo = new AccountInfo
            {
                UserName = this.detailList[accountIndex].username,
                Password = this.detailList[accountIndex].password,
                MacAddress = this.detailList[accountIndex].macAddr
            };
            // ClientCode comes from the account detail, not from the company's iconCode. It is
            // this value that picks the implementation below, while the iconCode is kept as
            // OriginalClientCode.
            this.insCompInfo.ClientCode = this.detailList[accountIndex].clientCode;

            this.insCompInfo.CompUrl = this.detailList[accountIndex].compUrls;

            // The proxy is set as "ip:port" only when both parts are non-empty. Otherwise Proxy
            // keeps its default.
            if (!string.IsNullOrEmpty(this.detailList[accountIndex].proxyIp) && !string.IsNullOrEmpty(this.detailList[accountIndex].port))
            {
                this.insCompInfo.Proxy = this.detailList[accountIndex].proxyIp + ":" + this.detailList[accountIndex].port;
            }

            // Any earlier policy object is closed before the new one is created, so at most one is
            // held.
            if (this.catchPolicy != null)
            {
                this.catchPolicy.Close();
                this.catchPolicy = null;
            }
            // The old rows are disposed and an empty model put in place, and the select-all box is
            // cleared, since rows from another account cannot be uploaded with this one.
            if (this.table.TableModel != null)
            {
                this.table.TableModel.Dispose();
            }
            this.table.TableModel = new TableModel();
            this.plTable.Visible = this.cbAllSelect.Checked = false;

            // Three client codes map to the three ICatchPolicy implementations. Any other code
            // shows a message and leaves catchPolicy null, which makes the query, submit and
            // import handlers return at once.
            if (this.insCompInfo.ClientCode == "pa")
            {
                this.catchPolicy = new Pingan();
            }
            else if (this.insCompInfo.ClientCode == "tpy")
            {
                this.catchPolicy = new Taipingyang();
            }
            else if (this.insCompInfo.ClientCode == "zbtf")
            {
                this.catchPolicy = new Renbao();
            }
            else
            {
                MessageBox.Show("暂不支持, 敬请期待!");
                return;
            }

            // The overlay goes up before the login thread starts and comes down on both the
            // success and the failure path.
            this.ShowLayer();

            Thread thread = new Thread(() =>
            {
                try
                {
                    // ParentForm and InsCompInfo are set on the UI thread, and Invoke waits for
                    // that before Login runs, so Login always sees both values.
                    this.Invoke(new Action(() =>
                    {
                        this.catchPolicy.ParentForm = this;
                        this.catchPolicy.InsCompInfo = this.insCompInfo;
                    }));
                    this.catchPolicy.Login();
                    this.HideLayer();
                }
                catch (Exception ex)
                {
                    this.HideLayer();
                    // The failure message is posted to the UI thread so the worker can end without
                    // waiting for the message box.
                    this.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show(this, "登录异常: \r\n详情: " + ex.Message, "提示");
                    }));
                }
            })
            {
                // A background thread does not keep the process alive if the application exits
                // during login.
                IsBackground = true
            };
            thread.Start();
        }

        private void initComboboxOne(Dictionary<string, string> list)
        {

        }

        private void btQuery_Click(object sender, EventArgs e)
        {
            // Nothing is queried until an account has been chosen and its policy object created.
            if (this.catchPolicy == null)
            {
                return;
            }
            // Clearing PolicyNoList drops any numbers from an earlier Excel import before the
            // query runs.
            this.catchPolicy.PolicyNoList = null;
            this.ShowLayer();
            // The table is hidden and emptied before the query. tableSizeChange shows it again
            // only when rows were added.
            this.plTable.Visible = this.cbAllSelect.Checked = false;
            if (this.table.TableModel != null)
            {
                this.table.TableModel.Dispose();
            }
            this.table.TableModel = new TableModel();
            this.table.HeaderRenderer = new XPTable.Renderers.XPHeaderRenderer();

            // An exception from QueryPolicyList is shown. The table is resized and the overlay
            // hidden whatever the outcome.
            Thread thread = new Thread(() =>
            {
                try
                {
                    this.catchPolicy.QueryPolicyList(null);
                }
                catch (Exception ex)
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show(this, "查询异常: \r\n详情: " + ex.Message, "提示");
                    }));
                }
                this.tableSizeChange();
                this.HideLayer();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void initTableData(List<PolicyItem> list)
        {
            // The old model is disposed and a fresh one set, so rows never accumulate across
            // calls.
            if (this.table.TableModel != null)
            {
                this.table.TableModel.Dispose();
                this.table.TableModel = null;
            }
            this.table.TableModel = new TableModel();

            // A 1-based serial number for the first column. The first item gets 1.
            int i = 0;
            foreach (var item in list)
            {
                i++;
                // The checkbox cell carries the PolicyItem in its Data, so the row keeps its
                // source item.
                Cell cell = new Cell(null, false);
                cell.Data = item;
                Cell last = new Cell("上传");
                last.ForeColor = Color.SteelBlue;
                last.Editable = false;
                // InsuranceType "0" shows "商业" and "1" shows "交强". Any other value leaves the
                // column empty, and table_CellClick then sets no type on the dialog.
                string insuranceType = "";
                if (item.InsuranceType == "0")
                {
                    insuranceType = "商业";
                }
                else if (item.InsuranceType == "1")
                {
                    insuranceType = "交强";
                }

                // Cell order must match the nine columns from initTableHeader: serial, check,
                // policy number, car number, customer, type, time, upload action and status. The
                // click, hover and batch handlers address cells by these positions.
                table.TableModel.Rows.Add(new Row(new Cell[]
                {
                            new Cell(i),
                            cell,
                            new Cell(item.PolicyNo),
                            new Cell(item.CarNo),
                            new Cell(item.Customer),
                            new Cell(insuranceType),
                            new Cell(item.OperationTime),
                            last,
                            new Cell("")
                }));
            }
            this.table.HeaderRenderer = new XPTable.Renderers.XPHeaderRenderer();
            // 21 pixels per row matches the figure that tableSizeChange and the batch scroll
            // checks use to turn row counts into heights.
            this.table.TableModel.RowHeight = 21;
            this.table.EndUpdate();
        }

        private void initTableHeader()
        {
            // The widths of the nine columns add up to 50+50+150+80+80+60+100+60+100 = 730, just
            // under the 734-pixel table set in the designer.
            NumberColumn column1 = new NumberColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "序号",
                Width = 50
            };
            // The checkbox column marks rows for shared or batch upload. With Selectable false,
            // clicking it does not select the row.
            CheckBoxColumn column2 = new CheckBoxColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                DrawText = false,
                Text = "选择",
                Width = 50,
                Selectable = false
            };
            TextColumn column3 = new TextColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "保单号",
                Width = 150
            };
            TextColumn column4 = new TextColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "车牌号",
                Width = 80
            };
            TextColumn column5 = new TextColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "被保险人",
                Width = 80
            };
            TextColumn column6 = new TextColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "险别",
                Width = 60
            };
            TextColumn column7 = new TextColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "录单日期",
                Width = 100
            };
            TextColumn column8 = new TextColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "操作",
                Width = 60
            };
            TextColumn column9 = new TextColumn
            {
                Alignment = XPTable.Models.ColumnAlignment.Center,
                Text = "状态",
                Width = 100
            };
            this.table.ColumnModel = new XPTable.Models.ColumnModel(new XPTable.Models.Column[]
            {
                column1,column2,column3,column4,column5,column6,column7,column8
                ,column9
            });
        }

        /// <summary>
        /// A click on column 7 uploads that one row on a worker thread. A click on column 8 shows
        /// the log stored in that row's status cell.
        /// </summary>
        private void table_CellClick(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            if (e.Column == 7)
            {
                // The first cell's Tag is the position that QueryPolicyDetail expects. Imported
                // rows set it to the row's index in the policy number list.
                int i = (int)this.table.TableModel.Rows[e.Row].Cells[0].Tag;
                Cell stateCell = this.table.TableModel.Rows[e.Row].Cells[8];
                // Black marks the status cell as in progress, replacing a green or red colour left
                // by an earlier attempt.
                stateCell.ForeColor = Color.Black;

                SubmitWinForCatch win = new SubmitWinForCatch(this.insCompInfo.ClientCode);
                string insuranceType = this.table.TableModel.Rows[e.Row].Cells[5].Text;
                // The type text of column 5 sets the dialog's InsuranceType: text containing "商"
                // gives "0" and text containing "交" gives "1". Any other text leaves it unset.
                if (insuranceType.Contains("商"))
                {
                    win.InsuranceType = "0";
                }
                else if (insuranceType.Contains("交"))
                {
                    win.InsuranceType = "1";
                }

                win.compInfo = this.insCompInfo;
                win.ShowDialog();
                InsuranceHelper.Database.BaoDanInfoExt extinfo;
                // Cancelling the dialog stops the upload before anything is fetched.
                if (win.DialogResult == DialogResult.OK)
                {
                    extinfo = win.BaoDanInfoExt;
                }
                else
                {
                    return;
                }

                ShowLayer();
                Thread thread = new Thread(() =>
                {
                    // The status cell is updated from the worker thread while the overlay is up.
                    stateCell.Text = "正在获取数据";
                    string err = "";
                    CatchResultData data = null;
                    try
                    {
                        data = this.catchPolicy.QueryPolicyDetail(i);
                    }
                    catch (Exception ex)
                    {
                        err = ex.Message;
                    }
                    // A null result, whether returned or caused by an exception, marks the row
                    // failed and stores the exception text, which may be empty, as the row's log.
                    if (data == null)
                    {
                        stateCell.Text = "失败";
                        stateCell.Data = "数据获取为空:" + err;
                        HideLayer();
                        return;
                    }

                    // The type reported by the fetched data overrides whatever the dialog held
                    // before the ext info is serialized.
                    extinfo.insuranceType = data.InsuranceType;
                    string bdjson = JsonConvert.SerializeObject(extinfo);
                    stateCell.Text = "正在上传数据";
                    commonResponse response = null;
                    try
                    {
                        // A failed save is repeated once with the same arguments. A second failure
                        // becomes the answer's message, so the row shows it as failed.
                        response = this.Service.save(data.WebData, data.Html, bdjson);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            response = this.Service.save(data.WebData, data.Html, bdjson);
                        }
                        catch (Exception retryEx)
                        {
                            response = new commonResponse { message = retryEx.Message };
                        }
                    }

                    // The log puts the server message first, then many blank lines, then the raw
                    // HTML, the fetched data and the ext JSON, each after a header line. Column 8
                    // clicks show this text through MsgBox.
                    string msg = response.message + "\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n"
                        + "其他信息\r\n"
                        + "====================HTML===================\r\n"
                        + data.Html + "\r\n\r\n\r\n\r\n\r\n\r\n"
                        + "====================DATA===================\r\n"
                        + data.WebData + "\r\n\r\n\r\n\r\n\r\n\r\n"
                        + "====================BaoDanInfoExt===================\r\n"
                        + bdjson;
                    stateCell.Data = msg;

                    // A reposecode of 1 counts as success. Any other code, including the default
                    // of an answer built from a retry exception, is a failure.
                    if (response.reposecode == 1)
                    {
                        stateCell.Text = "成功";
                        stateCell.ForeColor = Color.Green;
                        
                    }
                    else
                    {
                        stateCell.Text = "失败";
                        stateCell.ForeColor = Color.Red;
                        // Only failures open the log dialog at once. A success shows just the
                        // green status.
                        this.BeginInvoke(new Action(() =>
                        {
                            new CatchPolicy.MsgBox
                            {
                                Msg = msg,
                                Remark = this.insCompInfo.CompName
                            }.ShowDialog();
                        }));
                    }
                    HideLayer();
                });
                thread.IsBackground = true;
                thread.Start();
            }
            else if (e.Column == 8)//操作日志
            {
                // Data holds the last log text for the row. It is null if the row was never
                // uploaded, and the dialog then gets a null message.
                string msg = this.table.TableModel.Rows[e.Row].Cells[8].Data as string;

                new CatchPolicy.MsgBox
                {
                    Msg = msg,
                    Remark = this.insCompInfo.CompName
                }.ShowDialog();
            }
        }

        private void table1_CellMouseEnter(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            // Column 7 holds the "上传" action. It turns dark red under the mouse, and leaving
            // restores the SteelBlue it was created with.
            if (e.Column == 7)
            {
                e.Cell.ForeColor = Color.DarkRed;
            }
        }

        private void table1_CellMouseLeave(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            if (e.Column == 7)
            {
                e.Cell.ForeColor = Color.SteelBlue;
            }
        }

        /// <summary>
        /// Uploads one policy found by the number typed in tbPolicy, reporting progress in lbState
        /// rather than in a table row.
        /// </summary>
        private void btSubmit_Click(object sender, EventArgs e)
        {
            if (this.catchPolicy == null)
            {
                return;
            }
            this.lbState.Visible = true;
            InsuranceHelper.Database.BaoDanInfoExt extinfo;

            // The dialog collects the BaoDanInfoExt sent along with the data. Without OK nothing
            // is fetched.
            SubmitWinForCatch win = new SubmitWinForCatch(this.insCompInfo.ClientCode);
            win.compInfo = this.insCompInfo;
            win.ShowDialog();
            if (win.DialogResult == DialogResult.OK)
            {
                extinfo = win.BaoDanInfoExt;
            }
            else
            {
                return;
            }
            this.lbState.Text = "正在获取数据";
            CatchResultData data = null;
            this.ShowLayer();
            Thread thread = new Thread(() =>
            {
                try
                {
                    string err = "";
                    try
                    {
                        // The typed policy number is trimmed before the lookup.
                        data = this.catchPolicy.QueryPolicyDetailByNo(this.tbPolicy.Text.Trim());
                    }
                    catch (Exception ex)
                    {
                        err = ex.Message;
                    }
                    // An empty result clears the status label and shows the exception text, if
                    // any, to the user.
                    if (data == null)
                    {
                        this.BeginInvoke(new Action(() =>
                        {
                            this.lbState.Text = "";
                            MessageBox.Show(this, "获取数据为空:" + err, "提示");
                        }));
                        this.HideLayer();
                        return;
                    }
                    extinfo.insuranceType = data.InsuranceType;
                    string bdjson = JsonConvert.SerializeObject(extinfo);
                    // Status text changes are posted to the UI thread because this code runs on
                    // the worker.
                    this.BeginInvoke(new Action(() => this.lbState.Text = "正在上传数据"));
                    commonResponse response = null;
                    try
                    {
                        response = this.Service.save(data.WebData, data.Html, bdjson);
                    }
                    catch (Exception ex)
                    {
                        // The save is tried once more. If that also throws, the outer catch shows
                        // the exception.
                        response = this.Service.save(data.WebData, data.Html, bdjson);
                    }
                    // The status label is hidden once the save has returned, before the result
                    // dialog opens.
                    this.BeginInvoke(new Action(() => this.lbState.Visible = false));

                    string msg = response.message + "\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n" +
                        "其他信息\r\n" +
                        "====================HTML===================\r\n" +
                        data.Html + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                        "====================DATA===================\r\n" +
                        data.WebData + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                        "====================BaoDanInfoExt===================\r\n" +
                        bdjson;
                    // The label and this dialog belong to the UI thread, as on the error paths.
                    this.BeginInvoke(new Action(() => new InsuranceBrowser.CatchPolicy.MsgBox()
                    {
                        Msg = ((response.reposecode == 1) ? "上传成功\r\n" : "上传失败\r\n") + msg,
                        Remark = this.insCompInfo.CompName
                    }.ShowDialog(this)));
                }
                catch (Exception ex)
                {
                    // An exception raised anywhere in the worker is shown in a message box, and
                    // the overlay is then hidden below.
                    this.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("异常: " + ex.Message, "提示");
                    }));
                }
                this.HideLayer();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Uploads exactly two checked rows that share a car number as one combined record through
        /// saveMore. This runs on the UI thread without the overlay.
        /// </summary>
        private void lbGongbaoSubmit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            int count = 0;
            List<int> indexs = new List<int>();
            int index = 0;
            // Indexes of checked rows are collected in row order. The loop stops after a third
            // checked row, so count 3 means "more than two".
            foreach (Row row in this.table.TableModel.Rows)
            {
                if (row.Cells[1].Checked)
                {
                    indexs.Add(index);
                    count++;
                    if (count > 2)
                    {
                        break;
                    }
                }
                index++;
            }

            // Zero, one, or three or more checked rows are all refused with the same message.
            if (count != 2)
            {
                MessageBox.Show("请选择两张保单");
                return;
            }


            // Column 3 holds the car number. Imported rows leave it empty, so two imported rows
            // always pass this check.
            if (this.table.TableModel.Rows[indexs[0]].Cells[3].Text != this.table.TableModel.Rows[indexs[1]].Cells[3].Text)
            {
                MessageBox.Show("所选择的两张保单车牌不一致");
                return;
            }

            SubmitWinForCatch win = new SubmitWinForCatch(this.insCompInfo.ClientCode);
            // IsGongbao tells the dialog this is a shared upload.
            win.IsGongbao = true;
            win.compInfo = this.insCompInfo;
            win.ShowDialog();
            InsuranceHelper.Database.BaoDanInfoExt extinfo;
            if (win.DialogResult == DialogResult.OK)
            {
                extinfo = win.BaoDanInfoExt;
            }
            else
            {
                return;
            }


            // Both status cells show the same progress text and, later, the same result and log.
            Cell stateCell = this.table.TableModel.Rows[indexs[0]].Cells[8];
            Cell stateCell2 = this.table.TableModel.Rows[indexs[1]].Cells[8];
            stateCell.ForeColor = stateCell2.ForeColor = Color.Black;

            stateCell.Text = stateCell2.Text = "正在获取数据";
            CatchResultData data = null;
            CatchResultData data2 = null;
            string err = "";
            // Both fetches share one try, so if the first throws the second is not attempted.
            // Either way a null result marks both rows failed with the same log.
            try
            {
                data = this.catchPolicy.QueryPolicyDetail((int)this.table.TableModel.Rows[indexs[0]].Cells[0].Tag);
                data2 = this.catchPolicy.QueryPolicyDetail((int)this.table.TableModel.Rows[indexs[1]].Cells[0].Tag);
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            if (data == null || data2 == null)
            {
                stateCell.Text = "失败";
                stateCell2.Text = "失败";
                stateCell.Data = "获取数据为空" + err;
                stateCell2.Data = "获取数据为空" + err;
                return;
            }

            // Unlike the single uploads, insuranceType on the ext info is not replaced here. The
            // JSON carries whatever the dialog set.
            string bdjson = JsonConvert.SerializeObject(extinfo);
            try
            {
                stateCell.Text = stateCell2.Text = "正在上传数据";
                commonResponse response = null;
                // The row whose data type is "0" is passed first when it is the first checked row;
                // otherwise the second row's payload goes first. For example, first row type "1"
                // and second row type "0" send the second row's WebData and Html first.
                if (data.InsuranceType == "0")
                {
                    response = this.Service.saveMore(data.WebData, data2.WebData
                        , data.Html, data2.Html, bdjson);
                }
                else
                {
                    response = this.Service.saveMore(data2.WebData, data.WebData,
                        data2.Html, data.Html, bdjson);
                }

                if (response.reposecode == 1)
                {
                    stateCell.Text = "成功";
                    stateCell.ForeColor = Color.Green;

                    stateCell2.Text = "成功";
                    stateCell2.ForeColor = Color.Green;

                    // Only a successful combined upload unchecks the two rows. After a failure
                    // they stay checked for another try.
                    this.table.TableModel.Rows[indexs[0]].Cells[1].Checked = false;
                    this.table.TableModel.Rows[indexs[1]].Cells[1].Checked = false;
                    stateCell.Data = response.message + "\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n" +
                        "其他信息\r\n" + data.InsuranceType +
                        "====================HTML===================\r\n" +
                        data.Html + "\r\n\r\n\r\n\r\n\r\n\r\n"
                        + "====================DATA===================\r\n" +
                        data.WebData + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                        data2.InsuranceType +
                        "====================HTML===================\r\n" +
                        data2.Html + "\r\n\r\n\r\n\r\n\r\n\r\n"
                        + "====================DATA===================\r\n" +
                        data2.WebData +
                        "====================BaoDanInfoExt===================\r\n" +
                        bdjson;
                }
                else
                {
                    stateCell.Text = "失败";
                    stateCell.ForeColor = Color.Red;
                    stateCell2.Text = "失败";
                    stateCell2.ForeColor = Color.Red;

                    string msg = response.message + "\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n" +
                        "其他信息\r\n" + data.InsuranceType +
                        "====================HTML===================\r\n" +
                        data.Html + "\r\n\r\n\r\n\r\n\r\n\r\n"
                        + "====================DATA===================\r\n" +
                        data.WebData + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                        data2.InsuranceType +
                        "====================HTML===================\r\n" +
                        data2.Html + "\r\n\r\n\r\n\r\n\r\n\r\n"
                        + "====================DATA===================\r\n" +
                        data2.WebData +
                        "====================BaoDanInfoExt===================\r\n" +
                        bdjson;

                    // Both rows receive the same log, which lists both policies' data.
                    stateCell.Data = stateCell2.Data = msg;
                }
            }
            catch (Exception ex)
            {
                stateCell.Text = "失败";
                stateCell.ForeColor = Color.Red;
                stateCell2.Text = "失败";
                stateCell2.ForeColor = Color.Red;
                string msg = ex.Message + "\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n" +
                          "其他信息\r\n" + data.InsuranceType +
                          "====================HTML===================\r\n" +
                          data.Html + "\r\n\r\n\r\n\r\n\r\n\r\n"
                          + "====================DATA===================\r\n" +
                          data.WebData + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                          data2.InsuranceType +
                          "====================HTML===================\r\n" +
                          data2.Html + "\r\n\r\n\r\n\r\n\r\n\r\n"
                          + "====================DATA===================\r\n" +
                          data2.WebData +
                          "====================BaoDanInfoExt===================\r\n" +
                          bdjson;
                stateCell.Data = stateCell2.Data = msg;
            }
        }

        /// <summary>
        /// Uploads every checked row one after another on a worker thread, each with its own fetch
        /// and save but with one shared dialog result.
        /// </summary>
        private void lbAllSubmit_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SubmitWinForCatch win = new SubmitWinForCatch(this.insCompInfo.ClientCode);
            win.IsAll = true;
            win.compInfo = this.insCompInfo;
            // The dialog is shown with IsAll set, and its result is checked only inside the
            // thread. A cancel still shows the overlay briefly and then restores sorting.
            win.ShowDialog();
            // Sorting is turned off while the loop walks the rows, so a header click cannot
            // reorder them mid-batch. sort(true) at the end turns it back on.
            sort(false);

            this.ShowLayer();
            // The visible height for rows, measured below the header less 20 pixels. With a
            // 21-pixel row and a header of, say, 20 pixels on the 123-pixel designer table, this
            // is 83, so rows from index 3 on, where 4 × 21 = 84 exceeds 83, scroll the table one
            // step.
            int plHeight = this.table.Height - this.table.HeaderHeight - 20;
            Thread thread = new Thread(() =>
            {

                if (win.DialogResult == DialogResult.OK)
                {
                    InsuranceHelper.Database.BaoDanInfoExt extinfo = win.BaoDanInfoExt;
                    List<CatchResultData> dataList = new List<CatchResultData>();
                    foreach (Row row in this.table.TableModel.Rows)
                    {

                        // Each row past the visible height scrolls the table down one step, so the
                        // row being processed stays in view.
                        if ((row.Index + 1) * 21 > plHeight)
                        {
                            this.scroll();
                        }
                        if (row.Cells[1].Checked)
                        {
                            Cell stateCell = row.Cells[8];
                            // The tooltip tells the user that clicking the status cell opens the
                            // log.
                            stateCell.ToolTipText = "点击查看详情";
                            stateCell.Text = "正在获取数据";
                            stateCell.ForeColor = Color.Black;
                            string err = "";
                            CatchResultData data = null;
                            try
                            {
                                data = this.catchPolicy.QueryPolicyDetail((int)row.Cells[0].Tag);
                            }
                            catch (Exception ex)
                            {
                                err = ex.Message;
                            }
                            // A row whose fetch fails is marked failed and the loop moves on to
                            // the next checked row.
                            if (data == null)
                            {
                                stateCell.Text = "失败";
                                stateCell.Data = "获取数据为空:" + err;
                                continue;
                            }
                            else
                            {
                                // The one extinfo object is shared by all rows, so its
                                // insuranceType is overwritten with each row's type just before
                                // serializing.
                                extinfo.insuranceType = data.InsuranceType;
                                string bdjson = JsonConvert.SerializeObject(extinfo);
                                stateCell.Text = "正在上传数据";
                                commonResponse response = null;
                                try
                                {
                                    response = this.Service.save(data.WebData, data.Html, bdjson);
                                }
                                catch (Exception ex)
                                {
                                    // A second failure marks the row failed, and the batch goes on.
                                    try
                                    {
                                        response = this.Service.save(data.WebData, data.Html, bdjson);
                                    }
                                    catch (Exception retryEx)
                                    {
                                        response = new commonResponse { message = retryEx.Message };
                                    }
                                }

                                if (response.reposecode == 1)
                                {
                                    stateCell.Text = "成功";
                                    stateCell.ForeColor = Color.Green;
                                    // Rows that succeed are unchecked, so running the batch again
                                    // retries only the failures.
                                    row.Cells[1].Checked = false;
                                }
                                else
                                {
                                    stateCell.Text = "失败";
                                    stateCell.ForeColor = Color.Red;
                                }
                                stateCell.Data = response.message + "\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n" +
                                    "其他信息\r\n" +
                                    "====================HTML===================\r\n" +
                                    data.Html + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                                    "====================DATA===================\r\n" +
                                    data.WebData + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                                    "====================BaoDanInfoExt===================\r\n" +
                                    bdjson;
                            }
                        }
                    }
                }
                // Sorting is restored and the overlay hidden whether or not the dialog was
                // confirmed.
                sort(true);
                this.HideLayer();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void cbAllSelect_CheckedChanged(object sender, EventArgs e)
        {
            // Every row's checkbox cell follows the select-all box. Unchecking it clears them all,
            // including rows checked one by one.
            if (cbAllSelect.Checked)
            {
                foreach (Row row in this.table.TableModel.Rows)
                {
                    row.Cells[1].Checked = true;
                }
            }
            else
            {
                foreach (Row row in this.table.TableModel.Rows)
                {
                    row.Cells[1].Checked = false;
                }
            }
        }

        /// <summary>
        /// Backing field for Service, created on first use and then reused.
        /// </summary>
        private InsuranceHelper.WebReference.CompClientServiceImplService _Service;

        private InsuranceHelper.WebReference.CompClientServiceImplService Service
        {
            get
            {
                if (this._Service == null)
                {
                    this._Service = new InsuranceHelper.WebReference.CompClientServiceImplService();
                    // The client gets a new, empty WebProxy instead of keeping its default proxy
                    // setting.
                    this._Service.Proxy = new System.Net.WebProxy();
                    // The endpoint comes from the application's customize settings, read once when
                    // the client is first built.
                    this._Service.Url = MyApplication.CustomizeInfo.ServerUrl;
                }
                return this._Service;
            }
        }

        private void lbImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Import needs a policy object, because the numbers read are handed to it as
            // PolicyNoList.
            if (this.catchPolicy == null)
            {
                return;
            }

            this.openFileDialog.Title = "请选择文件";
            // The filter admits any extension starting with ".xls", such as .xls, .xlsx and .xlsm.
            this.openFileDialog.Filter = "Excel 工作簿(*xls*)|*.xls*";

            string path = null;

            if (this.openFileDialog.ShowDialog() == DialogResult.OK)
            {
                path = this.openFileDialog.FileName;
            }
            else
            {
                return;
            }

            NPOI.SS.UserModel.IWorkbook work = null;
            // A return value of -1 is taken as the file being held by another program, and the
            // import stops with a message.
            IntPtr ptr = _lopen(path, 0x42);
            if (ptr == new IntPtr(-1))
            {
                MessageBox.Show("文件被占用！");
                return;
            }
            // The test handle is closed at once, and the file is then read through a FileStream.
            CloseHandle(ptr);
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // Only ".xls", in any case, is the older binary format for the HSSF reader. Every
                // other extension the filter admits, such as ".XLSX" or ".xlsm", is OOXML for XSSF.
                if (!Path.GetExtension(path).Equals(".xls", StringComparison.OrdinalIgnoreCase))
                {
                    work = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
                }
                else
                {
                    work = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
                }
            }

            if (work == null)
            {
                return;
            }
            // Only the first sheet is read.
            var sheet1 = work.GetSheetAt(0);

            // Imported rows replace whatever the table held before.
            if (this.table.TableModel != null)
            {
                this.table.TableModel.Dispose();
                this.table.TableModel = null;
            }
            this.table.TableModel = new TableModel();
            List<string> list = new List<string>();
            // Row 0 is skipped as a header row. Rows that are missing or have a blank first cell
            // are skipped too. Each kept row's Tag is its position in the policy number list,
            // which is what QueryPolicyDetail later receives.
            for (int i = 1; i <= sheet1.LastRowNum; i++)
            {
                var row = sheet1.GetRow(i);
                if (row == null)
                {
                    continue;
                }
                var cell1 = row.GetCell(0);
                if (cell1 == null || string.IsNullOrWhiteSpace(cell1.ToString()))
                {
                    continue;
                }
                // The cell's string form is taken as the policy number, without trimming.
                string str = row.GetCell(0).ToString();
                list.Add(str);

                // Only the serial, checkbox, policy number and action cells are filled. The serial
                // shows the sheet row number, so rows 1 and 3 around a blank row 2 show 1 and 3
                // but get Tags 0 and 1.
                table.TableModel.Rows.Add(new Row(new Cell[]
                {
                            new Cell(i){Tag = list.Count - 1},
                            new Cell(null,false),
                            new Cell(str),
                            new Cell(""),
                            new Cell(""),
                            new Cell(""),
                            new Cell(""),
                            new Cell("上传")
                            {
                                ForeColor = Color.SteelBlue,
                                Editable = false
                            },
                            new Cell("")
                }));
            }
            // The table panel is shown only when at least one number was read. An all-blank sheet
            // leaves it hidden but still sets an empty PolicyNoList.
            if (list.Count > 0)
            {
                this.plTable.Visible = true;
            }
            // The list handed to catchPolicy holds only the non-blank policy numbers, in sheet
            // order.
            this.catchPolicy.PolicyNoList = list;
            // Resizes the panel to the new row count and shows it.
            tableSizeChange();
        }



        /// <summary>
        /// Turns header sorting on or off for every column at once. The batch handlers call it
        /// around their row loops.
        /// </summary>
        private void sort(bool sortable)
        {
            foreach (Column item in this.table.ColumnModel.Columns)
            {
                item.Sortable = sortable;
            }
        }

        private void lbsubmitOnlyData_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Nothing is uploaded unless the user answers Yes to the confirmation.
            if (MessageBox.Show("确定上传纯数据?", "提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            sort(false);

            // The ext info is built from the application's settings, the logged-in user and the
            // selected company and channel instead of from a dialog. The user fills both the
            // issuing and the entering person fields.
            InsuranceHelper.Database.BaoDanInfoExt extinfo = new InsuranceHelper.Database.BaoDanInfoExt();
            //保单基本信息
            Customize cus = MyApplication.CustomizeInfo;
            extinfo.compCode = cus.CompCode;
            //当前登陆人信息框
            ManInfo user = MyApplication.UserInfo;
            extinfo.userId = user.manId;
            extinfo.userName = user.name;
            extinfo.deptId = user.deptId;
            //出单人
            extinfo.qdyId = user.manId.ToString();
            extinfo.qdyName = user.name;
            //代单人
            extinfo.ddyId = user.manId.ToString();
            extinfo.ddyName = user.name;

            extinfo.companyName = this.insCompInfo.CompName;
            extinfo.companyId = this.insCompInfo.CompId;
            extinfo.clientCode = this.insCompInfo.ClientCode;
            extinfo.channelId = this.insCompInfo.ChannelId;
            extinfo.channelName = this.insCompInfo.ChannelName;

            // The channel combo's text is set to the channel name held in insCompInfo.
            this.cbChannel.Text = this.insCompInfo.ChannelName;
            // A client code of "lpa" is sent as "pa". Any other code is sent unchanged.
            if (extinfo.clientCode == "lpa")
            {
                extinfo.clientCode = "pa";
            }

            this.ShowLayer();
            // Same visible-height figure and scroll rule as in lbAllSubmit_LinkClicked.
            int plHeight = this.table.Height - this.table.HeaderHeight - 20;
            Thread thread = new Thread(() =>
            {
                foreach (Row row in this.table.TableModel.Rows)
                {
                    if ((row.Index + 1) * 21 > plHeight)
                    {
                        this.scroll();
                    }
                    if (row.Cells[1].Checked)
                    {
                        Cell stateCell = row.Cells[8];
                        stateCell.ToolTipText = "点击查看详情";
                        stateCell.Text = "正在获取数据";
                        stateCell.ForeColor = Color.Black;
                        string err = "";
                        CatchResultData data = null;
                        try
                        {
                            data = this.catchPolicy.QueryPolicyDetail((int)row.Cells[0].Tag);
                        }
                        catch (Exception ex)
                        {
                            err = ex.Message;
                        }
                        if (data == null)
                        {
                            stateCell.Text = "失败";
                            stateCell.Data = "获取数据为空:" + err;
                            continue;
                        }
                        else
                        {
                            extinfo.insuranceType = data.InsuranceType;
                            // isPureData "1" marks every record sent from this loop.
                            extinfo.isPureData = "1";
                            string bdjson = JsonConvert.SerializeObject(extinfo);
                            try
                            {
                                stateCell.Text = "正在上传数据";
                                commonResponse response = null;
                                try
                                {
                                    response = this.Service.save(data.WebData, data.Html, bdjson);
                                }
                                catch (Exception ex)
                                {
                                    // The save is tried once more. If that also throws, the catch
                                    // below shows a message box, and the loop goes on with the
                                    // next row, leaving that row's status at "正在上传数据".
                                    response = this.Service.save(data.WebData, data.Html, bdjson);
                                }

                                if (response.reposecode == 1)
                                {
                                    stateCell.Text = "成功";
                                    stateCell.ForeColor = Color.Green;
                                    // Successful rows are unchecked so they are skipped on the
                                    // next run.
                                    row.Cells[1].Checked = false;
                                }
                                else
                                {
                                    stateCell.Text = "失败";
                                    stateCell.ForeColor = Color.Red;
                                }
                                stateCell.Data = response.message + "\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n\r\n" +
                                    "其他信息\r\n" +
                                    "====================HTML===================\r\n" +
                                    data.Html + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                                    "====================DATA===================\r\n" +
                                    data.WebData + "\r\n\r\n\r\n\r\n\r\n\r\n" +
                                    "====================BaoDanInfoExt===================\r\n" +
                                    bdjson;
                            }
                            catch (Exception ex)
                            {
                                this.BeginInvoke(new Action(() =>
                                {
                                    MessageBox.Show("异常: " + ex.Message, "提示");
                                }));
                            }
                        }
                    }
                }
                // Sorting is restored and the overlay hidden after the last row.
                sort(true);
                this.HideLayer();
            });
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        /// 显示遮罩层
        /// </summary>
        protected void ShowLayer()
        {
            // The flag is set before the Invoke, so a close request arriving from here on is
            // refused.
            isLoading = true;
            //遮罩层显示
            this.Invoke(new Action(() =>
            {
                // The overlay is created once, filled over the whole form and brought to the front
                // above all other controls. Later calls only enable and show it.
                if (this.m_OpaqueLayer == null)
                {
                    this.m_OpaqueLayer = new MyOpaqueLayer(125, true);
                    this.Controls.Add(this.m_OpaqueLayer);
                    this.m_OpaqueLayer.Dock = DockStyle.Fill;
                    //必须，使其显示在最顶端
                    this.m_OpaqueLayer.BringToFront();
                }
                this.m_OpaqueLayer.Enabled = true;
                this.m_OpaqueLayer.Visible = true;

            }));
        }
        /// <summary>
        /// 隐藏遮罩层
        /// </summary>
        protected void HideLayer()
        {
            // Cleared before hiding, so the form can be closed again once this returns.
            isLoading = false;
            //遮罩层隐藏
            this.Invoke(new Action(() =>
            {
                // If ShowLayer never ran there is no overlay, and nothing is hidden.
                if (this.m_OpaqueLayer != null)
                {
                    this.m_OpaqueLayer.Enabled = false;
                    this.m_OpaqueLayer.Visible = false;
                }
            }));
        }

        private void CatchPolicyForm_Activated(object sender, EventArgs e)
        {
            // Only when hosted in a MainForm as MDI parent does activation hide the main toolbar
            // and retitle the window. Otherwise nothing changes.
            MainForm form = this.MdiParent as MainForm;
            if (form == null)
            {
                return;
            }
            form.SetToolBarVisible(false);
            form.Text = "保险应用服务平台 - [抓单中心]";
        }

        private void CatchPolicyForm_Deactivate(object sender, EventArgs e)
        {
            MainForm form = this.MdiParent as MainForm;
            if (form == null)
            {
                return;
            }
            // Leaving this form shows the main toolbar again. The title set on activation stays as
            // it was.
            form.SetToolBarVisible(true);
        }

        private void plMethodOne_Click(object sender, EventArgs e)
        {
            this.MethodOneShow();
        }

        private void plMethodTwo_Click(object sender, EventArgs e)
        {
            this.MethodTwoShow();
        }

        /// <summary>
        /// 方式二查询单据
        /// </summary>
        private void MethodTwoShow()
        {
            // lyQuery's visibility doubles as the mode flag: visible means the query mode is on. A
            // second call in the same mode does nothing.
            if (this.lyQuery.Visible)
            {
                return;
            }
            this.lyPolicyNo.Visible = false;

            // The query mode stacks its parts under the first header: a 50-pixel gap, the second
            // header, then the company row, the query row and the table, each 5 pixels apart.
            this.plMethodTwo.Top = this.plMethodOne.Bottom + 50;
            this.lyCompany.Top = this.plMethodTwo.Bottom + 5;
            this.lyQuery.Top = this.lyCompany.Bottom + 5;
            this.lyQuery.Visible = true;
            this.plTable.Top = this.lyQuery.Bottom + 5;

            // The table is hidden on every mode switch and appears again only when tableSizeChange
            // finds rows.
            this.plTable.Visible = false;
        }

        /// <summary>
        /// 方式一输入保单号
        /// </summary>
        private void MethodOneShow()
        {
            // Returns when the number-entry mode is already on, which is when lyQuery is hidden.
            if (!this.lyQuery.Visible)
            {
                return;
            }
            this.lyQuery.Visible = false;

            // Number-entry mode stacks the company row and the number row under the first header,
            // puts the second header 20 pixels below them, and places the table just below the
            // number row.
            this.lyCompany.Top = this.plMethodOne.Bottom + 5;
            this.lyPolicyNo.Top = this.lyCompany.Bottom + 5;
            this.lyPolicyNo.Visible = true;
            this.plMethodTwo.Top = this.lyPolicyNo.Bottom + 20;
            this.plTable.Top = this.lyPolicyNo.Bottom + 5;

            this.plTable.Visible = false;
        }

        /// <summary>
        /// Sizes the table panel to its rows but never past the free space below the active mode's
        /// controls. It is posted with BeginInvoke, so worker threads can call it.
        /// </summary>
        private void tableSizeChange()
        {
            this.BeginInvoke(new Action(() =>
            {
                int count = this.table.TableModel.Rows.Count;
                if (count == 0)
                {
                    // With no rows the panel keeps its current visibility and size.
                    return;
                }
                this.table.TableModel.RowHeight = 21;
                this.table.EndUpdate();
                this.plTable.Visible = true;

                // 21 pixels per row plus 80 for the header and the links below the table. For 3
                // rows that is 143.
                int plHeight = 21 * count + 80;
                // In query mode the panel may reach down to 5 pixels above the form's bottom edge,
                // and it takes the smaller of that space and plHeight.
                if (this.lyQuery.Visible)
                {
                    int flHeight = this.ClientSize.Height - this.lyQuery.Bottom - 5;
                    if (flHeight > plHeight)
                    {
                        this.plTable.Height = plHeight;
                        return;
                    }
                    this.plTable.Height = flHeight;
                }
                else
                {
                    // In number-entry mode the second header must still fit below the table. The
                    // free space therefore also subtracts that header's height plus 10, and the
                    // header is then moved 5 pixels under the table.
                    this.plTable.Top = this.lyPolicyNo.Bottom + 5;
                    int flHeight = this.ClientSize.Height - this.lyPolicyNo.Bottom - 5 - this.plMethodTwo.Height - 10;
                    if (flHeight > plHeight)
                    {
                        this.plTable.Height = plHeight;
                    }
                    else
                    {
                        this.plTable.Height = flHeight;
                    }
                    this.plMethodTwo.Top = this.plTable.Bottom + 5;
                }

            }));
        }

        private void lbMethodOne_Click(object sender, EventArgs e)
        {
            this.MethodOneShow();
        }

        private void lbMethodTwo_Click(object sender, EventArgs e)
        {
            this.MethodTwoShow();
        }

        private void lbShowMethodOne_Click(object sender, EventArgs e)
        {
            this.MethodOneShow();
        }

        private void lbShowMethodTwo_Click(object sender, EventArgs e)
        {
            this.MethodTwoShow();
        }

        /// <summary>
        /// Closing is refused while isLoading is set, that is, between a ShowLayer and its
        /// HideLayer.
        /// </summary>
        private void CatchPolicyForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isLoading)
            {
                MessageBox.Show("正在执行操作, 不可关闭", "提示");
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Moves the table's vertical scroll bar one step down unless it is already at its maximum,
        /// then scrolls the view.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            int v = this.table.vScrollBar.Value;
            int max = this.table.vScrollBar.Maximum;
            if (v < max)
            {
                this.table.vScrollBar.Value++;
                this.table.VerticalScroll(100);
            }
        }

        /// <summary>
        /// Posted to the UI thread so the batch loops can call it from their workers. It does
        /// nothing when the table has no visible scroll bar or the bar is already at its maximum.
        /// </summary>
        private void scroll()
        {
            this.BeginInvoke(new Action(() =>
            {
                if (this.table.vScrollBar.Visible)
                {
                    int v = this.table.vScrollBar.Value;
                    int max = this.table.vScrollBar.Maximum;
                    if (v < max)
                    {
                        this.table.vScrollBar.Value++;
                        this.table.VerticalScroll(100);
                    }
                }
            }));
        }
    }
}

/*
 * Collects barcodes into a list view and a store, and sends them when the user saves. Scanner
 * input arrives in OnGetBarcode, which fills the text box and clicks btnAdd, so it follows the
 * same path as typed input: CheckListView classifies the barcode and btnAdd_Click stores or
 * deletes it to match. When uploadType is 0, saving runs a two-stage asynchronous chain.
 * OnConnectStart subscribes to the network manager and connects, OnConnectNotify starts the upload
 * on success, and OnTransNotify detaches and reports the result; both notifications are marshalled
 * to the UI thread with BeginInvoke. GlobalCache.Instance.IsShowMessageBox is set to true for as
 * long as each message box is open.
 */
using System;
using System.Windows.Forms;

using NLog;
using PDADemo.Config;

namespace PDADemo
{
    /// <summary>
    /// Scan screen: every new barcode is added to the list and stored with ScanForm right away. A
    /// repeated barcode can be deleted from both after a prompt. S2 uploads or hands the data off,
    /// depending on uploadType.
    /// </summary>
    public class ScanView : BaseView
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtBarcode;
        private GradientButton btnAdd;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtCount;
        private System.Windows.Forms.ListView lstView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private GradientButton btnReturn;
        private GradientButton btnUpload;
        /// <summary>
        /// Used only in btnAdd_Click's catch block, to record the exception.
        /// </summary>
        private Logger logger = LogManager.GetLogger("ScanView");
        private System.ComponentModel.IContainer components = null;

        public ScanView()
        {
            InitializeComponent();
            this.SuspendLayout();

            // The ColumnHeader objects created in InitializeComponent are replaced here by
            // ColHeader instances, and only these are added to lstView.
            this.columnHeader1 = new ColHeader("条码", 90, HorizontalAlignment.Left, true);
            this.columnHeader2 = new ColHeader("扫描时间", 120, HorizontalAlignment.Left, true);

            this.lstView.Columns.Add(columnHeader1);
            this.lstView.Columns.Add(columnHeader2);

            this.ResumeLayout(false);

            title = "PDA数据采集演示程序--条码扫描";
            this.acceptScan = true;
        }
        /// <summary>
        /// Returns the index of the first row whose first column equals barcode exactly, or -1 if
        /// there is none. If there is a match and the user confirms deletion, it returns -2, and
        /// the row has already been removed here. Example: with rows A and B, barcode B gives index
        /// 1; Yes removes B and returns -2, while No returns 1, which btnAdd_Click leaves alone.
        /// </summary>
        private int CheckListView(String barcode)
        {
            int curIndex = -1;
            for (int i = 0; i < this.lstView.Items.Count; i++)
            {
                if (this.lstView.Items[i].SubItems[0].Text == barcode)
                {
                    curIndex = i;
                    break;
                }
            }

            if (curIndex != -1)
            {
                GlobalCache.Instance.IsShowMessageBox = true;
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show("条码已经存在，是否要删除？", "确认", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2))
                {
                    this.lstView.Items.RemoveAt(curIndex);
                    curIndex = -2;
                }
                GlobalCache.Instance.IsShowMessageBox = false;
            }
            return curIndex;
        }

        public override void OnLoad()
        {
            // The reset runs only when needClearView is set, and the flag is cleared at once; a
            // load without the flag keeps the existing rows and count.
            if (this.needClearView)
            {
                this.needClearView = false;
                this.txtBarcode.Text = "";
                this.lstView.Items.Clear();
                this.txtCount.Text = "0";
                this.txtBarcode.Focus();
            }
        }

        public override void OnHotKey(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.F11: //S1
                    this.btnReturn.PerformClick();
                    break;
                case System.Windows.Forms.Keys.F12: //S2
                    this.btnUpload.PerformClick();
                    break;
                default:
                    break;
            }
            base.OnHotKey(sender, e);
        }

        public override void OnGetBarcode(string scanStr)
        {
            this.txtBarcode.Text = scanStr;
            // PerformClick sends scanned input through btnAdd_Click, the same path as a typed
            // barcode.
            this.btnAdd.PerformClick();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Empty text skips straight to the count refresh at the end.
            if (!string.IsNullOrEmpty(this.txtBarcode.Text))
            {
                try
                {
                    string barcode = this.txtBarcode.Text;
                    int chkIndex = CheckListView(barcode);
                    // An index of 0 or more is a duplicate the user chose to keep, so neither
                    // branch runs for it.
                    if (-1 == chkIndex)
                    {
                        System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(new String[] { barcode, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });

                        PDADemo.PDAService.ScanFormEntity model = new PDADemo.PDAService.ScanFormEntity();
                        model.Barcode = barcode;
                        model.UserID = LoginUser.LoginUserID;

                        ScanForm.InsertScanForm(model);
                        // Listed only once stored, so a failed insert leaves no row behind.
                        this.lstView.Items.Add(item);
                    }
                    else if (-2 == chkIndex)
                    {
                        // CheckListView has already removed the row, and this removes the stored
                        // record to match.
                        ScanForm.DeleteScanForm(barcode);
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorException("btnAdd_Click()", ex);
                    GlobalCache.Instance.IsShowMessageBox = true;
                    MessageBox.Show("数据处理出现错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    GlobalCache.Instance.IsShowMessageBox = false;
                }
            }
            // The count is refreshed on every path, including empty input and errors; after one
            // delete from three rows it reads 2.
            this.txtCount.Text = this.lstView.Items.Count.ToString();
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            this.parentForm.LoadView(typeof(DefaultMenuView), true, false);
        }

        public void OnConnectStart()
        {
            ParentForm.ShowProgress("正在连接网络...", true);
            // The handler is attached before Connect so that a notification raised during the call
            // is not missed.
            GlobalCache.Instance.NetworkMgr.ConnectNotify += new ConnectNotifyEventHandler(ConnectNotify);
            foreach (Control ctrl in this.Controls)
            {
                // Controls stay disabled until OnConnectNotify or OnTransNotify sees a final
                // result, so no second upload can be started from them meanwhile.
                ctrl.Enabled = false;
            }

            GlobalCache.Instance.NetworkMgr.Connect(NetworkManager.ConnectType);
        }

        public void ConnectNotify(object sender, ConnectNotifyEventArgs e)
        {
            // Notifications may come from another thread; BeginInvoke queues OnConnectNotify on
            // the UI thread without waiting for it to run.
            if (this.InvokeRequired)
            {
                object[] args = { sender, e };
                this.BeginInvoke(new ConnectNotifyEventHandler(OnConnectNotify), args);
            }
            else
            {
                OnConnectNotify(sender, e);
            }
        }

        private void OnConnectNotify(object sender, ConnectNotifyEventArgs e)
        {
            // Connecting is an intermediate state and leaves the handler attached, while any other
            // result is final. Removing the handler through a new delegate works because delegates
            // compare equal by target and method.
            if (e.ConnectResult != ConnState.Connecting)
            {
                GlobalCache.Instance.NetworkMgr.ConnectNotify -= new ConnectNotifyEventHandler(ConnectNotify);

                if (e.ConnectResult == ConnState.ConnectSuccess)
                {
                    // The view follows the transfer events only for the upload it sends.
                    GlobalCache.Instance.TransMgr.TransNotify += new TransactNotifyEventHandler(TransNotify);
                    ParentForm.ShowProgress("正在上传数据...", true);
                    // Controls stay disabled while the upload runs, and OnTransNotify re-enables
                    // them.
                    GlobalCache.Instance.TransMgr.Send(TransType.UploadScan);
                }
                else
                {
                    this.parentForm.HideProgress();
                    foreach (Control ctrl in this.Controls)
                    {
                        ctrl.Enabled = true;
                    }

                    GlobalCache.Instance.IsShowMessageBox = true;
                    MessageBox.Show("网络连接失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    GlobalCache.Instance.IsShowMessageBox = false;
                }
            }
        }

        private void TransNotify(object sender, TransNotifyEventArgs e)
        {
            // uploadType is read again on each event; with any value other than 0 the event is
            // dropped and the handler stays attached.
            if (Configuration.Instance.GetInt("uploadType") == 0) //手动上传
            {
                if (this.InvokeRequired)
                {
                    object[] args = { sender, e };
                    this.BeginInvoke(new TransactNotifyEventHandler(OnTransNotify), args);
                }
                else
                {
                    OnTransNotify(sender, e);
                }
            }
        }

        public void OnTransNotify(object sender, TransNotifyEventArgs e)
        {
            if (e.TransactType == TransType.UploadScan)
            {
                // Start is ignored. Every other status for UploadScan is final and detaches the
                // handler, and any status other than Success is reported as a failure.
                if (e.TransactStatus != TransStatus.Start)
                {
                    GlobalCache.Instance.TransMgr.TransNotify -= new TransactNotifyEventHandler(TransNotify);
                    foreach (Control ctrl in this.Controls)
                    {
                        ctrl.Enabled = true;
                    }
                    ParentForm.HideProgress();

                    if (e.TransactStatus == TransStatus.Success)
                    {
                        GlobalCache.Instance.IsShowMessageBox = true;
                        MessageBox.Show("数据上传成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        GlobalCache.Instance.IsShowMessageBox = false;
                    }
                    else
                    {
                        GlobalCache.Instance.IsShowMessageBox = true;
                        MessageBox.Show("数据上传失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        GlobalCache.Instance.IsShowMessageBox = false;
                    }
                }
            }
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            if (Configuration.Instance.GetInt("uploadType") == 0)
            {
                this.OnConnectStart();
            }
            else
            {
                // With uploadType other than 0 the data is sent with no connection step or event
                // subscription. The saved message and the return to the menu follow without
                // waiting for the outcome of Send.
                GlobalCache.Instance.TransMgr.Send(TransType.UploadScan);
                GlobalCache.Instance.IsShowMessageBox = true;
                MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                GlobalCache.Instance.IsShowMessageBox = false;
                this.parentForm.LoadView(typeof(DefaultMenuView), true, false);
            }
        }

        private void lstView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // Sorting by the clicked column is left to Helper.SortListView.
            Helper.SortListView(this.lstView, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// txtCount is read-only, so only btnAdd_Click and OnLoad write it. The two ColumnHeader
        /// objects created here are never added to lstView.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtBarcode = new System.Windows.Forms.TextBox();
            this.btnAdd = new PDADemo.GradientButton();
            this.label2 = new System.Windows.Forms.Label();
            this.txtCount = new System.Windows.Forms.TextBox();
            this.lstView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnReturn = new PDADemo.GradientButton();
            this.btnUpload = new PDADemo.GradientButton();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(13, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 20);
            this.label1.Text = "条码号";
            // 
            // txtBarcode
            // 
            this.txtBarcode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.txtBarcode.Location = new System.Drawing.Point(68, 12);
            this.txtBarcode.Name = "txtBarcode";
            this.txtBarcode.Size = new System.Drawing.Size(100, 21);
            this.txtBarcode.TabIndex = 1;
            // 
            // btnAdd
            // 
            this.btnAdd.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.btnAdd.Location = new System.Drawing.Point(179, 11);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(45, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(13, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 20);
            this.label2.Text = "已描件数";
            // 
            // txtCount
            // 
            this.txtCount.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.txtCount.Location = new System.Drawing.Point(68, 42);
            this.txtCount.Name = "txtCount";
            this.txtCount.ReadOnly = true;
            this.txtCount.Size = new System.Drawing.Size(42, 21);
            this.txtCount.TabIndex = 1;
            // 
            // lstView
            // 
            this.lstView.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.lstView.Location = new System.Drawing.Point(10, 77);
            this.lstView.Name = "lstView";
            this.lstView.Size = new System.Drawing.Size(220, 132);
            this.lstView.TabIndex = 4;
            this.lstView.View = System.Windows.Forms.View.Details;
            this.lstView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstView_ColumnClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "ColumnHeader";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ColumnHeader";
            // 
            // btnReturn
            // 
            this.btnReturn.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.btnReturn.Location = new System.Drawing.Point(32, 221);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(73, 28);
            this.btnReturn.TabIndex = 2;
            this.btnReturn.Text = "返回(S1)";
            this.btnReturn.Click += new EventHandler(this.btnReturn_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.btnUpload.Location = new System.Drawing.Point(137, 221);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(73, 28);
            this.btnUpload.TabIndex = 2;
            this.btnUpload.Text = "保存(S2)";
            this.btnUpload.Click += new EventHandler(this.btnUpload_Click);
            // 
            // ScanView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lstView);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.txtCount);
            this.Controls.Add(this.txtBarcode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ScanView";
            this.ResumeLayout(false);

        }
    }
}

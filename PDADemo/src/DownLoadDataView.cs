/*
 * Lets the user either download the user list or run a system update, both through the same
 * sequence: confirm, connect, then send one transaction. A button handler sets DownloadType to 1
 * or 2 and calls OnConnectStart, which disables every control and waits for the network manager's
 * ConnectNotify. On success, OnConnectNotify switches to the transaction manager's TransNotify and
 * sends the transaction that DownloadType selects. OnTransNotify restores the controls and reports
 * the outcome, passing a successful update to DoUpdate. Each handler unsubscribes itself once a
 * final state arrives, so every operation subscribes afresh.
 */
using System;
using System.Windows.Forms;

namespace PDADemo
{
    public partial class DownLoadDataView : BaseView 
    {
        public DownLoadDataView()
        {
            InitializeComponent();
            this.title = "PDA数据采集演示程序--下载数据";
        }

        public void OnConnectStart()
        {
            // Subscribed before Connect so that a result raised at once is not missed;
            // OnConnectNotify removes the handler again.
            GlobalCache.Instance.NetworkMgr.ConnectNotify += ConnectNotify;
            ParentForm.ShowProgress("正在连接网络...", true);

            // The controls stay disabled until a final connect or transaction state arrives, so a
            // second operation cannot start on top of this one.
            foreach (Control ctrl in this.Controls)
            {
                ctrl.Enabled = false;
            }

            GlobalCache.Instance.NetworkMgr.Connect(NetworkManager.ConnectType);
        }

        public void ConnectNotify(Object sender, ConnectNotifyEventArgs e)
        {
            // Notifications may arrive on another thread, and controls and dialogs must be touched
            // on the UI thread; BeginInvoke queues the work there without blocking the caller.
            if (this.InvokeRequired)
            {
                object[] args = new object[] { sender, e };
                this.BeginInvoke(new ConnectNotifyEventHandler(OnConnectNotify), args);
                return;
            }

            this.OnConnectNotify(sender, e);
        }

        private void OnConnectNotify(Object sender, ConnectNotifyEventArgs e)
        {
            // Connecting is an intermediate state and is ignored. Any other result ends the
            // connect phase, so the handler detaches and does not react to later connects.
            if (e.ConnectResult != ConnState.Connecting)
            {
                GlobalCache.Instance.NetworkMgr.ConnectNotify -= ConnectNotify;

                if (e.ConnectResult == ConnState.ConnectSuccess)
                {
                    // Subscribed before Send, as in the connect step. DownloadType 1 sends
                    // DownloadSysUser; any other value, such as 2 from the update button, sends
                    // SysUpdate.
                    GlobalCache.Instance.TransMgr.TransNotify += TransactNotify;
                    if (DownloadType == 1)
                    {
                        ParentForm.ShowProgress("正在下载数据...", true);
                        GlobalCache.Instance.TransMgr.Send(TransType.DownloadSysUser);
                    }
                    else
                    {
                        ParentForm.ShowProgress("正在检查更新...", true);
                        GlobalCache.Instance.TransMgr.Send(TransType.SysUpdate);
                    }
                }
                else
                {
                    // When the connection fails nothing is sent, so the controls are restored here
                    // rather than in OnTransNotify.
                    parentForm.HideProgress();
                    foreach (Control ctrl in this.Controls)
                    {
                        ctrl.Enabled = true;
                    }
                    MessageBox.Show("网络连接失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                }
            }
        }

        public void TransactNotify(Object sender, TransNotifyEventArgs e)
        {
            if (this.InvokeRequired)
            {
                object[] args = new object[] { sender, e };
                this.BeginInvoke(new TransactNotifyEventHandler(OnTransNotify), args);
                return;
            }

            this.OnTransNotify(sender, e);
        }

        public void OnTransNotify(Object sender, TransNotifyEventArgs e)
        {
            // Only the two transaction types this view sends are handled. Other types, and the
            // Start status, leave the subscription in place.
            if (e.TransactType == TransType.DownloadSysUser
                || e.TransactType == TransType.SysUpdate)
            {
                if (e.TransactStatus != TransStatus.Start)
                {
                    GlobalCache.Instance.TransMgr.TransNotify -= TransactNotify;

                    foreach (Control ctrl in this.Controls)
                    {
                        ctrl.Enabled = true;
                    }
                    ParentForm.HideProgress();

                    if (e.TransactStatus == TransStatus.Success)
                    {
                        if (DownloadType == 1)
                        {
                            MessageBox.Show("下载数据成功!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            DoUpdate();
                        }
                    }
                    else
                    {
                        MessageBox.Show("下载数据失败!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        private void DoUpdate()
        {
            // SysUpdate.DownloadResult selects the outcome: 1 leads to the restart notice, 2 to
            // "no update available", and any other value to the failure message.
            if (SysUpdate.DownloadResult == 1)
            {
                MessageBox.Show("系统将重新启动以安装更新！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                // The notice above is modal, so this call runs only after the user dismisses it.
                Win32.SetSystemPowerState(null, 0x00800000u, 0x00001000u);
            }
            else if (SysUpdate.DownloadResult == 2)
            {
                MessageBox.Show("无可用的更新！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
            else
            {
                MessageBox.Show("执行更新失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
            {
                // Nothing happens when the view has no parent form.
                this.ParentForm.LoadView(typeof(LoginView), true, false);
                return;
            }
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            DialogResult rlt = MessageBox.Show("确认要下载用户数据吗?", "系统提示!", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (rlt == DialogResult.Yes)
            {
                // OnConnectNotify and OnTransNotify both read DownloadType later, so it must be
                // set before OnConnectStart.
                DownloadType = 1;
                OnConnectStart();
            }
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            DialogResult rlt = MessageBox.Show("确认要进行系统更新吗?", "系统提示!", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (rlt == DialogResult.Yes)
            {
                DownloadType = 2;
                OnConnectStart();
            }
        }
    }
}

/*
 * Holds the login view's controls and handlers. ConnectNotify receives connection events from the
 * NetworkManager that OnLoad starts, and ProgramLaunch resets the fields once connecting ends or
 * is skipped. The Login button checks the entered ID and password with SysUser.LoginCheck, records
 * the user in LoginUser and opens the menu view. The other buttons open the settings or download
 * view, or close the parent form.
 */
using System;
using System.Windows.Forms;

namespace PDADemo
{
    /// <summary>
    /// The first view: checks the user against SysUser and opens the menu, the settings or the
    /// download view.
    /// </summary>
    public partial class LoginView : BaseView
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtUserID;
        private System.Windows.Forms.TextBox txtPassword;
        private GradientButton btnLogin;
        private GradientButton btnSetting;
        private GradientButton btnDownload;
        private GradientButton btnExit;
        private System.Windows.Forms.Label lblVersion;
        private System.ComponentModel.IContainer components = null;

        private void DisplayVersion()
        {
            this.lblVersion.Text = "版本: " + Win32.GetVersion();
        }

        /// <summary>
        /// Hooked by OnLoad on the connect it starts; a final state unhooks it and starts the
        /// program, after a clock sync when the connect succeeded.
        /// </summary>
        public void ConnectNotify(object sender, ConnectNotifyEventArgs e)
        {
            // Events may be raised off the UI thread; BeginInvoke queues the work onto the
            // control's thread and returns without waiting.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ConnectNotifyEventHandler(OnConnectNotify), new object[] { sender, e });
                return;
            }
            OnConnectNotify(sender, e);
        }

        private void OnConnectNotify(object sender, ConnectNotifyEventArgs e)
        {
            // Only a finished CONNECT event ends the wait; other event types, and the Connecting
            // state, leave the handler hooked.
            if (e.Type != EventType.CONNECT || e.ConnectResult == ConnState.Connecting)
                return;
            ((NetworkManager)sender).ConnectNotify -= new ConnectNotifyEventHandler(this.ConnectNotify);
            // The same choice as OnLoad made: a reconnect within a minute keeps the user.
            ProgramAction action = (DateTime.Now.Ticks - LoginUser.connTick < TimeSpan.TicksPerMinute)
                ? ProgramAction.ALIVE : ProgramAction.NEW_INSTANCE;
            // The action is chosen before connTick is restamped; otherwise a successful connect
            // would always fall within the minute and resume as ALIVE.
            if (e.ConnectResult == ConnState.ConnectSuccess)
            {
                LoginUser.connTick = DateTime.Now.Ticks;
                // A success also sends a GetTimer request through TransMgr, and ProgramLaunch runs
                // whether or not the connect succeeded.
                GlobalCache.Instance.TransMgr.Send(TransType.GetTimer);
            }
            ProgramLaunch(action);
        }

        private void ProgramLaunch(ProgramAction action)
        {
            this.txtPassword.Text = "";
            // ALIVE refills the previous user's ID so only the password must be typed again; a
            // fresh start leaves both boxes empty.
            this.txtUserID.Text = (action == ProgramAction.ALIVE) ? LoginUser.LoginUserID : "";
            this.txtUserID.Focus();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The checks run in order: empty ID, empty password, then LoginCheck. Each failure
            // shows a message and moves focus to the field to correct, staying on this view.
            if (this.txtUserID.Text.Length == 0)
            {
                MessageBox.Show("用户名不能为空!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                this.txtUserID.Focus();
                return;
            }
            if (this.txtPassword.Text.Length == 0)
            {
                MessageBox.Show("密码不能为空!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                this.txtPassword.Focus();
                return;
            }
            if (!SysUser.LoginCheck(this.txtUserID.Text, this.txtPassword.Text))
            {
                MessageBox.Show("用户名或密码错误!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                this.txtPassword.Focus();
                return;
            }
            // The user ID is stored before the menu view loads.
            LoginUser.LoginUserID = this.txtUserID.Text;
            this.parentForm.LoadView(typeof(DefaultMenuView), true, false);
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            this.parentForm.LoadView(typeof(SetServiceView), true, false);
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {
            this.parentForm.LoadView(typeof(DownLoadDataView), true, false);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Button2 makes No the default, so pressing Enter on the prompt does not close the
            // form.
            if (DialogResult.Yes == MessageBox.Show("确定要退出系统吗？", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            {
                this.parentForm.Close();
            }
        }

        /// <summary>
        /// Lays out two labelled text boxes, with the password masked by '*', and four buttons in a
        /// two-by-two grid. Tab order runs ID, password, then the buttons row by row.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtUserID = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnLogin = new PDADemo.GradientButton();
            this.btnSetting = new PDADemo.GradientButton();
            this.btnDownload = new PDADemo.GradientButton();
            this.btnExit = new PDADemo.GradientButton();
            this.lblVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(30, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 20);
            this.label1.Text = "用户名";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(30, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 20);
            this.label2.Text = "密码";
            // 
            // txtUserID
            // 
            this.txtUserID.Location = new System.Drawing.Point(95, 37);
            this.txtUserID.Name = "txtUserID";
            this.txtUserID.Size = new System.Drawing.Size(110, 21);
            this.txtUserID.TabIndex = 0;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(95, 72);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(110, 21);
            this.txtPassword.TabIndex = 1;
            // 
            // btnLogin
            // 
            this.btnLogin.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnLogin.Location = new System.Drawing.Point(30, 115);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(80, 30);
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Text = "登录";
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSetting.Location = new System.Drawing.Point(125, 115);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(80, 30);
            this.btnSetting.TabIndex = 3;
            this.btnSetting.Text = "设置";
            this.btnSetting.Click += new EventHandler(this.btnSetting_Click);
            // 
            // btnDownload
            // 
            this.btnDownload.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnDownload.Location = new System.Drawing.Point(30, 155);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(80, 30);
            this.btnDownload.TabIndex = 4;
            this.btnDownload.Text = "下载";
            this.btnDownload.Click += new EventHandler(this.btnDownload_Click);
            // 
            // btnExit
            // 
            this.btnExit.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnExit.Location = new System.Drawing.Point(125, 155);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(80, 30);
            this.btnExit.TabIndex = 5;
            this.btnExit.Text = "退出";
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(30, 210);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(175, 20);
            // 
            // LoginView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnSetting);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtUserID);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.Name = "LoginView";
            this.ResumeLayout(false);
        }
    }
}

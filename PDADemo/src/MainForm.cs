/*
* 文 件 名 称 : MainForm.cs
* 摘        要 : 主窗体类，负责应用程序的初始化和界面的切换等
*
* 版          本 : 1.0
* 修  改 日  期 : 2008-12-22
*/
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using PDADemo.Config;
namespace PDADemo
{
    /// <summary>
    /// 主窗体类，负责应用程序的初始化和界面的切换等
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        #region 成员变量定义

        /// <summary>
        /// 主面板
        /// </summary>
        public System.Windows.Forms.Panel MainPanel;

        /// <summary>
        /// 顶部面板
        /// </summary>
        private System.Windows.Forms.Panel TopPanel;

        /// <summary>
        /// 标题
        /// </summary>
        public System.Windows.Forms.Label lblTitle;

        /// <summary>
        /// 输入面板组件
        /// </summary>
        private Microsoft.WindowsCE.Forms.InputPanel ime;

        /// <summary>
        /// 输入法菜单
        /// </summary>
        private System.Windows.Forms.ContextMenu imeMenu;

        /// <summary>
        /// 时钟组件
        /// </summary>
        private System.Windows.Forms.Timer timer;

        /// <summary>
        /// 状态栏面板
        /// </summary>
        private System.Windows.Forms.Panel StatusPanel;

        /// <summary>
        /// 时间状态文本
        /// </summary>
        private System.Windows.Forms.Label timeStatus;

        /// <summary>
        /// 网络状态图片
        /// </summary>
        private PictureControl netStatus;

        /// <summary>
        /// 软键盘按钮
        /// </summary>
        private ImageButton imeButton;

        /// <summary>
        /// 大小写状态图片
        /// </summary>
        private PictureControl capStatus;

        /// <summary>
        /// 电池状态图片
        /// </summary>
        private PictureControl batteryStatus;

        /// <summary>
        /// 信号状态图片
        /// </summary>
        private PictureControl signalStatus;

        /// <summary>
        /// GPS状态图片
        /// </summary>
        private System.Windows.Forms.Label lbGPSStatus;

        /// <summary>
        /// 日志对象
        /// </summary>
        static NLog.Logger logger = NLog.LogManager.GetLogger("MainForm");

        /// <summary>
        /// 当前视图
        /// </summary>
        public BaseView CurrentView
        {
            get
            {
                return currentView;
            }
            set
            {
                // Only stores the reference: the old view is not hidden, the new one is not shown,
                // and lblTitle is not updated. Switching screens goes through LoadView, which does
                // all three.
                this.currentView = value;
            }
        }
        /// <summary>
        /// Tick counters for timer_Tick, which runs once a second (Interval 1000). signalCount
        /// drives the 30-tick signal check and uploadCount the 60-tick upload check. scanCount
        /// tracks how long the scanner has stayed in continuous mode.
        /// </summary>
        int signalCount = 0;
        int uploadCount = 0;
        int uploadGPSCount = 0;
        int scanCount = 0;
        /// <summary>
        /// Starting at MinValue makes the first low-battery check in OnPowerNotify see a gap far
        /// above ten minutes, so the first alert shows at once.
        /// </summary>
        DateTime lastAlertTime = DateTime.MinValue;
        /// <summary>
        /// Set by LoadView. It receives forwarded hot keys and barcodes and decides whether a scan
        /// is taken.
        /// </summary>
        BaseView currentView = null;
        /// <summary>
        /// 上报进度条
        /// </summary>
        ProgressDialog progressDlg = new ProgressDialog();

        #endregion

        #region 构造

        /// <summary>
        /// 构造
        /// </summary>
        public MainForm()
        {
            // Controls are built before the handlers are attached, because every handler writes to
            // status controls. The managers only start raising events once FrmMain_Load calls
            // their Start methods.
            InitializeComponent();
            // 注册事件
            GlobalCache.Instance.PowerMgr.PowerNotify += 
                new PowerNotifyEventHandler(PowerNotify);
            // Each subscription here is matched by a removal in FrmMain_Closed. Removal uses a new
            // delegate instance, which works because delegates compare equal by target and method.
            GlobalCache.Instance.NetworkMgr.ConnectNotify += 
                new ConnectNotifyEventHandler(ConnectNotify);
            GlobalCache.Instance.BarcodeMgr.OnGetBarcode += 
                new GetBarcodeEventHandler(GetBarcode);
        }

        #endregion

        #region 事件处理函数

        /// <summary>
        /// 窗体加载事件响应
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // Any failure in this block is logged and shown, then Close() runs, which also fires
            // FrmMain_Closed and its shutdown sequence.
            try
            {
                // DJ300: 新增隐藏任务栏
                // 从UrovoTest代码移植
                IntPtr hTasker = Win32.FindWindow("HHTaskBar", null);
                // The taskbar is hidden only when a window of that class is found. FrmMain_Closed
                // shows it again by the same lookup.
                if (hTasker != IntPtr.Zero)
                {
                   Win32.ShowWindow(hTasker, 0);
                }
                Win32.SystemParametersInfo(47u, 0u, 0, 2u);// 隐藏任务栏的输入法按钮

                // Sets a known icon first, so capStatus still shows index 0 if SetCapsState cannot
                // read the keyboard state.
                this.capStatus.ImageIndex = 0;

                CreateImeMenu();
                SetCapsState();
                // 创建数据库
                DatabaseManager dbManager = new DatabaseManager();
                // The database and its table are created only on first run. The database is
                // created before the table, since the table lives in it.
                if (!DatabaseManager.Exists)
                {
                    dbManager.CreateDatabase();
                    dbManager.CreateDataTable();
                }
                // Buffer of 20 characters, the same length passed to GetDeviceID. If the call
                // returns false, PDAID keeps whatever value it already had.
                StringBuilder deviceId = new StringBuilder(20);
                if (Urovo.I60X0.GetDeviceID(deviceId, 20))
                {
                    GlobalCache.Instance.PDAID = deviceId.ToString();
                }
                Urovo.I60X0.StartScreenLock(180);
                // The power, network, transfer and barcode managers start in this order.
                // FrmMain_Closed stops them in the same order, waiting on each one's thread.
                GlobalCache.Instance.PowerMgr.Start();
                GlobalCache.Instance.NetworkMgr.Start();
                GlobalCache.Instance.TransMgr.Start();
                GlobalCache.Instance.BarcodeMgr.Start();
                // currentView is still null here, so nothing is hidden or unloaded. LoginView is
                // created, added to MainPanel and loaded.
                LoadView(typeof(LoginView), true, false);
            }
            catch (Exception ex)
            {
                logger.ErrorException("主窗体初始化出现错误", ex);
                MessageBox.Show(String.Format("主窗体初始化出现错误，错误信息:{0}!",
                    ex.Message), "提示", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                this.Close();
            }
        }
        void SetCapsState()
        {
            Int32 capsState;
            // Reads the keyboard mode from the device. If the call fails, or returns a value other
            // than 0, 1 or 2, the icon is left as it is.
            if (Urovo.I60X0.GetDeviceInfo(
                Urovo.I60X0.DeviceInfoType.KeyBDState,
                out capsState))
            {
                switch (capsState)
                {
                    // The mapping is not in order: mode 1 shows image 2 and mode 2 shows image 1.
                    // The image order in the strip must match this switch.
                    case 0://小写
                        this.capStatus.ImageIndex = 0;
                        break;
                    case 1://大写
                        this.capStatus.ImageIndex = 2;
                        break;
                    case 2://数字
                        this.capStatus.ImageIndex = 1;
                        break;
                }
            }
        }
        /// <summary>
        /// 窗体关闭事件响应
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void FrmMain_Closed(object sender, EventArgs e)
        {
            // Screen lock is stopped before the try block, so it is released even if the later
            // shutdown steps throw.
            Urovo.I60X0.StopScreenLock();
            try
            {
                // Handlers are detached before the managers stop, so no new notification reaches a
                // form that is closing.
                GlobalCache.Instance.PowerMgr.PowerNotify -= 
                    new PowerNotifyEventHandler(PowerNotify);
                GlobalCache.Instance.NetworkMgr.ConnectNotify -= 
                    new ConnectNotifyEventHandler(ConnectNotify);
                GlobalCache.Instance.BarcodeMgr.OnGetBarcode -= 
                    new GetBarcodeEventHandler(GetBarcode);
                GlobalCache.Instance.PowerMgr.Stop();
                // Polls every 100 ms until the manager's thread reports it has stopped. DoEvents
                // keeps the UI thread pumping, so calls already queued by BeginInvoke can run.
                // Blocking here without DoEvents could stall a worker waiting on them.
                while (!GlobalCache.Instance.PowerMgr.IsThreadStopped)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                GlobalCache.Instance.NetworkMgr.Stop();
                while (!GlobalCache.Instance.NetworkMgr.IsThreadStopped)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                GlobalCache.Instance.TransMgr.Stop();
                while (!GlobalCache.Instance.TransMgr.IsThreadStopped)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                GlobalCache.Instance.BarcodeMgr.Stop();
                while (!GlobalCache.Instance.BarcodeMgr.IsThreadStopped)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                // DJ300 任务栏恢复
                IntPtr hTasker = Win32.FindWindow("HHTaskBar", null);
                if (hTasker != IntPtr.Zero)
                {
                    Win32.ShowWindow(hTasker, 1);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("程序退出出现异常", ex);
            }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 查找视图
        /// </summary>
        /// <param name="name">查找的名称</param>
        /// <returns>返回查找到的视图，没有查找到的返回空</returns>
        public BaseView FindView(string name)
        {
            // Linear scan of MainPanel by Control.Name; the first match wins and null means not
            // found. LoadView adds only BaseView instances to MainPanel, which the cast relies on.
            BaseView findView = null;
            foreach (System.Windows.Forms.Control c in this.MainPanel.Controls)
            {
                if (c.Name == name)
                {
                    findView = (BaseView)c;
                    break;
                }
            }
            return findView;
        }

        /// <summary>
        /// 查找指定类型的视图
        /// </summary>
        /// <param name="viewType">要查找的视图类型</param>
        /// <returns>如果找到返回，没有找到的返回空</returns>
        public BaseView FindView(System.Type viewType)
        {
            BaseView findView = null;
            foreach (System.Windows.Forms.Control c in this.MainPanel.Controls)
            {
                // Exact type comparison: a subclass of viewType does not match. LoadView relies on
                // this to reuse the single cached instance of each view type.
                if (c.GetType() == viewType)
                {
                    findView = (BaseView)c;
                    break;
                }
            }
            return findView;
        }

        /// <summary>
        /// 清空所有的视图
        /// </summary>
        public void ClearAllViews()
        {
            // Views are not removed or disposed here. Each one only has its NeedClearView flag set
            // and stays in MainPanel for LoadView to reuse.
            BaseView view = null;
            foreach (System.Windows.Forms.Control c in this.MainPanel.Controls)
            {
                view = c as BaseView;
                if (view != null)
                {
                    view.NeedClearView = true;
                }
            }
        }

        /// <summary>
        /// 加载指定的视图
        /// </summary>
        /// <param name="targetType">目标视图的类型</param>
        /// <param name="needLoad">是否需要加载原来的视图的OnLoad方法</param>
        /// <param name="needUnload">是否需要触发原来视图的OnUnload方法</param>
        /// <returns>返回激活后的视图</returns>
        public BaseView LoadView(System.Type targetType, bool needLoad, bool needUnload)
        {
            // Hides the outgoing view before the new one is found or created. OnUnload runs only
            // when needUnload is set, so a caller can hide a view while keeping its state.
            if (this.currentView != null)
            {
                this.currentView.Visible = false;
                if (needUnload) this.currentView.OnUnload();
            }
            BaseView view = FindView(targetType);
            if (view == null)
            {
                // A view type is created only the first time it is requested, and it needs a
                // public parameterless constructor. Later calls reuse the same instance found in
                // MainPanel, so the view keeps its fields across switches.
                view = (BaseView)System.Activator.CreateInstance(targetType);
                this.MainPanel.Controls.Add(view);
                // ParentForm is set once, when the view is created. Views use it to reach back to
                // this form, for example for ShowProgress.
                view.ParentForm = this;
            }
            this.currentView = view;
            view.Visible = true;
            // The title bar shows the new view's Title before OnLoad runs. A Title change made
            // inside OnLoad is not shown until the next LoadView.
            this.lblTitle.Text = view.Title;
            // With needLoad false, a reused view is shown with its previous state and OnLoad is
            // not called.
            if (needLoad) view.OnLoad();
            return view;
        }

        #endregion
        #region 私有方法

        /// <summary>
        /// 创建输入法菜单
        /// </summary>
        private void CreateImeMenu()
        {
            MenuItem item;
            // One menu item per installed input method, labelled with its name. menuItem_Click
            // later finds the method again by comparing that text.
            foreach (InputMethod im in ime.InputMethods)
            {
                item = new MenuItem();
                item.Text = im.Name;
                item.Click += new System.EventHandler(this.menuItem_Click);
                this.imeMenu.MenuItems.Add(item);
            }
            item = new MenuItem();
            // A "-" item gets no Click handler, so clicking it does nothing.
            item.Text = "-";
            this.imeMenu.MenuItems.Add(item);
            item = new MenuItem();
            // menuItem_Click recognises this item by comparing its text with the same literal.
            // Both strings must be changed together.
            item.Text = "隐藏输入面板";
            item.Click += new System.EventHandler(this.menuItem_Click);
            this.imeMenu.MenuItems.Add(item);
        }

        /// <summary>
        /// 输入法菜单的单击响应，切换输入法
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void menuItem_Click(object sender, System.EventArgs e)
        {
            try
            {
                MenuItem item = (MenuItem)sender;
                // The hide item disables the input panel and returns, leaving the current input
                // method unchanged.
                if (item.Text == "隐藏输入面板")
                {
                    ime.Enabled = false;
                    return;
                }
                else
                {
                    // Finds the input method whose name equals the clicked item's text. If none
                    // matches, the input method stays as it was, but the panel is still enabled on
                    // the next line.
                    foreach (InputMethod im in ime.InputMethods)
                    {
                        if (im.Name == item.Text)
                        {
                            ime.CurrentInputMethod = im;
                        }
                    }
                    this.ime.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("调用软键盘出现错误!", ex);
                MessageBox.Show("软键盘出现错误,详细情况请参阅日志!", "系统提示!", MessageBoxButtons.OK,
                   MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// 输入法按钮单击响应
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void imeButton_Click(object sender, System.EventArgs e)
        {
            // Offset (-100, -80) is relative to imeButton, which sits near the right end of the
            // bottom status bar. The menu therefore opens up and to the left of the button.
            this.imeMenu.Show(imeButton, new Point(-100, -80));
        }

        /// <summary>
        /// 窗体按键响应
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void FrmMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            int keyValue = e.KeyValue;
            // KeyPreview is true, so the form sees keys before the focused control. Key value 234
            // only refreshes the caps icon and is not passed to the current view.
            if (keyValue == 234)
            {
                SetCapsState();
            }
            else
            {
                // Every other key is forwarded to the active view's OnHotKey. When no view is
                // loaded yet, the key is dropped here.
                if (this.currentView != null) this.currentView.OnHotKey(sender, e);
            }
        }

        /// <summary>
        /// 连接通知
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        public void ConnectNotify(object sender, ConnectNotifyEventArgs e)
        {
            // Manager events may arrive on a worker thread. BeginInvoke queues OnConnectNotify on
            // the UI thread without blocking the caller.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ConnectNotifyEventHandler(OnConnectNotify), 
                    new object[] { sender, e });
            }
            else
            {
                OnConnectNotify(sender, e);
            }
        }

        /// <summary>
        /// 连接通知
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void OnConnectNotify(object sender, ConnectNotifyEventArgs e)
        {
            try
            {
                // NoConnect is the fallback for any result other than success or connecting. It is
                // also used for a success on a connection type other than GPRS or WLAN.
                NetImageType imgType = NetImageType.NoConnect;
                switch (e.ConnectResult)
                {
                    case ConnState.ConnectSuccess:
                        switch (e.ConnectType)
                        {
                            case ConnType.Gprs:
                                imgType = NetImageType.GprsConnected;
                                break;
                            case ConnType.Wlan:
                                imgType = NetImageType.WlanConnected;
                                break;
                            default:
                                imgType = NetImageType.NoConnect;
                                break;
                        }
                        break;
                    case ConnState.Connecting:
                        imgType = NetImageType.Connecting;
                        break;
                    default:
                        imgType = NetImageType.NoConnect;
                        break;
                }
                // The enum value is used directly as the image index. The order of NetImageType
                // values must therefore match the order of images in netStatus.
                this.netStatus.ImageIndex = (int)imgType;
            }
            catch (Exception ex)
            {
                logger.ErrorException("检查网络连接和传输数据过程中出现异常信息", ex);
            }
        }

        /// <summary>
        /// 电源通知
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void PowerNotify(object sender, PowerNotifyEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new PowerNotifyEventHandler(OnPowerNotify),
                    new object[] { sender, e });
            }
            else
            {
                OnPowerNotify(sender, e);
            }
        }

        /// <summary>
        /// 电源通知
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void OnPowerNotify(object sender, PowerNotifyEventArgs e)
        {
            // 电池不足提示
            if (e.ACLineStatus != 1)
            {
                // The alert applies only when ACLineStatus is not 1, i.e. when the charger is not
                // reported. It fires at 7 percent or below and is repeated at most once every ten
                // minutes.
                if (e.BatteryLifePercent <= 7)
                {
                    // Example: an alert closed at 10:00 sets lastAlertTime to 10:00, so the next
                    // one can show only after 10:10.
                    if (DateTime.Now - lastAlertTime > new TimeSpan(0, 10, 0))
                    {
                        // Alert once again without unlimit alertness
                        // DateTime.MaxValue now
                        lastAlertTime = DateTime.MaxValue;
                        // While this modal box is open, lastAlertTime is MaxValue, so Now minus it
                        // is negative. Any notification handled during that time fails the
                        // ten-minute test and does not open a second box.
                        MessageBox.Show("电量太低，请注意换电池", "提示", MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                        Application.DoEvents();
                        // The ten-minute gap is counted from when the box is dismissed, not from
                        // when it appeared.
                        lastAlertTime = DateTime.Now;
                    }
                }
            }

            // 电池状态
            BatteryImageType imgType = BatteryImageType.Danger;
            // Steps are exclusive lower bounds: 81 and above is Full, 61–80 Good, 41–60 Normal and
            // 21–40 Low. 20 or below keeps the Danger default. Example: 60 percent fails "> 60"
            // and lands on Normal.
            if (e.ACLineStatus == 1)
            {
                imgType = BatteryImageType.AC;
            }
            else if (e.BatteryLifePercent > 80)
            {
                imgType = BatteryImageType.Full;
            }
            else if (e.BatteryLifePercent > 60)
            {
                imgType = BatteryImageType.Good;
            }
            else if (e.BatteryLifePercent > 40)
            {
                imgType = BatteryImageType.Normal;
            }else if (e.BatteryLifePercent > 20)
            {
                imgType = BatteryImageType.Low;
            }
            this.batteryStatus.ImageIndex = (int)imgType;
        }

        /// <summary>
        /// timer组件的Tick响应
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件参数</param>
        private void timer_Tick(object sender, System.EventArgs e)
        {
            // "T" is the long time pattern of the current culture.
            this.timeStatus.Text = DateTime.Now.ToString("T");
            //DJ300 非多扫状态下扫描键长时间按下会自动进入连续扫描，10秒自动切回
            if (!GlobalCache.Instance.BarcodeMgr.IsContinuousMode)
            {
                // Outside continuous mode the counter is pinned so this tick leaves it at 1. The
                // switch back fires on the ninth consecutive tick in continuous mode, when
                // ++scanCount reaches 10. It then resets to 0.
                scanCount = 0;
            }
            if (++scanCount >= 10)
            {
                if (GlobalCache.Instance.BarcodeMgr.IsContinuousMode)
                {
                    scanCount = 0;
                    GlobalCache.Instance.BarcodeMgr.SwitchTriggerMode();
                }
            }
            signalCount++;
            // Signal strength is sampled every 30 ticks. When the connection type is neither GPRS
            // nor WLAN, or the radio's power status is not 1, the icon is set to None.
            if (signalCount % 30 == 0)
            {
                signalCount = 0;
                SignalImageType imageType = SignalImageType.None;
                //DJ 根据当前的连接方式来得到相应的信号状态
                logger.Debug("Check Network SignalStrength {0}",
                    NetworkManager.ConnectType.ToString());
                if (NetworkManager.ConnectType == ConnType.Gprs)
                {
                    if (Urovo.I60X0.GetGsmPowerStatus() == 1)
                    {
                        int signal = Urovo.I60X0.GetGsmSignalStrength();
                        logger.Debug("GetGprsSignalStrength {0}", signal);
                        // GSM values 99 and 0 both show None. Above that: 22+ Strong, 17–21 Good,
                        // 12–16 Normal, 1–11 Low. Example: 17 fails "> 21" but passes "> 16", so
                        // it is Good.
                        if ((signal == 99)||(signal == 0))
                        {
                            imageType = SignalImageType.None;
                        }
                        else if (signal > 21)
                        {
                            imageType = SignalImageType.Strong;
                        }
                        else if (signal > 16)
                        {
                            imageType = SignalImageType.Good;
                        }
                        else if (signal > 11)
                        {
                            imageType = SignalImageType.Normal;
                        }
                        else
                        {
                            imageType = SignalImageType.Low;
                        }
                    }
                }
                else if (NetworkManager.ConnectType == ConnType.Wlan)
                {
                    if (Urovo.I60X0.GetWlanPowerStatus() == 1)
                    {
                        int signal = Urovo.I60X0.GetWlanSignalStrength();
                        logger.Debug("GetWlanSignalStrength {0}", signal);
                        // WLAN readings are negative, and 0 shows None. Thresholds are inclusive:
                        // -57 and above is Strong, -70 Good, -81 Normal and -91 Low. Anything
                        // below -91 keeps the None default. Example: -75 fails ">= -70" but passes
                        // ">= -81", so it is Normal.
                        if (signal == 0)
                        {
                            imageType = SignalImageType.None;
                        }
                        else if (signal >= -57)
                        {
                            imageType = SignalImageType.Strong;
                        }
                        else if (signal >= -70)
                        {
                            imageType = SignalImageType.Good;
                        }
                        else if (signal >= -81)
                        {
                            imageType = SignalImageType.Normal;
                        }
                        else if (signal >= -91)
                        {
                            imageType = SignalImageType.Low;
                        }
                    }
                }
                this.signalStatus.ImageIndex = (int)imageType;
            }
            uploadCount++;
            // Queues a scan upload every 60 ticks, but only while the "uploadType" setting is 1.
            // When the setting differs, uploadCount keeps growing without reset, and the check
            // runs again at every multiple of 60.
            if ((uploadCount % 60 == 0) && Configuration.Instance.GetInt("uploadType") == 1)
            {
                uploadCount = 0;
                GlobalCache.Instance.TransMgr.Send(TransType.UploadScan);
            }
        }

        /// <summary>
        /// 处理条码事件
        /// </summary>
        /// <param name="barcode">获取到的条形码</param>
        public void GetBarcode(String barcode)
        {
            /*
             * BeginInvoke委托会把需要执行的方法放到UI线程中的队列中，
             */
            this.BeginInvoke((Action<string>)
                ((code) =>
                {
                    // The view is read when the queued call runs, not when the scan arrives. A
                    // scan that arrives just before a view switch is therefore delivered to the
                    // new view, and only if that view's AcceptScan is true.
                    if (this.currentView != null && this.currentView.AcceptScan)
                    {
                        this.currentView.OnGetBarcode(code);
                    }
                })
                , new object[] { barcode });
        }

        /// <summary>
        /// 显示进度提示条
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="canCancel">能否取消</param>
        public void ShowProgress(string title, Boolean canCancel)
        {
            // All callers share one ProgressDialog instance. HideProgress hides this same dialog.
            progressDlg.ShowProgress(title, canCancel);
        }

        /// <summary>
        /// 隐藏进度提示条
        /// </summary>
        public void HideProgress()
        {
            progressDlg.HideProgress();
        }

        #endregion

        #region 窗体设计器代码
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container, which holds the InputPanel, before the form
            // itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer layout. The status bar controls, timer and input panel set up here are the ones
        /// the handlers above update. The timer is enabled at 1000 ms, so timer_Tick counts
        /// seconds. KeyPreview is turned on so FrmMain_KeyDown sees keys first.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.MainPanel = new System.Windows.Forms.Panel();
            this.TopPanel = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.ime = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.imeMenu = new System.Windows.Forms.ContextMenu();
            this.timer = new System.Windows.Forms.Timer();
            this.StatusPanel = new System.Windows.Forms.Panel();
            this.lbGPSStatus = new System.Windows.Forms.Label();
            this.imeButton = new PDADemo.ImageButton();
            this.capStatus = new PDADemo.PictureControl();
            this.batteryStatus = new PDADemo.PictureControl();
            this.signalStatus = new PDADemo.PictureControl();
            this.netStatus = new PDADemo.PictureControl();
            this.timeStatus = new System.Windows.Forms.Label();
            this.TopPanel.SuspendLayout();
            this.StatusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 30);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(238, 240);
            // 
            // TopPanel
            // 
            this.TopPanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.TopPanel.Controls.Add(this.lblTitle);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Location = new System.Drawing.Point(0, 0);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new System.Drawing.Size(238, 30);
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(4, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(231, 20);
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // StatusPanel
            // 
            this.StatusPanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.StatusPanel.Controls.Add(this.lbGPSStatus);
            this.StatusPanel.Controls.Add(this.imeButton);
            this.StatusPanel.Controls.Add(this.capStatus);
            this.StatusPanel.Controls.Add(this.batteryStatus);
            this.StatusPanel.Controls.Add(this.signalStatus);
            this.StatusPanel.Controls.Add(this.netStatus);
            this.StatusPanel.Controls.Add(this.timeStatus);
            this.StatusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.StatusPanel.Location = new System.Drawing.Point(0, 270);
            this.StatusPanel.Name = "StatusPanel";
            this.StatusPanel.Size = new System.Drawing.Size(238, 25);
            // 
            // lbGPSStatus
            // 
            this.lbGPSStatus.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            this.lbGPSStatus.ForeColor = System.Drawing.Color.Lime;
            this.lbGPSStatus.Location = new System.Drawing.Point(117, 5);
            this.lbGPSStatus.Name = "lbGPSStatus";
            this.lbGPSStatus.Size = new System.Drawing.Size(20, 17);
            this.lbGPSStatus.Text = "未";
            // 
            // imeButton
            // 
            this.imeButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("imeButton.BackgroundImage")));
            this.imeButton.Location = new System.Drawing.Point(200, 4);
            this.imeButton.Name = "imeButton";
            this.imeButton.Size = new System.Drawing.Size(16, 16);
            this.imeButton.TabIndex = 5;
            this.imeButton.Click += new System.EventHandler(this.imeButton_Click);
            // 
            // capStatus
            // 
            this.capStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("capStatus.BackgroundImage")));
            this.capStatus.ImageIndex = 0;
            this.capStatus.Location = new System.Drawing.Point(218, 4);
            this.capStatus.Name = "capStatus";
            this.capStatus.Size = new System.Drawing.Size(16, 16);
            this.capStatus.TabIndex = 4;
            // 
            // batteryStatus
            // 
            this.batteryStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("batteryStatus.BackgroundImage")));
            this.batteryStatus.ImageIndex = 0;
            this.batteryStatus.Location = new System.Drawing.Point(182, 4);
            this.batteryStatus.Name = "batteryStatus";
            this.batteryStatus.Size = new System.Drawing.Size(16, 16);
            this.batteryStatus.TabIndex = 3;
            // 
            // signalStatus
            // 
            this.signalStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("signalStatus.BackgroundImage")));
            this.signalStatus.ImageIndex = 0;
            this.signalStatus.Location = new System.Drawing.Point(164, 4);
            this.signalStatus.Name = "signalStatus";
            this.signalStatus.Size = new System.Drawing.Size(16, 16);
            this.signalStatus.TabIndex = 2;
            // 
            // netStatus
            // 
            this.netStatus.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("netStatus.BackgroundImage")));
            this.netStatus.ImageIndex = 0;
            this.netStatus.Location = new System.Drawing.Point(146, 4);
            this.netStatus.Name = "netStatus";
            this.netStatus.Size = new System.Drawing.Size(16, 16);
            this.netStatus.TabIndex = 1;
            // 
            // timeStatus
            // 
            this.timeStatus.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.timeStatus.Location = new System.Drawing.Point(4, 4);
            this.timeStatus.Name = "timeStatus";
            this.timeStatus.Size = new System.Drawing.Size(80, 20);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.StatusPanel);
            this.Controls.Add(this.TopPanel);
            this.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Regular);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.Closed += new System.EventHandler(this.FrmMain_Closed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMain_KeyDown);
            this.TopPanel.ResumeLayout(false);
            this.StatusPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

    }
}

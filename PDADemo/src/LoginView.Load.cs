/*
 * OnLoad decides whether to resume the last user or start fresh. It then either opens a login
 * connection, whose outcome arrives through ConnectNotify, or calls ProgramLaunch at once when
 * MonoUtility.IsActivity is false. OnSetGPSPoint counts its calls and keeps the coordinates it
 * receives in LoginUser.
 */
namespace PDADemo
{
	using System;
	using System.Windows.Forms;
	using Microsoft.CompactFramework.Design;
	using PDADemo.PDAService;
	
	public partial class LoginView : BaseView
	{	
		public LoginView()
		{
			InitializeComponent();
			title = "PDA数据采集演示程序--用户登录";
		}

		public override void OnLoad()
		{
			if (!txtUserID.Text.Equals(string.Empty)) 
				DisplayVersion(); 
			
			// 系统启动路由
			ApplicationArgs programLaunch = new ApplicationArgs();
			programLaunch.OperatorID = txtUserID.Text;
			programLaunch.OperatingDate = DateTime.Now;
			programLaunch.SoftVersion = Win32.GetVersion();
			GlobalCache.Instance.IsShowMessageBox = true;
			// Resets the stored position to 0,0 through whichever view the parent form currently
			// shows.
			GlobalCache.Instance.ParentForm.CurrentView.OnSetGPSPoint(0.0, 0.0);
			// 一分钟内断网再连接, 避免重新登录
			if (DateTime.Now.Ticks - LoginUser.connTick < TimeSpan.TicksPerMinute)
				programLaunch.Action = ProgramAction.ALIVE;
			else
				programLaunch.Action = ProgramAction.NEW_INSTANCE;
			
            // Example: a connTick stamped 40 s ago is 400,000,000 ticks, under TicksPerMinute
            // (600,000,000), so the action is ALIVE and global data is kept. At 61 s ago the
            // action is NEW_INSTANCE, which clears global data here.
            if (programLaunch.Action == ProgramAction.NEW_INSTANCE) 
				LoginUser.ClearGlobalData();
			
			// 判断网络是否处于连接状态
			if (MonoUtility.IsActivity()) {
				// 启动系统
				GlobalCache.Instance.NetworkMgr = new NetworkManager();
				// The handler is hooked before Connect, so any result it reports reaches this
				// view; OnConnectNotify unhooks it again.
				GlobalCache.Instance.NetworkMgr.ConnectNotify += new ConnectNotifyEventHandler(this.ConnectNotify);
				GlobalCache.Instance.NetworkMgr.Connect(ConnType.CONN_LOGIN);
			} else
				ProgramLaunch(programLaunch.Action);
		}

		public override void OnSetGPSPoint(double longitude, double latitude)
		{
			GlobalCache.Instance.GpsCounter++;
			LoginUser.Longitude = longitude;
			LoginUser.Latitude = latitude;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
	}
}

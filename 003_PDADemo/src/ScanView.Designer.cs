namespace PDADemo
{
	using System.Windows.Forms;
	using PDADemo.PDAService;
	using PDADemo.PDAService.View;
	using Microsoft.CompactFramework.Design;
	
	public partial class ScanView : BaseView
	{
		public ScanView()
		{
		}

		public override void OnLoad()
		{
			txtBarcode.Focus();
			GlobalCache.Instance.BarcodeMgr.SwitchTriggerMode();
		}
		
		public override void OnHotKey(object sender, KeyEventArgs e)
		{
		}

		public override void OnGetBarcode(string barcode) { }
		public void OnConnectStart() { }
		public void ConnectNotify(object sender, ConnectNotifyEventArgs args) { }
		public void OnTransNotify(object sender, TransNotifyEventArgs args) { }

		protected override void Dispose(bool disposing)
		{
		}
	}
}

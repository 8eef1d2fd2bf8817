using System.Windows.Forms;

namespace PDADemo
{
	public class MainForm : Form
	{
		/// <summary>
		/// Set by BaseView.AcceptScan to the view that registered for barcodes; read by LoginView
		/// to forward GPS points.
		/// </summary>
		public BaseView CurrentView { get; set; }

		public void ClearAllViews()
		{
		}

		public void ConnectNotify(object sender, ConnectNotifyEventArgs args)
		{
		}

		public void GetBarcode(string barcode)
		{
		}

		public void ShowProgress(string message, bool canClose)
		{
		}

		public void HideProgress()
		{
		}

		protected override void Dispose(bool disposing)
		{
		}
	}
}

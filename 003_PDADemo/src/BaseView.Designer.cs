namespace PDADemo
{
	using System.Windows.Forms;
	using Microsoft.CompactFramework.Design;
	
	public partial class BaseView : UserControl
	{
		private bool _acceptScan;

		public bool AcceptScan
		{
			set
			{
				_acceptScan = value;

				if (_acceptScan)
				{
					GlobalCache.Instance.ParentForm.CurrentView = this;
					GlobalCache.Instance.BarcodeMgr.OnGetBarcode -= new GetBarcodeEventHandler(this.OnGetBarcode);
					GlobalCache.Instance.BarcodeMgr.OnGetBarcode += new GetBarcodeEventHandler(this.OnGetBarcode);
				}
				else
					GlobalCache.Instance.BarcodeMgr.OnGetBarcode -= new GetBarcodeEventHandler(this.OnGetBarcode);
			}
		}

		public string Title
		{
			set { txtTitle.Text = value; }
		}
		
		public bool NeedClearView
		{
			set 
			{
				picTop.Visible = value;
                btnLeft.Visible = value;
				OnUnload();
				GlobalCache.Instance.ParentForm.ClearAllViews();
			}
		}

		public MainForm ParentForm
		{
			set
			{
				Dock = DockStyle.Fill;
				value.Controls.Add(this);
				panel.Visible = false;
				AcceptScan = false;
				OnLoad();
			}
		}
	}
}

using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	[DesktopCompatible(true)]
	public partial class BaseView : UserControl
	{
		/// <summary>
		/// BaseView.ParentForm calls OnLoad after adding the view, and NeedClearView calls OnUnload
		/// before clearing views.
		/// </summary>
		public virtual void OnLoad() { }
		public virtual void OnUnload() { }
		/// <summary>
		/// Receives barcodes only while AcceptScan is true.
		/// </summary>
		public virtual void OnGetBarcode(string barcode) { }
		public virtual void OnSetGPSPoint(double longitude, double latitude) { }
		public virtual void OnHotKey(object sender, KeyEventArgs e) { }
		protected void FocusControl(bool focus) { }
		protected override void Dispose(bool disposing) { }
	}
}

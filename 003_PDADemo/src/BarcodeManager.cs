using PDADemo.PDAService;

namespace PDADemo
{
	/// <summary>
	/// Gets only the barcode text, with no sender.
	/// </summary>
	public delegate void GetBarcodeEventHandler(string barcode);

	public class BarcodeManager
	{
		/// <summary>
		/// Setting this changes how the trigger reads barcodes.
		/// </summary>
		public bool IsContinuousMode { set {} }
		public bool IsThreadStoped { get; }

		public void Stop() {}
		public void SwitchTriggerMode() {}
		/// <summary>
		/// AcceptScan removes a handler before adding it, so one view never holds two
		/// subscriptions.
		/// </summary>
		public event GetBarcodeEventHandler OnGetBarcode;
		protected virtual void GetBarcode(string strBarcode) {}
	}
}

/*
 * Polls the device scanner on a background thread and passes each barcode to OnGetBarcode
 * subscribers on that thread. When a read returns null, the loop pauses 100 ms. Start clears the
 * stop flag and launches the loop. Stop only sets the flag, so IsThreadStopped turns true once the
 * current read and handler call finish.
 */
using PDADemo.PDAService;

namespace PDADemo
{
	public delegate void GetBarcodeEventHandler(string barcode);

	public class BarcodeManager
	{
		/// <summary>
		/// Volatile so the reader thread sees the write made by Stop instead of a cached value.
		/// </summary>
		private volatile bool stopping;

		public bool IsContinuousMode
		{
			// Trigger mode 1 counts as continuous, and setting false writes 0.
			get { return Urovo.I60X0.GetScanTriggerMode() == 1; }
			set { Urovo.I60X0.SetScanTriggerMode(value ? 1 : 0); }
		}
		public bool IsThreadStopped { get; private set; } = true;

		/// <summary>
		/// Reads barcodes from the device's scanner on a background thread until Stop.
		/// </summary>
		public void Start()
		{
			stopping = false;
			IsThreadStopped = false;
			System.Threading.Thread th = new System.Threading.Thread(delegate()
			{
				while (!stopping)
				{
					string barcode = Urovo.I60X0.ReadBarcode();
					if (barcode != null)
						GetBarcode(barcode);
					else
						System.Threading.Thread.Sleep(100);
				}
				IsThreadStopped = true;
			});
			th.IsBackground = true;
			th.Start();
		}

		public void Stop() { stopping = true; }
		public void SwitchTriggerMode() { IsContinuousMode = !IsContinuousMode; }
		public event GetBarcodeEventHandler OnGetBarcode;
		protected virtual void GetBarcode(string strBarcode)
		{
			GetBarcodeEventHandler handler = OnGetBarcode;
			if (handler != null) handler(strBarcode);
		}
	}
}

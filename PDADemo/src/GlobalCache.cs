/*
 * Holds one process-wide instance, built by the static constructor, which owns the barcode, power,
 * network and transfer managers. It also holds shared UI and device state such as the parent form,
 * signal strength and device ID.
 */
namespace PDADemo
{
	public class GlobalCache
	{
        static GlobalCache()
        {
            Instance = new GlobalCache();
        }

        /// <summary>
        /// Private, so Instance is the only object of this type.
        /// </summary>
        private GlobalCache()
        {
            BarcodeMgr = new BarcodeManager();
            PowerMgr = new PowerManager();
            NetworkMgr = new NetworkManager();
            TransMgr = new TransManager();
        }

        public static GlobalCache Instance { get; }
        public BarcodeManager BarcodeMgr { get; set; }
        public PowerManager PowerMgr { get; set; }
        public NetworkManager NetworkMgr { get; set; }
        public TransManager TransMgr { get; set; }
        public bool IsShowMessageBox { get; set; }
        public MainForm ParentForm { get; set; }
        public short GpsCounter { get; set; }
        public byte SignalStrength { get; set; }
        /// <summary>
        /// The device ID, set by MainForm when the device reports it.
        /// </summary>
        public string PDAID { get; set; }
	}
}

/*
 * Reports network state to ConnectNotify subscribers in two ways. A loop started by Start polls
 * CheckNetworkStat every 200 ms and raises an event on the first poll and on each change. Connect
 * and ReDial queue a one-off check on the thread pool that raises Connecting, then success or
 * failure. Handlers run on those worker threads. The connection type comes from the WLAN power
 * status.
 */
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace PDADemo
{
	public delegate void ConnectNotifyEventHandler(object sender, ConnectNotifyEventArgs args);

	public class NetworkManager
	{
        /// <summary>
        /// Volatile so the polling thread sees the write made by Stop.
        /// </summary>
        private volatile bool stopping;
        public bool IsThreadStopped = true;

        public static string GprsName { get; }
        /// <summary>
        /// WLAN while the device's WLAN power is on, else GPRS.
        /// </summary>
        public static ConnType ConnectType
        {
            get { return Urovo.I60X0.GetWlanPowerStatus() == 1 ? ConnType.Wlan : ConnType.Gprs; }
        }
        public event ConnectNotifyEventHandler ConnectNotify;
        protected virtual void OnConnectNotify(ConnectNotifyEventArgs args)
        {
            ConnectNotifyEventHandler handler = ConnectNotify;
            if (handler != null) handler(this, args);
        }

        /// <summary>
        /// Watches the device's network on a background thread and raises the state at start
        /// and on each change.
        /// </summary>
        public void Start()
        {
            stopping = false;
            IsThreadStopped = false;
            System.Threading.Thread th = new System.Threading.Thread(delegate()
            {
                // -1 matches neither 0 nor 1, so the first poll always raises an event.
                int last = -1;
                while (!stopping)
                {
                    int up = Urovo.I60X0.CheckNetworkStat() ? 1 : 0;
                    if (up != last)
                    {
                        last = up;
                        OnConnectNotify(new ConnectNotifyEventArgs(up == 1 ? ConnState.ConnectSuccess : ConnState.ConnectFail,
                            ConnectType, EventType.CONNECT));
                    }
                    System.Threading.Thread.Sleep(200);
                }
                IsThreadStopped = true;
            });
            th.IsBackground = true;
            th.Start();
        }

        public void Stop() { stopping = true; }
		public void Connect(ConnType type)
		{
			System.Threading.ThreadPool.QueueUserWorkItem(delegate
			{
				OnConnectNotify(new ConnectNotifyEventArgs(ConnState.Connecting, type, EventType.CONNECT));
				// On success the event carries the live ConnectType rather than the requested
				// type; on failure it echoes the requested type.
				if (Urovo.I60X0.CheckNetworkStat())
					OnConnectNotify(new ConnectNotifyEventArgs(ConnState.ConnectSuccess, ConnectType, EventType.CONNECT));
				else
					OnConnectNotify(new ConnectNotifyEventArgs(ConnState.ConnectFail, type, EventType.CONNECT));
			});
		}
		public void ReDial(ConnType type) { Connect(type); }
	}
}

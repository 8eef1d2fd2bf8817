using System.Net.Sockets;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace PDADemo
{
	/// <summary>
	/// Views check Type first and act only on CONNECT events.
	/// </summary>
	public delegate void ConnectNotifyEventHandler(object sender, ConnectNotifyEventArgs args);

	public class NetworkManager
	{
        public static string GprsName { get; }
        public event ConnectNotifyEventHandler ConnectNotify;
        protected virtual void OnConnectNotify(ConnectNotifyEventArgs args) { }
        public void Stop() { }
		/// <summary>
		/// Results arrive later through ConnectNotify as fail, timeout or success.
		/// </summary>
		public void Connect(ConnType type) {}
		public void ReDail(ConnType type) {}
	}
}

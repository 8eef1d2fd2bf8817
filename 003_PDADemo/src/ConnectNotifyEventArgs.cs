using System;

namespace PDADemo
{
	/// <summary>
	/// Carries the result, the connection type and the event type.
	/// </summary>
	public class ConnectNotifyEventArgs : EventArgs
	{
        public ConnState ConnectResult { get; }
        public ConnType ConnectType { get; }
        public EventType Type { get; }
	}
}

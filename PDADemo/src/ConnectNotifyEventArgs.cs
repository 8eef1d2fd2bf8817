/*
 * Packs a connection state, a connection type and an event type into event data that is fixed once
 * built: the constructor stores all three and the properties only read them.
 */
using System;
using Microsoft.WindowsCE.Forms;

namespace PDADemo
{
    /// <summary>
    /// Carries the result, the connection type and the event type.
    /// </summary>
    public class ConnectNotifyEventArgs : System.EventArgs
    {
        private ConnState connectResult;
        public ConnState ConnectResult 
        {
            get { return connectResult; }
        }

        private ConnType connectType;
        public ConnType ConnectType
        {
            get { return connectType; }
        }

        private EventType eventType;
        public EventType Type
        {
            get { return eventType; }
        }

        /// <summary>
        /// NetworkManager.Connect passes the requested type for Connecting and failure, but the
        /// current ConnectType on success, so the two can differ.
        /// </summary>
        public ConnectNotifyEventArgs(ConnState connectResult, ConnType connectType, EventType eventType)
        { 
            this.connectResult = connectResult;
            this.connectType = connectType;
            this.eventType = eventType;
        }
    }

}

namespace PDADemo
{
    /// <summary>
    /// States that NetworkManager reports through ConnectNotify.
    /// </summary>
    public enum ConnState
    {
        Connecting,
        ConnectSuccess,
        ConnectFail,
        ConnectTimeout
    }

    public enum ConnType
    {
        Gprs,
        Wlan,
        CONN_LOGIN
    }

    public enum EventType
    {
        CONNECT
    }

    /// <summary>
    /// Indexes into the netStatus image strip.
    /// </summary>
    public enum NetImageType
    {
        NoConnect,
        Connecting,
        GprsConnected,
        WlanConnected
    }

    /// <summary>
    /// Indexes into the batteryStatus image strip.
    /// </summary>
    public enum BatteryImageType
    {
        AC,
        Full,
        Good,
        Normal,
        Low,
        Danger
    }

    /// <summary>
    /// Indexes into the signalStatus image strip.
    /// </summary>
    public enum SignalImageType
    {
        None,
        Strong,
        Good,
        Normal,
        Low
    }
}

using System;

namespace PDADemo
{
  public delegate void PowerNotifyEventHandler(object sender, PowerNotifyEventArgs args);

  public class PowerNotifyEventArgs : EventArgs
  {
      /// <summary>
      /// ACLineStatus and BatteryLifePercent are unsigned values passed on as received.
      /// </summary>
      public uint ACLineStatus { get; }
      public uint BatteryLifePercent { get; }
  }

  /// <summary>
  /// Raises PowerNotify on power changes; Stop ends the monitoring.
  /// </summary>
  public class PowerManager
  {
      protected virtual void OnPowerNotify(PowerNotifyEventArgs args) {}
      public void Stop() { }

      public event PowerNotifyEventHandler PowerNotify;
  }
}

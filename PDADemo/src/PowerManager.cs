/*
 * Polls the device's AC status and battery percentage on a background thread every 200 ms and
 * raises PowerNotify whenever either value changes. Start clears the flags and launches the
 * thread. Stop only sets stopping, and the loop sets IsThreadStopped after it exits. Handlers run
 * on the polling thread.
 */
using System;

namespace PDADemo
{
  public delegate void PowerNotifyEventHandler(object sender, PowerNotifyEventArgs args);

  /// <summary>
  /// Raises PowerNotify on power changes; Stop ends the monitoring.
  /// </summary>
  public class PowerManager
  {
      private volatile bool stopping;
      public bool IsThreadStopped = true;

      protected virtual void OnPowerNotify(PowerNotifyEventArgs args)
      {
          PowerNotifyEventHandler handler = PowerNotify;
          if (handler != null) handler(this, args);
      }

      /// <summary>
      /// Polls the device's power state and raises PowerNotify at start and on each change.
      /// </summary>
      public void Start()
      {
          stopping = false;
          IsThreadStopped = false;
          System.Threading.Thread th = new System.Threading.Thread(delegate()
          {
              // uint.MaxValue makes the first successful reading count as a change, unless both
              // values read as uint.MaxValue.
              uint lastAC = uint.MaxValue, lastPercent = uint.MaxValue;
              while (!stopping)
              {
                  uint ac, percent;
                  // A failed read raises nothing and keeps the last values.
                  if (Urovo.I60X0.GetPowerStatus(out ac, out percent) && (ac != lastAC || percent != lastPercent))
                  {
                      lastAC = ac;
                      lastPercent = percent;
                      OnPowerNotify(new PowerNotifyEventArgs(ac, percent));
                  }
                  System.Threading.Thread.Sleep(200);
              }
              IsThreadStopped = true;
          });
          th.IsBackground = true;
          th.Start();
      }

      public void Stop() { stopping = true; }

      public event PowerNotifyEventHandler PowerNotify;
  }
}

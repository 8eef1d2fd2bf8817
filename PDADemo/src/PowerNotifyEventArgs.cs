/*
 * Carries a power notification's AC line status and battery life percentage as read-only values
 * fixed when the arguments are created.
 */
using System;
using Urovo;

namespace PDADemo
{
    public class PowerNotifyEventArgs : EventArgs
    {
        private uint acLineStatus;
        private uint batteryLifePercent;
        public uint ACLineStatus
        {
            get { return acLineStatus; }
        }
        public uint BatteryLifePercent
        {
            get { return batteryLifePercent; }
        }

        public PowerNotifyEventArgs(uint acLineStatus, uint batteryLifePercent)
        {
            this.acLineStatus = acLineStatus;
            this.batteryLifePercent = batteryLifePercent;
        }
    }
}

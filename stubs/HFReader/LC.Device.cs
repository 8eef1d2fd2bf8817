// Stands in for LC.Device, the handheld's power-control library: the card reader hangs on the GPS
// module's power line, whose state is kept here in memory.
namespace LC
{
    public static class Device
    {
        private static bool gpsPower = false;

        public static bool EnableGpsModule()
        {
            gpsPower = true;
            return true;
        }

        public static bool DisableGpsModule()
        {
            gpsPower = false;
            return true;
        }

        /// <summary>
        /// 1 when the line is on, 0 when off.
        /// </summary>
        public static int GetGpsPowerStatus()
        {
            return gpsPower ? 1 : 0;
        }
    }
}

using System;

namespace PDADemo
{
    /// <summary>
    /// How the login view starts: ALIVE keeps the last user after a short reconnect.
    /// </summary>
    public enum ProgramAction
    {
        ALIVE,
        NEW_INSTANCE
    }

    /// <summary>
    /// What LoginView records about a start of the program.
    /// </summary>
    public class ApplicationArgs
    {
        public string OperatorID;
        public DateTime OperatingDate;
        public string SoftVersion;
        public ProgramAction Action;
    }

    public class MonoUtility
    {
        /// <summary>
        /// True while the device reports its network up.
        /// </summary>
        public static bool IsActivity()
        {
            return Urovo.I60X0.CheckNetworkStat();
        }
    }
}

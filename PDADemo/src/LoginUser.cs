/*
 * Keeps the logged-in user's ID, last connect tick and coordinates as static fields shared across
 * the app. ClearGlobalData resets all four to null or zero.
 */
using PDADemo.PDAService;

namespace PDADemo
{
    public class LoginUser
    {
        public static string LoginUserID { get; set; }
        /// <summary>
        /// Ticks of the last successful login connect.
        /// </summary>
        public static long connTick;
        public static double Longitude;
        public static double Latitude;

        public static void ClearGlobalData()
        {
            LoginUserID = null;
            connTick = 0;
            Longitude = 0;
            Latitude = 0;
        }
    }
}

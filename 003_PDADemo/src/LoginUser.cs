using PDADemo.PDAService;

namespace PDADemo
{
    public class LoginUser
    {
        /// <summary>
        /// Stored statically, so it is shared across views.
        /// </summary>
        public static string LoginUserID { set {} }
    }
}

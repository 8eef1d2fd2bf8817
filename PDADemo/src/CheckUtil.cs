namespace PDADemo
{
	public class CheckUtil
	{
        /// <summary>
        /// Sets file attributes on the given path.
        /// </summary>
        public static void SetFileAttribute(string filePath) { }

        /// <summary>
        /// Returns the message to show for an empty or blank address, else null.
        /// </summary>
        public static string IsUsableName(string text)
        {
            if (text == null || text.Trim().Length == 0)
                return "服务地址不能为空!";
            return null;
        }
	}
}

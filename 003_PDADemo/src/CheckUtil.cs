namespace PDADemo
{
	public class CheckUtil
	{
        /// <summary>
        /// Sets file attributes on the given path.
        /// </summary>
        public static void SetFileAttribute(string filePath) { }
	}
}

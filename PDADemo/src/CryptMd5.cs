using System.Security.Cryptography;

namespace PDADemo
{
	/// <summary>
	/// Key and IV are static, so every caller shares one setting.
	/// </summary>
	public class CryptMd5
	{
        public static string Key { set {} }
        public static string IV { set {} }
	}
}

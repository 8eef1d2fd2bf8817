using System.Data.SqlServerCe;
using PDADemo.PDAService;

namespace PDADemo
{
	public class DatabaseManager
	{
		/// <summary>
		/// Removes the local database, so all stored records are lost.
		/// </summary>
		public void DeleteDatabase() {}
	}
}

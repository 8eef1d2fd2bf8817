using System.Windows.Forms;

namespace PDADemo
{
	public class Helper
	{
		/// <summary>
		/// Sorts by the column that was clicked.
		/// </summary>
		public static void SortListView(ListView list, ColumnClickEventArgs e){}
	}
}

using System.Collections;
using System.Windows.Forms;

namespace PDADemo
{
	public class Helper
	{
		/// <summary>
		/// Sorts by the column that was clicked.
		/// </summary>
		public static void SortListView(ListView list, ColumnClickEventArgs e)
		{
			// Each click flips the column's direction, so a second click reverses the order.
			ColHeader clickedCol = (ColHeader)list.Columns[e.Column];
			clickedCol.ascending = !clickedCol.ascending;

			ArrayList sortArray = new ArrayList();
			foreach (ListViewItem item in list.Items)
				sortArray.Add(new SortWrapper(item, e.Column));
			sortArray.Sort(new SortWrapper.SortComparer(clickedCol.ascending));

			list.BeginUpdate();
			list.Items.Clear();
			foreach (SortWrapper wrapper in sortArray)
				list.Items.Add(wrapper.sortItem);
			list.EndUpdate();
		}
	}

	/// <summary>
	/// A column header that keeps its sort direction.
	/// </summary>
	public class ColHeader : ColumnHeader
	{
		public bool ascending;

		public ColHeader(string text, int width, HorizontalAlignment align, bool asc)
		{
			this.Text = text;
			this.Width = width;
			this.TextAlign = align;
			this.ascending = asc;
		}
	}
}

using System;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace System.Windows.Forms
{	
	/// <summary>
	/// Declared in System.Windows.Forms to supply the item click arguments the Compact Framework
	/// lacks.
	/// </summary>
	public class ListViewItemMouseClickEventArgs : MouseEventArgs
	{
		public ListViewItem Item { set {} }
		public int SubItemIndex { set {} }
	}

	public delegate void ListViewItemMouseClickEventHandler(object sender, ListViewItemMouseClickEventArgs e);
}

namespace PDADemo
{
	using System.Windows.Forms;

	/// <summary>
	/// DesktopCompatible lets the designer host this list on the desktop.
	/// </summary>
	[DesktopCompatible(true)]
	public class ListViewEx : ListView
	{
		protected override void OnParentChanged(EventArgs e)
		{
		}
		
		/// <summary>
		/// Raises ItemMouseClick for the item that was hit.
		/// </summary>
		protected void OnItemMouseClick(ListViewItemMouseClickEventArgs e)
		{
		}

		/// <summary>
		/// Handlers get the clicked item and the index of its subitem.
		/// </summary>
		public event ListViewItemMouseClickEventHandler ItemMouseClick;
		
		protected override void Dispose(bool disposing)
		{
		}
	}
}

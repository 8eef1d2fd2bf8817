using System;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	/// <summary>
	/// DesktopCompatible lets the designer host this control on the desktop.
	/// </summary>
	[DesktopCompatible(true)]
	public class TreeViewEx : TreeView
	{
		protected override void OnParentChanged(EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
		}
	}
}

namespace System.Windows.Forms
{
	/// <summary>
	/// Declared in System.Windows.Forms so tree node click code can use this name on the Compact
	/// Framework.
	/// </summary>
	public class TreeNodeMouseClickEventArgs : MouseEventArgs
	{
		public TreeNode Node { set {} }
	}
}

/*
 * A TreeView subclass marked compatible with the desktop designer; its parent-change and dispose
 * overrides only defer to the base class.
 */
using System;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	[DesktopCompatible(true)]
	public class TreeViewEx : TreeView
	{
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}

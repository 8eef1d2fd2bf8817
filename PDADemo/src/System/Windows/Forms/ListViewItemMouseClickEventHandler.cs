/*
 * Declares the handler signature for ListView item mouse-click events.
 */
using System;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace System.Windows.Forms
{	
	public delegate void ListViewItemMouseClickEventHandler(object sender, ListViewItemMouseClickEventArgs e);
}

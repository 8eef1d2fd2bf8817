using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	[DesktopCompatible(true)]
	public class ImageButton : Control
	{
		public Image BackgroundImage { set {} }

		/// <summary>
		/// The designer treats 16 by 16 as the default and does not serialize it.
		/// </summary>
		[DefaultValue(typeof(Size), "16, 16")]
		public new Size Size { set {} }

		/// <summary>
		/// The pressed look lasts until OnMouseUp.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
		}
	}
}

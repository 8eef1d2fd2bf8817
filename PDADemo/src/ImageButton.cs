/*
 * Draws a settable image as a button face and shifts it while the mouse is down to show a press.
 * Setting the image or changing the pressed state calls Invalidate, so OnPaint redraws.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	[DesktopCompatible(true)]
	public class ImageButton : Control
	{
		private Image image;
		private bool pressed;

		public Image BackgroundImage { set { image = value; Invalidate(); } }

		[DefaultValue(typeof(Size), "16, 16")]
		public new Size Size { set { base.Size = value; } }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			pressed = true;
			Invalidate();
			base.OnMouseDown(e);
		}
		
		protected override void OnMouseUp(MouseEventArgs e)
		{
			pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// While pressed the image is drawn one pixel right and down.
			if (image != null)
				e.Graphics.DrawImage(image, pressed ? 1 : 0, pressed ? 1 : 0);
			base.OnPaint(e);
		}
	}
}

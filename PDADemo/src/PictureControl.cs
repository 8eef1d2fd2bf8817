/*
 * Paints one frame of a horizontal strip image, stretched to the client area, and repaints
 * whenever the frame index or the image is set.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	[DesktopCompatible(true)]
	public class PictureControl : System.Windows.Forms.Control
	{
		private int imageIndex;
		private Image image;

		public int ImageIndex { set { imageIndex = value; Invalidate(); } }
		public Image BackgroundImage { set { image = value; Invalidate(); } }

        [DefaultValue(typeof(Size), "16, 16")]
        public new Size Size { set { base.Size = value; } }

		protected override void OnPaint(PaintEventArgs e)
		{
			// The image is a strip of squares as high as the image; ImageIndex picks one.
			if (image != null)
			{
				// Index 2 on a strip 48 pixels high reads the source square from x 96 to 144.
				int side = image.Height;
				e.Graphics.DrawImage(image, ClientRectangle,
					new Rectangle(imageIndex * side, 0, side, side), GraphicsUnit.Pixel);
			}
			base.OnPaint(e);
		}
	}
}

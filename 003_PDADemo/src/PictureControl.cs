using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	/// <summary>
	/// DesktopCompatible lets the designer host this control on the desktop.
	/// </summary>
	[DesktopCompatible(true)]
	public class PictureControl : System.Windows.Forms.Control
	{
		public int ImageIndex { set {} }
		public Image BackgroundImage { set {} }

        /// <summary>
        /// The designer treats 16 by 16 as the default and does not serialize it.
        /// </summary>
        [DefaultValue(typeof(Size), "16, 16")]
        public new Size Size { set {} }

		protected override void OnPaint(PaintEventArgs e)
		{
		}
	}
}

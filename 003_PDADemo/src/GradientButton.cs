using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	[DesktopCompatible(true)]
	public class GradientButton : Control
	{
		/// <summary>
		/// The designer treats 100 by 30 as the default and does not serialize it.
		/// </summary>
		[DefaultValue(typeof(Size), "100, 30")]
		public new Size Size { set {} }

		/// <summary>
		/// The control paints itself, so size and focus changes need to trigger a redraw.
		/// </summary>
		protected override void OnResize(EventArgs e) {}
		protected override void OnGotFocus(EventArgs e) {}
		protected override void OnLostFocus(EventArgs e) {}
		protected override void OnMouseMove(MouseEventArgs e) {}
		protected override void OnMouseDown(MouseEventArgs e) {}
		protected override void OnMouseUp(MouseEventArgs e) {}
		protected override void OnEnabledChanged(EventArgs e) {}
		protected override void OnKeyDown(KeyEventArgs e) {}
		protected override void OnKeyUp(KeyEventArgs e) {}
		/// <summary>
		/// The background is painted in OnPaint to avoid flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {}
		protected override void OnPaint(PaintEventArgs e) {}

		/// <summary>
		/// Lets code start the button's click without touching the screen.
		/// </summary>
		public void PerformClick() {}
	}
}

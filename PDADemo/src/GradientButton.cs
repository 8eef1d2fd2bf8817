/*
 * Draws a custom push button for the Compact Framework: a rounded outline, a two-band gradient
 * face, a dotted focus rectangle and centred text. Everything is drawn into an off-screen bitmap
 * and copied to the screen in one step. Pointer and key handlers call DrawButton directly for an
 * immediate pressed or raised look. Focus and enabled changes call Invalidate so that OnPaint
 * redraws. OnPaint works out the pressed look from pointer capture and the last pointer position,
 * while key handling pairs Enter or Space down and up to raise Click.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Urovo;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
    [DesktopCompatible(true)]
    public class GradientButton : Control
    {
        /// <summary>
        /// The designer default is 100 by 30 pixels; the value is passed straight to the base Size.
        /// </summary>
        [DefaultValue(typeof(Size), "100, 30")]
        public new Size Size { set { base.Size = value; } }

        /// <summary>
        /// Set by OnGotFocus and cleared by OnLostFocus; while it is true, DrawButton adds the
        /// dotted focus rectangle.
        /// </summary>
        private bool bGetFocus;
        private bool bPressed;
        /// <summary>
        /// Marks that this control handled Enter, Space or an arrow key in OnKeyDown. OnKeyUp
        /// raises Click for Enter or Space only while it is true and then clears it, so a key-up
        /// without a matching key-down here does nothing.
        /// </summary>
        private bool bGotKeyDown = false;
        /// <summary>
        /// Off-screen bitmap sized to the client area; all drawing lands here first and is copied
        /// to the screen at the end of DrawButton.
        /// </summary>
        private Bitmap bmDoubleBuffer;
        /// <summary>
        /// Last pointer position in client coordinates, recorded only while the pointer is
        /// captured.
        /// </summary>
        private Point lastCursorCoordinates;
        /// <summary>
        /// Created on first use at the current client size; assigning a new bitmap disposes the old
        /// one, so only one buffer is held at a time.
        /// </summary>
        private Bitmap DoubleBufferImage
        {
            get
            {
                if (bmDoubleBuffer == null)
                {
                    bmDoubleBuffer = new Bitmap(ClientSize.Width, ClientSize.Height);
                }

                return bmDoubleBuffer;
            }
            set
            {
                if (bmDoubleBuffer != null)
                    bmDoubleBuffer.Dispose();
                bmDoubleBuffer = value;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // The buffer must match the new client size, otherwise drawing beyond the old bitmap's
            // edges would be lost; the setter disposes the old buffer.
            DoubleBufferImage = new Bitmap(ClientSize.Width, ClientSize.Height);
            base.OnResize(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            bGetFocus = true;
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            bGetFocus = false;
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // Only moves during a press matter, because capture is set in OnMouseDown and released
            // in OnMouseUp.
            if (Capture)
            {
                Point pt = new Point(e.X, e.Y);
                // Redraws only when the pointer crosses the button edge. Moving from (10, 10)
                // inside to (-5, 10) outside draws the raised look once, and further moves outside
                // draw nothing.
                if (ClientRectangle.Contains(pt) != ClientRectangle.Contains(lastCursorCoordinates))
                {
                    DrawButton(ClientRectangle.Contains(pt));
                }
                lastCursorCoordinates = pt;
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                bPressed = true;
                // Capture keeps move and up messages coming to this control after the pointer
                // leaves it, which the edge check in OnMouseMove relies on.
                Capture = true;
                Focus();
                DrawButton(true);
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // Runs for any mouse button and always ends capture and draws the raised look.
            bPressed = false;
            Capture = false;
            DrawButton(false);

            base.OnMouseUp(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            bGotKeyDown = true;

            switch (e.KeyCode)
            {
                case Keys.Enter:
                case Keys.Space:
                    // Enter and Space only show the pressed look here; Click is raised on key-up.
                    DrawButton(true);
                    break;
                case Keys.Left:
                case Keys.Up:
                    // Arrow keys move focus to the previous or next sibling, ignoring tab stops,
                    // searching nested controls and wrapping around; these keys skip the base
                    // handler, so KeyDown is not raised for them.
                    Parent.SelectNextControl(this, false, false, true, true);
                    break;
                case Keys.Right:
                case Keys.Down:
                    Parent.SelectNextControl(this, true, false, true, true);
                    break;
                default:
                    // Any other key clears the flag and goes to the base handler as usual.
                    bGotKeyDown = false;
                    base.OnKeyDown(e);
                    break;
            }
        }

        protected override void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                case Keys.Space:
                    if (bGotKeyDown)
                    {
                        DrawButton(false);
                        // The pressed look is undone before Click, so handlers see the raised
                        // button.
                        OnClick(EventArgs.Empty);
                        bGotKeyDown = false;
                    }
                    break;
                default:
                    base.OnKeyUp(e);
                    break;
            }
        }

        /// <summary>
        /// Left empty so the background is not erased before OnPaint. DrawButton fills every pixel
        /// itself, and erasing first would flicker.
        /// The background is painted in OnPaint to avoid flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Shows the pressed look only while a press is in progress and the last recorded
            // pointer position is inside the button.
            DrawButton(e.Graphics, (Capture && ClientRectangle.Contains(lastCursorCoordinates)));
        }

        /// <summary>
        /// Redraws immediately, outside the paint cycle, with a Graphics from CreateGraphics; any
        /// exception from drawing is discarded, so a failed redraw does not reach the input handler
        /// that asked for it.
        /// </summary>
        private void DrawButton(bool pressed)
        {
            try
            {
                Graphics gr = CreateGraphics();
                DrawButton(gr, pressed);
                gr.Dispose();

            }
            catch
            {
            }
        }
        
        /// <summary>
        /// Composes the whole button in the buffer and copies it to gr with a single DrawImage, so
        /// the screen receives only the finished image.
        /// </summary>
        private void DrawButton(Graphics gr, bool pressed)
        {
            Graphics grWork = Graphics.FromImage(DoubleBufferImage);

            System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(SystemColors.Control);
            // The control-colour fill shows through at the corners outside the rounded outline.
            grWork.FillRectangle(sb, ClientRectangle);
            sb.Dispose();

            // In the designer, only this fill, the focus rectangle and the text are drawn, without
            // the native GDI calls below.
            if (Site != null && Site.DesignMode)
            {
            }
            else
            {
                #region DrawBackGround

                // The native calls draw on the buffer through its device context, which must be
                // released before the managed drawing that follows.
                IntPtr hdc = grWork.GetHdc();
                if (!Enabled)
                {
                    IntPtr hpen = Win32.CreatePen(Win32.PS_SOLID, 1, Win32.RGB(160, 160, 160));

                    IntPtr holdPen = Win32.SelectObject(hdc, hpen);
                    // A null brush makes RoundRect draw only the outline, with 6-pixel rounded
                    // corners.
                    IntPtr holdbrush = Win32.SelectObject(hdc, Win32.GetStockObject(StockObjects.NULL_BRUSH));
                    Win32.RoundRect(hdc, 0, 0, Width, Height, 6, 6);
                    // The previous pen and brush are selected back before the pen is deleted,
                    // since a GDI object should not be deleted while it is selected.
                    Win32.SelectObject(hdc, holdPen);
                    Win32.SelectObject(hdc, holdbrush);
                    Win32.DeleteObject(hpen);

                    IntPtr hbrushWork = Win32.CreateSolidBrush(Win32.RGB(236, 236, 236));
                    // The flat disabled face is inset 2 pixels so the outline stays visible; for a
                    // 100 by 30 button it spans from (2, 2) to (98, 28).
                    Win32.RECT rt = new Win32.RECT(2, 2, Width - 2, Height - 2);
                    Win32.FillRect(hdc, ref rt, hbrushWork);
                    Win32.DeleteObject(hbrushWork);
                }
                else
                {
                    IntPtr hpen = Win32.CreatePen(Win32.PS_SOLID, 1, Win32.RGB(112, 112, 112));

                    IntPtr holdPen = Win32.SelectObject(hdc, hpen);
                    IntPtr holdbrush = Win32.SelectObject(hdc, Win32.GetStockObject(StockObjects.NULL_BRUSH));
                    Win32.RoundRect(hdc, 0, 0, Width, Height, 6, 6);
                    Win32.SelectObject(hdc, holdPen);
                    Win32.SelectObject(hdc, holdbrush);
                    Win32.DeleteObject(hpen);

                    // Two rectangles split at Height/2. The top half runs from 242 to 235 and the
                    // bottom half from 221 to 207, giving a visible step at mid height.
                    // GRADIENT_FILL_RECT_V makes each a top-to-bottom gradient.
                    Win32.GRADIENT_RECT[] meshElements = new Win32.GRADIENT_RECT[] {
                            	new Win32.GRADIENT_RECT(0, 1), 
                                new Win32.GRADIENT_RECT(2, 3)};

                    // Vertices 0 and 1 are the corners of the upper band, and 2 and 3 those of the
                    // lower one; for a height of 30 the bands run from y 2 to 15 and from 15 to
                    // 28.
                    Win32.TRIVERTEX[] vertex = new Win32.TRIVERTEX[] {
                            	new Win32.TRIVERTEX(2, 2, 242, 242, 242, 0),
                                new Win32.TRIVERTEX(Width - 2, Height / 2, 235, 235, 235, 0),
                                new Win32.TRIVERTEX(2, Height / 2, 221, 221, 221, 0),
                                new Win32.TRIVERTEX(Width - 2, Height - 2, 207, 207, 207, 0)};
                    Win32.GradientFill(hdc, vertex, 4, meshElements, 2, Win32.GRADIENT_FILL_RECT_V); 
                }
                grWork.ReleaseHdc(hdc);

                #endregion
            }

            if (bGetFocus)
            {
                Pen pen = new Pen(Color.FromArgb(112, 112, 112));
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // For a 100 by 30 button, the dotted rectangle runs from (3, 3) to (96, 26), just
                // inside the face.
                Rectangle rect = new Rectangle(3, 3, Width - 7, Height - 7);
                grWork.DrawRectangle(pen, rect);
                pen.Dispose();
            }

            Rectangle rTest = this.ClientRectangle;
            SizeF sFont = grWork.MeasureString(Text, Font);
            // Text wider than the client area is raised so its first line starts one line height
            // above the middle, leaving room for a second wrapped line; for Height 30 and a line
            // height of 13 the offset is 2. Otherwise it is centred: (30 - 13) / 2 = 8.5,
            // truncated to 8.
            if (sFont.Width > rTest.Width)
                rTest.Offset(0, (rTest.Height / 2 - (int)sFont.Height));
            else
                rTest.Offset(0, (int)((rTest.Height - sFont.Height) / 2));

            if (pressed)
            {
                // Shifts the text 1 px right and down while pressed, by the pointer or by Enter or
                // Space.
                rTest.Offset(1, 1);
            }

            System.Drawing.SolidBrush txtbrush;
            if (Enabled)
                txtbrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            else
                txtbrush = new System.Drawing.SolidBrush(Color.FromArgb(170, 170, 170));
            System.Drawing.StringFormat strFormat = new System.Drawing.StringFormat();
            strFormat.Alignment = StringAlignment.Center;
            // Centre alignment with the rectangle as bounds lets DrawString wrap long text within
            // the button width.
            grWork.DrawString(Text, Font, txtbrush, rTest, strFormat);
            txtbrush.Dispose();

            gr.DrawImage(DoubleBufferImage, 0, 0);
            // Only the buffer's Graphics is disposed; the bitmap itself is kept for the next draw.
            grWork.Dispose();
        }


        /// <summary>
        /// Raises Click only while the button is enabled and visible.
        /// Lets code start the button's click without touching the screen.
        /// </summary>
        public void PerformClick()
        {
            if (Enabled && Visible)
            {
                OnClick(new EventArgs());
            }
        }
    }
}

/*
 * A small always-on-top style progress window that animates a bar on a timer while some work runs.
 * The constructor paints two bitmaps once: a client-sized back buffer with the bar's outline, and
 * a bar strip twice the bar's width whose left half is the filled look and right half the empty
 * look. Each timer tick advances a position, converts it to a pixel width in curWidth and
 * invalidates only the changed strip. OnPaint then copies pixels from the two bitmaps, so nothing
 * is drawn live. ShowProgress and HideProgress start and stop the timer along with showing and
 * hiding the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PDADemo
{
    /// <summary>
    /// Summary description for ProgressDialog.
    /// </summary>
    public class ProgressDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fires timer_Tick every 500 ms while the dialog is shown.
        /// </summary>
        Timer timer;
        GradientButton cancel;
        /// <summary>
        /// Client-sized image of the white background and the bar's rounded outline, built once in
        /// the constructor.
        /// </summary>
        private System.Drawing.Bitmap backBmp;
        /// <summary>
        /// Bar strip of width rect.Width * 2: the left half is the filled appearance and the right
        /// half the empty one.
        /// </summary>
        private System.Drawing.Bitmap foreBmp;

        /// <summary>
        /// Position runs from minimum to maximum and then wraps, so the bar refills repeatedly
        /// rather than showing real progress.
        /// </summary>
        private int minimum = 0;
        private int maximum = 30;
        private int position = 0;
        /// <summary>
        /// Pixel width of the bar currently drawn as filled; timer_Tick sets it and OnPaint reads
        /// it to choose the source offset.
        /// </summary>
        private int curWidth = 0;
        protected MainForm parentForm;

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public MainForm ParentForm
        {
            get { return parentForm; }
            set { parentForm = value; }
        }


        /// <summary>
        /// Bar area in client coordinates, 176 by 18 pixels at (17, 17).
        /// </summary>
        private System.Drawing.Rectangle rect = new Rectangle(17, 17, 176, 18);

        public ProgressDialog()
        {
            InitializeComponent();

            //  Create the back buffer image...
            backBmp = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

            // The HDC from GetHdc must be released before the Graphics is disposed, as is done
            // below.
            Graphics g = Graphics.FromImage(backBmp);
            IntPtr hDC = g.GetHdc();

            //  Fill the background...
            Win32.RECT backRect = new Win32.RECT(0, 0, this.ClientSize.Width, this.ClientSize.Height);
            Win32.FillRect(hDC, ref backRect, Win32.GetStockObject(Win32.WHITE_BRUSH));

            //  Draw the gray outline...
            IntPtr hPen = Win32.CreatePen(Win32.PS_SOLID, 1, Win32.RGB(112, 112, 112));
            // The old pen and brush are put back before DeleteObject, since GDI forbids deleting a
            // pen still selected into a DC.
            IntPtr hPenOld = Win32.SelectObject(hDC, hPen);
            IntPtr hBrushOld = Win32.SelectObject(hDC, Win32.GetStockObject(Win32.WHITE_BRUSH));
            // Outline sits 2 pixels outside rect on every side with 6 by 6 rounded corners, so the
            // bar never paints over it.
            Win32.RoundRect(hDC, rect.Left - 2, rect.Top - 2, rect.Right + 2, rect.Bottom + 2, 6, 6);
            Win32.SelectObject(hDC, hPenOld);
            Win32.SelectObject(hDC, hBrushOld);
            Win32.DeleteObject(hPen);

            g.ReleaseHdc(hDC);
            g.Dispose();

            //  Create the fore buffer image...
            foreBmp = new Bitmap(rect.Width * 2, rect.Height);

            g = Graphics.FromImage(foreBmp);
            hDC = g.GetHdc();

            // Each pair indexes an upper-left and lower-right vertex in gVert; vertical mode
            // blends each rectangle from its top color to its bottom color.
            Win32.GRADIENT_RECT[] gRect = new Win32.GRADIENT_RECT[]{ 
                    new Win32.GRADIENT_RECT(0, 1), 
                    new Win32.GRADIENT_RECT(2, 3), 
                    new Win32.GRADIENT_RECT(4, 5), 
                    new Win32.GRADIENT_RECT(6, 7)};

            // Vertices 0 to 3 cover the top and bottom halves of the left width, and 4 to 7 the
            // same halves of the right width, giving each half a two-band look.
            Win32.TRIVERTEX[] gVert = new Win32.TRIVERTEX[]{
                new Win32.TRIVERTEX(0, 0, 205, 255, 205, 0),
                new Win32.TRIVERTEX(rect.Width, rect.Height / 2, 156, 238, 172, 0),
                new Win32.TRIVERTEX(0, rect.Height / 2, 0, 211, 40, 0),
                new Win32.TRIVERTEX(rect.Width, rect.Height, 28, 226, 51, 0),
                new Win32.TRIVERTEX(rect.Width, 0, 242, 242, 242, 0),
                new Win32.TRIVERTEX(rect.Width * 2, rect.Height / 2, 235, 235, 235, 0),
                new Win32.TRIVERTEX(rect.Width, rect.Height / 2, 221, 221, 221, 0),
                new Win32.TRIVERTEX(rect.Width * 2, rect.Height, 207, 207, 207, 0)};

            Win32.GradientFill(hDC, gVert, (uint)gVert.Length, gRect, (uint)gRect.Length, Win32.GRADIENT_FILL_RECT_V);

            g.ReleaseHdc(hDC);
            g.Dispose();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // With minimum 0 and maximum 30 the position climbs 1 to 30, and the tick after 30
            // wraps it to 0, giving a cycle of 31 ticks.
            if (++position > maximum) position = minimum;
            // Scales position to pixels; position 15 gives 176 * 15 / 30 = 88, and position 30
            // gives the full 176.
            int width = rect.Width * (position - minimum) / (maximum - minimum);

            if (width == 0)
            {
                // After a wrap the whole previously filled span must repaint so it turns back to
                // the empty look.
                Invalidate(new Rectangle(rect.Left, rect.Top, curWidth, rect.Height));
            }
            else
            {
                // Only the newly filled strip from the old width to the new one is repainted.
                Invalidate(new Rectangle(rect.Left + curWidth, rect.Top, width - curWidth, rect.Height));
            }

            curWidth = width;
        }

        /// <summary>
        /// Re-activates the form every time it loses activation, so it keeps focus over other
        /// windows.
        /// </summary>
        private void ProgressDialog_Deactivate(object sender, EventArgs e)
        {
            this.Activate();    //  Wait for the MessageBox to disappear.
        }

        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The bitmaps are not meant for the designer surface, so painting is skipped there.
            if (this.Site != null && this.Site.DesignMode) return;

            //  Draw the back buffer image...
            if (!rect.Contains(e.ClipRectangle))
            {
                // backBmp matches the client area, so the clip rectangle works as both source and
                // destination.
                e.Graphics.DrawImage(backBmp, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            }

            //  Draw the fore buffer image...
            if (rect.IntersectsWith(e.ClipRectangle))
            {
                Rectangle dst_Rect = Rectangle.Intersect(rect, e.ClipRectangle);
                // Source starts at rect.Width - curWidth, so the first curWidth pixels come from
                // the end of the filled half and the rest from the empty half; with curWidth 88,
                // bar x 0 reads strip x 88.
                Rectangle src_Rect = new Rectangle(rect.Width - curWidth + (dst_Rect.Left - rect.Left), 0, dst_Rect.Width, dst_Rect.Height);

                e.Graphics.DrawImage(foreBmp, dst_Rect, src_Rect, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Left empty because OnPaint covers every pixel from the two bitmaps, so erasing first
        /// would only be overdrawn.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //  Do not paint the background...
        }

        public void ShowProgress(string title, bool canCancel)
        {
            this.Text = title;
            // The cancel button is hidden whatever canCancel is.
            cancel.Visible = false;

            // Calling again while shown only changes the title, so the animation is not restarted.
            if (!this.Visible)
            {
                this.Location = new Point(20, 120);
                position = 0;
                timer.Enabled = true;

                this.Show();

                // Runs one tick at once so the bar shows its first step without waiting 500 ms;
                // the null arguments are never read.
                timer_Tick(null, null);
            }
        }

        public void HideProgress()
        {
            // The timer is stopped first so no further ticks invalidate the hidden form.
            timer.Enabled = false;
            this.Hide();
        }

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
                // Both bitmaps are created in the constructor and owned by this form, so they are
                // freed with it.
                backBmp.Dispose();
                foreBmp.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.timer = new System.Windows.Forms.Timer();
            this.cancel = new PDADemo.GradientButton();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // cancel
            // 
            this.cancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.cancel.Location = new System.Drawing.Point(150, 16);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(44, 22);
            this.cancel.TabIndex = 0;
            this.cancel.Text = "取消";
            this.cancel.Visible = false;
            this.cancel.Click += new System.EventHandler(this.cancel_Click);
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(208, 55);
            this.ControlBox = false;
            this.Controls.Add(this.cancel);
            this.Name = "ProgressDialog";
            this.Text = "Progress";
            this.Deactivate += new System.EventHandler(this.ProgressDialog_Deactivate);
            this.ResumeLayout(false);

        }

        #endregion

        private void cancel_Click(object sender, EventArgs e)
        {

        }
    }
}

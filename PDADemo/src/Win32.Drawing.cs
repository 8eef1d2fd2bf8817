/*
 * Declares P/Invoke signatures into coredll.dll, the Windows CE core library, along with the
 * structs and callback delegates they pass. They cover cursors, sounds, system time and tick
 * count, GDI device contexts and bitmaps, gradient and shape drawing, and window lookup and
 * subclassing. For gradients, TRIVERTEX corners are indexed by GRADIENT_RECT entries and handed to
 * GradientFill. GDI handles created here must be released with DeleteObject, DeleteDC or ReleaseDC
 * as appropriate.
 */
using System;                                   
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PDADemo
{
    public partial class Win32
    {
        /// <summary>
        /// Sequential layout keeps the field order the native vertex expects: two ints followed by
        /// four 16-bit channels.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TRIVERTEX
        {
            public int x;
            public int y;
            public ushort Red;
            public ushort Green;
            public ushort Blue;
            public ushort Alpha;
            // The native colour channels are 16 bits wide; the callers pass 0-255.
            public TRIVERTEX(int x, int y, ushort red, ushort green, ushort blue, ushort alpha)
            {
                this.x = x;
                this.y = y;
                // Shifting by 8 moves a 0-255 value into the high byte, so 255 becomes 65280 and
                // 128 becomes 32768. Inputs above 255 lose their upper bits in the ushort cast.
                this.Red = (ushort)(red << 8);
                this.Green = (ushort)(green << 8);
                this.Blue = (ushort)(blue << 8);
                this.Alpha = (ushort)(alpha << 8);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GRADIENT_RECT
        {
            /// <summary>
            /// Indices into the TRIVERTEX array passed to GradientFill, naming the two vertices at
            /// opposite corners of one rectangle.
            /// </summary>
            public uint UpperLeft;
            public uint LowerRight;
            public GRADIENT_RECT(uint upperLeft, uint lowerRight)
            {
                this.UpperLeft = upperLeft;
                this.LowerRight = lowerRight;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
        }

        /// <summary>
        /// Matches the window procedure signature, for use with SetWindowLong and CallWindowProc
        /// when subclassing a window.
        /// </summary>
        public delegate int WndProc(IntPtr hWnd, uint uMsg, uint wParam, int lParam);
        public delegate int HOOKPROC(int code, uint wParam, KBDLLHOOKSTRUCT lParam);

        [DllImport("coredll.dll")]
        public static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);
        [DllImport("coredll.dll")]
        public static extern IntPtr SetCursor(IntPtr hCursor);
        [DllImport("coredll.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, int pvParam, uint fWinIni);
        [DllImport("coredll.dll")]
        public static extern bool sndPlaySound(byte[] pszSound, uint fuSound);
        [DllImport("coredll.dll")]
        public static extern bool SetLocalTime(SYSTEMTIME st);
        /// <summary>
        /// Milliseconds since boot. The uint wraps after about 49.7 days, so elapsed times need
        /// unsigned subtraction.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint GetTickCount();
        [DllImport("coredll.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("coredll.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);
        [DllImport("coredll.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("coredll.dll")]
        public static extern bool DeleteDC(IntPtr hdc);
        [DllImport("coredll.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        [DllImport("coredll.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("coredll.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        [DllImport("coredll.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);
        /// <summary>
        /// dwNumVertex and dwNumMesh give the lengths of the two arrays. dwMode picks horizontal or
        /// vertical fill for rectangle meshes.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern bool GradientFill(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);
        [DllImport("coredll.dll")]
        public static extern bool RoundRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidth, int nHeight);
        [DllImport("coredll.dll")]
        public static extern IntPtr GetStockObject(int nIndex);
        [DllImport("coredll.dll")]
        public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, uint crColor);
        [DllImport("coredll.dll")]
        public static extern IntPtr CreateSolidBrush(uint crColor);
        /// <summary>
        /// ref passes the RECT by address, as the native call expects.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int FillRect(IntPtr hdc, ref RECT lprc, IntPtr hbr);
        /// <summary>
        /// ppvBits receives a pointer to the section's pixel memory, which stays valid while the
        /// bitmap exists.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO pbmi, uint iUsage, ref IntPtr ppvBits, IntPtr hSection, uint dwOffset);
        /// <summary>
        /// Unicode charset because Windows CE exposes only wide-character APIs.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("coredll.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("coredll.dll")]
        public static extern int DefWindowProc(IntPtr hWnd, uint uMsg, uint wParam, int lParam);
        /// <summary>
        /// Returns the previous value, so when replacing the window procedure the old one is kept
        /// for CallWindowProc to forward unhandled messages.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        [DllImport("coredll.dll")]
        public static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, uint wParam, int lParam);
    }
}

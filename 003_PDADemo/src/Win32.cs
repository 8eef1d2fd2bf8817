using System;                                   
using System.Windows.Forms;

namespace PDADemo
{
    public partial class Win32
    {
        /// <summary>
        /// Sequential native layouts are passed to GDI calls, so field order must match the native
        /// structs.
        /// </summary>
        public struct TRIVERTEX
        {
            public TRIVERTEX(int x, int y, ushort red, ushort green, ushort blue, ushort alpha) {}
        }

        public struct GRADIENT_RECT
        {
            public GRADIENT_RECT(uint upperLeft, uint lowerRight) {}
        }

        public struct RECT
        {
            public RECT(int left, int top, int right, int bottom) {}
        }

        /// <summary>
        /// Delegate shapes for a window procedure and a keyboard hook must match their native
        /// signatures.
        /// </summary>
        public delegate int WndProc(IntPtr hWnd, uint uMsg, uint wParam, int lParam);
        public delegate int HOOKPROC(int code, uint wParam, KBDLLHOOKSTRUCT lParam);

        /// <summary>
        /// Native function declarations; their parameter types and order must match the exported
        /// functions.
        /// </summary>
        public static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);
        public static extern IntPtr SetCursor(IntPtr hCursor);
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, int pvParam, uint fWinIni);
        public static extern bool sndPlaySound(byte[] pszSound, uint fuSound);
        public static extern bool SetLocalTime(SYSTEMTIME st);
        public static extern uint GetTickCount();
        /// <summary>
        /// A DC from GetDC must be returned with ReleaseDC on the same window handle.
        /// </summary>
        public static extern IntPtr GetDC(IntPtr hWnd);
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);
        /// <summary>
        /// A memory DC and bitmap are released with DeleteDC and DeleteObject.
        /// </summary>
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        public static extern bool DeleteDC(IntPtr hdc);
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        public static extern bool DeleteObject(IntPtr hObject);
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);
        /// <summary>
        /// dwNumVertex and dwNumMesh must not exceed the lengths of the arrays that are passed.
        /// </summary>
        public static extern bool GradientFill(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);
        public static extern bool RoundRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidth, int nHeight);
        public static extern IntPtr GetStockObject(int nIndex);
        public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, uint crColor);
        public static extern IntPtr CreateSolidBrush(uint crColor);
        public static extern int FillRect(IntPtr hdc, ref RECT lprc, IntPtr hbr);
        public static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO pbmi, uint iUsage, ref IntPtr ppvBits, IntPtr hSection, uint dwOffset);
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        public static extern int DefWindowProc(IntPtr hWnd, uint uMsg, uint wParam, int lParam);
        /// <summary>
        /// Subclassing keeps the old procedure so CallWindowProc can pass messages on to it.
        /// </summary>
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);
        public static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, uint wParam, int lParam);
    }
}

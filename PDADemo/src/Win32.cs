/*
 * Gathers coredll.dll imports, Win32 message and notification constants, and sequential-layout
 * types that mirror native structures, so that notifications, list-view hit tests, events and
 * power calls can be marshaled. RGB and LParamToPoint pack and unpack the integer formats those
 * calls use, and GetVersion reports the assembly version.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PDADemo
{
    /// <summary>
    /// The rest of the native declarations: events, power state, list-view messages, and the
    /// helpers the program uses with them.
    /// </summary>
    public partial class Win32
    {
        public const uint WM_NOTIFY = 0x004E;
        /// <summary>
        /// Notification codes are negative; a WM_NOTIFY handler compares them with NMHDR.code.
        /// </summary>
        public const int NM_CLICK = -2;
        public const int NM_RCLICK = -5;
        /// <summary>
        /// The list-view message base 0x1000 plus 57. It is sent with the SendMessage overload
        /// below, which passes LVHITTESTINFO by reference so the control can fill in the result
        /// fields.
        /// </summary>
        public const uint LVM_SUBITEMHITTEST = 0x1000 + 57;
        public const uint LVHT_ONITEM = 0x0E;
        public const int GWL_WNDPROC = -4;
        public const int WHITE_BRUSH = 0;
        public const int PS_SOLID = 0;
        public const int GRADIENT_FILL_RECT_V = 1;

        /// <summary>
        /// Passed to EventModify as its uint func argument.
        /// </summary>
        public enum EVENT_MODIFY { PULSE = 1, RESET = 2, SET = 3 }

        [StructLayout(LayoutKind.Sequential)]
        public class SYSTEMTIME
        {
            /// <summary>
            /// Field order and widths must match the native structure, because sequential layout
            /// marshals fields in declaration order.
            /// </summary>
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;

            public SYSTEMTIME(DateTime dt)
            {
                wYear = (ushort)dt.Year;
                wMonth = (ushort)dt.Month;
                // DayOfWeek counts Sunday as 0, the same numbering SYSTEMTIME uses.
                wDayOfWeek = (ushort)dt.DayOfWeek;
                wDay = (ushort)dt.Day;
                wHour = (ushort)dt.Hour;
                wMinute = (ushort)dt.Minute;
                wSecond = (ushort)dt.Second;
                wMilliseconds = (ushort)dt.Millisecond;
            }
        }

        /// <summary>
        /// A class, so Marshal.PtrToStructure can fill an existing instance.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public int code;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct LVHITTESTINFO
        {
            /// <summary>
            /// pt goes in as client coordinates; the list view writes flags, iItem and iSubItem.
            /// </summary>
            public Point pt;
            public uint flags;
            public int iItem;
            public int iSubItem;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct KBDLLHOOKSTRUCT
        {
            public uint vkCode;
            public uint scanCode;
            public uint flags;
            public uint time;
            public IntPtr dwExtraInfo;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct BITMAPINFO
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public ushort biPlanes;
            public ushort biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
            /// <summary>
            /// One uint after the header fields holds the first color-table entry.
            /// </summary>
            public uint bmiColors;
        }

        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);
        [DllImport("coredll.dll")]
        public static extern bool CloseHandle(IntPtr hObject);
        [DllImport("coredll.dll")]
        public static extern bool EventModify(IntPtr hEvent, uint func);
        /// <summary>
        /// nCount must not exceed the length of lpHandles, since the native side reads that many
        /// handles.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint WaitForMultipleObjects(uint nCount, IntPtr[] lpHandles, bool fWaitAll, uint dwMilliseconds);
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern uint SetSystemPowerState(string psState, uint StateFlags, uint Options);
        /// <summary>
        /// Returns the last message's screen position packed as x in the low word and y in the high
        /// word, the layout LParamToPoint unpacks.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint GetMessagePos();
        [DllImport("coredll.dll")]
        public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, ref LVHITTESTINFO lParam);

        /// <summary>A COLORREF: red in the low byte.</summary>
        public static uint RGB(int r, int g, int b)
        {
            // Inputs are not masked, so each must be 0 to 255. For example, RGB(255, 128, 0) gives
            // 0x000080FF.
            return (uint)(r | (g << 8) | (b << 16));
        }

        /// <summary>The signed x and y packed in the low and high words.</summary>
        public static Point LParamToPoint(int lParam)
        {
            // The short casts keep the sign, so lParam 0xFFFF0005 gives x 5 and y -1.
            return new Point((short)(lParam & 0xFFFF), (short)(lParam >> 16));
        }

        public static string GetVersion()
        {
            // Formatted as major.minor.build.revision.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }

    /// <summary>
    /// Indexes for Win32.GetStockObject.
    /// </summary>
    public static class StockObjects
    {
        /// <summary>
        /// Selecting it makes shapes draw with no fill.
        /// </summary>
        public const int NULL_BRUSH = 5;
    }
}

/*
 * Replaces a control's window procedure with a managed one, keeping one entry per window handle
 * and one callback per message number. HookWndProc installs the replacement on the first hook for
 * a handle and only adds callbacks after that. UnhookWndProc puts the old procedure back once the
 * last callback for that handle is removed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PDADemo
{
    /// <summary>
    /// Subclasses a control's window so that chosen messages reach a managed callback. A callback
    /// that sets handled keeps the message from the old window procedure.
    /// </summary>
    public class WndProcHooker
    {
        public delegate int WndProcCallback(IntPtr hwnd, uint msg, uint wParam, int lParam, ref bool handled);

        private class HookedWindow
        {
            public Dictionary<uint, WndProcCallback> Callbacks = new Dictionary<uint, WndProcCallback>();
            public Win32.WndProc Proc;      // kept alive while the window holds its pointer
            public IntPtr OldProc;
        }

        /// <summary>
        /// Entries are keyed by the handle read at hook time, so a control is found again only
        /// while it still has that same handle.
        /// </summary>
        private static Dictionary<IntPtr, HookedWindow> windows = new Dictionary<IntPtr, HookedWindow>();

        public static void HookWndProc(Control ctl, WndProcCallback callback, uint msg)
        {
            HookedWindow window;
            if (!windows.TryGetValue(ctl.Handle, out window))
            {
                IntPtr hwnd = ctl.Handle;
                window = new HookedWindow();
                // The anonymous method captures this HookedWindow, so every message for the window
                // reaches its own callback table.
                window.Proc = delegate(IntPtr hWnd, uint uMsg, uint wParam, int lParam)
                {
                    return WindowProc(window, hWnd, uMsg, wParam, lParam);
                };
                window.OldProc = Win32.SetWindowLong(hwnd, Win32.GWL_WNDPROC,
                    Marshal.GetFunctionPointerForDelegate(window.Proc));
                windows[hwnd] = window;
            }
            // Each message has one callback: hooking the same message again replaces the earlier
            // callback.
            window.Callbacks[msg] = callback;
        }

        public static void UnhookWndProc(Control ctl, uint msg)
        {
            HookedWindow window;
            if (!windows.TryGetValue(ctl.Handle, out window))
                return;
            window.Callbacks.Remove(msg);
            if (window.Callbacks.Count == 0)
            {
                // OldProc is restored before the entry is dropped, so the window stops calling
                // Proc before nothing references it.
                Win32.SetWindowLong(ctl.Handle, Win32.GWL_WNDPROC, window.OldProc);
                windows.Remove(ctl.Handle);
            }
        }

        private static int WindowProc(HookedWindow window, IntPtr hWnd, uint msg, uint wParam, int lParam)
        {
            WndProcCallback callback;
            if (window.Callbacks.TryGetValue(msg, out callback))
            {
                bool handled = false;
                int result = callback(hWnd, msg, wParam, lParam, ref handled);
                if (handled)
                    return result;
            }
            return Win32.CallWindowProc(window.OldProc, hWnd, msg, wParam, lParam);
        }
    }
}

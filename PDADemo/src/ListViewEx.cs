/*
 * Extends ListView so that a tap on a row raises ItemMouseClick with the item, the subitem index
 * and the button. A ListView reports clicks as WM_NOTIFY messages sent to its parent window, so
 * the control hooks that message on whatever control is currently its Parent. OnParentChanged
 * moves the hook whenever the parent changes. The handler keeps only click notifications that come
 * from this list, hit-tests the cursor position and raises the event through OnItemMouseClick.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
    /// <summary>
    /// ListView that raises ItemMouseClick with the item and subitem index of a tap, found by
    /// hit-testing the tap point.
    /// DesktopCompatible lets the designer host this list on the desktop.
    /// </summary>
    [DesktopCompatible(true)]
    public class ListViewEx : ListView
    {
        /// <summary>
        /// Holds the control that was last hooked, because by the time OnParentChanged runs, Parent
        /// already refers to the new control.
        /// </summary>
        private Control prevParent = null;

        #region NEW EVENTS
        public event ListViewItemMouseClickEventHandler ItemMouseClick;

        public ListViewEx()
        {
            this.InitializeComponent();
        }

        #region EVENT INVOKERS
        protected void OnItemMouseClick(ListViewItemMouseClickEventArgs e)
        {
            if (ItemMouseClick != null) ItemMouseClick(this, e);
        }
        #endregion
        #endregion

        #region BEHAVIOR ADJUSTMENTS
        protected override void OnParentChanged(EventArgs e)
        {
            // No hook is installed while the control is hosted in a designer.
            if (this.Site == null || !this.Site.DesignMode)
            {
                if (prevParent != null) // Unhook from old parent
                {
                    // The old parent is unhooked first so it stops routing its notifications to a
                    // list it no longer contains.
                    WndProcHooker.UnhookWndProc(prevParent, Win32.WM_NOTIFY);
                }
                prevParent = this.Parent;
                if (this.Parent != null) // Hook to new parent
                {
                    WndProcHooker.HookWndProc(this.Parent, new WndProcHooker.WndProcCallback(WM_Notify_Handler), Win32.WM_NOTIFY);
                }
            }
            base.OnParentChanged(e);
        }
        #endregion

        #region MESSAGE HANDLERS
        /// <summary>
        /// The handler always returns 0 and never sets handled, so the parent still processes every
        /// notification itself.
        /// </summary>
        private int WM_Notify_Handler(IntPtr hwnd, uint msg, uint wParam, int lParam, ref bool handled)
        {
            Win32.NMHDR nmhdr = new Win32.NMHDR();
            // lParam points to the NMHDR header shared by all notifications. Only its sender and
            // code are read.
            Marshal.PtrToStructure((IntPtr)lParam, nmhdr);

            // The parent also gets the notifications of its other controls.
            if (nmhdr.hwndFrom != this.Handle)
            {
                return 0;
            }


            switch (nmhdr.code)
            {
                case Win32.NM_RCLICK:
                case Win32.NM_CLICK:
                    {
                        // GetMessagePos returns the screen position of the last message packed
                        // into one int. The hit test needs client coordinates, so the point is
                        // converted.
                        Point screenCoords = Win32.LParamToPoint((int)Win32.GetMessagePos());
                        Point clientCoords = this.PointToClient(screenCoords);
                        Win32.LVHITTESTINFO lvhInfo = new Win32.LVHITTESTINFO();
                        lvhInfo.pt.X = clientCoords.X;
                        lvhInfo.pt.Y = clientCoords.Y;
                        // LVM_SUBITEMHITTEST fills in the row index, the column index and flags
                        // describing what lies under the point.
                        Win32.SendMessage(this.Handle, Win32.LVM_SUBITEMHITTEST, 0, ref lvhInfo);
                        // A tap that lands on no row leaves LVHT_ONITEM clear, so no event is
                        // raised.
                        if ((lvhInfo.flags & Win32.LVHT_ONITEM) != 0)
                        {
                            bool bRightBtn = (nmhdr.code == Win32.NM_RCLICK);
                            RaiseItemMouseClickEvent(lvhInfo.iItem, lvhInfo.iSubItem
                                , (bRightBtn ? MouseButtons.Right : MouseButtons.Left), clientCoords);
                        }
                        break;
                    }

                default:
                    break;
            }

            return 0; // Pass the message on to the default handler
        }

        void RaiseItemMouseClickEvent(int iItem, int iSubItem, MouseButtons button, Point coords)
        {
            // The row index from the hit test is used directly as an index into Items, and the
            // click count is always 1.
            ListViewItemMouseClickEventArgs lvmArgs = new ListViewItemMouseClickEventArgs(this.Items[iItem], iSubItem
                , button, 1, coords.X, coords.Y);
            OnItemMouseClick(lvmArgs);
        }
        #endregion

        #region CLEAN UP
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region DESIGNER
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }

}

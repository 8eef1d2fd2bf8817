using System;

namespace System.Windows.Forms
{
    /// <summary>
    /// Mouse event arguments extended with the tapped item and subitem index. The wheel delta is
    /// always 0.
    /// Declared in System.Windows.Forms to supply the item click arguments the Compact Framework
    /// lacks.
    /// </summary>
    public class ListViewItemMouseClickEventArgs : MouseEventArgs
    {
        ListViewItem itemValue;
        int subItemIndex;

        public ListViewItemMouseClickEventArgs(ListViewItem item, int subItemIndex, MouseButtons button, int clicks, int x, int y)
            : base(button, clicks, x, y, 0)
        {
            itemValue = item;
            this.subItemIndex = subItemIndex;
        }

        public ListViewItem Item
        {
            get { return itemValue; }
            set { itemValue = value; }
        }

        public int SubItemIndex
        {
            get { return this.subItemIndex; }
            set { this.subItemIndex = value; }
        }

        public override string ToString()
        {
            // Throws if Item is null. The subitem index is not included in the text.
            return String.Format("ListViewItemMouseClickEventArgs\r\n\tNode: {0}\r\n\tButton: {1}\r\n\tX: {2}\r\n\tY: {3}"
                , itemValue.Text, Button.ToString(), X, Y);
        }
    }
}

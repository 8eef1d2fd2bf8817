/*
 * Extends MouseEventArgs with the clicked TreeNode and passes a wheel delta of 0, since a click
 * has none.
 */
using System;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    /// <summary>
    /// TreeNode鼠标点击事件参数
    /// Declared in System.Windows.Forms so tree node click code can use this name on the Compact
    /// Framework.
    /// </summary>
    public class TreeNodeMouseClickEventArgs : MouseEventArgs
    {
        private TreeNode nodeValue = null;

        public TreeNodeMouseClickEventArgs(TreeNode node, MouseButtons button, int clicks, int x, int y) :
            base(button, clicks, x, y, 0)
        {
            nodeValue = node;
        }
        public TreeNode Node
        {
            get { return nodeValue; }
            set { nodeValue = value; }
        }

        /// <summary>
        /// Reads Node.Text, so Node must be set before this is called.
        /// </summary>
        public override string ToString()
        {
            return String.Format("TreeNodeMouseClickEventArgs\r\n\tNode: {0}\r\n\tButton: {1}\r\n\tX: {2}\r\n\tY: {3}",
                                nodeValue.Text, this.Button.ToString(), this.X, this.Y);
        }
    }
}

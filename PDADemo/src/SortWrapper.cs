/*
 * Pairs a ListViewItem with a column index so a collection of wrappers can be sorted by that
 * column's text. SortComparer reads both subitem texts and orders them with string.CompareTo, a
 * text comparison, so "10" sorts before "9". The column index must exist in each item's SubItems,
 * or reading it throws.
 */
using System;
using System.Windows.Forms;
using System.Collections;


namespace PDADemo
{
    public class SortWrapper
    {
        /// <summary>
        /// 需要排序的ListViewItem
        /// </summary>
        internal ListViewItem sortItem;

        /// <summary>
        /// 排序列
        /// </summary>
        internal int sortColumn;

        public SortWrapper(ListViewItem Item, int iColumn)
        {
            this.sortItem = Item;
            this.sortColumn = iColumn;
        }

        public string Text
        {
            get
            {
                // Reads the current text of the chosen subitem, so a later edit to the item
                // changes the sort order.
                return sortItem.SubItems[sortColumn].Text;
            }
        }

        #region ListViewItemComparer
        /// <summary>
        /// 自定义Item比较方式
        /// </summary>
        public class SortComparer : IComparer
        {
            /// <summary>
            /// 排序方式  true:ascending false:descending
            /// </summary>
            private bool ascending;

            /// <summary>
            ///构造函数:创建一个排序比较器
            /// </summary>
            /// <param name="asc">升序true/降序false</param>
            public SortComparer(bool asc)
            {
                this.ascending = asc;
            }

            #region IComparer 成员
            /// <summary>
            /// 排序算法
            /// </summary>
            public int Compare(object x, object y)
            {
                SortWrapper s1 = (SortWrapper)x;
                SortWrapper s2 = (SortWrapper)y;

                string strValue1 = s1.sortItem.SubItems[s1.sortColumn].Text;
                string strValue2 = s2.sortItem.SubItems[s2.sortColumn].Text;

                // Multiplying by -1 reverses the order for descending sorts. For example,
                // comparing "a" with "b" gives a negative result when ascending and a positive one
                // when descending.
                return strValue1.CompareTo(strValue2) * (ascending ? 1 : -1);
            }
            #endregion
        }
        #endregion
    }
}

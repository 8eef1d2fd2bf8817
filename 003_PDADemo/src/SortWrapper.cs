using System.Windows.Forms;

namespace PDADemo
{
	public class SortWrapper
    {
        /// <summary>
        /// Read-only; supplies the text used when sorting.
        /// </summary>
        public string Text { get; }
	}
}

using System.Windows.Forms;
using System.Resources;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
	public partial class DefaultMenuView : BaseView
	{
		/// <summary>
		/// Called once the view is attached through ParentForm.
		/// </summary>
		public override void OnLoad() {}
        /// <summary>
        /// Hot keys are routed to each view through this override.
        /// </summary>
        public override void OnHotKey(object sender, KeyEventArgs e) {}

		protected override void Dispose(bool disposing)
		{
		}
	}
}

namespace PDADemo
{
	using System.Windows.Forms;
	using Microsoft.CompactFramework.Design;
	
	public partial class SetServiceView : BaseView
	{
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}

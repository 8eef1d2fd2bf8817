namespace PDADemo
{
	using System.Windows.Forms;
	using System.Resources;
	using Microsoft.CompactFramework.Design;
	
	public partial class DefaultMenuView : BaseView
	{
		public DefaultMenuView()
		{
		}
	}
}

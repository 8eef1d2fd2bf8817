namespace PDADemo.Views
{
	using System.Windows.Forms;

	using Microsoft.CompactFramework.Design;

    public class DataQueryView : BaseView
    {
        public static int QueryType { set {} }

        public DataQueryView()
        {
        }

        public override void OnLoad()
        {
		}

        public override void OnHotKey(object sender, KeyEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}

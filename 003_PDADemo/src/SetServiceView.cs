using System.Windows.Forms;
using PDADemo.PDAService;
using Microsoft.CompactFramework.Design;

namespace PDADemo
{
    public partial class SetServiceView : BaseView
    {
        public SetServiceView() { }

        public override void OnLoad()
        {
            // Title writes straight to the title text box of BaseView.
            Title = "Set service";
        }
    }
}

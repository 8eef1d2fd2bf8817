namespace PDADemo
{
	using System.Windows.Forms;
	using Microsoft.CompactFramework.Design;
	
	public class ProgressDialog : Form
	{
		public MainForm ParentForm
		{
			set
			{
				Owner = value;
				CenterToParent();
			}
		}

		protected override void Dispose(bool disposing)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		public void ShowProgress(string message, bool canClose)
		{
		}

		public void HideProgress()
		{
		}
	}
}

using System;
using System.Windows.Forms;

namespace PDADemo
{
    static class Program
    {
        /// <summary>
        /// Starts the program with its main form as the parent of every view.
        /// </summary>
        [STAThread]
        static void Main()
        {
            MainForm form = new MainForm();
            GlobalCache.Instance.ParentForm = form;
            Application.Run(form);
        }
    }
}

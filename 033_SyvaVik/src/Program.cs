using System;
using System.Windows.Forms;

namespace SyvaVik
{
    static class Program
    {
        /// <summary>
        /// The update manager: the tray form, which hides itself on first activation.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormSyvaVik());
        }
    }
}

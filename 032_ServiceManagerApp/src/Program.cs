using System;
using System.Windows.Forms;

namespace ServiceManagerApp
{
    static class Program
    {
        /// <summary>
        /// The service manager: the tray form, which hides itself when first shown.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new PropertiesForm());
        }
    }
}

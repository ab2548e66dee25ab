/*
 * Child window that loads its XAML content and subscribes to its own Closed event when it is
 * constructed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DataMan_SL;

namespace SETUP_UI.SystemSetup.Setting
{
    public partial class InitializationWindow : ChildWindow
    {
        public InitializationWindow()
        {
            InitializeComponent();
            this.Closed += new EventHandler(InitializationWindow_Closed);
        }

        void InitializationWindow_Closed(object sender, EventArgs e)
        {
        }
    }
}

/*
 * WPF user-control code-behind whose constructor only builds the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Resources;
using SETUP_UI.Common;


namespace SETUP_UI
{
    public partial class SchesuleInfomationSet : UserControl
    {
        public SchesuleInfomationSet()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF user control whose content and behavior come entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SETUP_UI.MediaPlayer
{
    public partial class loading : UserControl
    {
        public loading()
        {
            // Must run before any named element from the XAML is accessed.
            InitializeComponent();
        }
    }
}

/*
 * Page with no content of its own beyond its markup; constructing it only loads the component, and
 * arriving by navigation does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace SETUP_UI.Common.CommonControl
{
	public partial class BlankPage : Page
	{
		public BlankPage()
		{
			this.InitializeComponent();
		}

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
        }
	}
}

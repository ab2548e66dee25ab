/*
 * Code-behind for a child-window dialog that reports the user's choice: OK sets DialogResult to
 * true, while Cancel and the Escape key set it to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SETUP_UI.MediaPlayer
{
	public partial class ResultMessageBox : ChildWindow
	{
		public ResultMessageBox()
		{
			this.InitializeComponent();
		}

        /// <summary>
        /// Only Escape is handled, and any other key leaves the dialog open.
        /// </summary>
        private void ResultMessageBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }


		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
            this.DialogResult = true;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
            this.DialogResult = false;
		}
	}
}

/*
 * Child-window message box that closes with a false dialog result, either when Escape is pressed
 * or when the cancel button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC_UI.LiveControl
{
    public partial class MyMessageBox : ChildWindow
    {
        public MyMessageBox()
        {
            InitializeComponent();

            this.KeyDown += new KeyEventHandler(MyMessageBox_KeyDown);
        }

        void MyMessageBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys are ignored, and setting DialogResult closes the ChildWindow.
            if (e.Key == Key.Escape) this.DialogResult = false;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}

/*
 * A ChildWindow message dialog that only reports a result: OK sets DialogResult to true, while
 * Cancel and the Escape key both set it to false, so callers cannot tell Escape from Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

/// <summary>
/// 메세지 박스
/// 어떤 곳에서 글자를 띄워  줄때
/// </summary>
namespace WEB_CLIENT_CC.MediaPlayerCtl
{
    public partial class ResultMessageBox : ChildWindow
    {
        public ResultMessageBox()
        {
            InitializeComponent();

            // Escape is listened for on the window itself and gives keyboard users the Cancel
            // result.
            this.KeyDown += new KeyEventHandler(ResultMessageBox_KeyDown);
        }

        void ResultMessageBox_KeyDown(object sender, KeyEventArgs e)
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

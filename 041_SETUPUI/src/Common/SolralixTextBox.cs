/*
 * A TextBox that handles its own TextChanged event and does work there only when a positive
 * MaxLength is set.
 */
using System.Windows;
using System.Windows.Controls;

namespace SETUP_UI.Common
{
    public class SolralixTextBox : TextBox
    {
        public SolralixTextBox()
        {
            this.TextChanged += new TextChangedEventHandler(SolralixTextBox_TextChanged);
        }

        private void SolralixTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A MaxLength of zero means no length limit in WPF, so unlimited boxes skip this step.
            if (this.MaxLength > 0)
            {
                int leng = CommonClassLibrary.AnsiUtil.GetAnsiCount(this.Text);
            }
        }
    }
}

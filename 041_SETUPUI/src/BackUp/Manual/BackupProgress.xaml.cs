/*
 * Code-behind for a child window that closes with DialogResult true from its OK button and false
 * from its Cancel button; setting DialogResult on a ChildWindow is what closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SETUP_UI.BackUp.Manual
{
    public partial class BackupProgress : ChildWindow
    {
        public BackupProgress()
        {
            InitializeComponent();
            this.Closed += new EventHandler(BackupProgress_Closed);
        }

        private void BackupProgress_Closed(object sender, EventArgs e)
        {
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

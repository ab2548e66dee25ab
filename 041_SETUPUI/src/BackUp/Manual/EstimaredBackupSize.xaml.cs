/*
 * Turns a backup size given in megabytes into a short number string and a unit, stored in two
 * private dependency properties that the control's markup can display. Writing BackupSize is the
 * only way to change them: it scales the value and sets both, and a change to the number passes
 * through a static callback to an overridable hook.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan_SL;

namespace SETUP_UI.BackUp.Manual
{
    public partial class EstimaredBackupSize : UserControl
    {
        private string BackupSizeValue
        {
            get { return (string)GetValue(BackupSizeValueProperty); }
            set { SetValue(BackupSizeValueProperty, value); }
        }

        private string BackupSizeUnit
        {
            get { return (string)GetValue(BackupSizeUnitProperty); }
            set { SetValue(BackupSizeUnitProperty, value); }
        }

        /// <summary>
        /// Write-only input in MB; each step divides by 1024 only when the value is strictly above
        /// 1024, so 1024 stays 1024 MB, 1536 becomes 1.5 GB and 1572864 becomes 1.5 TB, with TB as
        /// the largest unit.
        /// </summary>
        public uint BackupSize
        {
            set
            {
                double size = value;
                String unit = "MB";

                if (size > 1024) {
                    size = size / 1024;
                    unit = "GB";
                    if (size > 1024)
                    {
                        size = size / 1024;
                        unit = "TB";
                    }
                }

                // The custom format keeps at most one decimal digit, rounding the rest.
                BackupSizeValue = size.ToString(".#");
                BackupSizeUnit = unit;
            }
        }


        #region Internal Control, Constructor

        /// <summary>
        /// The defaults "0.0" and "MB" are shown until BackupSize is first written.
        /// </summary>
        public static readonly DependencyProperty BackupSizeValueProperty = DependencyProperty.Register("BackupSizeValue", typeof(string), typeof(EstimaredBackupSize), new PropertyMetadata("0.0", new PropertyChangedCallback(OnBackupSizeValueChanged)));
        public static readonly DependencyProperty BackupSizeUnitProperty = DependencyProperty.Register("BackupSizeUnit", typeof(string), typeof(EstimaredBackupSize), new PropertyMetadata("MB"));

        public EstimaredBackupSize()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        #region property changed for BackupSizeValue
        protected virtual void OnBackupSizeValueChanged(DependencyPropertyChangedEventArgs e)
        {

        }
        private static void OnBackupSizeValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EstimaredBackupSize)d).OnBackupSizeValueChanged(e);
        }
        #endregion

        #endregion
    }
}

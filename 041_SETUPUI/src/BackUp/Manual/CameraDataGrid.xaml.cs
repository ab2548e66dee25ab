/*
 * Builds the channel grid for manual backup and reports which cameras the user ticked. The
 * constructor fills the grid with one placeholder row per channel up to MaxChannel, then puts each
 * activated camera from the schedule system in its channel's place. The header checkbox ticks or
 * clears every row with a positive uid, and the row handler undoes mouse ticks on rows without
 * one. CheckItemUid reads back the selected uids.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

namespace SETUP_UI.BackUp.Manual
{
    public partial class CameraDataGrid : UserControl
    {
        /// <summary>
        /// Supplies the camera list read by SetGridDataSource; each control creates its own
        /// instance.
        /// </summary>
        BackUp.Schedule.ScheduleSystem scheduleSystem = new Schedule.ScheduleSystem();

        public CameraDataGrid()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it writes to cameraDataGrid, which exists
            // only once the XAML is loaded.
            SetGridDataSource();
        }

        public void SetGridDataSource(ObservableCollection<CameraSource> Data)
        {
            // The other handlers cast ItemsSource back to ObservableCollection<CameraSource>, so
            // this is the only kind of source they expect.
            cameraDataGrid.ItemsSource = Data;
        }

        public void SetGridDataSource()
        {
            var datas = scheduleSystem.GetCameraSource();
            var Cameradata = new ObservableCollection<CameraSource>();
            var MainSystem = Common.Main.MainSystem.Instance();
            // For example, MaxChannel 4 gives rows with Index 1 to 4, all named "Deactivated" and
            // unselected.
            for (int i = 0, idx = MainSystem.MaxChannel; i < idx; i++)
            {
                CameraSource Camera = new CameraSource();
                Camera.Index = i + 1;
                Camera.CameraName = "Deactivated";
                Camera.IsSelected = false;
                Cameradata.Add(Camera);
            }

            foreach (var data in datas)
            {
                if (data.IsActivation == true)
                {
                    CameraSource Camera = new CameraSource();
                    // Replacement rows carry the channel in ActivatedIndex, and Index is left
                    // unset.
                    Camera.ActivatedIndex = data.CameraIndex;
                    Camera.CameraName = data.CameraName;
                    Camera.CameraUid = data.CameraUid;
                    // CameraIndex is 1-based: camera 3 replaces the placeholder at position 2,
                    // which keeps rows in channel order. An index outside 1..MaxChannel makes
                    // RemoveAt throw ArgumentOutOfRangeException.
                    Cameradata.RemoveAt(data.CameraIndex - 1);
                    Cameradata.Insert(data.CameraIndex - 1, Camera);
                }
            }

            this.SetGridDataSource(Cameradata);
        }

        public ObservableCollection<int> CheckItemUid()
        {
            // Uids come out in grid order. The result is empty when no source is set or nothing is
            // ticked.
            ObservableCollection<CameraSource> items = (ObservableCollection<CameraSource>)cameraDataGrid.ItemsSource;
            ObservableCollection<int> Uids = new ObservableCollection<int>();
            if (items != null)
            {
                foreach (var item in items)
                {
                    if (item.IsSelected)
                    {
                        Uids.Add((int)item.CameraUid);
                    }
                }
            }
            return Uids;
        }

        /// <summary>
        /// Only a mouse-driven tick is checked; ticks set through binding or the header pass
        /// through. The guard uses the row bound to the clicked checkbox.
        /// </summary>
        private void cbSelect_Checked(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;

            if (checkbox.IsMouseOver)
            {
                var selectedData = checkbox.DataContext as CameraSource;

                if (selectedData == null || selectedData.CameraUid <= 0)
                {
                    // Setting IsChecked to false raises Unchecked, not Checked, so this handler is
                    // not re-entered.
                    checkbox.IsChecked = false;
                }
            }
        }

        private void Header_Checked(object sender, RoutedEventArgs e)
        {
            ObservableCollection<CameraSource> items = (ObservableCollection<CameraSource>)cameraDataGrid.ItemsSource;
            if (items != null)
            {
                foreach (var item in items)
                {
                    // Rows whose uid is zero or below are skipped, so placeholders never become
                    // selected.
                    if (item.CameraUid > 0)
                        item.IsSelected = true;
                }
            }
            cameraDataGrid.ItemsSource = items;
        }

        private void Header_Unchecked(object sender, RoutedEventArgs e)
        {
            ObservableCollection<CameraSource> items = (ObservableCollection<CameraSource>)cameraDataGrid.ItemsSource;
            if (items != null)
            {
                foreach (var item in items)
                {
                    // This mirrors Header_Checked and clears only rows that have a positive uid.
                    if (item.CameraUid > 0)
                        item.IsSelected = false;
                }
            }
            cameraDataGrid.ItemsSource = items;
        }

        private void cbHeader_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

/*
 * Backs the manual backup page. Two buttons check the time range, the destination and the camera
 * selection taken from the page's user controls, then pass the gathered settings to the
 * ManualBackup.ManualSystem singleton. Calculate sends mode 1 and Start Backup sends mode 2, both
 * through the shared RequestData method, which reads every control again when it sends. The page
 * also listens to the MainSystem singleton's UIEvent and shows the size from any VNP_BACKUP_MANUAL
 * payload in the estimated-size control, without checking which button was pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

using DataMan.Structs;

namespace SETUP_UI.BackUp.Manual
{
    public partial class ManualPage : Page
    {
        /// <summary>
        /// This is the shared MainSystem instance, and the constructor subscribes to its UIEvent so
        /// that event data posted through it reaches main_UIEvent.
        /// </summary>
        private Common.Main.MainSystem main = Common.Main.MainSystem.Instance();

        public ManualPage()
        {
            InitializeComponent();

            btn_Calculate.Click += new RoutedEventHandler(btn_Calculate_Click);
            btn_StartBackup.Click += new RoutedEventHandler(btn_StartBackup_Click);

            main.UIEvent += new Common.Main.MainSystem.UIEventSink(main_UIEvent);
        }

        /// <summary>
        /// Collects the current control values and passes them in one call to SetMenualData, with
        /// mode 1 from btn_Calculate_Click and mode 2 from btn_StartBackup_Click. It does no
        /// checking itself, so callers must validate first.
        /// </summary>
        private void RequestData(int mode)
        {
            ManualBackup.ManualSystem system = ManualBackup.ManualSystem.Instance();

            // The combo box index is shifted by one, so the first medium becomes 1, and with no
            // selection SelectedIndex is -1 and the value sent is 0.
            byte drive_index            = (byte)(uc_backupDestination.cbb_Media.SelectedIndex + 1);
            string strPath              = uc_backupDestination.MediaPath;
            bool isFormat1              = uc_backupFormat.IsFormatType1;
            bool isFormat2              = uc_backupFormat.IsFormatType2;

            List<uint> uidCamera = new List<uint>();
            // Checked camera uids come back as ints and are converted to uint for the request
            // array, and an empty check list yields an empty array.
            foreach (int uid in uc_cameraDataGrid.CheckItemUid())
            {
                uidCamera.Add((uint)uid);
            }

            uint[] camera_uid           = uidCamera.ToArray();

            // Date and time parts are passed separately here, unlike the click handlers, which
            // merge them only to compare the range.
            DateTime start_date         = uc_timeRange.StartDate;
            DateTime start_time         = uc_timeRange.StartTime;
            DateTime end_date           = uc_timeRange.EndDate;
            DateTime end_time           = uc_timeRange.EndTime;

            system.SetMenualData(mode, isFormat1, isFormat2, start_date, start_time, end_date, end_time, drive_index, strPath, camera_uid);
        }

        private void main_UIEvent(object sender, Common.UIEventArgs e)
        {
            // Event data of any other type gives null from the cast and is ignored, so only
            // VNP_BACKUP_MANUAL payloads change the displayed size.
            VNP_BACKUP_MANUAL info = e.Data as VNP_BACKUP_MANUAL;

            if (info != null)
            {
                uc_estimaredBackupSize.BackupSize = info.size;
            }
        }

        void btn_StartBackup_Click(object sender, RoutedEventArgs e)
        {
            DateTime start_date = uc_timeRange.StartDate;
            DateTime start_time = uc_timeRange.StartTime;
            DateTime end_date   = uc_timeRange.EndDate;
            DateTime end_time   = uc_timeRange.EndTime;

            // Only the time of day of StartTime is added, so any date it carries is ignored.
            // For example, a date at midnight plus 54,000,000,000 ticks gives 01:30 on that date.
            DateTime start_total = new DateTime(start_date.Ticks + start_time.TimeOfDay.Ticks);
            DateTime end_total   = new DateTime(end_date.Ticks + end_time.TimeOfDay.Ticks);

            // Equal start and end values are also refused, so a zero-length range never reaches
            // RequestData.
            if (start_total.Ticks >= end_total.Ticks)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.Ok,
                                                                         CommonClassLibrary.CommonWindow.WindowType.Warning,
                                                                         "The start time is greater than or equal to the end time.");
                return;
            }

            string strPath = uc_backupDestination.MediaPath;

            // Only Start Backup checks the destination path, while Calculate sends whatever path
            // is set, even an empty one.
            if (strPath.Length == 0)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.Ok,
                                                                         CommonClassLibrary.CommonWindow.WindowType.Warning,
                                                                         "Set the file path before starting backup.");
                return;
            }

            System.Collections.ObjectModel.ObservableCollection<int> checkedItemUID = uc_cameraDataGrid.CheckItemUid();

            // CheckItemUid is read again inside RequestData, so the list checked here and the list
            // sent are taken from the grid separately.
            if (checkedItemUID.Count == 0)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.Ok,
                                                                         CommonClassLibrary.CommonWindow.WindowType.Warning,
                                                                         "No camera is selected.");
                return;
            }

            // All three checks have passed, and mode 2 goes down the same data path that Calculate
            // uses with mode 1.
            RequestData(2);
        }

        void btn_Calculate_Click(object sender, RoutedEventArgs e)
        {
            DateTime start_date = uc_timeRange.StartDate;
            DateTime start_time = uc_timeRange.StartTime;
            DateTime end_date   = uc_timeRange.EndDate;
            DateTime end_time   = uc_timeRange.EndTime;

            // This is the same merge and order check as in btn_StartBackup_Click: for example, a
            // start of 09:00 and an end of 09:00 on the same day is rejected because the ticks are
            // equal.
            DateTime start_total = new DateTime(start_date.Ticks + start_time.TimeOfDay.Ticks);
            DateTime end_total   = new DateTime(end_date.Ticks + end_time.TimeOfDay.Ticks);

            if (start_total.Ticks >= end_total.Ticks)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.Ok,
                                                                         CommonClassLibrary.CommonWindow.WindowType.Warning,
                                                                         "The start time is greater than or equal to the end time.");
                return;
            }

            System.Collections.ObjectModel.ObservableCollection<int> checkedItemUID = uc_cameraDataGrid.CheckItemUid();

            if (checkedItemUID.Count == 0)
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.Ok,
                                                                         CommonClassLibrary.CommonWindow.WindowType.Warning,
                                                                         "No camera is selected.");
                return;
            }

            RequestData(1);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }
}

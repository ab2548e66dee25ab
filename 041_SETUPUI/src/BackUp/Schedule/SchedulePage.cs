/*
 * Lets the user view and edit backup schedules, loading each one from MainSystem's object store
 * into the name, time, destination and camera editors. Choosing a row in the schedule grid loads
 * that schedule through selectUid. If the previously selected schedule has unsaved edits, the user
 * is asked before the switch. Apply checks the inputs, copies them into a fresh
 * VNP_BACKUP_SCHEDULE that keeps the stored uid and type, and sends it as a change request.
 * Replies arrive through UIEvent, which the page listens to only between OpenPage and ClosePage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan.Utility;
using SETUP_UI.Common.Main;
using SETUP_UI.Common;
using DataMan.Packet;
using DataMan.Structs;
using CommonClassLibrary.CommonWindow;
using ScheduleClassLibrary;
using LangLib_SL;
using CommonClassLibrary;
using datetimeutility = DataMan.Utility.Control;

namespace SETUP_UI.BackUp.Schedule
{
    public partial class SchedulePage : Page, ISubPage
    {
        ScheduleSystem SS = ScheduleSystem.Instance();

        MainSystem main = MainSystem.Instance();

        /// <summary>
        /// Uid of the schedule shown in the editors. Zero means none; ShowBakcup loads only when it
        /// is above zero, and Apply reads the stored node through it.
        /// </summary>
        private uint selectUid = 0;

        /// <summary>
        /// Drive path of the node last loaded by ShowBakcup or after a ScheduleChange_OK reply.
        /// Within this class it is only written.
        /// </summary>
        string oldbackupPath = "";


        public SchedulePage()
        {
            InitializeComponent();

            btn_BackupScheduleApply.Click += (btn_BackupScheduleApply_Click);

            uc_ScheduleDataGrid.ChangedSchduleItemEvnet += (uc_ScheduleDataGrid_ChangedSchduleItem);
            uc_ScheduleDataGrid.SetDataGridSourceEvent += (uc_ScheduleDataGrid_SetDataGridSource);
            uc_ScheduleDataGrid.DataCountCheckCount += (uc_ScheduleDataGrid_DataCountCheckCount);

            SetLanguage();
        }

        public void SetLanguage()
        {
            uc_ScheduleDataGrid.SetLanguage();

            uc_NameDescription.SetLanguage();

            tb_TimeSetup.Text = MultilingualOperation.GetTransText("Time Setup");

            uc_TimeSetup.SetLanguage();

            tb_BackupDestination.Text = MultilingualOperation.GetTransText("Backup Destination");

            uc_BackupDestination.SetLanguage();

            tb_Camera.Text = MultilingualOperation.GetTransText("Camera");

            uc_CameraDataGrid.SetLanguage();

            btn_BackupScheduleApply.Content = MultilingualOperation.GetTransText("Apply");
            


        }

        /// <summary>
        /// Handles MainSystem replies while the page is open. Create and change failures show the
        /// error code and text, and ChangeObject_OK needs no action here.
        /// </summary>
        private void main_UIEvent(object sender, UIEventArgs e)
        {

            switch ((UI_RESPONSE)e.Description)
            {
                case UI_RESPONSE.CreateObject_Failed:
                    WindowManager.ShowErrWindow(e.ResponseCode, e.SubDescription);

                    break;
                case UI_RESPONSE.ChangeObject_Failed:
                    WindowManager.ShowErrWindow(e.ResponseCode, e.SubDescription);

                    break;


                // After a schedule change succeeds, the stored node for selectUid is read again so
                // oldbackupPath tracks what the store now holds.
                case UI_RESPONSE.ScheduleChange_OK:
                    VNP_BACKUP_SCHEDULE node = MainSystem.Instance().GetObject(selectUid) as VNP_BACKUP_SCHEDULE;
                    if (node != null)
                    {
                        oldbackupPath = ObjectByteArrayConverter.ByteArrayToString(node.drive_path);
                    }
                    break;

                case UI_RESPONSE.ChangeObject_OK:
                    break;
            }
        }

        #region 스케쥴 체인지

        /// <summary>
        /// Raised by the schedule grid with its row count. With zero rows there is nothing to edit,
        /// so the editors are locked and reset. Any positive count unlocks them.
        /// </summary>
        private void uc_ScheduleDataGrid_DataCountCheckCount(object sender, DataCountCheckCountEventArg e)
        {
            int count = e.DataCount;

            if (count == 0)
            {
                uc_NameDescription.SetControlEnable(false);
                uc_TimeSetup.SetControlEnable(false);
                uc_BackupDestination.SetControlEnable(false);
                btn_BackupScheduleApply.IsEnabled = false;

                // The editors are cleared before the placeholder schedule is pushed, so no values
                // from the last selected schedule stay on screen.
                uc_NameDescription.InitControls();
                uc_TimeSetup.InitControls();
                uc_BackupDestination.InitControls();
                // Placeholder with daily cycle type 1 and start, range start and range end all at
                // 2000-01-01 00:00 local. It fills the time editor only and is never sent.
                VNP_BACKUP_SCHEDULE add_sched = new VNP_BACKUP_SCHEDULE();

                DateTime today = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);
                DateTime dt1 = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);

                add_sched.cycle_type = 1;
                DateTime ScheduleDayStart = uc_TimeSetup.ScheduleDayStartTime;

                add_sched.start_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local).ToUniversalTime());
                add_sched.range_start_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(today.ToUniversalTime());
                add_sched.range_end_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(dt1.ToUniversalTime());

                add_sched.cycle_type = 1;

                uc_TimeSetup.SetNiwScheduleInfo(add_sched);

            }
            else
            {
                uc_NameDescription.SetControlEnable(true);
                uc_TimeSetup.SetControlEnable(true);
                uc_BackupDestination.SetControlEnable(true);
                btn_BackupScheduleApply.IsEnabled = true;
            }

        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: quote marks in name,
        /// description, path and ID; empty name; empty path; no stored schedule; bad time range; no
        /// camera. Only after all pass is a change request sent.
        /// </summary>
        private void btn_BackupScheduleApply_Click(object sender, RoutedEventArgs e)
        {
            // Each quote check passes a callback to the error window that focuses the offending
            // text box and selects its text, so the user can correct it.
            if (this.uc_NameDescription.ScheduleName.Contains(@"'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) => { uc_NameDescription.tbox_Name.Focus(); uc_NameDescription.tbox_Name.SelectAll(); }
                    , MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }

            if (this.uc_NameDescription.ScheduleDescription.Contains(@"'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) => { uc_NameDescription.tbox_Description.Focus(); uc_NameDescription.tbox_Description.SelectAll(); }
                    , MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }

            if (this.uc_BackupDestination.tbox_Path.Text.Contains(@"'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) => { uc_BackupDestination.tbox_Path.Focus(); uc_BackupDestination.tbox_Path.SelectAll(); }
                    , MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }

            if (this.uc_BackupDestination.tbox_ID.Text.Contains(@"'"))
            {
                WindowManager.ShowErrWindow((sender2, e2) => { uc_BackupDestination.tbox_ID.Focus(); uc_BackupDestination.tbox_ID.SelectAll(); }
                    , MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }

            if (uc_NameDescription.ScheduleName == "")
            {
                new CommonWindow
                {
                    WindowTitle = MultilingualOperation.GetTransText("BribeNex ware"),
                    WindowContents = MultilingualOperation.GetTransText("You must enter a name."),
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.BASIC
                }.Show();

                return;
            }

            if (!CheckDestinationPath())
            {
                new CommonWindow
                {
                    WindowTitle = "BribeNex ware",
                    WindowContents = MultilingualOperation.GetTransText("Please specify a path to backup files."),
                    WindowButtonType = ButtonType.OK,
                    WindowType = WindowType.BASIC
                }.Show();

                return;
            }

            // Only an existing stored schedule can be changed. If selectUid finds no
            // VNP_BACKUP_SCHEDULE, as when it is zero, the save stops with an error.
            VNP_BACKUP_SCHEDULE old_node = GetNiwScheduleData();
            VNP_BACKUP_SCHEDULE new_node = new VNP_BACKUP_SCHEDULE();

            if (old_node != null)
            {
                // The new node starts empty and takes only uid and type from the stored one. Every
                // other field sent comes from the editors below.
                new_node.uid = old_node.uid;
                new_node.type = old_node.type;
            }
            else
            {
                WindowManager.ShowErrWindow(MultilingualOperation.GetTransText("Write protected."));
                return;
            }


            // Times are placed on the fixed date 2000-01-01 so only hour, minute and second carry
            // meaning. For example, at UTC+9 a local 09:30 becomes 00:30 UTC on that date before
            // ConvertDateTimeToTimeT runs and the result is cast to Int32.
            if (uc_TimeSetup.IsScheduleEveryDay==true)
            {
                DateTime ScheduleTRangeStart = new DateTime(2000, 1, 1, uc_TimeSetup.ScheduleDayStartTimeRange.Hour, uc_TimeSetup.ScheduleDayStartTimeRange.Minute, uc_TimeSetup.ScheduleDayStartTimeRange.Second, DateTimeKind.Local);
                DateTime ScheduleTRangeEnd = new DateTime(2000, 1, 1, uc_TimeSetup.ScheduleDayEndTimeRange.Hour, uc_TimeSetup.ScheduleDayEndTimeRange.Minute, uc_TimeSetup.ScheduleDayEndTimeRange.Second, DateTimeKind.Local);
                //Start Time View 23:00 End Time View 01:00
                if (CheckBackupTimeRange(ScheduleTRangeStart, ScheduleTRangeEnd) == false)
                {
                    new CommonWindow
                    {
                        WindowTitle = "BribeNex ware",
                        WindowContents = MultilingualOperation.GetTransText("Please set the time range correctly.") + " "
                            + MultilingualOperation.GetTransText("The end time must be later than the start time."),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.BASIC
                    }.Show();
                    return;
                }

                // The daily branch stores cycle type 1 with start time and range bounds. The
                // day-of-week fields stay at the new node's defaults.
                new_node.cycle_type = 1;
                DateTime ScheduleDayStart = uc_TimeSetup.ScheduleDayStartTime;

                new_node.start_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(new DateTime(2000, 1, 1, ScheduleDayStart.Hour, ScheduleDayStart.Minute, ScheduleDayStart.Second, DateTimeKind.Local).ToUniversalTime());
                new_node.range_start_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(ScheduleTRangeStart.ToUniversalTime());
                new_node.range_end_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(ScheduleTRangeEnd.ToUniversalTime());

                new_node.cycle_type = 1;

            }
            else if(uc_TimeSetup.IsScheduleEveryWeek == true)
            {
                DateTime ScheduleWRangeStart = new DateTime(2000, 1, 1, uc_TimeSetup.ScheduleWeekStartTimeRange.Hour, uc_TimeSetup.ScheduleWeekStartTimeRange.Minute, uc_TimeSetup.ScheduleWeekStartTimeRange.Second, DateTimeKind.Local);
                DateTime ScheduleWRangeEnd = new DateTime(2000, 1, 1, uc_TimeSetup.ScheduleWeekEndTimeRange.Hour, uc_TimeSetup.ScheduleWeekEndTimeRange.Minute, uc_TimeSetup.ScheduleWeekEndTimeRange.Second, DateTimeKind.Local);
                //Start Time View 23:00 End Time View 01:00
                if (CheckBackupTimeRange(ScheduleWRangeStart, ScheduleWRangeEnd) == false)
                {
                    new CommonWindow
                    {
                        WindowTitle = "BribeNex ware",
                        WindowContents = MultilingualOperation.GetTransText("Please set the time range correctly.") + " "
                            + MultilingualOperation.GetTransText("The end time must be later than the start time."),
                        WindowButtonType = ButtonType.OK,
                        WindowType = WindowType.BASIC
                    }.Show();
                    return;
                }

                new_node.cycle_type = 2;
                DateTime ScheduleWeekStart = uc_TimeSetup.ScheduleWeekStartTime;

                new_node.start_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(new DateTime(2000, 1, 1, ScheduleWeekStart.Hour, ScheduleWeekStart.Minute, ScheduleWeekStart.Second, DateTimeKind.Local).ToUniversalTime());
                new_node.range_start_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(ScheduleWRangeStart.ToUniversalTime());
                new_node.range_end_time = (Int32)datetimeutility.ConvertDateTimeToTimeT(ScheduleWRangeEnd.ToUniversalTime());
                
               
                // Weekdays are stored as the combo boxes' SelectedIndex cast to byte. Index 0 is
                // the first entry placed in the lists by InitDayofWeekCombo.
                int dayWeek = uc_TimeSetup.cb_StartDay.SelectedIndex;
                new_node.start_dayweek = (byte)dayWeek;
                int dayWeek2 = uc_TimeSetup.cb_StartDayRange.SelectedIndex;
                new_node.range_start_dayweek = (byte)dayWeek2;
                int dayWeek3 = uc_TimeSetup.cb_EndDayRange.SelectedIndex;
                new_node.range_end_dayweek = (byte)dayWeek3;
            }

            // Uids of the cameras checked in the camera grid; at least one is required.
            uint[] usedCamuid = uc_CameraDataGrid.CheckItemUid();
            if (usedCamuid.Length==0 )
            {
                WindowManager.ShowErrWindow("No camera is selected.");

                return;
            }
            // The fixed-size cam_uid array is zeroed first so slots past the checked cameras stay
            // zero. Array.Copy throws an ArgumentException if more uids are checked than cam_uid
            // can hold.
            Array.Clear(new_node.cam_uid, 0, new_node.cam_uid.Length);
            Array.Copy(usedCamuid, new_node.cam_uid, usedCamuid.Length);            
            new_node.name = ObjectByteArrayConverter.StringToByte(uc_NameDescription.ScheduleName);
            new_node.description = ObjectByteArrayConverter.StringToByte(uc_NameDescription.ScheduleDescription);
            // The destination index is offset by one, so index 0 is stored as server_type 1.
            new_node.server_type = (byte)(uc_BackupDestination.ScheduleBackupMediaSelectTypeIndex+1);
            // drive_path and path both receive the same editor path.
            new_node.drive_path = ObjectByteArrayConverter.StringToByte(uc_BackupDestination.ScheduleBackupPath);
            new_node.path = ObjectByteArrayConverter.StringToByte(uc_BackupDestination.ScheduleBackupPath);
            new_node.nas_id = ObjectByteArrayConverter.StringToByte(uc_BackupDestination.ScheduleBackupNetworkUserID);
            new_node.nas_pwd = ObjectByteArrayConverter.StringToByte(uc_BackupDestination.ScheduleBackupNetworkUserPassword);

            // The change is only requested here. Success or failure comes back later through
            // main_UIEvent.
            MainSystem.Instance().ChangeNiwObject<VNP_BACKUP_SCHEDULE>(new_node, CHANGE_REQSUB_CODE.VNP_BACKUP_SCHEDULE_INFO_SENS);
        }

        /// <summary>
        /// Runs when the grid selection moves from PreScheduleUid to ScheduleUid. The editors still
        /// hold the previous schedule, so each editor compares itself with that stored node. Any
        /// one difference counts as unsaved edits.
        /// </summary>
        private void uc_ScheduleDataGrid_ChangedSchduleItem(object sender, ChangedSchduleItemEventArg e)
        {
            VNP_BACKUP_SCHEDULE node = MainSystem.Instance().GetObject(e.PreScheduleUid) as VNP_BACKUP_SCHEDULE;
            if(node != null)
            {
                bool IsChanged = false;
                if (uc_NameDescription.IsChanged(ObjectByteArrayConverter.ByteArrayToString(node.name), ObjectByteArrayConverter.ByteArrayToString(node.description)))
                {
                    IsChanged = true;

                }
                if (uc_TimeSetup.IsChanged(node))
                {
                    IsChanged = true;

                }
                if (uc_BackupDestination.IsChanged(node))
                {
                    IsChanged = true;

                }
                if (uc_CameraDataGrid.IsChanged(node))
                {
                    IsChanged = true;

                }

                if (IsChanged)
                {
                    // If the user picks OK, the new row is loaded and the edits are discarded.
                    // Cancel puts the grid back on the previous row, so the unsaved values stay in
                    // the editors.
                    if (this.selectUid != e.ScheduleUid)
                    {
                        WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.OK_CANCEL,
                           CommonClassLibrary.CommonWindow.WindowType.CHECK,
                           (sender2, e2) =>
                           {
                               if (e2.IsResult == true)
                               {
                                   selectUid = e.ScheduleUid;
                                   ShowBakcup();
                               }
                               else
                               {
                                   uc_ScheduleDataGrid.SelectItem(e.PreScheduleUid);
                               }
                           },
                        "If you do not press the Apply button, your changes will not be applied. Do you want to continue?"
                               );
                    }
                }
                else
                {
                    // Reselecting the row already shown does not reload it.
                    if (this.selectUid != e.ScheduleUid)
                    {
                        this.selectUid = e.ScheduleUid;
                        ShowBakcup();
                    }
                }
            }
            else
            {
                // If no stored node exists for the previous uid, as on the first selection when it
                // is zero, there is nothing to compare and the new row loads at once.
                this.selectUid = e.ScheduleUid;
                ShowBakcup();
            }

             
              }

        /// <summary>
        /// Fills all editors from the stored node for selectUid and unlocks them. If selectUid is
        /// zero or has no node, only the camera grid is reset with null and the other editors keep
        /// their contents.
        /// </summary>
        private void ShowBakcup()
        {
            if (this.selectUid > 0)
            {
                VNP_BACKUP_SCHEDULE node = MainSystem.Instance().GetObject(this.selectUid) as VNP_BACKUP_SCHEDULE;
                if (node != null)
                {
                    uc_NameDescription.SetControlEnable(true);
                    uc_TimeSetup.SetControlEnable(true);
                    uc_BackupDestination.SetControlEnable(true);

                    uc_NameDescription.ScheduleInfo(ObjectByteArrayConverter.ByteArrayToString(node.name), ObjectByteArrayConverter.ByteArrayToString(node.description));
                    uc_TimeSetup.SetNiwScheduleInfo(node);

                    uc_BackupDestination.SetNiwDestinationData(node);

                    uc_CameraDataGrid.GetGridDataSource(node);

                    oldbackupPath = ObjectByteArrayConverter.ByteArrayToString(node.drive_path);

                    return;
                }

            }
            uc_CameraDataGrid.GetGridDataSource(null);


        }

        /// <summary>
        /// Returns true only when the range end comes after its start. Daily compares clock times,
        /// so an equal start and end fails. Weekly compares the range weekdays first and uses times
        /// only on the same day. For example, start index 1 with end index 3 passes whatever the
        /// times, while the same day from 23:00 to 01:00 fails. With neither option set it returns
        /// false.
        /// </summary>
        private bool CheckBackupTimeRange(DateTime startTime, DateTime endTime)
        {
            bool Result = false;
            //매일
            if (uc_TimeSetup.IsScheduleEveryDay == true)
            {
                if (startTime < endTime)
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
            else if (uc_TimeSetup.IsScheduleEveryWeek == true)
            {
                int startday = uc_TimeSetup.cb_StartDayRange.SelectedIndex;
                int endday = uc_TimeSetup.cb_EndDayRange.SelectedIndex;

                if (startday < endday)
                {
                    Result = true;
                }
                else if (startday == endday)
                {
                    if (startTime < endTime)
                    {
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                    }
                }
                else
                {
                    Result = false;
                }

            }

            return Result;
        }

        /// <summary>
        /// Only an exactly empty string fails. A path made only of spaces counts as set.
        /// </summary>
        private bool CheckDestinationPath()
        {
            bool Result = false;

            string path = uc_BackupDestination.ScheduleBackupPath;

            if (path != string.Empty)
            {
                Result = true;
            }

            return Result;
        }

        #endregion

        #region 스케쥴 데이터
        /// <summary>
        /// Builds a BackupSchedule in plain strings rather than byte arrays. The object returned by
        /// the time editor's SetScheduleInfo is itself filled in and returned, so the first new
        /// instance is discarded. The fields match what Apply sends: the same offset server_type
        /// and the same path in both path fields.
        /// </summary>
        private BackupSchedule GetScheduleData()
        {
            BackupSchedule Result = new BackupSchedule();

            BackupSchedule timeSetupData = uc_TimeSetup.SetScheduleInfo();
            Result = timeSetupData;

            Result.cam_uid = uc_CameraDataGrid.CheckItemUid();

            Result.name = uc_NameDescription.ScheduleName;
            Result.description = uc_NameDescription.ScheduleDescription;

            Result.server_type = (byte)(uc_BackupDestination.ScheduleBackupMediaSelectTypeIndex+1);

            Result.drive_path = uc_BackupDestination.ScheduleBackupPath;
            Result.path = uc_BackupDestination.ScheduleBackupPath;
            Result.nas_id = uc_BackupDestination.ScheduleBackupNetworkUserID;
            Result.nas_pwd = uc_BackupDestination.ScheduleBackupNetworkUserPassword;
            return Result;
        }

        /// <summary>
        /// Looks up the stored object for selectUid and returns null if it is missing or not a
        /// VNP_BACKUP_SCHEDULE.
        /// </summary>
        private VNP_BACKUP_SCHEDULE GetNiwScheduleData()
        {
            MainSystem main = MainSystem.Instance();

            VNP_BACKUP_SCHEDULE old_node = main.GetObject(this.selectUid) as VNP_BACKUP_SCHEDULE;

            return old_node;
        }

        #endregion

        #region 체인지 오브젝트

        /// <summary>
        /// Subscribed in the constructor but has no body, so the grid's data-source event causes no
        /// action on this page.
        /// </summary>
        private void uc_ScheduleDataGrid_SetDataGridSource(object sender, SetDataGridSourceEventArg e)
        {
        }

        #endregion


        #region ISubPage 멤버

        /// <summary>
        /// Subscribes to UIEvent before the schedule grid opens, so replies raised while it loads
        /// are not missed. Each OpenPage must be paired with a ClosePage, or main_UIEvent is added
        /// twice and runs twice per event.
        /// </summary>
        public void OpenPage()
        {

            main.UIEvent += new MainSystem.UIEventSink(main_UIEvent);
            // The weekday combos are refilled on every open, before any schedule is loaded into
            // them.
            this.uc_TimeSetup.InitDayofWeekCombo();
            uc_ScheduleDataGrid.OpenPage();
        }

        /// <summary>
        /// Removing a new delegate for the same method and instance removes the one added in
        /// OpenPage, because delegates with the same target and method compare equal.
        /// </summary>
        public void ClosePage()
        {
            uc_ScheduleDataGrid.ClosePage();
            main.UIEvent -= new MainSystem.UIEventSink(main_UIEvent);
        }
        #endregion
    }
}

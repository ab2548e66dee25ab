/*
 * A user control that shows one selected schedule node's name, description and weekly recording
 * time lines, and writes edits back through the shared MainSystem data manager. SelectSchedule,
 * UpdateScheduleInfo and DeleteScheduleInfo set the selected unit and call MyUpdateLayout. For a
 * schedule, MyUpdateLayout fills the text boxes and loads the stored lines into the embedded
 * schedule control through DrawScheduleLine; for an event template, it shows read-only text and
 * hides the editing controls. The Apply button validates the text, turns the schedule control's
 * items back into line records, compares everything with the stored data, and sends one change
 * request only when something differs. SetLanguage translates the labels here, in the schedule
 * control and in the holiday popup, which is created once as a field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan;
using ScheduleClassLibrary;
using DataMan.Utility;
using DataMan.Enumerations;
using DataMan.Structs;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using CommonClassLibrary.CommonWindow;
using LangLib_SL;

namespace SETUP_UI.RecordingSetup.Schedule
{
    public partial class ScheduleInfomation : UserControl
    {
        #region Field

        /// <summary>
        /// Shared singleton. It is used to read stored objects and schedule lines, to get the root
        /// node after a deletion, and to send change requests.
        /// </summary>
        private MainSystem main = MainSystem.Instance();
        /// <summary>
        /// The unit currently shown. It stays null until SelectSchedule is called, which is why
        /// Apply, UpdateScheduleInfo and DeleteScheduleInfo check for null before using it.
        /// </summary>
        private VNP_BASE_UNIT _selectedSchedule;

        /// <summary>
        /// The popup is created with the field initializer, so it already exists when the
        /// constructor calls SetLanguage to write its labels.
        /// </summary>
        public HoliDay _PopupHoliday = new HoliDay();

        #endregion

        #region Constructors

        public ScheduleInfomation()
        {
            // Must run first, because the handlers and SetLanguage below use the named elements it
            // creates.
            InitializeComponent();

            this.btnHoliday.Click += new RoutedEventHandler(btnHoliday_Click);
            this.btnApply.Click += new RoutedEventHandler(btnApply_Click);
            this.btnClear.Click += new RoutedEventHandler(btnClear_Click);

            // Passes this control's mouse button and move events on to the schedule control's Pop_
            // handlers, so these events reach it wherever they are raised on this control.
            this.MouseLeftButtonUp += (sender, e) => { scheduleCtrl.Pop_MouseLeftButtonUp(sender, e); };
            this.MouseLeftButtonDown += (sender, e) => { scheduleCtrl.Pop_MouseLeftButtonDown(sender, e); };
            this.MouseMove += (sender, e) => { scheduleCtrl.Pop_MouseMove(sender, e); };

            // Runs last, after the field initializers have created _PopupHoliday, because
            // SetLanguage writes into that popup.
            SetLanguage();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes only when the incoming unit has the same uid as the one shown. Updates for any
        /// other unit, or any update while nothing is selected, are ignored.
        /// </summary>
        public void UpdateScheduleInfo(VNP_BASE_UNIT scheduleinfo)
        {
            // 현재 선택된 스케쥴의 업데이트 인지 확인
            if (_selectedSchedule != null && _selectedSchedule.uid == scheduleinfo.uid)
            {
                // The new object replaces the old reference, so MyUpdateLayout shows the incoming
                // name, description and type.
                _selectedSchedule = scheduleinfo;
                this.MyUpdateLayout();
            }
        }

        /// <summary>
        /// When the shown unit is deleted, the view falls back to main.ScheduleRoot. MyUpdateLayout
        /// then draws it only if its type is one of the two it handles, and otherwise leaves the
        /// controls as they were.
        /// </summary>
        public void DeleteScheduleInfo(VNP_BASE_UNIT scheduleinfo)
        {
            // 현재 선택된 스케쥴의 삭제 인지 확인
            if (_selectedSchedule != null && _selectedSchedule.uid == scheduleinfo.uid)
            {
                _selectedSchedule = main.ScheduleRoot;
                this.MyUpdateLayout();
            }
        }

        #endregion

        #region Event_Processing

        /// <summary>
        /// Only empties the schedule control. Nothing is saved or sent until Apply is pressed.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            scheduleCtrl.Clear();
        }

        /// <summary>
        /// Only a selected unit of type DEV_SCHEDULE is saved. For any other type, such as an event
        /// template, pressing Apply does nothing.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedSchedule != null)
            {
                switch (_selectedSchedule.type)
                {
                    case (byte)VNPE_DEVICE_TYPE.DEV_SCHEDULE:
                    {
                        // 스케쥴 Name의 " ' " 입력 제한
                        if (tbxName.Text.Contains("'"))
                        {
                            // The name is checked before the description, so when both contain a
                            // quote only the name error is shown. The callback puts focus back on
                            // the box and selects its text.
                            CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow((sender2, e2) =>
                                {
                                    this.tbxName.Focus();
                                    this.tbxName.SelectAll();
                                }
                                , MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));

                            // Stops without sending anything. The user must remove the quote and
                            // press Apply again.
                            return;
                        }
                        // 스케쥴 Description의 " ' " 입력 제한
                        else if (tbxDescription.Text.Contains("'"))
                        {
                            CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow((sender2, e2) =>
                                {
                                    this.tbxDescription.Focus();
                                    this.tbxDescription.SelectAll();
                                }
                                , MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));

                            return;
                        }

                        // An empty name goes to the error window in the else branch. A name that
                        // is not empty goes on to the change comparison.
                        if (tbxName.Text != string.Empty)
                        {
                            VNP_SCHEDULE schedule = new VNP_SCHEDULE();

                            // The stored copy of the schedule is read from main, not from
                            // _selectedSchedule. The name and description comparison below uses
                            // this stored copy.
                            VNP_SCHEDULE orignal_schedule = main.GetObject(_selectedSchedule.uid) as VNP_SCHEDULE;
                            // The stored lines of this schedule, listed in the order main returns
                            // them. The index-by-index comparison below depends on this order.
                            List<VNP_BASE_UNIT> orignal_ScheduleLine = main.GetAllScheduleLines(_selectedSchedule.uid);
                            List<VNP_BASE_UNIT> new_ScheduleLine = new List<VNP_BASE_UNIT>();
                            bool dataChanged     = false;
                            bool flagDataChanged = false;
                            bool lineDataChanged = false;

                            // 기존 데이터 추출
                            string orignal_name     = string.Empty;
                            string orignal_desp     = string.Empty;
                            orignal_name = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(orignal_schedule.name);
                            orignal_desp = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(orignal_schedule.description);


                            // Schedule Line Data 추출
                            List<ScheduleItem> ScheduleLineItem = scheduleCtrl.GetScheduleLine();
                            foreach (ScheduleItem item in ScheduleLineItem)
                            {
                                // Each item in the schedule control becomes one line record. Both
                                // uid and parent_l_uid are set to the schedule's uid, and size is
                                // the marshalled size of the line struct.
                                VNP_SCHEDULE_LINE streamLine = new VNP_SCHEDULE_LINE();
                                streamLine.uid = this._selectedSchedule.uid;
                                streamLine.parent_l_uid = this._selectedSchedule.uid;
                                streamLine.type = (byte)VNPE_DEVICE_TYPE.DEV_SCHEDULE_LINE;
                                streamLine.dayofweek = (byte)item.DayOfWeek;
                                streamLine.end_hour = (byte)item.eHour;
                                streamLine.end_minute = (byte)item.eMin;
                                streamLine.start_hour = (byte)item.sHour;
                                streamLine.start_minute = (byte)item.sMin;
                                // The item's Status is stored as the rec_type byte.
                                // DrawScheduleLine later reads rec_type as bit flags.
                                streamLine.rec_type = (byte)item.Status;
                                streamLine.size = (uint)DataMan.Marshal.SizeOf(typeof(VNP_SCHEDULE_LINE));

                                new_ScheduleLine.Add(streamLine);
                            }

                            // 공통 정보 변경 체크
                            if (orignal_name.CompareTo(tbxName.Text) != 0)
                            {
                                // A change to the name or the description only sets dataChanged.
                                // The line comparison below is separate.
                                dataChanged = true;
                            }
                            if (orignal_desp.CompareTo(tbxDescription.Text) != 0)
                            {
                                dataChanged = true;
                            }
                            // A different number of lines counts as a change. With equal counts,
                            // lines are compared by position, so the same lines in a different
                            // order also count as a change. For example, stored [Mon, Tue] and new
                            // [Tue, Mon] set lineDataChanged.
                            if (orignal_ScheduleLine.Count != new_ScheduleLine.Count)
                            {
                                lineDataChanged = true;
                            }
                            else
                            {
                                // DB에 저장된 Schedule과 새로 추가된 Schedule 비교
                                for (int idx = 0; idx < new_ScheduleLine.Count; idx++)
                                {
                                    if (orignal_ScheduleLine.Count > idx)
                                    {
                                        VNP_SCHEDULE_LINE o_line = orignal_ScheduleLine[idx] as VNP_SCHEDULE_LINE;
                                        VNP_SCHEDULE_LINE n_line = new_ScheduleLine[idx] as VNP_SCHEDULE_LINE;

                                        // Only day, start time, end time and rec_type are
                                        // compared. A line that differs in any of these six fields
                                        // marks the lines as changed.
                                        if (o_line.start_hour != n_line.start_hour || o_line.start_minute != n_line.start_minute
                                         || o_line.end_hour != n_line.end_hour     || o_line.end_minute != n_line.end_minute
                                         || o_line.rec_type != n_line.rec_type     || o_line.dayofweek  != n_line.dayofweek)
                                        {
                                            lineDataChanged = true;
                                        }
                                    }
                                }
                            }

                            // When nothing differs, no request is sent and no message is shown.
                            if (dataChanged || flagDataChanged || lineDataChanged)
                            {
                                // 공통 정보 변경
                                schedule.name         = DataMan.Utility.ObjectByteArrayConverter.StringToByte(tbxName.Text);
                                schedule.description  = DataMan.Utility.ObjectByteArrayConverter.StringToByte(tbxDescription.Text);
                                // Keeps the selected uid, so the request changes the existing
                                // schedule rather than adding one.
                                schedule.uid          = this._selectedSchedule.uid;
                                schedule.size         = (uint)DataMan.Marshal.SizeOf(typeof(VNP_SCHEDULE));

                                // 라인단위 정보 초기화
                                schedule.line_count_1 = 0;
                                // The eight per-day counters start at zero and are counted up in
                                // the loop below. Slots 1 to 7 are Monday to Sunday, and slot 8 is
                                // holidays.
                                schedule.line_count_2 = 0;
                                schedule.line_count_3 = 0;
                                schedule.line_count_4 = 0;
                                schedule.line_count_5 = 0;
                                schedule.line_count_6 = 0;
                                schedule.line_count_7 = 0;
                                schedule.line_count_8 = 0;

                                // Depth and parent links are copied from the selected unit, so the
                                // schedule keeps its place in the tree.
                                schedule.depth_l      = this._selectedSchedule.depth_l;
                                schedule.depth_p      = this._selectedSchedule.depth_p;
                                schedule.parent_l_uid = this._selectedSchedule.parent_l_uid;
                                schedule.parent_p_uid = this._selectedSchedule.parent_p_uid;
                                schedule.type         = (byte)VNPE_DEVICE_TYPE.DEV_SCHEDULE;

                                // The schedule record goes first in the list, followed by its
                                // lines in the schedule control's order.
                                List<VNP_BASE_UNIT> object_list = new List<VNP_BASE_UNIT>();
                                object_list.Add(schedule);
                                
                                // Schedule Line Data 추출
                                foreach (VNP_BASE_UNIT item in new_ScheduleLine)
                                {
                                    object_list.Add(item);

                                    VNP_SCHEDULE_LINE Line = item as VNP_SCHEDULE_LINE;

                                    // Each line adds one to its day's counter. For example, three
                                    // Monday lines and one holiday line give line_count_1 = 3 and
                                    // line_count_8 = 1, with the other counters at 0. A dayofweek
                                    // value outside these eight cases is still sent in object_list
                                    // but is counted in no slot.
                                    switch ((VNPE_DAY)Line.dayofweek)
                                    {
                                        case VNPE_DAY.MON:
                                        {
                                            schedule.line_count_1++;
                                            break;
                                        }
                                        case VNPE_DAY.TUE:
                                        {
                                            schedule.line_count_2++;
                                            break;
                                        }
                                        case VNPE_DAY.WED:
                                        {
                                            schedule.line_count_3++;
                                            break;
                                        }
                                        case VNPE_DAY.THU:
                                        {
                                            schedule.line_count_4++;
                                            break;
                                        }
                                        case VNPE_DAY.FRI:
                                        {
                                            schedule.line_count_5++;
                                            break;
                                        }
                                        case VNPE_DAY.SAT:
                                        {
                                            schedule.line_count_6++;
                                            break;
                                        }
                                        case VNPE_DAY.SUN:
                                        {
                                            schedule.line_count_7++;
                                            break;
                                        }
                                        case VNPE_DAY.HOLIDAY:
                                        {
                                            schedule.line_count_8++;
                                            break;
                                        }
                                    }
                                }

                                // The schedule and all of its lines go out as one SQL_TRY request
                                // with the set-schedule-change command. The view is not redrawn
                                // here.
                                main.DataManObj.RequestChangeObject(DataManOperatorType.SQL_TRY, object_list, (byte)IDCommandType.SQL_COMMAND_SET_SCHEDULE_CHANGE);
                            }
                        }
                        else   // 스케쥴명 체크
                        {
                            // Shown when the name is empty. When the window closes, the name box
                            // gets focus, the stored name from _selectedSchedule is put back, and
                            // the caret is placed at its end.
                            CommonClassLibrary.CommonWindow.CommonWindow pw = new CommonClassLibrary.CommonWindow.CommonWindow();
                            pw.WindowTitle = MultilingualOperation.GetTransText("BribeNex ware");
                            pw.WindowContents = MultilingualOperation.GetTransText("You must enter a name.");
                            pw.WindowButtonType = ButtonType.OK;
                            pw.WindowType = WindowType.ERROR;
                            pw.Closed += (sender_pw, e_pw) =>
                            {
                                this.tbxName.Focus();
                                this.tbxName.Text = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(_selectedSchedule.name);
                                this.tbxName.SelectionStart = tbxName.Text.Length;
                            };
                            pw.Show();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the popup again if the public field has been set to null, then shows it.
        /// </summary>
        private void btnHoliday_Click(object sender, RoutedEventArgs e)
        {
            if (_PopupHoliday == null)
            {
                _PopupHoliday = new HoliDay();
            }
            _PopupHoliday.ShowEx();
        }

        #endregion

        /// <summary>
        /// Replaces the selection without checking its uid and redraws. The argument must not be
        /// null, because MyUpdateLayout reads its type.
        /// </summary>
        public void SelectSchedule(VNP_BASE_UNIT schedule_info)
        {
            _selectedSchedule = schedule_info;
            this.MyUpdateLayout();
        }

        /// <summary>
        /// Reads _selectedSchedule.type, so a unit must have been selected first. Only event
        /// templates and schedules are handled; any other type leaves the controls unchanged.
        /// </summary>
        public void MyUpdateLayout()
        {
            switch ((VNPE_DEVICE_TYPE)_selectedSchedule.type)
            {
                case VNPE_DEVICE_TYPE.DEV_EVENT_TEMPLATE:
                    {
                        // Event templates are read-only here. The text is shown, the line editor
                        // is cleared and hidden, and Apply and Holiday are hidden too, so no edit
                        // can be sent.
                        this.tbxName.IsEnabled = false;
                        this.tbxDescription.IsEnabled = false;

                        this.tbxName.Text = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(_selectedSchedule.name);
                        this.tbxDescription.Text = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(_selectedSchedule.description);
                        scheduleCtrl.Clear();

                        this.scheduleCtrl.Visibility = Visibility.Collapsed;
                        this.gridSetting.Visibility = Visibility.Collapsed;
                        this.btnApply.Visibility = Visibility.Collapsed;
                        this.btnHoliday.Visibility = Visibility.Collapsed;

                        break;
                    }
                case VNPE_DEVICE_TYPE.DEV_SCHEDULE:
                    {
                        // Schedules can be edited. The stored lines are drawn before the editor
                        // and its buttons are made visible.
                        this.tbxName.IsEnabled = true;
                        this.tbxDescription.IsEnabled = true;

                        this.tbxName.Text = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(_selectedSchedule.name);
                        this.tbxDescription.Text = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(_selectedSchedule.description);

                        DrawScheduleLine();
                        
                        this.scheduleCtrl.Visibility = Visibility.Visible;
                        this.gridSetting.Visibility = Visibility.Visible;
                        this.btnApply.Visibility = Visibility.Visible;
                        this.btnHoliday.Visibility = Visibility.Visible;
                        
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets every label from the translation lookup. It runs once, from the constructor.
        /// </summary>
        public void SetLanguage()
        {
            tbName.Text = MultilingualOperation.GetTransText("Name");
            tbDescription.Text = MultilingualOperation.GetTransText("Description");
            
            tbScheduleInfomation.Text = MultilingualOperation.GetTransText("Schedule Information");
            tbContinuous.Text = MultilingualOperation.GetTransText("Continuous");
            tbMotion.Text = MultilingualOperation.GetTransText("Motion");
            // The sensor label shows the translation of "Alarm", and scheduleCtrl's "Sensor" key
            // below gets the same text.
            tbSensor.Text = MultilingualOperation.GetTransText("Alarm");
            tbVideoloss.Text = MultilingualOperation.GetTransText("Video Loss");
            tbIV.Text = MultilingualOperation.GetTransText("Intelligent Video Analysis");
            tbAD.Text = MultilingualOperation.GetTransText("Audio");
            btnClear.Content = MultilingualOperation.GetTransText("Clear");
            btnHoliday.Content = MultilingualOperation.GetTransText("Holiday"); 
            btnApply.Content = MultilingualOperation.GetTransText("Apply");

            // The first argument is the key scheduleCtrl looks up, used as it stands (for example
            // "Sta" for Saturday). The second argument is the translated text.
            scheduleCtrl.SetLanguage("Mon", MultilingualOperation.GetTransText("MON"));
            scheduleCtrl.SetLanguage("Tue", MultilingualOperation.GetTransText("TUE"));
            scheduleCtrl.SetLanguage("Wed", MultilingualOperation.GetTransText("WED")); 
            scheduleCtrl.SetLanguage("Thu", MultilingualOperation.GetTransText("THU"));
            scheduleCtrl.SetLanguage("Fri", MultilingualOperation.GetTransText("FRI")); 
            scheduleCtrl.SetLanguage("Sta", MultilingualOperation.GetTransText("SAT")); 
            scheduleCtrl.SetLanguage("Sun", MultilingualOperation.GetTransText("SUN"));
            scheduleCtrl.SetLanguage("Holiday", MultilingualOperation.GetTransText("Holiday"));
            scheduleCtrl.SetLanguage("Time Setting", MultilingualOperation.GetTransText("Time Setting"));
            scheduleCtrl.SetLanguage("Start Time", MultilingualOperation.GetTransText("Start Time"));
            scheduleCtrl.SetLanguage("End Time", MultilingualOperation.GetTransText("End Time"));

            scheduleCtrl.SetLanguage("Continuous", MultilingualOperation.GetTransText("Continuous"));
            scheduleCtrl.SetLanguage("Motion", MultilingualOperation.GetTransText("Motion"));
            scheduleCtrl.SetLanguage("Sensor", MultilingualOperation.GetTransText("Alarm"));
            scheduleCtrl.SetLanguage("Video Loss", MultilingualOperation.GetTransText("Video Loss"));
            scheduleCtrl.SetLanguage("Intelligent", MultilingualOperation.GetTransText("Intelligent Video Analysis"));
            scheduleCtrl.SetLanguage("OK", MultilingualOperation.GetTransText("OK"));

            scheduleCtrl.SetLanguage("Audio", MultilingualOperation.GetTransText("Audio"));

            // Holiday popup labels are set here, on the popup instance held by _PopupHoliday.
            _PopupHoliday.Title = MultilingualOperation.GetTransText("Holiday");
            _PopupHoliday.tbHoliday.Text = MultilingualOperation.GetTransText("Holiday");
            _PopupHoliday.tbList.Text = MultilingualOperation.GetTransText("List");
            _PopupHoliday.btnToday.Content = MultilingualOperation.GetTransText("Today");

            // Headers
            _PopupHoliday.dgList.Columns[0].Header = MultilingualOperation.GetTransText("No.");
            _PopupHoliday.dgList.Columns[1].Header = MultilingualOperation.GetTransText("Description");
            _PopupHoliday.dgList.Columns[2].Header = MultilingualOperation.GetTransText("Date");
            _PopupHoliday.dgList.Columns[3].Header = MultilingualOperation.GetTransText("Cycle");

            // Controls
            _PopupHoliday.tbDescription.Text = MultilingualOperation.GetTransText("Description");
            _PopupHoliday.tbCycle.Text = MultilingualOperation.GetTransText("Cycle");
            _PopupHoliday.rbNoCycle.Content = MultilingualOperation.GetTransText("No Cycle");
            // All four cycle radio buttons show the same "Every" text. The unit for each one comes
            // from the matching tb*2 label below.
            _PopupHoliday.rbDays.Content = MultilingualOperation.GetTransText("Every");
            _PopupHoliday.rbWeeks.Content = MultilingualOperation.GetTransText("Every");
            _PopupHoliday.rbMonths.Content = MultilingualOperation.GetTransText("Every");
            _PopupHoliday.rbYears.Content = MultilingualOperation.GetTransText("Every");
            _PopupHoliday.tbDays2.Text = MultilingualOperation.GetTransText("Days");
            _PopupHoliday.tbWeeks2.Text = MultilingualOperation.GetTransText("Weeks");
            _PopupHoliday.tbMonths2.Text = MultilingualOperation.GetTransText("Months");
            _PopupHoliday.tbYears2.Text = MultilingualOperation.GetTransText("Years");
            _PopupHoliday.tbRange.Text = MultilingualOperation.GetTransText("Range");
            _PopupHoliday.tbStartDate.Text = MultilingualOperation.GetTransText("Start Date");
            _PopupHoliday.rbUnlimited.Content = MultilingualOperation.GetTransText("Unlimited");
            _PopupHoliday.rbCount.Content = MultilingualOperation.GetTransText("Count");
            _PopupHoliday.rbEndDate.Content = MultilingualOperation.GetTransText("End Date");
            _PopupHoliday.tbTimes2.Text = MultilingualOperation.GetTransText("Times");
            _PopupHoliday.btnAdd.Content = MultilingualOperation.GetTransText("Add");
            _PopupHoliday.btnUpdate.Content = MultilingualOperation.GetTransText("Update");
            _PopupHoliday.btnDelete.Content = MultilingualOperation.GetTransText("Delete");
            _PopupHoliday.btnClose.Content = MultilingualOperation.GetTransText("Close");     
        }

        /// <summary>
        /// Loads the stored lines from main, not the user's current edits. Any unsaved changes in
        /// scheduleCtrl are replaced.
        /// </summary>
        private void DrawScheduleLine()
        {
            List<VNP_BASE_UNIT> schedule_line_info_list = main.GetAllScheduleLines(this._selectedSchedule.uid);

            // Clears first, so lines from the previous schedule do not pile up with the ones added
            // below.
            scheduleCtrl.Clear();

            ScheduleItem item;
            foreach (VNP_BASE_UNIT schedule_line_info in schedule_line_info_list)
            {
                item = new ScheduleItem();

                // Each record is read as a schedule line, and its day and start and end times are
                // copied into the item.
                VNP_SCHEDULE_LINE line = schedule_line_info as VNP_SCHEDULE_LINE;
                
                item.DayOfWeek = line.dayofweek;
                item.eHour = line.end_hour;
                item.eMin = line.end_minute;
                item.sHour = line.start_hour;
                item.sMin = line.start_minute;
                // rec_type holds one bit per recording kind, and each set bit turns on one flag.
                // For example, 0x03 turns on Continuous and Motion, and 0x24 turns on Sensor
                // (0x04) and Audio (0x20).
                if ((line.rec_type & 0x01) != 0)
                {
                    item.IsContinuous = true;
                }
                if ((line.rec_type & 0x02) != 0)
                {
                    item.IsMotion = true;
                }
                if ((line.rec_type & 0x04) != 0)
                {
                    item.IsSensor = true;
                }
                if ((line.rec_type & 0x08) != 0)
                {
                    item.IsVideoLoss = true;
                }
                if ((line.rec_type & 0x10) != 0)
                {
                    item.IsIV = true;
                }
                if ((line.rec_type & 0x20) != 0)
                {
                    item.IsAD = true;
                }

                scheduleCtrl.Add(item);
            }

            // Called once, after all items have been added, so the control shows the full set of
            // lines.
            scheduleCtrl.Show();
        }
    }
}

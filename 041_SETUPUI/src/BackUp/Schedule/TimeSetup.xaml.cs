/*
 * Lets the user choose a daily or weekly backup schedule: a run time, a time range, and, in weekly
 * mode, three weekdays picked from combo boxes. Values come in through GetScheduleInfo (fields
 * already DateTime) or SetNiwScheduleInfo (seconds after 2000-01-01, converted to local time).
 * They go out through SetScheduleInfo, and IsChanged compares the controls against a stored
 * schedule in that seconds form. Dependency properties carry the values and enable flags to the
 * XAML, and change callbacks on the mode and mode-enable flags switch the per-picker enable flags.
 * The weekday combos are filled in the constructor and then addressed only by index, with 7 and 0
 * selecting the same entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LangLib_SL;
using SETUP_UI.Common.Main;

namespace SETUP_UI.BackUp.Schedule
{
    public partial class TimeSetup : UserControl
    {
        /// <summary>
        /// Defaults to true, so daily mode is the initial selection. WPF runs a change callback
        /// only when a value actually changes, so this default alone never calls
        /// OnIsScheduleEveryDayChanged and does not enable the daily pickers.
        /// </summary>
        public static readonly DependencyProperty IsScheduleEveryDayProperty =
            DependencyProperty.Register("IsScheduleEveryDay", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(true, OnIsScheduleEveryDayChanged));

        /// <summary>
        /// Both modes start disabled until SetControlEnable is called. Only the two enable flags and
        /// the two selection flags have change callbacks that update the dependent pickers.
        /// </summary>
        public static readonly DependencyProperty IsScheduleEveryDayEnableProperty =
            DependencyProperty.Register("IsScheduleEveryDayEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false, OnIsScheduleEveryDayEnableChanged));

        /// <summary>
        /// Weekly mode flag, default false. Its callback sets all six weekly enable flags: three
        /// time pickers and three weekday combos.
        /// </summary>
        public static readonly DependencyProperty IsScheduleEveryWeekProperty =
            DependencyProperty.Register("IsScheduleEveryWeek", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false, OnIsScheduleEveryWeekChanged));

        /// <summary>
        /// Master enable for weekly mode. Its static callback ANDs the new value with
        /// IsScheduleEveryWeek, so the weekly pickers turn on only when both are true.
        /// </summary>
        public static readonly DependencyProperty IsScheduleEveryWeekEnableProperty =
            DependencyProperty.Register("IsScheduleEveryWeekEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false, OnIsScheduleEveryWeekEnableChanged));

        /// <summary>
        /// Daily run time. Only hour, minute and second are ever compared (see DateTimeCompare), so
        /// the date part of the 2000-01-01 default has no effect on change detection.
        /// </summary>
        public static readonly DependencyProperty ScheduleDayStartTimeProperty =
            DependencyProperty.Register("ScheduleDayStartTime", typeof(DateTime), typeof(TimeSetup),
                                        new PropertyMetadata(new DateTime(2000, 1, 1, 0, 0, 0, 0)));

        /// <summary>
        /// The per-picker enable flags have no callbacks of their own. The mode and mode-enable
        /// callbacks further down write them.
        /// </summary>
        public static readonly DependencyProperty IsScheduleDayStartTimeEnableProperty =
            DependencyProperty.Register("IsScheduleDayStartTimeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Start of the daily backup range. Like every DateTime property here, IsChanged reads back
        /// only its time of day.
        /// </summary>
        public static readonly DependencyProperty ScheduleDayStartTimeRangeProperty =
            DependencyProperty.Register("ScheduleDayStartTimeRange", typeof(DateTime), typeof(TimeSetup),
                                        new PropertyMetadata(new DateTime(2000, 1, 1, 0, 0, 0, 0)));

        public static readonly DependencyProperty IsScheduleDayStartTimeRangeEnableProperty =
            DependencyProperty.Register("IsScheduleDayStartTimeRangeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty ScheduleDayEndTimeRangeProperty =
            DependencyProperty.Register("ScheduleDayEndTimeRange", typeof(DateTime), typeof(TimeSetup),
                                        new PropertyMetadata(new DateTime(2000, 1, 1, 0, 0, 0, 0)));

        public static readonly DependencyProperty IsScheduleDayEndTimeRangeEnableProperty =
            DependencyProperty.Register("IsScheduleDayEndTimeRangeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Weekly counterparts of the daily times. SetNiwScheduleInfo resets the daily set to
        /// midnight when it loads a weekly schedule, and resets the weekly set when it loads a
        /// daily one.
        /// </summary>
        public static readonly DependencyProperty ScheduleWeekStartTimeProperty =
            DependencyProperty.Register("ScheduleWeekStartTime", typeof(DateTime), typeof(TimeSetup),
                                        new PropertyMetadata(new DateTime(2000, 1, 1, 0, 0, 0, 0)));

        public static readonly DependencyProperty IsScheduleWeekStartTimeEnableProperty =
            DependencyProperty.Register("IsScheduleWeekStartTimeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty ScheduleWeekStartTimeRangeProperty =
            DependencyProperty.Register("ScheduleWeekStartTimeRange", typeof(DateTime), typeof(TimeSetup),
                                        new PropertyMetadata(new DateTime(2000, 1, 1, 0, 0, 0, 0)));

        public static readonly DependencyProperty IsScheduleWeekStartTimeRangeEnableProperty =
            DependencyProperty.Register("IsScheduleWeekStartTimeRangeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty ScheduleWeekEndTimeRangeProperty =
            DependencyProperty.Register("ScheduleWeekEndTimeRange", typeof(DateTime), typeof(TimeSetup),
                                        new PropertyMetadata(new DateTime(2000, 1, 1, 0, 0, 0, 0)));

        public static readonly DependencyProperty IsScheduleWeekEndTimeRangeEnableProperty =
            DependencyProperty.Register("IsScheduleWeekEndTimeRangeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Enable flags for the three weekday combo boxes. The weekly callbacks always set them
        /// together with the weekly time pickers.
        /// </summary>
        public static readonly DependencyProperty IsScheduleWeekStartDayEnableProperty =
            DependencyProperty.Register("IsScheduleWeekStartDayEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty IsScheduleWeekStartDayRangeEnableProperty =
            DependencyProperty.Register("IsScheduleWeekStartDayRangeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty IsScheduleWeekEndDayRangeEnableProperty =
            DependencyProperty.Register("IsScheduleWeekEndDayRangeEnable", typeof(bool), typeof(TimeSetup),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Shared instance whose WeekCollection supplies the combo entries. InitDayofWeekCombo
        /// calls SetCollectionData on it before every fill.
        /// </summary>
        private WeekDayList weekDayList = WeekDayList.Instance();
        private MainSystem mainSystem = MainSystem.Instance();

        public TimeSetup()
        {
            InitializeComponent();
            // Fills the three weekday combos and selects index 0 in each. This must happen here
            // because WeekDay later skips any combo that is still empty.
            ComboItem();
            // Hovering any of the six time pickers gives it focus. Leaving a picker moves focus
            // back to this control (see MouseLeave).
            tud_DayStartTime.MouseEnter += MouseEnter;
            tud_DayStartTimeRange.MouseEnter += MouseEnter;
            tud_DayEndTimeRange.MouseEnter += MouseEnter;
            tud_WeekStartTime.MouseEnter += MouseEnter;
            tud_WeekStartTimeRange.MouseEnter += MouseEnter;
            tud_WeekEndTimeRange.MouseEnter += MouseEnter;

            tud_DayStartTime.MouseLeave += MouseLeave;
            tud_DayStartTimeRange.MouseLeave += MouseLeave;
            tud_DayEndTimeRange.MouseLeave += MouseLeave;
            tud_WeekStartTime.MouseLeave += MouseLeave;
            tud_WeekStartTimeRange.MouseLeave += MouseLeave;
            tud_WeekEndTimeRange.MouseLeave += MouseLeave;

            // Runs after InitializeComponent so the named text elements exist. The method is
            // public and can be called again to re-translate.
            SetLanguage();
        }

        /// <summary>
        /// Moves focus from the picker to the TimeSetup control itself. The type check ignores any
        /// sender that is not a TimeUpDown.
        /// </summary>
        private void MouseLeave(object sender, MouseEventArgs e)
        {
            var t = sender as TimeUpDown;
            if (t != null)
                Focus();
        }

        /// <summary>
        /// Looks up each fixed English text through MultilingualOperation.GetTransText and writes
        /// the result into the radio buttons and labels. The weekday combo entries are not touched
        /// here; they come from WeekDayList.
        /// </summary>
        public void SetLanguage()
        {
            rb_EveryDay.Content = MultilingualOperation.GetTransText("Every Day");
            tb_EveryDayInfo.Text =
                MultilingualOperation.GetTransText(
                    "Backup will be executed every day, and all files within the designated time range on the previous day will be backed up.");
            tb_EveryDayStartTime.Text = MultilingualOperation.GetTransText("Start Time");
            tb_EveryDayTimeRange.Text = MultilingualOperation.GetTransText("Time Range");

            rb_EveyWeek.Content = MultilingualOperation.GetTransText("Every Week");
            tb_EveryWeekInfo.Text =
                MultilingualOperation.GetTransText(
                    "Backup will be executed every week, and all files within the designated time range on the previous week will be backed up.");
            tb_EveryWeekStartTime.Text = MultilingualOperation.GetTransText("Start Time");
            tb_EveryWeekTimeRange.Text = MultilingualOperation.GetTransText("Time Range");
        }

        /// <summary>
        /// Gives keyboard focus to the TimeUpDown under the pointer. Other senders are ignored.
        /// </summary>
        private void MouseEnter(object sender, MouseEventArgs e)
        {
            var timeupdown = sender as TimeUpDown;
            if (timeupdown != null)
            {
                timeupdown.Focus();
            }
        }


        /// <summary>
        /// CLR wrappers over the registered dependency properties. WPF bindings call SetValue
        /// directly and bypass these accessors, so any reaction to a change has to live in the
        /// property callbacks, not here.
        /// </summary>
        public bool IsScheduleEveryDay
        {
            get => (bool) GetValue(IsScheduleEveryDayProperty);
            set => SetValue(IsScheduleEveryDayProperty, value);
        }

        public bool IsScheduleEveryDayEnable
        {
            get => (bool) GetValue(IsScheduleEveryDayEnableProperty);
            set => SetValue(IsScheduleEveryDayEnableProperty, value);
        }

        public bool IsScheduleEveryWeek
        {
            get => (bool) GetValue(IsScheduleEveryWeekProperty);
            set => SetValue(IsScheduleEveryWeekProperty, value);
        }

        public bool IsScheduleEveryWeekEnable
        {
            get => (bool) GetValue(IsScheduleEveryWeekEnableProperty);
            set => SetValue(IsScheduleEveryWeekEnableProperty, value);
        }

        public DateTime ScheduleDayStartTime
        {
            get => (DateTime) GetValue(ScheduleDayStartTimeProperty);
            set => SetValue(ScheduleDayStartTimeProperty, value);
        }

        public bool IsScheduleDayStartTimeEnable
        {
            get => (bool) GetValue(IsScheduleDayStartTimeEnableProperty);
            set => SetValue(IsScheduleDayStartTimeEnableProperty, value);
        }

        public DateTime ScheduleDayStartTimeRange
        {
            get => (DateTime) GetValue(ScheduleDayStartTimeRangeProperty);
            set => SetValue(ScheduleDayStartTimeRangeProperty, value);
        }

        public bool IsScheduleDayStartTimeRangeEnable
        {
            get => (bool) GetValue(IsScheduleDayStartTimeRangeEnableProperty);
            set => SetValue(IsScheduleDayStartTimeRangeEnableProperty, value);
        }

        public DateTime ScheduleDayEndTimeRange
        {
            get => (DateTime) GetValue(ScheduleDayEndTimeRangeProperty);
            set => SetValue(ScheduleDayEndTimeRangeProperty, value);
        }

        public bool IsScheduleDayEndTimeRangeEnable
        {
            get => (bool) GetValue(IsScheduleDayEndTimeRangeEnableProperty);
            set => SetValue(IsScheduleDayEndTimeRangeEnableProperty, value);
        }

        public DateTime ScheduleWeekStartTime
        {
            get => (DateTime) GetValue(ScheduleWeekStartTimeProperty);
            set => SetValue(ScheduleWeekStartTimeProperty, value);
        }

        public bool IsScheduleWeekStartTimeEnable
        {
            get => (bool) GetValue(IsScheduleWeekStartTimeEnableProperty);
            set => SetValue(IsScheduleWeekStartTimeEnableProperty, value);
        }

        public DateTime ScheduleWeekStartTimeRange
        {
            get => (DateTime) GetValue(ScheduleWeekStartTimeRangeProperty);
            set => SetValue(ScheduleWeekStartTimeRangeProperty, value);
        }

        public bool IsScheduleWeekStartTimeRangeEnable
        {
            get => (bool) GetValue(IsScheduleWeekStartTimeRangeEnableProperty);
            set => SetValue(IsScheduleWeekStartTimeRangeEnableProperty, value);
        }

        public DateTime ScheduleWeekEndTimeRange
        {
            get => (DateTime) GetValue(ScheduleWeekEndTimeRangeProperty);
            set => SetValue(ScheduleWeekEndTimeRangeProperty, value);
        }

        public bool IsScheduleWeekEndTimeRangeEnable
        {
            get => (bool) GetValue(IsScheduleWeekEndTimeRangeEnableProperty);
            set => SetValue(IsScheduleWeekEndTimeRangeEnableProperty, value);
        }

        public bool IsScheduleWeekStartDayEnable
        {
            get => (bool) GetValue(IsScheduleWeekStartDayEnableProperty);
            set => SetValue(IsScheduleWeekStartDayEnableProperty, value);
        }

        public bool IsScheduleWeekStartDayRangeEnable
        {
            get => (bool) GetValue(IsScheduleWeekStartDayRangeEnableProperty);
            set => SetValue(IsScheduleWeekStartDayRangeEnableProperty, value);
        }

        public bool IsScheduleWeekEndDayRangeEnable
        {
            get => (bool) GetValue(IsScheduleWeekEndDayRangeEnableProperty);
            set => SetValue(IsScheduleWeekEndDayRangeEnableProperty, value);
        }

        /// <summary>
        /// Selects the weekday entries by index, reducing each value modulo 7 so that stored values
        /// 1..7 land on indices 1..6 and 0. For example, 7 selects index 0 and 3 selects index 3. A
        /// combo with no items is skipped. C#'s % keeps the sign, so -1 stays -1, which leaves that
        /// combo with no selection.
        /// </summary>
        private void WeekDay(int startday, int startrange, int endrange)
        {
            if (cb_StartDay.Items.Count > 0)
                cb_StartDay.SelectedIndex = startday % 7;

            if (cb_StartDayRange.Items.Count > 0)
                cb_StartDayRange.SelectedIndex = startrange % 7;

            if (cb_EndDayRange.Items.Count > 0)
                cb_EndDayRange.SelectedIndex = endrange % 7;
        }

        /// <summary>
        /// Rebuilds the weekday lists and selects the first entry in all three, giving a defined
        /// starting selection before any schedule is loaded.
        /// </summary>
        private void ComboItem()
        {
            InitDayofWeekCombo();
            cb_EndDayRange.SelectedIndex = 0;
            cb_StartDay.SelectedIndex = 0;
            cb_StartDayRange.SelectedIndex = 0;
        }

        /// <summary>
        /// Adds the same entry objects to all three combos. Clearing the items also drops their
        /// current selections, so anyone who calls this after construction must reselect, for
        /// example through WeekDay.
        /// </summary>
        public void InitDayofWeekCombo()
        {
            weekDayList.SetCollectionData();
            cb_StartDay.Items.Clear();
            cb_StartDayRange.Items.Clear();
            cb_EndDayRange.Items.Clear();
            foreach (var dayofweek in weekDayList.WeekCollection)
            {
                cb_StartDay.Items.Add(dayofweek);
                cb_StartDayRange.Items.Add(dayofweek);
                cb_EndDayRange.Items.Add(dayofweek);
            }
        }

        /// <summary>
        /// Sets both master enables. Each setter fires its callback only if the value really
        /// changes. The weekly callback also requires IsScheduleEveryWeek, while the daily callback
        /// follows its own flag alone.
        /// </summary>
        public void SetControlEnable(bool IsEnable)
        {
            IsScheduleEveryDayEnable = IsEnable;
            IsScheduleEveryWeekEnable = IsEnable;
        }

        /// <summary>
        /// Returns to daily mode with the first weekday selected in each combo. The time values are
        /// left unchanged, and if IsScheduleEveryDay is already true its callback does not run.
        /// </summary>
        public void InitControls()
        {
            IsScheduleEveryDay = true;
            IsScheduleEveryWeek = false;

            WeekDay(0, 0, 0);
        }

        /// <summary>
        /// Loads a BackupSchedule whose time fields are already DateTime values, so nothing is
        /// converted here, unlike in SetNiwScheduleInfo. Only the chosen mode's times are written.
        /// The other mode's times, and in daily mode the weekday combos, keep their earlier values.
        /// A cycle_type other than 1 or 2 changes nothing.
        /// </summary>
        public void GetScheduleInfo(BackupSchedule bs)
        {
            if (bs.cycle_type == 1)
            {
                IsScheduleEveryDay = true;

                ScheduleDayStartTime = bs.start_time;
                ScheduleDayStartTimeRange = bs.range_start_time;
                ScheduleDayEndTimeRange = bs.range_end_time;
            }
            else if (bs.cycle_type == 2)
            {
                IsScheduleEveryWeek = true;
                ScheduleWeekStartTime = bs.start_time;
                ScheduleWeekStartTimeRange = bs.range_start_time;
                ScheduleWeekEndTimeRange = bs.range_end_time;
                // The stored weekday values pass through the modulo 7 in WeekDay, so 7 and 0 both
                // select index 0.
                WeekDay(bs.start_dayweek, bs.range_start_dayweek, bs.range_end_dayweek);
            }
        }

        /// <summary>
        /// Compares only hour, minute and second; date and milliseconds are ignored. For example,
        /// 2000-01-01 10:00:00 and 2000-01-02 10:00:00.500 compare equal, while 10:00:00 and
        /// 10:00:01 do not.
        /// </summary>
        public bool DateTimeCompare(DateTime dt1, DateTime dt2)
        {
            if (dt1.Hour != dt2.Hour)
                return false;

            if (dt1.Minute != dt2.Minute)
                return false;

            if (dt1.Second != dt2.Second)
                return false;

            return true;
        }

        /// <summary>
        /// Reports whether the controls differ from a stored schedule whose times are second
        /// counts. Each stored time is rebuilt exactly as SetNiwScheduleInfo builds it, so a
        /// schedule just loaded by that method compares equal. The checks return true at the first
        /// difference, in this order: mode flag, then the three times, then the three weekday
        /// indices.
        /// </summary>
        public bool IsChanged(DataMan.Structs.VNP_BACKUP_SCHEDULE backupSchedule)
        {
            if (backupSchedule.cycle_type == 1)
            {
                if (IsScheduleEveryDay == false)
                    return true;
                // ToLocalTime treats this Unspecified-kind DateTime as UTC, so the result shifts
                // by the machine's offset. For example, at UTC+2 a start_time of 3600 becomes
                // 01:00 UTC, shown as 03:00.
                DateTime dt1 = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.start_time).ToLocalTime();
                if (DateTimeCompare(dt1, ScheduleDayStartTime) == false)
                    return true;

                DateTime dt2 =
                    new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_start_time).ToLocalTime();
                if (DateTimeCompare(dt2, ScheduleDayStartTimeRange) == false)
                    return true;

                DateTime dt3 = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_end_time).ToLocalTime();
                if (DateTimeCompare(dt3, ScheduleDayEndTimeRange) == false)
                    return true;
            }
            else if (backupSchedule.cycle_type == 2)
            {
                if (IsScheduleEveryWeek == false)
                    return true;
                DateTime dt1 = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.start_time).ToLocalTime();
                if (DateTimeCompare(dt1, ScheduleWeekStartTime) == false)
                    return true;

                DateTime dt2 =
                    new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_start_time).ToLocalTime();
                if (DateTimeCompare(dt2, ScheduleWeekStartTimeRange) == false)
                    return true;

                DateTime dt3 = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_end_time).ToLocalTime();
                if (DateTimeCompare(dt3, ScheduleWeekEndTimeRange) == false)
                    return true;
            }
            else
            {
                // Any other cycle_type is measured against the daily defaults that
                // SetNiwScheduleInfo writes for that case: all times at midnight, with no
                // local-time conversion.
                if (IsScheduleEveryDay == false)
                    return true;
                DateTime dt1 = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                if (DateTimeCompare(dt1, ScheduleDayStartTime) == false)
                    return true;

                DateTime dt2 = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                if (DateTimeCompare(dt2, ScheduleDayStartTimeRange) == false)
                    return true;

                DateTime dt3 = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                if (DateTimeCompare(dt3, ScheduleDayEndTimeRange) == false)
                    return true;
            }

            // The weekday indices are compared for every cycle type. SetNiwScheduleInfo puts all
            // three combos at index 0 for a daily schedule, so a daily schedule then compares
            // unchanged only if its stored weekday fields are 0 or 7.
            if (cb_StartDay.SelectedIndex != backupSchedule.start_dayweek % 7)
                return true;

            if (cb_StartDayRange.SelectedIndex != backupSchedule.range_start_dayweek % 7)
                return true;

            if (cb_EndDayRange.SelectedIndex != backupSchedule.range_end_dayweek % 7)
                return true;

            return false;
        }

        /// <summary>
        /// Loads a schedule from the seconds-based struct. The chosen mode's times become
        /// 2000-01-01 plus the stored seconds, converted to local time, and the other mode's times
        /// reset to midnight. Outside weekly mode the weekday combos reset to index 0. Only the
        /// chosen mode's flag is set to true here; the other flag is not written.
        /// </summary>
        public void SetNiwScheduleInfo(DataMan.Structs.VNP_BACKUP_SCHEDULE backupSchedule)
        {
            if (backupSchedule.cycle_type == 1) // EVERYDAY
            {
                IsScheduleEveryDay = true;
                ScheduleDayStartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.start_time).ToLocalTime();
                ScheduleDayStartTimeRange =
                    new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_start_time).ToLocalTime();
                ScheduleDayEndTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_end_time).ToLocalTime();
                // Clears the weekly times, so stale values from an earlier weekly schedule are not
                // shown or later compared.
                ScheduleWeekStartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleWeekStartTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleWeekEndTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                WeekDay(0, 0, 0);
            }
            else if (backupSchedule.cycle_type == 2) // EVERYWEEK
            {
                IsScheduleEveryWeek = true;
                ScheduleDayStartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleDayStartTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleDayEndTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleWeekStartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.start_time).ToLocalTime();
                ScheduleWeekStartTimeRange =
                    new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_start_time).ToLocalTime();
                ScheduleWeekEndTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0).AddSeconds(backupSchedule.range_end_time).ToLocalTime();
                // The weekday bytes go through WeekDay, so a stored 7 appears as index 0.
                WeekDay(backupSchedule.start_dayweek, backupSchedule.range_start_dayweek, backupSchedule.range_end_dayweek);
            }
            else // unknown cycle type -- make it EVERYDAY
            {
                // All six times fall back to midnight without local-time conversion, which matches
                // the fallback branch of IsChanged.
                IsScheduleEveryDay = true;
                ScheduleDayStartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleDayStartTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleDayEndTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleWeekStartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleWeekStartTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                ScheduleWeekEndTimeRange = new DateTime(2000, 1, 1, 0, 0, 0, 0);
                WeekDay(0, 0, 0);
            }
        }

        /// <summary>
        /// Builds a BackupSchedule from the controls. Daily wins if both mode flags are true, and
        /// if neither is true the object is returned exactly as constructed. Weekday fields are
        /// written only in weekly mode.
        /// </summary>
        public BackupSchedule SetScheduleInfo()
        {
            var bs = new BackupSchedule();
            if (IsScheduleEveryDay)
            {
                bs.cycle_type = 1;
                bs.start_time = ScheduleDayStartTime;
                bs.range_start_time = ScheduleDayStartTimeRange;
                bs.range_end_time = ScheduleDayEndTimeRange;
            }
            else if (IsScheduleEveryWeek)
            {
                bs.cycle_type = 2;
                bs.start_time = ScheduleWeekStartTime;
                bs.range_start_time = ScheduleWeekStartTimeRange;
                bs.range_end_time = ScheduleWeekEndTimeRange;
                // Index 0 is stored as 7 and every other index as itself, the inverse of the
                // modulo 7 in WeekDay. For example, index 0 is saved as 7 and reloads as 0, while
                // index 4 is saved as 4.
                bs.start_dayweek = (byte) (cb_StartDay.SelectedIndex == 0 ? 7 : cb_StartDay.SelectedIndex);
                bs.range_start_dayweek = (byte) (cb_StartDayRange.SelectedIndex == 0 ? 7 : cb_StartDayRange.SelectedIndex);
                bs.range_end_dayweek = (byte) (cb_EndDayRange.SelectedIndex == 0 ? 7 : cb_EndDayRange.SelectedIndex);
            }
            return bs;
        }

        /// <summary>
        /// The daily pickers become editable only when daily mode is selected and its master enable
        /// is on. Deselecting daily mode disables all three regardless of the master enable.
        /// </summary>
        protected virtual void OnIsScheduleEveryDayChanged(DependencyPropertyChangedEventArgs e)
        {
            bool iseveryday = (bool) e.NewValue;
            if (iseveryday)
            {
                if (IsScheduleEveryDayEnable)
                {
                    IsScheduleDayStartTimeEnable = true;
                    IsScheduleDayStartTimeRangeEnable = true;
                    IsScheduleDayEndTimeRangeEnable = true;
                }
                else
                {
                    IsScheduleDayStartTimeEnable = false;
                    IsScheduleDayStartTimeRangeEnable = false;
                    IsScheduleDayEndTimeRangeEnable = false;
                }
            }
            else
            {
                IsScheduleDayStartTimeEnable = false;
                IsScheduleDayStartTimeRangeEnable = false;
                IsScheduleDayEndTimeRangeEnable = false;
            }
        }

        /// <summary>
        /// Switches the three daily pickers with the master flag alone; IsScheduleEveryDay is not
        /// consulted here.
        /// </summary>
        protected virtual void OnIsScheduleEveryDayEnableChanged(DependencyPropertyChangedEventArgs e)
        {
            bool iseveryday = (bool) e.NewValue;
            if (iseveryday)
            {
                IsScheduleDayStartTimeEnable = true;
                IsScheduleDayStartTimeRangeEnable = true;
                IsScheduleDayEndTimeRangeEnable = true;
            }
            else
            {
                IsScheduleDayStartTimeEnable = false;
                IsScheduleDayStartTimeRangeEnable = false;
                IsScheduleDayEndTimeRangeEnable = false;
            }
        }

        /// <summary>
        /// Same gate as the daily handler, applied to all six weekly controls: enabled only when
        /// weekly mode is selected and IsScheduleEveryWeekEnable is true, otherwise disabled.
        /// </summary>
        protected virtual void OnIsScheduleEveryWeekChanged(DependencyPropertyChangedEventArgs e)
        {
            bool iseveryweek = (bool) e.NewValue;
            if (iseveryweek)
            {
                if (IsScheduleEveryWeekEnable)
                {
                    IsScheduleWeekStartTimeEnable = true;
                    IsScheduleWeekStartTimeRangeEnable = true;
                    IsScheduleWeekEndTimeRangeEnable = true;

                    IsScheduleWeekStartDayEnable = true;
                    IsScheduleWeekStartDayRangeEnable = true;
                    IsScheduleWeekEndDayRangeEnable = true;
                }
                else
                {
                    IsScheduleWeekStartTimeEnable = false;
                    IsScheduleWeekStartTimeRangeEnable = false;
                    IsScheduleWeekEndTimeRangeEnable = false;

                    IsScheduleWeekStartDayEnable = false;
                    IsScheduleWeekStartDayRangeEnable = false;
                    IsScheduleWeekEndDayRangeEnable = false;
                }
            }
            else
            {
                IsScheduleWeekStartTimeEnable = false;
                IsScheduleWeekStartTimeRangeEnable = false;
                IsScheduleWeekEndTimeRangeEnable = false;

                IsScheduleWeekStartDayEnable = false;
                IsScheduleWeekStartDayRangeEnable = false;
                IsScheduleWeekEndDayRangeEnable = false;
            }
        }


        /// <summary>
        /// Static callbacks named in the property metadata. Each casts d to TimeSetup and forwards
        /// to the protected virtual instance handler, which a subclass can override.
        /// </summary>
        private static void OnIsScheduleEveryDayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeSetup) d).OnIsScheduleEveryDayChanged(e);
        }

        private static void OnIsScheduleEveryDayEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeSetup) d).OnIsScheduleEveryDayEnableChanged(e);
        }

        private static void OnIsScheduleEveryWeekChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimeSetup) d).OnIsScheduleEveryWeekChanged(e);
        }

        /// <summary>
        /// Does its work inline instead of forwarding to a virtual handler. Each of the six weekly
        /// enable flags becomes the new value AND IsScheduleEveryWeek; for example, turning the
        /// enable on while daily mode is selected sets all six to false.
        /// </summary>
        private static void OnIsScheduleEveryWeekEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ts = (TimeSetup) d;
            bool enable = (bool) e.NewValue && ts.IsScheduleEveryWeek;
            ts.IsScheduleWeekStartTimeEnable = enable;
            ts.IsScheduleWeekStartTimeRangeEnable = enable;
            ts.IsScheduleWeekEndTimeRangeEnable = enable;
            ts.IsScheduleWeekStartDayEnable = enable;
            ts.IsScheduleWeekStartDayRangeEnable = enable;
            ts.IsScheduleWeekEndDayRangeEnable = enable;
        }
    }
}

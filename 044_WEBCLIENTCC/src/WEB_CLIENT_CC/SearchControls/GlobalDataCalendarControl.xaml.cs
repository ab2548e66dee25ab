/*
 * Calendar panel that asks the host, through events, to search the displayed month for recordings
 * and then colours the days that have them. Changing the displayed month or mode restarts a
 * 3-second timer; its tick, like an allowed search-button click, calls SearchCalendarDate, which
 * raises SearchAuthority and then DaySearched with the month's first and last second as time_t
 * values. The host replies through SetCalendarRedordingDate with one byte per day. Days flagged 1
 * go into RecordingDate, which is shared with the background converters and the
 * SearchCalendarDateState singleton. IsSearchdata decides whether a reply is used at all.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WEB_CLIENT_CC.Common;
using WEB_CLIENT_CC.Structs;
using System.Collections.Generic;
using System.Windows.Threading;

namespace WEB_CLIENT_CC.SearchControls
{
    public partial class GlobalDataCalendarControl : UserControl
    {
        /// <summary>
        /// Set at once by SetMode, even though the visual change it brings runs later on the
        /// dispatcher.
        /// </summary>
        public UI_MODE _mode;
        public event DaySearchedEventHandler DaySearched;
        public event SearchAuthorityEventHandler SearchAuthority;
        public event SelectedDayEventHandler SelectedDay;
        public event IsRecordSearchCameraSelected IsRecordSearchCamera;
        public event SearchNoDataEventHandler SearchNoData;

        /// <summary>
        /// Year-1 date put into SelectedDate when a reply has no data, as opposed to the random
        /// 2099 dates from DumyTimeValue.
        /// </summary>
        DateTime DumyTime = new DateTime(1, 1, 1);
        /// <summary>
        /// Debounce timer: each month or mode change restarts it, so the search runs 3 seconds
        /// after the last change.
        /// </summary>
        DispatcherTimer DaySearchDispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Days of the searched month that have recordings. The same list object goes to
        /// CalendarBackgroundConverter and SearchCalendarDateState, so clearing it empties theirs
        /// too.
        /// </summary>
        IList<DateTime> RecordingDate = new List<DateTime>();
        IList<DateTime> RecordingTodayDate = new List<DateTime>();

        /// <summary>
        /// Filled only by GetSelectedDataCalendarDisplayDate.
        /// </summary>
        public DateTime SelectedDataCalendarDate;

        public GlobalDataCalendarControl()
        {
            InitializeComponent();
            // Fixes the calendar to en-US culture whatever the system culture is.
            System.Globalization.CultureInfo newCulture = new System.Globalization.CultureInfo("en-US");
            DaySearchDispatcherTimer.Interval = TimeSpan.FromSeconds(3);
            DaySearchDispatcherTimer.Tick += DaySearchDispatcherTimer_Tick;

            GlobalDataCalendar.CalendarInfo = new CultureCalendarInfo(newCulture);
            BTN_TODAYButton.Click += BTN_TODAY_Click;
            BTN_TODAYButton.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("Go to Today ");

            BTN_SearchButton.Click += btn_SearchCalendar_Click;
            BTN_SearchButton.ButtonToolTipText = LangLib_SL.MultilingualOperation.GetTransText("Search a recorded data ");

            GlobalDataCalendar.DisplayDateChanged += DataCalendar_DisplayDateChanged;
            GlobalDataCalendar.DisplayModeChanged += DataCalendar_DisplayModeChanged;
            CalendarTodayBackgroundConverter.Holidays = null;
        }

        private void DataCalendar_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            // Stop then Start resets the 3-second countdown, so quick repeated changes cause one
            // search.
            DaySearchDispatcherTimer.Stop();
            DaySearchDispatcherTimer.Start();
        }

        private void DataCalendar_DisplayDateChanged(object sender, GlobalCalendarDateChangedEventArgs e)
        {
            DaySearchDispatcherTimer.Stop();
            DaySearchDispatcherTimer.Start();

            // Moves the selection away from any day the user picked while the month changes.
            GlobalDataCalendar.SelectedDate = DumyTimeValue();
        }

        public void IsSearchDataCalendar(bool IsData)
        {
            IsSearchdata = IsData;
        }

        /// <summary>
        /// 시/도 변경 시 이전 리스트 제거
        /// <para>SetCalendarRedordingDate 계산 시 리스트에 대한 count 가 cameralist.count - 1로 인해 엑셉션 발생할 문제 해결</para>
        /// </summary>
        public void SetRecordDataRemove()
        {
            // The singleton holds these same list objects, so its lists are emptied too.
            RecordingDate.Clear();
            RecordingTodayDate.Clear();
        }

        private void Border_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Handling the wheel event here stops it bubbling up to parent scroll containers.
            e.Handled = true;
        }

        private void btn_SearchCalendar_Click(object sender, RoutedEventArgs e)
        {
            if (IsRecordSearchCamera != null)
            {
                // Raised before IsDateSelected is checked, so a subscriber has the chance to
                // change it first.
                IsRecordSearchCamera();
            }

            // The indicator goes on even when no search follows. It is cleared by
            // SearchWaitTimeStop, SearchWaitTimeStopNow or the null-list branch of
            // SetCalendarRedordingDate.
            GlobalCalendarIndicator.IsBusy = true;
            if (IsDateSelected == true)
            {
                SearchCalendarDate();
            }
        }

        /// <summary>
        /// 날짜 선택시 디테일 검색하여 이벤트 데이터를 받아옴
        /// </summary>
        private void SearchCalendarDate()
        {
            int SearchTotalDays = 0;
            int RecordFirstTime = 0;
            int RecordLastTime = 0;

            // Without a SearchAuthority subscriber nothing is raised and only the selection is
            // reset. DaySearched also needs a subscriber of its own.
            if (SearchAuthority != null)
            {
                SearchAuthorityEventArg e = new SearchAuthorityEventArg();
                e.State = true;
                SearchAuthority(this, e);

                if (DaySearched != null)
                {
                    // For a 30-day month, RecordFirstTime is day 1 at 00:00:00 and RecordLastTime
                    // is day 30 at 23:59:59, both turned into Unix seconds and cast to int.
                    SearchTotalDays = DateTime.DaysInMonth(GlobalDataCalendar.DisplayDate.Year, GlobalDataCalendar.DisplayDate.Month);
                    RecordFirstTime = (int)Common.Converter.DateTimeToTime_t(GlobalDataCalendar.DisplayDate.Year, GlobalDataCalendar.DisplayDate.Month, 1, 0, 0, 0);
                    RecordLastTime = (int)Common.Converter.DateTimeToTime_t(GlobalDataCalendar.DisplayDate.Year, GlobalDataCalendar.DisplayDate.Month, SearchTotalDays, 23, 59, 59);

                    // Saved so the reply is mapped onto the searched month, even if the display
                    // has moved since.
                    SearchDisplayDatetime = new DateTime(GlobalDataCalendar.DisplayDate.Year, GlobalDataCalendar.DisplayDate.Month, 1);

                    byte[] TimeZone = new byte[0];
                    DaySearchedEventArg e1 = new DaySearchedEventArg();
                    e1.WaitSeconds = 15;
                    e1.RecordFirstTime = RecordFirstTime;
                    e1.RecordLastTime = RecordLastTime;
                    e1.TimeZone = TimeZone;
                    DaySearched(this, e1);

                    var Test = Common.Converter.Time_tToDateTime((uint)RecordFirstTime);
                }
            }

            GlobalDataCalendar.SelectedDate = DumyTimeValue();
        }

        public void SearchWaitTimeStop()
        {
            GlobalDataCalendar.SelectedDate = DumyTimeValue();
            // The one-second wait runs on a pool thread so the UI thread is not blocked. The UI is
            // then touched only through Dispatcher.BeginInvoke.
            System.Threading.ThreadPool.QueueUserWorkItem((state) =>
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
                Dispatcher.BeginInvoke(() => { GlobalCalendarIndicator.IsBusy = false; GlobalDataCalendar.SelectedDate = DumyTimeValue(); });
            });
        }

        public void SearchWaitTimeStopNow()
        {
            GlobalDataCalendar.SelectedDate = DumyTimeValue();
            GlobalCalendarIndicator.IsBusy = false;
        }

        private void BTN_TODAY_Click(object sender, RoutedEventArgs e)
        {
            // Setting DisplayDate raises DisplayDateChanged, which restarts the search timer.
            GlobalDataCalendar.DisplayDate  = DateTime.Now;
        }

        private void DaySearchDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot until the next display change.
            DaySearchDispatcherTimer.Stop();

            SearchCalendarDate();
        }

        private DateTime DumyTimeValue()
        {
            // Fills 100 random bytes, and the loop leaves CounterOne holding the last one, 0 to
            // 255.
            byte[] Number = new byte[100];

            Random rnd = new Random();

            int CounterOne = 0;
            rnd.NextBytes(Number);

            for (int i = Number.GetLowerBound(0); i <= Number.GetUpperBound(0); i++)
            {
                {
                    CounterOne = Convert.ToInt32(Number[i]);
                }
            }
            // A byte of 5 gives 5 hours and 5 seconds, so the result is 2099-01-01 05:00:05. The
            // result falls anywhere from 00:00:00 to 255 hours later, so successive calls usually
            // differ.
            TimeSpan SumTime = new TimeSpan(CounterOne, 0, CounterOne);
            DateTime SelectDate = new DateTime(2099, 1, 1);
            SelectDate = SelectDate.Add(SumTime);
            return SelectDate;
        }

        public void SelectDayFocus(int SelectYear, int SelectMonth, int SelectDay)
        {
            // SelectYear and SelectMonth are ignored; the year and month come from DisplayDate. A
            // SelectDay past that month's last day makes the DateTime constructor throw.
            GlobalDataCalendar.SelectedDate = new DateTime(GlobalDataCalendar.DisplayDate.Year, GlobalDataCalendar.DisplayDate.Month, SelectDay);
        }

        public void Connect()
        {
            GlobalDataCalendarContolBox.Visibility = Visibility.Collapsed;
            var list = new List<DateTime>();
            // Both converters get the same new empty list, which clears every highlight, and the
            // search flag is turned off.
            CalendarBackgroundConverter.Holidays = list;
            CalendarTodayBackgroundConverter.Holidays = list;
            GlobalDataCalendar.SelectedDate = DumyTimeValue();

            IsSearchDataCalendar(false);
        }

        public void Disconnect()
        {
            GlobalDataCalendarContolBox.Visibility = Visibility.Visible;
        }

        public void GetSelectedDataCalendarDisplayDate()
        {
            // The cast throws InvalidOperationException when nothing is selected.
            SelectedDataCalendarDate = (DateTime)GlobalDataCalendar.SelectedDate;
        }

        public void NoCameraSelectedCalendarResetColor()
        {
            CalendarBackgroundConverter.Holidays = null;
            CalendarTodayBackgroundConverter.Holidays = null;
            GlobalDataCalendar.SelectedDate = DumyTimeValue();
        }

        public void IsSearchRecordCameraListSelected(bool IsSelected)
        {
            IsDateSelected = IsSelected;
        }

        public void DataCalendarEnable(bool IsEnable)
        {

        }

        bool IsDateSelected = false;
        bool IsSearchdata = false;

        DateTime SearchDisplayDatetime;

        public IList<DateTime> SetCalendarRedordingDate(byte[] RecordingDateList)
        {
            byte[] RecordDateList;
            IList<DateTime> Dates = new List<DateTime>();

            // When IsSearchdata is false, a new empty list is returned and neither the calendar
            // nor the shared state is touched.
            if (IsSearchdata == true)
            {
                RecordDateList = RecordingDateList;
            }
            else
                return Dates;

            CalendarBackgroundConverter.Holidays = null;
            DateTime DisplayDay = GlobalDataCalendar.DisplayDate;
            int counter = 0;

            if (RecordDateList != null)
            {
                RecordingDate.Clear();


                CalendarBackgroundConverter.Holidays = RecordingDate;


                // Each byte is one day: index 0 is day 1, and a value of exactly 1 marks
                // recordings.
                for (counter = 0; counter <= RecordDateList.Length - 1; counter++)
                {
                    if (RecordDateList[counter] == 1)
                    {
                        int toDay = DateTime.DaysInMonth(SearchDisplayDatetime.Year, SearchDisplayDatetime.Month);

                        // Indexes past the month's end are clamped to its last day. For a 30-day
                        // month, flags at index 29 and 30 both add day 30.
                        if ((counter + 1) > toDay)
                        {
                            RecordingDate.Add(new DateTime(SearchDisplayDatetime.Year, SearchDisplayDatetime.Month, toDay));
                        }
                        else
                        {
                            RecordingDate.Add(new DateTime(SearchDisplayDatetime.Year, SearchDisplayDatetime.Month, counter + 1));
                        }
                    }
                }

                for (int Days = 0; Days < RecordingDate.Count; Days++)
                {
                    // Only the day of the month is compared with today, not the year or the month.
                    // The value Holidays ends with is set by the last element checked.
                    if (RecordingDate[Days].Day == (System.DateTime.Now.Day))
                    {
                        RecordingTodayDate.Add(RecordingDate[Days]);
                        CalendarTodayBackgroundConverter.Holidays = RecordingTodayDate;
                    }
                    else
                    {
                        CalendarTodayBackgroundConverter.Holidays = null;
                    }
                }

                // Assigned again after the loop so the converter holds the filled list.
                CalendarBackgroundConverter.Holidays = RecordingDate;
            }
            else
            {
                // A null reply means no data: subscribers are told, the selection goes to year 1,
                // the search flag is turned off, the box is hidden and the busy indicator is
                // cleared.
                if (SearchNoData != null)
                {
                    SearchNoData();
                }

                GlobalDataCalendar.SelectedDate = DumyTime;
                IsSearchDataCalendar(false);
                GlobalDataCalendarContolBox.Visibility = Visibility.Collapsed;

                GlobalCalendarIndicator.IsBusy = false;
            }

            // The singleton gets these same list objects, so later Clear calls also empty its
            // lists.
            SearchCalendarDateState Datestate = SearchCalendarDateState.Instance();
            Datestate.RecordingDate = RecordingDate;
            Datestate.RecordingTodayDate = RecordingTodayDate;

            return RecordingDate;
        }

        public void SetMode(UI_MODE mode)
        {
            _mode = mode;

            // Visual changes are queued to the UI thread, so SetMode may be called from another
            // thread. They run after this method returns.
            Dispatcher.BeginInvoke(() =>
            {
                switch (mode)
                {
                    case UI_MODE.SEARCH:
                        this.Visibility = System.Windows.Visibility.Visible;
                        //Calendar Reset
                        var list = new List<DateTime>();
                        CalendarBackgroundConverter.Holidays = list;
                        // Entering SEARCH clears both highlight lists with one shared empty list
                        // and turns off the search flag until IsSearchDataCalendar(true) is
                        // called.
                        CalendarTodayBackgroundConverter.Holidays = list;
                        GlobalDataCalendar.SelectedDate = DumyTimeValue();
                        IsSearchDataCalendar(false);
                        break;
                    case UI_MODE.LIVE:
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    case UI_MODE.SETUP:
                        this.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                    // ABOUT leaves the visibility as it is.
                    case UI_MODE.ABOUT:
                        break;
                    default:
                        break;
                }
            });
        }
    }

    public class SearchCameraListChecked
    {
    }
}

/*
 * Keeps one process-wide calendar search state and, when a recorded day is picked, raises
 * SelectedDate with that day's full time range. Callers set IsSearchdata, IsSearching,
 * RecordingDate and WaitTime before calling SelectedDateRecordSearchTime.
 */
using System;
using System.Windows.Controls;
using System.Threading;
using System.Collections.Generic;

namespace WEB_CLIENT_CC.SearchControls
{
    public class SearchCalendarDateState
    {
        public static SearchCalendarDateState Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// The static constructor runs on the first call to Instance, so the single object is
        /// created lazily, and the runtime's type initialization ensures it is created once.
        /// </summary>
        private class Nested
        {
            internal static readonly SearchCalendarDateState instance;

            static Nested()
            {
                instance = new SearchCalendarDateState();
            }
        }

        private SelectedDayEventHandler dl;
        public event SelectedDayEventHandler SelectedDate
        {
            // The handler list is updated without a lock: a new combined list is built, and
            // CompareExchange stores it only if dl still holds the list just read. Otherwise the
            // loop retries with the newer list, so a subscriber added at the same time is not
            // lost.
            add
            {
                SelectedDayEventHandler currentHandler = dl;
                SelectedDayEventHandler SelectedDayHandler;
                do
                {
                    SelectedDayHandler = currentHandler;
                    SelectedDayEventHandler newSelectedDayHandler = (SelectedDayEventHandler)Delegate.Combine(SelectedDayHandler, value);
                    currentHandler = Interlocked.CompareExchange<SelectedDayEventHandler>(ref dl, newSelectedDayHandler, SelectedDayHandler);
                }
                while (currentHandler != SelectedDayHandler);
            }
            // Uses the same compare-and-retry loop as add; removing a handler that was never added
            // leaves the list unchanged.
            remove 
            {
                SelectedDayEventHandler currentHandler = dl;
                SelectedDayEventHandler SelectedDayHandler;
                do
                {
                    SelectedDayHandler = currentHandler;
                    SelectedDayEventHandler newSelectedDayHandler = (SelectedDayEventHandler)Delegate.Remove(SelectedDayHandler, value);
                    currentHandler = Interlocked.CompareExchange<SelectedDayEventHandler>(ref dl, newSelectedDayHandler, SelectedDayHandler);
                }
                while (currentHandler != SelectedDayHandler);
            }
        }

        public bool IsSearchdata = false; 

        public bool IsSearching = false;

        public DateTime SelectedDay;
        public DateTime CalendarDisplayDate;
        /// <summary>
        /// Passed to subscribers as WaitSeconds; defaults to 15.
        /// </summary>
        public Int32 WaitTime = 15;
        public IList<System.DateTime> RecordingDate = new List<System.DateTime>();
        public IList<System.DateTime> RecordingTodayDate = new List<System.DateTime>();

        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        public bool DataCalendarControlBoxEnable(bool Visi)
        {
            bool IsVisi = Visi;

            return IsVisi;
        }
       
        public void CheckedSelecthTime()
        {
            
        }

        public void SelectedDateRecordSearchTime(DateTime SelectedDateTime)
        {
            /// 영상 검색 일자 및 시간 
            SelectedDay = SelectedDateTime;
            // Nothing is raised unless search data is present and no search is in progress.
            if (IsSearchdata == true && IsSearching == false)
            {
                for (int recordingDate = 0; recordingDate < RecordingDate.Count; recordingDate++)
                {
                    // Only an exact DateTime match fires, time of day included. With no
                    // subscribers, nothing happens even for a recorded day.
                    if ((SelectedDateTime == RecordingDate[recordingDate])
                        && (dl != null))
                    {
                        DateTime.DaysInMonth(CalendarDisplayDate.Year, CalendarDisplayDate.Month);
                        
                        UInt64 FirstTime;

                        // FirstTime and LastTime bound the selected day from 00:00:00 to 23:59:59.
                        FirstTime = Common.Converter.DateTimeToTime_t(SelectedDateTime.Year, SelectedDateTime.Month, SelectedDateTime.Day, 0, 0, 0);

                        UInt64 LastTime;

                        LastTime = Common.Converter.DateTimeToTime_t(SelectedDateTime.Year, SelectedDateTime.Month, SelectedDateTime.Day, 23, 59, 59);
                        byte[] SearchTimeZone = new byte[0];
                        SelectedDayEventArg args = new SelectedDayEventArg();
                        args.WaitSeconds = WaitTime;
                        // Both bounds are narrowed to int to fit the event argument fields.
                        args.RecordFirstTime = (int)FirstTime;
                        args.RecordLastTime = (int)LastTime;
                        args.TimeZone = SearchTimeZone;

                        // Returns after the first matching date, so subscribers are called at most
                        // once per call.
                        dl(this, args);
                        return;
                    }
                }
            }
        }
    }
}

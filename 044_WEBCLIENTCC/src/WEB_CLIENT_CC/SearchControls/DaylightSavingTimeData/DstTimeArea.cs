/*
 * Splits one recorded time segment at a daylight saving boundary so it can be drawn on a timeline.
 * DstEventTimeArea reads the start, end and record type from the data array and shifts the times
 * from UTC to local time with the zone info. When the segment's local start date is the DST start
 * or end date and the segment crosses the boundary hour, it builds two pieces through
 * DstRecordAreaData, which turns the four-item lists from TwoValueAreaData into EventBoxMetaData.
 * Otherwise it returns a single item. Positions are seconds since local midnight.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using WEB_CLIENT_CC.Common;
using WEB_CLIENT_CC.GTileContainer;

namespace WEB_CLIENT_CC.SearchControls.DaylightSavingTimeData
{
    public class DstTimeArea
    {
        /// <summary>
        /// Passed to EventTypeBrush when the single, unsplit item is coloured.
        /// </summary>
        public Boolean IsDaylightSavingEndtime = false;
        /// <summary>
        /// Reset at the start of each call and set when that call splits the segment, so TwoData
        /// is returned only for a split.
        /// </summary>
        private Boolean IsTwoData = false;

        /// <summary>
        /// data must hold the segment start at index 0 and its end at index 1 as UTC DateTime
        /// values, and a boxed VNPE_RECORD_TYPE at index 2; DstStartTime and DstEndTime are local
        /// times. Returns one item, or two items for a segment that crosses a DST change.
        /// </summary>
        public ObservableCollection<EventBoxMetaData> DstEventTimeArea(Object[] data, DateTime DstStartTime, DateTime DstEndTime, WEB_RES_TIMEZONE_INFO _timezone_info)
        {
            VNPE_RECORD_TYPE RecordType = (VNPE_RECORD_TYPE)data[2];
            IsTwoData = false;

            EventTypeBrushData EventTypeBrushData = new EventTypeBrushData();

            DateTime tempPrevStartDateItem = (DateTime)data[0];
            DateTime tempPrevEndDateItem = (DateTime)data[1];

            // The local start and end pick the day and form the drawn positions; the raw UTC
            // values are kept for the hour tests below.
            DateTime currentPrevStartDateItem = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(tempPrevStartDateItem), _timezone_info));
            DateTime currentPrevEndDateItem = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(tempPrevEndDateItem), _timezone_info));

            // The DST bounds are converted the other way, to UTC, so their hours can be compared
            // with the raw UTC segment hours.
            DateTime tempDstStartTime = Converter.Time_tToDateTime((uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(DstStartTime), _timezone_info));
            DateTime tempDstEndTime = Converter.Time_tToDateTime((uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(DstEndTime), _timezone_info));

            // Only a segment whose local start date is the first or last day of the DST period can
            // split; days strictly between fall through to the single item.
            if (currentPrevStartDateItem.Date >= DstStartTime.Date && currentPrevStartDateItem.Date <= DstEndTime.Date)
            {
                if (currentPrevStartDateItem.Date == DstStartTime.Date)
                {
                    // Compares whole hours only. Example: if the DST start converts to UTC hour 1,
                    // a segment whose UTC start hour is 0 or 1 and whose UTC end hour is 2 or more
                    // is split.
                    if (tempPrevStartDateItem.Hour < tempDstStartTime.Hour + 1 && tempPrevEndDateItem.Hour >= (tempDstStartTime.Hour + 1))
                    {
                        DateTime PrevStartDateItem = currentPrevStartDateItem;
                        // The first piece stops at the local DST start and the second resumes an
                        // hour later, skipping the hour the clock jumps over; the pieces get DST
                        // types 0 and 1.
                        DateTime PrevEndDateItem = DstStartTime;
                        DateTime NextStartDateItem = DstStartTime.AddHours(1);
                        DateTime NextEndDateItem = currentPrevEndDateItem;

                        TwoData = DstRecordAreaData(0, 1, PrevStartDateItem, PrevEndDateItem, NextStartDateItem, NextEndDateItem, RecordType);
                        IsTwoData = true;
                    }
                }
                else if (currentPrevStartDateItem.Date == DstEndTime.Date)
                {
                    // On the end day the test uses the DST end hour itself, with no hour added.
                    if (tempPrevStartDateItem.Hour < tempDstEndTime.Hour && tempPrevEndDateItem.Hour >= tempDstEndTime.Hour)
                    {
                        DateTime PrevStartDateItem = currentPrevStartDateItem;
                        // Here the first piece runs to one hour past DstEndTime and the second
                        // starts at DstEndTime, so the two pieces overlap by the repeated hour.
                        DateTime PrevEndDateItem = DstEndTime.AddHours(1);
                        DateTime NextStartDateItem = DstEndTime;
                        DateTime NextEndDateItem = currentPrevEndDateItem;

                        TwoData = DstRecordAreaData(0, 1, PrevStartDateItem, PrevEndDateItem, NextStartDateItem, NextEndDateItem, RecordType);
                        IsTwoData = true;
                    }
                }
            }

            if (!IsTwoData)
            {
                ObservableCollection<EventBoxMetaData> OneData = new ObservableCollection<EventBoxMetaData>();

                // StartP and EndP are seconds since local midnight; a 14:30:05 start gives 52205.
                var s = new EventBoxMetaData
                {
                    DaySavingTimeType = 0,
                    StartP = new TimeSpan(currentPrevStartDateItem.Hour, currentPrevStartDateItem.Minute, currentPrevStartDateItem.Second).TotalSeconds,
                    EndP = new TimeSpan(currentPrevEndDateItem.Hour, currentPrevEndDateItem.Minute, currentPrevEndDateItem.Second).TotalSeconds,
                    BrushColor = EventTypeBrushData.EventTypeBrush(RecordType, IsDaylightSavingEndtime),
                    RecordType = RecordType
                };

                OneData.Add(s);

                return OneData;
            }

            return TwoData;
        }

        /// <summary>
        /// A field rather than a local; it is returned only when the current call has split the
        /// segment.
        /// </summary>
        private ObservableCollection<EventBoxMetaData> TwoData = new ObservableCollection<EventBoxMetaData>();

        /// <summary>
        /// Builds one EventBoxMetaData per piece from TwoValueAreaData, in order: the previous
        /// piece first, then the next.
        /// </summary>
        public ObservableCollection<EventBoxMetaData> DstRecordAreaData(int DstTimeType1, int DstTimeType2, DateTime PrevStartDateItem, DateTime PrevEndDateItem, DateTime NextStartDateItem, DateTime NextEndDateItem, VNPE_RECORD_TYPE RecordType)
        {
            var aa = TwoValueAreaData(DstTimeType1, DstTimeType2, PrevStartDateItem, PrevEndDateItem, NextStartDateItem, NextEndDateItem, RecordType);
            ObservableCollection<EventBoxMetaData> AreaData = new ObservableCollection<EventBoxMetaData>();

            for (Int32 Count = 0; Count < aa.Length; Count++)
            {
                var eventBoxReocrdMetaData = new EventBoxMetaData();
                ObservableCollection<object> ac = new ObservableCollection<object>();
                // Each piece is read by position: 0 start, 1 end, 2 record type, 3 DST type,
                // matching the order in which TwoValueAreaData adds them.
                ac = (ObservableCollection<object>)aa[Count];

                DateTime CalendarStartDateItem = (DateTime)ac[0];
                DateTime CalendarEndDateItem = (DateTime)ac[1];

                // Only the time of day is kept and the date part is dropped, so 01:00:00 becomes
                // 3600.
                double StartDateItem =
                 new TimeSpan(CalendarStartDateItem.Hour, CalendarStartDateItem.Minute,
                              CalendarStartDateItem.Second).TotalSeconds;
                double EndDateItem =
                    new TimeSpan(CalendarEndDateItem.Hour, CalendarEndDateItem.Minute, CalendarEndDateItem.Second).
                        TotalSeconds;

                //new Data input
                eventBoxReocrdMetaData.Index =
                AreaData.Count.ToString() + " / " + CalendarStartDateItem.ToShortDateString();
                // Index, set just above, uses the count before the Add, so the pieces are labelled
                // 0 and 1, followed by the short date of their start in the current culture.
                eventBoxReocrdMetaData.DaySavingTimeType = (Int32)(ac[3]);
                eventBoxReocrdMetaData.StartP = StartDateItem;
                eventBoxReocrdMetaData.EndP = EndDateItem;
                eventBoxReocrdMetaData.RecordType = (VNPE_RECORD_TYPE)(ac[2]);

                AreaData.Add(eventBoxReocrdMetaData);
            }

            return AreaData;
        }

        /// <summary>
        /// Packs each piece as a four-item list; changing the order here breaks the index-based
        /// casts in DstRecordAreaData.
        /// </summary>
        private Object[] TwoValueAreaData(int DstTimeType1, int DstTimeType2, DateTime PrevStartDateItem, DateTime PrevEndDateItem, DateTime NextStartDateItem, DateTime NextEndDateItem, VNPE_RECORD_TYPE RecordType)
        {
            ObservableCollection<Object> Prev = new ObservableCollection<Object>();
            ObservableCollection<Object> Next = new ObservableCollection<Object>();

            Prev.Add(PrevStartDateItem);
            Prev.Add(PrevEndDateItem);
            Prev.Add(RecordType);
            Prev.Add(DstTimeType1);

            Next.Add(NextStartDateItem);
            Next.Add(NextEndDateItem);
            Next.Add(RecordType);
            Next.Add(DstTimeType2);

            Object[] data = new Object[2] {Prev, Next}; 
            return data;
        }
    }
}

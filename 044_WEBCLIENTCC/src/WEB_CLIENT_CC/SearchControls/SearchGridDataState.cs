/*
 * Turns a double-click on a search list item into a SearchListDoubleClick event carrying the item,
 * its start and end as time_t values, and its time list.
 */
using System;
using System.Windows;

namespace WEB_CLIENT_CC.SearchControls
{
    public class SearchGridDataState
    {
        public static SearchGridDataState Instance()
        {
            return Nested.instance;
        }

        public event SearchListDoubleClickEventHandler SearchListDoubleClick; 
 
        public void DoubleClickEvent(LogDataItem item)
        {
            string ObjectName = item.ObjectName;
            DateTime Start = item.StartTime;
            DateTime End = item.EndTime;

            // Only year through second are passed, so milliseconds never reach the conversion.
            uint StartTime_t = Common.Converter.DateTimeToTime_t(Start.Year, Start.Month, Start.Day, Start.Hour, Start.Minute, Start.Second);
            uint EndTime_t = Common.Converter.DateTimeToTime_t(End.Year, End.Month, End.Day, End.Hour, End.Minute, End.Second);
            // With no subscribers nothing is raised.
            if (SearchListDoubleClick != null)
            {
                SearchListDoubleClick(item, StartTime_t, EndTime_t ,item.TimeListData);
            }
        }
        private class Nested
        {
            internal static readonly SearchGridDataState instance = new SearchGridDataState();
        }
    }
}

/*
 * Answers yes/no checks on log entries, comparing calendar dates only and ignoring time of day, or
 * matching an object name. Checks run against the shared LogDataItem.LogDataCollection or against
 * a ListBox passed as object, whose items must be CC_LogItem.
 */
using System;
using System.Linq;
using System.Windows.Controls;

namespace WEB_CLIENT_CC.SearchControls
{
    public class LogDataChecked
    {
        /// <summary>
        /// Returns the one instance built by Nested; the private constructor stops other code from
        /// creating more.
        /// </summary>
        public static LogDataChecked Instance() 
        {
            return Nested.instance;
        }
        private LogDataChecked()
        {
        }
        #region 날짜 체크
        /// <summary>
        /// Compares date parts only: 08:00 and 20:00 of one day give true, 23:59 and 00:00 of the
        /// next day give false. DateTimeKind is ignored.
        /// </summary>
        public bool DateChecked(DateTime CalendarSearchDate, DateTime rDataTime)
        {
            bool DataCheckd = (CalendarSearchDate.Date == rDataTime.Date);
            return DataCheckd;
        }
        #endregion
        #region 일별 로그 컬렉션 체크
        /// <summary>
        /// True when any entry starts on the given day; the query runs during the foreach over the
        /// collection's current contents and visits every match. An empty collection gives false.
        /// </summary>
        public bool CollectionChecked(DateTime CalendarSearchDate)
        {
            bool bDataChecked = false;
            var listdata = from item in LogDataItem.LogDataCollection
                           where item.StartTime.Date == CalendarSearchDate.Date
                           select item;
            foreach (var lo in listdata)
            {
                bDataChecked = true;
            }
            return bDataChecked;
        }
        #endregion
        #region 날짜 체크방식2
        public bool DataDateTimeChecked(DateTime Time1, DateTime Time2)
        {
            bool DateChecked = false;
            if (Time1.Date == Time2.Date)
            {
                DateChecked = true;
            }
            else
            {
                DateChecked = false;
            }
            return DateChecked;
        }
        #endregion
        #region 오버라이드 리스트 데이터 체크
        /// <summary>
        /// Casts list to ListBox and each item to CC_LogItem, throwing InvalidCastException for
        /// other types. Returns true at the first exact, case-sensitive ObjectName match; an empty
        /// list gives false.
        /// </summary>
        public bool ListOverrideDataChecked(object list, string ObjectName)
        {
            bool bDateChecked = false;
            ListBox gridlist = (ListBox)list;

            CC_LogItem Check_Overrid_list;
            foreach (var Overridedata1 in gridlist.Items)
            {
                Check_Overrid_list = (CC_LogItem)Overridedata1;
                if (ObjectName == Check_Overrid_list.ObjectName)
                {
                    bDateChecked = true;
                    break;
                }
                else
                {
                    bDateChecked = false;
                }
            }
            return bDateChecked;
        }
        #endregion
        #region 리스트 데이터 체크
        /// <summary>
        /// True when any item starts on the given date; stops at the first match. An empty list
        /// gives false. Starttime must be convertible by Convert.ToDateTime, or an exception
        /// is thrown.
        /// </summary>
        public bool ListDataChecked(object list, DateTime SelectedDate)
        {
            bool bDateChecked = false;
            if (((ListBox)list).Items.Count != 0)
            {
                foreach (CC_LogItem logsearchdata1 in ((ListBox)list).Items)
                {
                    DateTime DisPutDate = Convert.ToDateTime(logsearchdata1.Starttime);
                    if (SelectedDate.Date == DisPutDate.Date)
                    {
                        bDateChecked = true;
                        break;
                    }
                    else
                    {
                        bDateChecked = false;
                    }
                }
            }
            return bDateChecked;
        }
        #endregion
        class Nested
        {
            internal static readonly LogDataChecked instance = new LogDataChecked(); 
        }
    }
}

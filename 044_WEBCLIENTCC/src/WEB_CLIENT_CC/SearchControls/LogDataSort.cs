/*
 * Turns raw search-result rows into OpenTileDateTimelineData items and sorts them by object name,
 * start time or end time. Asking for the same column again flips its direction. ListSort copies
 * each row's fields plus the shared daylight-saving settings into a fresh item, orders the items
 * with LINQ, and returns the sorted collection together with the direction label it used.
 * Direction is remembered per column in instance fields of the single shared instance from
 * Instance(), so every caller toggles the same state. IsEqualObjectData separately checks whether
 * a camera ID already appears in a collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace WEB_CLIENT_CC.SearchControls
{
   public class LogDataSort
    {
       
        /// <summary>
        /// 정렬 바뀌면서 한번만 호출되는 정렬 타입
        /// </summary>
        private string NumSortType=string.Empty;
        /// <summary>
        /// Last direction label applied to each column; empty means that column has not been sorted
        /// yet, so its next request sorts ascending.
        /// </summary>
        private string ObjectNameSortType=string.Empty;
        private string StartTimeSortType=string.Empty;
        private string EndTimeSortType=string.Empty;

        /// <summary>
        /// Private so instances come only through Nested, which keeps one shared set of direction
        /// fields for all callers.
        /// </summary>
        private LogDataSort()
        {

        }

        /// <summary>
        /// Each column toggles on its own: name, then start time, then name again gives name
        /// descending, because the start-time sort leaves the name label untouched. A sortType
        /// outside the three cases reaches default and returns an empty collection with an empty
        /// label.
        /// </summary>
        public object[] ListSort(SortType sortType , ObservableCollection<object[]> Data , bool IsDaylightSavingTime ,DateTime DaylightSavingStartTime , DateTime DaylightSavingEndTime)
        {
            string IsStartEndSortType = string.Empty;
            ObservableCollection<OpenTileDateTimelineData> ListData = new ObservableCollection<OpenTileDateTimelineData>();
            ObservableCollection<OpenTileDateTimelineData> SortedListData = new ObservableCollection<OpenTileDateTimelineData>();

            ListData.Clear();
            SortedListData.Clear();
            // Each row is an object array indexed by SearchData values; the casts below need
            // exactly those boxed types (string, uint, int, DateTime, List<object[]>, byte), and a
            // mismatched element throws InvalidCastException.
            foreach (var item in Data)
            {
                OpenTileDateTimelineData data = new OpenTileDateTimelineData();
                data.SearchMediaObjectName =  (string)item[(int)SearchData.SearchMediaObjectName];
                data.CameraID = (uint)item[(int)SearchData.CameraID];
                int TrackID = (int)item[(int)SearchData.TrackID];
                data.RecordSearchMediaFirstTime = (DateTime)item[(int)SearchData.RecordSearchMediaFirstTime];
                data.RecordSearchMediaLastTime = (DateTime)item[(int)SearchData.RecordSearchMediaLastTime];
                data.RecordMediaTimeData = (List<object[]>)item[(int)SearchData.RecordMediaTimeData];

                // Every item gets the same daylight-saving settings from the parameters; only
                // ActiveIndex, read from the DstType column, differs per row.
                data.IsDsttime = IsDaylightSavingTime;
                data.DaylightSavaingTimeEndDateTime = DaylightSavingEndTime;
                data.DaylightSavaingTimeStartDateTime = DaylightSavingStartTime;
                data.ActiveIndex = (byte)item[(int)SearchData.DstType];
                ListData.Add(data);
            }

            switch (sortType)
            {
                case SortType.ObjectName:
                    // An empty or last-descending label sorts ascending; LINQ orderby is stable,
                    // so rows with equal names keep their input order.
                    if (ObjectNameSortType == string.Empty || ObjectNameSortType == "NameDescending")
                    {
                        var query = from t in ListData
                                    orderby t.SearchMediaObjectName
                                    select t;

                        // Number is the 1-based display position, so names C, A, B end up as A=1,
                        // B=2, C=3.
                        int queryCount = 1;
                        foreach (var listdata in query)
                        {
                            listdata.Number = queryCount;
                            SortedListData.Add(listdata);
                            queryCount++;
                        }
                        // Storing this label sends the next name request to the descending branch
                        // below.
                        ObjectNameSortType = "NameAscending";
                        IsStartEndSortType = ObjectNameSortType;
                    }
                    else if (ObjectNameSortType == "NameAscending")
                    {
                        var query = from t in ListData
                                    orderby t.SearchMediaObjectName descending
                                    select t;

                        int queryCount = 1;
                        foreach (var listdata in query)
                        {
                            listdata.Number = queryCount;
                            SortedListData.Add(listdata);
                            queryCount++;
                        }
                        ObjectNameSortType = "NameDescending";
                        IsStartEndSortType = ObjectNameSortType;
                    }
                    break;

                case SortType.StartTime:
                    if (StartTimeSortType == string.Empty || StartTimeSortType == "StartTimeDescending")
                    {
                        // Ties on start time are broken by ActiveIndex ascending, and the
                        // descending branch below still keeps ActiveIndex ascending.
                        var query = from t in ListData
                                    orderby t.RecordSearchMediaFirstTime , t.ActiveIndex
                                    select t;

                        int queryCount = 1;
                        foreach (var listdata in query)
                        {
                            listdata.Number = queryCount;
                            SortedListData.Add(listdata);
                            queryCount++;
                        }
                        StartTimeSortType = "StartTimeAscending";
                        IsStartEndSortType = StartTimeSortType;
                    }
                    else if (StartTimeSortType == "StartTimeAscending")
                    {
                        var query = from t in ListData
                                    orderby t.RecordSearchMediaFirstTime descending , t.ActiveIndex
                                    select t;

                        int queryCount = 1;
                        foreach (var listdata in query)
                        {
                            listdata.Number = queryCount;
                            SortedListData.Add(listdata);
                            queryCount++;
                        }
                        StartTimeSortType = "StartTimeDescending";
                        IsStartEndSortType = StartTimeSortType;
                    }
                    break;

                case SortType.EndTime:
                    if (EndTimeSortType == string.Empty || EndTimeSortType == "EndTimeDescending")
                    {
                        var query = from t in ListData
                                    orderby t.RecordSearchMediaLastTime , t.ActiveIndex
                                    select t;

                        // The end-time branches do not set Number, so each item keeps the default
                        // 0 it got when built above.
                        foreach (var listdata in query)
                        {
                            SortedListData.Add(listdata);
                        }
                        EndTimeSortType = "EndTimeAscending";
                        IsStartEndSortType = EndTimeSortType;
                    }
                    else if (EndTimeSortType == "EndTimeAscending")
                    {
                        var query = from t in ListData
                                    orderby t.RecordSearchMediaLastTime descending , t.ActiveIndex
                                    select t;

                        foreach (var listdata in query)
                        {
                            SortedListData.Add(listdata);
                        }
                        EndTimeSortType = "EndTimeDescending";
                        IsStartEndSortType = EndTimeSortType;
                    }
                    break;
                
                default:
                    break;
            }

            // Element 0 is the sorted ObservableCollection and element 1 the direction label, so
            // callers must cast both out of the array.
            return new object[2] { SortedListData, IsStartEndSortType };
        }

        /// <summary>
        /// 중복된 오브젝트이면 true 단독이면 false
        /// </summary>
        public bool IsEqualObjectData(ObservableCollection<OpenTileDateTimelineData> ReturnCollection, object[] GetData)
        {
            bool IsEqual = false;
            // Element 1 of GetData must be a boxed uint or this cast throws; the result is true
            // when any item in ReturnCollection has that camera ID, and false for an empty
            // collection.
            uint cameraID = (uint)GetData[1];

            var query = from t in ReturnCollection
                        where t.CameraID == cameraID
                        select t;

            // Each match only sets the flag, so one match and many matches give the same result.
            foreach (var item in query)
            {
                IsEqual = true;
            }
            
            return IsEqual;
        }

        /// <summary>
        /// The runtime creates Nested's single instance no later than the first access through
        /// Instance().
        /// </summary>
        private class Nested
        {
            internal static readonly LogDataSort instance = new LogDataSort();
        }

        public static LogDataSort Instance()
        {
            return Nested.instance;
        }
    }
}

/*
 * Backs a WPF panel that lists each camera's recorded-media log entries while searching. Each
 * incoming row is an object array: name, camera id, order, first and last UTC time, line data list
 * and record state. A row is kept in TimelineListCollection and turned into a CC_LogItem whose
 * times are shown in local time, using the timezone info from GetDaylightSavingTimeData. Drag,
 * drop and double-click on an item are raised again through the panel's own events, with the
 * item's UTC range as time_t values. The sort buttons rebuild the list from TimelineListCollection
 * through LogDataSort, keeping only cameras in CameraList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Common;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.GTileControl;

namespace WEB_CLIENT_CC.SearchControls
{
    public partial class CC_LogPanel : UserControl
    {
        /// <summary>
        /// Assigned at once by SetMode; the visual change for the mode runs later on the
        /// dispatcher.
        /// </summary>
        public UI_MODE _mode;

        /// <summary>
        /// Holds every row passed to SaveRecordTimeListCollection, in arrival order. It is the only
        /// source the sort rebuilds from, and the source ItemValueCheck copies values from.
        /// </summary>
        public ObservableCollection<object[]> TimelineListCollection = new ObservableCollection<object[]>();
        Canvas Preview = new Canvas();
        /// <summary>
        /// Replaced by GetDaylightSavingTimeData. Every item built afterwards gets this same
        /// reference, not a copy.
        /// </summary>
        GTileContainer.WEB_RES_TIMEZONE_INFO _timezone_info = new GTileContainer.WEB_RES_TIMEZONE_INFO();

        //delegate
        public event SelectedDayEventHandler SelectedDate;
        public event SearchListDoubleClickEventHandler SearchListDoubleClick;
        public event SearchListDropedEventHandler SearchListDrop;
        public event SearchCalendarEnableEventHandler IsDataCalendarEnable;
        public event Dragging Drag;

        ObservableCollection<object[]> ResponseData = new ObservableCollection<object[]>();
        List<CC_LogItem> GetSearchTimeInfo = new List<CC_LogItem>();
        /// <summary>
        /// Line data of the last row processed. The drop and double-click handlers fall back to it
        /// when an item has no entry in LogItemLineData.
        /// </summary>
        List<object[]> RecordSearchTimeListData = new List<object[]>();
        /// <summary>
        /// Line data for each list item, keyed by the item itself, so a handler can find the data
        /// of the item that raised the event.
        /// </summary>
        Dictionary<CC_LogItem, List<object[]>> LogItemLineData = new Dictionary<CC_LogItem, List<object[]>>();
        LogDataSave logsave = LogDataSave.Instance();
        public DateTime SearchTime;

        public byte[] ObjectId;
        public bool IsSortValue;
        public uint[] CameraList = new uint[] { };
        /// <summary>
        /// Running 1-based display number. It is reset to 0 when the list is empty at insert time,
        /// in ItemClear, and before every sort.
        /// </summary>
        public Int32 CameraIndex = 0;

        private int WaitTime = 0;
        /// <summary>
        /// Set to the list's item count after each insert. Zero makes the next insert restart
        /// numbering, and the value is also built into each item's Name.
        /// </summary>
        private int SearchLogItemCount = 0;
        /// <summary>
        /// Serializes the field updates and the insert done in LogItemDataCollection.
        /// </summary>
        object ThisLock = new object();
        private DateTime _lastClick = DateTime.Now;

        // 서머타임 사용 구분
        private bool IsDaylightSavingTime = false;
        /// <summary>
        /// DST window computed by the most recent insert; LogListItemSort passes it to LogDataSort.
        /// </summary>
        private DateTime DSTStarttime = new DateTime();
        private DateTime DSTEndtime = new DateTime();        

        public CC_LogPanel()
        {
            InitializeComponent();            
            SortTypeInit();                        
            // All three sort buttons share one handler, which picks the sort key from the button's
            // Name.
            btnObjectName.Click += new RoutedEventHandler(LogListSort);
            btnStartTime.Click += new RoutedEventHandler(LogListSort);
            btnEndTime.Click += new RoutedEventHandler(LogListSort);
        }
        public void Connect()
        {
            // Collapses the overlay box, then clears the sort indicators and all list content.
            CClogControlEnableChangedBox.Visibility = Visibility.Collapsed;
            SortTypeInit();
            ItemClear();
        }
        public void Disconnect()
        {
            CClogControlEnableChangedBox.Visibility = Visibility.Visible;
        }
        public void SaveRecordTimeListCollection(object[] data)
        {
            // The raw row is stored before the item is built, so a later sort can rebuild it.
            TimelineListCollection.Add(data);            
            LogItemDataCollection(data);
        }

        public void SelectedCameraList(uint[] cameralist)
        {
            uint[] list = new uint[] { };
            CameraList = list;
            // The array reference is stored as given, so later changes by the caller are seen by
            // the sort filter.
            CameraList = cameralist;            
        }

        public void LogItemDataCollection(object[] data)
        {
            LogDataChecked CC_LogData = LogDataChecked.Instance();
            SearchCalendarDateState SelectedDayState = SearchCalendarDateState.Instance();
            DateTime date = SelectedDayState.SelectedDay;

            if (ResponseData == null)
            {
                return;
            }
            
            lock (ThisLock)
            {                   
                String Object = string.Empty;
                UInt32 CameraID = 0;
                Int32 CameraOrder = 0;
                DateTime cameraFirstLog;
                DateTime cameraLastLog;
                // 액티브 인덱스
                byte RecordState;
                
                // These are unboxing casts, so each element must be boxed as exactly this type: a
                // camera id boxed as int, for example, throws InvalidCastException.
                Object = (string)data[0];
                CameraID = (UInt32)data[1];
                CameraOrder= (Int32)data[2];
                cameraFirstLog = (DateTime)data[3];
                cameraLastLog = (DateTime)data[4];                
                RecordState = (byte)data[6];

                // Only the most recent line data is kept here.
                RecordSearchTimeListData = (List<object[]>)data[5];
                
                // The row's line data goes into the item and into LogItemLineData; field data[2]
                // is read but not passed on.
                LogListItemInsert(CameraID, RecordState, cameraFirstLog, cameraLastLog, Object, (List<object[]>)data[5]);
               
            }
        }
        
        private void LogListItemInsert(UInt32 CameraID, byte active, DateTime StartTime, DateTime EndTime, string CameraObjectName, List<object[]> LineData)
        {
            if (SearchLogItemCount == 0)
            {
                CameraIndex = 0;
            }
         
            DateTime FirstLogTime = StartTime;
            DateTime Lasttime = EndTime;

            // UTC DateTime goes to time_t, is shifted to local time_t with the timezone info, and
            // goes back to DateTime; these local values are shown, while the UTC inputs are kept
            // on the item.
            DateTime startTime = Converter.Time_tToDateTime((UInt32)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(StartTime), _timezone_info));
            DateTime endTime = Converter.Time_tToDateTime((UInt32)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(EndTime), _timezone_info)); ;
            
            // v.1.20 서머타임 구분
            DSTStarttime = Converter.DaylightSavaingTimeStartDateTime(startTime.Year, _timezone_info.daylight_month, _timezone_info.daylight_dayOfweek, _timezone_info.daylight_day, _timezone_info.daylight_hour);
            DSTEndtime = Converter.DaylightSavaingTimeEndDateTime(endTime.Year, _timezone_info.standard_month, _timezone_info.standard_dayOfweek, _timezone_info.standard_day, _timezone_info.standard_hour);
            // When the DST start month is later than the end month, the window spans a new year.
            // The month of the UTC StartTime chooses which end moves. Example: start in October,
            // end in April of the same year, StartTime in November gives an end in April of the
            // next year. StartTime in March moves the start back to October of the previous year.
            if(DSTStarttime.Month > DSTEndtime.Month)
            {
                if(StartTime.Month >= DSTStarttime.Month)
                {
                    DSTEndtime = DSTEndtime.AddYears(1);
                }
                else if(StartTime.Month <= DSTEndtime.Month)
                {
                    DSTStarttime = DSTStarttime.AddYears(-1);
                }
            }

            // The flag is only ever set to true in this class, never reset, so once one insert
            // sets it every later item and sort also sees true.
            if(DSTStarttime.Year != 1 && _timezone_info.daylight_bias != 0)
            {
                IsDaylightSavingTime = true;
            }

            CC_LogItem logitem = new CC_LogItem();
            String statText = Converter.DatetimeToString(startTime);
            String EndtText = Converter.DatetimeToString(endTime);


            // The name joins the object name, the short time of the UTC start and the current
            // count, e.g. "LogItem_Cam1/10:30 AM3" for the fourth item.
            logitem.Name = "LogItem_" + CameraObjectName+ "/" + StartTime.ToShortTimeString() + SearchLogItemCount.ToString();
            CameraIndex = CameraIndex + 1;
            logitem.No = CameraIndex.ToString();
            logitem.cameraID = CameraID;
            logitem.ObjectName = CameraObjectName;

            // v.1.20 서머타임 구분
            logitem.IsDstTime = IsDaylightSavingTime;
            logitem.SelectTime = startTime;
            logitem.DstStartTime = DSTStarttime;
            logitem.DstEndTime = DSTEndtime;
            logitem.Starttime = statText;
            logitem.Endtime = EndtText;
            logitem.ActiveIndex = active;
            logitem._timezone_info = _timezone_info;

            // SearchTime is set from outside; items built before it is set get DateTime's default
            // value.
            logitem.CurrentDay = SearchTime;
            logitem.UTCStartTime = FirstLogTime;
            logitem.UTCEndTime = Lasttime;
            logitem.InsertDateBox(LineData);            
            // The indexer overwrites any entry already stored for the same item rather than
            // throwing.
            LogItemLineData[logitem] = LineData;
            CC_logList.Items.Add(logitem);
            // Each new item gets its own handlers here. Items rebuilt by a sort are new controls,
            // so they are wired again as they are inserted.
            logitem.Drag += new Dragging(logitem_itemDrag);
            logitem.SearchDrop += new SearchListDropedEventHandler(logitem_SearchDrop);
            logitem.ListDoubleClick += new SearchListDoubleClickEventHandler(logitem_ListDoubleClick);            

            // v.1.20 서머타임 구분
            logsave.SaveSearchCameraLogAdd(SearchLogItemCount + 1, active, CameraObjectName, CameraID, StartTime, EndTime, LineData, IsDaylightSavingTime, DSTStarttime, DSTEndtime);
            // The count is read back from the list rather than incremented, so it follows the list
            // after Clear as well.
            SearchLogItemCount = CC_logList.Items.Count;
        }

        public void SetMode(UI_MODE mode)
        {
            _mode = mode;
            // BeginInvoke queues the change on the UI thread, so callers on other threads may use
            // SetMode. ABOUT leaves visibility and items unchanged.
            this.Dispatcher.BeginInvoke(
                delegate
                {
                    switch (mode)
                    {
                        case UI_MODE.LIVE:
                            this.Visibility = Visibility.Collapsed;
                            CC_logList.Items.Clear();
                            break;
                        case UI_MODE.SEARCH:
                            this.Visibility = Visibility.Visible;
                            CC_logList.Items.Clear();
                            break;
                        case UI_MODE.SETUP:
                            this.Visibility = Visibility.Collapsed;
                            CC_logList.Items.Clear();
                            break;
                        case UI_MODE.ABOUT:
                            break;
                    }
                }
                );
        }

        /// <summary>
        /// Adds Drag and double-click handlers to every item now in the list, but no SearchDrop
        /// handler. An item already wired at insert would then raise each event twice.
        /// </summary>
        private void SearchCameraLogAdd()
        {
            foreach (CC_LogItem eachItem in CC_logList.Items)
            {
                eachItem.Drag += new Dragging(logitem_itemDrag);
                eachItem.ListDoubleClick += new SearchListDoubleClickEventHandler(logitem_ListDoubleClick);
            }

        }


        public void GetDaylightSavingTimeData(object Data)
        {
            GTileContainer.WEB_RES_TIMEZONE_INFO info = Data as GTileContainer.WEB_RES_TIMEZONE_INFO;
            _timezone_info = info;
        }

        /// <summary>
        /// The time and data arguments from the item are ignored. Times are recomputed from the
        /// item's UTC fields, and the line data comes from LogItemLineData or, failing that,
        /// RecordSearchTimeListData.
        /// </summary>
        void logitem_ListDoubleClick(object sender, UInt32 starttime, UInt32 endtime, List<object[]> data)
        {
            CC_LogItem lv = (CC_LogItem)sender;
            String name = lv.ObjectName;
            UInt32 stime = Converter.DateTimeToTime_t(lv.UTCStartTime);
            UInt32 etime = Converter.DateTimeToTime_t(lv.UTCEndTime);

            if (SearchListDoubleClick != null)
                SearchListDoubleClick(sender, stime, etime, LogItemLineData.ContainsKey(lv) ? LogItemLineData[lv] : RecordSearchTimeListData);
        }

        /// <summary>
        /// Same lookup as the double-click handler, with the mouse arguments passed through
        /// unchanged.
        /// </summary>
        void logitem_SearchDrop(object sender, System.Windows.Input.MouseButtonEventArgs e, UInt32 starttime, uint endtime, List<object[]> data)
        {
            CC_LogItem lv = (CC_LogItem)sender;
            UInt32 stime = Converter.DateTimeToTime_t(lv.UTCStartTime);
            UInt32 etime = Converter.DateTimeToTime_t(lv.UTCEndTime);

            if (SearchListDrop != null)
                SearchListDrop(sender, e, stime, etime, LogItemLineData.ContainsKey(lv) ? LogItemLineData[lv] : RecordSearchTimeListData);
        }

        /// <summary>
        /// Resets the lists and counters so numbering restarts at 1. RecordSearchTimeListData and
        /// the DST fields keep their values.
        /// </summary>
        public void ItemClear()
        {
            PreviewRecordType CallPreviewRecordType = PreviewRecordType.Instance();
            GetSearchTimeInfo.Clear();
            TimelineListCollection.Clear();
            LogItemLineData.Clear();
            CC_logList.Items.Clear();
            SearchLogItemCount = 0;
            CameraIndex = 0;
           
        }

        /// <summary>
        /// 리스트 선택 인덱스 값 리턴
        /// </summary>
        /// <returns>선택된 index 반환</returns>
        public Int32 GetSelectedLogItem()
        {
            // Converts to a 1-based position; with nothing selected SelectedIndex is -1, so this
            // returns 0.
            Int32 selItemIndex = CC_logList.SelectedIndex + 1;
            return selItemIndex;
        }

        void logitem_itemDrag(object sender, MouseEventArgs e)
        {
            // Selects the dragged item first, then raises Drag with the panel, not the item, as
            // sender.
            CC_logList.SelectedItem = sender;
            if (Drag != null)
                Drag(this, e);
        }


        private void LogListItemSort(SortType sortType)
        {
            LogDataSort Sort = LogDataSort.Instance();
            LogDataChecked CC_LogData = LogDataChecked.Instance();

            object[] rsult;
            ObservableCollection<OpenTileDateTimelineData> sortedItem;

            // ListSort returns the sorted collection at index 0 and a direction name at index 1;
            // SortTypeDisplay matches that name.
            rsult = Sort.ListSort(sortType, TimelineListCollection, IsDaylightSavingTime, DSTStarttime, DSTEndtime);
            sortedItem = rsult[0] as ObservableCollection<OpenTileDateTimelineData>;
            SortTypeDisplay(rsult[1].ToString());

            CC_logList.Items.Clear();

            if (sortedItem.Count != 0)
            {
                foreach (OpenTileDateTimelineData item in sortedItem)
                {
                    // Rebuilds the row layout LogItemDataCollection expects, with order fixed at
                    // 0.
                    object[] obj_data = new object[]
                {
                    item.SearchMediaObjectName,
                    item.CameraID,
                    0,
                    item.RecordSearchMediaFirstTime,
                    item.RecordSearchMediaLastTime,
                    item.RecordMediaTimeData,
                    item.ActiveIndex,
                };

                    // An entry for which this check returns true is skipped.
                    bool OverrideValueChecked = CC_LogData.ListOverrideDataChecked(CC_logList, obj_data[0].ToString());

                    if (!OverrideValueChecked)
                    {
                        var query = from camerauid in CameraList
                                    where camerauid == (UInt32)obj_data[1]
                                    select camerauid;

                        // One insert happens per matching CameraList entry, so a camera missing
                        // from CameraList is dropped and one listed twice is inserted twice. The
                        // insert goes through LogItemDataCollection, not
                        // SaveRecordTimeListCollection, so TimelineListCollection does not grow.
                        foreach (var i in query)
                        {
                            object[] sortItem = ItemValueCheck(obj_data);
                            LogItemDataCollection(sortItem);
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the given array with the values of the TimelineListCollection row that has
        /// the same camera id and returns that same array. Boxed ids are compared by value through
        /// object.Equals. With several matching rows the last one wins, so two sorted entries for
        /// camera 5 both take the later row's values. With no match the array is returned
        /// unchanged.
        /// </summary>
        private object[] ItemValueCheck(object[] data)
        {
            var listValue = from item in TimelineListCollection
                            where object.Equals(item[1], data[1])
                            select item;

            foreach (var i in listValue)
            {
                data[0] = i[0];
                data[1] = i[1];
                data[2] = i[2];
                data[3] = i[3];
                data[4] = i[4];
                data[5] = i[5];
                data[6] = i[6];                
            }

            return data;
        }

        private void LogListSort(object sender, RoutedEventArgs e)
        {
            CameraIndex = 0;
            // The sender must be an ImageButton or the cast throws. An unknown Name only resets
            // CameraIndex.
            ImageButton btnImage = (ImageButton)sender;
            switch (btnImage.Name.ToString())
            {
                case "btnObjectName":
                    CC_logList.Items.Clear();
                    LogListItemSort(SortType.ObjectName);                                        
                    break;
                case "btnStartTime":
                    CC_logList.Items.Clear();
                    LogListItemSort(SortType.StartTime);                                        
                    break;
                case "btnEndTime":
                    CC_logList.Items.Clear();
                    LogListItemSort(SortType.EndTime);                    
                    break;
            }
        }

        public void SortTypeInit()
        {
            // Hides all six sort-direction indicators; no direction is shown until a sort runs.
            rp_EndTimeAscending.Visibility = Visibility.Collapsed;
            rp_EndTimeDescending.Visibility = Visibility.Collapsed;
            rp_NameAscending.Visibility = Visibility.Collapsed;
            rp_NameDescending.Visibility = Visibility.Collapsed;
            rp_StartTimeAscending.Visibility = Visibility.Collapsed;
            rp_StartTimeDescending.Visibility = Visibility.Collapsed;
        }

        private void SortTypeDisplay(string sortType)
        {
            SortTypeInit();

            // Shows the one indicator whose name matches; an unknown string leaves all six hidden.
            switch (sortType)
            {
                case "NameAscending":
                    rp_NameAscending.Visibility = Visibility.Visible;
                    break;
                case "NameDescending":
                    rp_NameDescending.Visibility = Visibility.Visible;
                    break;
                case "StartTimeAscending":
                    rp_StartTimeAscending.Visibility = Visibility.Visible;
                    break;
                case "StartTimeDescending":
                    rp_StartTimeDescending.Visibility = Visibility.Visible;
                    break;
                case "EndTimeAscending":
                    rp_EndTimeAscending.Visibility = Visibility.Visible;
                    break;
                case "EndTimeDescending":
                    rp_EndTimeDescending.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}

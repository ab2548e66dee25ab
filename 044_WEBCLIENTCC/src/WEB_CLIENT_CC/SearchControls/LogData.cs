/*
 * Holds the bindable records for camera search logs and the singletons that store search results
 * for the timeline. LogDataItem and EventBoxRectData raise a property change only when a setter
 * receives a different value. LogDataChanged turns a search result array into a LogDataItem with a
 * preview image and appends a timeline entry to OpenTileDateTimelineData.CurrentListTimeMetaData.
 * It also has a helper that replaces same-camera rows in the static LogDataItem.LogDataCollection.
 * LogDataSave replaces a camera's entry in that same timeline list. Both singletons are created
 * once through a nested class's static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;

namespace WEB_CLIENT_CC.SearchControls
{
    /// <summary>
    /// One row of a camera search log, with its timeline data and preview visuals.
    /// </summary>
    public class LogDataItem : ObservableBase
    {
        /// <summary>
        /// Static, so every part of the program reads and changes one shared list;
        /// ResetTimelineListLogData clears it and CreateitemDataInstance numbers new rows from its
        /// count.
        /// </summary>
        public static ObservableCollection<LogDataItem> LogDataCollection = new ObservableCollection<LogDataItem>();
        #region Property
        private string _No;
        public string No
        {
            get { return _No; }
            set
            {
                // Returns early on an equal value, so bindings get no event for a set that changes
                // nothing; the other setters follow the same pattern.
                if (_No == value) return;
                _No = value;
                RaisePropertyChanged(p => p.No);
            }
        }

        private string _ItemName;
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                if (_ItemName == value) return;
                _ItemName = value;
                RaisePropertyChanged(p => p.ItemName);
            }
        }

        private uint _CameraID;
        public uint CameraID
        {
            get { return _CameraID; }
            set
            {
                if (_CameraID == value) return;
                _CameraID = value;
                RaisePropertyChanged(p => p.CameraID);
            }
        }

        private string _ObjectName;
        public string ObjectName
        {
            get { return _ObjectName; }
            set
            {
                if (_ObjectName == value) return;
                _ObjectName = value;
                RaisePropertyChanged(p => p.ObjectName);
            }
        }
        private DateTime _Starttime;
        public DateTime StartTime
        {
            get { return _Starttime; }
            set
            {
                if (_Starttime == value) return;
                _Starttime = value;
                RaisePropertyChanged(p => p.StartTime);
            }
        }

        private DateTime _Endtime;
        public DateTime EndTime
        {
            get { return _Endtime; }
            set
            {
                if (_Endtime == value) return;
                _Endtime = value;
                RaisePropertyChanged(p => p.EndTime);
            }
        }

        private DateTime _CurrentDay;
        public DateTime CurrentDay
        {
            get { return _CurrentDay; }
            set
            {
                if (_CurrentDay == value) return;
                _CurrentDay = value;
                RaisePropertyChanged(p => p.CurrentDay);
            }
        }

        /// <summary>
        /// Passed on unchanged to DataPreview.InsertDateBox and to the timeline entry.
        /// </summary>
        private List<Object[]> _TimeListData;
        public List<Object[]> TimeListData
        {
            get { return _TimeListData; }
            set
            {
                // Compares references, so swapping in another list with the same items still
                // raises the event, while changing items in place raises none.
                if (_TimeListData == value) return;
                _TimeListData = value;
                RaisePropertyChanged(p => p.TimeListData);
            }
        }
        private Canvas _PreviewItem;
        public Canvas PreviewItem
        {
            get { return _PreviewItem; }
            set
            {
                if (_PreviewItem == value) return;
                _PreviewItem = value;
                RaisePropertyChanged(p => p.PreviewItem);
            }
        }

        private WriteableBitmap _PreviewBitMap;
        public WriteableBitmap PreviewBitMap
        {
            get { return _PreviewBitMap; }
            set
            {
                if (_PreviewBitMap == value) return;
                _PreviewBitMap = value;
                RaisePropertyChanged(p => p.PreviewBitMap);
            }
        }

        private Image _PreviewImage;
        public Image PreviewImage
        {
            get { return _PreviewImage; }
            set
            {
                if (_PreviewImage == value) return;
                _PreviewImage = value;
                RaisePropertyChanged(p => p.PreviewImage);
            }
        }


        #endregion
    }

    /// <summary>
    /// Log 데이터 구조
    /// </summary>
    public class EventBoxRectData : ObservableBase
    {
        #region Property
        private string _EventBoxRectDataIndex;
        public string EventBoxRectDataIndex
        {
            get
            {
                return _EventBoxRectDataIndex;
            }
            set
            {
                if (_EventBoxRectDataIndex == value) return;
                _EventBoxRectDataIndex = value;
                RaisePropertyChanged(p => p._EventBoxRectDataIndex);
            }
        }

        private double _EventBoxRectDataHeight;
        public double EventBoxRectDataHeight
        {
            get
            {
                return _EventBoxRectDataHeight;
            }
            set
            {
                // Exact double comparison, so any change, however small, raises the event.
                if (_EventBoxRectDataHeight == value) return;
                _EventBoxRectDataHeight = value;
                RaisePropertyChanged(p => p.EventBoxRectDataHeight);
            }

        }

        private double _EventBoxRectDataStartPointLineValue;
        public double EventBoxRectDataStartPointLineValue
        {
            get
            {
                return _EventBoxRectDataStartPointLineValue;
            }
            set
            {
                if (_EventBoxRectDataStartPointLineValue == value) return;
                _EventBoxRectDataStartPointLineValue = value;
                RaisePropertyChanged(p => p.EventBoxRectDataStartPointLineValue);
            }
        }

        private double _EventBoxRectDataEndPointLineValue;
        public double EventBoxRectDataEndPointLineValue
        {
            get
            {
                return _EventBoxRectDataEndPointLineValue;
            }
            set
            {
                if (_EventBoxRectDataEndPointLineValue == value) return;
                _EventBoxRectDataEndPointLineValue = value;
                RaisePropertyChanged(p => p.EventBoxRectDataEndPointLineValue);
            }
        }
        private GTileContainer.VNPE_RECORD_TYPE _EventBoxRectDataRecordType;

        public GTileContainer.VNPE_RECORD_TYPE EventBoxRectDataRecordType
        {
            get { return _EventBoxRectDataRecordType; }
            set
            {
                if (_EventBoxRectDataRecordType == value) return;
                _EventBoxRectDataRecordType = value;
                RaisePropertyChanged(p => p.EventBoxRectDataRecordType); 
            }
        }
        private LinearGradientBrush _EventBoxRectDataBrushColor;
        public LinearGradientBrush EventBoxRectDataBrushColor
        {
            get
            {
                return _EventBoxRectDataBrushColor;
            }
            set
            {
                // Brushes compare by reference, so a new brush with the same colours still raises
                // the event.
                if (_EventBoxRectDataBrushColor == value) return;
                _EventBoxRectDataBrushColor = value;
                RaisePropertyChanged(p => p.EventBoxRectDataBrushColor);
            }
        }

        private SolidColorBrush _EventBoxRectDatasBrushColor;
        public SolidColorBrush EventBoxRectDatasBrushColor
        {
            get
            {
                return _EventBoxRectDatasBrushColor;
            }
            set
            {
                if (_EventBoxRectDatasBrushColor == value) return;
                _EventBoxRectDatasBrushColor = value;
                RaisePropertyChanged(p => p.EventBoxRectDatasBrushColor);
            }
        }
        #endregion
    }

    /// <summary>
    /// Singleton that turns search results into log rows and timeline entries.
    /// </summary>
    public class LogDataChanged
    {
        /// <summary>
        /// The static constructor of this nested class runs on first access to instance, so the
        /// object is created once, when Instance is first called, under the runtime's
        /// type-initialisation lock.
        /// </summary>
        class Nested
        {
            internal static readonly LogDataChanged instance;
            static Nested(){
                instance = new LogDataChanged();
            }
        }
        private LogDataChecked Datachecked = LogDataChecked.Instance();
        /// <summary>
        /// Taken from its singleton when this object is constructed and reused by every call.
        /// </summary>
        private LogDataPreview DataPreview = LogDataPreview.Instance();
        
        public static LogDataChanged Instance()
        {
            return Nested.instance;
        }

        private LogDataChanged()
        {

        }

        /// <summary>
        /// Copied into each timeline entry by SaveSearchCameraLogAdd below; they start as
        /// DateTime.MinValue and false.
        /// </summary>
        private DateTime DaylightSavingStartTime = new DateTime();
        private DateTime DaylightSavingEndTime = new DateTime();
        private Boolean IsDaylightSavingTime = new Boolean();

        public void ResetTimelineListLogData()
        {
            LogDataItem.LogDataCollection.Clear();
        }

        /// <summary>
        /// Replaces every row whose CameraID equals the new row's, because the loop has no break.
        /// It appends the row only if none matched; the empty-collection branch does the same
        /// append.
        /// </summary>
        private void SaveTimelineListLogData(LogDataItem Data)
        {
            if (LogDataItem.LogDataCollection.Count() != 0)
            {
                bool bFound = false;

                for (int i = 0; i < LogDataItem.LogDataCollection.Count(); i++)
                {
                    if (Data.CameraID == LogDataItem.LogDataCollection[i].CameraID)
                    {
                        bFound = true;
                        LogDataItem.LogDataCollection[i] = Data;
                    }
                }

                if (!bFound)
                {
                    LogDataItem.LogDataCollection.Add(Data);
                }
            }
            else
            {
                LogDataItem.LogDataCollection.Add(Data);
            }
            LogDataItem.LogDataCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(LogDataCollection_CollectionChanged);
        }

        private void LogDataCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Expects the name in data[0], a boxed uint camera ID in data[1], start and end DateTime
        /// in data[3] and data[4], and a List&lt;object[]&gt; in data[5]; a value of another boxed
        /// type makes its cast throw InvalidCastException. data[3] also becomes CurrentDay.
        /// </summary>
        private LogDataItem CreateitemDataInstance(Object[] data)
        {
            // No is one more than the current count of the shared collection; this method does not
            // add the row itself.
            LogDataItem ItemData = new LogDataItem()
            {
                No = (LogDataItem.LogDataCollection.Count() + 1).ToString(),
                CameraID = (uint)data[1],
                CurrentDay = (DateTime)data[3],
                ItemName = (string)data[0],
                ObjectName = (string)data[0],
                StartTime = (DateTime)data[3],
                EndTime = (DateTime)data[4],
                TimeListData = (List<object[]>)data[5]
            };

            // The time list is passed to the preview singleton before RecordingTimeBoxImage is
            // read for this row.
            DataPreview.InsertDateBox(ItemData.TimeListData);
            ItemData.PreviewItem = new Canvas();

            UIElementCollection uielementChildren = ItemData.PreviewItem.Children;
            // The preview canvas holds one red-filled Rectangle.
            Rectangle Canvaschild = new Rectangle { Fill = new SolidColorBrush(Colors.Red) };
            uielementChildren.Add(Canvaschild);

            // The bitmap and the Image source both come from RecordingTimeBoxImage on the shared
            // preview object.
            ItemData.PreviewBitMap = DataPreview.RecordingTimeBoxImage;
            ItemData.PreviewImage = new Image();
            ItemData.PreviewImage.Source = DataPreview.RecordingTimeBoxImage;

            // Also records the row as a timeline entry, so each row created here adds one entry to
            // CurrentListTimeMetaData.
            SaveSearchCameraLogAdd(ItemData.ObjectName,
                ItemData.CameraID,
                ItemData.StartTime, ItemData.EndTime,
                ItemData.TimeListData);
            return ItemData;
        }
        //LogData
        private void SaveSearchCameraLogAdd(string ObjectName, uint CameraID, DateTime StarttimeString, DateTime EndtimeString, List<Object[]> RecordSearchTimeList)
        {
            // Appends without removing any earlier entry for the same camera, unlike
            // LogDataSave.SaveSearchCameraLogAdd.
            OpenTileDateTimelineData Data =     new OpenTileDateTimelineData()
                                                {
                                                    SearchMediaObjectName = ObjectName,
                                                    CameraID = CameraID,
                                                    RecordSearchMediaFirstTime = StarttimeString,
                                                    RecordSearchMediaLastTime = EndtimeString,
                                                    RecordMediaTimeData = RecordSearchTimeList,
                                                    IsDsttime = IsDaylightSavingTime,
                                                    DaylightSavaingTimeStartDateTime = DaylightSavingStartTime,
                                                    DaylightSavaingTimeEndDateTime = DaylightSavingEndTime
                                                };
            OpenTileDateTimelineData.CurrentListTimeMetaData.Add(Data);
        }
    }

    /// <summary>
    /// Singleton built the same way as LogDataChanged, for writing timeline entries directly.
    /// </summary>
    public class LogDataSave
    {
        #region
        class Nested
        {
            internal static readonly LogDataSave instance;
            static Nested()
            {
                instance = new LogDataSave();
            }
        }

        public static LogDataSave Instance()
        {
            return Nested.instance;
        }
        #endregion

        /// <summary>
        /// Replaces the entry for CameraID in the shared timeline list with a new one carrying the
        /// given number, active index, times, span list and DST settings.
        /// </summary>
        public void SaveSearchCameraLogAdd(Int32 Number, Byte Activeindex, string ObjectName, uint CameraID, DateTime StarttimeString, DateTime EndtimeString, List<Object[]> RecordSearchTimeList, Boolean IsDaylightSavingTime, DateTime DaylightSavingStartTime, DateTime DaylightSavingEndTime)
        {
            IEnumerable<OpenTileDateTimelineData> SaveDateChecked_NameQuery =
                        from item in OpenTileDateTimelineData.CurrentListTimeMetaData
                        where (CameraID == item.CameraID)
                        select item;

            // Removes only the first entry with this camera ID. The break leaves the loop right
            // after Remove, so the enumerator never advances over the changed collection, which
            // standard collections reject with InvalidOperationException.
            foreach (OpenTileDateTimelineData openTileDateTimelineData in OpenTileDateTimelineData.CurrentListTimeMetaData)
            {
                if (openTileDateTimelineData.CameraID == CameraID)
                {
                    OpenTileDateTimelineData.CurrentListTimeMetaData.Remove(openTileDateTimelineData);
                    break;
                }
            }
            OpenTileDateTimelineData Data = new OpenTileDateTimelineData()
            {
                Number = Number,
                SearchMediaObjectName = ObjectName,
                CameraID = CameraID,
                ActiveIndex = Activeindex,
                RecordSearchMediaFirstTime = StarttimeString,
                RecordSearchMediaLastTime = EndtimeString,
                RecordMediaTimeData = RecordSearchTimeList,
                IsDsttime = IsDaylightSavingTime,
                DaylightSavaingTimeStartDateTime = DaylightSavingStartTime,
                DaylightSavaingTimeEndDateTime = DaylightSavingEndTime
            };
            // The new entry goes to the end, so a replaced camera moves from its old position to
            // the last place.
            OpenTileDateTimelineData.CurrentListTimeMetaData.Add(Data);
        }

        public void CurrentListTimeMetaDataClear()
        {
            // Empties the shared timeline list for all cameras.
            OpenTileDateTimelineData.CurrentListTimeMetaData.Clear();
        }
    }
}

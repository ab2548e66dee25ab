/*
 * Holds the bindable timeline state for one tile: identifiers, the time position and scale, the
 * visible range, scroll and move values, daylight-saving bounds, event metadata collections and a
 * lock flag. Each property setter compares the new value with the stored one and calls
 * RaisePropertyChanged only when they differ. Bound views therefore refresh only on real changes,
 * and assigning an equal value again stays silent. The static TimelineStateScaleCollection is one
 * list of instances shared across the application. No property validates its input or depends on
 * another, so values may be set in any order.
 */
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WEB_CLIENT_CC;
using WEB_CLIENT_CC.Langauge;
using WEB_CLIENT_CC.CustomRuleControl;
using WEB_CLIENT_CC.MediaPlayerCtl;
using WEB_CLIENT_CC.ModelUI;
using WEB_CLIENT_CC.ReportDailyData.DailyData;
using WEB_CLIENT_CC.SystemConfig.DeviceCamera;
using WEB_CLIENT_CC.SystemConfig.DeviceCameraList;
using WEB_CLIENT_CC.SystemConfig.DeviceRecording;
using WEB_CLIENT_CC.SystemConfig.DeviceRecordingList;
using WEB_CLIENT_CC.SystemConfig.DeviceSystem;
using WEB_CLIENT_CC.SystemConfig.DeviceSystemList;
using WEB_CLIENT_CC.SystemConfig.MediaEncoder;
using WEB_CLIENT_CC.SystemConfig.MediaEncoderList;
using WEB_CLIENT_CC.SystemConfig.SupportDevice;
using WEB_CLIENT_CC.SystemConfig.SupportDeviceList;
using WEB_CLIENT_CC.SystemConfig.UserSecurity;
using WEB_CLIENT_CC.UserSetting;
using WEB_CLIENT_CC.SystemConfig.DeviceCameraTree;

 
using CommonClassLibrary;
using WEB_CLIENT_CC.SystemConfig.DeviceDashboardList;
using WEB_CLIENT_CC.MainTab.MainMenu;

/// <summary>
/// Timeline을 조작하는 ( status를 가지고 있는 ) 상태 클래스
/// </summary>
namespace WEB_CLIENT_CC.SearchControls
{
    /// <summary>
    /// Derives from ObservableBase, whose RaisePropertyChanged takes a lambda that selects the
    /// property rather than a name string.
    /// </summary>
    public class OpenTileTimelineState : ObservableBase
    {   
        /// <summary>
        /// Static and initialized once, so every instance and caller sees the same collection.
        /// Nothing in this class adds to it or removes from it.
        /// </summary>
        public static ObservableCollection<OpenTileTimelineState> TimelineStateScaleCollection = new ObservableCollection<OpenTileTimelineState>();         
        private int _TileID;

        /// <summary>
        /// TileID and CameraID accept any int, including zero and negatives. No uniqueness is
        /// enforced between instances.
        /// </summary>
        public int TileID
        {
            get { return _TileID; }
            set
            {
                if (_TileID != value)
                {
                    _TileID = value;
                    this.RaisePropertyChanged(p => p.TileID);
                }
            }
        }
        private int _CameraID;

        public int CameraID
        {
            get { return _CameraID; }
            set
            {
                if (_CameraID != value)
                {
                    _CameraID = value;
                    this.RaisePropertyChanged(p => p.CameraID);
                }
            }
        }
        private double _TimeValue;

        /// <summary>
        /// Doubles are compared with exact inequality, so a change as small as 1e-15 raises a
        /// notification. Because NaN never equals itself, assigning NaN raises one every time.
        /// </summary>
        public double TimeValue
        {
            get { return _TimeValue; }
            set
            {
                if (_TimeValue != value)
                {
                    _TimeValue = value;
                    this.RaisePropertyChanged(p => p.TimeValue);
                }
            }
        }
        /// <summary>
        /// Stored as given, with no clamp to the 0 to 1 opacity range.
        /// </summary>
        private double _HorizontalthumbOpacity;
        //HorizonthumbOpacity - 타임라인 마우스 오버시 스크롤러의 투명도 
        public double HorizontalthumbOpacity
        {
            get { return _HorizontalthumbOpacity; }
            set
            {
                if (_HorizontalthumbOpacity != value)
                {
                    _HorizontalthumbOpacity = value;
                    this.RaisePropertyChanged(p => p.HorizontalthumbOpacity);
                }
            }
        }

        /// <summary>
        /// This is an enum comparison, so assigning the current mode again raises nothing.
        /// </summary>
        private CustomLineMode _Mode;
        //customline의 모드를 결인 enum class
        public CustomLineMode Mode
        {
            get { return _Mode; }
            set
            {
                if (_Mode != value)
                {
                    _Mode = value;
                    this.RaisePropertyChanged(p => p.Mode);
                }
            }
        }

        private double _TimeScale;

        /// <summary>
        /// TimeScale has no lower bound here; zero or negative scales are stored as given.
        /// </summary>
        public double TimeScale
        {
            get { return _TimeScale; }
            set
            {
                if (_TimeScale != value)
                {
                    _TimeScale = value;
                    this.RaisePropertyChanged(p => p.TimeScale);
                }
            }
        }

        private int _TimeLeftOverCheckCount;

        /// <summary>
        /// The two over-check counts are plain ints with no range or reset logic in this class.
        /// </summary>
        public int TimeLeftOverCheckCount
        {
            get { return _TimeLeftOverCheckCount; }
            set
            {
                if (_TimeLeftOverCheckCount != value)
                {
                    _TimeLeftOverCheckCount = value;
                    this.RaisePropertyChanged(p => p.TimeLeftOverCheckCount);
                }
            }
        }

        private int _TimeRightOverCheckCount;

        public int TimeRightOverCheckCount
        {
            get { return _TimeRightOverCheckCount; }
            set
            {
                if (_TimeRightOverCheckCount != value)
                {
                    _TimeRightOverCheckCount = value;
                    this.RaisePropertyChanged(p => p.TimeRightOverCheckCount);
                }
            }
        }

        private double _TimeLeftMoveValue;

        public double TimeLeftMoveValue
        {
            get { return _TimeLeftMoveValue; }
            set
            {
                if (_TimeLeftMoveValue != value)
                {
                    _TimeLeftMoveValue = value;
                    this.RaisePropertyChanged(p => p.TimeLeftMoveValue);
                }
            }
        }
        private bool _IsHorizontalthumbControl;

        public bool IsHorizontalthumbControl
        {
            get { return _IsHorizontalthumbControl; }
            set
            {
                if (_IsHorizontalthumbControl != value)
                {
                    _IsHorizontalthumbControl = value;
                    this.RaisePropertyChanged(p => p.IsHorizontalthumbControl);
                }
            }
        }

        private double _TimeRightMoveValue;

        public double TimeRightMoveValue
        {
            get { return _TimeRightMoveValue; }
            set
            {
                if (_TimeRightMoveValue != value)
                {
                    _TimeRightMoveValue = value;
                    this.RaisePropertyChanged(p => p.TimeRightMoveValue);
                }
            }
        }
        private double _TimeMinimum;

        /// <summary>
        /// TimeMinimum and TimeMaximum are independent. Nothing keeps the minimum below the maximum
        /// or keeps TimeValue inside the range.
        /// </summary>
        public double TimeMinimum
        {
            get { return _TimeMinimum; }
            set
            {
                if (_TimeMinimum != value)
                {
                    _TimeMinimum = value;
                    this.RaisePropertyChanged(p => p.TimeMinimum);
                }
            }
        }

        private double _TimeMaximum;

        public double TimeMaximum
        {
            get { return _TimeMaximum; }
            set
            {
                if (_TimeMaximum != value)
                {
                    _TimeMaximum = value;
                    this.RaisePropertyChanged(p => p.TimeMaximum);
                }
            }
        }
        private DateTime _SelectTime;

        /// <summary>
        /// DateTime inequality compares ticks only. A value that differs only in Kind, such as
        /// local versus UTC with the same ticks, is treated as unchanged and raises no
        /// notification.
        /// </summary>
        public DateTime SelectTime
        {
            get { return _SelectTime; }
            set
            {
                if (_SelectTime != value)
                {
                    _SelectTime = value;
                    this.RaisePropertyChanged(p => p.SelectTime);
                }
            }
        }

        private DateTime _DstStartTime;

        /// <summary>
        /// DstStartTime and DstEndTime are stored separately, with no check that the start comes
        /// before the end.
        /// </summary>
        public DateTime DstStartTime
        {
            get { return _DstStartTime; }
            set
            {
                if (_DstStartTime != value)
                {
                    _DstStartTime = value;
                    this.RaisePropertyChanged(p => p.DstStartTime);
                }
            }
        }

        private DateTime _DstEndTime;

        public DateTime DstEndTime
        {
            get { return _DstEndTime; }
            set
            {
                if (_DstEndTime != value)
                {
                    _DstEndTime = value;
                    this.RaisePropertyChanged(p => p.DstEndTime);
                }
            }
        }
        private ObservableCollection<EventBoxMetaData> _CurrentMetaData;

        /// <summary>
        /// Collection properties compare references. Replacing the collection raises a
        /// notification, but adding or removing items inside it does not; those changes reach views
        /// only through the collection's own CollectionChanged event.
        /// </summary>
        public ObservableCollection<EventBoxMetaData> CurrentMetaData
        {
            get { return _CurrentMetaData; }
            set
            {
                if (_CurrentMetaData != value)
                {
                    _CurrentMetaData = value;
                    this.RaisePropertyChanged(p => p.CurrentMetaData);
                }
            }
        }
        //이벤트 박스 라인에 관련된 class EventBoxMetaData의 값을 가지고 있는 collection이다 
        private ObservableCollection<EventBoxMetaData> _LineMetaData;
        /// <summary>
        /// Assigning null is allowed and notifies if a collection was set before, so bound code
        /// must handle a null LineMetaData.
        /// </summary>
        public ObservableCollection<EventBoxMetaData> LineMetaData
        {
            get { return _LineMetaData; }
            set
            {
                if (_LineMetaData != value)
                {
                    _LineMetaData = value;
                    this.RaisePropertyChanged(p => p.LineMetaData);
                }
            }
        }

        private bool _IsLockTimeline;

        /// <summary>
        /// A plain flag. This class stores and announces it but does not itself stop other
        /// properties from changing while it is true.
        /// </summary>
        public bool IsLockTimeline
        {
            get { return _IsLockTimeline; }
            set
            {
                if (_IsLockTimeline != value)
                {
                    _IsLockTimeline = value;
                    this.RaisePropertyChanged(p => p.IsLockTimeline);
                }
            }
        }
    }
}

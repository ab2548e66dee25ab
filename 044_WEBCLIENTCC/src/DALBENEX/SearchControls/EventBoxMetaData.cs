/*
 * Holds display data for recording segments on a search timeline, as two observable classes
 * derived from ObservableBase. PreviewMeta carries an integer index, start and end points plus a
 * second start/end pair, a record type and a solid brush. EventBoxMetaData carries a camera ID, a
 * string index, daylight-saving fields, start and end points, a type brush and a gradient brush.
 * Each property setter returns early when the new value equals the stored one. Otherwise it stores
 * the value and calls RaisePropertyChanged with a lambda naming that property, so assigning the
 * same value again raises nothing.
 */
using System;
using System.Linq;
using GridCanvas;
using System.Windows.Media;
using System.Windows;
using DALBENEX.GTileContainer;

namespace DALBENEX.SearchControls
{
    /// <summary>
    /// A preview record for one segment; the code here sets no link between StartPoint/EndPoint and
    /// StartPSecond/EndPSecond, so each pair is set and read on its own.
    /// </summary>
    public class PreviewMeta : ObservableBase
    {
        int index = 0;
        double startP = 0;
        double endP = 0;
        double startPSecond = 0;
        double endPSecond = 0;
        GTileContainer.VNPE_RECORD_TYPE recordType;
        /// <summary>
        /// The setter compares this brush by reference, because == on SolidColorBrush is reference
        /// equality, so a different brush object of the same colour still raises a change.
        /// </summary>
        private SolidColorBrush brushColor;

        public int Index
        {
            get { return index; }
            set
            {
                if (index == value)
                    return;
                index = value;
                this.RaisePropertyChanged(p => p.Index);
            }
        }

        public double StartPoint
        {
            get { return startP; }
            set
            {
                // This is a double comparison, and NaN never equals itself, so assigning NaN
                // raises a notification every time.
                if (startP == value)
                    return;
                startP = value;
                this.RaisePropertyChanged(p => p.StartPoint);
            }
        }

        public double EndPoint
        {
            get { return endP; }
            set
            {
                if (endP == value)
                    return;
                endP = value;
                this.RaisePropertyChanged(p => p.EndPoint);
            }
        }
        public VNPE_RECORD_TYPE RecordType
        {
            get { return recordType; }
            set
            {
                if (recordType == value)
                    return;
                recordType = value;
                this.RaisePropertyChanged(p => p.RecordType);
            }
        }

        public SolidColorBrush BrushColor
        {
            get { return brushColor; }
            set
            {
                if (brushColor == value)
                    return;
                brushColor = value;
                this.RaisePropertyChanged(p => p.BrushColor);
            }
        }

        public double StartPSecond
        {
            get { return startPSecond; }
            set
            {
                if (startPSecond == value)
                    return;
                startPSecond = value;
                this.RaisePropertyChanged(p => p.StartPSecond);
            }
        }

        public double EndPSecond
        {
            get { return endPSecond; }
            set
            {
                if (endPSecond == value)
                    return;
                endPSecond = value;
                this.RaisePropertyChanged(p => p.EndPSecond);
            }
        }
        
    }
    /// <summary>
    /// Row data for one recorded segment; NomalTimelineAreaData.TimelineData fills one instance per
    /// search result, with StartP/EndP as local seconds since midnight and Index as a
    /// two-digit-padded position plus a date.
    /// </summary>
    public class EventBoxMetaData:ObservableBase
    {
        #region 变量
        int _CameraID = 0;
        bool _IsDaylightSavingTime = false;
        /// <summary>
        /// TimelineData sets this to text such as "03 . &lt;short date&gt;"; string == compares
        /// contents, so an equal string from another source raises nothing.
        /// </summary>
        string _Index;
        /// <summary>
        /// Exposed as DaySavingTimeType; TimelineData always writes 0 here.
        /// </summary>
        int _DaylightSavingTimeType = 0;
        VNPE_RECORD_TYPE _RecordType;
        /// <summary>
        /// Seconds since local midnight, from 0 to 86399 as TimelineData computes them; for
        /// example, 13:05:30 gives 47130.
        /// </summary>
        double _StartP = 0;
        double _EndP = 0;
        private LinearGradientBrush _brush;
        private SolidColorBrush _Typebrush;
      
        #endregion
        #region 属性
        public int CameraID
        {
            get { return _CameraID; }
            set
            {
                if (_CameraID == value)
                    return;
                _CameraID = value;
                this.RaisePropertyChanged(p => p.CameraID);
            }
        }

        public VNPE_RECORD_TYPE RecordType
        {
            get { return _RecordType; }
            set
            {
                if (_RecordType == value)
                    return;
                _RecordType = value;
                this.RaisePropertyChanged(p => p.RecordType);
            }
        }
        public bool IsDaylightSavingTime
        {
            get { return _IsDaylightSavingTime; }
            set
            {
                if (_IsDaylightSavingTime == value)
                    return;
                _IsDaylightSavingTime = value;
                this.RaisePropertyChanged(p => p.IsDaylightSavingTime);
            }
        }

        public string Index
        {
            get { return _Index; }
            set
            {
                if (_Index == value)
                    return;
                _Index = value;
                this.RaisePropertyChanged(p => p.Index);
            }
        }
        /// <summary>
        /// The property name differs from its backing field, and the notification uses the property
        /// name, so bindings must use DaySavingTimeType.
        /// </summary>
        public int DaySavingTimeType
        {
            get { return _DaylightSavingTimeType; }
            set
            {
                if (_DaylightSavingTimeType == value)
                    return;
                _DaylightSavingTimeType = value;
                this.RaisePropertyChanged(p => p.DaySavingTimeType);
            }
        }
        public double StartP
        {
            get { return _StartP; }
            set
            {
                if (_StartP == value)
                    return;
                _StartP = value;
                this.RaisePropertyChanged(p => p.StartP);
            }
        }
        public double EndP
        {
            get { return _EndP; }
            set
            {
                if (_EndP == value)
                    return;
                _EndP = value;
                this.RaisePropertyChanged(p => p.EndP);
            }
        }

        public SolidColorBrush TypeColor
        {
            get { return _Typebrush; }
            set
            {
                if (_Typebrush == value)
                    return;
                _Typebrush = value;
                this.RaisePropertyChanged(p => p.TypeColor);
            }
        }
        /// <summary>
        /// TimelineData picks this gradient brush by record type; like TypeColor, it is compared by
        /// reference.
        /// </summary>
        public LinearGradientBrush BrushColor
        {
            get { return _brush; }
            set
            {
                if (_brush == value)
                    return;
                _brush = value;
                this.RaisePropertyChanged(p => p.BrushColor);
            }
        }

        #endregion
    }
}

/*
 * Bindable model for one search-result row on the timeline: camera, object name, first and last
 * record times, the time list, daylight-saving settings and a display number. Setters that compare
 * first and then call RaisePropertyChanged notify only on a real change. RecordMediaTimeData,
 * RecordSearchMediaLastTime, the daylight-saving properties, IsDsttime and Data are plain
 * assignments that never notify. LogDataSort builds these items, fills them from raw rows and sets
 * Number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WEB_CLIENT_CC.SearchControls
{
    public class OpenTileDateTimelineData : ObservableBase
    {
        /// <summary>
        /// Static, so one collection is shared by every instance across the program; this class
        /// never adds to or clears it.
        /// </summary>
        public static ObservableCollection<OpenTileDateTimelineData> CurrentListTimeMetaData = new ObservableCollection<OpenTileDateTimelineData>();

        /// <summary>
        /// Also static and separate from CurrentListTimeMetaData, so an item in one is not
        /// automatically in the other.
        /// </summary>
        public static ObservableCollection<OpenTileDateTimelineData> MediaOpenTimeMetaData = new ObservableCollection<OpenTileDateTimelineData>();
        
        private int _TileID;
        /// <summary>
        /// Display position; LogDataSort sets it from 1 upward after name and start-time sorts.
        /// </summary>
        private int _Number;
        private uint _CameraID;
        ///엔비알, 알림 구분 여부
        private string _SearchMediaObjectName;
        /// <summary>
        /// RecordMediaTimeData
        /// 시간 리스트의 정보를 관리한다.
        /// </summary>
        private List<object[]> _TimeData;
        /// <summary>
        /// 그룹에 들어오는 첫번째 타임 데이터
        /// </summary>
        private DateTime _FirstTime;
        /// <summary>
        /// 그룹에 들어오는 마지막 타임 데이터 
        /// SearchMediaStructList에서 마지막에 검색되어져 오는 데이터
        /// </summary>
        private DateTime _LastTime;
        /// <summary>
        /// 현재 OSD 시간
        /// </summary>
        private int _SearchCurrentDatetime;

        /// <summary>
        /// Filled by LogDataSort from the row's DstType byte and used as the tie-breaker in its
        /// start and end time sorts.
        /// </summary>
        public byte ActiveIndex
        {
            get { return _ActiveIndex; }
            set
            {
                // Returning on an equal value keeps repeated assignments from raising
                // PropertyChanged; the other notifying setters follow the same rule.
                if (_ActiveIndex == value)
                    return;

                _ActiveIndex = value;

                this.RaisePropertyChanged(p => p.ActiveIndex);
            }
        }

        /// <summary>
        /// 엔비알 알림 구분 표시
        /// </summary>
        public string SearchMediaObjectName
        {
            get { return _SearchMediaObjectName; }
            set
            {
                if (_SearchMediaObjectName == value)
                    return;

                _SearchMediaObjectName = value;

                this.RaisePropertyChanged(p => p.SearchMediaObjectName);
            }
        }
        
        public int TileID
        {
            get { return _TileID; }
            set
            {
                if (_TileID == value)
                    return;

                _TileID = value;

                this.RaisePropertyChanged(p => p.TileID);
            }
        }

        public int Number
        {
            get { return _Number; }
            set
            {
                if (_Number == value)
                    return;

                _Number = value;

                this.RaisePropertyChanged(p => p.Number);
            }
        }

        public uint CameraID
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

        public int SearchCurrentDatetime
        {
            get { return _SearchCurrentDatetime; }
            set
            {
                if (_SearchCurrentDatetime == value)
                    return;

                _SearchCurrentDatetime = value;

                this.RaisePropertyChanged(p => p.SearchCurrentDatetime);
            }
        }
        /// <summary>
        /// RecordMediaTimeData
        /// 시간 리스트의 정보를 관리한다.
        /// </summary>
        public List<object[]> RecordMediaTimeData
        {
            // Getter and setter share the list reference, so changes its owner makes to that list
            // show here without any notification.
            get { return _TimeData; }
            set { _TimeData = value; }
        }

        /// <summary>
        /// 그룹에 들어오는 첫번째 타임 데이터
        /// </summary>
        public DateTime RecordSearchMediaFirstTime
        {
            get { return _FirstTime; }
            set
            {
                if (_FirstTime == value)
                    return;

                _FirstTime = value;

                this.RaisePropertyChanged(p => p.RecordSearchMediaFirstTime);
            }

        }

        /// <summary>
        /// 그룹에 들어오는 마지막 타임 데이터 
        /// SearchMediaStructList에서 마지막에 검색되어져 오는 데이터
        /// </summary>
        public DateTime RecordSearchMediaLastTime
        {
            // Unlike RecordSearchMediaFirstTime, setting this raises no PropertyChanged, so a
            // bound view sees a new value only when it rereads the property.
            get { return _LastTime; }
            set { _LastTime = value; }
        }

        public DateTime DaylightSavaingTimeStartDateTime
        {
            get { return _DaylightSavaingTimeStartDateTime; }
            set { _DaylightSavaingTimeStartDateTime = value; }
        }

        public DateTime DaylightSavaingTimeEndDateTime
        {
            get { return _DaylightSavaingTimeEndDateTime; }
            set { _DaylightSavaingTimeEndDateTime = value; }
        }

        /// <summary>
        /// LogDataSort copies the same daylight-saving flag into every item it builds.
        /// </summary>
        public bool IsDsttime
        {
            get { return _IsDsttime; }
            set { _IsDsttime = value; }
        }
        private DateTime _DaylightSavaingTimeStartDateTime;
        private DateTime _DaylightSavaingTimeEndDateTime;
        private byte _ActiveIndex;
        private bool _IsDsttime;
        /// <summary>
        /// Backs Data, a list kept apart from _TimeData, so setting Data does not change
        /// RecordMediaTimeData.
        /// </summary>
        private List<object[]> _Data;

        public List<object[]> Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

    }
}

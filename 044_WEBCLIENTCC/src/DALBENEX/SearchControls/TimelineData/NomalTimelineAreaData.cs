/*
 * Turns record-search results into timeline rows, keeping the input order. Each object[] entry is
 * moved from UTC to local time with the supplied timezone info and reduced to seconds of the day.
 * It is then wrapped in an EventBoxMetaData with an index label and a brush chosen by record type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GridCanvas;
using DALBENEX.MediaOperations;
using DALBENEX;
using DALBENEX.Common;
using DALBENEX.GTileContainer;
using System.Windows;
using System.Collections.ObjectModel;

namespace DALBENEX.SearchControls.TimelineData
{
    public class NomalTimelineAreaData
    {
        #region  TimeLine的一些方法
        public ObservableCollection<EventBoxMetaData> TimelineData(DateTime DstStartTime, DateTime DstEndTime, OpenTileDateTimelineData LineData, List<object[]> RecordSearchTimeData, WEB_RES_TIMEZONE_INFO _timezone_info)
        {
            ObservableCollection<EventBoxMetaData> data = new ObservableCollection<EventBoxMetaData>();      //事件data
            for (int i = 0; i < RecordSearchTimeData.Count; i++)
            {
                
                EventBoxMetaData timelinedata = new EventBoxMetaData();
                object[] sss = RecordSearchTimeData[i];
                // Each entry must hold a DateTime start at [0], a DateTime end at [1] and a
                // VNPE_RECORD_TYPE at [2]; otherwise the unboxing casts throw
                // InvalidCastException.
                DateTime sState_start = (DateTime)sss[0];
                DateTime sState_end = (DateTime)sss[1];
                // The value takes a round trip through time_t: Converter.UtcTime_tToLocalTime_t
                // shifts the UTC value with the given timezone info, and the result is turned back
                // into a DateTime.
                DateTime ttm_s = Common.Converter.Time_tToDateTime((uint)Common.Converter.UtcTime_tToLocalTime_t((Common.Converter.DateTimeToTime_t(sState_start)), _timezone_info));
                DateTime ttm_e = Common.Converter.Time_tToDateTime((uint)Common.Converter.UtcTime_tToLocalTime_t((Common.Converter.DateTimeToTime_t(sState_end)), _timezone_info));
                VNPE_RECORD_TYPE CurrentRecordType = (VNPE_RECORD_TYPE)sss[2];
                // Only the time of day is kept and milliseconds are dropped, so 13:05:30.750 gives
                // 47130; the date survives only in Index.
                double startPoint = new TimeSpan(ttm_s.Hour, ttm_s.Minute, ttm_s.Second).TotalSeconds;
                double endPoint = new TimeSpan(ttm_e.Hour, ttm_e.Minute, ttm_e.Second).TotalSeconds;
                string mystr = "";
                // data.Count is read before Add, so labels are zero-based: the first row gets
                // "00", the tenth "09" and the eleventh "10".
                if (data.Count < 10)
                {
                    mystr = "0" + data.Count.ToString();
                }
                else { mystr = data.Count.ToString(); }
                timelinedata.Index = mystr + " . " + ttm_s.ToShortDateString();
                timelinedata.DaySavingTimeType = 0;
                timelinedata.CameraID = (int)LineData.CameraID;
                timelinedata.StartP = startPoint;
                timelinedata.EndP = endPoint;
                EventTypeBrushData etype = EventTypeBrushData.Instance();
                timelinedata.BrushColor = etype.EventTypeBrush(CurrentRecordType, false);
                timelinedata.RecordType = CurrentRecordType;
                data.Add(timelinedata);
               
             
            }

            return data;
        }
        #endregion
    }



}

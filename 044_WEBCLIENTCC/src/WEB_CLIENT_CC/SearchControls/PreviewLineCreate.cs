/*
 * Turns recording spans into preview segments measured in minutes and seconds since midnight,
 * splitting a span in two when it runs through a DST transition hour. DstEventTimeArea converts
 * the times, decides whether to split, and for a split calls DstRecordAreaData. That method reads
 * the two packed entries built by TwoValueAreaData. IsAreaInData separately tests pixel ranges
 * against a window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WEB_CLIENT_CC.Common;
using WEB_CLIENT_CC.GTileContainer;
using WEB_CLIENT_CC.SearchControls.TimelineData;
using g711audio;


namespace WEB_CLIENT_CC.SearchControls
{
    public class PreviewLineCreate
    {
        /// <summary>
        /// Replaced by a new collection on every split, so results returned earlier are not changed
        /// by later calls.
        /// </summary>
        ObservableCollection<PreviewMeta> TwoData = new ObservableCollection<PreviewMeta>();
        public ObservableCollection<PreviewMeta> DstEventTimeArea(bool IsDaylightSavingEndtime, DateTime Starttime, DateTime Endtime, VNPE_RECORD_TYPE RecordType,DateTime DstStartTime,DateTime DstEndTime,WEB_RES_TIMEZONE_INFO _timezone_info)
        {
            bool IsTrigger = false;
            
            DateTime DstPrevStartTime;
            DateTime DstPrevEndTime;
            DateTime DstNextStartTime;
            DateTime DstNextEndTime;

            // Record times go through UtcTime_tToLocalTime_t for drawing, while the DST bounds go
            // through LocalTime_tToUtcTime_t. The crossing tests below therefore compare the raw
            // Starttime and Endtime with the converted bounds.
            DateTime StTime = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(Starttime), _timezone_info));
            DateTime EdTime = Converter.Time_tToDateTime((uint)Converter.UtcTime_tToLocalTime_t(Converter.DateTimeToTime_t(Endtime), _timezone_info));
            DateTime dstStTime = Converter.Time_tToDateTime((uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(DstStartTime), _timezone_info));
            DateTime dstEdTime = Converter.Time_tToDateTime((uint)Converter.LocalTime_tToUtcTime_t(Converter.DateTimeToTime_t(DstEndTime), _timezone_info));


            // Only spans whose converted start date lies from the DST start date through the DST
            // end date can split; a span starting on a day between them gets a single segment.
            if (StTime.Date >= DstStartTime.Date && StTime.Date <= DstEndTime.Date)
            {
                if (StTime.Date == DstStartTime.Date)
                {
                    // Splits when the span starts before, and ends at or after, one hour past the
                    // converted DST start. Example: with DstStartTime 02:00 the segments run from
                    // the local start to 02:00 and from 03:00 to the local end.
                    if (Starttime < dstStTime.AddHours(1) && Endtime >= dstStTime.AddHours(1))
                    {
                        DstPrevStartTime = StTime;
                        DstPrevEndTime = DstStartTime;

                        DstNextStartTime = DstStartTime.AddHours(1);
                        DstNextEndTime = EdTime;

                        TwoData = this.DstRecordAreaData(0, 1,DstPrevStartTime, DstPrevEndTime, DstNextStartTime, DstNextEndTime, RecordType);
                        IsTrigger = true;
                    }
                }
                else if (StTime.Date == DstEndTime.Date)
                {
                    // Splits when the span starts before, and ends at or after, the converted DST
                    // end. Example: with DstEndTime 02:00 the first segment runs from the local
                    // start to 03:00 and the second from 02:00 to the local end.
                    if (Starttime < dstEdTime && Endtime >= dstEdTime)
                    {
                        DstPrevStartTime = StTime;
                        DstPrevEndTime = DstEndTime.AddHours(1);

                        DstNextStartTime = DstEndTime;
                        DstNextEndTime = EdTime;

                        TwoData = this.DstRecordAreaData(0, 1, DstPrevStartTime,DstPrevEndTime,DstNextStartTime,DstNextEndTime, RecordType);
                        IsTrigger = true;
                    }
                }
            }

            // A span that is not split yields one segment. The date is dropped, so a span from
            // 23:00 to 01:00 gets StartPoint 1380 and EndPoint 60.
            if (IsTrigger == false)
            {
                ObservableCollection<PreviewMeta> NotDataMeta = new ObservableCollection<PreviewMeta>();
               
                PreviewMeta ptr = new PreviewMeta();
                ptr.StartPoint = new TimeSpan(StTime.Hour, StTime.Minute, StTime.Second).TotalMinutes;
                ptr.EndPoint = new TimeSpan(EdTime.Hour, EdTime.Minute, EdTime.Second).TotalMinutes;
                ptr.StartPSecond = new TimeSpan(StTime.Hour, StTime.Minute, StTime.Second).TotalSeconds;
                ptr.EndPSecond = new TimeSpan(EdTime.Hour, EdTime.Minute, EdTime.Second).TotalSeconds;
                ptr.RecordType = RecordType;
                NotDataMeta.Add(ptr);
                
                return NotDataMeta;
            }
            else
            {
                return TwoData;
            }

        }

        /// <summary>
        /// Unpacks each entry as start, end and record type, reduces the times to minutes and
        /// seconds of the day, and numbers the segments by position, 0 then 1.
        /// </summary>
        private ObservableCollection<PreviewMeta> DstRecordAreaData(int DstTimeType1,int DstTimeType2,DateTime PrevStartDateItem, DateTime PrevEndDateItem, DateTime NextStartDateItem, DateTime NextEndDateItem, VNPE_RECORD_TYPE RecordType)
        {
            object[] a=TwoValueAreaData(DstTimeType1, DstTimeType2,PrevStartDateItem, PrevEndDateItem, NextStartDateItem, NextEndDateItem, RecordType);
            ObservableCollection<PreviewMeta> MetaData = new ObservableCollection<PreviewMeta>();

            for (int i = 0; i < a.Length; i++)
            {
                PreviewMeta ptr = new PreviewMeta();
                ObservableCollection<object> tmpData = new ObservableCollection<object>();

                tmpData = (ObservableCollection<object>)a[i];

                DateTime StartTime = (DateTime)tmpData[0];
                DateTime EndTime = (DateTime)tmpData[1];

                double ColorStart = new TimeSpan(StartTime.Hour, StartTime.Minute, StartTime.Second).TotalMinutes;
                double ColorEnd = new TimeSpan(EndTime.Hour, EndTime.Minute, EndTime.Second).TotalMinutes;

                ptr.Index = MetaData.Count;
                ptr.StartPoint = ColorStart;
                ptr.EndPoint = ColorEnd;
                ptr.StartPSecond = new TimeSpan(StartTime.Hour, StartTime.Minute, StartTime.Second).TotalSeconds;
                ptr.EndPSecond = new TimeSpan(EndTime.Hour, EndTime.Minute, EndTime.Second).TotalSeconds;
                ptr.RecordType = (VNPE_RECORD_TYPE)tmpData[2];
                                    
                MetaData.Add(ptr);
            }
   
            return MetaData;
        }

        /// <summary>
        /// Packs each segment as start, end, record type and the given type code; DstRecordAreaData
        /// relies on this order for the first three items.
        /// </summary>
        private object[] TwoValueAreaData(int DstTimeType1,int DstTimeType2,DateTime PrevStartDateItem, DateTime PrevEndDateItem, DateTime NextStartDateItem, DateTime NextEndDateItem , VNPE_RECORD_TYPE RecordType)
        {
            ObservableCollection<object> Object1 = new ObservableCollection<object>();
            ObservableCollection<object> Object2 = new ObservableCollection<object>();
            
            Object1.Add(PrevStartDateItem);
            Object1.Add(PrevEndDateItem); 
            Object1.Add(RecordType);
            Object1.Add(DstTimeType1);   
 
            Object2.Add(NextStartDateItem);
            Object2.Add(NextEndDateItem);
            Object2.Add(RecordType);
            Object2.Add(DstTimeType2);   

            object[] array = { Object1,Object2 };


            return array;
        }

        /// <summary>
        /// Returns true at the first range that is not wholly before or wholly after the window,
        /// with the bounds included; an empty list gives false. Example: for a window of 120 to
        /// 180, the range 60 to 120 gives true and 60 to 119 gives false. Each entry must hold
        /// doubles at indexes 0 and 1, or the cast throws.
        /// </summary>
        public bool IsAreaInData(List<object[]> Data, double DstStartTime, double DstEndTime)
        {
            bool state = false;
            foreach (object[] obj in Data)
            {
                double StartTime = (double)obj[0];
                double EndTime = (double)obj[1];

                if (StartTime < DstStartTime && EndTime < DstStartTime)
                {
                    state = false;
                }
                else if (StartTime > DstEndTime && EndTime > DstEndTime)
                {
                    state = false;
                }
                else if (EndTime > DstEndTime)
                {
                    state = true;
                    break;
                }
                else if (StartTime < DstStartTime && EndTime <= DstEndTime)
                {
                    state = true;
                    break;
                }
                else if (StartTime >= DstStartTime && EndTime <= DstEndTime)
                {
                    state = true;
                    break;
                }
            }
            return state;

        }
    }

}

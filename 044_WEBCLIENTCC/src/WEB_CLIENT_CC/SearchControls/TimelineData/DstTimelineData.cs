/*
 * Builds timeline event boxes from recording search results around a daylight-saving period.
 * DstTimelineAreaData sends each raw record through DstTimeArea.DstEventTimeArea and flattens the
 * results into one collection. IsAreaInData then checks whether any box overlaps the hour that
 * follows DstEndTime's clock time.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using WEB_CLIENT_CC.SearchControls.DaylightSavingTimeData;
using WEB_CLIENT_CC.GTileContainer;

namespace WEB_CLIENT_CC.SearchControls.TimelineData
{
    public class DstTimelineData
    {
        public ObservableCollection<EventBoxMetaData> DstTimelineAreaData(OpenTileDateTimelineData LineData, List<object[]> RecordSearchTimeData, DateTime DstStartTime, DateTime DstEndTime, WEB_RES_TIMEZONE_INFO _timezone_info)
        {
            ObservableCollection<EventBoxMetaData> AreaData = new ObservableCollection<EventBoxMetaData>();
            // Skips null results and appends boxes in record order; an empty record list gives an
            // empty collection.
            for (int i = 0; i < RecordSearchTimeData.Count; i++)
            {
                object[] rawdata = RecordSearchTimeData[i];
                DstTimeArea area = new DstTimeArea();
                ObservableCollection<EventBoxMetaData> Item = new ObservableCollection<EventBoxMetaData>();
                Item = area.DstEventTimeArea(rawdata, DstStartTime, DstEndTime, _timezone_info);
                if (Item != null)
                {
                    foreach (EventBoxMetaData aa in Item)
                    {
                        AreaData.Add(aa);
                    }
                }
            }

            return AreaData;
        }

        public bool IsAreaInData(ObservableCollection<EventBoxMetaData> Data, DateTime DstStartTime, DateTime DstEndTime)
        {
            bool b = false;
            // f and g are DstEndTime's time of day in seconds and the same time one hour later;
            // 02:00:00 gives 7200 and 10800.
            double f = new TimeSpan(DstEndTime.Hour, DstEndTime.Minute, DstEndTime.Second).TotalSeconds;
            double g = new TimeSpan(DstEndTime.Hour + 1, DstEndTime.Minute, DstEndTime.Second).TotalSeconds;
            // Returns true at the first box whose StartP..EndP overlaps [f, g], touching ends
            // included. Boxes wholly before f or after g are passed over, so an empty collection
            // or no overlap gives false. Example: a box from 7000 to 8000 with f = 7200 and g =
            // 10800 matches the fourth branch.
            foreach (EventBoxMetaData item in Data)
            {
                if (item.StartP < f && item.EndP < f)
                {
                    b = false;
                }
                else if (item.StartP > g && item.EndP > g)
                {
                    b = false;
                }
                else if (item.StartP >= f && item.EndP > g)
                {
                    b = true;
                    break;
                }
                else if (item.StartP < f && item.EndP <= g)
                {
                    b = true;
                    break;
                }
                else if (item.StartP < f && item.EndP > g)
                {
                    b = true;
                    break;
                }
                else if (item.StartP >= f && item.EndP <= g)
                {
                    b = true;
                    break;
                }
            }

            return b;
        }
    }
}

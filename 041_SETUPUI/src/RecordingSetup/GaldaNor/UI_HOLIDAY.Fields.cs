/*
 * Display properties for a holiday row, plus ChangedData for reading the edited holiday back out.
 * ObjNumber and ObjDate format the Index and LocalTime_t fields, which are set by other code.
 * ObjCycle turns cycle_type and cycle_count into translated text, and ChangedData copies
 * ObjectData into a new VNP_HOLIDAY.
 */
using System;

using DataMan.Structs;
using DataMan.Functors;
using DataMan.Actions;
using DataMan.Enumerations;
using DataMan.Events;
using DataMan.Resolves;
using LangLib_SL;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public partial class UI_HOLIDAY
    {
        /// <summary>
        /// Time value read by ObjDate, which casts it to uint before converting it to a DateTime.
        /// </summary>
        public long LocalTime_t;
        public int Index;

        public string ObjNumber
        {
            get
            {
                string str = string.Empty;

                str = Index.ToString();

                return str;
            }
        }

        public string ObjDate
        {
            get
            {
                string str = string.Empty;

                DateTime dt = Common.Converter.Time_tToDateTime((uint)LocalTime_t);

                // Year, then month and day padded to two digits, e.g. month 3 and day 7 show as 03
                // and 07.
                str = string.Format("{0}/{1:D2}/{2:D2}", dt.Year, dt.Month, dt.Day);

                return str;
            }
        }

        public string ObjCycle
        {
            get
            {
                string str = string.Empty;

                // Throws NullReferenceException below if ObjectData is not a VNP_HOLIDAY.
                VNP_HOLIDAY Holiday = this.ObjectData as VNP_HOLIDAY;

                // Types 1 to 4 read as "Every N unit" with each word translated, e.g. cycle_type 2
                // with cycle_count 3 gives "Every 3 Weeks"; any value outside 0 to 4 yields an
                // empty string.
                switch (Holiday.cycle_type)
                {
                    case 0:
                        str += MultilingualOperation.GetTransText("No Cycle");
                        break;
                    case 1:
                        str += MultilingualOperation.GetTransText("Every") + " " + Holiday.cycle_count + " " + MultilingualOperation.GetTransText("Days");
                        break;
                    case 2:
                        str += MultilingualOperation.GetTransText("Every") + " " + Holiday.cycle_count + " " + MultilingualOperation.GetTransText("Weeks");
                        break;
                    case 3:
                        str += MultilingualOperation.GetTransText("Every") + " " + Holiday.cycle_count + " " + MultilingualOperation.GetTransText("Months");
                        break;
                    case 4:
                        str += MultilingualOperation.GetTransText("Every") + " " + Holiday.cycle_count + " " + MultilingualOperation.GetTransText("Years");
                        break;
                }

                return str;
            }
        }

        public VNP_BASE_UNIT ChangedData
        {
            get
            {
                // Each read builds a new copy with cloned name and description arrays, so later
                // edits to those arrays in ObjectData do not reach it. Null is returned when
                // ObjectData is not a VNP_HOLIDAY.
                VNP_HOLIDAY idata = this.ObjectData as VNP_HOLIDAY;

                if (idata != null)
                {
                    VNP_HOLIDAY ms = new VNP_HOLIDAY();

                    ms.uid = idata.uid;
                    ms.type = idata.type;
                    ms.depth_p = idata.depth_p;
                    ms.depth_l = idata.depth_l;
                    ms.parent_p_uid = idata.parent_p_uid;
                    ms.parent_l_uid = idata.parent_l_uid;
                    ms.name = (byte[])idata.name.Clone();
                    ms.status = idata.status;
                    ms.description = (byte[])idata.description.Clone();
                    ms.event_type = idata.event_type;
                    ms.sub_type = idata.sub_type;
                    ms.size = idata.size;

                    ms.date = idata.date;
                    ms.cycle_type = idata.cycle_type;
                    ms.cycle_count = idata.cycle_count;
                    ms.range_start = idata.range_start;
                    ms.range_type = idata.range_type;
                    ms.range_count = idata.range_count;
                    ms.range_end = idata.range_end;

                    return ms;
                }

                return null;
            }
        }
    }
}

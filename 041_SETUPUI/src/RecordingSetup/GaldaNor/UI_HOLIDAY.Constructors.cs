/*
 * Builds a UI_HOLIDAY around a new VNP_HOLIDAY filled field by field from the given unit;
 * ChangedData later copies the same fields out again.
 */
using DataMan.Structs;

namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public partial class UI_HOLIDAY : UI_BASE_UNIT
    {
        public UI_HOLIDAY(VNP_BASE_UNIT data)
        {
            // Anything other than a VNP_HOLIDAY, including null, leaves ObjectData unset by this
            // constructor.
            VNP_HOLIDAY idata = data as VNP_HOLIDAY;

            if (idata != null)
            {
                this.ObjectData = new VNP_HOLIDAY();

                VNP_HOLIDAY ms = this.ObjectData as VNP_HOLIDAY;

                ms.uid = idata.uid;
                ms.type = idata.type;
                ms.depth_p = idata.depth_p;
                ms.depth_l = idata.depth_l;
                ms.parent_p_uid = idata.parent_p_uid;
                ms.parent_l_uid = idata.parent_l_uid;
                // The byte arrays are cloned so the copy does not share them with the source; a
                // null name or description throws NullReferenceException here.
                ms.name = (byte[])idata.name.Clone();
                ms.status = idata.status;
                ms.description = (byte[])idata.description.Clone();
                ms.event_type = idata.event_type;
                ms.sub_type = idata.sub_type;
                ms.size = idata.size;

                // The holiday-specific date, cycle and range fields follow the shared base-unit
                // fields above.
                ms.date = idata.date;
                ms.cycle_type = idata.cycle_type;
                ms.cycle_count = idata.cycle_count;
                ms.range_start = idata.range_start;
                ms.range_type = idata.range_type;
                ms.range_count = idata.range_count;
                ms.range_end = idata.range_end;
            }
        }
    }
}

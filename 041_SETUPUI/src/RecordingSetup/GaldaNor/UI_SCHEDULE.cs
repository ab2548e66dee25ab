/*
 * Wraps one VNP_SCHEDULE for display in the recording setup. The constructor and ChagneData both
 * build a fresh VNP_SCHEDULE in the inherited ObjectData and copy every field from the source.
 * They clone the name and description byte arrays, so later changes to the source never reach this
 * copy. ChagneData then raises a property-change notification so bound views refresh. ObjImage
 * supplies a fixed schedule icon, and ToString gives the object name for list display.
 */
using DataMan.Structs;
using System;


namespace SETUP_UI.RecordingSetup.GaldaNor
{
    public class UI_SCHEDULE : UI_BASE_UNIT
    {
        #region 对象图像

        /// <summary>
        /// A new BitmapImage is built from the embedded resource on every read. If the path does
        /// not resolve, GetResourceStream returns null and the Stream access throws.
        /// </summary>
        public System.Windows.Media.ImageSource ObjImage
        {
            get
            {
                string imgUrlStr = "SETUP_UI;component/Images/icon_schedule_schedule.png";
                System.Windows.Resources.StreamResourceInfo streamImage = System.Windows.Application.GetResourceStream(new Uri(imgUrlStr, UriKind.Relative));
                System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
                image.SetSource(streamImage.Stream);

                return image;
            }
        }
        #endregion

        public override string ToString()
        {
            // Controls that display an object via ToString show the schedule's name.
            return ObjName;
        }

        public UI_SCHEDULE(VNP_BASE_UNIT vnp_base_unit)
        {
            // The argument must be a VNP_SCHEDULE. Otherwise the as cast gives null and the first
            // field read throws.
            VNP_SCHEDULE vnp_schedule = vnp_base_unit as VNP_SCHEDULE;
            
            // A new object rather than the source reference, so the wrapper owns its copy.
            ObjectData = new VNP_SCHEDULE();
            VNP_SCHEDULE vnp_schudle_object = (VNP_SCHEDULE)ObjectData;
            vnp_schudle_object.uid = vnp_schedule.uid;
            vnp_schudle_object.type = vnp_schedule.type;
            vnp_schudle_object.depth_p = vnp_schedule.depth_p;
            vnp_schudle_object.depth_l = vnp_schedule.depth_l;
            vnp_schudle_object.parent_p_uid = vnp_schedule.parent_p_uid;
            vnp_schudle_object.parent_l_uid = vnp_schedule.parent_l_uid;
            // Cloning a byte array copies its bytes, so editing either name array leaves the other
            // unchanged. The same holds for description.
            vnp_schudle_object.name = (byte[])(vnp_schedule.name.Clone());
            vnp_schudle_object.status = vnp_schedule.status;
            vnp_schudle_object.description = (byte[])(vnp_schedule.description.Clone());
            vnp_schudle_object.event_type = vnp_schedule.event_type;
            vnp_schudle_object.sub_type = vnp_schedule.sub_type;
            vnp_schudle_object.size = vnp_schedule.size;

            // All eight line counts are copied one by one. Any new schedule field must be added
            // here and in ChagneData.
            vnp_schudle_object.line_count_1 = vnp_schedule.line_count_1;
            vnp_schudle_object.line_count_2 = vnp_schedule.line_count_2;
            vnp_schudle_object.line_count_3 = vnp_schedule.line_count_3;
            vnp_schudle_object.line_count_4 = vnp_schedule.line_count_4;
            vnp_schudle_object.line_count_5 = vnp_schedule.line_count_5;
            vnp_schudle_object.line_count_6 = vnp_schedule.line_count_6;
            vnp_schudle_object.line_count_7 = vnp_schedule.line_count_7;
            vnp_schudle_object.line_count_8 = vnp_schedule.line_count_8;
        }

        public void ChagneData(VNP_BASE_UNIT vnp_base_unit)
        {
            VNP_SCHEDULE vnp_schedule = vnp_base_unit as VNP_SCHEDULE;

            // ObjectData is replaced rather than updated in place, so code still holding the old
            // reference keeps the old values.
            ObjectData = new VNP_SCHEDULE();
            VNP_SCHEDULE vnp_schudle_object = (VNP_SCHEDULE)ObjectData;
            vnp_schudle_object.uid = vnp_schedule.uid;
            vnp_schudle_object.type = vnp_schedule.type;
            vnp_schudle_object.depth_p = vnp_schedule.depth_p;
            vnp_schudle_object.depth_l = vnp_schedule.depth_l;
            vnp_schudle_object.parent_p_uid = vnp_schedule.parent_p_uid;
            vnp_schudle_object.parent_l_uid = vnp_schedule.parent_l_uid;
            vnp_schudle_object.name = (byte[])(vnp_schedule.name.Clone());
            vnp_schudle_object.status = vnp_schedule.status;
            vnp_schudle_object.description = (byte[])(vnp_schedule.description.Clone());
            vnp_schudle_object.event_type = vnp_schedule.event_type;
            vnp_schudle_object.sub_type = vnp_schedule.sub_type;
            vnp_schudle_object.size = vnp_schedule.size;

            vnp_schudle_object.line_count_1 = vnp_schedule.line_count_1;
            vnp_schudle_object.line_count_2 = vnp_schedule.line_count_2;
            vnp_schudle_object.line_count_3 = vnp_schedule.line_count_3;
            vnp_schudle_object.line_count_4 = vnp_schedule.line_count_4;
            vnp_schudle_object.line_count_5 = vnp_schedule.line_count_5;
            vnp_schudle_object.line_count_6 = vnp_schedule.line_count_6;
            vnp_schudle_object.line_count_7 = vnp_schedule.line_count_7;
            vnp_schudle_object.line_count_8 = vnp_schedule.line_count_8;

            // Raised only after every field is set, so bound views read a complete schedule.
            this.NotifyPropertyChange();
        }
    }
}

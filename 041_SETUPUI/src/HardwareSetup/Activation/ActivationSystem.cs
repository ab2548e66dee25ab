/*
 * A single shared object reads camera records from the main system, turns each into a CameraInfo
 * view object, and answers activation questions about them. ActivateCameraCheck and ActivationData
 * rebuild the whole camera list on every call, so nothing is cached between calls. ActiveCamera
 * writes a set of camera uids into an NVR object and passes it back to the main system as a
 * camera-activation change. ActiveCameraIndex counts how many uids in the NVR's activation list
 * resolve to camera objects.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Enums;

using DataMan.Structs;
using DataMan.Utility;

namespace SETUP_UI.HardwareSetup.Activation
{
    public class ActivationSystem
    {
        /// <summary>
        /// Private, so the only instance is the one created inside Nested.
        /// </summary>
        private ActivationSystem() { }

        /// <summary>
        /// Every caller gets the same instance, which the runtime creates once through static
        /// initialization of Nested.
        /// </summary>
        public static ActivationSystem Instance()
        {
            return Nested.instance;
        }

        private class Nested
        {
            internal static readonly ActivationSystem instance = new ActivationSystem();
        }

        /// <summary>
        /// Taken from the main system's own singleton when this object is built; every camera and
        /// NVR read or write below goes through it.
        /// </summary>
        private Common.Main.MainSystem mainSystem = Common.Main.MainSystem.Instance();

        /// <summary>
        /// Builds a new collection on each call, in the order GetAllCameras returns cameras, with
        /// one CameraInfo per camera copied field by field.
        /// </summary>
        private ObservableCollection<CameraInfo> CameraCollectionData()
        {
            ObservableCollection<CameraInfo> Camerainfo = new ObservableCollection<CameraInfo>();

            foreach (VNP_CAMERA camera in mainSystem.GetAllCameras())
            {
                CameraInfo info = new CameraInfo();
                info.activate_index = camera.activate_index;
                info.Alarm_post = camera.alarm_post;
                info.Alarm_pre = camera.alarm_pre;
                info.audio_codec = camera.audio_codec;
                info.audio_on = camera.audio_on;
                info.covert_on = camera.covert_on;
                info.current_disk = camera.current_disk;
                info.disk = camera.disk;
                info.event_duration = camera.event_duration;
                info.event_rec_fps = camera.event_rec_fps;
                info.event_rec_frame_type = camera.event_rec_frame_type;
                info.event_rec_max_fps = camera.event_rec_max_fps;
                info.event_rec_max_frame_type = camera.event_rec_max_frame_type;
                info.framerate_cap = camera.framerate_cap;
                info.is_activated = camera.is_activated;
                info.is_start_manual = camera.is_start_manual;
                info.iv_post = camera.iv_post;
                info.iv_pre = camera.iv_pre;
                info.live_video_source = camera.live_video_source;
                info.live_video_source2 = camera.live_video_source2;
                info.motion_post = camera.motion_post;
                info.motion_pre = camera.motion_pre;
                // The byte-array fields (noid, oid, remote_model, remote_name, description, name)
                // are turned into strings with ByteArrayToString; all other fields are copied
                // unchanged.
                info.noid = ObjectByteArrayConverter.ByteArrayToString(camera.noid);
                info.normal_framerate = camera.normal_framerate;
                info.normal_quality = camera.normal_quality;
                info.normal_rec_fps = camera.normal_rec_fps;
                info.normal_rec_frame_type = camera.normal_rec_frame_type;
                info.normal_rec_max_fps = camera.normal_rec_max_fps;
                info.normal_rec_max_frame_type = camera.normal_rec_max_frame_type;
                info.normal_resolution = camera.normal_resolution;
                info.oid = ObjectByteArrayConverter.ByteArrayToString(camera.oid);
                info.play_cap = camera.play_cap;
                info.ptz_cap = camera.ptz_cap;
                info.quality_cap = camera.quality_cap;
                info.rec_type = camera.rec_type;
                info.record_video_source = camera.record_video_source;
                info.remote_model = ObjectByteArrayConverter.ByteArrayToString(camera.remote_model);
                info.remote_name = ObjectByteArrayConverter.ByteArrayToString(camera.remote_name);
                info.resolution_cap = camera.resolution_cap;
                info.schedule_remote_backup_uid = camera.schedule_remote_backup_uid;
                info.schedule_uid = camera.schedule_uid;
                info.speed_cap = camera.speed_cap;
                info.speedslow_cap = camera.speedslow_cap;
                info.talk_bits_per_sample = camera.talk_bits_per_sample;
                info.talk_channel = camera.talk_channel;
                info.talk_frame_size = camera.talk_frame_size;
                info.talk_sample_rate = camera.talk_sample_rate;
                info.unit_cap = camera.unit_cap;
                info.usable_Alarm_in_count = camera.usable_alarm_in_count;
                info.video_codec = camera.video_codec;
                info.video_on = camera.video_on;
                info.video_source_count = camera.video_source_count;
                info.vloss_pre = camera.vloss_pre;

                info.depth_l = camera.depth_l;
                info.depth_p = camera.depth_p;
                info.description = ObjectByteArrayConverter.ByteArrayToString(camera.description);
                info.event_type = camera.event_type;
                info.name = ObjectByteArrayConverter.ByteArrayToString(camera.name);
                info.parent_l_uid = camera.parent_l_uid;
                info.parent_p_uid = camera.parent_p_uid;
                info.size = camera.size;
                info.status = camera.status;
                info.sub_type = camera.sub_type;
                info.type = camera.type;
                info.uid = camera.uid;

                Camerainfo.Add(info);
            }
            return Camerainfo;
        }

        /// <summary>
        /// Finds cameras whose converted name equals Name exactly. With no match it returns false.
        /// If several cameras share the name, each match overwrites the flag, so the last one
        /// decides. For example, two cameras named Cam1 with is_activated 1 and then 0 give false.
        /// </summary>
        public bool ActivateCameraCheck(string Name)
        {
            bool TRUE = false;
            var camera = CameraCollectionData();

            var result = from c in camera
                         where (Name == c.name)
                         select c;
            foreach (CameraInfo IsCheck in result)
            {
                // Only the value 1 counts as activated; any other value gives false.
                if (IsCheck.is_activated == 1)
                {
                    TRUE = true;
                }
                else
                {
                    TRUE = false;
                }
            }
            return TRUE;

        }
        /// <summary>
        /// Returns a fresh snapshot, so edits to the returned collection do not reach the main
        /// system.
        /// </summary>
        public ObservableCollection<CameraInfo> ActivationData()
        {
            ObservableCollection<CameraInfo> Camerainfo = CameraCollectionData();

            return Camerainfo;
        }

        /// <summary>
        /// The uids replace the NVR's activation list as a whole. An empty collection skips the
        /// copy loop and writes an empty array.
        /// </summary>
        public void ActiveCamera(ObservableCollection<uint> cameranames, int maxindex)
        {
            List<uint> camuid = new List<uint>();

            if (cameranames.Any())
            {
                foreach (var c in cameranames)
                {
                    camuid.Add(c);
                }
            }

            // The NVR is fetched by the fixed key 9u and its camera_activate array is replaced
            // before the change is handed to Dataman_ChangeObject as a CameraActivation_type
            // change.
            VNP_NVR nvr = mainSystem.GetObject(9u) as VNP_NVR;
            nvr.camera_activate = camuid.ToArray();
            mainSystem.Dataman_ChangeObject(nvr, Common.Enums.SetupObjectType.CameraActivation_type);
        }

        /// <summary>
        /// Walks mainSystem.NVR.camera_activate and counts the entries that GetObject resolves to a
        /// VNP_CAMERA. Entries that give null or some other type are skipped. For example, [3, 7,
        /// 12] where 7 does not resolve gives 2.
        /// </summary>
        public int ActiveCameraIndex()
        {
            int index = 0;

            uint[] camera = mainSystem.NVR.camera_activate;
            for (int i = 0; i < camera.Length; i++)
            {
                VNP_CAMERA obj = mainSystem.GetObject(camera[i]) as VNP_CAMERA;
                if (obj != null)
                {
                    index++;
                }
            }

            return index;
        }
    }
}

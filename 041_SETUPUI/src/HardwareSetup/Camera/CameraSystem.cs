/*
 * Singleton bridge between MainSystem's camera units and HardwareCamera objects. GetCameraData
 * maps each camera unit, together with the name of its parent device, into a new HardwareCamera.
 * SetCameraData copies the edited audio and video flags back into the matching camera in
 * MainSystem.CameraList. It then sends that camera with the CameraInfoChangeAv_type tag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Linq;
using DataMan.Structs;
using DataMan.Utility;
using DataMan;
using CommonClassLibrary;
using SETUP_UI.Common;
using SETUP_UI.Common.Enums;
using SETUP_UI.Common.Structs;
using System.Windows.Browser;
using DataMan_SL;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.CommonField;

namespace SETUP_UI.HardwareSetup.Camera
{
    public class CameraSystem
    {
        private MainSystem mainSystem = MainSystem.Instance();
        private CameraSystem()
        {
        }
        public static CameraSystem Instance()
        {
            return Nested.instance;
        }
        private class Nested
        {
            internal static readonly CameraSystem instance = new CameraSystem();
        }

        /// <summary>
        /// This is an iterator, so GetAllCameras runs only when the result is enumerated, and again
        /// on each enumeration. A null list yields an empty sequence.
        /// </summary>
        public IEnumerable<HardwareCamera> GetCameraData()
        {
            List<VNP_BASE_UNIT> cameraDatas = mainSystem.GetAllCameras();

            if (cameraDatas != null)
            {
                // The foreach casts each element to VNP_CAMERA, so a unit of another type throws
                // InvalidCastException.
                foreach (VNP_CAMERA item in cameraDatas)
                {
                    HardwareCamera cameraData = new HardwareCamera();
                    cameraData.CameraName = ObjectByteArrayConverter.ByteArrayToString(item.name);
                    cameraData.ItemIndex = item.activate_index;
                    cameraData.CameraUid = item.uid;
                    cameraData.VideoOn = item.video_on;
                    cameraData.AudioOn = item.audio_on;
                    cameraData.AudioRecOn = item.audio_rec_on;
                    // Bit value 8 of unit_cap marks audio support: unit_cap 12 gives true, while 4
                    // gives false.
                    cameraData.IsSupportAudio = ((item.unit_cap & 8) > 0 ? true : false);
                    cameraData.IsConvert = item.covert_on;
                    cameraData.IsActivation = item.is_activated;
                    cameraData.ParentDevice = ObjectByteArrayConverter.ByteArrayToString(ObjectByteArrayConverter.Find(mainSystem.DeviceList, i => i.uid == item.parent_p_uid).name);
                    yield return cameraData;
                }
            }
        }
               
        public void SetCameraData(HardwareCamera camera)
        {
            // A uid of 0 makes the call do nothing.
            if (camera.CameraUid != 0)
            {
                // SingleOrDefault throws if two cameras share the uid. Only the four AV flags
                // below are changed, on the object taken from CameraList.
                VNP_CAMERA cameraData = mainSystem.CameraList.Where(i => i.uid == camera.CameraUid).SingleOrDefault() as VNP_CAMERA;
                cameraData.video_on = camera.VideoOn;
                cameraData.audio_on = camera.AudioOn;
                cameraData.audio_rec_on = camera.AudioRecOn;
                cameraData.covert_on = camera.IsConvert;

                mainSystem.Dataman_ChangeObject(cameraData, SetupObjectType.CameraInfoChangeAv_type);
            }
        }
    }
}

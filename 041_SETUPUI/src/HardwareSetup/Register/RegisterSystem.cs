/*
 * Connects the setup screens to the shared MainSystem data. Read methods walk MainSystem's device,
 * camera and NVR objects and copy them into UI structs, turning byte-array text into strings.
 * Write methods do the reverse: they build fresh VNP_* objects from UI input, turn strings back
 * into bytes, and hand them to MainSystem to create, change, reconnect, record or delete. The
 * class keeps no data of its own beyond the MainSystem reference captured when the single instance
 * is built, so every result reflects MainSystem's lists at call time. CheckDeviceInfo classifies
 * an edit against the stored device, while SetDeviceInfo writes without comparing.
 */
namespace SETUP_UI.HardwareSetup.Register
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using DataMan;
    using DataMan.Enumerations;
    using DataMan.Structs;
    using DataMan.Utility;
    using SETUP_UI.Common.Main;
    using SETUP_UI.Common.Enums;
    using SETUP_UI.Common.Structs;
    using System.Linq;

    /// <summary>
    /// Device 등록 및 수정과 삭제를 하는 클래스
    /// </summary>
    public class RegisterSystem
    {
        /// <summary>
        /// main class를 참조하기 위함.
        /// </summary>
        private MainSystem main = MainSystem.Instance();

        /// <summary>
        /// 성글톤 생성
        /// </summary>
        /// <returns>생성된 class 반환</returns>
        public static RegisterSystem Instance()
        {
            // Reading Nested.instance makes the runtime initialize Nested's static field once, in
            // a thread-safe way, so every caller shares one RegisterSystem and the main reference
            // it captured.
            return Nested.instance;
        }

        #region property

        /// <summary>
        /// GaldaNorbase 구조체 속성
        /// </summary>
        /// <returns>struct 정보 반환</returns>
        public Nvr GetGaldaNorInfo()
        {
            // The Nvr is created before the null check, so callers always get one back. When
            // MainSystem has no NVR yet, the fields stay at their defaults instead of the method
            // throwing.
            Nvr singleton = new Nvr();
            if (this.main.NVR != null)
            {
                singleton.address = ObjectByteArrayConverter.ByteArrayToString(this.main.NVR.address);
                singleton.name = ObjectByteArrayConverter.ByteArrayToString(this.main.NVR.name);
                singleton.description = ObjectByteArrayConverter.ByteArrayToString(this.main.NVR.description);
                singleton.storage_remote_port = this.main.NVR.storage_remote_port;
                singleton.version = ObjectByteArrayConverter.ByteArrayToString(this.main.NVR.version);
            }

            return singleton;
        }

        #endregion

        /// <summary>
        /// Device 정보 list를 Collection으로 반환
        /// </summary>
        /// <returns>Collection으로 반환</returns>
        public ObservableCollection<SETUP_UI.Common.Structs.Device> GetDeviceCollection()
        {
            // A new collection is built on every call, so adding or removing items here does not
            // touch MainSystem.DeviceList. Items follow DeviceList order, and every field is
            // copied, with byte-array text converted to strings.
            ObservableCollection<SETUP_UI.Common.Structs.Device> response = new ObservableCollection<SETUP_UI.Common.Structs.Device>();
            SETUP_UI.Common.Structs.Device singleton;
            foreach (VNP_DEVICE device in this.main.DeviceList)
            {
                singleton = new SETUP_UI.Common.Structs.Device();
                singleton.addr_type = device.addr_type;
                singleton.address = ObjectByteArrayConverter.ByteArrayToString(device.address);
                singleton.ddns_id = ObjectByteArrayConverter.ByteArrayToString(device.ddns_id);
                singleton.depth_l = device.depth_l;
                singleton.depth_p = device.depth_p;
                singleton.description = ObjectByteArrayConverter.ByteArrayToString(device.description);
                singleton.device_port = device.device_port;
                singleton.protocol_type = device.protocol_type;
                singleton.enc = device.enc;
                singleton.event_type = device.event_type;
                singleton.http_port = device.http_port;
                singleton.mac_addr = ObjectByteArrayConverter.ByteArrayToString(device.mac_addr);
                singleton.model_name = ObjectByteArrayConverter.ByteArrayToString(device.model_name);
                singleton.name = ObjectByteArrayConverter.ByteArrayToString(device.name);
                singleton.oid = ObjectByteArrayConverter.ByteArrayToString(device.oid);
                singleton.parent_l_uid = device.parent_l_uid;
                singleton.parent_p_uid = device.parent_p_uid;
                singleton.password = ObjectByteArrayConverter.ByteArrayToString(device.password);
                singleton.priority = device.priority;
                singleton.reconnect = device.reconnect;
                singleton.size = device.size;
                singleton.status = device.status;
                singleton.sub_type = device.sub_type;
                singleton.type = device.type;
                singleton.uid = device.uid;
                singleton.unit_cap = device.unit_cap;
                singleton.user_id = ObjectByteArrayConverter.ByteArrayToString(device.user_id);
                singleton.vendor_name = ObjectByteArrayConverter.ByteArrayToString(device.vendor_name);
                singleton.version = ObjectByteArrayConverter.ByteArrayToString(device.version);
                response.Add(singleton);
            }

            return response;
        }

        /// <summary>
        /// Device Mac을 image list에 추가.
        /// </summary>
        /// <returns>Mac list 반환</returns>
        public List<string> GetDeviceMacList()
        {
            List<string> response = new List<string>();
            // Walks DeviceList in the same order as GetDeviceIPList. Index i in both lists
            // therefore names the same device, as long as DeviceList is not changed between the
            // two calls.
            foreach (VNP_DEVICE device in this.main.DeviceList)
            {
                response.Add(ObjectByteArrayConverter.ByteArrayToString(device.mac_addr));
            }

            return response;
        }

        /// <summary>
        /// Device IP을 image list에 추가.
        /// </summary>
        /// <returns>IP list 반환</returns>
        public List<string> GetDeviceIPList()
        {
            List<string> response = new List<string>();
            foreach (VNP_DEVICE device in this.main.DeviceList)
            {
                response.Add(ObjectByteArrayConverter.ByteArrayToString(device.address));
            }

            return response;
        }

        /// <summary>
        /// Device 정보를 얻어 온다.
        /// </summary>
        /// <param name="uid">uid 값</param>
        /// <returns>등록된 Device</returns>
        public SETUP_UI.Common.Structs.Device GetDeviceInfo(uint uid)
        {
            // If no device has this uid, this Device is returned with none of its fields filled
            // from the list, so a miss shows up as default values rather than null or an
            // exception.
            SETUP_UI.Common.Structs.Device singleton = new SETUP_UI.Common.Structs.Device();
            // The loop does not stop at the first match, so with duplicate uids the last matching
            // device wins. Only connection and identity fields are copied, unlike
            // GetDeviceCollection, so values such as status, priority or type stay at their
            // defaults here.
            foreach (VNP_DEVICE device in this.main.DeviceList)
            {
                if (uid == device.uid)
                {
                    singleton.addr_type = device.addr_type;
                    singleton.address = ObjectByteArrayConverter.ByteArrayToString(device.address);
                    singleton.ddns_id = ObjectByteArrayConverter.ByteArrayToString(device.ddns_id);
                    singleton.description = ObjectByteArrayConverter.ByteArrayToString(device.description);
                    singleton.device_port = device.device_port;
                    singleton.protocol_type = device.protocol_type;
                    singleton.http_port = device.http_port;
                    singleton.mac_addr = ObjectByteArrayConverter.ByteArrayToString(device.mac_addr);
                    singleton.model_name = ObjectByteArrayConverter.ByteArrayToString(device.model_name);
                    singleton.name = ObjectByteArrayConverter.ByteArrayToString(device.name);
                    singleton.password = ObjectByteArrayConverter.ByteArrayToString(device.password);
                    singleton.user_id = ObjectByteArrayConverter.ByteArrayToString(device.user_id);
                    singleton.vendor_name = ObjectByteArrayConverter.ByteArrayToString(device.vendor_name);
                    singleton.uid = device.uid;
                }
            }

            return singleton;
        }

        /// <summary>
        /// Device 정보를 얻어 온다.
        /// </summary>
        /// <param name="uid">device 아이디</param>
        /// <returns>camera 정보 반환</returns>
        public CameraInfo GetCameraInfo(uint uid)
        {
            // A miss returns this CameraInfo with default values. As in GetDeviceInfo, the loop
            // runs to the end, so the last camera with a matching uid supplies the values.
            CameraInfo singleton = new CameraInfo();
            foreach (VNP_CAMERA device in this.main.CameraList)
            {                
                if (uid == device.uid)
                {
                    singleton.description = ObjectByteArrayConverter.ByteArrayToString(device.description);
                    singleton.name = ObjectByteArrayConverter.ByteArrayToString(device.name);
                    singleton.is_start_manual = device.is_start_manual;
                    singleton.live_video_source = device.live_video_source;
                    singleton.live_video_source2 = device.live_video_source2;
                    singleton.record_video_source = device.record_video_source;
                    singleton.play_cap = device.play_cap;
                    singleton.quality_cap = device.quality_cap;
                    singleton.rec_type = device.rec_type;
                    singleton.audio_codec = device.audio_codec;
                    singleton.ptz_cap = device.ptz_cap;
                    singleton.resolution_cap = device.resolution_cap;
                    singleton.speed_cap = device.speed_cap;
                    singleton.unit_cap = device.unit_cap;
                    singleton.video_codec = device.video_codec;
                    singleton.video_source_count = device.video_source_count;
                    singleton.normal_resolution = device.normal_resolution;
                }
            }

            return singleton;
        }

        /// <summary>
        /// Register Device. 
        /// </summary>
        /// <param name="device">사용자가 입력한 device.</param>
        public void SetRegisterDevice(SETUP_UI.Common.Structs.Device device)
        {
            // Starts from a blank VNP_DEVICE. Any string field the caller left null is skipped and
            // keeps its default instead of being converted.
            VNP_DEVICE deviceInfo = new VNP_DEVICE();
            deviceInfo.addr_type = device.addr_type;
            if (device.address != null)
            {
                deviceInfo.address = ObjectByteArrayConverter.StringToByte(device.address); 
            }
            
            deviceInfo.type = device.type;
            // Every newly registered device gets parent_p_uid 9 at depth_p 1; 9 is also the uid
            // SetNvr fetches as the VNP_NVR object.
            deviceInfo.parent_p_uid = 9;
            deviceInfo.depth_p = 1;
            deviceInfo.device_port = device.device_port;
            if (device.ddns_id != null)
            {
                deviceInfo.ddns_id = ObjectByteArrayConverter.StringToByte(device.ddns_id); 
            }
            
            deviceInfo.http_port = device.http_port;
            if (device.mac_addr != null)
            {
                deviceInfo.mac_addr = ObjectByteArrayConverter.StringToByte(device.mac_addr); 
            }
            
            if (device.model_name != null)
            {
                deviceInfo.model_name = ObjectByteArrayConverter.StringToByte(device.model_name);
            }

            // Priority is always reset to 0 for a new registration, whatever the input held.
            deviceInfo.priority = 0;
            if (device.password != null)
            {
                deviceInfo.password = ObjectByteArrayConverter.StringToByte(device.password); 
            }

            // size records the marshalled byte length of the VNP_DEVICE type, computed from the
            // type rather than from the values in this instance.
            deviceInfo.size = (uint)Marshal.SizeOf(typeof(VNP_DEVICE));
            if (device.user_id != null)
            {
                deviceInfo.user_id = ObjectByteArrayConverter.StringToByte(device.user_id); 
            }

            if (device.vendor_name != null)
            {
                deviceInfo.vendor_name = ObjectByteArrayConverter.StringToByte(device.vendor_name);
            }
   
            deviceInfo.protocol_type = device.protocol_type;

            // Hands the assembled object to MainSystem as DeviceRegister_type. This method sets no
            // uid and returns nothing, so any outcome has to be observed through MainSystem.
            this.main.Dataman_CreateObject(deviceInfo, SetupObjectType.DeviceRegister_type);
        }

        /// <summary>
        /// galdanor와 재 연결
        /// </summary>
        /// <param name="deviceid">device id</param>
        public void GaldanorReconnect(uint deviceid)
        {
            // Forwards the id unchanged; this class does no checking of its own before the
            // reconnect.
            this.main.Dataman_Reconnect(deviceid);
        }

        /// <summary>
        /// 비디오 화면 요청
        /// </summary>
        /// <param name="cameraid">카메라 id</param>
        /// <param name="profile">profile 값</param>
        public void RequestVideo(uint cameraid, uint profile)
        {
            // Blocks the calling thread for 100 ms before every video open request, so a call from
            // the UI thread stalls the UI for that long.
            Thread.Sleep(100);
            this.main.Dm_RequestVideoOpen(cameraid, profile);
        }

        /// <summary>
        /// 등록정보 변경
        /// </summary>
        public void ChangedInfomation()
        {
            return;
        }

        /// <summary>
        /// 장비 녹화 시작
        /// </summary>
        /// <param name="cameraId">장비ID</param>
        /// <param name="control">녹화제어</param>
        public void CameraRecordingControl(uint cameraId, string control)
        {
            // Matching is exact and case-sensitive: only "Start" and "Stop" act, and any other
            // text, including "start" or null, does nothing.
            if (control == "Start")
            {
                this.main.Dm_StartRecording(cameraId);
            }
            else if (control == "Stop")
            {
                this.main.Dm_StopRecording(cameraId);
            }
        }

        /// <summary>
        /// Device를 삭제하면 등록된 카메라도 삭제 된다.
        /// </summary>
        /// <param name="deviceUID">Device ID</param>
        /// <param name="IsDelete">화일 삭제 유무</param>
        public void DeleteDevice(uint deviceUID, bool IsDelete)
        {
            // The device is looked up by uid once, and that same object is used for both the
            // optional file deletion and the delete request.
            VNP_DEVICE device = this.main.GetObject(deviceUID) as VNP_DEVICE;
            // Recording files are removed first, and only when IsDelete is true, before the device
            // object itself is deleted; with false, only the delete request is sent.
            if (IsDelete)
            {
                this.main.Dm_DeleteRecordingFiles(device);
            }

            this.main.Dataman_DeleteObject(device, SetupObjectType.DeviceInfo_type);
        }

        #region NVR setting
        /// <summary>
        /// NVR 정보를 입력한다.
        /// </summary>
        /// <param name="nvr">NVR 정보</param>
        public void SetNvr(Nvr nvr)
        {
            // 9 is the fixed uid this class uses for the NVR; SetRegisterDevice points new
            // devices' parent_p_uid at it.
            VNP_NVR nvrObject = this.main.GetObject(9) as VNP_NVR;
            // Only name and description are compared and written. If both match the stored text
            // exactly (ordinal, case-sensitive), the method returns without sending a change.
            if (ObjectByteArrayConverter.ByteArrayToString(nvrObject.name).Equals(nvr.name) &&
                ObjectByteArrayConverter.ByteArrayToString(nvrObject.description).Equals(nvr.description))
            {
                return;
            }

            nvrObject.name = ObjectByteArrayConverter.StringToByte(nvr.name);
            nvrObject.description = ObjectByteArrayConverter.StringToByte(nvr.description);

            // The new name and description are sent through ChangeNiwObject with code 16; the
            // other NVR fields are whatever the object from GetObject held.
            this.main.ChangeNiwObject<VNP_NVR>(nvrObject, 16);
        }
        #endregion

        #region 장비 정보
        /// <summary>
        /// 장비 정보를 변경할때 기존과 동일한지 확인한다.
        /// </summary>
        /// <param name="device">장비 정보</param>
        /// <returns>장비의 상태</returns>
        public DeviceSetup CheckDeviceInfo(SETUP_UI.Common.Structs.Device device)
        {
            // The edited device is matched to the stored one by uid. The comparison below covers
            // 13 fields, and any single difference leads to one of the three change results.
            VNP_DEVICE d1 = this.main.GetObject(device.uid) as VNP_DEVICE;

            // 장비의 상태를 확인 하여 현재와 동일하면 삽입을 하지 않는다.
            if (ObjectByteArrayConverter.ByteArrayToString(d1.name).Equals(device.name) &&
                ObjectByteArrayConverter.ByteArrayToString(d1.description).Equals(device.description) &&
                d1.addr_type == device.addr_type &&
                ObjectByteArrayConverter.ByteArrayToString(d1.address).Equals(device.address) &&
                d1.device_port == device.device_port &&
                d1.http_port == device.http_port &&
                ObjectByteArrayConverter.ByteArrayToString(d1.user_id).Equals(device.user_id) &&
                ObjectByteArrayConverter.ByteArrayToString(d1.password).Equals(device.password) &&
                ObjectByteArrayConverter.ByteArrayToString(d1.ddns_id).Equals(device.ddns_id) &&
                d1.reconnect == device.reconnect &&
                ObjectByteArrayConverter.ByteArrayToString(d1.mac_addr).Equals(device.mac_addr) &&
                ObjectByteArrayConverter.ByteArrayToString(d1.model_name).Equals(device.model_name) &&
                d1.protocol_type == device.protocol_type)
            {
                // All 13 compared fields match, so the caller has nothing to write. String
                // comparisons are ordinal and case-sensitive, and a null field in the edited
                // device counts as a difference because Equals is called on the stored text.
                return DeviceSetup.DEVICE_SETTING_SAME;
            }
            else
            {
                // Example: stored MAC A, model X. Edited MAC A, model Y gives MODEL_INFO_CHANGE.
                // Edited MAC B gives DEVICE_CHANGE whatever the model. MAC A and model X with
                // http_port changed from 80 to 8080 gives DEVICE_INFO_CHANGE. An empty stored
                // model never yields MODEL_INFO_CHANGE, so filling it in for the first time falls
                // through to DEVICE_INFO_CHANGE.
                string str = ObjectByteArrayConverter.ByteArrayToString(d1.model_name);
                if (ObjectByteArrayConverter.ByteArrayToString(d1.mac_addr).Equals(device.mac_addr) &&
                    str.Length > 0 &&
                    str != device.model_name)
                {
                    return DeviceSetup.MODEL_INFO_CHANGE;
                }
                else if (!ObjectByteArrayConverter.ByteArrayToString(d1.mac_addr).Equals(device.mac_addr))
                {
                    return DeviceSetup.DEVICE_CHANGE;
                }
                else
                {
                    return DeviceSetup.DEVICE_INFO_CHANGE;
                }
            }
        }

        /// <summary>
        /// 장비 정보를 설정한다.
        /// </summary>
        /// <param name="device">장비정보</param>
        public void SetDeviceInfo(SETUP_UI.Common.Structs.Device device)
        {
            // Only uid, type, depth_p and parent_p_uid come from the stored device, which keeps
            // its identity and place in the tree. The rest comes from the edit, and fields set in
            // neither place stay at their defaults in d1.
            VNP_DEVICE beforeData = this.main.GetObject(device.uid) as VNP_DEVICE;
            VNP_DEVICE d1 = new VNP_DEVICE();
            d1.uid = beforeData.uid;
            d1.type = beforeData.type;
            d1.depth_p = beforeData.depth_p;
            d1.parent_p_uid = beforeData.parent_p_uid;
            d1.name = ObjectByteArrayConverter.StringToByte(device.name);
            d1.description = ObjectByteArrayConverter.StringToByte(device.description);
            d1.addr_type = device.addr_type;
            d1.address = ObjectByteArrayConverter.StringToByte(device.address);
            // A device port of 80 is replaced by 4520 before saving; any other value, for example
            // 8000, is kept as entered.
            d1.device_port = device.device_port == 80 ? (uint)4520 : device.device_port;
            d1.protocol_type = device.protocol_type;
            d1.http_port = device.http_port;
            d1.user_id = ObjectByteArrayConverter.StringToByte(device.user_id);
            d1.password = ObjectByteArrayConverter.StringToByte(device.password);
            d1.ddns_id = ObjectByteArrayConverter.StringToByte(device.ddns_id);
            d1.reconnect = device.reconnect;
            d1.mac_addr = ObjectByteArrayConverter.StringToByte(device.mac_addr);
            d1.model_name = ObjectByteArrayConverter.StringToByte(device.model_name);

            // No sameness check happens here; CheckDeviceInfo is the separate comparison. The
            // whole new object goes to ChangeNiwObject with code 21, while SetNvr uses 16.
            this.main.ChangeNiwObject<VNP_DEVICE>(d1, 21);
        }

        #endregion

        #region 카메라 정보
        /// <summary>
        /// 카메라 정보를 설정한다.
        /// </summary>
        /// <param name="camera">카메라 정보</param>
        public void SetCameraInfo(CameraInfo camera)
        {
            // SingleOrDefault throws InvalidOperationException if more than one camera shares the
            // uid, and yields null if none does.
            VNP_CAMERA before = this.main.CameraList.Where(i => i.uid == camera.uid).SingleOrDefault() as VNP_CAMERA;
            VNP_CAMERA camera2 = new VNP_CAMERA();
            // Only name, description and the three video source selections are compared. If none
            // of them changed, nothing is sent and camera2 is discarded.
            if (ObjectByteArrayConverter.ByteArrayToString(before.name).Equals(camera.name) &&
                ObjectByteArrayConverter.ByteArrayToString(before.description).Equals(camera.description) &&
                before.live_video_source == camera.live_video_source &&
                before.live_video_source2 == camera.live_video_source2 &&
                before.record_video_source == camera.record_video_source)
            {
                return;
            }

            // Identity and tree position (uid, type, depth_l, parent_l_uid) are copied from the
            // stored camera so the change targets the same node. Fields not assigned here are left
            // at their defaults in camera2.
            camera2.uid = before.uid;
            camera2.type = before.type;
            camera2.depth_l = before.depth_l;
            camera2.parent_l_uid = before.parent_l_uid;
            camera2.name = ObjectByteArrayConverter.StringToByte(camera.name);
            camera2.description = ObjectByteArrayConverter.StringToByte(camera.description);
            camera2.live_video_source = camera.live_video_source;
            camera2.live_video_source2 = camera.live_video_source2;
            camera2.record_video_source = camera.record_video_source;

            // Cameras are updated through Dataman_ChangeObject with CameraInfoChange_type, unlike
            // the NVR and device edits, which go through ChangeNiwObject with a numeric code.
            this.main.Dataman_ChangeObject(camera2, SetupObjectType.CameraInfoChange_type);
        }

        /// <summary>
        /// 카메라 영상에 대한 정보
        /// </summary>
        /// <param name="cameraUid">카메라 id</param>
        public void GetCameraVideoInfo1(uint cameraUid)
        {
        }

        /// <summary>
        /// 카메라 영상에 대한 정보
        /// </summary>
        /// <param name="cameraUid">카메라 id</param>
        public void GetCameraVideoInfo2(uint cameraUid)
        {
        }

        /// <summary>
        /// 카메라 영상에 대한 정보
        /// </summary>
        /// <param name="cameraUid">카메라 id</param>
        public void GetCameraVideoInfo3(uint cameraUid)
        {
        }

        #endregion

        private class Nested
        {
            /// <summary>
            /// Created by the runtime when Nested's static field is first initialized, once per
            /// application domain. This is the object that Instance returns to every caller.
            /// </summary>
            internal static readonly RegisterSystem instance = new RegisterSystem();

            /// <summary>
            /// Private so that Nested itself is never instantiated; it exists only to hold the
            /// instance field.
            /// </summary>
            private Nested()
            {
            }
        }
    }
}

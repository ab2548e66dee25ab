using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.IManager;

namespace DllStrgSystemMan
{
    /// <summary>
    /// The dispatcher of StrgSystemMan: requests, responses and events that reach it through its
    /// inputs and sinks go to the Req_*, Req2_*, Res_* and Evt_* handlers.
    /// </summary>
    public partial class StrgSystemMan
    {
        /// <summary>
        /// Commands not listed, and REQ_GET with other sub-commands, return NV_E_FAIL and send no
        /// response.
        /// </summary>
        public override int Request(RequestObj ReqObj)
        {
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.REQ_SERVICE_START:
                    return Req_ServiceStart(ReqObj);
                case REQ_TYPE.REQ_SERVICE_STOP:
                    return Req_ServiceStop(ReqObj);
                case REQ_TYPE.REQ_SERVICE_RESTART:
                case REQ_TYPE.REQ_SERVICE_FORCE_RESTART:
                case REQ_TYPE.REQ_RESTART_SERVICE:
                    return Req_ServiceRestart(ReqObj);
                case REQ_TYPE.REQ_SYSTEM_RESTART:
                    return Req_SystemRestart(ReqObj);
                case REQ_TYPE.SHUT_DOWN:
                    return Req_SystemShutDown(ReqObj);
                case REQ_TYPE.REQ_SYSTEM_INIT:
                    return Req_SystemInit(ReqObj);
                case REQ_TYPE.RITS_INIT_CFG_WITH_RESPONSE:  // the master's system init (018) waits for this answer
                    return OnResponseEx(ReqObj);
                case REQ_TYPE.REQ_STORAGE_CONNECT:
                case REQ_TYPE.REQ_REGISTER_STORAGE:
                    return Req_StorageConnect(ReqObj);
                case REQ_TYPE.CONNECT_DEVICE:       // the master's device connect and reconnect (018) register the device here
                case REQ_TYPE.RECONNECT_DEVICE:
                    // Rewritten before the handler runs, so the handler and its response carry
                    // REQ_DEV_REGIST and not the connect or reconnect command.
                    ReqObj.m_nCommand = REQ_TYPE.REQ_DEV_REGIST;
                    return Req_DeviceConnect(ReqObj);
                case REQ_TYPE.REQ_DEV_REGIST:
                case REQ_TYPE.REQ_DEV_AUTO_REGIST:
                case REQ_TYPE.REQ_DEV_UPDATE:
                    return Req_DeviceConnect(ReqObj);
                case REQ_TYPE.REQ_DEV_REMOVE:
                    return Req_DeviceDisConnect(ReqObj);
                case REQ_TYPE.REQ_ADD:
                    // REQ_ADD with the device-connect sub-command is a device registration; any
                    // other sub-command adds an object.
                    if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Device_Connect)
                        return Req_DeviceConnect(ReqObj);
                    return Req_AddObject(ReqObj);
                case REQ_TYPE.REQ_DEL:
                    // A StorageServer as first data item is checked before the sub-command, so it
                    // always means a storage disconnect. The count check covers an empty list.
                    if (ReqObj.m_lstData.Count > 0 && ReqObj.m_lstData[0] is StorageServer)
                        return Req_StorageDisConnect(ReqObj);
                    if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Device_Connect)
                        return Req_DeviceDisConnect(ReqObj);
                    return Req_DeleteObject(ReqObj);
                case REQ_TYPE.DISCONNECT_TO_UNIT:
                    return Req_StorageDisConnect(ReqObj);
                case REQ_TYPE.REQ_USER_AUTHENTIC:
                case REQ_TYPE.LOGIN:
                case REQ_TYPE.C_REQ_TYPE_CHECK_ID:
                    return Req_ClientLogin(ReqObj);
                case REQ_TYPE.REQ_SYSTEM_LOGON:
                    return Req_WindowsLogon(ReqObj);
                case REQ_TYPE.REQ_GET:
                    // Only these two sub-commands are served for REQ_GET.
                    if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Storage_DiskAlloc)
                        return PushRequestWait(ReqObj);
                    if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Video_Info)
                        return Req2_VideoInfo(ReqObj);
                    break;
                case REQ_TYPE.REQ_MEDIA_OPEN:
                    return Req_MediaOpen(ReqObj);
                case REQ_TYPE.REQ_MEDIA_CLOSE:
                    return Req_MediaClose(ReqObj);
                case REQ_TYPE.REQ_MEDIA_CONTROL:
                case REQ_TYPE.C_REQ_TYPE_MEDIA_CONTROL:
                    return Req_MediaControl(ReqObj);
                case REQ_TYPE.CTL_MD_TALK:
                case REQ_TYPE.C_REQ_TYPE_TALK_CONTROL:
                    return Req_MediaTalk(ReqObj);
                case REQ_TYPE.REQ_MANUAL_RECORD:
                case REQ_TYPE.C_REQ_TYPE_RECORD:
                case REQ_TYPE.C_REQ_TYPE_OVERLAPTRACK_SEARCH:
                    return Req_ManualRecord(ReqObj);
                case REQ_TYPE.SEARCH_CALENDAR:
                case REQ_TYPE.SEARCH_TIMERECORD:
                case REQ_TYPE.BACKUP_CALCULATE:
                case REQ_TYPE.BACKUP_MANUAL:
                case REQ_TYPE.BACKUP_CANCEL:
                case REQ_TYPE.AUTO_DISK_DISTRIBUTE:
                    // Day and time (and event) searches, the manual backup of the recordings and the
                    // cameras' record disks: the record manager.
                    return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
                case REQ_TYPE.STORAGE_AUTOSCAN:
                case REQ_TYPE.DEVICE_AUTOSCAN:
                case REQ_TYPE.DEVICE_IPINSTALL:
                    // This storage holds no scanner nor IP installer of servers and devices: a scan finds
                    // nothing, no device takes an IP install.
                    ReqObj.m_nResCode = ReqObj.m_nCommand == REQ_TYPE.DEVICE_IPINSTALL ? RES_CODE.NOT_FOUND_DEV_RES : RES_CODE.RES_OK;
                    return OnResponseEx(ReqObj);
                case REQ_TYPE.REQ_SW_UPLOAD:
                    return Req_SwUpload(ReqObj);
                case REQ_TYPE.REQ_CONFIG_IMPORT:
                case REQ_TYPE.RITS_IMPORT_CFG:      // the master's imported settings (018)
                    return Req_ConfigImport(ReqObj);
                case REQ_TYPE.REQ_CONFIG_EXPORT:
                    return Req_ConfigExport(ReqObj);
                case REQ_TYPE.REQ_SEND_EMAIL:
                    return Req_SendEmail(ReqObj);
                case REQ_TYPE.REQ_EMAIL_TEST:
                    return Req_EmailTest(ReqObj);
                case REQ_TYPE.SEARCH_TIME_SERVER:
                    return Req_GetInternetTime(ReqObj);
                case REQ_TYPE.REQ_DDNS_TEST:
                    return Req_DdnsTest(ReqObj);
                case REQ_TYPE.C_REQ_TYPE_HEART_BEAT:
                    return Req_HeartBeat(ReqObj);
                case REQ_TYPE.NETWORK_SET:
                    // Goes to the same NTP client handler that SUB_RT_TIMEZONE reaches after its
                    // rewrite.
                    return Req2_StorageNTPClientInfo(ReqObj);
                case REQ_TYPE.REQ_SET:
                case REQ_TYPE.REQ_UPD_STORAGE:
                case REQ_TYPE.UPDATE_OBJECT:        // the master's unit changes (018)
                case REQ_TYPE.REQ_UPDATE_UNIT:
                    return Req2_UpdateObject(ReqObj);
                case REQ_TYPE.REQ_MEDIA_PTZ_CTL:
                case REQ_TYPE.C_REQ_TYPE_ALARM_OUT:
                case REQ_TYPE.C_REQ_TYPE_EXTERNAL_CONTROL:
                case REQ_TYPE.C_REQ_TYPE_GET_EXTERNAL_CAPABILITY:
                case REQ_TYPE.C_REQ_TYPE_GET_DAY_NIGHT_INFO:
                case REQ_TYPE.C_REQ_TYPE_SET_DAY_NIGHT_INFO:
                case REQ_TYPE.C_REQ_TYPE_GET_IV_RULE:
                case REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS:
                case REQ_TYPE.C_REQ_TYPE_SET_PTZ_POS:
                case REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS_SPEED:
                case REQ_TYPE.C_REQ_TYPE_SET_PTZ_POS_SPEED:
                    return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
            }

            return (int)NVR_ERR.NV_E_FAIL;
        }

        /// <summary>
        /// Setting changes sent by the master (sub-commands UPD_*) to the Req2_* handler of each.
        /// </summary>
        protected int Req2_UpdateObject(RequestObj ReqObj)
        {
            switch (ReqObj.m_nSubCommand)
            {
                case SUB_REQ_TYPE.UPD_DEVICE_MAC:
                    return Req2_DeviceMacAddr(ReqObj);
                case SUB_REQ_TYPE.UPD_DISK:
                    return Req2_StorageDiskAlloc(ReqObj);
                case SUB_REQ_TYPE.UPD_RECORD:
                    return Req2_StorageRecord(ReqObj);
                case SUB_REQ_TYPE.UPD_BACKUP_COMMON:
                    return Req2_StorageBackupCommon(ReqObj);
                case SUB_REQ_TYPE.UPD_SCHEDULE_REMOTE_BACKUP_COMMON:
                    return Req2_StorageScheduleRemoteBackupCommon(ReqObj);
                case SUB_REQ_TYPE.UPD_STORAGE:
                case SUB_REQ_TYPE.UPD_SERVER:
                case SUB_REQ_TYPE.SUB_RT_STORAGE_ETC:   // the master's network setting (018)
                    return Req2_StorageNetwork(ReqObj);
                case SUB_REQ_TYPE.UPD_DDNS:
                    return Req2_StorageDdns(ReqObj);
                case SUB_REQ_TYPE.UPD_CAMERA_ACTIVATE:
                    return Req2_CameraActivate(ReqObj);
                case SUB_REQ_TYPE.UPD_SYSTEM_SETTING:
                    return Req2_SystemSetting(ReqObj);
                case SUB_REQ_TYPE.UPD_VIDEO_INFO:
                    return Req2_VideoInfo(ReqObj);
                case SUB_REQ_TYPE.NTP_BAK:
                case SUB_REQ_TYPE.REMOTE_DO_NTP_SEVRER:
                    return Req2_StorageNTPClientInfo(ReqObj);
                case SUB_REQ_TYPE.SUB_RT_TIMEZONE:  // the master's time setting (018): the NTP client's setting
                    // Rewritten so the NTP handler sees the same command pair as a direct
                    // NETWORK_SET with REMOTE_DO_NTP_SEVRER.
                    ReqObj.m_nCommand = REQ_TYPE.NETWORK_SET;
                    ReqObj.m_nSubCommand = SUB_REQ_TYPE.REMOTE_DO_NTP_SEVRER;
                    return Req2_StorageNTPClientInfo(ReqObj);
            }

            // Checked only after the sub-commands above. Backup schedules are routed by the type
            // of the first data item, not by sub-command.
            if (ReqObj.m_lstData.Count > 0 && ReqObj.m_lstData[0] is BackupSchedule)
                return Req2_BackupSchedule(ReqObj);

            // Other setting changes (cameras, devices, users) are added to the object list and
            // passed on like an added object.
            return Req_AddObject(ReqObj);
        }

        /// <summary>
        /// The system setting of the local storage (Windows logon account and the rest of
        /// SystemCfg) is kept and passed to the record manager.
        /// </summary>
        protected int Req2_SystemSetting(RequestObj ReqObj)
        {
            // An exact type match, so a subclass of StorageServer is refused as well as an empty
            // list.
            if (ReqObj.m_lstData.Count == 0 || ReqObj.m_lstData[0].GetType() != typeof(StorageServer))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            StorageServer storageNew = (StorageServer)ReqObj.m_lstData[0];
            StorageServer storageCurr = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            // Only m_SystemCfg is copied into the held local storage. If the local storage is not
            // in the object center, nothing is kept, but the request still goes on below.
            if (storageCurr != null)
            {
                storageCurr.m_SystemCfg = storageNew.m_SystemCfg;
                m_ObjCenter.UpdateObject(storageCurr);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        /// <summary>
        /// The answer to a request: the last requestor is taken off the stack and the request goes
        /// back to the manager of that type. -1 when nobody waits for it.
        /// </summary>
        public int OnResponseEx(RequestObj ResObj)
        {
            MAN_TYPE nManType = MAN_TYPE.NONE;
            uint nSeqID = 0;
            // Each call takes one requestor off the stack, so a request must be answered once per
            // requestor pushed.
            if (ResObj.PopRequestor(ref nManType, ref nSeqID) < 0)
                return -1;

            IManInputSink InputSink = GetInputSink(nManType);
            if (InputSink == null)
                return -1;

            return InputSink.OnResponse(ResObj);
        }

        protected int Res_DeviceConnect(RequestObj ResObj)
        {
            foreach (BaseObj Obj in ResObj.m_lstData)
            {
                Unit unit = Obj as Unit;
                // Only units the object center already holds are updated; unknown units in the
                // response are not added.
                if (unit != null && m_ObjCenter.GetUnitWithUID(unit.m_nUID) != null)
                    m_ObjCenter.UpdateObject(unit);
            }
            return OnResponseEx(ResObj);
        }

        protected int Res_UpdateObject(RequestObj ResObj)
        {
            return OnResponseEx(ResObj);
        }

        public override int OnEvent(EventObj EvtObj)
        {
            switch (EvtObj.m_nCommand)
            {
                case EVENT_TYPE.EVT_DEVICE_CONNECTED:
                case EVENT_TYPE.DEVICE_CONNECT:
                    return Evt_DeviceConnect(EvtObj);
                case EVENT_TYPE.EVT_DEVICE_DISCONNECTED:
                case EVENT_TYPE.DEVICE_DISCONNECT:
                    return Evt_DeviceDisConnect(EvtObj);
                case EVENT_TYPE.MOTION_DETECT:
                    return Evt_MotionDetect(EvtObj);
                case EVENT_TYPE.AUDIO_DETECT:
                    return Evt_AudioDetect(EvtObj);
                case EVENT_TYPE.FACE_DETECTION_OCCUR:
                    return Evt_FaceDetect(EvtObj);
                case EVENT_TYPE.VIDEO_LOSS:
                    return Evt_VideoLoss(EvtObj);
                case EVENT_TYPE.ALARM_IN:
                    return Evt_AlarmIn(EvtObj);
                case EVENT_TYPE.ALARM_OUT:
                    return Evt_AlarmOut(EvtObj);
                case EVENT_TYPE.IV_DETECT:
                    return Evt_IntelliVideo(EvtObj);
                case EVENT_TYPE.RECORD_START:
                case EVENT_TYPE.RECORD_STOP:
                case EVENT_TYPE.RECORD_FAIL:
                case EVENT_TYPE.DISK_FULL:
                case EVENT_TYPE.DISK_FAIL:
                    return Evt_Record(EvtObj);
                case EVENT_TYPE.EVT_PROXY_CLOSED:
                case EVENT_TYPE.MEDIA_ACCESS_ERROR:
                case EVENT_TYPE.CODEC_CHANGE:
                    // These media events go to the media provider and are not passed on through
                    // OnEventEx.
                    return m_MedProvider.Evt_MediaEvent(EvtObj);
            }

            return OnEventEx(EvtObj, null);
        }

        public override int OnMedia(MediaObj MedObj)
        {
            return m_MedProvider.OnMedia(MedObj);
        }

        /// <summary>
        /// Fills in what this machine knows of itself: network settings (defaults when the
        /// storage has none yet), the NIC list of the operating system, its model and version.
        /// </summary>
        public int GetSystemInfo(ref StorageServer storage)
        {
            // With fewer than two NIC entries, the network info is reset to the SNS_SF000
            // defaults.
            if (storage.m_NetworkInfo.m_lstNicInfo.Count < 2)
            {
                storage.m_NetworkInfo.Initialize(MODEL_TYPE.SNS_SF000);
            }

            List<NicInfo> lstNicInfo = new List<NicInfo>();
            _SystemInfo.GetNicInfoList(ref lstNicInfo);
            storage.m_SystemCfg.m_lstNicInfo = lstNicInfo;
            storage.m_strModel = NVRUtil.GetModelName();
            // Drops the first 10 characters, the length of "Version : ". For example, "Version :
            // 1.2.3" gives "1.2.3". A shorter string throws.
            storage.m_strVersion = NVRUtil.GetVersion().Substring(10);     // without "Version : "

            return (int)NVR_ERR.NV_S_OK;
        }
    }
}

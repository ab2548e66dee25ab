/*
 * Handles taking units offline and exporting the recorder's configuration. Disconnect requests are
 * built here, routed to the owning storage server and passed to RequestToRemoting. The handlers
 * for the replies set the status of each affected unit to NONE in the shared object list and raise
 * DISCONNECTED events. A SAFE_FAILBACK request also signals m_hDeviceDisconnectDoneEvent on every
 * exit path. UpdateCameraWithConnection merges a camera's stored settings into another camera
 * object. ExportNVRConfig runs under lockSysMan: it writes a set of ini files into the export
 * folder, compresses them into one archive, deletes the ini files and returns the archive path in
 * the request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.IO;
using System.Management;
using NiwLib.NiwInfo;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using System.Net.NetworkInformation;


namespace DllMstrSysMan
{
    partial class SystemControl
    {
        /// <summary>
        /// Copies identity, hierarchy, recording and video-source settings from source into target,
        /// then works out target's status from the connection state, the model type and whether
        /// video is on. The result is always SUCCESS, even when the source UID is not valid.
        /// </summary>
        private RET_TYPE UpdateCameraWithConnection(Camera source, Camera target, bool bConnected)
        {
            // A UID of zero is treated as not valid, so target keeps its own UID and only a debug
            // line is written.
            if ( source.m_nUID > 0)
                target.m_nUID = source.m_nUID;
            else
                NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, string.Format("UpdateCameraWithConnection Source UID is Invalid! source_UID[{0}] target_UID[{1}] Name[{2}] Status[{3}] ###", source.m_nUID, target.m_byteOID, source.m_strName, source.m_nStatus));

            target.m_nDepthL = source.m_nDepthL;
            target.m_nDepthP = source.m_nDepthP;
            target.m_nParentLID = source.m_nParentLID;
            target.m_nParentPID = source.m_nParentPID;
            target.m_strDescription = source.m_strDescription;

            // Status rules: when connected, the source's status flags are added. On LITE_ARM
            // models the source flags are added even while disconnected, but IDLE and FAILED are
            // then taken away. On all other models a disconnected camera is set to NONE.
            if (bConnected == true)
                target.AddUnitStatus(source.m_nStatus);
            else if (m_ModelType == MODEL_TYPE.LITE_ARM)
            {
                target.AddUnitStatus(source.m_nStatus);
                target.SubtractUnitStatus((int)UNIT_STATUS.IDLE);
                target.SubtractUnitStatus((int)UNIT_STATUS.FAILED);
            }
            else
                target.SetUnitStatus((int)UNIT_STATUS.NONE);

            // This must come after the status step above, because turning the picture off on the
            // next line overrides whatever status was just worked out.
            target.m_bVideoOn = source.m_bVideoOn;

            if (target.m_bVideoOn == Common_DEF.PICTURE_OFF)
                target.SetUnitStatus((int)UNIT_STATUS.NONE);

            // Masking with AUDIO_OUT and testing for at least AUDIO_OUT is true only when the
            // capability bit is set. Audio therefore stays on only if the target can output audio
            // and the source asked for it; in every other case it is forced off.
            if ( (((int)target.m_nUnitCap) & ( (int)CAMERA_CAP.AUDIO_OUT) ) >= (int)CAMERA_CAP.AUDIO_OUT &&  
                source.m_bAudioOn == Common_DEF.AUDIO_ON)
                target.m_bAudioOn = Common_DEF.AUDIO_ON;
            else
                target.m_bAudioOn = Common_DEF.AUDIO_OFF;

            target.m_bCovert = source.m_bCovert;
            target.m_bAudioRecOn = source.m_bAudioRecOn; 
            // The recording fields are copied one by one into target's existing m_Record rather
            // than replacing the record object.
            target.m_Record.m_nScheduleUID = source.m_Record.m_nScheduleUID;
            target.m_Record.m_nRecType = source.m_Record.m_nRecType;
            target.m_Record.m_nMotionPreRecTime = source.m_Record.m_nMotionPreRecTime;
            target.m_Record.m_nMotionPostRecTime = source.m_Record.m_nMotionPostRecTime;
            target.m_Record.m_nAlarmPreRecTime = source.m_Record.m_nAlarmPreRecTime;
            target.m_Record.m_nAlarmPostRecTime = source.m_Record.m_nAlarmPostRecTime;
            target.m_Record.m_nVlossPreRecTime = source.m_Record.m_nVlossPreRecTime;
            target.m_Record.m_nVlossPostRecTime = source.m_Record.m_nVlossPostRecTime;
            target.m_Record.m_nAudioPreRecTime = source.m_Record.m_nAudioPreRecTime;
            target.m_Record.m_nAudioPostRecTime = source.m_Record.m_nAudioPostRecTime;
            target.m_Record.m_nIVPreRecTime = source.m_Record.m_nIVPreRecTime;
            target.m_Record.m_nIVPostRecTime = source.m_Record.m_nIVPostRecTime;
            target.m_Record.m_NormalRecFrameType = source.m_Record.m_NormalRecFrameType;
            target.m_Record.m_NormalRecFPS = source.m_Record.m_NormalRecFPS;
            target.m_Record.m_EventRecFrameType = source.m_Record.m_EventRecFrameType;
            target.m_Record.m_EventRecFPS = source.m_Record.m_EventRecFPS;
            target.m_Record.m_NormalMaxRecFrameType = source.m_Record.m_NormalMaxRecFrameType;
            target.m_Record.m_NormalMaxRecFPS = source.m_Record.m_NormalMaxRecFPS;
            target.m_Record.m_EventMaxRecFrameType = source.m_Record.m_EventMaxRecFrameType;
            target.m_Record.m_EventMaxRecFPS = source.m_Record.m_EventMaxRecFPS;
            target.m_Record.m_RecDisk = source.m_Record.m_RecDisk;
            target.m_Record.m_CurrRecDisk = source.m_Record.m_CurrRecDisk;
            target.m_lstLinkedAlarmInUID = source.m_lstLinkedAlarmInUID;
            target.m_nEventDuration = source.m_nEventDuration;
            target.m_nVideoSourceCount = source.m_nVideoSourceCount;
            target.m_LiveVideoSource = source.m_LiveVideoSource;
            target.m_LiveVideoSource2 = source.m_LiveVideoSource2;
            target.m_RecordVideoSource = source.m_RecordVideoSource;
            target.m_nLiveVideoSourceUID = source.m_nLiveVideoSourceUID;
            target.m_nLiveVideoSource2UID = source.m_nLiveVideoSource2UID;
            target.m_nRecordVideoSourceUID = source.m_nRecordVideoSourceUID;
            target.m_NormalCamResolution = source.m_NormalCamResolution;
            target.m_NormalCamQuality = source.m_NormalCamQuality;
            target.m_NormalCamFrameRate = source.m_NormalCamFrameRate;
            target.m_bActivated = source.m_bActivated;
            target.m_nActivationIndex = source.m_nActivationIndex;
            target.m_nScheduleRemoteBackupUID = source.m_nScheduleRemoteBackupUID;
            target.m_Record.m_nAutoRemoveDay = source.m_Record.m_nAutoRemoveDay;

            // The name is taken over only for a camera with a single video source; with two or
            // more sources, target keeps its own name.
            if (source.m_nVideoSourceCount == 1)
            {
                target.m_strName = source.m_strName;
            }
            target.m_Record.m_RemovedRecDisk = source.m_Record.m_RemovedRecDisk;
            target.m_Record.m_nRemovedScheduleUID = source.m_Record.m_nRemovedScheduleUID;

            return RET_TYPE.SUCCESS;
        }


        /// <summary>
        /// Starts a disconnect for the unit whose UID is in the first payload item. The request is
        /// sent with the registered object from the object list, not the object the caller
        /// supplied.
        /// </summary>
        private RET_TYPE DisconnectToUnit(RequestObj reqObj)
        {
            Unit target = GetUnitFromObjlist(((Unit)reqObj.m_lstData[0]).m_nUID);

            // An unknown UID is answered with NOT_FOUND before anything is sent.
            if (target == null)
            {
                reqObj.m_nResCode = RES_CODE.NOT_FOUND;
                return RET_TYPE.FAILURE;
            }

            // Routing: a storage server is addressed by its own UID, and the four line-device
            // types are addressed by their parent storage. Any other type leaves m_nStorageUID as
            // the caller set it.
            if (target.m_nType == UNIT_TYPE.STORAGE)
                reqObj.m_nStorageUID = target.m_nUID;
            else if (target.m_nType == UNIT_TYPE.VLINE ||
                target.m_nType == UNIT_TYPE.HDMI || 
                target.m_nType == UNIT_TYPE.VGA ||
                target.m_nType == UNIT_TYPE.USB)
                reqObj.m_nStorageUID = target.m_nParentPID;

            // The payload is replaced, so exactly one item is sent: the registered unit.
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(target);

            if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)
                return RET_TYPE.FAILURE;

            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Disconnects a device whose UID arrives in m_nParam instead of the payload. It fails
        /// quietly, with no result code, when the UID is unknown or the unit is not a Device.
        /// </summary>
        private RET_TYPE DisconnectDeviceAfterRegister(RequestObj reqObj)
        {
            Device target = GetUnitFromObjlist((uint)reqObj.m_nParam) as Device;
            if (target == null)
            {
                return RET_TYPE.FAILURE;
            }

            return DisconnetDevice(target, SUB_REQ_TYPE.UNKNOWN);
        }

        /// <summary>
        /// Builds a new DISCONNECT_TO_UNIT request with a fresh sequence ID from the system manager
        /// and routes it to the device's parent storage. The caller's sub-request type is kept so
        /// the reply handler can act on it.
        /// </summary>
        private RET_TYPE DisconnetDevice(Device device, SUB_REQ_TYPE subReq)
        {
            RequestObj newReqObj = new RequestObj();
            newReqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            newReqObj.m_nStorageUID = device.m_nParentPID;
            newReqObj.m_nCommand = REQ_TYPE.DISCONNECT_TO_UNIT;
            newReqObj.m_nSubCommand = subReq;
            newReqObj.m_lstData.Add(device);

            if (RequestToRemoting(newReqObj) != RET_TYPE.SUCCESS)
                return RET_TYPE.FAILURE;

            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Handles the reply for a single unit: it clears the unit's status and then applies
        /// picture-off and NONE to the unit's whole family.
        /// </summary>
        private RET_TYPE OnDisconnectUnit(RequestObj reqObj)
        {
            Unit target = GetUnitFromObjlist(((Unit)reqObj.m_lstData[0]).m_nUID);

            if (target == null)
            {
                return RET_TYPE.FAILURE;
            }

            target.SetUnitStatus((int)UNIT_STATUS.NONE);

            // The request is marked as a response only when it came from DISCONNECT_TO_UNIT; other
            // commands keep their sub-command.
            if (reqObj.m_nCommand == REQ_TYPE.DISCONNECT_TO_UNIT)
                reqObj.m_nSubCommand = SUB_REQ_TYPE.RESPONSE;

            UpdateUnitFamilyWithResponse(reqObj, ref target, Common_DEF.PICTURE_OFF, false, UNIT_STATUS.NONE);

            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Handles a device disconnect reply. Every unit in the device's family is set to NONE and
        /// written back to the object list, and then one DISCONNECTED event is sent for the whole
        /// list.
        /// </summary>
        private RET_TYPE OnDisconnectDevice(RequestObj reqObj)
        {
            // The original sub-request is saved first because the request object is overwritten
            // with RESPONSE below, while the SAFE_FAILBACK and CURR_POSITION_SEARCH checks need
            // the value the caller sent.
            SUB_REQ_TYPE subReqType = reqObj.m_nSubCommand;
            reqObj.m_nSubCommand = SUB_REQ_TYPE.RESPONSE;

            List<BaseObj> lstBaseObj = new List<BaseObj>();
            List<Unit> lstUnit = new List<Unit>();

            GetDeviceFamilyFromObjlist(ref lstUnit, ((Unit)reqObj.m_lstData[0]).m_nUID);
            for (int i = 0; i < lstUnit.Count; i++)
            {
                lstUnit[i].SetUnitStatus((int)UNIT_STATUS.NONE);
                // The lock is taken for each unit rather than for the whole loop. If one
                // write-back fails, units that were updated before it stay at NONE in the object
                // list, and FAIL_TO_CHECK is reported.
                lock (lockObjList)
                {
                    if (UpdateUnitToObjlist(lstUnit[i]) != RET_TYPE.SUCCESS)
                    {
                        reqObj.m_nResCode = RES_CODE.FAIL_TO_CHECK;
                        // Whoever is waiting on a SAFE_FAILBACK disconnect is signalled on each of
                        // the three exit paths, so the waiter is released on failure as well as on
                        // success.
                        if (subReqType == SUB_REQ_TYPE.SAFE_FAILBACK)
                        {
                            m_hDeviceDisconnectDoneEvent.Set();
                        }
                        return RET_TYPE.FAILURE;
                    }
                }
                lstBaseObj.Add(lstUnit[i]);    
            }

            // For CURR_POSITION_SEARCH the event is skipped and only the statuses are updated; the
            // short-circuit means SendEventObjListWithResponse is not called at all.
            if (subReqType != SUB_REQ_TYPE.CURR_POSITION_SEARCH 
                && SendEventObjListWithResponse(reqObj, lstBaseObj, EVENT_TYPE.DISCONNECTED) != RET_TYPE.SUCCESS)
            {
                if (subReqType == SUB_REQ_TYPE.SAFE_FAILBACK)
                {
                    m_hDeviceDisconnectDoneEvent.Set();
                }
                return RET_TYPE.FAILURE;

            }
            if (subReqType == SUB_REQ_TYPE.SAFE_FAILBACK)
            {
                m_hDeviceDisconnectDoneEvent.Set();
            }

            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Handles a disconnect that arrives as an event rather than as a reply. An unknown UID is
        /// ignored and SUCCESS is still returned.
        /// </summary>
        private RET_TYPE OnEventDisconnectUnit(EventObj eventObj)
        {
            Unit target = GetUnitFromObjlist(eventObj.m_nUID);

            if (target != null)
            {
                UpdateUnitFamilyWithEvent(ref target, Common_DEF.PICTURE_OFF, false, UNIT_STATUS.NONE);
            }

            return RET_TYPE.SUCCESS;
        }

        private RET_TYPE ExportNVRConfig(RequestObj reqObj)
        {
            // The whole export runs under lockSysMan, so two exports cannot write the same ini
            // file names in the shared folder at the same time.
            lock (lockSysMan)
            {
                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 01 ###\n");			
                // The first payload item carries the requested archive name in, and receives the
                // stored archive path (m_strFileName2) on the way out.
                CfgExport cfgExport = reqObj.m_lstData[0] as CfgExport;

                StorageServer storageServer = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
                if (storageServer == null)
                {
                    return RET_TYPE.FAILURE;
                }

                // The export record is stamped with the local storage server's OID. Without a
                // local server, the export fails before any file is touched.
                cfgExport.m_byteOID = storageServer.m_byteOID;

				ArrayList fileList = new ArrayList();
				// Only the part after the last slash or backslash is kept. For example,
				// "D:\\out\\cfg.zip" gives "cfg.zip". A name with no separator stays whole,
				// because -1 + 1 is index 0.
				string fileName = cfgExport.m_strFileName.Substring(cfgExport.m_strFileName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);

                // Running on Linux: the folder is made with the system's separator (Mono creates "config\export\" literally).
                string strConfigPath = "config\\export\\".Replace('\\', Path.DirectorySeparatorChar);
				if (!Directory.Exists(strConfigPath))
				{
					Directory.CreateDirectory(strConfigPath);
				}

                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 02 ###\n");

                // The sections are written in a fixed order: hardware, recording, event, backup,
                // network, system. Each one appends its files to fileList. Any failure returns at
                // once, which skips the delete loop, so files already written stay in the folder.
                if (ExportHardwareCfg(strConfigPath, fileList) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.FAILURE;
                }

                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 03 ###\n");
                if (ExportRecordingCfg(strConfigPath, fileList) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.FAILURE;
                }

                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 04 ###\n");
                if (ExportEventCfg(strConfigPath, fileList) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.FAILURE;
                }

                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 05 ###\n");
                if (ExportBackupCfg(strConfigPath, fileList) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.FAILURE;
                }

                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 06 ###\n");
                if (ExportNetworkCfg(strConfigPath, fileList) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.FAILURE;
                }
                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 07 ###\n");
                if (ExportSystemCfg(strConfigPath, fileList) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.FAILURE;
                }
                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 08 ###\n");

                // The archive is written into the same export folder. Each fileList entry is a
                // pair: the full path first, then the bare file name.
                CompressCfgFiles(strConfigPath + fileName, fileList);
                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 09 ###\n");

                // The intermediate ini files are deleted by their bare names joined to the export
                // folder. A delete that fails is logged and does not stop the export.
                for (int i = 0; i < fileList.Count; i++)
                {
                    string[] arFile = (string[])fileList[i];

                    string strFileName = arFile[1];

                    try
                    {
                        File.Delete(strConfigPath + strFileName);
                    }
                    catch (Exception e)
                    {
                        CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, string.Format("### ExportNVRConfig [{0}] ###\n", e.Message));
                    }
                }
                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, "### ExportNVRConfig 10 ###\n");
                // The caller gets the relative path of the archive, made up of the export folder
                // and the bare file name.
                cfgExport.m_strFileName2 = strConfigPath + fileName;
            }

            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Writes Hardware.ini. It holds an NVR section for the local server, and then, for each
        /// line device, sections for the device and for its cameras, video profiles, alarm inputs
        /// and alarm outputs.
        /// </summary>
        private RET_TYPE ExportHardwareCfg(string strConfigPath, ArrayList fileList)
        {
            string strSection = "";

            try
            {
                // Any Hardware.ini left from an earlier export is removed first. A failed delete
                // is only logged, and writing goes on.
                File.Delete(strConfigPath + "Hardware.ini");
            }
            catch (Exception e)
            {
                CommonLib.Control.NVRUtil.OutputDebugString(DebugLevel.CURR_DEBUG_LEVEL, this, string.Format("### ExportHardwareCfg [{0}] ###\n", e.Message));
            }

            IniFile fileHardware = new IniFile(strConfigPath + "Hardware.ini");

            // The file is registered for compression and cleanup before the storage check below,
            // so the list holds it even when that check fails.
            fileList.Add(new string[] { strConfigPath + "Hardware.ini", "Hardware.ini" });

            StorageServer storageServer = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (storageServer == null)
            {
                return RET_TYPE.FAILURE;
            }

            fileHardware.IniWriteValue("NVR", "Name", storageServer.m_strName);
            fileHardware.IniWriteValue("NVR", "Description", storageServer.m_strDescription);


            List<Unit> lstLine = new List<Unit>();

            // Devices are collected in this type order: VLINE, HDMI, USB, VGA. A device's position
            // in lstLine becomes its DEVICE number.
            GetUnitListFromObjlist(ref lstLine, UNIT_TYPE.VLINE);
            GetUnitListFromObjlist(ref lstLine, UNIT_TYPE.HDMI);
            GetUnitListFromObjlist(ref lstLine, UNIT_TYPE.USB);
            GetUnitListFromObjlist(ref lstLine, UNIT_TYPE.VGA);

            for (int i = 0; i < lstLine.Count; i++)
            {
                Device device = lstLine[i] as Device;

                List<Unit> lstUnit = new List<Unit>();
                GetDeviceFamilyFromObjlist(ref lstUnit, device.m_nUID);

                // These are per-device counters: cameras so far, the number of the most recently
                // counted camera, video profiles, alarm inputs and alarm outputs. The video
                // counter is reset only per device, not per camera.
                int iChannelNum = 0;
                int iChannelNum2 = 0;
                int iChannelNum3 = 0;
                int iChannelNum4 = 0;
                int iChannelNum5 = 0;

                foreach (Unit unit in lstUnit)
                {
                    // The device itself is part of its own family, so its section is written while
                    // the family is being walked.
                    if (unit.m_nType == UNIT_TYPE.VLINE || unit.m_nType == UNIT_TYPE.USB || unit.m_nType == UNIT_TYPE.HDMI
						|| unit.m_nType == UNIT_TYPE.VGA
                        )
                    {
                        Device dev = unit as Device;

                        // For example, the third collected device gets the section "DEVICE 3".
                        strSection = string.Format("DEVICE {0}", i + 1);

                        fileHardware.IniWriteValue(strSection, "Name", dev.m_strName);
                        fileHardware.IniWriteValue(strSection, "Description", dev.m_strDescription);
                        fileHardware.IniWriteValue(strSection, "Type", ((int)dev.m_nType).ToString());

                        // ParentPOID is written as an empty string when the parent is not a known
                        // storage server.
                        StorageServer parentServer = GetUnitFromObjlist(dev.m_nParentPID) as StorageServer;
                        string strOID = "";

                        if (parentServer != null)
                        {
                            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, parentServer.m_byteOID);
                        }

                        fileHardware.IniWriteValue(strSection, "ParentPOID", strOID);
                        fileHardware.IniWriteValue(strSection, "DepthP", dev.m_nDepthP.ToString());

                        strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, dev.m_byteOID);
                        fileHardware.IniWriteValue(strSection, "OID", strOID);
                        fileHardware.IniWriteValue(strSection, "UnitCap", dev.m_nUnitCap.ToString());
                        fileHardware.IniWriteValue(strSection, "VendorName", dev.m_strVendorName);
                        fileHardware.IniWriteValue(strSection, "ModelName", dev.m_strModelName);
                        fileHardware.IniWriteValue(strSection, "Version", dev.m_strVersion);
                        fileHardware.IniWriteValue(strSection, "AddressType", dev.m_nAddressType.ToString());
                        fileHardware.IniWriteValue(strSection, "MACAddress", dev.m_strMACAddress);
                        fileHardware.IniWriteValue(strSection, "Address", dev.m_strAddress);
                        fileHardware.IniWriteValue(strSection, "DevicePort", dev.m_nDevicePort.ToString());
                        fileHardware.IniWriteValue(strSection, "HTTPPort", dev.m_nHttpPort.ToString());
                        fileHardware.IniWriteValue(strSection, "UserID", dev.m_strUserID);
                        fileHardware.IniWriteValue(strSection, "Password", dev.m_strPassword);
                        fileHardware.IniWriteValue(strSection, "Enc", dev.m_nEnc.ToString());
                        fileHardware.IniWriteValue(strSection, "DDNSID", dev.m_strDDNSID);
                        fileHardware.IniWriteValue(strSection, "DisplayName", dev.m_strDisplayName);
                        fileHardware.IniWriteValue(strSection, "ProtocolType", dev.m_nProtocolType.ToString());
                    }

                    // Cameras are numbered in the order they appear in the family. For example,
                    // the second camera of device 1 gets "CAMERA 1_2".
                    if (unit.m_nType == UNIT_TYPE.CAMERA)
                    {
                        iChannelNum++;
                        iChannelNum2 = iChannelNum;

                        Camera cam = unit as Camera;

                        strSection = string.Format("CAMERA {0}_{1}", i + 1, iChannelNum);

                        fileHardware.IniWriteValue(strSection, "Name", cam.m_strName);
                        fileHardware.IniWriteValue(strSection, "Description", cam.m_strDescription);
                        Device parentDev = GetUnitFromObjlist(cam.m_nParentPID) as Device;
                        string strOID = "";

                        if (parentDev != null)
                        {
                            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, parentDev.m_byteOID);
                        }

                        fileHardware.IniWriteValue(strSection, "ParentPOID", strOID);
                        fileHardware.IniWriteValue(strSection, "DepthP", cam.m_nDepthP.ToString());

                        strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, cam.m_byteOID);
                        fileHardware.IniWriteValue(strSection, "OID", strOID);

                        fileHardware.IniWriteValue(strSection, "UnitCap", ((int)cam.m_nUnitCap).ToString());
                        fileHardware.IniWriteValue(strSection, "PtzCap", ((int)cam.m_nPtzCap).ToString());
                        fileHardware.IniWriteValue(strSection, "PlayCap", ((int)cam.m_nPlayCap).ToString());
                        fileHardware.IniWriteValue(strSection, "SpeedCap", ((int)cam.m_nSpeedCap).ToString());
                        fileHardware.IniWriteValue(strSection, "SpeedSlowCap", ((int)cam.m_nSpeedSlowCap).ToString());
                        fileHardware.IniWriteValue(strSection, "VideoOn", cam.m_bVideoOn.ToString());
                        fileHardware.IniWriteValue(strSection, "AudioOn", cam.m_bAudioOn.ToString());
                        fileHardware.IniWriteValue(strSection, "Covert", cam.m_bCovert.ToString());
                        fileHardware.IniWriteValue(strSection, "AudioRecOn", cam.m_bAudioRecOn.ToString());
                        fileHardware.IniWriteValue(strSection, "VideoSourceCount", cam.m_nVideoSourceCount.ToString());
                        fileHardware.IniWriteValue(strSection, "LiveVideoSource", ((int)cam.m_LiveVideoSource).ToString());
                        fileHardware.IniWriteValue(strSection, "LiveVideoSource2", ((int)cam.m_LiveVideoSource2).ToString());
                        fileHardware.IniWriteValue(strSection, "RecordVideoSource", ((int)cam.m_RecordVideoSource).ToString());
                        
                        // For each of the three video-source references, the OID is resolved from
                        // the UID and left empty when no Video unit is found.
                        Video video = GetUnitFromObjlist(cam.m_nLiveVideoSourceUID) as Video;
                        strOID = "";
                        if (video != null)
                        {
                            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, video.m_byteOID);
                        }
                        fileHardware.IniWriteValue(strSection, "LiveVideoSourceOID", strOID);

                        Video video2 = GetUnitFromObjlist(cam.m_nLiveVideoSource2UID) as Video;
                        strOID = "";
                        if (video2 != null)
                        {
                            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, video2.m_byteOID);
                        }
                        fileHardware.IniWriteValue(strSection, "LiveVideoSource2OID", strOID);

                        Video video3 = GetUnitFromObjlist(cam.m_nRecordVideoSourceUID) as Video;
                        strOID = "";
                        if (video3 != null)
                        {
                            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, video3.m_byteOID);
                        }
                        fileHardware.IniWriteValue(strSection, "RecordVideoSourceOID", strOID);

                        fileHardware.IniWriteValue(strSection, "ResolutionCap", cam.m_nResolutionCap.ToString());
                        fileHardware.IniWriteValue(strSection, "FrameRateCap", cam.m_nFrameRateCap.ToString());
                        fileHardware.IniWriteValue(strSection, "QualityCap", cam.m_nQualityCap.ToString());
                        fileHardware.IniWriteValue(strSection, "IsActivated", cam.m_bActivated.ToString());
                        fileHardware.IniWriteValue(strSection, "ActivationIndex", cam.m_nActivationIndex.ToString());
                        fileHardware.IniWriteValue(strSection, "UnitCap", ((int)cam.m_nUnitCap).ToString());

						//VMS Camera
						NVRUtil.ConvertbyteOIDTostrOID(ref strOID, cam.m_byteRemoteOID);
						fileHardware.IniWriteValue(strSection, "RemoteOID", strOID);
						fileHardware.IniWriteValue(strSection, "RemoteName", cam.m_strRemoteName);
						fileHardware.IniWriteValue(strSection, "RemoteModel", cam.m_strRemoteModel);
                    }

					//VMS Camera ProfileToken
					if (unit.m_nType == UNIT_TYPE.VIDEO)
					{
						iChannelNum3++;

						Video video = unit as Video;

						// Named from the device number, the most recently counted camera and the
						// video count. For example, "VIDEO 1_2_3" is the third video of device 1
						// and was seen after camera 2.
						strSection = string.Format("VIDEO {0}_{1}_{2}", i + 1, iChannelNum2, iChannelNum3);

						fileHardware.IniWriteValue(strSection, "Name", video.m_strName);
						fileHardware.IniWriteValue(strSection, "Description", video.m_strDescription);
						Camera parentCam = GetUnitFromObjlist(video.m_nParentPID) as Camera;
						string strOID = "";

						if (parentCam != null)
						{
							NVRUtil.ConvertbyteOIDTostrOID(ref strOID, parentCam.m_byteOID);
						}

						fileHardware.IniWriteValue(strSection, "ParentPOID", strOID);
						fileHardware.IniWriteValue(strSection, "DepthP", video.m_nDepthP.ToString());

						strOID = "";
						NVRUtil.ConvertbyteOIDTostrOID(ref strOID, video.m_byteOID);
						fileHardware.IniWriteValue(strSection, "OID", strOID);
						fileHardware.IniWriteValue(strSection, "UnitCap", ((int)video.m_nUnitCap).ToString());

						fileHardware.IniWriteValue(strSection, "ResolutionCap", video.m_nResolutionCap.ToString());
						fileHardware.IniWriteValue(strSection, "FrameRateCap", video.m_nFrameRateCap.ToString());
						fileHardware.IniWriteValue(strSection, "QualityCap", video.m_nQualityCap.ToString());
						// The profile token is read from the video's m_VideoGetInfo, so that
						// object must be present for every VIDEO unit.
						fileHardware.IniWriteValue(strSection, "ProfileToken", video.m_VideoGetInfo.m_strProfileToken);
					}

                    if (unit.m_nType == UNIT_TYPE.ALARM_IN)
                    {
                        iChannelNum4++;
                        AlarmIn ain = unit as AlarmIn;

                        // Alarm inputs are numbered per device. For example, the fourth input of
                        // device 1 is "ALARM_IN 1_4".
                        strSection = string.Format("ALARM_IN {0}_{1}", i + 1, iChannelNum4);

                        fileHardware.IniWriteValue(strSection, "Name", ain.m_strName);
                        fileHardware.IniWriteValue(strSection, "Description", ain.m_strDescription);
                        Device parentDev = GetUnitFromObjlist(ain.m_nParentPID) as Device;
                        string strOID = "";

                        if (parentDev != null)
                        {
                            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, parentDev.m_byteOID);
                        }

                        fileHardware.IniWriteValue(strSection, "ParentPOID", strOID);
                        fileHardware.IniWriteValue(strSection, "DepthP", ain.m_nDepthP.ToString());

                        strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, ain.m_byteOID);
                        fileHardware.IniWriteValue(strSection, "OID", strOID);
                        fileHardware.IniWriteValue(strSection, "UnitCap", ((int)ain.m_nUnitCap).ToString());
                    }

                    if (unit.m_nType == UNIT_TYPE.ALARM_OUT)
                    {
                        iChannelNum5++;
                        AlarmOut aout = unit as AlarmOut;

                        // Alarm outputs are numbered the same way, and their sections also carry
                        // the event status and activation state.
                        strSection = string.Format("ALARM_OUT {0}_{1}", i + 1, iChannelNum5);

                        fileHardware.IniWriteValue(strSection, "Name", aout.m_strName);
                        fileHardware.IniWriteValue(strSection, "Description", aout.m_strDescription);
                        Device parentDev = GetUnitFromObjlist(aout.m_nParentPID) as Device;
                        string strOID = "";

                        if (parentDev != null)
                        {
                            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, parentDev.m_byteOID);
                        }

                        fileHardware.IniWriteValue(strSection, "ParentPOID", strOID);
                        fileHardware.IniWriteValue(strSection, "DepthP", aout.m_nDepthP.ToString());

                        strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, aout.m_byteOID);
                        fileHardware.IniWriteValue(strSection, "OID", strOID);
                        fileHardware.IniWriteValue(strSection, "UnitCap", ((int)aout.m_nUnitCap).ToString());
                        fileHardware.IniWriteValue(strSection, "EventStatus", aout.m_nEventStatus.ToString());
                        fileHardware.IniWriteValue(strSection, "IsActivated", aout.m_bActivated.ToString());
                        fileHardware.IniWriteValue(strSection, "ActivationIndex", aout.m_nActivationIndex.ToString());
                    }
                }
            }
            // Only a missing local storage server causes this method to report failure.
            return RET_TYPE.SUCCESS;
        }
    }

}

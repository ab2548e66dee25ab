/*
 * Handles device and camera update requests, their responses and device update events, keeping the
 * shared object list (guarded by lockObjList) in step with what is forwarded through
 * RequestToRemoting. A MAC change rewrites the MAC text inside the OID of the device and of each
 * of its physical children. Re-registering a device becomes a delete request addressed to the
 * stored parent and a save request addressed to the requested parent. Update events are matched to
 * stored units by OID, keep stored names and hierarchy, and are re-sent as one DEVICE_UPDATE list.
 * Camera updates copy the stored camera, overlay only the requested fields and forward the result.
 */
using System;
using System.Collections.Generic;

using NiwLib;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;


namespace DllMstrSysMan
{
    partial class SystemControl
    {
        /// <summary>
        /// Only the physical depth of newVideo is set, to the fixed value 3; oldVideo is not read.
        /// </summary>
        private void UpdateNewVideo(ref Video newVideo, Video oldVideo)
        {
            newVideo.m_nDepthP = 3;
        }

        /// <summary>
        /// Reads the unit's index as two characters of the string OID parsed as hexadecimal, so
        /// "0A" gives 10 and "1F" gives 31. Cameras and unknown types read offset 14, while video
        /// and alarm units read offset 16. These are the offsets GetUnitFromeDeviceFamiliy compares
        /// against. An OID string shorter than 16 or 18 characters makes Substring throw.
        /// </summary>
        private int GetUnitIndex(Unit unit, byte[] byteOID)
        {
            string strOID = "";
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, byteOID);

            switch (unit.m_nType)
            {
                case UNIT_TYPE.CAMERA:
                    // index
                    return Convert.ToInt32(strOID.Substring(14, 2), 16);

                case UNIT_TYPE.VIDEO:
                case UNIT_TYPE.ALARM_IN:
                case UNIT_TYPE.ALARM_OUT:
                    // index
                    return Convert.ToInt32(strOID.Substring(16, 2), 16);

                default:
                    // index
                    return Convert.ToInt32(strOID.Substring(14, 2), 16);

            }
        }


        /// <summary>
        /// Inverse of GetUnitIndex over an already fetched family: returns the first unit of the
        /// given type whose OID index characters equal index, using the same per-type offsets.
        /// Returns null when the list is empty, no child matches, or the type is not camera, video
        /// or alarm.
        /// </summary>
        private Unit GetUnitFromeDeviceFamiliy(List<Unit> aDeviceFamily, UNIT_TYPE type, int index)
        {
            // Indexes are formatted as two upper-case hex digits, the same form the OID holds,
            // so index 10 is compared as "0A".
            string strIndex = string.Format("{0:X2}", index);
            foreach (Unit child in aDeviceFamily)
            {
                // The outer type filter means only children of the wanted type are converted; the
                // inner switch then picks the OID offset and the concrete class to cast to.
                if (child.m_nType == type)
                {
                    switch (child.m_nType)
                    {
                        case UNIT_TYPE.CAMERA:
                            {
                                string strOID = "";
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, (child as Camera).m_byteOID);
                                string strOIDIndex = strOID.Substring(14, 2);
                                if (strOIDIndex == strIndex)
                                {
                                    return child;
                                }
                            }
                            break;

                        case UNIT_TYPE.VIDEO:
                            {
                                string strOID = "";
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, (child as Video).m_byteOID);
                                // Video, alarm-in and alarm-out units keep their index two
                                // characters further along than cameras, at offset 16.
                                string strOIDIndex = strOID.Substring(16, 2);
                                if (strOIDIndex == strIndex)
                                {
                                    return child;
                                }
                            }
                            break;

                        case UNIT_TYPE.ALARM_IN:
                            {
                                string strOID = "";
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, (child as AlarmIn).m_byteOID);
                                string strOIDIndex = strOID.Substring(16, 2);
                                if (strOIDIndex == strIndex)
                                {
                                    return child;
                                }
                            }
                            break;

                        case UNIT_TYPE.ALARM_OUT:
                            {
                                string strOID = "";
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, (child as AlarmOut).m_byteOID);
                                string strOIDIndex = strOID.Substring(16, 2);
                                if (strOIDIndex == strIndex)
                                {
                                    return child;
                                }
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
            return null;
        }


        #region UPDATE DEVICE : Physical Address

        /// <summary>
        /// Changes a device's MAC address and rewrites every OID in its physical family that embeds
        /// the old MAC, then forwards the result through RequestToRemoting. Only the first entry of
        /// reqObj.m_lstData is read, and its UID locates the stored device. The list is then
        /// refilled with the stored device followed by its physical children, so the forwarded
        /// request carries the whole family.
        /// </summary>
        private RET_TYPE UpdateDeviceMACAddress(RequestObj reqObj)
        {
            Device reqDevice = reqObj.m_lstData[0] as Device;
            Device oldDevice = GetUnitFromObjlist(reqDevice.m_nUID) as Device;

            // 이전 MacAddress
            string oldMac = oldDevice.m_strMACAddress;
            // Both MACs are normalised by dropping colons and upper-casing, e.g. "0a:1b" becomes
            // "0A1B". Replace below only changes an OID whose string form holds the MAC in exactly
            // that form.
            oldMac = oldMac.Replace(":", "");
            oldMac = oldMac.ToUpper();

            // 업데이한 MacAddress
            string newMac = reqDevice.m_strMACAddress;
            newMac = newMac.Replace(":", "");
            newMac = newMac.ToUpper();

            // to response
            oldDevice.m_strMACAddress = reqDevice.m_strMACAddress;
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(oldDevice);


            List<Unit> deviceFamiliy = new List<Unit>();
            GetPhysicalChildFromObjlist(ref deviceFamiliy, oldDevice.m_nUID);

            foreach (var child in deviceFamiliy)
            {
                reqObj.m_lstData.Add(child);
            }

            // Entry 0 is the device itself, and the remaining entries are its children. Each unit
            // fetched from the object list has its OID rewritten in place while lockObjList is
            // held.
            for (int i = 0; i < reqObj.m_lstData.Count; i++)
            {
                Unit oldUnit = reqObj.m_lstData[i] as Unit;
                lock (lockObjList)
                {
                    string strOID = "";
                    // Each OID-bearing type is converted to string, every occurrence of the old
                    // MAC is replaced by the new one, and the result is written back into that
                    // unit's own m_byteOID. An OID without the old MAC is written back unchanged.
                    switch (oldUnit.m_nType)
                    {
                        case UNIT_TYPE.SERVER:
                        case UNIT_TYPE.IP_DEVICE:
                        case UNIT_TYPE.VMS_NVR:
                        case UNIT_TYPE.RELAY_SERVER:
                        case UNIT_TYPE.VIRTUAL:
                            {
                                // device OID
                                Device device = oldUnit as Device;
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, device.m_byteOID);

                                strOID = strOID.Replace(oldMac, newMac);
                                NVRUtil.ConvertstrOIDTbyteOID(ref device.m_byteOID, strOID);
                            }
                            break;

                        case UNIT_TYPE.CAMERA:
                            {
                                // device OID
                                Camera reqChild = oldUnit as Camera;
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, reqChild.m_byteOID);

                                strOID = strOID.Replace(oldMac, newMac);
                                NVRUtil.ConvertstrOIDTbyteOID(ref reqChild.m_byteOID, strOID);
                            }
                            break;

                        case UNIT_TYPE.VIDEO:
                            {
                                // device OID
                                Video reqChild = oldUnit as Video;
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, reqChild.m_byteOID);

                                strOID = strOID.Replace(oldMac, newMac);
                                NVRUtil.ConvertstrOIDTbyteOID(ref reqChild.m_byteOID, strOID);
                            }

                            break;

                        case UNIT_TYPE.ALARM_IN:
                            {
                                // device OID
                                AlarmIn reqChild = oldUnit as AlarmIn;
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, reqChild.m_byteOID);

                                strOID = strOID.Replace(oldMac, newMac);
                                NVRUtil.ConvertstrOIDTbyteOID(ref reqChild.m_byteOID, strOID);
                            }
                            break;

                        case UNIT_TYPE.ALARM_OUT:
                            {
                                // device OID
                                AlarmOut reqChild = oldUnit as AlarmOut;
                                NVRUtil.ConvertbyteOIDTostrOID(ref strOID, reqChild.m_byteOID);

                                strOID = strOID.Replace(oldMac, newMac);
                                NVRUtil.ConvertstrOIDTbyteOID(ref reqChild.m_byteOID, strOID);


                            }
                            break;

                        // Units of any other type keep their OID but stay in m_lstData, so they
                        // are still sent in the request.
                        default:
                            continue;
                     }
                }
            }

            // A remoting failure reports FAIL, but the MAC and OID changes already applied to the
            // units remain.
            if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)

            {
                return RET_TYPE.FAIL;
            }
            return RET_TYPE.SUCCESS;
        }
        #endregion


        #region UPDATE DEVICE BEFORE

        /// <summary>
        /// Turns the update request into a DELETE/SAVE_DEVICE request addressed to the storage
        /// given by the device's stored parent, not the parent in the request. The request's device
        /// is reused as the payload, so it first takes the stored model and vendor names.
        /// </summary>
        private RET_TYPE DeleteDeviceBeforeUpdate(RequestObj reqObj)
        {
            Device reqDevice = reqObj.m_lstData[0] as Device;
            Device oldDevice = GetUnitFromObjlist(reqDevice.m_nUID) as Device;
            reqDevice.m_strModelName = oldDevice.m_strModelName;
            reqDevice.m_strVendorName = oldDevice.m_strVendorName;
            reqObj.m_nCommand = REQ_TYPE.DELETE;
            reqObj.m_nSubCommand = SUB_REQ_TYPE.SAVE_DEVICE;
            reqObj.m_nStorageUID = oldDevice.m_nParentPID;

            if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)
            {
                return RET_TYPE.FAIL;
            }
            return RET_TYPE.SUCCESS;
        }


        /// <summary>
        /// Builds the device to save by copying the stored device, then overlaying the requested
        /// name, description, depth, parent, addressing, ports, credentials, DDNS ID and protocol.
        /// Every field not listed, such as model, vendor and OID, keeps the value produced by the
        /// stored device's Copy.
        /// </summary>
        private RET_TYPE AddDeviceBeforeUpdate(RequestObj reqObj)
        {
            Device reqDevice = reqObj.m_lstData[0] as Device;
            Device oldDevice = GetUnitFromObjlist(reqDevice.m_nUID) as Device;
            Device newDevice = oldDevice.Copy();


            newDevice.m_strName = reqDevice.m_strName;
            newDevice.m_strDescription = reqDevice.m_strDescription;
            newDevice.m_nDepthP = reqDevice.m_nDepthP;
            newDevice.m_nParentPID = reqDevice.m_nParentPID;
            newDevice.m_nAddressType = reqDevice.m_nAddressType;
            newDevice.m_strAddress = reqDevice.m_strAddress;
            newDevice.m_nDevicePort = reqDevice.m_nDevicePort;
            newDevice.m_nHttpPort = reqDevice.m_nHttpPort;
            newDevice.m_strUserID = reqDevice.m_strUserID;
            newDevice.m_strPassword = reqDevice.m_strPassword;
            newDevice.m_strDDNSID = reqDevice.m_strDDNSID;
            newDevice.m_nProtocolType = reqDevice.m_nProtocolType;

            // The save is addressed to the requested parent's storage, the counterpart of
            // DeleteDeviceBeforeUpdate, which addresses the stored parent. The list is cleared
            // first so only the merged device is sent.
            reqObj.m_nCommand = REQ_TYPE.SAVE;
            reqObj.m_nSubCommand = SUB_REQ_TYPE.SAVE_DEVICE;
            reqObj.m_nStorageUID = newDevice.m_nParentPID;
            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(newDevice);

            if (RequestToRemoting(reqObj) != RET_TYPE.SUCCESS)
            {
                return RET_TYPE.FAIL;
            }
            return RET_TYPE.SUCCESS;
        }


        #endregion
        #region UPDATE DEVICE
        /// <summary>
        /// Handles the response to a device update. A duplicate device name fails before the object
        /// list is touched; otherwise the object list is refreshed from the response.
        /// </summary>
        private RET_TYPE OnUpdateDevice(RequestObj resObj)
        {
            if (resObj.m_nResCode == RES_CODE.DUPLICATED_NAME_DEVICE)
            {
                return RET_TYPE.FAIL;
            }

            if (UpdateDeviceObjlistWithResponse(resObj) != RET_TYPE.SUCCESS)
            {
                return RET_TYPE.FAIL;
            }

            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Applies a device update event whose first entry is the device and whose remaining
        /// entries are its units. Every entry first gets its UID resolved from its OID. Then the
        /// device and each known child type are merged with stored values, written to the object
        /// list, and re-sent as one DEVICE_UPDATE event list.
        /// </summary>
        private RET_TYPE OnUpdateDeviceWithEvent(EventObj eventObj)
        {
            List<BaseObj> lstTmp = new List<BaseObj>();

            int i;
            for (i = 0; i < eventObj.m_lstData.Count; i++)
            {
                Unit reqUnit = (Unit)eventObj.m_lstData[i];
                OutputDebugString(CommonLib.VIEW_COLOR.LIGHT_BLUE, "OnUpdateDeviceWithEvent", String.Format("$$$$$ Name[{0}] Stats[{1}] $$$$$", reqUnit.m_strName, reqUnit.m_nStatus));

                // RELAY_SERVER and unknown types are not resolved here and keep the UID they
                // arrived with.
                if (reqUnit.m_nType == UNIT_TYPE.SERVER ||
                    reqUnit.m_nType == UNIT_TYPE.IP_DEVICE ||
                    reqUnit.m_nType == UNIT_TYPE.VMS_NVR ||
                    reqUnit.m_nType == UNIT_TYPE.VIRTUAL)
                {
                    reqUnit.m_nUID = GetUIDWithOIDFromObjlist(((Device)reqUnit).m_byteOID);
                }
				else if (reqUnit.m_nType == UNIT_TYPE.CAMERA)
                {
                    reqUnit.m_nUID = GetUIDWithOIDFromObjlist(((Camera)reqUnit).m_byteOID);
                }
                else if (reqUnit.m_nType == UNIT_TYPE.VIDEO)
                {
                    reqUnit.m_nUID = GetUIDWithOIDFromObjlist(((Video)reqUnit).m_byteOID);
                }
                else if (reqUnit.m_nType == UNIT_TYPE.ALARM_IN)
                {
                    reqUnit.m_nUID = GetUIDWithOIDFromObjlist(((AlarmIn)reqUnit).m_byteOID);
                }
                else if (reqUnit.m_nType == UNIT_TYPE.ALARM_OUT)
                {
                    reqUnit.m_nUID = GetUIDWithOIDFromObjlist(((AlarmOut)reqUnit).m_byteOID);
                }

                // One unresolved unit aborts the whole event before anything is written to the
                // object list.
                if (reqUnit.m_nUID == 0)
                {
                    return RET_TYPE.FAIL;
                }
            }

            // Entry 0 is cast to Device directly, so the event list must start with the device.
            Device reqDevice = (Device)eventObj.m_lstData[0];
            Device device = GetUnitFromObjlist(reqDevice.m_nUID) as Device;
            // A device missing from the object list, or whose stored status is -1, is not updated
            // and no event is sent.
            if (device == null || device.m_nStatus == -1)    
            {
                return RET_TYPE.FAIL;
            }


            lock (lockObjList)
            {
                
                // Name and description are taken from the stored device so an event cannot change
                // them; every other field comes from the event.
                reqDevice.m_strName = device.m_strName;
                reqDevice.m_strDescription = device.m_strDescription;

                if (UpdateUnitToObjlist(reqDevice) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.FAIL;
                }

            }
            reqDevice.m_nEventType = EVENT_TYPE.DEVICE_UPDATE;
            lstTmp.Add(reqDevice);

            // Children start at index 1. Cameras are merged by UpdateCameraWithConnection. Alarms
            // and videos take UID, depths, parents, name and description from their stored
            // counterpart, so only the remaining fields come from the event. A child with no
            // stored counterpart is written as received.
            for (i = 1; i < eventObj.m_lstData.Count; i++)
            {
                Unit reqUnit = (Unit)eventObj.m_lstData[i];

                lock (lockObjList)
                {
                    if (reqUnit.m_nType == UNIT_TYPE.CAMERA)
                    {
                        Camera rCamera = reqUnit as Camera;
                        Camera camera = GetCameraFromObjlist(((Camera)reqUnit).m_byteOID);
                        if (camera != null)
                        {
                            UpdateCameraWithConnection(camera, rCamera, true);                   
                        }            
                    }
                    else if (reqUnit.m_nType == UNIT_TYPE.ALARM_IN)
                    {
                        AlarmIn alarmIn = GetAlarmInFromObjlist(((AlarmIn)reqUnit).m_byteOID);
                        if (alarmIn != null)
                        {
                            reqUnit.m_nUID = alarmIn.m_nUID;
                            reqUnit.m_nDepthL = alarmIn.m_nDepthL;
                            reqUnit.m_nDepthP = alarmIn.m_nDepthP;
                            reqUnit.m_nParentLID = alarmIn.m_nParentLID;
                            reqUnit.m_nParentPID = alarmIn.m_nParentPID;
                            reqUnit.m_strName = alarmIn.m_strName;
                            reqUnit.m_strDescription = alarmIn.m_strDescription;
                            (reqUnit as AlarmIn).m_nPreset = alarmIn.m_nPreset;
                        }
                    }
                    else if (reqUnit.m_nType == UNIT_TYPE.ALARM_OUT)
                    {
                        AlarmOut alarmOut = GetAlarmOutFromObjlist(((AlarmOut)reqUnit).m_byteOID);
                        if (alarmOut != null)
                        {
                            reqUnit.m_nUID = alarmOut.m_nUID;
                            reqUnit.m_nDepthL = alarmOut.m_nDepthL;
                            reqUnit.m_nDepthP = alarmOut.m_nDepthP;
                            reqUnit.m_nParentLID = alarmOut.m_nParentLID;
                            reqUnit.m_nParentPID = alarmOut.m_nParentPID;
                            reqUnit.m_strName = alarmOut.m_strName;
                            reqUnit.m_strDescription = alarmOut.m_strDescription;
                            (reqUnit as AlarmOut).m_bActivated = alarmOut.m_bActivated;
                            (reqUnit as AlarmOut).m_nActivationIndex = alarmOut.m_nActivationIndex;
                        }
                    }
                    else if (reqUnit.m_nType == UNIT_TYPE.VIDEO)
                    {
                        Video rVideo = reqUnit as Video;
                        Video video = GetVideoFromObjlist(((Video)reqUnit).m_byteOID);
                        if (video != null)
                        {
                            rVideo.m_nUID = video.m_nUID;
                            rVideo.m_nDepthL = video.m_nDepthL;
                            rVideo.m_nDepthP = video.m_nDepthP;
                            rVideo.m_nParentLID = video.m_nParentLID;
                            rVideo.m_nParentPID = video.m_nParentPID;
                            rVideo.m_strName = video.m_strName;
                            rVideo.m_strDescription = video.m_strDescription;
                        }
                    }
                    else
                    {
                        // Other types are skipped entirely: they are neither written to the object
                        // list nor included in the event.
                        continue;
                    }

                    // A failed write returns FAIL at once; units already written stay updated and
                    // no event is sent for any of them.
                    if (UpdateUnitToObjlist(reqUnit) != RET_TYPE.SUCCESS)
                    {
                        return RET_TYPE.FAIL;
                    }
                }
                reqUnit.m_nEventType = EVENT_TYPE.DEVICE_UPDATE;
                lstTmp.Add(reqUnit);
            }

            // The device and every merged child go out together as one event list with sub-event
            // EV_NONE.
            if (SendObjectListEvent(lstTmp, EVENT_TYPE.DEVICE_UPDATE, 0, SUB_EVENT_TYPE.EV_NONE) != RET_TYPE.SUCCESS)
            {
                return RET_TYPE.FAIL;
            }
            return RET_TYPE.SUCCESS;            
        }
        #endregion
    

        #region CAMERA Update
        /// <summary>
        /// Updates a camera's name, description, current live monitoring source and video source
        /// selections. The stored camera is copied, the requested fields are overlaid, and the copy
        /// is saved through OnUpdateSimpleUnit. When any of the three video sources is set, the
        /// camera is also sent again to local storage in a separate request.
        /// </summary>
        private RET_TYPE UpdateCameraBasic(RequestObj reqObj)
        {
            Camera reqCamera = reqObj.m_lstData[0] as Camera;
            Camera oldCamera = GetUnitFromObjlist(reqCamera.m_nUID) as Camera;
            Camera newCamera = oldCamera.Copy();

            // A name clash reported as ERROR sets DUPLICATED_NAME on the request; nothing has been
            // saved at this point.
            if (CheckDuplicateName(reqCamera) == RET_TYPE.ERROR)
            {
                reqObj.m_nResCode = RES_CODE.DUPLICATED_NAME;
                return RET_TYPE.FAIL;
            }

            newCamera.m_strName = reqCamera.m_strName;
            newCamera.m_strDescription = reqCamera.m_strDescription;

            newCamera.m_nCurrentMonitoringLiveVSource = reqCamera.m_nCurrentMonitoringLiveVSource;
            // A source of NONE means the stored selection and its UID are kept. Otherwise the UID
            // is looked up among the camera's video children and becomes 0 if no child matches.
            if (reqCamera.m_LiveVideoSource != CommonLib.VIDEO_SOURCE.NONE)
            {
                newCamera.m_LiveVideoSource = reqCamera.m_LiveVideoSource;
                newCamera.m_nLiveVideoSourceUID = GetVideoSourceUID(newCamera, reqCamera.m_LiveVideoSource);
            }
            if (reqCamera.m_LiveVideoSource2 != CommonLib.VIDEO_SOURCE.NONE)
            {
                newCamera.m_LiveVideoSource2 = reqCamera.m_LiveVideoSource2;
                newCamera.m_nLiveVideoSource2UID = GetVideoSourceUID(newCamera, reqCamera.m_LiveVideoSource2);
            }
            if (reqCamera.m_RecordVideoSource != CommonLib.VIDEO_SOURCE.NONE)
            {
                newCamera.m_RecordVideoSource = reqCamera.m_RecordVideoSource;
                newCamera.m_nRecordVideoSourceUID = GetVideoSourceUID(newCamera, reqCamera.m_RecordVideoSource);
            }

            reqObj.m_lstData.Clear();
            reqObj.m_lstData.Add(newCamera);

            // update basic infomation
            if (OnUpdateSimpleUnit(reqObj) != RET_TYPE.SUCCESS)
            {
                return RET_TYPE.FAIL;
            }

            // recording setting 정보를 헤라쪽으로 보냄
            if (reqCamera.m_LiveVideoSource == CommonLib.VIDEO_SOURCE.NONE &&
                reqCamera.m_LiveVideoSource2 == CommonLib.VIDEO_SOURCE.NONE &&
                reqCamera.m_RecordVideoSource == CommonLib.VIDEO_SOURCE.NONE)
            {
                // With all three sources NONE, only the basic fields changed and no storage
                // request follows.
                return RET_TYPE.SUCCESS;
            }

            // A fresh sequence ID makes this a request separate from the one being handled; it
            // reuses the original command and sub-command and targets the local storage UID.
            RequestObj newreqObj = new RequestObj();
            newreqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
            newreqObj.m_nCommand = reqObj.m_nCommand;
            newreqObj.m_nSubCommand = reqObj.m_nSubCommand;
            newreqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            newreqObj.m_lstData.Add(newCamera);

            if (RequestToRemoting(newreqObj) != RET_TYPE.SUCCESS)
            {
                return RET_TYPE.FAIL;
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Acts only when the requested recording source resolves to a different video UID than the
        /// camera's current one and the parent device has one particular model name. In that case
        /// it sets fixed normal-recording values and pushes them to the device. If the new
        /// resolution alters the allowed recording FPS, it also pushes the FPS to storage.
        /// cameraTmp is modified in place, but its recording source UID is not set here.
        /// </summary>
        private RET_TYPE SetDeviceVideoInfoWhenChangeRecVSource(Camera cameraTmp, Camera cameraReq)
        {
            // Camera
            uint uiVideoSourceUID = GetVideoSourceUID(cameraTmp, cameraReq.m_RecordVideoSource);
            if (cameraTmp.m_nRecordVideoSourceUID != uiVideoSourceUID)
            {
                Device device = GetParentPFromObjlist(cameraTmp.m_nUID) as Device;
                // The model name is compared exactly; for every other model nothing is changed and
                // SUCCESS is returned.
                if (device.m_strModelName == "SNC-M300")
                {
                    // 녹화 주기/해상도/압축은 현장에서 요청으로 셋팅하는게 아니라 보통 압축일때로 고정
                    if (cameraReq.m_RecordVideoSource == VIDEO_SOURCE.BASE)
                    {
                        cameraTmp.m_NormalCamResolution = (byte)CommonLib.CAMERA_RESOLUTION._320x240;
                        cameraTmp.m_NormalCamQuality = (byte)CommonLib.CAMERA_QUALITY.SUPER_HIGH_COMPRESSION;
                        cameraTmp.m_NormalCamFrameRate = 1;
                    }
                    else if (cameraReq.m_RecordVideoSource == VIDEO_SOURCE.LIVE2)
                    {
                        cameraTmp.m_NormalCamResolution = (byte)CommonLib.CAMERA_RESOLUTION._640x480;
                        cameraTmp.m_NormalCamQuality = (byte)CommonLib.CAMERA_QUALITY.HIGH_COMPRESSION;
                        cameraTmp.m_NormalCamFrameRate = 12;
                    }

                    // For a source other than BASE or LIVE2, the current normal-recording values
                    // are kept but still sent to the device.
                    List<BaseObj> lstTmp = new List<BaseObj>();
                    lstTmp.Add(cameraTmp);
                    if (ChangeNormalCameraRecordToDevice(lstTmp) != RET_TYPE.SUCCESS)
                    {
                        return RET_TYPE.FAIL;
                    }

                    // The snapshot is taken after the new resolution is set, so IsChangedRecFPS
                    // sees only what SetMaxCameraRecFPSWhenChangeResolution changed. Storage is
                    // updated only when that call returns true and the FPS actually differs.
                    Camera cameraOrg = cameraTmp.Copy();
                    if (SetMaxCameraRecFPSWhenChangeResolution(cameraTmp, -1))
                    {
                        if (IsChangedRecFPS(cameraOrg, cameraTmp))
                        {
                            if (ChangeRecordFPSToStorage(cameraTmp) != RET_TYPE.SUCCESS)
                            {
                                return RET_TYPE.FAIL;
                            }
                        }
                    }
                }
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Returns the UID of the first physical child whose OID byte 8 equals the source value, or
        /// 0 when none matches. Every physical child must be a Video, because the foreach converts
        /// each element to Video and throws otherwise.
        /// </summary>
        private uint GetVideoSourceUID(Camera camera, VIDEO_SOURCE videoSource)
        {
            List<Unit> childList = new List<Unit>();
            GetPhysicalChildFromObjlist(ref childList, camera.m_nUID);

            foreach (Video video in childList)
            {
                if (video.m_byteOID[8] == (byte)videoSource)
                    return video.m_nUID;
            }
            return 0;
        }


        // Camera Audio/Video/Audio Rec 변경하는 Request
        // CONN관련된 부분과 분리하기 위함
        private RET_TYPE UpdateCameraAV(RequestObj reqObj)
        {
            // lstCameraChanged collects the copies that were changed and saved. _lstOrgCamera
            // holds the stored camera for every request entry, so a no-change reply can return
            // them.
            List<BaseObj> lstCameraChanged = new List<BaseObj>();
            List<BaseObj> _lstOrgCamera = new List<BaseObj>();

            for (int i = 0; i < reqObj.m_lstData.Count; i++)
            {
                Camera reqCamera = reqObj.m_lstData[i] as Camera;
                Camera oldCamera = GetUnitFromObjlist(reqCamera.m_nUID) as Camera;
                // The stored camera is copied, so the object-list entry is replaced only through
                // UpdateUnitToObjlist after the DB write succeeds.
                Camera newCamera = oldCamera.Copy();

                _lstOrgCamera.Add(oldCamera);

                // 같은 카메라 업데이트
                if (IsChangedCameraAV(reqCamera, oldCamera))
                {
                    SetCameraAV(reqCamera, newCamera);

                    // unit.mdb에 업데이트
                    if (UpdateUnitToDB(newCamera) != RET_TYPE.SUCCESS)
                    {
                        // A failure stops the loop, while cameras earlier in the request stay
                        // written to the DB and the object list.
                        reqObj.m_nResCode = RES_CODE.DB_ERROR;
                        return RET_TYPE.FAIL; 
                    }

                    if (UpdateUnitToObjlist(newCamera) != RET_TYPE.SUCCESS) 
                    {
                        reqObj.m_nResCode = RES_CODE.SYSTEM_MANAGER_ERROR;
                        return RET_TYPE.FAIL; 
                    }
                    lstCameraChanged.Add(newCamera);
                }
            }

            // The reply list becomes either the changed cameras or, with NOT_CHANGED_DATA, the
            // stored originals. Clear empties the old list object before the field is pointed at
            // the new one.
            if (lstCameraChanged.Count > 0)
            {
                reqObj.m_lstData.Clear();
                reqObj.m_lstData = lstCameraChanged;
            }
            else
            {
                reqObj.m_lstData.Clear();
                reqObj.m_lstData = _lstOrgCamera;
                reqObj.m_nResCode = RES_CODE.NOT_CHANGED_DATA;
                OutputDebugString(CommonLib.VIEW_COLOR.LIGHT_ORANGE, null, String.Format("##### REQ UpdateCameraAV There is no changed camera!! $$$$$$"));
            }

            // 이벤트는 변경된 카메라만 보냄
            if (lstCameraChanged.Count > 0)
            {
                // The forwarded request shares the lstCameraChanged list object with
                // reqObj.m_lstData and keeps the caller's session and requestor.
                RequestObj newReqObj = new RequestObj();
                newReqObj.m_lSessionID = reqObj.m_lSessionID;
                newReqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID(); // event를 init으로 처리하기 위함
                newReqObj.m_nCommand = reqObj.m_nCommand;
                newReqObj.m_nSubCommand = reqObj.m_nSubCommand;
                newReqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                newReqObj.m_Requestor = reqObj.m_Requestor;
                newReqObj.m_lstData = lstCameraChanged;

                if (RequestToRemoting(newReqObj) != RET_TYPE.SUCCESS)
                {
                    return RET_TYPE.SUCCESS;
                }
            }

            return RET_TYPE.SUCCESS;
        }

        // response처리
        private RET_TYPE OnUpdateCameraAV(RequestObj resObj)
        {
            // Turns the response's data list into DEVICE_UPDATE events through
            // SendEventObjListWithResponse; a send failure is reported as FAIL.
            if (SendEventObjListWithResponse(resObj, resObj.m_lstData, EVENT_TYPE.DEVICE_UPDATE) != RET_TYPE.SUCCESS)
            {
                return RET_TYPE.FAIL;
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Reports a change only for four flags: video on, audio on, covert and audio recording. A
        /// camera differing in any other field returns false.
        /// </summary>
        private bool IsChangedCameraAV(Camera reqCam, Camera cam)
        {
            if (reqCam.m_bVideoOn != cam.m_bVideoOn)
                return true;
            if (reqCam.m_bAudioOn != cam.m_bAudioOn)
                return true;
            if (reqCam.m_bCovert != cam.m_bCovert)
                return true;
            if (reqCam.m_bAudioRecOn != cam.m_bAudioRecOn)
                return true;

            return false;
        }

        /// <summary>
        /// Copies the four audio/video flags from source to target, then derives the camera's
        /// status from the new video flag; it always returns SUCCESS.
        /// </summary>
        private RET_TYPE SetCameraAV(Camera source, Camera target)
        {
            target.m_bVideoOn = source.m_bVideoOn;
            target.m_bAudioOn = source.m_bAudioOn;
            target.m_bCovert = source.m_bCovert;
            target.m_bAudioRecOn = source.m_bAudioRecOn;

            // camera Real Status도 변경
            // if: VideoOn이 0(꺼진 카메라면)
            // else: cameraStatus에 VideoOff를 때줌(켜진 카메라면)
            if (target.m_bVideoOn == 0)
                target.SetUnitStatus((int)STATUS_TYPE.NONE);
            else
            {
                // The parent is looked up by physical parent ID. If it is missing or its status is
                // NONE, the camera's status is left unchanged and VIDEO_OFF is not subtracted.
                Unit parentNVR = GetUnitFromObjlist(target.m_nParentPID);
                if (parentNVR != null && parentNVR.m_nStatus != (int)STATUS_TYPE.NONE)
                    target.SubtractUnitStatus((int)STATUS_TYPE.VIDEO_OFF);
            }

            return RET_TYPE.SUCCESS;
        }
        #endregion //end of Update Camera
    }
}

/*
 * Keeps camera recording state, logs and client sessions in step with events and requests that
 * pass between managers. Event handlers look up a unit in the shared object list by UID and change
 * its record masks or status flags in place. They then send update events or remote requests; one
 * handler does so for every camera it changes, another only after a disk change. Requests carry a
 * requestor stack: RequestToRemoting pushes an entry before sending, and ResponseToRequestor pops
 * one to choose the client or LCD manager for the reply. ClientLogin runs a fixed chain of checks,
 * each setting its own response code, before it matches the user and fills the reply list.
 * ClientLoginSession later prunes m_dicLoginlist to the session IDs the client still reports.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net.Sockets;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;

using NiwLib;


using CabLib;

namespace DllMstrSysMan
{
    internal partial class SystemControl
    {
        #region HDD CALLBACK
        /// <summary>
        /// Moves the disk bits in diskParam from each matching camera's removed mask back into its
        /// recording mask. A camera matches only if its removed mask holds every bit of diskParam.
        /// For example, removed 0b0110 and diskParam 0b0010 match: RecDisk gains 0b0010 and removed
        /// becomes 0b0100. Removed 0b0010 with diskParam 0b0011 does not match. A zero diskParam
        /// matches every camera, because (x &amp; 0) == 0.
        /// </summary>
        private RET_TYPE RecoverCameraRecInfoWhenISCSIDiskAdded(int diskParam)
        {
            DRIVE_INDEX diskTopUpdate = (DRIVE_INDEX)diskParam;
            List<Camera> lstCameraForUpdateEvent = new List<Camera>();

            // find all camera which rec_disk contain removed_rec_disk iscsi param
            List<Camera> lstCamera = new List<Camera>();
            // The Camera objects returned here are changed directly, so the new masks are in place
            // before any event or request below is sent.
            GetActivatedCameraListFromObjlist(ref lstCamera);

            for (int i = 0; i < lstCamera.Count; i++)
            {
                if ((lstCamera[i].m_Record.m_RemovedRecDisk & diskTopUpdate) == diskTopUpdate)
                {
                    // restore rec Drive Info
                    lstCamera[i].m_Record.m_RecDisk |= diskTopUpdate;
                    lstCamera[i].m_Record.m_RemovedRecDisk &= ~diskTopUpdate;
                    // rec schedule change
                    if (lstCamera[i].m_Record.m_nScheduleUID == 0)
                    {
                        // The saved schedule is restored only when no schedule has been set since
                        // the disk was removed. A non-zero schedule chosen in the meantime wins,
                        // and the saved one is dropped on the next line either way.
                        lstCamera[i].m_Record.m_nScheduleUID = lstCamera[i].m_Record.m_nRemovedScheduleUID;
                    }
                    lstCamera[i].m_Record.m_nRemovedScheduleUID = 0;

                    // request camera rec use disk
                    lstCameraForUpdateEvent.Add(lstCamera[i]);
                }
            }

            // Every matching camera is changed in the loop above before any camera is sent on.
            // Each camera then goes through three steps in order: object update event, CAMERA_DISK
            // request, schedule request. The first failure returns at once, so cameras later in
            // the list keep their restored masks in memory but get no event or request.
            if (lstCameraForUpdateEvent.Count > 0)
            {
                //send camera camdisk update event
                foreach (Camera cam in lstCameraForUpdateEvent)
                {
                    if (UpdateSimpleUnitWithEvent(cam) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAILURE;
                    }
                    OutputDebugString((int)LOG_LEVEL.LL_DEBUG, "RecoverCameraRecInfoWhenISCSIDiskAdded", string.Format("evt cmd[UPDATE_OBJECT] camera[{0}] rec_disk[{1}] schedule[{2}]", cam.m_strName, cam.m_Record.m_RecDisk, cam.m_Record.m_nScheduleUID));
                    //send camera rec use disk request
                    RequestObj reqObj = new RequestObj();
                    // The request gets its own sequence ID. RequestToRemoting takes another one
                    // for the requestor entry it pushes.
                    reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    reqObj.m_nCommand = REQ_TYPE.UPDATE_OBJECT;
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.CAMERA_DISK;
                    // The disk change is addressed to the local storage UID, not to a parent taken
                    // from the camera.
                    reqObj.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
                    reqObj.m_lstData.Add(cam);
                    if (RequestToRemoting(reqObj) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAILURE;
                    }
                    OutputDebugString((int)LOG_LEVEL.LL_DEBUG, "RecoverCameraRecInfoWhenISCSIDiskAdded", string.Format("req cmd[UPDATE_OBJECT] sub_cmd[CAMERA_DISK] camera[{0}] rec_disk[{1}]", cam.m_strName, cam.m_Record.m_RecDisk));

                    //send camera rec schedule update request
                    if (UpdateCameraScheduleToStorage(cam, 0) != RET_TYPE.RET_SUCCESS)
                    {
                        return RET_TYPE.RET_FAILURE;
                    }
                    OutputDebugString((int)LOG_LEVEL.LL_DEBUG, "RecoverCameraRecInfoWhenISCSIDiskAdded", string.Format("req cmd[UPDATE_OBJECT] sub_cmd[CAMERA_SCHEDULE] camera[{0}] schedule[{1}]", cam.m_strName, cam.m_Record.m_nScheduleUID));
                }
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Only IPCam2 or ONVIF devices are reconnected. Other device kinds and UIDs not found as a
        /// Device are ignored. Success is returned in every case, and the result of ConnectToDevice
        /// is not checked.
        /// </summary>
        private CommonLib.RET_TYPE OnEventCodecReconnect(EventObj evtObj)
        {
            Device device = GetUnitFromObjlist(evtObj.m_nUID) as Device;
            if (device != null)
            {
                if (UnitUtil.IsIPCam2(device) || UnitUtil.IsONVIF(device))
                {
                    RequestObj reqObj = new RequestObj();
                    reqObj.m_nSeqID = m_MstrSysManager.GetNextSeqID();
                    reqObj.m_nCommand = REQ_TYPE.CONNECT_DEVICE;
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.CODEC;
                    // The device's parent PID is used as the storage UID, so the connect request
                    // goes to the storage that owns the device.
                    reqObj.m_nStorageUID = device.m_nParentPID;
                    reqObj.m_lstData.Add(device);
                    OutputDebugString((int)LOG_LEVEL.LL_DEBUG, null, string.Format("@@@@@ DEVICE_RECONNECT Codec Changed Event Device[{0}] $$$$$$", device.m_strName));
                    ConnectToDevice(reqObj);
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Hands every device event to the email control and reports success regardless of what
        /// that control does.
        /// </summary>
        private CommonLib.RET_TYPE OnEventDevice(EventObj evtObj)
        {
            m_EmailControl.OnEventDevice(evtObj);
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Only record start and stop events change any state; every other record event returns
        /// success untouched.
        /// </summary>
        private CommonLib.RET_TYPE OnEventRecord(EventObj evtObj)
        {
            if (evtObj.m_nCommand == EVENT_TYPE.RECORD_START || evtObj.m_nCommand == EVENT_TYPE.RECORD_STOP)
            {
                OnEventRecordStartStop(evtObj);
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Runs under lockObjList so that the status flags and current disk change together for
        /// other users of the object list. m_nParam is a bitmask, and each set EVENT_RECORD_BITMASK
        /// bit adds or removes the matching UNIT_STATUS flag, so one event can carry several modes.
        /// The unit at the UID must be a Camera, since the record fields are reached through a
        /// direct cast that throws for other unit types.
        /// </summary>
        private CommonLib.RET_TYPE OnEventRecordStartStop(EventObj evtObj)
        {
            lock (lockObjList)
            {
                Unit unit = GetUnitFromObjlist(evtObj.m_nUID);
                if (unit != null)
                {
                    if (evtObj.m_nCommand == EVENT_TYPE.RECORD_START)
                    {
                        // Example: an m_nParam with RECORD_SCHEDULE and RECORD_LOOP set adds both
                        // REC_SCHEDULE and REC_LOOP. On start, m_nParam2 then becomes the camera's
                        // current recording disk.
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE) == (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE)
                        {
                            unit.AddUnitStatus((int)UNIT_STATUS.REC_SCHEDULE);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_REQUEST) == (int)EVENT_RECORD_BITMASK.RECORD_REQUEST)
                        {
                            unit.AddUnitStatus((int)UNIT_STATUS.REC_REQUEST);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_LOOP) == (int)EVENT_RECORD_BITMASK.RECORD_LOOP)
                        {
                            unit.AddUnitStatus((int)UNIT_STATUS.REC_LOOP);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_EVENT) == (int)EVENT_RECORD_BITMASK.RECORD_EVENT)
                        {
                            unit.AddUnitStatus((int)UNIT_STATUS.REC_EVENT);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_MANUAL) == (int)EVENT_RECORD_BITMASK.RECORD_MANUAL)
                        {
                            unit.AddUnitStatus((int)UNIT_STATUS.REC_MANUAL);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_BACKUP) == (int)EVENT_RECORD_BITMASK.RECORD_BACKUP)
                        {
                            unit.AddUnitStatus((int)UNIT_STATUS.REC_BACKUP);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_EVENT_BACKUP) == (int)EVENT_RECORD_BITMASK.RECORD_EVENT_BACKUP)
                        {
                            unit.AddUnitStatus((int)UNIT_STATUS.REC_EVENT_BACKUP);
                        }
                        ((Camera)unit).m_Record.m_CurrRecDisk = (DRIVE_INDEX)evtObj.m_nParam2;
                    }
                    else if (evtObj.m_nCommand == EVENT_TYPE.RECORD_STOP)
                    {
                        // After the flags are removed, the current disk is cleared only when none
                        // of the seven recording flags remain. For example, a camera with
                        // REC_SCHEDULE and REC_EVENT that stops RECORD_EVENT still holds
                        // REC_SCHEDULE and keeps its disk. A later stop with RECORD_SCHEDULE sets
                        // the disk to 0.
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE) == (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE)
                        {
                            unit.SubtractUnitStatus((int)UNIT_STATUS.REC_SCHEDULE);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_REQUEST) == (int)EVENT_RECORD_BITMASK.RECORD_REQUEST)
                        {
                            unit.SubtractUnitStatus((int)UNIT_STATUS.REC_REQUEST);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_LOOP) == (int)EVENT_RECORD_BITMASK.RECORD_LOOP)
                        {
                            unit.SubtractUnitStatus((int)UNIT_STATUS.REC_LOOP);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_EVENT) == (int)EVENT_RECORD_BITMASK.RECORD_EVENT)
                        {
                            unit.SubtractUnitStatus((int)UNIT_STATUS.REC_EVENT);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_MANUAL) == (int)EVENT_RECORD_BITMASK.RECORD_MANUAL)
                        {
                            unit.SubtractUnitStatus((int)UNIT_STATUS.REC_MANUAL);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_BACKUP) == (int)EVENT_RECORD_BITMASK.RECORD_BACKUP)
                        {
                            unit.SubtractUnitStatus((int)UNIT_STATUS.REC_BACKUP);
                        }
                        if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_EVENT_BACKUP) == (int)EVENT_RECORD_BITMASK.RECORD_EVENT_BACKUP)
                        {
                            unit.SubtractUnitStatus((int)UNIT_STATUS.REC_EVENT_BACKUP);
                        }
                        // no recording left, clear the current disk
                        if ((unit.m_nStatus & (int)UNIT_STATUS.REC_SCHEDULE) != (int)UNIT_STATUS.REC_SCHEDULE &&
                            (unit.m_nStatus & (int)UNIT_STATUS.REC_REQUEST) != (int)UNIT_STATUS.REC_REQUEST &&
                            (unit.m_nStatus & (int)UNIT_STATUS.REC_LOOP) != (int)UNIT_STATUS.REC_LOOP &&
                            (unit.m_nStatus & (int)UNIT_STATUS.REC_EVENT) != (int)UNIT_STATUS.REC_EVENT &&
                            (unit.m_nStatus & (int)UNIT_STATUS.REC_MANUAL) != (int)UNIT_STATUS.REC_MANUAL &&
                            (unit.m_nStatus & (int)UNIT_STATUS.REC_BACKUP) != (int)UNIT_STATUS.REC_BACKUP &&
                            (unit.m_nStatus & (int)UNIT_STATUS.REC_EVENT_BACKUP) != (int)UNIT_STATUS.REC_EVENT_BACKUP)
                        {
                            ((Camera)unit).m_Record.m_CurrRecDisk = (DRIVE_INDEX)0;
                        }
                    }
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Sets the camera's current disk from m_nParam, then announces it with an OBJECT_UPDATE /
        /// DISK_CHANGED event. A UID that is not a Camera returns success and sends nothing.
        /// </summary>
        private CommonLib.RET_TYPE OnEventCameraRecordDisk(EventObj evtObj)
        {
            Camera camera = GetUnitFromObjlist(evtObj.m_nUID) as Camera;
            if (camera != null)
            {
                // event change currDisk
                camera.m_Record.m_CurrRecDisk = (DRIVE_INDEX)evtObj.m_nParam;
                OutputDebugString((int)LOG_LEVEL.LL_DEBUG, "OnEventCameraRecordDisk", string.Format("evt cmd[{0}] name[{1}] currDisk[{2}]", evtObj.m_nCommand, camera.m_strName, camera.m_Record.m_CurrRecDisk));
                // force to the record disk if the current disk is not one of them
                if ((camera.m_Record.m_RecDisk & camera.m_Record.m_CurrRecDisk) != camera.m_Record.m_CurrRecDisk)
                {
                    // Reached when the reported disk has bits outside m_RecDisk. For example,
                    // RecDisk 0b0011 with a reported 0b0100 gives 0b0100 & 0b0011 = 0, so the
                    // current disk is replaced by the whole mask 0b0011. A reported 0 passes the
                    // subset test and is kept.
                    OutputDebugString((int)LOG_LEVEL.LL_DEBUG, null, string.Format("#####2 DISK_CHANGED EVENT Camera[{0}] RecDisk[{1}] CurrDisk[{2}] oh! #####", camera.m_strName, camera.m_Record.m_RecDisk, camera.m_Record.m_CurrRecDisk));
                    camera.m_Record.m_CurrRecDisk = camera.m_Record.m_RecDisk;
                }

                // The event type is set on the camera itself before sending, and a send failure is
                // passed back as RET_FAILURE.
                camera.m_nEventType = EVENT_TYPE.OBJECT_UPDATE;
                if (SendObjectEvent(camera, EVENT_TYPE.OBJECT_UPDATE, 0, SUB_EVENT_TYPE.DISK_CHANGED) != RET_TYPE.RET_SUCCESS)
                {
                    return RET_TYPE.RET_FAILURE;
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }
        #endregion

        /// <summary>
        /// Maps an event command to a LOG_TYPE and writes one log entry. Commands not listed, and
        /// record start or stop events with neither the schedule bit nor a REQUEST subcommand,
        /// return without logging.
        /// </summary>
        private void SaveLog(EventObj evtObj)
        {
            #region WATER_MARK
            LOG_TYPE nType = LOG_TYPE.LOG_NULL;
            Log log;
            Unit unit;
            switch (evtObj.m_nCommand)
            {
                case EVENT_TYPE.PROGRAM_START:
                    nType = LOG_TYPE.PROGRAM_START;
                    break;
                case EVENT_TYPE.PROGRAM_EXIT:
                    nType = LOG_TYPE.PROGRAM_EXIT;
                    break;
                case EVENT_TYPE.SERVICE_START:
                    nType = LOG_TYPE.SERVICE_START;
                    break;
                case EVENT_TYPE.SERVICE_STOP:
                    nType = LOG_TYPE.SERVICE_STOP;
                    break;
                case EVENT_TYPE.SCREEN_CAPTURE_IMAGE:
                    nType = LOG_TYPE.SCREEN_IMAGE_CAPTURE;
                    break;
                case EVENT_TYPE.SCREEN_CAPTURE_PRINT:
                    nType = LOG_TYPE.SCREEN_SNAPSHOT;
                    break;
                case EVENT_TYPE.RECORD_START:
                    // The schedule bit is tested first, so an event with that bit and a REQUEST
                    // subcommand is logged as a schedule start, not a request start.
                    if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE) == (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE)
                    {
                        nType = LOG_TYPE.RECORD_SCHEDULE_START;
                        break;
                    }
                    if (evtObj.m_nSubCommand == SUB_EVENT_TYPE.REQUEST)
                    {
                        nType = LOG_TYPE.RECORD_REQUEST_START;
                        break;
                    }
                    return;
                case EVENT_TYPE.RECORD_STOP:
                    if ((evtObj.m_nParam & (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE) == (int)EVENT_RECORD_BITMASK.RECORD_SCHEDULE)
                    {
                        nType = LOG_TYPE.RECORD_SCHEDULE_STOP;
                        break;
                    }
                    if (evtObj.m_nSubCommand == SUB_EVENT_TYPE.REQUEST)
                    {
                        nType = LOG_TYPE.RECORD_REQUEST_STOP;
                        break;
                    }
                    return;
                case EVENT_TYPE.RECORD_BACKUP_START:
                    // A backup start with a REQUEST subcommand is logged as a requested backup;
                    // any other subcommand is logged as an automatic backup.
                    if (evtObj.m_nSubCommand == SUB_EVENT_TYPE.REQUEST)
                    {
                        nType = LOG_TYPE.RECORD_BACKUP_START;
                        break;
                    }
                    nType = LOG_TYPE.RECORD_AUTO_BACKUP_START;
                    break;
                case EVENT_TYPE.RECORD_REQUEST_START:
                    nType = LOG_TYPE.RECORD_REQUEST_START;
                    break;
                case EVENT_TYPE.RECORD_REQUEST_STOP:
                    nType = LOG_TYPE.RECORD_REQUEST_STOP;
                    break;
                case EVENT_TYPE.RECORD_REQUEST_BACKUP:
                    nType = LOG_TYPE.RECORD_BACKUP_START;
                    break;
                case EVENT_TYPE.RECORD_TIMESEARCH_START:
                case EVENT_TYPE.RECORD_EVENTSEARCH_START:
                case EVENT_TYPE.RECORD_THUMBNAILSEARCH_START:
                    nType = LOG_TYPE.PLAYBACK_START;
                    break;
                case EVENT_TYPE.RECORD_TIMESEARCH_STOP:
                    nType = LOG_TYPE.PLAYBACK_STOP;
                    break;
                // recovery disk event
                case EVENT_TYPE.DISK_REMOVE_RECOVERED:
                case EVENT_TYPE.DISK_ISCSI_RECOVERED:
                    nType = LOG_TYPE.DISK_RECOVERY_COMPLETELY;
                    break;
                case EVENT_TYPE.FAILOVER_MASTER:
                    nType = LOG_TYPE.MASTER_FAILOVER;
                    break;
                default:
                    return;
            }

            #region true case
            log = new Log();   // inherit BaseObj	
            log.m_nType = nType;
            log.m_nTime = evtObj.m_tEvent;
            // Request, backup and playback types pass the event object itself to InsertLog. All
            // other types pass the unit found by UID, or null when the UID is 0. A UID above 0
            // that is not in the object list writes no log.
            if (nType == LOG_TYPE.RECORD_REQUEST_START || nType == LOG_TYPE.RECORD_REQUEST_STOP || nType == LOG_TYPE.RECORD_BACKUP_START || nType == LOG_TYPE.PLAYBACK_START || nType == LOG_TYPE.PLAYBACK_STOP)
            {
                InsertLog(log, evtObj, evtObj.m_nParam);
            }
            else
            {
                if (evtObj.m_nUID > 0)
                {
                    unit = GetUnitFromObjlist(evtObj.m_nUID);
                    if (unit != null)
                    {
                        InsertLog(log, unit, evtObj.m_nParam);
                    }
                }
                else
                {
                    InsertLog(log, null, evtObj.m_nParam);
                }
            }

            // For time search start and stop and event search start, the event's data list is
            // replaced by the single Log built here. Thumbnail search start is logged the same way
            // but keeps its data list.
            if (evtObj.m_nCommand == EVENT_TYPE.RECORD_TIMESEARCH_START || evtObj.m_nCommand == EVENT_TYPE.RECORD_TIMESEARCH_STOP || evtObj.m_nCommand == EVENT_TYPE.RECORD_EVENTSEARCH_START)
            {
                evtObj.m_lstData.Clear();
                evtObj.m_lstData.Add(log);
            }
            #endregion
            #endregion
        }

        #region REALTIME_REQUEST
        /// <summary>
        /// Pushes this manager's type and a fresh sequence ID as the requestor entry that
        /// ResponseToRequestor later pops to route the reply. Any result from the remote manager
        /// other than success becomes RET_FAILURE.
        /// </summary>
        private RET_TYPE RequestToRemoting(RequestObj reqObj)
        {
            RET_TYPE ret = RET_TYPE.RET_SUCCESS;
            // push requestor information so that the receiver
            // sends the response data back with the same name
            reqObj.PushRequestor(m_MstrSysManager.ManType, m_MstrSysManager.GetNextSeqID());
            if (m_IRemoteMan.Request(reqObj) != (int)RET_TYPE.RET_SUCCESS)
            {
                ret = RET_TYPE.RET_FAILURE;
            }
            return ret;
        }

        /// <summary>
        /// A negative result from PopRequestor means the request has no requestor entry; nothing is
        /// sent and success is returned. For client and LCD targets, only a RET_FAILURE return
        /// counts as failure, so other non-success codes pass. Any other manager type fails.
        /// </summary>
        private RET_TYPE ResponseToRequestor(RequestObj reqObj)
        {
            MAN_TYPE ManType = 0;
            uint nSeqID = 0;
            if (reqObj.PopRequestor(ref ManType, ref nSeqID) > -1)
            {
                switch (ManType)
                {
                    case MAN_TYPE.CLIENT:
                        {
                            if (m_IClientMan.OnResponse(reqObj) == (int)RET_TYPE.RET_FAILURE)
                            {
                                return RET_TYPE.RET_FAILURE;
                            }
                            break;
                        }
                    case MAN_TYPE.LCD:
                        {
                            if (m_ILCDMan.OnResponse(reqObj) == (int)RET_TYPE.RET_FAILURE)
                            {
                                return RET_TYPE.RET_FAILURE;
                            }
                            break;
                        }
                    default:
                        {
                            return RET_TYPE.RET_FAILURE;
                        }
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// CheckEventCameraStatus runs first, so cameras in the event may be marked activated
        /// before the client manager receives it. EventToLCD does not do this.
        /// </summary>
        private RET_TYPE EventToClient(EventObj eventObj)
        {
            CheckEventCameraStatus(eventObj);

            if (m_IClientMan.OnEvent(eventObj) != (int)RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE EventToLCD(EventObj eventObj)
        {
            if (m_ILCDMan.OnEvent(eventObj) != (int)RET_TYPE.RET_SUCCESS)
            {
                return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// For each camera unit in the event's data, sets ACTIVATED when all of these hold: the
        /// parent exists, the parent is not an encoder, the parent is activated, the camera is not
        /// yet activated, and its video is on. The flag is set on the event's camera and on the
        /// unit with the same UID in the object list. Other objects are skipped, and success is
        /// always returned.
        /// </summary>
        private RET_TYPE CheckEventCameraStatus(EventObj eventObj)
        {
            for (int n = 0; n < eventObj.m_lstData.Count; ++n)
            {
                BaseObj unit = eventObj.m_lstData[n];
                if (unit.m_nBaseType == BASE_OBJ_TYPE.UNIT)
                {
                    Unit tmpUnit = unit as Unit;
                    if (tmpUnit.m_nType == UNIT_TYPE.CAMERA)
                    {
                        // parent unit is activated
                        Unit parent = GetParentPFromObjlist(tmpUnit.m_nUID);
                        if (parent != null && parent.m_nType != UNIT_TYPE.ENCODER && (parent.m_nStatus & (int)UNIT_STATUS.ACTIVATED) == (int)UNIT_STATUS.ACTIVATED)
                        {
                            // camera is activated
                            Camera camera = tmpUnit as Camera;
                            if (((camera.m_nStatus & (int)UNIT_STATUS.ACTIVATED) != (int)UNIT_STATUS.ACTIVATED) && camera.m_bVideoOn == (int)VIDEOON.ON)
                            {
                                camera.AddUnitStatus((int)UNIT_STATUS.ACTIVATED);
                                Unit denUnit = GetUnitFromObjlist(camera.m_nUID);
                                if (denUnit != null)
                                {
                                    denUnit.AddUnitStatus((int)UNIT_STATUS.ACTIVATED);
                                    OutputDebugString((int)LOG_LEVEL.LL_DEBUG, null, string.Format("%%%%% Warning!!!!! EventToClient CMD[{0}] Device[{1}] %%%%%", eventObj.m_nCommand, camera.m_strName));
                                }
                            }
                        }
                    }
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }
        #endregion

        /// <summary>
        /// Puts the master server into the reply as its only data item. With no master server, the
        /// list is left as it was and failure is returned.
        /// </summary>
        private RET_TYPE ClientConnectionInfo(RequestObj reqObj)
        {
            MasterServer masterServer = GetMasterServerFromObjlist();
            if (masterServer != null)
            {
                // The client manager reads the answer at m_lstData[0], where it put an empty MasterServer.
                reqObj.m_lstData.Clear();
                reqObj.m_lstData.Add(masterServer);
                return RET_TYPE.RET_SUCCESS;
            }
            return RET_TYPE.RET_FAILURE;
        }
        /// <summary>
        /// m_lstData[0] must be a SessionInfo; any other type gives null and the loop below would
        /// throw. Each key in m_dicLoginlist that is absent from the reported session IDs is
        /// removed. For example, keys {1,2,3} with sessions {2} leave only 2, and an empty session
        /// list removes every key. m_dicToolLoginlist is not touched.
        /// </summary>
        private RET_TYPE ClientLoginSession(ref RequestObj reqObj)
        {
            SessionInfo info = reqObj.m_lstData[0] as SessionInfo;

            // The keys are copied to a list first, because removing entries while enumerating the
            // dictionary's own Keys collection throws InvalidOperationException.
            Dictionary<uint, User>.KeyCollection keyColl = m_dicLoginlist.Keys;
            List<uint> lstLoginKey = new List<uint>();
            foreach (uint key in keyColl)
            {
                lstLoginKey.Add(key);
            }

            bool bFound = false;
            for (int i = lstLoginKey.Count - 1; i > -1; --i)
            {
                foreach (uint id in info.m_lstSessionID)
                {
                    if (id == lstLoginKey[i])
                    {
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    m_dicLoginlist.Remove(lstLoginKey[i]);
                }

                // The flag is reset for each key, so one key's match does not protect the next
                // one.
                bFound = false;
            }
            return RET_TYPE.RET_SUCCESS;
        }
        /// <summary>
        /// The checks run in a fixed order, and the first one that fails sets the response code and
        /// returns. Three of them (service state, runtime check, object list readiness) report the
        /// same SERVER_NOT_STARTED code. m_lstData[0] must be the User being logged in, since its
        /// fields are read without a null check.
        /// </summary>
        private RET_TYPE ClientLogin(ref RequestObj reqObj)
        {
            if (!bStartService)
            {
                reqObj.m_nResCode = RES_CODE.SERVER_NOT_STARTED;
                return RET_TYPE.RET_FAILURE;
            }

            if (!m_bLicenseValid)
            {
                reqObj.m_nResCode = RES_CODE.INVALID_LICENSE;
                return RET_TYPE.RET_FAILURE;
            }

            if (CheckDotNETFramework() == RET_TYPE.RET_FAILURE)
            {
                reqObj.m_nResCode = RES_CODE.SERVER_NOT_STARTED;
                return RET_TYPE.RET_FAILURE;
            }

            if (CheckReadyToObjList() == RET_TYPE.RET_FAILURE)
            {
                reqObj.m_nResCode = RES_CODE.SERVER_NOT_STARTED;
                return RET_TYPE.RET_FAILURE;
            }

            if (CheckComVersion(reqObj.m_nParam) == RET_TYPE.RET_FAILURE)
            {
                reqObj.m_nResCode = RES_CODE.LOGIN_DIFF_COMVERSION;
                return RET_TYPE.RET_FAILURE;
            }

            User loginUser = reqObj.m_lstData[0] as User;
            if (CheckIPFilter(loginUser.m_strClientIPAddress) == RET_TYPE.RET_FAILURE)
            {
                reqObj.m_nResCode = RES_CODE.LOGIN_IP_FILTERING;
                return RET_TYPE.RET_FAILURE;
            }

            if (!bIsRemoteConnected)
            {
                reqObj.m_nResCode = RES_CODE.SERVER_NOT_CONNECTED;
                return RET_TYPE.RET_FAILURE;
            }

            // check password
            List<Unit> lstUser = new List<Unit>();
            // If the user list cannot be read, the reply is NO_USER_LIST before any name is
            // compared.
            if (GetUnitListFromObjlist(ref lstUser, UNIT_TYPE.USER) == RET_TYPE.RET_SUCCESS)
            {
                User user = new User();
                // A user named after the virtual account is added after the stored users. Because
                // the loop returns on the first name match, a stored user with the same name is
                // checked instead of it.
                user.m_strName = NiwLib.Control.Account.VirtualAccount.GetVirtualAccount();
                lstUser.Add(user);
                foreach (User user1 in lstUser)
                {
                    if (user1.m_strName.CompareTo(loginUser.m_strName) == 0)
                    {
                        if (user1.m_strPassword.CompareTo(loginUser.m_strPassword) == 0)
                        {
                            if (CheckUserPermission(user1.m_nFuncPermission, loginUser.m_loginMode) == RET_TYPE.RET_SUCCESS)
                            {
                                StorageServer lServer = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
                                // CONTROL, CLIENT and MINI_CONTROL logins are limited to the local
                                // storage server's m_nMaxUserCount. For example, a maximum of 4
                                // with 4 entries gives OUT_OF_MAXIMUM_CLIENTS, even if this
                                // session is already one of them. CLIENT_TOOL and SETUP_TOOL have
                                // no limit, and any other mode is refused.
                                if (((loginUser.m_loginMode == LOGIN_MODE.CONTROL || loginUser.m_loginMode == LOGIN_MODE.CLIENT || loginUser.m_loginMode == LOGIN_MODE.MINI_CONTROL) &&
                                      m_dicLoginlist.Count < lServer.m_NetworkInfo.m_nMaxUserCount) ||
                                    ((loginUser.m_loginMode == LOGIN_MODE.CLIENT_TOOL || loginUser.m_loginMode == LOGIN_MODE.SETUP_TOOL)))
                                {
                                    reqObj.m_nResCode = RES_CODE.SUCCESS;

                                    // A failure here overwrites the SUCCESS code just set with
                                    // INVALID_CLIENT.
                                    if (SetPeerIPofDefaultStorageServer(loginUser.m_strIPAddress) == RET_TYPE.RET_FAILURE)
                                    {
                                        reqObj.m_nResCode = RES_CODE.INVALID_CLIENT;
                                        return RET_TYPE.RET_FAILURE;
                                    }

                                    SetUserMacList(user1);

                                    MasterServer mServer = GetMasterServerFromObjlist();
                                    // A stored value of -16 is sent as 16; any other value is
                                    // copied as it is.
                                    if (mServer.m_regInfo.m_nMaxDeviceCount == -16)
                                    {
                                        user1.m_nMaxCamera = mServer.m_regInfo.m_nMaxDeviceCount * -1;
                                    }
                                    else
                                    {
                                        user1.m_nMaxCamera = mServer.m_regInfo.m_nMaxDeviceCount;
                                    }

                                    // The reply data is rebuilt: the matched user goes first,
                                    // carrying the authorised camera list of its parent-L user.
                                    // That list object is shared by reference, not copied.
                                    reqObj.m_lstData.Clear();
                                    User tmpUser = GetParentLFromObjlist(user1.m_nUID) as User;
                                    if (tmpUser != null)
                                    {
                                        user1.m_lstAuthCameraUID = tmpUser.m_lstAuthCameraUID;
                                    }

                                    reqObj.m_lstData.Add(user1);

                                    // Each new session key gets one entry. Normal modes store a
                                    // reduced User (UID, name, client IP) and log with parameter
                                    // 0. Tool modes store the matched user and log with parameter
                                    // 1. A session already present is neither re-added nor logged
                                    // again.
                                    if (loginUser.m_loginMode == LOGIN_MODE.CONTROL || loginUser.m_loginMode == LOGIN_MODE.CLIENT || loginUser.m_loginMode == LOGIN_MODE.MINI_CONTROL)
                                    {
                                        if (!m_dicLoginlist.ContainsKey((uint)reqObj.m_lSessionID))
                                        {
                                            User userLogin = new User();
                                            userLogin.m_nUID = user1.m_nUID;
                                            userLogin.m_strName = user1.m_strName;
                                            userLogin.m_strClientIPAddress = loginUser.m_strClientIPAddress;
                                            m_dicLoginlist.Add((uint)reqObj.m_lSessionID, userLogin);

                                            if (loginUser.m_bSaveLoginLog)
                                            {
                                                InsertLog(LOG_TYPE.LOGIN, userLogin, 0);
                                            }
                                        }
                                    }
                                    if (loginUser.m_loginMode == LOGIN_MODE.CLIENT_TOOL || loginUser.m_loginMode == LOGIN_MODE.SETUP_TOOL)
                                    {
                                        if (!m_dicToolLoginlist.ContainsKey((uint)reqObj.m_lSessionID))
                                        {
                                            m_dicToolLoginlist.Add((uint)reqObj.m_lSessionID, user1);

                                            if (loginUser.m_bSaveLoginLog)
                                            {
                                                InsertLog(LOG_TYPE.LOGIN, user1, 1);
                                            }
                                        }
                                    }

                                    // time zone info
                                    GetTimeZoneInfo(reqObj);

                                    // model cap
                                    reqObj.m_lstData.Add(m_ModelCap);

                                    //request disk failover info
                                    List<Unit> lstLunit = new List<Unit>();
                                    // After time zone data and the model capability, every local
                                    // storage unit is appended, so the reply ends with these
                                    // units.
                                    GetUnitListFromObjlist(ref lstLunit, UNIT_TYPE.LOCAL_STORAGE);
                                    foreach (var unitLun in lstLunit)
                                    {
                                        reqObj.m_lstData.Add(unitLun);
                                    }

                                    return RET_TYPE.RET_SUCCESS;
                                }
                                else
                                {
                                    reqObj.m_nResCode = RES_CODE.OUT_OF_MAXIMUM_CLIENTS;
                                    return RET_TYPE.RET_FAILURE;
                                }
                            }
                            else
                            {
                                reqObj.m_nResCode = RES_CODE.INVALID_LOGIN_MODE;
                                return RET_TYPE.RET_FAILURE;
                            }
                        }
                        else
                        {
                            reqObj.m_nResCode = RES_CODE.PASSWORD_NOT_MATCHED;
                            return RET_TYPE.RET_FAILURE;
                        }
                    }
                }

                // No stored user or virtual account had the given name.
                reqObj.m_nResCode = RES_CODE.NO_SUCH_USER_NAME;
                return RET_TYPE.RET_FAILURE;
            }
            else
            {
                reqObj.m_nResCode = RES_CODE.NO_USER_LIST;
                return RET_TYPE.RET_FAILURE;
            }
        }
        /// <summary>
        /// The first entry is the pseudo MAC built from the master server OID. It is followed by
        /// the MAC of each network interface returned by GetNetworkInfo, and any earlier entries
        /// are cleared.
        /// </summary>
        private void SetUserMacList(User user)
        {
            StorageServer sServer = GetUnitFromObjlist(DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;

            string strMac = "";
            GetUniqMACAddress(ref strMac);
            user.m_lstMACAddress.Clear();
            user.m_lstMACAddress.Add(strMac);

            List<NicInfo> lstInfo = new List<NicInfo>();
            GetNetworkInfo(ref lstInfo);
            foreach (var val in lstInfo)
            {
                user.m_lstMACAddress.Add(val.m_strMACAddress);
            }
        }

        /// <summary>
        /// generate pseudo-mac address for being client matching.
        /// client get first mac address after login, but has not network configuration info.
        /// </summary>
        /// <param name="strMac"></param>
        private void GetUniqMACAddress(ref string strMac)
        {
            // Converts the master server's byte OID to a string and takes characters 2 to 13 as
            // six two-character groups joined by colons. The first two characters are skipped. For
            // example, a string shaped "xxAABBCCDDEEFF..." gives "AA:BB:CC:DD:EE:FF". The OID
            // string must be at least 14 characters long, or Substring throws
            // ArgumentOutOfRangeException.
            MasterServer umServer = GetMasterServerFromObjlist();

            string strOID = "";
            NVRUtil.ConvertbyteOIDTostrOID(ref strOID, umServer.m_byteOID);
            strMac = string.Format("{0}:{1}:{2}:{3}:{4}:{5}", strOID.Substring(2, 2), strOID.Substring(4, 2), strOID.Substring(6, 2), strOID.Substring(8, 2), strOID.Substring(10, 2), strOID.Substring(12, 2));
        }

        /// <summary>
        /// The check passes when the running runtime's major version is 4 or higher. A lower
        /// version maps to "No Value" and fails, and so does an exception while the version is
        /// read.
        /// </summary>
        private RET_TYPE CheckDotNETFramework()
        {
            string encoding = "";
            try
            {
                // Running on Linux: Mono keeps no .NET setup key in HKLM; the running runtime's version answers the same question.
                encoding = Environment.Version.Major >= 4 ? "1" : "No Value";
            }
            catch (Exception e)
            {
                OutputDebugString((int)LOG_LEVEL.LL_DEBUG, null, "CheckDotNETFramework GetValue Fail!" + e.Message);
                return RET_TYPE.RET_FAILURE;
            }

            if (encoding == "No Value")
            {
                OutputDebugString((int)LOG_LEVEL.LL_DEBUG, null, "CheckDotNETFramework No Value Fail!");
                return RET_TYPE.RET_FAILURE;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Fails when the LICENSE_UPDATE units cannot be listed, or when exactly one exists with
        /// status -1. No such unit, or more than one, passes.
        /// </summary>
        private RET_TYPE CheckReadyToObjList()
        {
            List<Unit> lstUnit = new List<Unit>();
            if (GetUnitListFromObjlist(ref lstUnit, UNIT_TYPE.LICENSE_UPDATE) == RET_TYPE.RET_FAILURE)
            {
                return RET_TYPE.RET_FAILURE;
            }
            if (lstUnit.Count == 1 && lstUnit[0].m_nStatus == -1)
            {
                return RET_TYPE.RET_FAILURE;
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Only the major version is compared against the client's m_nParam; the minor version is
        /// read and not used. For example, a server at major 3 rejects a client reporting 2 and
        /// logs both numbers.
        /// </summary>
        private RET_TYPE CheckComVersion(int major)
        {
            ushort c_major = 0;
            ushort c_minor = 0;
            NVRUtil.GetComVersion(ref c_major, ref c_minor);

            if (c_major != major)
            {
                OutputDebugString((int)LOG_LEVEL.LL_DEBUG, null, string.Format("CheckComVersion Login Fail client[{0}] ware[{1}]", major, c_major));
                return RET_TYPE.RET_FAILURE;
            }

            return RET_TYPE.RET_SUCCESS;
        }
    }
}

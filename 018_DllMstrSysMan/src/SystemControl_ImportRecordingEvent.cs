/*
 * Imports recording, event and NAS backup settings from INI files in an extract folder
 * (Recording.ini, Event.ini, Backup.ini) into the database and the in-memory object list. Most
 * importers read numbered sections or keys (1, 2, 3, …) until IniReadValue returns the string
 * "fail", which these methods treat as a missing key. Schedules, holidays, emails and sound files
 * are built as new units with CreateUnitToDB. Cameras, alarm inputs and the local storage server
 * are taken from the object list with Copy(), changed, and written back with UpdateUnitToDB, and
 * in most cases with UpdateUnitToObjlist too. Each importer returns RET_FAIL at the first failed
 * database or object-list call, and nothing written before that point is undone here.
 */
using System;
using System.Collections.Generic;
using System.IO;

using NiwLib;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using NiwLib.NiwInfo;
using System.IO.Compression;
using System.Security.Cryptography;

namespace DllMstrSysMan
{
    partial class SystemControl
    {
        #region cfg 추출 후 처리

        /// <summary>
        /// Builds one ScheduleRecord for each "SCHEDULE n" section of Recording.ini and stores it
        /// in the database. It then points each activated camera listed in that section at the new
        /// schedule's UID. It returns RET_SUCCESS once a section has no Name, and RET_FAIL as soon
        /// as a create or update call fails.
        /// </summary>
        CommonLib.RET_TYPE ImportRecordingScheduleCfgEx(string strExtractPath)
        {
            // InitRecordingScheduleEx runs before anything is read. If it fails, the INI file is
            // never opened.
            if (InitRecordingScheduleEx() != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;

            // The path is joined with a backslash, so the extract path should not already end with
            // one.
            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Recording.ini");
            int nScheduleCounter = 0;
            // Section numbers must have no gaps. If "SCHEDULE 2" has no Name, the loop stops and
            // "SCHEDULE 3" is never read.
            while (true)
            {
                nScheduleCounter++;

                // Schedule Loop
                string strSec = string.Format("SCHEDULE {0}", nScheduleCounter);
                string strName = iniFile.IniReadValue(strSec, "Name");
                // "fail" is the missing-key result, so a schedule literally named "fail" would
                // also end the import.
                if (strName == "fail") break;

                ScheduleRecord Schedule = new ScheduleRecord();
                Schedule.m_strName = strName;
                Schedule.m_strDescription = iniFile.IniReadValue(strSec, "Description");
                // Each imported schedule is placed one level below the root schedule, whatever the
                // file says.
                Schedule.m_nDepthL = 1;
                Schedule.m_nParentLID = DEF_NETWORK.ROOT_SCHEDULE_UID;

                for (int nLine = 0; nLine < 8; nLine++)
                {
                    // Schedule Line Loop
                    int nCounter = 0;
                    while (true)
                    {
                        nCounter++;
                        string strLineNSec = string.Format("SCHEDULE LINE {0}_{1}_{2}", nScheduleCounter, (nLine + 1), nCounter);
                        string strScheduleUID = iniFile.IniReadValue(strLineNSec, "ScheduleUID");
                        // A missing ScheduleUID ends only this line's list. nCounter restarts at 1
                        // for the next nLine.
                        if (strScheduleUID == "fail") break;

                        ScheduleLine sScheduleLine = new ScheduleLine();
                        // ScheduleUID becomes the line's parent LID. Convert.ToUInt32 throws on a
                        // negative or non-numeric value, and that exception leaves this method.
                        sScheduleLine.m_nParentLID = Convert.ToUInt32(strScheduleUID);
                        // These keys are required. A missing key yields "fail", which
                        // Convert.ToInt32 rejects with a FormatException.
                        sScheduleLine.m_nDayOfWeek = Convert.ToInt32(iniFile.IniReadValue(strLineNSec, "DayOfWeek"));
                        sScheduleLine.m_nStartHour = Convert.ToInt32(iniFile.IniReadValue(strLineNSec, "StartHour"));
                        sScheduleLine.m_nStartMin = Convert.ToInt32(iniFile.IniReadValue(strLineNSec, "StartMin"));
                        sScheduleLine.m_nEndHour = Convert.ToInt32(iniFile.IniReadValue(strLineNSec, "EndHour"));
                        sScheduleLine.m_nEndMin = Convert.ToInt32(iniFile.IniReadValue(strLineNSec, "EndMin"));
                        // The integer is cast to SCHEDULE_TYPE without a range check, so any
                        // number is accepted.
                        sScheduleLine.m_ScheduleType = (CommonLib.SCHEDULE_TYPE)Convert.ToInt32(iniFile.IniReadValue(strLineNSec, "ScheduleType"));

                        Schedule.m_aScheduleLineList[nLine].Add(sScheduleLine);
                    }
                }

                // Schedule to GDB
                Unit pUnit = Schedule;
                // The camera loop below reads Schedule.m_nUID, so it relies on the UID that the
                // Schedule object carries after this call.
                if (CreateUnitToDB(ref pUnit) != CommonLib.RET_TYPE.RET_SUCCESS)
                    return CommonLib.RET_TYPE.RET_FAIL;

                // 해당 스케줄을 참조하는 카메라들도 변경(보안)
                int nCameraCnt = 0;
                // Camera references are keys inside the schedule's own section ("CameraOID 1",
                // "CameraOID 2", …), not separate sections, and they stop at the first gap.
                while (true)
                {
                    nCameraCnt++;

                    string strCamSec = string.Format("CameraOID {0}", nCameraCnt);
                    string strCamOID = iniFile.IniReadValue(strSec, strCamSec);
                    if (strCamOID == "fail") break;

                    Camera TmpCam = new Camera();
                    // TmpCam only carries the converted OID bytes for the lookup until it is
                    // replaced by a copy of the found camera.
                    NVRUtil.ConvertstrOIDTbyteOID(ref TmpCam.m_byteOID, strCamOID);
                    // OIDs with no matching camera in the object list are skipped without error.
                    Camera pTargetCam = GetCameraFromObjlist(TmpCam.m_byteOID);
                    if (pTargetCam != null)
                    {
                        // Only activated cameras are reassigned. Inactive cameras keep whatever
                        // schedule they had.
                        if (pTargetCam.m_bActivated != 0)
                        {
                            // Changes go onto the result of Copy() and are written with
                            // UpdateUnitToDB only. This method does not call UpdateUnitToObjlist.
                            TmpCam = pTargetCam.Copy();

                            TmpCam.m_Record.m_nScheduleUID = Schedule.m_nUID;
                            // The current and the removed schedule UID are both set to the new
                            // schedule.
                            TmpCam.m_Record.m_nRemovedScheduleUID = Schedule.m_nUID;

                            if (UpdateUnitToDB(TmpCam) != CommonLib.RET_TYPE.RET_SUCCESS)
                                return CommonLib.RET_TYPE.RET_FAIL;
                        }
                    }
                }
            }

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Creates one Holiday unit in the database for each "HOLIDAY n" section of Recording.ini,
        /// in order, and stops at the first section without a Name. It calls InitRecordingHolidayEx
        /// first and returns RET_FAIL if that call or any create fails.
        /// </summary>
        CommonLib.RET_TYPE ImportRecordingHolidayCfgEx(string strExtractPath)
        {
            // If the init step fails, no holiday is read.
            if (InitRecordingHolidayEx() != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;

            // Holiday
            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Recording.ini");
            // Numbering starts at 1 and must have no gaps, as in the schedule loop.
            int nHolidayCounter = 0;
            while (true)
            {
                nHolidayCounter++;

                string strHolidaySec = string.Format("HOLIDAY {0}", nHolidayCounter);
                string strName = iniFile.IniReadValue(strHolidaySec, "Name");
                if (strName == "fail") break;

                Holiday Holiday = new Holiday();
                Holiday.m_strName = strName;
                Holiday.m_strDescription = iniFile.IniReadValue(strHolidaySec, "Description");
                // Date, RangeStart and RangeEnd are read as Int32 and passed to
                // NVRUtil.ConvertTimeTToDateTime with DateTimeKind.Local. A value outside the
                // Int32 range throws an OverflowException, and a missing key throws a
                // FormatException.
                Holiday.m_tDate = NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(iniFile.IniReadValue(strHolidaySec, "Date")), DateTimeKind.Local);
                // The cycle and range type integers are cast to their enums without a range check.
                Holiday.m_nCycleType = (CommonLib.HOLIDAY_CYCLE_TYPE)Convert.ToInt32(iniFile.IniReadValue(strHolidaySec, "CycleType"));
                Holiday.m_nCycleCount = Convert.ToInt32(iniFile.IniReadValue(strHolidaySec, "CycleCount"));
                Holiday.m_tRangeStart = NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(iniFile.IniReadValue(strHolidaySec, "RangeStart")), DateTimeKind.Local);
                Holiday.m_nRangeType = (CommonLib.HOLIDAY_RANGE_TYPE)Convert.ToInt32(iniFile.IniReadValue(strHolidaySec, "RangeType"));
                Holiday.m_nRangeCount = Convert.ToInt32(iniFile.IniReadValue(strHolidaySec, "RangeCount"));
                Holiday.m_tRangeEnd = NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(iniFile.IniReadValue(strHolidaySec, "RangeEnd")), DateTimeKind.Local);

                // Holiday to GDB
                Unit pUnit = Holiday;
                // Holidays are only created in the database here. No object-list call is made.
                if (CreateUnitToDB(ref pUnit) != CommonLib.RET_TYPE.RET_SUCCESS)
                    return CommonLib.RET_TYPE.RET_FAIL;

            }

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Applies the per-camera recording settings from the "CAMERA n" sections of Recording.ini
        /// to cameras already in the object list. Each matched camera is copied, overwritten and
        /// written to both the database and the object list. Sections whose OID matches no camera
        /// are skipped.
        /// </summary>
        CommonLib.RET_TYPE ImportRecordingCameraCfgEx(string strExtractPath)
        {
            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Recording.ini");

            OutputDebugStringStorageDisk("ImportRecordingCameraCfgEx-DiskList");

            // Camera
            int nCameraCounter = 0;
            while (true)
            {
                nCameraCounter++;

                string strCamSec = string.Format("CAMERA {0}", nCameraCounter);
                string strOID = iniFile.IniReadValue(strCamSec, "OID");
                if (strOID == "fail") break;

                Camera Cam = new Camera();
                NVRUtil.ConvertstrOIDTbyteOID(ref Cam.m_byteOID, strOID);
                Camera pTargetCam = GetCameraFromObjlist(Cam.m_byteOID);
                if (pTargetCam != null)
                {
                    // Work is done on the result of Copy(). The object list is only changed
                    // through UpdateUnitToObjlist further down.
                    Cam = pTargetCam.Copy();

                    // These five times are required. A missing key ("fail") or a negative number
                    // makes Convert.ToUInt32 throw.
                    Cam.m_Record.m_nMotionPreRecTime = Convert.ToUInt32(iniFile.IniReadValue(strCamSec, "MotionPreRecTime"));
                    Cam.m_Record.m_nMotionPostRecTime = Convert.ToUInt32(iniFile.IniReadValue(strCamSec, "MotionPostRecTime"));
                    Cam.m_Record.m_nAlarmPreRecTime = Convert.ToUInt32(iniFile.IniReadValue(strCamSec, "AlarmPreRecTime"));
                    Cam.m_Record.m_nAlarmPostRecTime = Convert.ToUInt32(iniFile.IniReadValue(strCamSec, "AlarmPostRecTime"));
                    Cam.m_Record.m_nVlossPreRecTime = Convert.ToUInt32(iniFile.IniReadValue(strCamSec, "VlossPreRecTime"));

                    // The IV and audio times are optional. Missing pre-times become 0 and missing
                    // post-times become 10, so a file without IVPostRecTime yields
                    // m_nIVPostRecTime = 10.
                    string strIVPre = iniFile.IniReadValue(strCamSec, "IVPreRecTime");
                    if (strIVPre != "fail")
                        Cam.m_Record.m_nIVPreRecTime = Convert.ToUInt32(strIVPre);
                    else
                        Cam.m_Record.m_nIVPreRecTime = 0;
                    string strIVPost = iniFile.IniReadValue(strCamSec, "IVPostRecTime");
                    if (strIVPost != "fail")
                        Cam.m_Record.m_nIVPostRecTime = Convert.ToUInt32(strIVPost);
                    else
                        Cam.m_Record.m_nIVPostRecTime = 10;

                    string strAudioPre = iniFile.IniReadValue(strCamSec, "AudioPreRecTime");
                    if (strAudioPre != "fail")
                        Cam.m_Record.m_nAudioPreRecTime = Convert.ToUInt32(strAudioPre);
                    else
                        Cam.m_Record.m_nAudioPreRecTime = 0;
                    string strAudioPost = iniFile.IniReadValue(strCamSec, "AudioPostRecTime");
                    if (strAudioPost != "fail")
                        Cam.m_Record.m_nAudioPostRecTime = Convert.ToUInt32(strAudioPost);
                    else
                        Cam.m_Record.m_nAudioPostRecTime = 10;

                    // Both FPS values and both frame types are required. The frame types are cast
                    // to REC_FRAME_TYPE without a range check.
                    Cam.m_Record.m_NormalRecFPS = Convert.ToInt32(iniFile.IniReadValue(strCamSec, "NormalRecFPS"));
                    Cam.m_Record.m_NormalRecFrameType = (CommonLib.REC_FRAME_TYPE)Convert.ToInt32(iniFile.IniReadValue(strCamSec, "NormalRecFrameType"));
                    Cam.m_Record.m_EventRecFPS = Convert.ToInt32(iniFile.IniReadValue(strCamSec, "EventRecFPS"));
                    Cam.m_Record.m_EventRecFrameType = (CommonLib.REC_FRAME_TYPE)Convert.ToInt32(iniFile.IniReadValue(strCamSec, "EventRecFrameType"));
                    // AutoRemoveDay is optional and falls back to 0.
                    string strAutoRemoveDay = iniFile.IniReadValue(strCamSec, "AutoRemoveDay");
                    if (strAutoRemoveDay != "fail")
                        Cam.m_Record.m_nAutoRemoveDay = Convert.ToInt32(strAutoRemoveDay);
                    else
                        Cam.m_Record.m_nAutoRemoveDay = 0;

                    // For an inactive camera, the RecDisk key is never read. The disk and removed
                    // disk become NONE, and both schedule UIDs become 0.
                    if (Cam.m_bActivated == 0)
                    {
                        Cam.m_Record.m_RecDisk = CommonLib.DRIVE_INDEX.NONE;
                        Cam.m_Record.m_nScheduleUID = 0;
                        Cam.m_Record.m_nRemovedScheduleUID = 0;
                        Cam.m_Record.m_RemovedRecDisk = CommonLib.DRIVE_INDEX.NONE;
                    }
                    else
                    {
                        // RecDisk is required for activated cameras. It is cast straight to
                        // DRIVE_INDEX and may hold several drive bits.
                        CommonLib.DRIVE_INDEX driveindex = (CommonLib.DRIVE_INDEX)Convert.ToInt32(iniFile.IniReadValue(strCamSec, "RecDisk"));
                        OutputDebugString(2, "ImportRecordingCameraCfgEx - cfg driveindex", string.Format("{0} {1}", Cam.m_strName, driveindex));

                        // CheckValidDriveIndex accepts NONE, so NONE from the file passes and
                        // stays NONE. Any other value must match a usable local disk.
                        if (CheckValidDriveIndex(driveindex))
                        {
                            OutputDebugString(2, "ImportRecordingCameraCfgEx - cfg driveindex Valid !!", string.Format("{0} {1}", Cam.m_strName, driveindex));
                            Cam.m_Record.m_RecDisk = driveindex;
                        }
                        else
                        {
                            OutputDebugString(2, "ImportRecordingCameraCfgEx - cfg driveindex Invalid !!", string.Format("{0} {1}", Cam.m_strName, driveindex));
                            // A disk index that matches no fixed, normal disk is replaced with
                            // NONE rather than failing the import.
                            Cam.m_Record.m_RecDisk = CommonLib.DRIVE_INDEX.NONE;
                        }

                        // 드라이브가 없으면 스케줄 제거
                        if (Cam.m_Record.m_RecDisk == CommonLib.DRIVE_INDEX.NONE)
                        {
                            // Whether NONE came from the file or from a rejected index, the camera
                            // loses its schedule and removed schedule. This includes any UID set
                            // by ImportRecordingScheduleCfgEx.
                            Cam.m_Record.m_nScheduleUID = 0;
                            Cam.m_Record.m_nRemovedScheduleUID = 0;
                        }
                    }

                    // Camera to GDB
                    if (UpdateUnitToDB(Cam) != CommonLib.RET_TYPE.RET_SUCCESS)
                        return CommonLib.RET_TYPE.RET_FAIL;

                    // Camera to Objlist
                    if (UpdateUnitToObjlist(Cam) != CommonLib.RET_TYPE.RET_SUCCESS)
                        return CommonLib.RET_TYPE.RET_FAIL;
                }
            }

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Reports whether a DRIVE_INDEX names a usable local disk. NONE returns true at once.
        /// Otherwise each disk of the local storage server is mapped from the first character of
        /// its name to a DRIVE_INDEX. The first disk whose bits are all contained in di, with drive
        /// type FIXED and status DISK_NORMAL, gives true. If no disk matches, the result is false.
        /// </summary>
        private bool CheckValidDriveIndex(DRIVE_INDEX di)
        {
            // The storage server is looked up with an "as" cast before the NONE test, so the
            // lookup runs even when its result is not needed.
            StorageServer pStorageServer = GetUnitFromObjlist(CommonLib.DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            if (di == CommonLib.DRIVE_INDEX.NONE)
            {
                return true;
            }

            for (int i = 0; i < pStorageServer.m_lstDiskInfo.Count; i++)
            {
                DRIVE_INDEX driveindex = ConvertDiskNameToDriveIndex(pStorageServer.m_lstDiskInfo[i].m_strName.Substring(0, 1));
                // di is used as a bit set. For example, if di has the C and D bits and the disk is
                // "D:\", then di & D equals D. That disk is accepted if it is fixed and normal,
                // even though C is also set.
                if ((di & driveindex) == driveindex &&
                    pStorageServer.m_lstDiskInfo[i].m_nDriveType == CommonLib.DRIVE_TYPE.FIXED &&
                    pStorageServer.m_lstDiskInfo[i].m_nDiskStatus == CommonLib.DISK_STATUS.DISK_NORMAL)
                {
                    OutputDebugString(2, "CheckValidDriveIndex Success !! - storage disk", string.Format("{0} DRIVE_TYPE {1} STATUS {2}", pStorageServer.m_lstDiskInfo[i].m_strName, pStorageServer.m_lstDiskInfo[i].m_nDriveType, pStorageServer.m_lstDiskInfo[i].m_nDiskStatus));
                    return true;
                }
            }
            return false;
        }

        private void OutputDebugStringStorageDisk(string func_name)
        {
        }

        /// <summary>
        /// Runs the four Event.ini importers in a fixed order: cameras, alarm-in presets, emails,
        /// then alert sounds. It stops at the first one that does not return RET_SUCCESS.
        /// extractedFiles goes only to the alert-sound step, which appends the paths of the sound
        /// files it handles.
        /// </summary>
        CommonLib.RET_TYPE ImportEventCfgEx(string strExtractPath, List<string> extractedFiles)
        {
            if (ImportEventCameraCfgEx(strExtractPath) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            if (ImportEventAlarmInPresetCfgEx(strExtractPath) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            if (ImportEventEmailCfgEx(strExtractPath) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            if (ImportEventAlertSoundCfgEx(strExtractPath, extractedFiles) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            return CommonLib.RET_TYPE.RET_SUCCESS;
        }
        /// <summary>
        /// For each "CAMERA n" section of Event.ini that matches an existing camera, sets the event
        /// duration and rebuilds the list of linked alarm inputs. The updated copy is written to
        /// the database and then to the object list.
        /// </summary>
        CommonLib.RET_TYPE ImportEventCameraCfgEx(string strExtractPath)
        {
            // Event Camera
            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Event.ini");
            int nCameraCounter = 0;
            while (true)
            {
                nCameraCounter++;

                string strCamSec = string.Format("CAMERA {0}", nCameraCounter);
                string strOID = iniFile.IniReadValue(strCamSec, "OID");
                if (strOID == "fail") break;

                Camera Cam = new Camera();
                NVRUtil.ConvertstrOIDTbyteOID(ref Cam.m_byteOID, strOID);
                Camera pTargetCam = GetCameraFromObjlist(Cam.m_byteOID);
                if (pTargetCam != null)
                {
                    Cam = pTargetCam.Copy();

                    // EventDuration is required. A missing key throws a FormatException.
                    Cam.m_nEventDuration = Convert.ToInt32(iniFile.IniReadValue(strCamSec, "EventDuration"));
                    // The list is cleared first, so it ends up holding only the alarm inputs named
                    // in the file. Those are keys "AlarmInOID 1", "AlarmInOID 2", … read up to the
                    // first gap.
                    Cam.m_lstLinkedAlarmInUID.Clear();
                    int nAlarmInCntPerCam = 0;
                    while (true)
                    {
                        nAlarmInCntPerCam++;

                        string strAlarmInNumSec = string.Format("AlarmInOID {0}", nAlarmInCntPerCam);
                        string strOIDString = iniFile.IniReadValue(strCamSec, strAlarmInNumSec);
                        if (strOIDString == "fail") break;

                        AlarmIn Alarm = new AlarmIn();
                        NVRUtil.ConvertstrOIDTbyteOID(ref Alarm.m_byteOID, strOIDString);
                        AlarmIn pTargetAlarm = GetAlarmInFromObjlist(Alarm.m_byteOID);
                        // OIDs are resolved to the UIDs of alarm inputs in the object list.
                        // Unknown OIDs are dropped without error.
                        if (pTargetAlarm != null)
                            Cam.m_lstLinkedAlarmInUID.Add(pTargetAlarm.m_nUID);
                    }

                    // Camera to GDB
                    if (UpdateUnitToDB(Cam) != CommonLib.RET_TYPE.RET_SUCCESS)
                        return CommonLib.RET_TYPE.RET_FAIL;

                    // Camera to Objlist
                    if (UpdateUnitToObjlist(Cam) != CommonLib.RET_TYPE.RET_SUCCESS)
                        return CommonLib.RET_TYPE.RET_FAIL;
                }
            }

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Sets the preset number of each existing alarm input listed in the "ALARM_IN n" sections
        /// of Event.ini. Each changed copy is written to the database and then to the object list.
        /// Unknown OIDs are skipped.
        /// </summary>
        CommonLib.RET_TYPE ImportEventAlarmInPresetCfgEx(string strExtractPath)
        {
            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Event.ini");
            int nAlarmInCounter = 0;
            while (true)
            {
                nAlarmInCounter++;

                string strAlarmInSec = string.Format("ALARM_IN {0}", nAlarmInCounter);
                string strOID = iniFile.IniReadValue(strAlarmInSec, "OID");
                if (strOID == "fail") break;

                AlarmIn Alarm = new AlarmIn();
                NVRUtil.ConvertstrOIDTbyteOID(ref Alarm.m_byteOID, strOID);
                AlarmIn pTargetAlarm = GetAlarmInFromObjlist(Alarm.m_byteOID);
                if (pTargetAlarm != null)
                {
                    Alarm = pTargetAlarm.Copy();

                    // Preset is required and must parse as Int32.
                    Alarm.m_nPreset = Convert.ToInt32(iniFile.IniReadValue(strAlarmInSec, "Preset"));

                    // Alarm to GDB
                    if (UpdateUnitToDB(Alarm) != CommonLib.RET_TYPE.RET_SUCCESS)
                        return CommonLib.RET_TYPE.RET_FAIL;

                    // Alarm to Objlist
                    if (UpdateUnitToObjlist(Alarm) != CommonLib.RET_TYPE.RET_SUCCESS)
                        return CommonLib.RET_TYPE.RET_FAIL;
                }
            }

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Calls InitEmailEx, then builds one Email per "EMAIL n" section of Event.ini. Each email
        /// is created in the database with only its name and description, so that it gets a UID.
        /// The rest of its fields, receivers, CCs and cameras are then filled in using that UID as
        /// their parent LID. The finished email is written again with UpdateUnitToDB.
        /// </summary>
        CommonLib.RET_TYPE ImportEventEmailCfgEx(string strExtractPath)
        {
            // If the init step fails, no email is read.
            if (InitEmailEx() != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;

            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Event.ini");
            int nEmailCounter = 0;
            while (true)
            {
                nEmailCounter++;

                // Email Loop
                string strSec = string.Format("EMAIL {0}", nEmailCounter);
                string strName = iniFile.IniReadValue(strSec, "Name");
                if (strName == "fail") break;

                Email Email = new Email();
                Email.m_strName = strName;
                Email.m_strDescription = iniFile.IniReadValue(strSec, "Description");

                // Email to GDB
                Unit pUnit = Email;
                // The create must come before the lines below, because receivers, CCs and cameras
                // take Email.m_nUID as their m_nParentLID.
                if (CreateUnitToDB(ref pUnit) != CommonLib.RET_TYPE.RET_SUCCESS)
                    return CommonLib.RET_TYPE.RET_FAIL;

                // The text fields are stored as read, so a missing one is stored as the string
                // "fail". UseAuthentication, SMTPPort and UseSSL are required numbers, and a
                // missing one throws.
                Email.m_strSubject = iniFile.IniReadValue(strSec, "Subject");
                Email.m_strSenderName = iniFile.IniReadValue(strSec, "SenderName");
                Email.m_strSenderAddr = iniFile.IniReadValue(strSec, "SenderAddress");
                Email.m_strSenderServer = iniFile.IniReadValue(strSec, "SenderServer");
                Email.m_nUseAuthentication = Convert.ToInt32(iniFile.IniReadValue(strSec, "UseAuthentication"));
                Email.m_strSenderID = iniFile.IniReadValue(strSec, "SenderID");
                Email.m_strSenderPwd = iniFile.IniReadValue(strSec, "SenderPassword");
                Email.m_nSMTPPort = Convert.ToInt32(iniFile.IniReadValue(strSec, "SMTPPort"));
                Email.m_bUseSSL = Convert.ToInt32(iniFile.IniReadValue(strSec, "UseSSL"));

                // Receivers
                Email.m_lstReceiver.Clear();
                int nReceivers = 0;
                while (true)
                {
                    nReceivers++;

                    // Receivers are keys inside the email's section, "Receiver Address 1",
                    // "Receiver Address 2", …, and stop at the first missing address.
                    string strReceiverAddr = iniFile.IniReadValue(strSec, string.Format("Receiver Address {0}", nReceivers));
                    if (strReceiverAddr == "fail") break;

                    EmailReceiver Receiver = new EmailReceiver();
                    Receiver.m_nParentLID = Email.m_nUID;
                    Receiver.m_strAddress = strReceiverAddr;

                    string strReceiverUser = iniFile.IniReadValue(strSec, string.Format("Receiver User {0}", nReceivers));
                    // The matching "Receiver User n" name is resolved through the object list. An
                    // unknown or missing name gives m_nUID 0, while the address is still kept.
                    User solider = GetUserWithNameFromObjlist(strReceiverUser);
                    if (solider != null)
                        Receiver.m_nUID = solider.m_nUID;
                    else
                        Receiver.m_nUID = 0;

                    Email.m_lstReceiver.Add(Receiver);
                }

                // Ccs
                Email.m_lstCC.Clear();
                int nCCs = 0;
                while (true)
                {
                    nCCs++;

                    // CC entries follow the same pattern as receivers, with "CC Address n" and "CC
                    // User n" keys.
                    string strCCAddr = iniFile.IniReadValue(strSec, string.Format("CC Address {0}", nCCs));
                    if (strCCAddr == "fail") break;

                    EmailCC Cc = new EmailCC();
                    Cc.m_nParentLID = Email.m_nUID;
                    Cc.m_strAddress = strCCAddr;

                    string strReceiverUser = iniFile.IniReadValue(strSec, string.Format("CC User {0}", nCCs));
                    User solider = GetUserWithNameFromObjlist(strReceiverUser);
                    if (solider != null)
                        Cc.m_nUID = solider.m_nUID;
                    else
                        Cc.m_nUID = 0;

                    Email.m_lstCC.Add(Cc);
                }

                // Cameras
                Email.m_lstCamera.Clear();
                int nCameraCounter = 0;
                while (true)
                {
                    nCameraCounter++;

                    // Email cameras live in their own sections named by email and camera index.
                    // For example, the second camera of the first email is "EMAIL CAMERA 1_2".
                    string strCamSec = string.Format("EMAIL CAMERA {0}_{1}", nEmailCounter, nCameraCounter);
                    string strOID = iniFile.IniReadValue(strCamSec, "OID");
                    if (strOID == "fail") break;

                    Camera Cam = new Camera();
                    NVRUtil.ConvertstrOIDTbyteOID(ref Cam.m_byteOID, strOID);
                    Camera pTargetCam = GetCameraFromObjlist(Cam.m_byteOID);
                    if (pTargetCam != null)
                    {
                        // Cameras that are missing or not activated are left out of the email. The
                        // loop still moves on to the next index.
                        if (pTargetCam.m_bActivated != 0)
                        {
                            // This is a new Camera object, not a copy. Only its parent LID, UID,
                            // event type and alarm-in list are set.
                            Cam.m_nParentLID = Email.m_nUID;
                            Cam.m_nUID = pTargetCam.m_nUID;

                            // EventType is required and is cast to CAMERA_EVENT_TYPE without a
                            // range check.
                            Cam.m_EmailEventType = (CommonLib.Control.CAMERA_EVENT_TYPE)(Convert.ToInt32(iniFile.IniReadValue(strCamSec, "EventType")));

                            // Alarm-in OIDs under this camera section are resolved the same way as
                            // in ImportEventCameraCfgEx. Unknown ones are dropped.
                            Cam.m_lstEmailAlarmInUID.Clear();
                            int nAlarmInCntPerCam = 0;
                            while (true)
                            {
                                nAlarmInCntPerCam++;

                                string strAlarmInNumSec = string.Format("AlarmInOID {0}", nAlarmInCntPerCam);
                                string strOIDString = iniFile.IniReadValue(strCamSec, strAlarmInNumSec);
                                if (strOIDString == "fail") break;

                                AlarmIn Alarm = new AlarmIn();
                                NVRUtil.ConvertstrOIDTbyteOID(ref Alarm.m_byteOID, strOIDString);
                                AlarmIn pTargetAlarm = GetAlarmInFromObjlist(Alarm.m_byteOID);
                                if (pTargetAlarm != null)
                                    Cam.m_lstEmailAlarmInUID.Add(pTargetAlarm.m_nUID);
                            }

                            Email.m_lstCamera.Add(Cam);
                        }
                    }
                }


                // Email to GDB
                if (UpdateUnitToDB(Email) != CommonLib.RET_TYPE.RET_SUCCESS)
                    return CommonLib.RET_TYPE.RET_FAIL;
            }

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Reads the "ALERT SOUND" section of Event.ini into a copy of the local storage server and
        /// writes it to the database. It then deletes from the database every event sound file
        /// except the two default UIDs. Finally, for each "EVENT SOUND FILE n" section, it creates
        /// a new EventSoundFile unit and copies the file from the extract folder into the sound
        /// folder under NiwInfoManager.Path.
        /// </summary>
        CommonLib.RET_TYPE ImportEventAlertSoundCfgEx(string strExtractPath, List<string> extractedFiles)
        {
            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Event.ini");
            StorageServer info = GetUnitFromObjlist(CommonLib.DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            StorageServer cpy_info = info.Copy();

            // The two sound names are stored as read, so a missing key stores "fail".
            // UseEventSoundType is required and is cast to EVENT_SOUND_TYPE.
            cpy_info.m_EventSound.m_strDeviceEventSound = iniFile.IniReadValue("ALERT SOUND", "DeviceEventSound");
            cpy_info.m_EventSound.m_strRecordEventSound = iniFile.IniReadValue("ALERT SOUND", "RecordEventSound");
            cpy_info.m_EventSound.m_UseEventSoundType = (EVENT_SOUND_TYPE)Convert.ToInt32(iniFile.IniReadValue("ALERT SOUND", "UseEventSoundType"));

            // The storage server copy is written only to the database here. UpdateUnitToObjlist is
            // not called.
            if (UpdateUnitToDB(cpy_info) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;

            // clean
            List<Unit> lstSoundFiles = new List<Unit>();
            // The list of sound files to delete comes from the object list, but deletion goes
            // through DeleteUnitFromDB only.
            GetUnitListFromObjlist(ref lstSoundFiles, UNIT_TYPE.EVENT_SOUND_FILE);

            // The foreach casts each unit to EventSoundFile, so every unit of type
            // EVENT_SOUND_FILE must be an EventSoundFile, or an InvalidCastException is thrown.
            foreach (EventSoundFile soundFile in lstSoundFiles)
            {
                if (soundFile.m_nUID != CommonLib.DEF_NETWORK.DEFAULT_ALERT_SOUND1_UID &&
                    soundFile.m_nUID != CommonLib.DEF_NETWORK.DEFAULT_ALERT_SOUND2_UID)
                    if (DeleteUnitFromDB(soundFile) != CommonLib.RET_TYPE.RET_SUCCESS)
                        return CommonLib.RET_TYPE.RET_FAIL;
            }

            int nSoundCount = 0;
            while (true)
            {
                nSoundCount++;
                string strSec = string.Format("EVENT SOUND FILE {0}", nSoundCount);
                string strFileName = iniFile.IniReadValue(strSec, "FileName");
                if (strFileName == "fail") break;

                string strPath = NiwInfoManager.Path;
                string strDestPath = "";
                // NiwInfoManager.Path is joined without a separator, so it must already end with
                // one for "sound\" to be a subfolder of it.
                strDestPath = strPath + "sound\\";

                // Both the source and the destination must resolve inside their folders. With
                // extract folder C:\tmp\ex and file name "..\a.wav", the source resolves to
                // C:\tmp\a.wav. That is not under C:\tmp\ex\, so the entry is logged and skipped,
                // and the loop continues with the next number.
                if (!IsPathUnderFolder(strExtractPath + "\\", strExtractPath + "\\" + strFileName) ||
                    !IsPathUnderFolder(strDestPath, strDestPath + strFileName))
                {
                    NVRUtil.OutputDebugString(1, this, string.Format("### ImportEventAlertSoundCfgEx invalid file name [{0}] ###\n", strFileName));
                    continue;
                }

                EventSoundFile soundFile = new EventSoundFile();
                soundFile.m_strFileName = strFileName;

                Unit pUnit = soundFile;
                // The database record is created before the copy. If the copy then throws, the
                // record stays and only a debug message is written.
                if (CreateUnitToDB(ref pUnit) != CommonLib.RET_TYPE.RET_SUCCESS)
                    return CommonLib.RET_TYPE.RET_FAIL;

                // The sound folder is created on first use.
                if (!Directory.Exists(strDestPath)) Directory.CreateDirectory(strDestPath);

                try
                {
                    // The copy overwrites an existing file of the same name in the sound folder.
                    File.Copy(strExtractPath + "\\" + strFileName, strDestPath + strFileName, true);
                }
                catch (Exception e)
                {
                    NVRUtil.OutputDebugString(1, this, string.Format("### ImportEventAlertSoundCfgEx [{0}] ###\n", e.Message));
                }
                
                // The source path in the extract folder is appended whether or not the copy
                // succeeded.
                extractedFiles.Add(strExtractPath + "\\" + strFileName);
            }

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Tells whether strPath resolves to a location inside strFolder. Both paths are made
        /// absolute with Path.GetFullPath, and the path must start with the folder plus a trailing
        /// separator. The comparison ignores case.
        /// </summary>
        private static bool IsPathUnderFolder(string strFolder, string strPath)
        {
            try
            {
                string strFullFolder = Path.GetFullPath(strFolder);
                // The trailing separator stops a sibling folder from matching. For example, folder
                // C:\sound would otherwise accept C:\soundX\a.wav.
                if (!strFullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    strFullFolder += Path.DirectorySeparatorChar;
                return Path.GetFullPath(strPath).StartsWith(strFullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any path that GetFullPath cannot handle, such as one with invalid characters, is
                // treated as outside the folder.
                return false;
            }
        }

        /// <summary>
        /// Runs the four backup importers in a fixed order: NAS, schedule backup, common SR backup,
        /// then scheduled remote backup. It returns RET_FAIL at the first one that does not
        /// succeed.
        /// </summary>
        CommonLib.RET_TYPE ImportBackupCfgEx(string strExtractPath)
        {
            if (ImportNASBackupCfgEx(strExtractPath) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            if (ImportScheduleBackupCfgEx(strExtractPath) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            if (ImportSRBackupCommonCfgEx(strExtractPath) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            if (ImportScheduleRemoteBackupCfgEx(strExtractPath) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;
            return CommonLib.RET_TYPE.RET_SUCCESS;
        }
        /// <summary>
        /// Reads four NAS backup values from the "NAS" section of Backup.ini into a copy of the
        /// local storage server. It writes the copy to the database and then to the object list.
        /// </summary>
        CommonLib.RET_TYPE ImportNASBackupCfgEx(string strExtractPath)
        {
            IniFile iniFile = new IniFile(strExtractPath + "\\" + "Backup.ini");

            // The storage server is found by LOCAL_STORAGE_UID through an "as" cast, and only its
            // copy is changed.
            StorageServer info = GetUnitFromObjlist(CommonLib.DEF_NETWORK.LOCAL_STORAGE_UID) as StorageServer;
            StorageServer cpy_info = info.Copy();

            string strRetryCycle = iniFile.IniReadValue("NAS", "RetryCycle");
            // Every NAS key is optional. The defaults are RetryCycle 10, RetryCount 6,
            // UseAutoRemoveFile 0 and AutoRemoveDay 30, so an empty "NAS" section gives exactly
            // those values.
            if (strRetryCycle != "fail")
                cpy_info.m_BackupInfo.m_nRetryCycle = Convert.ToInt32(strRetryCycle);
            else
                cpy_info.m_BackupInfo.m_nRetryCycle = 10;


            string strRetryCount = iniFile.IniReadValue("NAS", "RetryCount");
            if (strRetryCount != "fail")
                cpy_info.m_BackupInfo.m_nRetryCount = Convert.ToInt32(strRetryCount);
            else
                cpy_info.m_BackupInfo.m_nRetryCount = 6;

            string strUseAutoRemoveFile = iniFile.IniReadValue("NAS", "UseAutoRemoveFile");
            if (strUseAutoRemoveFile != "fail")
                cpy_info.m_BackupInfo.m_nUseAutoRemoveFile = Convert.ToInt32(strUseAutoRemoveFile);
            else
                cpy_info.m_BackupInfo.m_nUseAutoRemoveFile = 0;

            string strAutoRemoveDay = iniFile.IniReadValue("NAS", "AutoRemoveDay");
            if (strAutoRemoveDay != "fail")
                cpy_info.m_BackupInfo.m_nAutoRemoveDay = Convert.ToInt32(strAutoRemoveDay);
            else
                cpy_info.m_BackupInfo.m_nAutoRemoveDay = 30;

            // Storage to GDB
            if (UpdateUnitToDB(cpy_info) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;

            // Storage to Objlist
            if (UpdateUnitToObjlist(cpy_info) != CommonLib.RET_TYPE.RET_SUCCESS)
                return CommonLib.RET_TYPE.RET_FAIL;

            return CommonLib.RET_TYPE.RET_SUCCESS;
        }
        #endregion
    }
}

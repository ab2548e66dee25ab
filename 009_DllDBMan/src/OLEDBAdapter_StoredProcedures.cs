/*
 * Fills an OLE DB command with a stored procedure name and its parameters, reading the values from
 * a BaseObj that each method casts to the type its procedure expects. The single-key select
 * helpers set the procedure name and add one or two integer keys. The insert and update
 * dispatchers switch on QUERY_MODE, set the name, and pass the same command to a shared parameter
 * builder; unknown modes return RT_ERROR and leave the command unchanged. Log search and log
 * delete share one builder that turns a filter bit set into a fixed list of event-type slots.
 * Nothing here executes the command; these methods only set CommandText and append parameters, so
 * the order of the Add calls is the order the command receives them.
 */
using System;
using System.Data.OleDb;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.Results;

namespace DllDBMan
{
    partial class OLEDBAdapter : ADOManager
    {
        /// <summary>
        /// Email CC 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectEmailCCWithEUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Sets the procedure name before any parameters are added. The only input is the
            // email's UID, added as one integer parameter.
            oleDbCommand.CommandText = "spSelectEmailCCWithEUID";

            // The as cast yields null when qryObj is not an Email, and the member read below then
            // throws NullReferenceException; callers must pass an Email for this mode.
            Email email = qryObj as Email;

            OleDbParameter param = new OleDbParameter("@EmailUID", OleDbType.Integer);
            param.Value = email.m_nUID;
            oleDbCommand.Parameters.Add(param);
        }
        /// <summary>
        /// Email Camera 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectEmailCameraWithEUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Same shape as the CC lookup: one integer @EmailUID taken from the Email's m_nUID,
            // but a different procedure.
            oleDbCommand.CommandText = "spSelectEmailCameraWithEUID";

            Email email = qryObj as Email;

            OleDbParameter param = new OleDbParameter("@EmailUID", OleDbType.Integer);
            param.Value = email.m_nUID;
            oleDbCommand.Parameters.Add(param);
        }
        /// <summary>
        /// Email Camera 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectEmailCameraAlarmWithCUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Takes a Camera rather than an Email and needs two keys. The email key comes from the
            // camera's parent link, so the camera object must already carry the owning email's UID
            // in m_nParentLID.
            oleDbCommand.CommandText = "spSelectEmailCameraAlarmWithCUID";

            Camera camera = qryObj as Camera;

            // Parameter order is @EmailUID first, then @CameraUID. For example, a camera with
            // m_nParentLID 7 and m_nUID 12 sends 7 then 12.
            OleDbParameter param = new OleDbParameter("@EmailUID", OleDbType.Integer);
            param.Value = camera.m_nParentLID;
            oleDbCommand.Parameters.Add(param);
            // A new OleDbParameter is created before reuse of the variable, so the parameter
            // already added to the collection keeps its own name and value.
            param = new OleDbParameter("@CameraUID", OleDbType.Integer);
            param.Value = camera.m_nUID;
            oleDbCommand.Parameters.Add(param);
        }
        /// <summary>
        /// BackupScheduleCamera 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectBackupScheduleCameraWithBSUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // One integer key, the backup schedule's own UID, selects the cameras attached to that
            // schedule.
            oleDbCommand.CommandText = "spSelectBackupScheduleCameraWithBSUID";

            BackupSchedule backupSchedule = qryObj as BackupSchedule;

            OleDbParameter param = new OleDbParameter("@BackupScheduleUID", OleDbType.Integer);
            param.Value = backupSchedule.m_nUID;
            oleDbCommand.Parameters.Add(param);
        }
        /// <summary>
        /// 디스크 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectStorageDiskWithSUIDNameSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Looks up disks by storage server and name, so the DiskInfo must have both
            // m_nStorageUID and m_strName filled in before the call.
            oleDbCommand.CommandText = "spSelectStorageDiskWithSUIDName";

            DiskInfo di = qryObj as DiskInfo;

            OleDbParameter param = new OleDbParameter("@StorageUID", OleDbType.Integer);
            param.Value = di.m_nStorageUID;
            oleDbCommand.Parameters.Add(param);
            // The name is sent as VarChar with a declared size of 64, the same size used for @Name
            // in the unit builder.
            param = new OleDbParameter("@Name", OleDbType.VarChar, 64);
            param.Value = di.m_strName;
            oleDbCommand.Parameters.Add(param);
        }
        /// <summary>
        /// 디스크 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectStorageDiskWithSUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Takes a StorageServer rather than a DiskInfo. The storage key here is the server's
            // own m_nUID, while the name-based lookup above reads DiskInfo.m_nStorageUID.
            oleDbCommand.CommandText = "spSelectStorageDiskWithSUID";

            StorageServer ss = qryObj as StorageServer;

            OleDbParameter param = new OleDbParameter("@StorageUID", OleDbType.Integer);
            param.Value = ss.m_nUID;
            oleDbCommand.Parameters.Add(param);
        }
        /// <summary>
        /// 로그 검색 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectLogWithTimeSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Only the procedure name differs from the log delete path; both use the same
            // parameter builder, so the search and the delete always receive an identical
            // parameter list.
            oleDbCommand.CommandText = "spSelectLogWithTime";

            GetLogSPParamters(ref oleDbCommand, qryObj);
        }
        private void GetLogSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            SystemLog sl = qryObj as SystemLog;

            // The start and end times are passed unchanged from the SystemLog as OleDbType.Date,
            // with no check that start precedes end.
            OleDbParameter param = new OleDbParameter("@StartTime", OleDbType.Date);
            param.Value = sl.m_tStart;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@EndTime", OleDbType.Date);
            param.Value = sl.m_tEnd;
            oleDbCommand.Parameters.Add(param);

            // The test (filter & flag) == flag is true only when every bit of flag is set in
            // m_LogFilter. For a single-bit flag this is a plain bit test. Other bits in the
            // filter do not affect it.
            if ((sl.m_LogFilter & LOG_FILTER.LF_SERVER_SYSTEM) == LOG_FILTER.LF_SERVER_SYSTEM)
            {
                param = new OleDbParameter("@Type01", OleDbType.Integer);
                param.Value = (int)EventType.ET_SERVER_START;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type02", OleDbType.Integer);
                param.Value = (int)EventType.ET_SERVER_EXIT;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                // Zero placeholders keep @Type01 and @Type02 in their slots when server system
                // events are not requested, so later parameters do not shift position.
                param = new OleDbParameter("@Type01", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type02", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // The server event category fills a single slot, @Type03, with the input-triggered
            // event code.
            if ((sl.m_LogFilter & LOG_FILTER.LF_SERVER_EVENT) == LOG_FILTER.LF_SERVER_EVENT)
            {
                param = new OleDbParameter("@Type03", OleDbType.Integer);
                param.Value = (int)EventType.ET_IN_TRIGGERED;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                param = new OleDbParameter("@Type03", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // The operation category covers three slots, @Type04 to @Type06, one for each
            // manual-input event code.
            if ((sl.m_LogFilter & LOG_FILTER.LF_OPERATION) == LOG_FILTER.LF_OPERATION)
            {
                param = new OleDbParameter("@Type04", OleDbType.Integer);
                param.Value = (int)EventType.ET_MANUAL_IN_ON;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type05", OleDbType.Integer);
                param.Value = (int)EventType.ET_MANUAL_IN_OFF;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type06", OleDbType.Integer);
                param.Value = (int)EventType.ET_MANUAL_IN_OFF_BY_BEEP;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                param = new OleDbParameter("@Type04", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type05", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type06", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // The transmit error category fills the single slot @Type07.
            if ((sl.m_LogFilter & LOG_FILTER.LF_TRANSMIT_ERROR) == LOG_FILTER.LF_TRANSMIT_ERROR)
            {
                param = new OleDbParameter("@Type07", OleDbType.Integer);
                param.Value = (int)EventType.ET_ERROR_TRANSMIT;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                param = new OleDbParameter("@Type07", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // The alarm sound start category fills the single slot @Type08.
            if ((sl.m_LogFilter & LOG_FILTER.LF_EVENT_ALARMSOUND_START) == LOG_FILTER.LF_EVENT_ALARMSOUND_START)
            {
                param = new OleDbParameter("@Type08", OleDbType.Integer);
                param.Value = (int)EventType.ET_ALARMSOUND_START;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                param = new OleDbParameter("@Type08", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // The login and logout category fills @Type09 to @Type11. This includes the user
            // authority change acknowledgement as well as login and logout.
            if ((sl.m_LogFilter & LOG_FILTER.LF_USER_LOGIN_LOGOUT) == LOG_FILTER.LF_USER_LOGIN_LOGOUT)
            {
                param = new OleDbParameter("@Type09", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMS_USER_LOGIN;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type10", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMS_USER_LOGOUT;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type11", OleDbType.Integer);
                param.Value = (int)EventType.ET_USER_AUTHORITY_CHANGE_ACK;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                param = new OleDbParameter("@Type09", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type10", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type11", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // The schedule recording category fills @Type12 to @Type14 with the schedule
            // recording, start and end codes.
            if ((sl.m_LogFilter & LOG_FILTER.LF_SCHEDULE_RECORDING) == LOG_FILTER.LF_SCHEDULE_RECORDING)
            {
                param = new OleDbParameter("@Type12", OleDbType.Integer);
                param.Value = (int)EventType.ET_SCHEDULE_RECORDING;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type13", OleDbType.Integer);
                param.Value = (int)EventType.ET_SCHEDULE_START;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type14", OleDbType.Integer);
                param.Value = (int)EventType.ET_SCCHEDULE_END;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                param = new OleDbParameter("@Type12", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type13", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type14", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // The device category fills the most slots: @Type15 to @Type23, then @Type25 to
            // @Type28, which is 13 parameters. @Type24 is skipped here and added last, after this
            // block.
            if ((sl.m_LogFilter & LOG_FILTER.LF_DEVICE) == LOG_FILTER.LF_DEVICE)
            {
                param = new OleDbParameter("@Type15", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_CONNECT;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type16", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_READY_TIMEOUT;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type17", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_READY_FAIL;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type18", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_AUDIO_RECEIVE_FAIL;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type19", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_AUDIO_RECEIVE_SUCCESS;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type20", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_VIDEO_RECEIVE_FAIL;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type21", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_VIDEO_RECEIVE_SUCCESS;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type22", OleDbType.Integer);
                param.Value = (int)EventType.ET_DEVICE_AUDIO_CONFIG_ACK_FAIL;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type23", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMD_RS422_ACK_OP_CODE_513;
                oleDbCommand.Parameters.Add(param);

                // @Type25 follows @Type23 directly in the collection. Because parameters are
                // appended in call order, @Type24 ends up at the end of the list and not between
                // them.
                param = new OleDbParameter("@Type25", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMD_RS422_ACK_OP_CODE_516;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type26", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMD_RS422_ACK_OP_CODE_517;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type27", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMD_RS422_ACK_OP_CODE_519;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type28", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMD_RS422_ACK_OP_CODE_514;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                // The else branch repeats the same 13 names in the same order with value 0, so the
                // device block always has the same length as the selected case.
                param = new OleDbParameter("@Type15", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type16", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type17", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type18", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type19", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type20", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type21", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type22", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type23", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type25", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type26", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type27", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);

                param = new OleDbParameter("@Type28", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

            // Unlike the other checks, this one requires every bit of LF_ALL, so the add-device
            // code is sent only when the full mask is set. A filter that has every category but
            // one gets 0 here. This is the last parameter added, @Type24.
            if ((sl.m_LogFilter & LOG_FILTER.LF_ALL) == LOG_FILTER.LF_ALL)
            {
                param = new OleDbParameter("@Type24", OleDbType.Integer);
                param.Value = (int)EventType.ET_CMS_ADD_DEVICE;
                oleDbCommand.Parameters.Add(param);
            }
            else
            {
                param = new OleDbParameter("@Type24", OleDbType.Integer);
                param.Value = 0;
                oleDbCommand.Parameters.Add(param);
            }

        }
        /// <summary>
        /// 삭제하기
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        private RET_TYPE GetLogDeleteSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {        
            // Log deletion uses exactly the same time range and type slots as the search. A change
            // to GetLogSPParamters therefore changes which rows both procedures match.
            oleDbCommand.CommandText = "spDeleteLogSearch";
            GetLogSPParamters(ref oleDbCommand, qryObj);

            // Always reports RT_OK, because this method does nothing here that could fail. A wrong
            // qryObj type throws before this line instead of returning an error.
            return RET_TYPE.RT_OK;
        }
        #region Unit
        /// <summary>
        /// unit 관련 insert sp 가져오기
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private RET_TYPE GetUnitInsertSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Each case pairs one procedure name with the builder that fills its parameters.
            // Several builders are shared with GetUnitUpdateSP, so changing a builder changes both
            // the insert and the update procedure that use it.
            switch (mode)
            {
                case QUERY_MODE.QM_INSERT_UNIT:
                    oleDbCommand.CommandText = "spInsertUnit";
                    GetUnitSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_MASTER_SERVER:
                    oleDbCommand.CommandText = "spInsertMasterServer";
                    GetMasterServerSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_STORAGE_SERVER:
                    oleDbCommand.CommandText = "spInsertStorageServer";
                    GetStorageServerSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_DEVICE:
                    oleDbCommand.CommandText = "spInsertDevice";
                    GetDeviceSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_CAMERA:
                    oleDbCommand.CommandText = "spInsertCamera";
                    GetCameraSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_CAMERAALARM_IN:
                    oleDbCommand.CommandText = "spInsertCameraAlarmIn";
                    GetCameraAlarmInSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_ALARM_IN:
                    oleDbCommand.CommandText = "spInsertAlarmIn";
                    GetAlarmInSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_ALARM_OUT:
                    oleDbCommand.CommandText = "spInsertAlarmOut";
                    GetAlarmOutSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_VIDEO:
                    oleDbCommand.CommandText = "spInsertVideo";
                    GetVideoSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_USER:
                // Two modes fall through to the same insert procedure and the same user parameter
                // builder.
                case QUERY_MODE.QM_INSERT_USER_CAMERA_GROUP:
                    oleDbCommand.CommandText = "spInsertUser";
                    GetInsertUserSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_USERGROUPCAMERA:
                    oleDbCommand.CommandText = "spInsertUserGroupCamera";
                    GetInsertUserGroupCameraSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_SCHEDULE:
                    oleDbCommand.CommandText = "spInsertSchedule";
                    GetScheduleSPParamters(ref oleDbCommand, qryObj);//insert update 같이 사용가능
                    break;
                case QUERY_MODE.QM_INSERT_SCHEDULE_LINE:
                    oleDbCommand.CommandText = "spInsertScheduleLine";
                    GetInsertScheduleLineSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_HOLIDAY:
                    oleDbCommand.CommandText = "spInsertHoliday";
                    GetHolidaySPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_EMAIL:
                    oleDbCommand.CommandText = "spInsertEmail";
                    GetEmailSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_EMAIL_RECEIVER:
                    oleDbCommand.CommandText = "spInsertEmailReceiver";
                    GetInsertEmailReceiverSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_EMAIL_CC:
                    oleDbCommand.CommandText = "spInsertEmailCC";
                    GetInsertEmailCCSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_EMAIL_CAMERA:
                    oleDbCommand.CommandText = "spInsertEmailCamera";
                    GetInsertEmailCameraSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_EMAIL_CAMERA_ALARM:
                    oleDbCommand.CommandText = "spInsertEmailCameraAlarm";
                    GetInsertEmailCameraAlarmSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_BACKUP_SCHEDULE:
                    oleDbCommand.CommandText = "spInsertBackupSchedule";
                    GetBackupScheduleSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_BACKUP_SCHEDULE_CAMERA:
                    oleDbCommand.CommandText = "spInsertBackupScheduleCamera";
                    GetInsertBackupScheduleCameraSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_STORAGE_DISK:
                    oleDbCommand.CommandText = "spInsertStorageDisk";
                    GetStorageDiskSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_EVENT_SOUND_FILE:
                    oleDbCommand.CommandText = "spInsertEventSoundFile";
                    GetInsertEventSoundFileSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_SCHEDULE_REMOTE_BACKUP:
                    oleDbCommand.CommandText = "spInsertScheduleRemoteBackup";
                    GetScheduleRemoteBackupSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_INSERT_SCHEDULE_REMOTE_BACKUP_LINE:
                    oleDbCommand.CommandText = "spInsertScheduleRemoteBackupLine";
                    GetInsertScheduleRemoteBackupLineSPParamters(ref oleDbCommand, qryObj);
                    break;
                // For a mode this method does not handle, it returns RT_ERROR before setting
                // CommandText or adding parameters, so the command is left exactly as it was
                // passed in.
                default:
                    return RET_TYPE.RT_ERROR;
            }

            // Reached only after a case has set the procedure name and run its builder.
            return RET_TYPE.RT_OK;
        }

        /// <summary>
        /// ScheduleRemoteBackupLine 리스트 가져오기 sp
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private void GetSelectScheduleRemoteBackupLineListWithSRBUIDWeekSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Selects the backup lines for one remote backup schedule and one weekday.
            oleDbCommand.CommandText = "spSelectScheduleRemoteBackupLineListWithSRBUIDWeek";

            ScheduleRemoteBackupLine scheduleRemoteBackupLine = qryObj as ScheduleRemoteBackupLine;

            OleDbParameter param = new OleDbParameter("@ScheduleRemoteBackupUID", OleDbType.Integer);
            // The parent schedule key is read from the line's m_nParentLID, so the line object
            // must carry its owning schedule's UID there. @DayOfWeek follows it as the second
            // parameter.
            param.Value = scheduleRemoteBackupLine.m_nParentLID;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@DayOfWeek", OleDbType.Integer);
            param.Value = scheduleRemoteBackupLine.m_nDayOfWeek;
            oleDbCommand.Parameters.Add(param);
        }
        /// <summary>
        /// unit 관련 update sp 가져오기
        /// </summary>
        /// <param name="oleDbCommand"></param>
        /// <param name="qryObj"></param>
        /// <param name="mode"></param>
        private RET_TYPE GetUnitUpdateSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Mirrors the insert dispatcher. Most cases reuse the same builder with an update
            // procedure. Users are the exception: they use GetUpdateUserSPParamters instead of the
            // insert builder. As in the insert dispatcher, the default returns RT_ERROR with the
            // command untouched.
            switch (mode)
            {
                case QUERY_MODE.QM_UPDATE_UNIT:
                    oleDbCommand.CommandText = "spUpdateUnit";
                    GetUnitSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_MASTER_SERVER:
                    oleDbCommand.CommandText = "spUpdateMasterServer";
                    GetMasterServerSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_STORAGE_SERVER:
                    oleDbCommand.CommandText = "spUpdateStorageServer";
                    GetStorageServerSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_DEVICE:
                    oleDbCommand.CommandText = "spUpdateDevice";
                    GetDeviceSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_CAMERA:
                    oleDbCommand.CommandText = "spUpdateCamera";
                    GetCameraSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_ALARM_IN:
                    oleDbCommand.CommandText = "spUpdateAlarmIn";
                    GetAlarmInSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_ALARM_OUT:
                    oleDbCommand.CommandText = "spUpdateAlarmOut";
                    GetAlarmOutSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_VIDEO:
                    oleDbCommand.CommandText = "spUpdateVideo";
                    GetVideoSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_USER:
                // QM_INSERT_USERGROUP is handled in this update dispatcher, not the insert one,
                // and runs spUpdateUser with the update user parameters.
                case QUERY_MODE.QM_INSERT_USERGROUP:
                    oleDbCommand.CommandText = "spUpdateUser";
                    GetUpdateUserSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_SCHEDULE:
                    oleDbCommand.CommandText = "spUpdateSchedule";
                    GetScheduleSPParamters(ref oleDbCommand, qryObj);//insert update 같이 사용가능
                    break;
                case QUERY_MODE.QM_UPDATE_HOLIDAY:
                    oleDbCommand.CommandText = "spUpdateHoliday";
                    GetHolidaySPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_EMAIL:
                    oleDbCommand.CommandText = "spUpdateEmail";
                    GetEmailSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_BACKUP_SCHEDULE:
                    oleDbCommand.CommandText = "spUpdateBackupSchedule";
                    GetBackupScheduleSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_STORAGE_DISK:
                    oleDbCommand.CommandText = "spUpdateStorageDisk";
                    GetStorageDiskSPParamters(ref oleDbCommand, qryObj);
                    break;
                case QUERY_MODE.QM_UPDATE_SCHEDULE_REMOTE_BACKUP:
                    oleDbCommand.CommandText = "spUpdateScheduleRemoteBackup";
                    GetScheduleRemoteBackupSPParamters(ref oleDbCommand, qryObj);
                    break;
                default:
                    return RET_TYPE.RT_ERROR;
            }

            return RET_TYPE.RT_OK;
        }

        /// <summary>
        /// Builds the nine unit parameters in a fixed order: UID, Type, DepthP, DepthL, ParentPID,
        /// ParentLID, Name, Status, Description. It serves both spInsertUnit and spUpdateUnit, so
        /// the order must suit both procedures.
        /// </summary>
        private void GetUnitSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            Unit unit = qryObj as Unit;

            OleDbParameter param = new OleDbParameter("@UID", OleDbType.Integer);
            param.Value = (int)unit.m_nUID;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@Type", OleDbType.Integer);
            param.Value = unit.m_nType;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@DepthP", OleDbType.Integer);
            param.Value = unit.m_nDepthP;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@DepthL", OleDbType.Integer);
            param.Value = unit.m_nDepthL;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@ParentPID", OleDbType.Integer);
            param.Value = (int)unit.m_nParentPID;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@ParentLID", OleDbType.Integer);
            param.Value = (int)unit.m_nParentLID;
            oleDbCommand.Parameters.Add(param);

            param = new OleDbParameter("@Name", OleDbType.VarChar, 64);
            param.Value = unit.m_strName;
            oleDbCommand.Parameters.Add(param);

            // The status sent to the procedure is not always the unit's own value.
            param = new OleDbParameter("@Status", OleDbType.Integer);

            // Only -1 is passed through unchanged; any other status, for example 2, is sent as 0.
            if (unit.m_nStatus == -1)
                param.Value = unit.m_nStatus;
            else
                param.Value = 0;//일부러 0으로 만든다.

            oleDbCommand.Parameters.Add(param);

            // The description is declared as VarChar with size 50, smaller than the 64 used for
            // the name.
            param = new OleDbParameter("@Description", OleDbType.VarChar, 50);
            param.Value = unit.m_strDescription;
            oleDbCommand.Parameters.Add(param);



        }
        #endregion
    }
}

/*
 * Fills OLE DB command parameter collections from domain objects for stored procedure calls, and
 * reads date-time columns tagged with a chosen DateTime kind. Each parameter method casts the
 * incoming BaseObj with `as` to the one type it expects and appends parameters in a fixed order.
 * OleDb binds parameters by position rather than by name, so that order must match the procedure's
 * parameter list. Link-row methods, such as email-to-camera, take the owning record's id from
 * m_nParentLID and the linked record's id from m_nUID.
 */
using System.Data;
using System.Data.OleDb;

using NiwLib;
using System;
using CommonLib;

using CommonLib.Units;
using CommonLib.EventManage;
using CommonLib.Control;
using CommonLib.Recoder;



using System.ServiceProcess;
using System.Management;

namespace DllDBMan
{
	internal partial class OLEDBAdapter : ADOManager
	{
        /// <summary>
        /// Adds the three parameters of an email CC row: the owning email from m_nParentLID, the
        /// user from m_nUID, and the address string.
        /// </summary>
        private void GetInsertEmailCCSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            // If qryObj is not an EmailCC, `as` yields null and the first field read below throws
            // NullReferenceException; the same holds for every method here.
            EmailCC e = qryObj as EmailCC;

            // The id is cast to int to fit the OleDbType.Integer parameter; this is the first
            // parameter, so it binds to the procedure's first argument.
            OleDbParameter oleDbParameter = new OleDbParameter("@EmailUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nParentLID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@UserUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nUID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            // The string parameter is declared with a size of 64; the other VarChar parameters in
            // this class use 32, 64 or 128.
            oleDbParameter = new OleDbParameter("@Address", OleDbType.VarChar, 64);
            oleDbParameter.Value = e.m_strAddress;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        /// <summary>
        /// Links a camera to an email with an event type: the Camera's m_nParentLID is the email
        /// id, and m_nUID is the camera id.
        /// </summary>
        private void GetInsertEmailCameraSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            Camera e = qryObj as Camera;

            OleDbParameter oleDbParameter = new OleDbParameter("@EmailUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nParentLID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@CameraUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nUID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@EventType", OleDbType.Integer);
            // m_EmailEventType is assigned without a cast, unlike the ids, and is sent as an
            // Integer parameter.
            oleDbParameter.Value = e.m_EmailEventType;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }
        /// <summary>
        /// Here the id fields play different roles than in the email-camera link: m_nParam holds
        /// the email id, m_nParentLID holds the camera, and m_nUID holds the alarm input. For
        /// example, with m_nParam 5, m_nParentLID 12 and m_nUID 3, the values bound are 5, 12, 3 in
        /// that order.
        /// </summary>
        private void GetInsertEmailCameraAlarmSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            AlarmIn e = qryObj as AlarmIn;

            OleDbParameter oleDbParameter = new OleDbParameter("@EmailUID", OleDbType.Integer);
            // m_nParam is assigned without an int cast, unlike the two ids that follow.
            oleDbParameter.Value = e.m_nParam;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@CameraUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nParentLID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@AlarmInUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nUID;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        /// <summary>
        /// Sends all thirteen columns of a backup schedule, starting with its own UID, so the same
        /// list can serve any procedure that takes the full row in this order.
        /// </summary>
        private void GetBackupScheduleSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            BackupSchedule e = qryObj as BackupSchedule;

            OleDbParameter oleDbParameter = new OleDbParameter("@UID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nUID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@CycleType", OleDbType.Integer);
            oleDbParameter.Value = e.m_nCycleType;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@BackupDayOfWeek", OleDbType.Integer);
            oleDbParameter.Value = e.m_nBackupDayOfWeek;
            oleDbCommand.Parameters.Add(oleDbParameter);

            // The time-of-day fields go in as OleDbType.Date parameters holding DateTime values,
            // and each sits right after its matching day-of-week integer.
            oleDbParameter = new OleDbParameter("@BackupTime", OleDbType.Date);
            oleDbParameter.Value = e.m_tBackupTime;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@RangeStartDayOfWeek", OleDbType.Integer);
            oleDbParameter.Value = e.m_nRangeStartDayOfWeek;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@RangeStartTime", OleDbType.Date);
            oleDbParameter.Value = e.m_tRangeStartTime;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@RangeEndDayOfWeek", OleDbType.Integer);
            oleDbParameter.Value = e.m_nRangeEndDayOfWeek;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@RangeEndTime", OleDbType.Date);
            oleDbParameter.Value = e.m_tRangeEndTime;
            oleDbCommand.Parameters.Add(oleDbParameter);

            // ServerType comes before the NAS credentials and paths, and ProgressType is last;
            // moving any Add changes which procedure argument receives which value.
            oleDbParameter = new OleDbParameter("@ServerType", OleDbType.Integer);
            oleDbParameter.Value = e.m_nServerType;
            oleDbCommand.Parameters.Add(oleDbParameter);
            
            oleDbParameter = new OleDbParameter("@NASID", OleDbType.VarChar, 32);
            oleDbParameter.Value = e.m_strNASID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@NASPassword", OleDbType.VarChar, 32);
            oleDbParameter.Value = e.m_strNASPassword;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@Path", OleDbType.VarChar, 128);
            oleDbParameter.Value = e.m_strPath;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@DrivePath", OleDbType.VarChar, 128);
            oleDbParameter.Value = e.m_strDrivePath;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@ProgressType", OleDbType.Integer);
            oleDbParameter.Value = e.m_nProgressType;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        
        /// <summary>
        /// Links a camera to a backup schedule; m_nParentLID supplies the schedule id and m_nUID
        /// the camera id.
        /// </summary>
        private void GetInsertBackupScheduleCameraSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            Camera e = qryObj as Camera;

            OleDbParameter oleDbParameter = new OleDbParameter("@BackupScheduleUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nParentLID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@CameraUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nUID;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        /// <summary>
        /// Identifies the disk by its storage UID and name, then sends its disk and format status
        /// codes as integers.
        /// </summary>
        private void GetStorageDiskSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            DiskInfo e = qryObj as DiskInfo;

            OleDbParameter oleDbParameter = new OleDbParameter("@StorageUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nStorageUID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@Name", OleDbType.VarChar, 64);
            oleDbParameter.Value = e.m_strName;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@DiskStatus", OleDbType.Integer);
            oleDbParameter.Value = e.m_nDiskStatus;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@FormatStatus", OleDbType.Integer);
            oleDbParameter.Value = e.m_nFormatStatus;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        /// <summary>
        /// Sends an event sound file as its UID and file name, the file name declared as a VarChar
        /// of size 64.
        /// </summary>
        private void GetInsertEventSoundFileSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            EventSoundFile e = qryObj as EventSoundFile;

            OleDbParameter oleDbParameter = new OleDbParameter("@UID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nUID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@FileName", OleDbType.VarChar, 64);
            oleDbParameter.Value = e.m_strFileName;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        /// <summary>
        /// Sends the eight fields of a scheduled remote backup, with the object's own UID first.
        /// </summary>
        private void GetScheduleRemoteBackupSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            ScheduleRemoteBackup e = qryObj as ScheduleRemoteBackup;

            OleDbParameter oleDbParameter = new OleDbParameter("@UID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nUID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@CycleType", OleDbType.Integer);
            oleDbParameter.Value = e.m_nCycleType;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@StartBackupDayOfWeek", OleDbType.Integer);
            oleDbParameter.Value = e.m_nStartBackupDayOfWeek;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@StartBackupTime", OleDbType.Date);
            oleDbParameter.Value = e.m_tStartBackupTime;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@BackupDuration", OleDbType.Integer);
            oleDbParameter.Value = e.m_nBackupDuration;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@BackupTargetData", OleDbType.Integer);
            oleDbParameter.Value = e.m_nBackupTargetData;
            oleDbCommand.Parameters.Add(oleDbParameter);

            // m_Drive is bound as an Integer parameter without a cast, as are the other non-id
            // fields here.
            oleDbParameter = new OleDbParameter("@Drive", OleDbType.Integer);
            oleDbParameter.Value = e.m_Drive;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@BackupType", OleDbType.Integer);
            oleDbParameter.Value = e.m_nBackupType;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        /// <summary>
        /// Sends one time window of a remote backup schedule: the parent schedule id from
        /// m_nParentLID, a day of week, and start and end as separate hour and minute integers. For
        /// example, 22:30 to 06:15 would go in as StartHour 22, StartMin 30, EndHour 6, EndMin 15.
        /// </summary>
        private void GetInsertScheduleRemoteBackupLineSPParamters(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj)
        {
            ScheduleRemoteBackupLine e = qryObj as ScheduleRemoteBackupLine;

            OleDbParameter oleDbParameter = new OleDbParameter("@ScheduleRemoteBackupUID", OleDbType.Integer);
            oleDbParameter.Value = (int)e.m_nParentLID;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@DayOfWeek", OleDbType.Integer);
            oleDbParameter.Value = e.m_nDayOfWeek;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@StartHour", OleDbType.Integer);
            oleDbParameter.Value = e.m_nStartHour;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@StartMin", OleDbType.Integer);
            oleDbParameter.Value = e.m_nStartMin;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@EndHour", OleDbType.Integer);
            oleDbParameter.Value = e.m_nEndHour;
            oleDbCommand.Parameters.Add(oleDbParameter);

            oleDbParameter = new OleDbParameter("@EndMin", OleDbType.Integer);
            oleDbParameter.Value = e.m_nEndMin;
            oleDbCommand.Parameters.Add(oleDbParameter);
        }

        /// <summary>
        /// Reads column i and marks the result as UTC without shifting it: a stored 09:00 becomes
        /// 09:00 UTC. A NULL column makes GetDateTime throw, so a caller must check for DBNull
        /// first.
        /// </summary>
        private void GetUTCDateTime(ref DateTime dTime, int i, OleDbDataReader oleDbDataReader)
        {
            dTime = oleDbDataReader.GetDateTime(i);
            // SpecifyKind only changes the Kind flag; later ToLocalTime or ToUniversalTime calls
            // convert based on that flag.
            dTime = DateTime.SpecifyKind(dTime, DateTimeKind.Utc);
        }

        /// <summary>
        /// Same read as GetUTCDateTime, but marks the value as local time, so a stored 09:00 is
        /// taken as 09:00 in the machine's time zone.
        /// </summary>
        private void GetLocalDateTime(ref DateTime dTime, int i, OleDbDataReader oleDbDataReader)
        {
            dTime = oleDbDataReader.GetDateTime(i);
            dTime = DateTime.SpecifyKind(dTime, DateTimeKind.Local);
        }
    }
}

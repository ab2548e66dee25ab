using System;
using System.Collections.Generic;

namespace CommonLib.Units
{
    /// <summary>
    /// A recording schedule: eight day slots of lines (index = day of week), and the cameras it
    /// applies to.
    /// </summary>
    [Serializable]
    public class ScheduleRecord : Unit
    {
        public List<ScheduleLine>[] m_aScheduleLineList;
        public List<uint> m_lstCameraUID;

        public ScheduleRecord()
        {
            // ScheduleRecord sets its unit type; ScheduleRemoteBackup, BackupSchedule and the line
            // classes leave m_nType as Unit sets it.
            m_nType = UNIT_TYPE.SCHEDULE;
            // Eight slots, indexes 0 to 7; each one is given a list, so m_aScheduleLineList[d].Add
            // works for any d in that range, while 8 throws IndexOutOfRangeException.
            m_aScheduleLineList = new List<ScheduleLine>[8];
            for (int i = 0; i < m_aScheduleLineList.Length; i++)
                m_aScheduleLineList[i] = new List<ScheduleLine>();
            m_lstCameraUID = new List<uint>();
        }
    }

    [Serializable]
    public class ScheduleLine : Unit
    {
        /// <summary>
        /// Repeats the slot index the line is filed under; nothing here keeps the two values in
        /// step.
        /// </summary>
        public int m_nDayOfWeek;
        /// <summary>
        /// Hours and minutes are stored as given; nothing here checks their range or that the end
        /// comes after the start.
        /// </summary>
        public int m_nStartHour;
        public int m_nStartMin;
        public int m_nEndHour;
        public int m_nEndMin;
        public SCHEDULE_TYPE m_ScheduleType;
    }

    /// <summary>
    /// A remote-backup schedule: eight day slots of lines (index = day of week).
    /// </summary>
    [Serializable]
    public class ScheduleRemoteBackup : Unit
    {
        public List<ScheduleRemoteBackupLine>[] m_aScheduleLineList;
        public DRIVE_INDEX m_Drive;
        public int m_nBackupDuration;
        public BACKUP_SCHEDULE_TARGET_DATA_TYPE m_nBackupTargetData;
        public BACKUP_TYPE m_nBackupType;
        public BACKUP_SCHEDULE_CYCLE_TYPE m_nCycleType;
        public DAY_WEEK_TYPE m_nStartBackupDayOfWeek;
        public DateTime m_tStartBackupTime;

        public ScheduleRemoteBackup()
        {
            // The same eight slots as ScheduleRecord, each given an empty list, so a slot never
            // has to be null-checked.
            m_aScheduleLineList = new List<ScheduleRemoteBackupLine>[8];
            for (int i = 0; i < m_aScheduleLineList.Length; i++)
                m_aScheduleLineList[i] = new List<ScheduleRemoteBackupLine>();
        }
    }

    [Serializable]
    public class ScheduleRemoteBackupLine : Unit
    {
        public int m_nDayOfWeek;
        public int m_nStartHour;
        public int m_nStartMin;
        public int m_nEndHour;
        public int m_nEndMin;
    }

    [Serializable]
    public class BackupSchedule : Unit
    {
        public List<uint> m_lstCameraUID;
        public BACKUP_SCHEDULE_SERVER_TYPE m_nServerType;
        public BACKUP_SCHEDULE_CYCLE_TYPE m_nCycleType;
        public BACKUP_SCHEDULE_PROGRESS_TYPE m_nProgressType;
        public DAY_WEEK_TYPE m_nBackupDayOfWeek;
        public DAY_WEEK_TYPE m_nRangeStartDayOfWeek;
        public DAY_WEEK_TYPE m_nRangeEndDayOfWeek;
        public DateTime m_tBackupTime;
        public DateTime m_tRangeStartTime;
        public DateTime m_tRangeEndTime;
        public string m_strDrivePath;
        public string m_strPath;
        public string m_strNASID;
        public string m_strNASPassword;

        public BackupSchedule()
        {
            // The list and strings start non-null, so a fresh schedule can be read without null
            // checks; the DateTime fields stay default(DateTime).
            m_lstCameraUID = new List<uint>();
            m_strDrivePath = "";
            m_strPath = "";
            m_strNASID = "";
            m_strNASPassword = "";
        }
    }

    [Serializable]
    public class EventSoundFile : Unit
    {
        public string m_strFileName;

        public EventSoundFile()
        {
            m_strFileName = "";
        }
    }

    [Serializable]
    public class Holiday : Unit
    {
        public DateTime m_tDate;
        public DateTime m_tRangeStart;
        public DateTime m_tRangeEnd;
        public HOLIDAY_CYCLE_TYPE m_nCycleType;
        public int m_nCycleCount;
        public HOLIDAY_RANGE_TYPE m_nRangeType;
        public int m_nRangeCount;

        public Holiday()
        {
            // The dates stay default(DateTime) until set.
            m_nType = UNIT_TYPE.HOLIDAY;
        }
    }
}

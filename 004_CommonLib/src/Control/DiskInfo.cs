/*
 * Serializable snapshot of one drive: type, names, space counters, status, format state and rate,
 * storage UID, device ID, write bandwidth and display option. The space fields are UInt64, so
 * values above 4,294,967,295 fit, unlike the UInt32 sizes in BackupManualResponse.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class DiskInfo : BaseObj
    {
        public DRIVE_TYPE m_nDriveType;
        public string m_strName;
        public string m_strVolumeName;
        public UInt64 m_nFreeSpace;
        public UInt64 m_nUsedSpace;
        public UInt64 m_nRealRecordedSpace;
        public UInt64 m_nTempRecordedSpace;
        public UInt64 m_nTotalSpace;
        public DISK_STATUS m_nDiskStatus;
        public FORMAT_STATUS m_nFormatStatus;
        public int m_nFormatRate;
        public int m_nDoFormat;
        public UInt32 m_nStorageUID;
        public string m_strDeviceID;
        public UInt32 m_nWriteBandwidth;
        public DISPLAY_OPTION m_nDisplayOption;
    }
}

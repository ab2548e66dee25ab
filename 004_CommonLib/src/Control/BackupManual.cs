/*
 * Two serializable field holders carry a manual backup. BackupManual names the time range,
 * cameras, output format, device and path, while BackupManualResponse reports device, disk sizes,
 * job, progress and result.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class BackupManual : BaseObj
    {
        public DateTime m_tRangeStartTime;
        public DateTime m_tRangeEndTime;
        public DateTime m_tRangeStartTimeLocal;
        public BACKUP_FILE_TYPE m_nFileFormat;
        public BACKUP_DEVICE_TYPE m_nDeviceType;
        public string m_strPath;
        public UInt32 m_nSize;
        public UInt32 m_nProgress;
        /// <summary>
        /// Stays null until a caller assigns a list; it is not created with the object.
        /// </summary>
        public List<UInt32> m_lstCameraUID;
        public int m_nOverlapTrackID;
        public int m_nOverlapTrackIndex;
        public int m_nOverlapTrackCount;
        /// <summary>
        /// The range is also held as the DateTime fields above, and nothing here keeps the two
        /// forms in agreement.
        /// </summary>
        public int m_nRangeStartTime;
        public int m_nRangeEndTime;
    }

    [Serializable]
    public class BackupManualResponse : BaseObj
    {
        public BACKUP_DEVICE_TYPE m_nDeviceType;
        public UInt32 m_nBackupSize;
        public UInt32 m_nDiskFreeSize;
        public UInt32 m_nDiskTotalSize;
        public string m_strJob;
        public BACKUP_JOB m_nJob;
        public UInt32 m_nProgress;
        public BACKUP_JOB m_nResult;
        public string m_strDisk;
        public int m_nOverlapTrackCount;
    }
}

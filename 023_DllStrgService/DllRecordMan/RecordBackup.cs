using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;

namespace DllRecordMan
{
    /// <summary>
    /// Manual backup of the recordings (a BackupManual: cameras, time range, folder): the size of
    /// the recorded frames in the range, and their copy into the folder in the record folder's
    /// layout (&lt;folder&gt;/&lt;camera UID&gt;/&lt;start&gt;.rec). The copy is done before the answer, so a
    /// cancel finds no backup running and is answered as done.
    /// </summary>
    public partial class RecordMan
    {
        static List<RecordFrame> BackupFrames(BackupManual Backup, uint nCameraUID)
        {
            DateTime tStart = Backup.m_tRangeStartTime.ToUniversalTime(), tEnd = Backup.m_tRangeEndTime.ToUniversalTime();
            return ReadFrames(nCameraUID).FindAll(f => f.Time >= tStart && f.Time <= tEnd);
        }

        int Req_Backup(RequestObj ReqObj)
        {
            BackupManual Backup = ReqObj.m_lstData.Count > 0 ? ReqObj.m_lstData[0] as BackupManual : null;
            ReqObj.m_nResCode = RES_CODE.RES_OK;
            if (ReqObj.m_nCommand == REQ_TYPE.BACKUP_CANCEL || Backup == null)
            {
                if (ReqObj.m_nCommand != REQ_TYPE.BACKUP_CANCEL)
                    ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            long nSize = 0;
            foreach (uint nUID in Backup.m_lstCameraUID)
            {
                List<RecordFrame> lstFrame = BackupFrames(Backup, nUID);
                RecordFile File = null;
                foreach (RecordFrame Frame in lstFrame)
                {
                    nSize += RecordFile.HEADER_SIZE + Frame.Length;
                    if (ReqObj.m_nCommand != REQ_TYPE.BACKUP_MANUAL)
                        continue;
                    if (File == null)
                        File = new RecordFile(Backup.m_strPath, nUID, lstFrame[0].Time);
                    File.Write(new MediaObj { m_tTime = Frame.Time, m_nMediaType = Frame.MediaType, m_nFrameType = Frame.FrameType,
                        m_nCodecType = Frame.CodecType, m_btData = Frame.ReadData() }, Frame.RecType);
                }
                if (File != null)
                    File.Close();
            }

            Backup.m_nSize = (uint)nSize;
            if (ReqObj.m_nCommand == REQ_TYPE.BACKUP_MANUAL)
            {
                // Job 1 (the copy), result 15 (complete), as the client reads them.
                ReqObj.m_lstData[0] = new BackupManualResponse { m_nDeviceType = Backup.m_nDeviceType, m_nBackupSize = Backup.m_nSize,
                    m_nJob = BACKUP_JOB.BJ_1, m_nResult = BACKUP_JOB.BJ_15, m_strDisk = Backup.m_strPath };
            }
            return OnResponseEx(ReqObj);
        }
    }
}

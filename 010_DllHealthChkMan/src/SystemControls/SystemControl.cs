/*
 * Turns drive changes and bandwidth requests into data for the rest of the system. It owns one
 * IOBandwidth sampler and, outside Unix, a WMManager window whose events arrive at
 * m_WMMagager_Event; OnDriveChange reaches the same events by comparing drive lists instead.
 * m_lstSCSIDrive is the last snapshot from GetCurrentSCSIDrive. That snapshot is used both to
 * compare against the next one and to clear warning flags through RefreshDiskInfo after each
 * IOBandwidth resync. Request answers REQ_GETIOBANDWIDTHTINFO by filling each DiskInfo with its
 * averaged write figure and a display option.
 */
using System;
using System.Collections.Generic;
using DllMstrSysMan;
using CommonLib;
using CommonLib.Control;
using System.Linq;
using System.Management;
using DllHealthChkMan.Contents;


namespace DllHealthChkMan.SystemControls
{
    class SystemControl
    {
        static HealthChkInputSink m_healthchkInputSink;

        /// <summary>
        /// Static, so the last SystemControl constructed replaces the sampler for every instance.
        /// </summary>
        private static IOBandwidth m_IOBandwidth;
        private static WMManager m_WMMagager;
        /// <summary>
        /// Drive names from the latest GetCurrentSCSIDrive call, such as "D:" on Windows or "/" on
        /// Unix.
        /// </summary>
        private List<string> m_lstSCSIDrive;

        // 생성자
        public SystemControl()
        {
            // Created first so that RefreshDiskInfo below can clear warning flags on the entries
            // its constructor built.
            m_IOBandwidth = new IOBandwidth();
            // Linux: no window (no display) and no WM_DEVICECHANGE; drive changes come only through OnDriveChange.
            if (Environment.OSVersion.Platform != PlatformID.Unix) m_WMMagager = new WMManager();
            m_lstSCSIDrive = new List<string>();
            m_lstSCSIDrive = GetCurrentSCSIDrive();

            m_IOBandwidth.RefreshDiskInfo(m_lstSCSIDrive);

            if (m_WMMagager != null) m_WMMagager.Event += m_WMMagager_Event;
        }

        void m_WMMagager_Event(System.Windows.Forms.Message msg, int driveIndex)
        {
            using (EventObj evtObj = new EventObj())
            {
                switch ((DBT)(int)msg.WParam)
                {
                    case DBT.DBT_DEVICEARRIVAL:
                        {
                            // Walks the single-bit values 1, 2, 4 and so on up to 33554432 (1 <<
                            // 25), which covers the 26 bits GetDriveIndex can give for A to Z. It
                            // raises one event per set bit, each carrying only that bit: a mask of
                            // 12 gives events with 4 and with 8.
                            for (int index = 1; index <= 33554432; index <<= 1)
                            {
                                if ((driveIndex & index) == index)
                                {
                                    evtObj.m_nCommand = EVENT_TYPE.EVENT_SNMP_DISKINSERTED;
                                    evtObj.m_nParam = index;
                                    MstrSysManager.GetInstance().OnEvent(evtObj);
                                }
                            }
                        }

                        // Resync the sampler list, retake the snapshot, then clear warning flags.
                        // The order matters because entries added by the resync start flagged.
                        m_IOBandwidth.ChkPDriveInfoChange();
                        m_lstSCSIDrive = GetCurrentSCSIDrive();
                        m_IOBandwidth.RefreshDiskInfo(m_lstSCSIDrive);

                        break;
                    case DBT.DBT_DEVICEREMOVECOMPLETE:
                        {
                            for (int index = 1; index <= 33554432; index <<= 1)
                            {
                                if ((driveIndex & index) == index)
                                {
                                    evtObj.m_nCommand = EVENT_TYPE.EVENT_SNMP_DISKREMOVED;
                                    evtObj.m_nParam = index;
                                    MstrSysManager.GetInstance().OnEvent(evtObj);
                                }
                            }
                        }

                        // Same resync order as for an arrival.
                        m_IOBandwidth.ChkPDriveInfoChange();
                        m_lstSCSIDrive = GetCurrentSCSIDrive();
                        m_IOBandwidth.RefreshDiskInfo(m_lstSCSIDrive);

                        break;
                }
            }
        }

        /// <summary>
        /// Returns the logical drive names that sit on SCSI-interface disks, found by joining WMI
        /// disk drives to partitions to logical disks. On Unix it returns fixed-drive mount names
        /// instead.
        /// </summary>
        private List<string> GetCurrentSCSIDrive()
        {
            List<string> lstSCSIDrive = new List<string>();

            // Running on Linux: no WMI; the fixed drives (DriveInfo, mount points such as "/") stand
            // for the drives on SCSI disks, as 018 takes its disk list from DriveInfo.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                return System.IO.DriveInfo.GetDrives().Where(d => d.DriveType == System.IO.DriveType.Fixed).Select(d => d.Name).ToList();
            }

            /*
            * Win32_Diskdrive 목록 조회 -> SCSI만 남김 (내장 드라이브는 InterfaceType이 IDE임)
            * Win32_DiskDriveToDiskPartition 목록 조회 
            * Win32_DiskDriveToDiskPartition 목록에서 Win32_Diskdrive의 SCSI만 남김
            * Win32_LogicalDiskToPartition 목록 조회 
            * Win32_LogicalDiskToPartition 목록에서 Win32_DiskDrive - SCSI만 있는 Win32_DiskDriveToDiskPartition을 조회한 목록
            * DeviceID를 확인하여 Log_Drive명을 구함 
            */

            ManagementClass mc_DiskDriveToDiskPartition = null;
            ManagementObjectCollection moc_DiskDriveToDiskPartition = null;
            ManagementClass mc_LogicalDiskToPartition = null;
            ManagementObjectCollection moc_LogicalDiskToPartition = null;

            try
            {
                ManagementScope scope = new ManagementScope(@"\\" + System.Environment.MachineName + @"\root\cimv2");
                scope.Connect();

                // 1. Win32_Diskdrive 목록 조회 -> SCSI만 남김
                Dictionary<string, Dictionary<string, string>> dic_v_Diskdrive = new Dictionary<string, Dictionary<string, string>>();
                using (ManagementClass mc_Logical_Disk = new ManagementClass("Win32_Diskdrive"))
                {
                    using (ManagementObjectCollection moc_Logical_Disk = mc_Logical_Disk.GetInstances())
                    {
                        foreach (ManagementObject mo_Logical_Disk in moc_Logical_Disk)
                        {
                            // Keeps only disks whose InterfaceType is "SCSI", keyed by DeviceId,
                            // and skips duplicates.
                            if (mo_Logical_Disk != null && mo_Logical_Disk["InterfaceType"].ToString() == "SCSI" && !dic_v_Diskdrive.ContainsKey((string)mo_Logical_Disk["DeviceId"]))
                            {
                                dic_v_Diskdrive.Add((string)mo_Logical_Disk["DeviceId"], new Dictionary<string, string>());
                            }
                        }
                    }
                }

                // 2. Win32_DiskDriveToDiskPartition 목록 조회 
                Dictionary<string, ManagementObject> dic_v_DiskDriveToDiskPartition = new Dictionary<string, ManagementObject>();
                mc_DiskDriveToDiskPartition = new ManagementClass("Win32_DiskDriveToDiskPartition");
                moc_DiskDriveToDiskPartition = mc_DiskDriveToDiskPartition.GetInstances();

                foreach (var mo_DiskDriveToDiskPartition in moc_DiskDriveToDiskPartition)
                {
                    // Keyed by the partition path; the value is the disk drive object built from
                    // the association's Antecedent path.
                    if (!dic_v_DiskDriveToDiskPartition.ContainsKey((string)mo_DiskDriveToDiskPartition["Dependent"]))
                    {
                        ManagementObject mo_DiskDriveToDiskPartition_Dependent = new ManagementObject((string)mo_DiskDriveToDiskPartition["Antecedent"]);
                        dic_v_DiskDriveToDiskPartition.Add((string)mo_DiskDriveToDiskPartition["Dependent"], mo_DiskDriveToDiskPartition_Dependent);
                    }
                }

                // 3. Win32_LogicalDiskToPartition 목록 조회 
                Dictionary<string, ManagementObject> dic_v_LogicalDiskToPartition = new Dictionary<string, ManagementObject>();
                mc_LogicalDiskToPartition = new ManagementClass("Win32_LogicalDiskToPartition");
                moc_LogicalDiskToPartition = mc_LogicalDiskToPartition.GetInstances();
                foreach (var mo_LogicalDiskToPartition in moc_LogicalDiskToPartition)
                {
                    // Keyed by the partition path again, here taken from Antecedent; the value is
                    // the logical disk built from Dependent. Both maps therefore share their keys.
                    if (!dic_v_LogicalDiskToPartition.ContainsKey((string)mo_LogicalDiskToPartition["Antecedent"]))
                    {
                        ManagementObject mo_LogicalDiskToPartition_Dependent = new ManagementObject((string)mo_LogicalDiskToPartition["Dependent"]);
                        dic_v_LogicalDiskToPartition.Add((string)mo_LogicalDiskToPartition["Antecedent"], mo_LogicalDiskToPartition_Dependent);
                    }
                }

                // 4. Win32_DiskDriveToDiskPartition 목록에서 Win32_Diskdrive의 SCSI만 남김 와, Win32_LogicalDiskToPartition 목록 조회, 갯수가 똑같으므로 한 루프에서 돌림
                foreach (KeyValuePair<string, ManagementObject> kvp_DiskDriveToDiskPartition in dic_v_DiskDriveToDiskPartition)
                {
                    string deviceIdDiskDriveToDiskpartition = (string)kvp_DiskDriveToDiskPartition.Value["DeviceId"];

                    // A partition counts only when its disk is in the SCSI set and a logical disk
                    // sits on it. That logical disk's Name, such as "E:", is collected.
                    if (dic_v_Diskdrive.ContainsKey(deviceIdDiskDriveToDiskpartition) && dic_v_LogicalDiskToPartition.ContainsKey(kvp_DiskDriveToDiskPartition.Key))
                    {
                        // 5. DeviceID를 확인하여 Log_Drive명을 구함 
                        // Win32_LogicalDiskToPartition 목록에서 Win32_DiskDrive - SCSI만 있는 Win32_DiskDriveToDiskPartition을 조회한 목록
                        ManagementObject mogetFirst_LogicalDiskToPartition = dic_v_LogicalDiskToPartition[kvp_DiskDriveToDiskPartition.Key];
                        if (mogetFirst_LogicalDiskToPartition != null)
                        {
                            string get_LogicalDisk = (string)mogetFirst_LogicalDiskToPartition["Name"];
                            lstSCSIDrive.Add(get_LogicalDisk);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // On failure, the names collected before the error are returned, which may be
                // none.
                NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager:: GetCurrentSCSIDrive exception error - {0} ", e.Message));
            }
            finally
            {
                // Collections are disposed before their classes; the Win32_Diskdrive ones are
                // already released by their using blocks.
                if (moc_DiskDriveToDiskPartition != null) { moc_DiskDriveToDiskPartition.Dispose(); moc_DiskDriveToDiskPartition = null; }
                if (mc_DiskDriveToDiskPartition != null) { mc_DiskDriveToDiskPartition.Dispose(); mc_DiskDriveToDiskPartition = null; }
                if (moc_LogicalDiskToPartition != null) { moc_LogicalDiskToPartition.Dispose(); moc_LogicalDiskToPartition = null; }
                if (mc_LogicalDiskToPartition != null) { mc_LogicalDiskToPartition.Dispose(); mc_LogicalDiskToPartition = null; }
            }

            return lstSCSIDrive;
        }


        /// <summary>
        /// Compares the previous snapshot with a fresh one. Names only in the new list raise
        /// disk-inserted events, and names only in the old list raise disk-removed events, each
        /// carrying the bit from GetDriveIndex. For example, old [C:, D:] and new [C:, E:] give an
        /// insert for E: (16) and a removal for D: (8).
        /// </summary>
        public void OnDriveChange()
        {
            List<string> lstCurrSCSIDrive = null;

            lstCurrSCSIDrive = m_lstSCSIDrive;
            m_lstSCSIDrive = GetCurrentSCSIDrive();

            foreach (var curr in m_lstSCSIDrive)
            {
                if (lstCurrSCSIDrive.Contains(curr) == false)
                {
                    using (EventObj evtObj = new EventObj())
                    {
                        evtObj.m_nCommand = EVENT_TYPE.EVENT_SNMP_DISKINSERTED;
                        evtObj.m_nParam = GetDriveIndex(curr);

                        MstrSysManager.GetInstance().OnEvent(evtObj);
                    }
                }
            }

            foreach (var before in lstCurrSCSIDrive)
            {
                if (m_lstSCSIDrive.Contains(before) == false)
                {
                    using (EventObj evtObj = new EventObj())
                    {
                        evtObj.m_nCommand = EVENT_TYPE.EVENT_SNMP_DISKREMOVED;
                        evtObj.m_nParam = GetDriveIndex(before);

                        MstrSysManager.GetInstance().OnEvent(evtObj);
                    }
                }
            }

            // Resync before refresh so that entries added for new drives get their warning flags
            // cleared.
            m_IOBandwidth.ChkPDriveInfoChange();
            m_IOBandwidth.RefreshDiskInfo(m_lstSCSIDrive);
        }

        /// <summary>
        /// Convert the drive name into the index of drive number.
        /// </summary>
        /// <param name="driveName"></param>
        /// <returns></returns>
        private int GetDriveIndex(string driveName)
        {
            int driveIndex = 0;
            // Any name whose second character is not ':' yields 0.
            if (driveName.Length <= 0 || driveName[1] != ':')
            {
                return 0;
            }

            int diskNumber = (driveName[0] - 'A');
            // The letter's offset from 'A' becomes a bit: "D:" gives 1 << 3 = 8, the same mask
            // WMManager uses.
            driveIndex += ((int)1 << diskNumber);

            return driveIndex;
        }

        public void Initialize(HealthChkInputSink m_InputSink)
        {
            m_healthchkInputSink = m_InputSink;
        }


        /// <summary>
        /// update bandWidth information about each physicalDrive
        /// </summary>
        /// <param name="reqObj"></param>
        /// <returns></returns>
        public RET_TYPE updateIOBandwidthInfo(ref RequestObj reqObj)
        {
            bool retVal = true;

            try
            {
                // Each element is cast to DiskInfo; any other type throws, which the catch below
                // turns into RET_ERROR.
                foreach (var obj in reqObj.m_lstData)
                {
                    DiskInfo reqDiskInfo = (DiskInfo)obj;

                    // Names are trimmed of ':' to match stored entry names. A negative average
                    // means no entry contained the name.
                    double getWriteAverage = m_IOBandwidth.GetWriteAverageInfo((reqDiskInfo.m_strName.Trim(':')));
                    if (getWriteAverage >= 0)
                    {
                        // The average in bytes times 8, divided by 1024, rounded to an unsigned
                        // integer: 2,048,000 gives 16000. A value beyond uint range makes Convert
                        // throw, which ends in the catch and RET_ERROR.
                        reqDiskInfo.m_nWriteBandwidth = Convert.ToUInt32(getWriteAverage * 8 / 1024);
                        // A set warning flag, which is also the answer for an unmatched name,
                        // gives WARNING; a flag cleared by RefreshDiskInfo gives NORMAL.
                        reqDiskInfo.m_nDisplayOption = m_IOBandwidth.IsWarningWriteBandwidthExceed((reqDiskInfo.m_strName.Trim(':'))) ? DISPLAY_OPTION.WARNING : DISPLAY_OPTION.NORMAL; ;

                    }
                    else
                    {
                        NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkMan:: updateIOBandwidthInfo() - Can't find drive name \"{0}\"", reqDiskInfo.m_strName));

                        //드라이브 변경점 체크
                        m_IOBandwidth.ChkPDriveInfoChange();
                        //디스크 정보 새로고침
                        m_IOBandwidth.RefreshDiskInfo(m_lstSCSIDrive);

                        // The remaining entries are still processed, and the failure is reported
                        // only once all are done.
                        retVal = false;
                    }
                }
                if (retVal == true) return RET_TYPE.RET_SUCCESS;
                else
                    return RET_TYPE.RET_ERROR;
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, "### DllHealthChkMan:: updateIOBandwidthInfo() error : " + e.Message);
                return RET_TYPE.RET_ERROR;
            }
        }


        public RET_TYPE Request(ref RequestObj reqObj)
        {
            REQ_TYPE recvReq = reqObj.m_nCommand;

            switch (recvReq)
            {
                case REQ_TYPE.REQ_GETIOBANDWIDTHTINFO:
                    // ACK is set before the update, so it stays even when the result is RET_ERROR.
                    reqObj.m_nResCode = RES_CODE.ACK;
                    if (updateIOBandwidthInfo(ref reqObj) == RET_TYPE.RET_ERROR)
                        return RET_TYPE.RET_ERROR;

                    break;
            }

            // Other commands leave reqObj untouched and report success.
            return RET_TYPE.RET_SUCCESS;
        }
    }
}

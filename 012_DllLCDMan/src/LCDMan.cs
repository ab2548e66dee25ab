/*
 * Drives a two-row front-panel LCD and LEDs inside a manager framework: it decodes serial key
 * frames into key values, turns menu edits into network and DDNS settings, and sends them to the
 * system manager. Shared state lives in static fields: a native LCDMenu block reached through
 * m_pLCDMenu and read at fixed byte offsets, plus the pending NIC and DDNS objects being edited. A
 * key value given to ProcessCurrentJob goes through WriteFront to WriteLCD, which lets native code
 * update the menu, redraws the panel or cursor, and copies the edit buffer into m_modifiedNicInfo
 * or m_modfiedDDNSInfo. SetPortInfo or SetDDNSInfo later posts those objects. GetPortInfo must run
 * step 3 before steps 4 to 6, because only step 3 loads the current NIC.
 */
using System;
using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using System.IO.Ports;
using System.Management;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using System.IO;

namespace DllLCDMan
{
    public partial class LCDMan : BaseMan
    {
        /// <summary>
        /// Native menu state shared by every LCD routine. Methods read it at raw byte offsets: ints
        /// at 16, 20, 24, 28 and 32, single bytes at 4 to 7, and a 20-character edit row at 36
        /// ended by a zero byte at 56. It must point to a live block before any Write/Process/Get
        /// method runs. StopLCD frees it and sets it back to null.
        /// </summary>
        public static unsafe LCDMenu* m_pLCDMenu = null;
        /// <summary>
        /// Text being edited on the second row. Despite the name, it can hold a subnet mask,
        /// gateway, DNS, DDNS host name or password, depending on the menu value at offset 16.
        /// </summary>
        public static string m_modifiedIPAddress;
        public static int m_nBeepType = 0;
        /// <summary>
        /// NIC settings as last reported by the system manager. Only GetPortInfo step 3 fills it.
        /// </summary>
        public static NicInfo m_curNicInfo = null;
        /// <summary>
        /// Settings being built for POST_CHANNEL_INFO. GetPortInfo dereferences it without a null
        /// check, so it must be assigned before the first call.
        /// </summary>
        public static NicInfo m_modifiedNicInfo = null;
        public static DDNSInfo m_modfiedDDNSInfo = null;
        /// <summary>
        /// Set to 1 by SystemUpdate once the updater process has been started.
        /// </summary>
        public static int m_lcdLock = 0;
        /// <summary>
        /// Full path of the update executable. IsUpdateFile fills it, and SystemUpdate launches it.
        /// </summary>
        public static String m_strUpdateFile;

        private LCDMan()
        {
            // If wiring up the system input fails, the base object is disposed before rethrowing,
            // so a half-built instance does not keep resources.
            try
            {
                m_nManType = MAN_TYPE.LCD;
                // The input's destination type is SYSTEM, so it gives this manager the link to the
                // system manager.
                ISystemInput systemIn = new ISystemInput(this);
                m_lstInput.Add((IManInput)systemIn);
            }
            catch (Exception)
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Singleton used by the service entry points and by the static helpers that send requests
        /// through GetInstance(). Static initializers run in textual order, so this instance is
        /// built after the fields declared above it.
        /// </summary>
        public static LCDMan m_Instance = new LCDMan();

        public static LCDMan GetInstance()
        {
            return m_Instance;
        }


        public static SerialPort m_serialPort = new SerialPort();

        public static void Release()
        {
        }

        /// <summary>
        /// Status is set to STOPPED before the lock is taken. The lists are cleared while holding
        /// the monitor on this instance, so they are not emptied while another holder of that
        /// monitor is using them.
        /// </summary>
        private void Cleanup()
        {
            m_nStatus = SERVICE_STATUS.STOPPED;
            System.Threading.Monitor.Enter(this);
            m_lstInput.Clear();
            m_lstInputSink.Clear();
            System.Threading.Monitor.Exit(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Cleanup runs inside try so base disposal in finally happens even if clearing
                    // the lists throws.
                    Cleanup();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        public override int OnResponse(RequestObj ResObj)
        {
            return 0;
        }

        public override int OnEvent(EventObj EvtObj)
        {
            return 0;
        }

        public override int StartService()
        {
            // Asks the system manager for init info, then reads m_nParam from the same object
            // right after the call returns. The LCD is started only when that value is 2; any
            // other value leaves the LCD off while the status stays STARTING.
            RequestObj SysinitObj = null;
            m_nStatus = SERVICE_STATUS.STARTING;
            SysinitObj = new RequestObj();
            SysinitObj.m_nSeqID = GetNextSeqID();
            SysinitObj.m_nCommand = REQ_TYPE.GET_SYS_INIT_INFO;
            RequestToSysMan(SysinitObj);

            if (SysinitObj.m_nParam == 2)
            {
                StartLCD(0);
            }

            return 0;
        }

        public override int PauseService()
        {
            m_nStatus = SERVICE_STATUS.PAUSED;
            return 0;
        }
        
        public override int ContinueService()
        {
            m_nStatus = SERVICE_STATUS.STARTING;
            return 0;
        }
        
        public override int StopService()
        {
            DateTime curTime = DateTime.Now;
            NVRUtil.OutputDebugString(string.Format("[Stop Service (LCDManager) - Start] : {0}", curTime));
            m_nStatus = SERVICE_STATUS.STOPPING;

            StopLCD();
            DateTime curTime2 = DateTime.Now;
            NVRUtil.OutputDebugString(string.Format("[Stop Service (LCDManager) - End] : {0}", curTime2));

            return 0;
        }

        public override int AcceptInput(IManInput Input)
        {
            return 0;
        }

        /// <summary>
        /// Returns -1 when no SYSTEM input is registered. Otherwise this manager's type and a fresh
        /// sequence id are pushed as requestor, and the result of Request is returned unchanged.
        /// </summary>
        public int RequestToSysMan(RequestObj reqObj)
        {
            IManInput ManIn = null;

            ManIn = null;
            ManIn = base.GetInput(MAN_TYPE.SYSTEM);
            int nRet;
            if (ManIn != null)
            {
                reqObj.PushRequestor(m_nManType, GetNextSeqID());
                nRet = ManIn.Request(reqObj);
            }
            else
            {
                nRet = -1;
            }
            return nRet;
        }

        /// <summary>
        /// Frees the native menu through DeleteMenu and clears the pointer. A second call does
        /// nothing because the pointer is already null.
        /// </summary>
        public static unsafe int StopLCD()
        {
            if (m_pLCDMenu != null)
            {
                LCDMenu* lcdMenu = m_pLCDMenu;
                if (lcdMenu != null)
                {
                    NativeMethods.DeleteMenu(lcdMenu, 1u);
                }
                m_pLCDMenu = null;
            }
            return 0;
        }

        /// <summary>
        /// Checks a frame of at least ten bytes: bytes 0, 1 and 5 to 9 must equal fixed values, and
        /// byte 2 selects the message kind. Only kind 4 is decoded, as a key. Any other frame or
        /// kind returns 0, so 0 means "no key".
        /// </summary>
        public static unsafe int ParseSerialProtocol(byte* buf)
        {
            int ret = 0;
            if (*buf == 208 && *(buf + 1) == 0 && *(buf + 5) == 0 && *(buf + 6) == 0 && *(buf + 7) == 255 && *(buf + 8) == 223 && *(buf + 9) == 0)
            {
                if (*(buf + 2) == 4)
                {
                    ret = KeyInput(buf);
                }
            }
            return ret;
        }

        /// <summary>
        /// A key counts only when byte 4 is 1. The result is byte 3 plus 6; for example byte 3 = 2
        /// gives 8. Any other byte 4 yields 0.
        /// </summary>
        public static unsafe int KeyInput(byte* buf)
        {
            int ret = 0;
            if (*(buf + 4) != 1)
            {
            }
            else
            {
                ret = *(buf + 3) + 7 - 1;
            }
            return ret;
        }

        /// <summary>
        /// Any LCDFRONT value other than TYPE_LCD and TYPE_LED falls through and returns 0.
        /// </summary>
        public static int WriteFront(LCDFRONT type, int val)
        {
            int ret = 0;
            switch (type)
            {
                case LCDFRONT.TYPE_LCD: ret = WriteLCD(val); break;
                case LCDFRONT.TYPE_LED: ret = WriteLED(val); break;
            }
            return ret;
        }

        /// <summary>
        /// Returns 0 in every case.
        /// </summary>
        public static unsafe int ProcessCurrentJob(int val)
        {
            int CurFunVal = 0;
            // The menu is converted and redrawn first, inside WriteLCD, so the switch below sees
            // the updated value at offset 16.
            WriteFront(LCDFRONT.TYPE_LCD, val);

            switch (*(int*)((byte*)m_pLCDMenu + 16))
            {
                case 2:
                    {
                        ProcessDepth2();
                        break;
                    }
                case 3:
                    {
                        ProcessDepth3();
                        break;
                    }
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    {
                        // Settings are applied only when the int at offset 20 is 0. The byte at
                        // offset 6 picks the target: 0 means IP settings and 1 means DDNS. Both
                        // receive the offset-16 value and the byte at offset 5.
                        if (*(int*)((byte*)m_pLCDMenu + 20) == 0 && (*((byte*)m_pLCDMenu + 6) == 0))
                        {
                            ProcessIPSetting(*(int*)((byte*)m_pLCDMenu + 16), *((byte*)m_pLCDMenu + 5));
                        }
                        if (*(int*)((byte*)m_pLCDMenu + 20) == 0 && (*((byte*)m_pLCDMenu + 6) == 1))
                        {
                            ProcessDDNSSetting(*(int*)((byte*)m_pLCDMenu + 16), *((byte*)m_pLCDMenu + 5));
                        }
                        break;
                    }
            }
            NVRUtil.OutputDebugString(string.Format("[BRINEMEX]ProcessCurrentJob(int val) - after: Radix : {0} Val : {1} {2} {3} {4} curPos : {5} / prevPos : {6} SetIP : {7}", *(int*)((byte*)m_pLCDMenu + 16), *((byte*)m_pLCDMenu + 4), *((byte*)m_pLCDMenu + 5),
                    *((byte*)m_pLCDMenu + 6), *((byte*)m_pLCDMenu + 7), *(int*)((byte*)m_pLCDMenu + 24), *(int*)((byte*)m_pLCDMenu + 28), *(int*)((byte*)m_pLCDMenu + 20)));
            return CurFunVal;
        }
        public static int ProcessErrorMsg(int val)
        {
            int ret = 0;
            NVRUtil.OutputDebugString(string.Format("[BRINEMEX]Process Msg(int val) :val ={0}", val));
            int ReturnVal = ret;

            return ReturnVal;
        }
        
        public static unsafe int ProcessFirmwareVersion()
        {
            WriteLCDControl(1);
            WriteLCDControl(2);
            // Builds a 21-byte row: the version text, then spaces up to 20 characters, then a
            // terminating zero. For example, a 6-character version gets 14 spaces. The copy relies
            // on the version text being at most 20 characters long.
            sbyte* pCopy = (sbyte*)NativeMethods.@new(21u);
            sbyte* LocalPointer = GetLCDVersion();
            int len = (int)NativeMethods.strlen(LocalPointer);
            NativeMethods.memcpy((void*)pCopy, (void*)LocalPointer, (uint)len);
            NativeMethods.memset((void*)(pCopy + len), 32, (uint)(20 - len));
            *(pCopy + 20) = 0;
            WriteLCDPannel(pCopy);
            NativeMethods.delete((void*)pCopy);
            return 0;
        }

        /// <summary>
        /// Draws the confirmation title, then sends the request. reboot 0 reboots and reboot 1
        /// shuts down (see PowerReboot).
        /// </summary>
        public static int ProcessSystemPowerReboot(int reboot)
        {
            int ret = 0;
            ProcessSystemPowerRebootTitle(reboot);
            PowerReboot(reboot);
            return ret;
        }

        /// <summary>
        /// type 0 asks for channel (NIC) info and type 1 asks for DDNS info. Any other type leaves
        /// the command at its default.
        /// </summary>
        public static unsafe int GetPortInfo(int step, int type)
        {
            RequestObj reqObj = null;

            LCDMan m = null;

            reqObj = null;
             
            int CurFunVal = 0;
            m = new LCDMan();

            reqObj = new RequestObj();
            // Only step 3 queries the system manager. Steps 4 to 6 reuse the m_curNicInfo loaded
            // by an earlier step 3.
            if (step == 3)
            {

                reqObj.m_nSeqID = m.GetNextSeqID();
                switch (type)
                {
                    case 0: reqObj.m_nCommand = REQ_TYPE.GET_CHANNEL_INFO; break;	//network request
                    case 1: reqObj.m_nCommand = REQ_TYPE.GET_DDNSINFO; break;
                }
                GetInstance().RequestToSysMan(reqObj);

                // Returns 1 when the reply carries no data, leaving the edit row unchanged.
                if (reqObj.m_lstData.Count <= 0)
                {
                    NVRUtil.OutputDebugString(string.Format("[BRINEMEX] GetPortInfo Error #1  reqObj->m_lstData->Count ={0} ", reqObj.m_lstData.Count));
                    CurFunVal = 1;
                    return CurFunVal;
                }

                // only one nic
                for (int i = 0; i < reqObj.m_lstData.Count; i++)		//network Nic
                {
                    // Every pass overwrites m_curNicInfo and indexes NICs of the first NetworkInfo
                    // only. With one data item, as the comment expects, this picks NIC 0.
                    m_curNicInfo = ((NetworkInfo)reqObj.m_lstData[0]).m_lstNicInfo[i];
                }
            }
            // Step 3 selects the IP address, step 4 the subnet mask, step 5 the gateway and step 6
            // the first DNS as the text to edit. Other steps keep the previous text.
            switch (step)
            {
                case 3:
                    {
                        m_modifiedIPAddress = m_curNicInfo.m_strIPAddress;
                        break;
                    }
                case 4:
                    {
                        m_modifiedIPAddress = m_curNicInfo.m_strSubnetMask;
                        break;
                    }
                case 5:
                    {
                        m_modifiedIPAddress = m_curNicInfo.m_strGateway;
                        break;
                    }
                case 6:
                    {
                        m_modifiedIPAddress = m_curNicInfo.m_strFirstDNS;
                        break;
                    }
            }

            m_modifiedNicInfo.m_strMACAddress = m_curNicInfo.m_strMACAddress;
            if (m_modifiedNicInfo.m_strIPAddress == "0.0.0.0")
            {
                m_modifiedNicInfo.m_strIPAddress = m_curNicInfo.m_strIPAddress;
            }
            if (m_modifiedNicInfo.m_strSubnetMask == "")
            {
                m_modifiedNicInfo.m_strSubnetMask = m_curNicInfo.m_strSubnetMask;
            }
            if (m_modifiedNicInfo.m_strGateway == "")
            {
                m_modifiedNicInfo.m_strGateway = m_curNicInfo.m_strGateway;
            }
            if (m_modifiedNicInfo.m_strFirstDNS == "")
            {
                m_modifiedNicInfo.m_strFirstDNS = m_curNicInfo.m_strFirstDNS;
            }

            switch (step)
            {
                case 3:
                case 4:
                case 5:
                case 6:
                    {
                        // for network lcd pannel display
                        NVRUtil.OutputDebugString(string.Format("[BRINEMEX] GetPortInfo = {0}", m_modifiedIPAddress));
                        sbyte* LocalPointer = (sbyte*)Marshal.StringToHGlobalAnsi(m_modifiedIPAddress).ToPointer();
                        int val = (int)NativeMethods.strlen(LocalPointer);
                        int i;
                        for (i = 0; i < 20; i++)
                        {
                            if (i < val)
                            {
                                *((sbyte*)m_pLCDMenu + 36 + i) = *(LocalPointer + i);
                            }
                            else
                            {
                                *((sbyte*)m_pLCDMenu + 36 + i) = 32;
                            }
                        }
                        *((sbyte*)m_pLCDMenu + 56) = 0;
                        break;
                    }
            }
            return CurFunVal;
        }

        public static int SetPortInfo(int step)
        {
            RequestObj reqObj = null;
            NetworkInfo info = null;

            LCDMan m = null;

            reqObj = null;
            info = null;
            int CurFunVal = 0;
            m = new LCDMan();

            reqObj = new RequestObj();
 
            reqObj.m_nSeqID =	m.GetNextSeqID();
            // Step 0 posts channel info and step 1 posts DDNS info. Both send m_modifiedNicInfo
            // wrapped in a new NetworkInfo.
            switch (step)
            {
                case 0: reqObj.m_nCommand = REQ_TYPE.POST_CHANNEL_INFO; break;
                case 1: reqObj.m_nCommand = REQ_TYPE.POST_DDNSINFO; break;
            }

            info = new NetworkInfo();
            info.m_lstNicInfo.Clear();
            info.m_lstNicInfo.Add(m_modifiedNicInfo);
            reqObj.m_lstData.Add(info);
            NVRUtil.OutputDebugString(string.Format("[BRINEMEX] SetPortInfo IP({0}) Gateway({1}) Subnet({2}) DNS({3}) Nic({4}) Mac({5})",  m_modifiedNicInfo.m_strIPAddress, m_modifiedNicInfo.m_strGateway, m_modifiedNicInfo.m_strSubnetMask, m_modifiedNicInfo.m_strFirstDNS, m_modifiedNicInfo.m_strNIC, m_modifiedNicInfo.m_strMACAddress));
            GetInstance().RequestToSysMan(reqObj);
            // 1: the system manager did not save the change.
            if (reqObj.m_nResCode != RES_CODE.SUCCESS)
            {
                CurFunVal = 1;
            }

            return CurFunVal;
        }

        /// <summary>
        /// Steps 4 and 5 start from an empty value, so the edit row becomes 20 spaces. Other steps
        /// leave the row untouched. The return value is always 0.
        /// </summary>
        public static unsafe int GetDDNSInfo(int step, int type)
        {
            switch (step)
            {
                case 4:
                    {
                        m_modifiedIPAddress = "";
                        break;
                    }
                case 5:
                    {
                        m_modifiedIPAddress = "";
                        break;
                    }
            }
            if (step >= 4 && step <= 5)
            {
                NVRUtil.OutputDebugString(string.Format("[BRINEMEX] GetDDNSInfo = {0}", m_modifiedIPAddress));
                sbyte* LocalPointer = (sbyte*)Marshal.StringToHGlobalAnsi(m_modifiedIPAddress).ToPointer();
                int val = (int)NativeMethods.strlen(LocalPointer);
                int i;
                for (i = 0; i < 20; i++)
                {
                    if (i < val)
                    {
                        *((sbyte*)m_pLCDMenu + 36 + i) = *(LocalPointer + i);
                    }
                    else
                    {
                        *((sbyte*)m_pLCDMenu + 36 + i) = 32;
                    }
                }
                *((sbyte*)m_pLCDMenu + 56) = 0;
            }
            return 0;
        }

        public static int SetDDNSInfo(int step)
        {
            DDNSInfo info = null;
            RequestObj reqObj = null;

            LCDMan m = null;

            reqObj = null;
            info = null;
            int CurFunVal = 0;
            m = new LCDMan();

            reqObj = new RequestObj();

            reqObj.m_nSeqID = m.GetNextSeqID();
            // Only step 0 sets a command. The DynIP payload is built from m_modfiedDDNSInfo for
            // any step, so that object must be non-null.
            if (step == 0)
            {
                reqObj.m_nCommand = REQ_TYPE.POST_DYNIP_INFO;
            }
            
            info = new DDNSInfo();
            info.m_nUseDDNS = 1;                                                //dynip request
            info.m_nDDNSType = DDNS_TYPE.DYNIP;
            info.m_strHostName = m_modfiedDDNSInfo.m_strHostName;
            info.m_strPassword = m_modfiedDDNSInfo.m_strPassword;

            reqObj.m_lstData.Add(info);

            // The password is masked in the log.
            NVRUtil.OutputDebugString(string.Format("[BRINEMEX] SetDDNSInfo HostName({0}) Password({1})", m_modfiedDDNSInfo.m_strHostName, "****"));
            GetInstance().RequestToSysMan(reqObj);
            // 1 means the system manager did not accept the change.
            if (reqObj.m_nResCode != RES_CODE.SUCCESS)
            {
                CurFunVal = 1;
            }
            return CurFunVal;
        }
        ///////////////////////////////////////
        //
        // Play Beep
        //
        ///////////////////////////////////////
        public static int PlayBeep()
        {
            int ret = 0;
            // A fixed 2000 Hz tone for 100 ms, blocking the caller for that time.
            Console.Beep(2000, 100);
            return ret;
        }

        ///////////////////////////////////////
        //
        // usb pendrive connected check
        //
        ///////////////////////////////////////
        public static int IsUSB()
        {
            string query = null;
            ManagementObjectSearcher Search = null;
            ManagementObjectCollection ManageCollection = null;
            string RootPath = null;

            ManagementObject moHd = null;
            DiskInfo disk = null;

        	int ret = -1;

            // Lists logical disks of drive type 2 or 3, but only disks whose DRIVE_TYPE is
            // REMOVABLE are checked for an update file.
            query = "SELECT Name, VolumeName, Description, FreeSpace, Size, DriveType, DeviceID " +
                "  FROM Win32_LogicalDisk" + " WHERE DriveType = 2 OR DriveType = 3";
            Search = new ManagementObjectSearcher(query);

            ManageCollection = Search.Get();
            RootPath = "";
            RootPath = System.Environment.SystemDirectory.Substring(0, 2);

            foreach (var ManageCollection_item in ManageCollection)
            {
                moHd = (ManagementObject)ManageCollection_item;
                disk = new DiskInfo();

                UInt32 iii = (UInt32)moHd["DriveType"];
                try
                {
                    disk.m_strName = (string)moHd["Name"];
                    disk.m_nDriveType = (DRIVE_TYPE)iii;
                    disk.m_strVolumeName = (string)moHd["VolumeName"];
                    String sCaption = (string)moHd["DeviceID"];

                    if (disk.m_nDriveType == DRIVE_TYPE.REMOVABLE)
                    {
                        // Each removable disk overwrites ret, so the value returned comes from the
                        // last removable disk enumerated. -1 means no removable disk was seen.
                        ret = IsUpdateFile(disk);
                    }
                }
                catch (Exception Err)
                {
                    // A disk whose properties cannot be read is logged and skipped, and the loop
                    // goes on.
                    NVRUtil.OutputDebugString("IsUSB Error : " + Err.Message);
                }
            }
            return ret;
        }

        ///////////////////////////////////////
        //
        // update file check on usb pendrive
        //
        ///////////////////////////////////////
        public static int IsUpdateFile(DiskInfo disk)
        {

            FileInfo[] updatefile = null;
            int ret = 0;

            DirectoryInfo dir = new DirectoryInfo(disk.m_strName);
            try
            {
                if (dir.Exists == false)
                {
                    NVRUtil.OutputDebugString("[IsUpdateFile(DiskInfo^ disk)] Directory is not Exist!");
                    ret = 0;
                }
                else
                {
                    // Only .exe files in the drive's root directory are checked.
                    updatefile = dir.GetFiles("*.exe");

                    Regex rx = new Regex("SRN-XXXX_");
                    foreach (FileInfo file in updatefile)
                    {
                        // The fixed pattern is matched against the first nine characters of the
                        // name. The first match sets m_strUpdateFile and returns 1. Names shorter
                        // than nine characters are skipped.
                        if (file.Name.Length >= 9 && rx.IsMatch(file.Name.Substring(0, 9)) == true)
                        {
                            m_strUpdateFile = (disk.m_strName + "\\" + file.Name);
                            ret = 1;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString("[IsUpdateFile(DiskInfo^ disk)] Fail!" + e.Message);
            }
            return ret;
        }
        ///////////////////////////////////////
        //
        // run system update
        //
        ///////////////////////////////////////
        public static int SystemUpdate()
        {

        	int ret = 1;
            m_lcdLock = 1;

            Process.Start(m_strUpdateFile, "SRN");
            
            return ret;
        }

        ///////////////////////////////////////
        //
        // system factory reset
        //
        ///////////////////////////////////////
        public static int FactoryReset()
        {
            RequestObj reqObj = null;
            LCDMan m = null;

            reqObj = null;
            m = new LCDMan();
            
            int ret = 0;
            reqObj = new RequestObj();
            
            reqObj.m_nSeqID = m.GetNextSeqID();
            reqObj.m_nCommand = REQ_TYPE.FACTORY_RESET;
            GetInstance().RequestToSysMan(reqObj);

            return ret;
        }

        ///////////////////////////////////////
        //
        // system power reboot
        //
        ///////////////////////////////////////
        public static int PowerReboot(int reboot)
        {
            RequestObj reqObj = null;
            LCDMan m = null;

            reqObj = null;
            m = new LCDMan();
            
            int ret = 0;
            reqObj = new RequestObj();
            
            reqObj.m_nSeqID = m.GetNextSeqID();
            switch (reboot)
            {
                case 0: reqObj.m_nCommand = REQ_TYPE.POWER_REBOOT; break;
                case 1: reqObj.m_nCommand = REQ_TYPE.POWER_SHUTDOWN; break;
            }
            GetInstance().RequestToSysMan(reqObj);

            return ret;
        }

        /// <summary>
        /// Splits 1 to 48 into three groups of 16, each renumbered from 1: 1 to 16 turn LEDs off,
        /// 17 to 32 go to WriteLEDOn1 and 33 to 48 to WriteLEDOn2. For example, 20 gives
        /// WriteLEDOn1(4). Values outside 1 to 48 return -1.
        /// </summary>
        public static int WriteLED(int val)
        {
            int ret = 0;
            if (val >= 1 && val <= 16)
            {
                ret = WriteLEDOff(val);
            }
            else if (val >= 17 && val <= 32)
            {
                ret = WriteLEDOn1(val - 16);
            }
            else if (val >= 33 && val <= 48)
            {
                ret = WriteLEDOn2(val - 32);
            }
            else
            {
                ret = -1;
            }
            return ret;
        }

        public static unsafe int WriteLCD(int val)
        {
            int cmd = 0;

            // The native code updates the menu block for the key first, so the offsets read below
            // reflect the new state.
            NativeMethods.LCDConvertMenu(m_pLCDMenu, val);

            int curPos = *(int*)((byte*)m_pLCDMenu + 20);
            int radix = *(int*)((byte*)m_pLCDMenu + 16);
            // Offset 20 chooses the redraw: 0 redraws both rows, and 1 or 2 only moves the cursor
            // and refreshes the edit row. cmd stays 0 because WriteLCDPannel() returns 0.
            switch (curPos)
            {
                case 0:
                    {
                        cmd = WriteLCDPannel();
                        break;
                    }
                case 1:
                case 2:
                    {
                        WriteLCDCursor(val);
                        break;
                    }
            }

            // While editing, the trimmed edit text is copied into the pending object chosen by
            // offset 16. When offset 20 is 1, values 3 to 6 pick IP, subnet, gateway or DNS. When
            // it is 2, values 4 and 5 pick DDNS host and password. Other values copy nothing.
            if (curPos == 1)
            {
                switch (radix)
                {
                    case 3:         // network ip info
                        {
                            m_modifiedNicInfo.m_strIPAddress = m_modifiedIPAddress.Trim();
                            break;
                        }
                    case 4:
                        {
                            m_modifiedNicInfo.m_strSubnetMask = m_modifiedIPAddress.Trim();
                            break;
                        }
                    case 5:
                        {
                            m_modifiedNicInfo.m_strGateway = m_modifiedIPAddress.Trim();
                            break;
                        }
                    case 6:
                        {
                            m_modifiedNicInfo.m_strFirstDNS = m_modifiedIPAddress.Trim();
                            break;
                        }
                }
                NVRUtil.OutputDebugString(string.Format("[BRINEMEX]WriteLCD(int val) :IP({0}) Subnet({1}) Gateway({2}) FirstDNS({3})", m_modifiedNicInfo.m_strIPAddress, m_modifiedNicInfo.m_strSubnetMask, m_modifiedNicInfo.m_strGateway,
                        m_modifiedNicInfo.m_strFirstDNS));
            }
            else if (curPos == 2)
            {
                switch (radix)
                {
                    case 4:         // ddns info
                        {
                            m_modfiedDDNSInfo.m_strHostName = m_modifiedIPAddress.Trim();
                            break;
                        }
                    case 5:
                        {
                            m_modfiedDDNSInfo.m_strPassword = m_modifiedIPAddress.Trim();
                            break;
                        }
                }
                NVRUtil.OutputDebugString(string.Format("[BRINEMEX]WriteLCD(int val) :HostName({0}) Password({1})", m_modfiedDDNSInfo.m_strHostName, "****"));
            }
            return cmd;
        }

        /// <summary>
        /// Clears the display, writes row1 after code 0x02, then row2 after code 0xC0. The same
        /// order is used by the other full redraws.
        /// </summary>
        public static unsafe int WriteLCDPannel(sbyte* row1, sbyte* row2)
        {
            int ret = 0;
            WriteLCDControl(1);
            WriteLCDControl(0x02);
            WriteLCDPannel(row1);
            WriteLCDControl(0xC0);
            WriteLCDPannel(row2);
            return ret;
        }

        public static unsafe int WriteLCDPannel()
        {
            int ret = 0;
            int cmd;
            WriteLCDControl(0x01);
            WriteLCDControl(0x02);
            WriteLCDPannel(1);
            WriteLCDControl(0xC0);
            WriteLCDPannel(2);
            // After redrawing, sends 0x0F and then repeats the code that precedes the reported
            // row's text: 0x02 for row 1, and 0x02 then 0xC0 for row 2. Any other row gets
            // neither.
            cmd = NativeMethods.GetCursorRow(m_pLCDMenu);
            switch (cmd)
            {
                case 1:
                    {
                        WriteLCDControl(0x0F);
                        WriteLCDControl(0x02);
                        break;
                    }
                case 2:
                    {
                        WriteLCDControl(0x0F);
                        WriteLCDControl(0x02);
                        WriteLCDControl(0xC0);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return ret;
        }

        public static unsafe int WriteLCDDefault()
        {
            int ret = 0;
            WriteLCDControl(0x01);
            WriteLCDControl(0x02);

            // The default menu is loaded between the clear and the row writes, so the rows shown
            // are the defaults.
            NativeMethods.SetDefaultMenu(m_pLCDMenu);

            WriteLCDPannel(1);
            WriteLCDControl(0xC0);
            WriteLCDPannel(2);
            return ret;
        }

        public static unsafe int WriteLCDCursor(int val)
        {
            int cur;
            int prev;
            int ret = 0;

            // Offset 32 holds the pending move (1 or 2) and offset 24 the position. Both are read
            // before any redraw.
            cur = *(int*)((byte*)m_pLCDMenu + 32);
            prev = *(int*)((byte*)m_pLCDMenu + 24);
            // The edit row is redrawn when the position equals the last drawn one (offset 28) or
            // is 0.
            if (*(int*)((byte*)m_pLCDMenu + 24) == *(int*)((byte*)m_pLCDMenu + 28) || *(int*)((byte*)m_pLCDMenu + 24) == 0)
            {
                WriteModifyAddress(val);
            }

            // Move 2 below position 20 sends 0x14, and move 1 at position 0 or above sends 0x10.
            // Both record the position in offset 28. For example, offset32 = 2, offset24 = 5,
            // offset28 = 4 gives no redraw, offset28 = 5 and one 0x14.
            if (cur == 2 && prev < 20)
            {
                *(int*)((byte*)m_pLCDMenu + 28) = *(int*)((byte*)m_pLCDMenu + 24);
                WriteLCDControl(0x14);
            }

            if (cur == 1 && prev >= 0)
            {
                *(int*)((byte*)m_pLCDMenu + 28) = *(int*)((byte*)m_pLCDMenu + 24);
                WriteLCDControl(0x10);
            }
            *(int*)((byte*)m_pLCDMenu + 32) = 0;
            WriteLCDControl(0x0F);

            return ret;
        }

        public static unsafe int WriteModifyAddress(int val)
        {
            int ret = 0;
            int index;
            // Reads the zero-terminated edit row at offset 36 into m_modifiedIPAddress, which
            // WriteLCD then trims into the pending settings.
            m_modifiedIPAddress = new String((sbyte*)m_pLCDMenu + 36);
            WriteLCDControl(0xC0);
            WriteLCDPannel((sbyte*)m_pLCDMenu + 36);
            WriteLCDControl(0x02);
            WriteLCDControl(0xC0);
            // Sends 0x14 once per unit of the offset-24 position after restarting at the second
            // row. A position of 3 sends three.
            for (index = 0; index < *(int*)((byte*)m_pLCDMenu + 24); index++)
            {
                WriteLCDControl(0x14);
            }
            return ret;
        }

    }

    
    // ISystemInput
    public class ISystemInput : IManInput
    {
        /// <summary>
        /// Messages for this input go from the LCD manager to the system manager. Replies and
        /// events are handed back to baseMan.
        /// </summary>
        public ISystemInput(BaseMan baseMan)
        {
            m_nManType = MAN_TYPE.LCD;
            m_nDestManType = MAN_TYPE.SYSTEM;
            m_BaseMan = baseMan;
        }

        public override int OnResponse(RequestObj ResObj)
        {
            int OnRes = 0;
            // Forwards the reply to the owning manager and returns its result. LCDMan.OnResponse
            // returns 0.
            OnRes = m_BaseMan.OnResponse(ResObj);
            return OnRes;
        }


        public override int OnEvent(EventObj EvtObj)
        {
            int OnEvt = 0;
            OnEvt = m_BaseMan.OnEvent(EvtObj);
            return OnEvt;
        }
    }
}

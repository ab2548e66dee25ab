/*
 * Runs the storage-system manager as a singleton, built by the static constructor. It keeps the
 * local storage server, its devices, cameras, alarm inputs and accounts in ObjectCenter stores,
 * sends requests to other managers through RequestEx and events through OnEventEx. StartService
 * must run before the handlers: it starts the e-mail and request-wait threads, which create the
 * queues that Res_SendEmail and PushRequestWait lock. It also loads the storage servers and arms
 * the heartbeat and listen-check timers, and StopService takes these down again. Req_ handlers
 * serve incoming requests and mostly end in OnResponseEx, Res_ handlers act on replies from other
 * managers, and Evt_ handlers drop repeats within each camera's event duration before passing
 * events on.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;


using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.IManager;
using CommonUtil;
using NiwLib.Control.Account;
using NiwLib.NiwInfo;
using PipeLibrary;
using PipeUtility = PipeLibrary.PipeUtility;


namespace DllStrgSystemMan
{
    public partial class StrgSystemMan : BaseMan
    {
        /// <summary>
        /// Runs once, before the type is first used, so m_Instance is set before GetInstance can
        /// return it; an exception in the private constructor surfaces as a
        /// TypeInitializationException on that first use.
        /// </summary>
        static StrgSystemMan()
        {
            NVRUtil.OutputDebugString("3-[Constructor] StrgSystemMan");
            m_Instance = new StrgSystemMan();
        }

        /// <summary>
        /// The single instance; since the constructor is private, this field and GetInstance are
        /// the only way to reach the manager.
        /// </summary>
        public static StrgSystemMan m_Instance;

        /// <summary>
        /// Accounts whose parent PID is the local storage UID, added by Req_AddObject.
        /// </summary>
        ObjectCenter m_MasterUser;
        /// <summary>
        /// Accounts that both LoginClient overloads search; Req_AddObject and Req_DeleteObject
        /// maintain it, and StopService, Req_ServiceStop and Req_ServiceRestart empty it.
        /// </summary>
        ObjectCenter m_ClientUser;
        /// <summary>
        /// Main store of units keyed by UID (storage servers, devices, cameras, alarm inputs) plus
        /// their ObjectStatus records, which the Evt_ handlers use to drop repeats; m_MedProvider
        /// is given this same store in the constructor.
        /// </summary>
        ObjectCenter m_ObjCenter;
        MediaProvider m_MedProvider;
        IPAutoScanServer m_IpAutoScan;
        DDNSRegisterURL m_DDNSRegURL;
        /// <summary>
        /// Pipe instance whose OnReceive feeds NiwPipe_OnReceive; the heartbeat goes out through
        /// the static NiwPipe.Send instead, not through this instance.
        /// </summary>
        NiwPipe m_NiwPipe;
        /// <summary>
        /// One-shot heartbeat timer that each callback re-arms; null means stopped, and
        /// OnTimerHeartBeat checks for that before sending.
        /// </summary>
        Timer m_Timer;
        /// <summary>
        /// One-shot timer for the listening-port check: first run after 60 seconds, then re-armed
        /// for 5 seconds by each run.
        /// </summary>
        Timer m_ListenCheckTimer;

        /// <summary>
        /// Outcome of the last Windows logon attempt made by Req_SystemInit, Req_ConfigImport or
        /// Req_StorageConnect.
        /// </summary>
        Boolean m_bLogon;

        /// <summary>
        /// Read once from the DisplayEventLog entry of the common ini section; when true, the Evt_
        /// handlers log each event that passes their repeat check.
        /// </summary>
        Boolean m_bDispEventLog;

        // E-Mail Thread
        Thread m_EmailThread;
        /// <summary>
        /// Loop flag of the e-mail thread; it is static, so it belongs to the type, which makes no
        /// difference while the singleton is the only instance.
        /// </summary>
        static bool m_bEmailThread;
        /// <summary>
        /// Pending e-mail requests, locked with Monitor on the queue object itself by Res_SendEmail
        /// and SendEmail; StartEmailThread creates it, so it is null before StartService.
        /// </summary>
        private Queue<RequestObj> m_queEmail;
        /// <summary>
        /// Auto-reset wake-up for the e-mail thread; several Set calls made while the thread is not
        /// waiting release only one wait.
        /// </summary>
        private AutoResetEvent m_hEmailEvent;

        // Watching Thread
        Thread m_RequestWaitThread;
        /// <summary>
        /// Loop flag of the request-wait thread, cleared by StopRequestWaitThread before it signals
        /// the thread.
        /// </summary>
        static bool m_bRequestWaitThread;
        /// <summary>
        /// Requests deferred to ProcRequestWait, guarded by Monitor on the queue object itself;
        /// created by StartRequestWaitThread.
        /// </summary>
        private Queue<RequestObj> m_queRequestWait;
        private AutoResetEvent m_hRequestWaitEvent;

        //========================================
        // For Service
        //========================================
        public static StrgSystemMan GetInstance() { return m_Instance; }
        /// <summary>
        /// Does nothing; teardown goes through StopService, ReleaseService and Dispose instead.
        /// </summary>
        public static void Release() { }


        /// <summary>
        /// Builds the stores, media provider, IP scanner, DDNS registrar and pipe, registers one
        /// ISysInput for each of the four managers this one sends requests to, and hooks the pipe
        /// handler. bRes becomes true only after the last step, so when any step throws, the
        /// finally block disposes the base before the exception leaves the constructor and, through
        /// the static constructor, the type initialiser.
        /// </summary>
        private StrgSystemMan()
        {
            bool bRes = false;

            try
            {
                m_nManType = MAN_TYPE.MAN_STORAGE_SYSTEM;
                // Stays STOPPED until StartService; both timer callbacks return without work
                // unless the status is RUNNING.
                m_nStatus = SERVICE_STATUS.SERVICE_STOPPED;

                m_MasterUser = new ObjectCenter();
                m_ClientUser = new ObjectCenter();

                m_ObjCenter = new ObjectCenter();
                m_MedProvider = new MediaProvider(m_ObjCenter);
                m_IpAutoScan = new IPAutoScanServer();
                m_DDNSRegURL = new DDNSRegisterURL();

                m_NiwPipe = new NiwPipe("StorageA", false, 1);

                m_Timer = null;
                m_ListenCheckTimer = null;
                m_bLogon = false;

                m_bDispEventLog = false;

                // Register Input
                m_lstInput.Add(new ISysInput(this, MAN_TYPE.MAN_MAIN_SERVICE));
                m_lstInput.Add(new ISysInput(this, MAN_TYPE.MAN_DEVICE));
                m_lstInput.Add(new ISysInput(this, MAN_TYPE.MAN_CONTROL_SYSTEM));
                m_lstInput.Add(new ISysInput(this, MAN_TYPE.MAN_BACKUP));

                // Display Event Log 설정 읽기
                if (NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "DisplayEventLog") == "Y")
                {
                    m_bDispEventLog = true;
                }

                // 파이프 이벤트 등록
                m_NiwPipe.OnReceive += NiwPipe_OnReceive;

                // Reached only when every step above ran without throwing, which keeps the finally
                // block from disposing.
                bRes = true;
            }
            finally
            {
                if (!bRes)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Empties the input and sink lists; Dispose(true) calls it before disposing the base.
        /// </summary>
        private void ec()
        {
            NVRUtil.OutputDebugString("[ENTER] StrgSystemMan::~StrgSystemMan()");

            m_lstInput.Clear();
            m_lstInputSink.Clear();

            NVRUtil.OutputDebugString("[EXIT] StrgSystemMan::~StrgSystemMan()");
        }

        //========================================
        // For Service
        //========================================
        public override int StartService()
        {
            NVRUtil.OutputDebugString("7-[Start Service] StrgSystemMan");

            // Set before anything else so the timers armed at the end find the service RUNNING;
            // the worker threads start next because Res_SendEmail and PushRequestWait need the
            // queues they create.
            m_nStatus = SERVICE_STATUS.SERVICE_RUNNING;

            // E-Mail 스레드 시작
            StartEmailThread();

            // Wait 스레드 시작
            StartRequestWaitThread();

            //=================================================
            // Add LocalStorage
            //=================================================
            List<StorageServer> storageList = _DBHandler.QueryAllStorageServer();

            StorageServer storage = null;
            if (storageList != null && storageList.Count > 0)
            {
                foreach (StorageServer _storage in storageList)
                {
                    storage = _storage;
                    GetSystemInfo(ref storage);

                    // Every server loaded from the database starts OFFLINE; Req_StorageConnect is
                    // what later marks one ONLINE.
                    storage.m_nStatus = (int)STATUS_TYPE.OFFLINE;
                    m_ObjCenter.AddObject(storage);
                }
            }

            // Local Storage 가 없을 경우에만 추가
            storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            // A local storage is created only when no loaded entry answers to LOCAL_STORAGE_UID;
            // unlike the loaded ones, the new object is added without setting its status here.
            if (storage == null)
            {
                storage = new StorageServer();
                GetSystemInfo(ref storage);
                m_ObjCenter.AddObject(storage);
            }

            //=================================================
            // Start MainService Object
            //=================================================
            m_IpAutoScan.StartService();
            // The master control port is taken as one below the storage control port, so a storage
            // control port of 5000 gives 4999.
            storage.m_DDNSInfo.m_nMasterControlPort = storage.m_NetworkInfo.m_nStorageControlPort - 1;
            storage.m_DDNSInfo.m_nHTTPPort = storage.m_NetworkInfo.m_nHTTPPort;

            // A first NIC whose MAC reads all zeros is treated as having no usable address, and
            // the registrar is then given no IP; the NIC list needs at least one entry or the
            // index throws.
            if (storage.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress != "00:00:00:00:00:00")
            {
                m_DDNSRegURL.SetDDNSInfo(storage.m_DDNSInfo, storage.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress);
            }
            else
            {
                m_DDNSRegURL.SetDDNSInfo(storage.m_DDNSInfo, null);
            }
            m_DDNSRegURL.StartService();

            //=================================================
            // Request Add StorageServer
            //=================================================
            RequestObj ReqStorageAdd = new RequestObj();
            // Announces the storage to the control-system manager as REQ_ADD; RequestEx adds this
            // manager as requestor so the reply can come back through OnResponse.
            ReqStorageAdd.m_nCommand = REQ_TYPE.REQ_ADD;
            ReqStorageAdd.m_nSeqID = GetNextSeqID();
            ReqStorageAdd.m_lstData.Add(storage);

            // 다른 Type 들에게 Connect External Storage 를 Noti하고
            // 다른 Type 들은 Device 에게 Noti 한다.
            RequestEx(ReqStorageAdd, MAN_TYPE.MAN_CONTROL_SYSTEM);

            //=================================================
            // Device 에 ServiceStart, UpdateNetwork
            //=================================================
            RequestObj ReqUpdateNetwork = new RequestObj();
            // The device manager gets the network settings with REQ_SERVICE_START, and the record
            // and MAN_CMA_NETWORK managers then get the same settings in an EVT_UPDATE_NETWORK
            // event for the storage's UID.
            ReqUpdateNetwork.m_nCommand = REQ_TYPE.REQ_SERVICE_START;
            ReqUpdateNetwork.m_nSeqID = GetNextSeqID();
            ReqUpdateNetwork.m_lstData.Add(storage.m_NetworkInfo);
            RequestEx(ReqUpdateNetwork, MAN_TYPE.MAN_DEVICE);

            //=================================================
            // Event ServiceStart, Update LED WebManager
            //=================================================
            EventObj EvtServiceStart = new EventObj();
            EvtServiceStart.m_nCommand = EVENT_TYPE.EVT_UPDATE_NETWORK;
            EvtServiceStart.m_nUID = storage.m_nUID;
            EvtServiceStart.m_lstData.Add(storage.m_NetworkInfo);

            List<MAN_TYPE> lstManType = new List<MAN_TYPE>();
            lstManType.Add(MAN_TYPE.MAN_RECORD);
            lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);
            OnEventEx(EvtServiceStart, lstManType);

            // HeartBeat
            // 모니터링 프로세스에게 주기적으로 HeartBeat 전송
            StartHeartBeat();
            // The listen check waits 60 seconds before its first run, while the heartbeat starts
            // after twice HEARTBEAT_TIME.
            StartListenCheckTimer();

            return 0;
        }

        /// <summary>
        /// Pausing sets the status, which makes both timer callbacks return without re-arming, and
        /// pauses the IP scanner; the e-mail and request-wait threads keep running.
        /// </summary>
        public override int PauseService()
        {
            m_nStatus = SERVICE_STATUS.SERVICE_PAUSED;

            m_IpAutoScan.PauseService();
            return 0;
        }

        public override int ContinueService()
        {
            m_nStatus = SERVICE_STATUS.SERVICE_RUNNING;

            m_IpAutoScan.ContinueService();
            return 0;
        }

        /// <summary>
        /// Tears down in the opposite order of StartService: worker threads first, so no queued
        /// e-mail or disk request runs during teardown, then timers, scanner, DDNS registrar and
        /// media provider, and finally the object and client stores; m_MasterUser is left as it is.
        /// </summary>
        public override int StopService()
        {
            DateTime dt = DateTime.Now;
            object[] argList = { dt };
            NVRUtil.OutputDebugString(Utility.NiwFormat("[Stop Service (StrgSystemMan_4) - Start] : {0}", argList));

            m_nStatus = SERVICE_STATUS.SERVICE_STOPPED;

            // E-Mail 스레드 중지
            StopEmailThread();
            StopRequestWaitThread();

            StopHeartBeat();
            StopListenCheckTimer();

            m_IpAutoScan.StopService();
            m_DDNSRegURL.StopService();

            m_MedProvider.StopService();

            m_ObjCenter.DeleteAllObjects();
            m_ClientUser.DeleteAllObjects();

            DateTime dt2 = DateTime.Now;
            object[] argList2 = { dt2 };
            NVRUtil.OutputDebugString(Utility.NiwFormat("[Stop Service (StrgSystemMan_4) - End] : {0}", argList2));

            return 0;
        }

        /// <summary>
        /// Releases only the media provider; the other members are handled by StopService.
        /// </summary>
        public override int ReleaseService()
        {
            if (m_MedProvider != null) 
                m_MedProvider.ReleaseService();

            return 0;
        }

        //========================================
        // Input Accept
        //========================================
        public override int AcceptInput(IManInput Input)
        {
            // Each accepted input gets its own ISysInputSink for the sender's manager type; the
            // fan-out loops below iterate over every sink, so accepting the same manager twice
            // would send it every broadcast twice.
            IManInputSink pInputSink = new ISysInputSink(this, Input.ManType);
            m_lstInputSink.Add(pInputSink);

            pInputSink.AcceptInput(Input);
            return 0;
        }

        public override int OnResponse(RequestObj ResObj)
        {
            // Routes replies from other managers by command and subcommand. Cases that break, and
            // commands not listed, fall through to OnResponseEx, which passes the reply on; a
            // REQ_GET with the Video_Info subcommand does both, raising an event in Res2_VideoInfo
            // and then passing the reply on.
            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.REQ_ADD:
                case REQ_TYPE.REQ_DEV_UPDATE:
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Device_Connect)
                    {
                        return Res_DeviceConnect(ResObj);
                    }
                    break;

                case REQ_TYPE.REQ_DEL:
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Device_Connect)
                    {
                        return Res_DeviceDisConnect(ResObj);
                    }
                    break;

                case REQ_TYPE.REQ_SET:
                    return Res_UpdateObject(ResObj);

                case REQ_TYPE.REQ_GET:
                    if (ResObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Video_Info)
                    {
                        Res2_VideoInfo(ResObj);
                    }
                    break;

                // Registrations, manual or automatic, go to Res_DeviceConnect whatever their
                // subcommand, unlike REQ_ADD and REQ_DEV_UPDATE, which need the Device_Connect
                // subcommand.
                case REQ_TYPE.REQ_DEV_REGIST:
                case REQ_TYPE.REQ_DEV_AUTO_REGIST:
                    return Res_DeviceConnect(ResObj);

                case REQ_TYPE.REQ_DEV_REMOVE:
                    return Res_DeviceDisConnect(ResObj);

                case REQ_TYPE.REQ_MEDIA_OPEN:
                    return m_MedProvider.Res_MediaOpen(ResObj);

                case REQ_TYPE.REQ_MEDIA_CLOSE:
                    return m_MedProvider.Res_MediaClose(ResObj);

                case REQ_TYPE.REQ_MEDIA_CONTROL:
                    return m_MedProvider.Res_MediaControl(ResObj);

                case REQ_TYPE.REQ_MANUAL_RECORD:
                    return Res_ManualRecord(ResObj);

                case REQ_TYPE.REQ_SEND_EMAIL:
                    return Res_SendEmail(ResObj);
            }

            return OnResponseEx(ResObj);
        }

        public int RequestEx(
            RequestObj ReqObj,
            MAN_TYPE nDestManType)
        {
            IManInput pInput = GetInput(nDestManType);
            if (pInput == null)
                return (int)NVR_ERR.NV_E_FAIL;

            // Pushes this manager's type and a fresh sequence number onto the request's requestor
            // chain, so the receiver can route its reply back and PeekLastManType on its side
            // names this manager. With no input registered for the destination, nothing is pushed
            // or sent and NV_E_FAIL is returned.
            ReqObj.PushRequestor(m_nManType, GetNextSeqID());
            return pInput.Request(ReqObj);
        }

        public int OnEventEx(
            EventObj EvtObj,
            List<MAN_TYPE> lstManType)
        {
            IManInputSink pInput;

            // A null list broadcasts to every sink, the record manager first; a given list reaches
            // only the named managers in list order, and a manager with no sink is skipped. Both
            // paths return NV_S_OK.
            if (lstManType == null)
            {
                pInput = GetInputSink(MAN_TYPE.MAN_RECORD);
                // 가장 먼저 실행 해줘야함 
                // SQL insert 후 새로 Find 하는 경우가 발생하기 때문에
                pInput.OnEvent(EvtObj);

                // Record 가 아닐 경우 
                foreach (IManInputSink inputsink in m_lstInputSink)
                {
                    if (inputsink.DestManType != MAN_TYPE.MAN_RECORD)
                    {
                        inputsink.OnEvent(EvtObj);
                    }
                }
            }
            else
            {
                foreach (MAN_TYPE manReceiver in lstManType)
                {
                    pInput = GetInputSink(manReceiver);
                    if (pInput != null)
                        pInput.OnEvent(EvtObj);
                }
            }

            return (int)NVR_ERR.NV_S_OK;
        }

        /// <summary>
        /// Replaces the storage's disk list with a fresh scan, keeping for each formatted disk the
        /// status a same-named disk had in the old list. Always returns NV_S_OK.
        /// </summary>
        public int GetDiskInfo(ref StorageServer storage)
        {
            List<DiskInfo> diskInfo = null;
            diskInfo = new List<DiskInfo>();

            // Linux: DriveInfo in place of _SystemInfo.GetLocalDiskInfo (WMI): the ready removable and
            // fixed disks (DriveType has WMI's values; ready: it has a file system, so formatted), the
            // root file system as the system disk.
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives().Where(d => d.IsReady && (d.DriveType == System.IO.DriveType.Removable || d.DriveType == System.IO.DriveType.Fixed)))
                diskInfo.Add(new DiskInfo { m_strName = drive.Name, m_nDriveType = (DRIVE_TYPE)drive.DriveType, m_strVolumeName = drive.VolumeLabel, m_nFormatStatus = FORMAT_STATUS.FORMATTED,
                    m_nFreeSpace = (UInt64)drive.TotalFreeSpace, m_nTotalSpace = (UInt64)drive.TotalSize, m_nUsedSpace = (UInt64)(drive.TotalSize - drive.TotalFreeSpace),
                    m_nDiskStatus = drive.Name == "/" ? DISK_STATUS.SYSTEM : default(DISK_STATUS) });

            // A fresh entry already reading DIABLE keeps that status; otherwise the old status of
            // the disk with the same name replaces the scanned one, so a status set through
            // Req2_StorageDiskAlloc survives a rescan. Disks with no old match keep the status the
            // scan gave them.
            foreach (DiskInfo disk in diskInfo)
            {
                if (disk.m_nFormatStatus == FORMAT_STATUS.FORMATED)
                {
                    foreach (DiskInfo tempdisk in storage.m_lstDiskInfo)
                    {
                        if (disk.m_strName == tempdisk.m_strName)
                        {
                            if (disk.m_nDiskStatus != DISK_STATUS.DIABLE)
                            {
                                disk.m_nDiskStatus = tempdisk.m_nDiskStatus;
                            }
                            break;
                        }
                    }
                }
            }

            // 새로 얻은 디스크 리스트로 설정해줌
            storage.m_lstDiskInfo = diskInfo;

            return (int)NVR_ERR.NV_S_OK;
        }

        public Unit GetUnitWithUID(uint nUID) { return m_ObjCenter.GetUnitWithUID(nUID); }
        public uint GetNextMediaID() { return m_MedProvider.GetNextMediaID(); }

        //========================================
        // For HeartBeat
        //========================================
        public int StartHeartBeat()
        {
            // Stops any running timer first, so two calls in a row leave a single timer.
            StopHeartBeat();
            // Fires once after twice HEARTBEAT_TIME milliseconds, with period 0; OnTimerHeartBeat
            // re-arms it with the same delay in its finally block, which keeps the beats going.
            m_Timer = new Timer(new TimerCallback(OnTimerHeartBeat), this, DEF_NETWORK.HEARTBEAT_TIME << 1, 0);
            return 0;
        }

        public int StopHeartBeat()
        {
            try
            {
                if (m_Timer != null)
                {
                    m_Timer.Change(0, 0);

                    System.Threading.WaitHandle hWaitHandle = new System.Threading.AutoResetEvent(false);
                    // Dispose(WaitHandle) signals the handle once all queued callbacks have
                    // completed, and WaitOne(-1) waits without limit, so when this returns no
                    // heartbeat callback is still running and the field can be cleared.
                    m_Timer.Dispose(hWaitHandle);
                    if (!hWaitHandle.WaitOne(-1))
                        hWaitHandle.Close();

                    m_Timer = null;
                }
            }
            catch (Exception e)
            {
                object[] argList = { e.Message };
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[EXCEPTION] StrgSystemMan::StopHeartBeat[ErrCode(-1)] : {0}", argList));
                // The field is cleared even on failure, so the next StartHeartBeat always creates
                // a new timer.
                m_Timer = null;
            }

            return 0;
        }

        public void OnTimerHeartBeat(Object state)
        {
            StorageHeartBeatUnit storageHB = null;
            Exception Error = null;

            // Returns before the try, so the timer is not re-armed: after a pause the heartbeat
            // ends, and ContinueService does not start it again.
            if (m_Timer == null || m_nStatus != SERVICE_STATUS.SERVICE_RUNNING)
                return;

            try
            {
                storageHB = new StorageHeartBeatUnit();
                // The payload is the current tick count, serialized by PipeUtility. Only a missing
                // first pipe leads to the second send; any other result of the first send is
                // ignored.
                storageHB.time = CommonUtil.Win32API.GetTickCount();

                // 1차 : Watchdog 에게 HeartBeat 전송
                if (NiwPipe.Send("WatchDogU", PipeUtility.ObjectManager.ObjectToBytes(storageHB)) == PipeErrCode.E_NOT_FOUND_PIPE)
                {
                    // 2차 : Watchdog 에게 전송 실패시 WatchdogA 에게 HeartBeat 전송
                    NiwPipe.Send("WatchDogA", PipeUtility.ObjectManager.ObjectToBytes(storageHB));
                }
            }
            catch (Exception e)
            {
                // A failed send is only logged; the finally block still re-arms the timer, so one
                // error does not end the heartbeat.
                Error = e;

                object[] argList = { Error.Message };
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[EXCEPTION] StrgSystemMan::OnTimerHeartBeat[ErrCode(-1)] : {0}", argList));
            }
            finally
            {
                try
                {
                    // 주기적으로 Ack 
                    Timer timer = m_Timer;
                    // The field is read once into a local, so StopHeartBeat clearing it between
                    // check and call cannot cause a null dereference; a timer disposed in between
                    // throws ObjectDisposedException, which is caught and logged.
                    if (timer != null)
                        timer.Change(DEF_NETWORK.HEARTBEAT_TIME << 1, 0);
                }
                catch (ObjectDisposedException e2)
                {
                    object[] argList = { e2.Message };
                    NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[EXCEPTION] m_Timer->Change : {0}", argList));
                }
            }
        }

        public int StartListenCheckTimer()
        {
            StopListenCheckTimer();
            // One-shot, first run after 60000 ms; OnTimerListenCheck re-arms it.
            m_ListenCheckTimer = new Timer(new TimerCallback(OnTimerListenCheck), this, 60000, 0);
            return 0;
        }

        public int StopListenCheckTimer()
        {
            try
            {
                if (m_ListenCheckTimer != null)
                {
                    m_ListenCheckTimer.Change(0, 0);

                    // Same wait-on-dispose sequence as StopHeartBeat, so no check is still running
                    // when the field is cleared.
                    System.Threading.WaitHandle hWaitHandle = new System.Threading.AutoResetEvent(false);
                    m_ListenCheckTimer.Dispose(hWaitHandle);
                    if (!hWaitHandle.WaitOne(-1))
                        hWaitHandle.Close();

                    m_ListenCheckTimer = null;
                }
            }
            catch (Exception e)
            {
                object[] argList = { e.Message };
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[EXCEPTION] StrgSystemMan::StopListenCheckTimer[ErrCode(-1)] : {0}", argList));
                m_ListenCheckTimer = null;
            }

            return 0;
        }

        public void OnTimerListenCheck(object state)
        {
            StorageServer storage = null;
            Exception error = null;

            IPGlobalProperties properties = null;
            IPEndPoint[] endpoints = null;

            int controlPort, mediaPort;
            bool portOk = false;
            bool mediaOk = false;

            EventObj evt = null;
            List<MAN_TYPE> manTypes = null;

            // Same early exit as the heartbeat: when stopped or not RUNNING the timer is not
            // re-armed and the checks end.
            if (m_ListenCheckTimer == null || m_nStatus != SERVICE_STATUS.SERVICE_RUNNING)
                return;

            try
            {
                // Looks up the local storage through the singleton, which is this instance;
                // without it nothing is checked, but the timer is still re-armed.
                storage = (StorageServer)StrgSystemMan.GetInstance().GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
                if (storage != null)
                {
                    portOk = false;
                    mediaOk = false;

                    NetworkInfo networkInfo = storage.m_NetworkInfo;
                    controlPort = networkInfo.m_nStorageControlPort;
                    mediaPort = networkInfo.m_nStorageMediaPort;

                    // Scans all active TCP listeners on the host for both configured ports; if
                    // either one is not listening, for example the control port is but the media
                    // port is not, one EVT_SAVE_STORAGECONFIG_FAIL goes to MAN_CMA_NETWORK, and
                    // again on every later check while it stays so.
                    properties = IPGlobalProperties.GetIPGlobalProperties();
                    endpoints = properties.GetActiveTcpListeners();
                    for (int i = 0; i < endpoints.Length; i++)
                    {
                        IPEndPoint endpoint = endpoints[i];

                        if (endpoint.Port == controlPort)
                            portOk = true;

                        if (endpoint.Port == mediaPort)
                            mediaOk = true;
                    }

                    if (!portOk || !mediaOk)
                    {
                        evt = new EventObj();
                        manTypes = new List<MAN_TYPE>();

                        manTypes.Add(MAN_TYPE.MAN_CMA_NETWORK);
                        evt.m_nCommand = EVENT_TYPE.EVT_SAVE_STORAGECONFIG_FAIL;

                        OnEventEx(evt, manTypes);
                    }
                }
            }
            catch (Exception e)
            {
                error = e;

                object[] argList = { error.Message };
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[EXCEPTION] StrgSystemMan::OnTimerListenCheck[ErrCode(-1)] : {0}", argList));
            }
            finally
            {
                // Re-armed for 5 seconds whether or not the check succeeded; if
                // StopListenCheckTimer has already cleared the field, the call throws and the
                // error is only logged.
                try
                {
                    // 주기적으로 Check 
                    m_ListenCheckTimer.Change(5000, 0);
                }
                catch (Exception e2)
                {
                    Exception error2 = e2;

                    object[] argList = { error2.Message };
                    NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[EXCEPTION] m_ListenCheckTimer->Change(5000, 0) : {0}", argList));
                }
            }
        }

        //========================================
        // For E-Mail
        //========================================
        public int StartEmailThread()
        {
            // Creates a new queue and event on every start, so anything left from an earlier run
            // is dropped; the flag is set before the thread starts so its first check passes.
            m_queEmail = new Queue<RequestObj>();
            m_hEmailEvent = new AutoResetEvent(false);
            m_bEmailThread = true;

            m_EmailThread = new Thread(new ThreadStart(SendEmail));
            m_EmailThread.Start();

            return 1;
        }

        public int StopEmailThread()
        {
            // Clears the flag and signals the event so the thread leaves its wait at once; if it
            // has not ended within 5 seconds it is aborted and joined.
            m_bEmailThread = false;
            m_hEmailEvent.Set();

            if (!m_EmailThread.Join(5000))
            {
                if (m_EmailThread.IsAlive)
                {
                    m_EmailThread.Abort();
                    m_EmailThread.Join();
                }
            }

            return 1;
        }

        public void SendEmail()
        {
            // Each pass waits up to one second for a signal and then takes at most one request.
            // Because several Set calls before a wait release it only once, a burst of queued
            // mails can drain at one per second.
            if (m_bEmailThread)
            {
                do
                {
                    m_hEmailEvent.WaitOne(1000);

                    RequestObj objRequest = null;
                    // The lock covers only the dequeue, never the sending, so Res_SendEmail can
                    // keep queuing while a mail is on its way.
                    Monitor.Enter(m_queEmail);
                    try
                    {
                        if (m_queEmail.Count > 0)
                        {
                            objRequest = m_queEmail.Dequeue();
                        }
                    }
                    finally
                    {
                        Monitor.Exit(m_queEmail);
                    }

                    if (objRequest != null)
                    {
                        // Only a request whose first item is exactly Email, not a subclass, and
                        // whose result is still NONE_RES is sent; SendMail's result is stored on
                        // the request as its RES_CODE.
                        Type type = (objRequest.m_lstData.ElementAt(0)).GetType();
                        if (type == typeof(Email))
                        {
                            Unit email = (Unit)objRequest.m_lstData.ElementAt(0);
                            if (objRequest.m_nResCode == RES_CODE.NONE_RES)
                            {
                                Email emailInfo = (Email)email;
                                objRequest.m_nResCode = (RES_CODE)_SystemInfo.SendMail(ref emailInfo, false);
                            }
                        }
                    }
                }
                while (m_bEmailThread);
            }
        }

        //========================================
        // For Request Wait
        //========================================
        public int StartRequestWaitThread()
        {
            m_queRequestWait = new Queue<RequestObj>();
            m_hRequestWaitEvent = new AutoResetEvent(false);
            m_bRequestWaitThread = true;

            m_RequestWaitThread = new Thread(new ThreadStart(ProcRequestWait));
            m_RequestWaitThread.Start();

            return 1;
        }

        public int StopRequestWaitThread()
        {
            // Same stop sequence as StopEmailThread: clear the flag, wake the thread, wait 5
            // seconds, then abort.
            m_bRequestWaitThread = false;
            m_hRequestWaitEvent.Set();

            if (!m_RequestWaitThread.Join(5000))
            {
                if (m_RequestWaitThread.IsAlive)
                {
                    m_RequestWaitThread.Abort();
                    m_RequestWaitThread.Join();
                }
            }

            return 1;
        }

        public void ProcRequestWait()
        {
            RequestObj objRequest = null;
            Exception error = null;

            // Like SendEmail, waits up to a second per pass and takes one request at a time,
            // holding the lock only for the dequeue.
            while (m_bRequestWaitThread)
            {
                m_hRequestWaitEvent.WaitOne(1000);

                objRequest = null;

                try
                {
                    Monitor.Enter(m_queRequestWait);
                    if (m_queRequestWait.Count > 0)
                    {
                        objRequest = m_queRequestWait.Dequeue();
                    }
                }
                catch (Exception e)
                {
                    error = e;
                    NVRUtil.OutputDebugString(1, this, string.Format("[EXCEPTION] StrgSystemMan::ProcRequestWait() e[{0}]", error));
                }
                finally
                {
                    Monitor.Exit(m_queRequestWait);
                }


                // Only REQ_GET with the Storage_DiskAlloc subcommand is handled; any other queued
                // request is dequeued and gets no reply.
                if (objRequest != null)
                {
                    REQ_TYPE cmd = objRequest.m_nCommand;
                    if (cmd == REQ_TYPE.REQ_GET)
                    {
                        SUB_REQ_TYPE subcmd = objRequest.m_nSubCommand;
                        if (subcmd == SUB_REQ_TYPE.Req_Subcmd_Storage_DiskAlloc)
                        {
                            Req_GetObjectStorageDiskAlloc(objRequest);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues a request for ProcRequestWait, which runs Req_GetObjectStorageDiskAlloc on its
        /// own thread. Returns NV_S_OK, or 1 when enqueuing threw; the event is set in either case.
        /// </summary>
        public int PushRequestWait(RequestObj ReqObj)
        {
            int nRes = (int)NVR_ERR.NV_S_OK;
            try
            {
                Monitor.Enter(m_queRequestWait);

                m_queRequestWait.Enqueue(ReqObj);

            }
            catch (Exception e)
            {
                nRes = 1;
                NVRUtil.OutputDebugString(1, this, string.Format("[EXCEPTION] CMD[{0}],SUB[{1}],e[{2}]", ReqObj.m_nCommand, ReqObj.m_nSubCommand, e));
            }
            finally
            {
                Monitor.Exit(m_queRequestWait);
                m_hRequestWaitEvent.Set();
            }

            return nRes;
        }

        //========================================
        // For Internal Influence
        //========================================
        protected int Req_ServiceStart(RequestObj ReqObj)
        {
            // Takes the new network settings from the first item when there is one and stores them
            // on the local storage; with no data the current settings are sent on. The local
            // storage must be in the store here.
            StorageServer storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            if (ReqObj.m_lstData.Count > 0)
            {
                storage.m_NetworkInfo = (NetworkInfo)ReqObj.m_lstData.ElementAt(0);
                m_ObjCenter.AddObject(storage);
            }

            // The control-system and record managers, and the manager that sent this request, are
            // left out of the EVT_UPDATE_NETWORK event; every other sink gets its own event
            // object.
            foreach (IManInputSink inputsink in m_lstInputSink)
            {
                if (inputsink.DestManType != MAN_TYPE.MAN_CONTROL_SYSTEM
                    && inputsink.DestManType != MAN_TYPE.MAN_RECORD
                    && inputsink.DestManType != ReqObj.PeekLastManType())
                {
                    EventObj event1 = new EventObj();

                    event1.m_nCommand = EVENT_TYPE.EVT_UPDATE_NETWORK;
                    event1.m_lstData.Add(storage.m_NetworkInfo);

                    inputsink.OnEvent(event1);
                }
            }

            // Every input except the main service gets a separate REQ_SERVICE_START with its own
            // sequence numbers and the storage's network settings.
            foreach (IManInput input in m_lstInput)
            {
                if (input.DestManType != MAN_TYPE.MAN_MAIN_SERVICE)
                {
                    RequestObj request = new RequestObj();
                    request.m_nCommand = REQ_TYPE.REQ_SERVICE_START;
                    request.m_nSeqID = GetNextSeqID();
                    request.m_lstData.Add(storage.m_NetworkInfo);
                    request.PushRequestor(m_nManType, GetNextSeqID());
                    input.Request(request);
                }
            }

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Tells every sink except control system, record and the requester that the service stops,
        /// sends REQ_SERVICE_STOP to every input but the main service, then clears clients, media
        /// agents and the object store while keeping the storage servers.
        /// </summary>
        protected int Req_ServiceStop(RequestObj ReqObj)
        {
            foreach (IManInputSink inputsink in m_lstInputSink)
            {
                if (inputsink.DestManType != MAN_TYPE.MAN_CONTROL_SYSTEM
                    && inputsink.DestManType != MAN_TYPE.MAN_RECORD
                    && inputsink.DestManType != ReqObj.PeekLastManType())
                {
                    EventObj event1 = new EventObj();
                    event1.m_nCommand = EVENT_TYPE.EVT_SERVICE_STOP;
                    inputsink.OnEvent(event1);
                }
            }

            foreach (IManInput input in m_lstInput)
            {
                if (input.DestManType != MAN_TYPE.MAN_MAIN_SERVICE)
                {
                    RequestObj request = new RequestObj();
                    request.m_nCommand = REQ_TYPE.REQ_SERVICE_STOP;
                    request.m_nSeqID = GetNextSeqID();
                    request.PushRequestor(m_nManType, GetNextSeqID());
                    input.Request(request);
                }
            }

            // The storage servers are read out before DeleteAllObjects and added back afterwards,
            // so only they remain in the store.
            List<Unit> objLst = m_ObjCenter.GetUnits(typeof(StorageServer));
            m_ClientUser.DeleteAllObjects();

            m_MedProvider.DeleteMediaAgentAll();

            m_ObjCenter.DeleteAllObjects();
            m_ObjCenter.AddObjects(objLst);

            return OnResponseEx(ReqObj);
        }

        protected int Req_ServiceRestart(RequestObj ReqObj)
        {
            StorageServer storage;

            // Environment.Exit does not return, so a forced restart ends the process with code 8
            // after stopping, and the rest of this method serves the normal restart.
            if (ReqObj.m_nCommand == REQ_TYPE.REQ_SERVICE_FORCE_RESTART)
            {
                RequestObj reqObj = new RequestObj();
                reqObj.m_nCommand = REQ_TYPE.REQ_SERVICE_STOP;
                Req_ServiceStop(reqObj);

                StopService();

                Environment.Exit(8);
            }

            storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            if (storage == null)
            {
                NVRUtil.OutputDebugString(1, this, "!!!! Req_ServiceRestart storage is null !!!!");
                return (int)NVR_ERR.NV_E_FAIL;
            }


            // Media agents and both stores are cleared before the storage is added back; with no
            // network data in the request the local storage is not re-added, so lookups of
            // LOCAL_STORAGE_UID return null until something adds it.
            m_MedProvider.DeleteMediaAgentAll();

            m_ObjCenter.DeleteAllObjects();
            m_ClientUser.DeleteAllObjects();

            if (ReqObj.m_lstData.Count > 0)
            {
                storage.m_NetworkInfo = (NetworkInfo)ReqObj.m_lstData.ElementAt(0);
                m_ObjCenter.AddObject(storage);
            }

            // Same fan-out as Req_ServiceStart, but with EVT_SERVICE_RESTART and
            // REQ_SERVICE_RESTART, both carrying the storage's network settings.
            foreach (IManInputSink inputsink in m_lstInputSink)
            {
                if (inputsink.DestManType != MAN_TYPE.MAN_CONTROL_SYSTEM
                    && inputsink.DestManType != MAN_TYPE.MAN_RECORD
                    && inputsink.DestManType != ReqObj.PeekLastManType())
                {
                    EventObj evt = new EventObj();

                    evt.m_nCommand = EVENT_TYPE.EVT_SERVICE_RESTART;

                    evt.m_lstData.Add(storage.m_NetworkInfo);

                    inputsink.OnEvent(evt);
                }
            }

            foreach (IManInput input in m_lstInput)
            {
                if (input.DestManType != MAN_TYPE.MAN_MAIN_SERVICE)
                {
                    RequestObj req = new RequestObj();
                    req.m_nCommand = REQ_TYPE.REQ_SERVICE_RESTART;
                    req.m_nSeqID = GetNextSeqID();
                    req.m_lstData.Add(storage.m_NetworkInfo);
                    req.PushRequestor(m_nManType, GetNextSeqID());
                    input.Request(req);
                }
            }

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// The reply goes out first, then the reboot; Req_SystemShutDown below follows the same
        /// order.
        /// </summary>
        protected int Req_SystemRestart(RequestObj ReqObj)
        {
            OnResponseEx(ReqObj);
            _SystemInfo.Rebooting();
            return 0;
        }

        protected int Req_SystemShutDown(RequestObj ReqObj)
        {
            OnResponseEx(ReqObj);
            _SystemInfo.ShutDown();
            return 0;
        }

        /// <summary>
        /// Applies new system settings from the first item. When the Windows account or password
        /// changed, a non-empty account must be an administrator, log on, become the storage
        /// service's logon user and get the service logon right; success saves, replies with
        /// SESSION_NOT_RDY_RES, stops and exits with code 8, failure puts all three services back
        /// on LocalSystem. Then the settings are saved and a restart with the new network follows.
        /// </summary>
        protected int Req_SystemInit(RequestObj ReqObj)
        {
            StorageServer storageNew = (StorageServer)ReqObj.m_lstData.ElementAt(0);
            StorageServer storageCurr = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);

            SystemCfg systemSetNew, systemSetCurr;
            systemSetNew = storageNew.m_SystemCfg;
            systemSetCurr = storageCurr.m_SystemCfg;

            if (systemSetNew.m_strWindowsID != systemSetCurr.m_strWindowsID ||
                systemSetNew.m_strWindowsPassword != systemSetCurr.m_strWindowsPassword)
            {
                bool bLogon = false;
                // An empty account skips every logon step, so bLogon stays false and the services
                // are set back to LocalSystem below; a null account would throw here.
                if (systemSetNew.m_strWindowsID.Length > 0)
                {
                    bLogon = Win32API.IsMemberOfAdmins(systemSetNew.m_strWindowsID);
                    if (bLogon)
                    {
                        bLogon = LogonService.LogonUserEx(systemSetNew.m_strWindowsID, systemSetNew.m_strWindowsPassword);
                        if (bLogon)
                        {
                            // bLogon ends true only when the logon, the storage-service account
                            // change and granting the logon right all succeed; the other two
                            // services are switched to the new account whatever that outcome.
                            bLogon = LogonService.SetServiceLogonUser("NET-iware Storage", systemSetNew.m_strWindowsID, systemSetNew.m_strWindowsPassword);
                            if (bLogon)
                                bLogon = LogonService.SetSeServiceLogonRight(systemSetNew.m_strWindowsID);

                            LogonService.SetServiceLogonUser("NET-iware LogManager", systemSetNew.m_strWindowsID, systemSetNew.m_strWindowsPassword);
                            LogonService.SetServiceLogonUser("NET-iware Watchdog", systemSetNew.m_strWindowsID, systemSetNew.m_strWindowsPassword);

                            if (bLogon)
                            {
                                ReqObj.m_nResCode = RES_CODE.SESSION_NOT_RDY_RES;
                            }
                        }
                    }
                }

                // The log line records command, subcommand, outcome and account name, but not the
                // password.
                object[] argList = { ReqObj.m_nCommand, ReqObj.m_nSubCommand, bLogon, systemSetNew.m_strWindowsID };
                NVRUtil.OutputDebugString(Utility.NiwFormat("[LOG] [CMD({0}/{1}),RES({2})] : ID({3})", argList));

                if (bLogon)
                {
                    m_ObjCenter.UpdateObject(storageNew);
                    OnResponseEx(ReqObj);

                    RequestObj reqObj = new RequestObj();
                    reqObj.m_nCommand = REQ_TYPE.REQ_SERVICE_STOP;
                    Req_ServiceStop(reqObj);
                    StopService();

                    Environment.Exit(8);
                }
                else
                {
                    // A failed or skipped change points all three services back to LocalSystem
                    // with an empty password.
                    LogonService.SetServiceLogonUser("NET-iware Storage", "LocalSystem", "");
                    LogonService.SetServiceLogonUser("NET-iware LogManager", "LocalSystem", "");
                    LogonService.SetServiceLogonUser("NET-iware Watchdog", "LocalSystem", "");
                }

                // Only reached when bLogon is false, since the success branch exits the process;
                // it records the failed attempt.
                m_bLogon = bLogon;
            }

            m_ObjCenter.UpdateObject(storageNew);

            RequestObj reqSysInit = new RequestObj();
            reqSysInit.m_nCommand = REQ_TYPE.REQ_SERVICE_RESTART;
            reqSysInit.m_nSeqID = GetNextSeqID();
            reqSysInit.m_lstData.Add(storageNew.m_NetworkInfo);
            // Req_ServiceRestart returns NV_E_FAIL only when the local storage is not in the
            // store; that case is reported as SESSION_NOT_RDY_RES.
            if (Req_ServiceRestart(reqSysInit) == (int)NVR_ERR.NV_E_FAIL)
            {
                ReqObj.m_nResCode = RES_CODE.SESSION_NOT_RDY_RES;
            }


            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Handles a client connecting to a storage server: checks that the local storage exists
        /// and the master credentials match, optionally logs on to Windows, refreshes the server's
        /// system and disk info, informs the other managers, marks it ONLINE and replies with the
        /// refreshed object in place of the request data. Returns 0 once past the checks.
        /// </summary>
        protected int Req_StorageConnect(RequestObj ReqObj)
        {
            StorageServer storageReq = (StorageServer)ReqObj.m_lstData.ElementAt(0);
            StorageServer storageCurr = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            if (storageCurr == null)
            {
                ReqObj.m_nResCode = RES_CODE.NOT_FOUND_DEV_RES;
                return OnResponseEx(ReqObj);
            }

            // Login
            int nErrCode = LoginMasterService(storageReq.m_nUID, storageReq.m_strUserID, storageReq.m_strPassword);
            // A failed master login is answered with its RES_CODE, cast from the int
            // LoginMasterService returns.
            if (nErrCode != (int)NVR_ERR.NV_S_OK)
            {
                ReqObj.m_nResCode = (RES_CODE)nErrCode;
                return OnResponseEx(ReqObj);
            }

            // Windows logon is tried only for the local storage with a non-empty account; its
            // result only updates m_bLogon and does not stop the connect.
            if (storageReq.m_nUID == DEF_NETWORK.LOCAL_STORAGE_UID)
            {
                // Win Logon
                if (storageReq.m_SystemCfg.m_strWindowsID != null &&
                    storageReq.m_SystemCfg.m_strWindowsID.Length > 0)
                {
                    SystemCfg system = storageReq.m_SystemCfg;
                    m_bLogon = LogonService.LogonUserEx(system.m_strWindowsID, system.m_strWindowsPassword);
                }
            }

            GetSystemInfo(ref storageReq);
            GetDiskInfo(ref storageReq);

            // When the MACs of the first two NICs match the current local storage, only a restart
            // is requested from the control system; otherwise the device manager gets the new
            // network and MAN_CMA_NETWORK an update event. Both NIC lists need at least two
            // entries.
            if (storageReq.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress == storageCurr.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress &&
                 storageReq.m_NetworkInfo.m_lstNicInfo[1].m_strMACAddress == storageCurr.m_NetworkInfo.m_lstNicInfo[1].m_strMACAddress)
            {
                RequestObj ReqServiceRestart = new RequestObj();
                ReqServiceRestart.m_nCommand = REQ_TYPE.REQ_SERVICE_RESTART;
                ReqServiceRestart.m_nSeqID = GetNextSeqID();
                ReqServiceRestart.PushRequestor(m_nManType, GetNextSeqID());
                RequestEx(ReqServiceRestart, MAN_TYPE.MAN_CONTROL_SYSTEM);
            }
            else
            {
                RequestObj reqUpdateNetwork = new RequestObj();
                reqUpdateNetwork.m_nCommand = REQ_TYPE.REQ_SERVICE_START;
                reqUpdateNetwork.m_nSeqID = GetNextSeqID();
                reqUpdateNetwork.m_lstData.Add(storageReq.m_NetworkInfo);
                RequestEx(reqUpdateNetwork, MAN_TYPE.MAN_DEVICE);

                EventObj evtUpdateNetwork = new EventObj();
                evtUpdateNetwork.m_nCommand = EVENT_TYPE.EVT_UPDATE_NETWORK;
                evtUpdateNetwork.m_nUID = storageReq.m_nUID;
                evtUpdateNetwork.m_lstData.Add(storageReq.m_NetworkInfo);

                List<MAN_TYPE> lstManType = new List<MAN_TYPE>();
                lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);
                OnEventEx(evtUpdateNetwork, lstManType);
            }

            // The control system receives the refreshed server as REQ_SET, and the backup manager
            // a REQ_SET with the UpdateEvtMan subcommand carrying the same object.
            RequestObj reqStorageConnect = new RequestObj();
            reqStorageConnect.m_nCommand = REQ_TYPE.REQ_SET;
            reqStorageConnect.m_nSeqID = GetNextSeqID();
            reqStorageConnect.m_lstData.Add(storageReq);
            RequestEx(reqStorageConnect, MAN_TYPE.MAN_CONTROL_SYSTEM);

            RequestObj reqUpdateEventMan = new RequestObj();
            reqUpdateEventMan.m_nCommand = REQ_TYPE.REQ_SET;
            reqUpdateEventMan.m_nSubCommand = SUB_REQ_TYPE.Req_Subcmd_Storage_UpdateEvtMan;
            reqUpdateEventMan.m_nSeqID = GetNextSeqID();
            reqUpdateEventMan.m_lstData.Add(storageReq);
            RequestEx(reqUpdateEventMan, MAN_TYPE.MAN_BACKUP);

            storageReq.m_nStatus = (int)STATUS_TYPE.ONLINE;
            // The DDNS MAC comes from the first live NIC, or from the first configured NIC when
            // the live one reads all zeros; with no configured NIC it is left unchanged.
            if (storageReq.m_SystemCfg.m_lstNicInfo.Count > 0)
            {
                if (storageReq.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress != "00:00:00:00:00:00")
                {
                    storageReq.m_DDNSInfo.m_strMACAddress = Utility.NiwFormat(storageReq.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress, new object[0]);
                }
                else
                {
                    storageReq.m_DDNSInfo.m_strMACAddress = Utility.NiwFormat(storageReq.m_SystemCfg.m_lstNicInfo[0].m_strMACAddress, new object[0]);
                }
            }

            m_ObjCenter.UpdateObject(storageReq);

            // The reply carries the refreshed ONLINE server instead of what the client sent.
            ReqObj.m_lstData.Clear();
            ReqObj.m_lstData.Add(storageReq);
            OnResponseEx(ReqObj);

            return 0;
        }

        /// <summary>
        /// REQ_DEL removes the server from the store; any other command only marks it OFFLINE and
        /// saves it. An unknown UID returns NV_E_FAIL without a reply.
        /// </summary>
        protected int Req_StorageDisConnect(RequestObj ReqObj)
        {
            StorageServer storage = (StorageServer)m_ObjCenter.GetUnitWithUID(((StorageServer)ReqObj.m_lstData.ElementAt(0)).m_nUID);
            if (storage == null)
                return (int)NVR_ERR.NV_E_FAIL;

            storage.m_nStatus = (int)STATUS_TYPE.OFFLINE;
            if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEL)
            {
                m_ObjCenter.DeleteObject(storage.m_nUID);
            }
            else
            {
                m_ObjCenter.UpdateObject(storage);
            }

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Registers connected devices: stores each unit, announces manual registrations to the
        /// control system, forwards the request to the device manager and, unless that reports
        /// NV_E_FAIL, sends EVT_UPDATE_DEVICE with the same items to MAN_CMA_NETWORK.
        /// </summary>
        protected int Req_DeviceConnect(RequestObj ReqObj)
        {
            // The items are copied to an array before ReqObj itself is forwarded; the copies feed
            // the REQ_ADD and the event below.
            BaseObj[] arrReqs = new BaseObj[ReqObj.m_lstData.Count];
            ReqObj.m_lstData.CopyTo(arrReqs);

            Unit unit;
            int idx;
            if (arrReqs.Length > 0)
            {
                for (idx = 0; idx < arrReqs.Length; idx++)
                {
                    unit = (Unit)arrReqs[idx];
                    if (unit.GetType() == typeof(Camera))
                    {
                        // A camera with an activation index above zero gets a multicast address
                        // derived from it; index 0 or below keeps whatever address it had.
                        if (((Camera)unit).m_nActivationIndex > 0)
                        {
                            ((Camera)unit).m_strMulticastAddress = AssignMulticastAddress(((Camera)unit).m_nActivationIndex);
                        }
                    }

                    m_ObjCenter.AddObject(unit);
                }
            }

            // Only REQ_DEV_REGIST is announced to the control system as REQ_ADD; automatic
            // registrations skip this step.
            if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEV_REGIST)
            {
                RequestObj reqData = new RequestObj();

                reqData.m_nCommand = REQ_TYPE.REQ_ADD;
                reqData.m_nSeqID = GetNextSeqID();

                for (idx = 0; idx < arrReqs.Length; idx++)
                {
                    reqData.m_lstData.Add(arrReqs[idx]);
                }

                RequestEx(reqData, MAN_TYPE.MAN_CONTROL_SYSTEM);
            }

            int nRes = RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
            // When RequestEx reports NV_E_FAIL, the first item's name is logged and 0 is returned,
            // so the caller sees success and no update event is sent.
            if (nRes == (int)NVR_ERR.NV_E_FAIL)
            {
                object[] args = { ((Device)arrReqs[0]).m_strName };
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[DEV][SNS-100/400] StrgSystemMan::Req_DeviceConnect nRes = -1 address={0}", args));
                return 0;
            }

            EventObj evtUpdateDevice = new EventObj();
            evtUpdateDevice.m_nCommand = EVENT_TYPE.EVT_UPDATE_DEVICE;

            for (idx = 0; idx < arrReqs.Length; idx++)
            {
                evtUpdateDevice.m_lstData.Add(arrReqs[idx]);
            }

            List<MAN_TYPE> lstManType = new List<MAN_TYPE>();
            lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);

            OnEventEx(evtUpdateDevice, lstManType);

            return nRes;
        }

        protected int Req_DeviceDisConnect(RequestObj ReqObj)
        {
            // An empty request fails without a reply. For REQ_DEL the device's children are
            // collected, then media agents, control-system entries, MAN_CMA_NETWORK clients and
            // the store are cleaned up in that order; every request that gets past the checks is
            // then forwarded to the device manager.
            if (ReqObj.m_lstData.Count == 0)
            {
                return (int)NVR_ERR.NV_E_FAIL;
            }

            if (ReqObj.m_nCommand == REQ_TYPE.REQ_DEL)
            {
                Device dev = (Device)ReqObj.m_lstData.ElementAt(0);
                List<Unit> childObj = m_ObjCenter.GetUnitsWithParentUID(dev.m_nUID);
                // An unknown device is answered with NOT_FOUND_DEV_RES and not forwarded to the
                // device manager.
                if (m_ObjCenter.GetUnitWithUID(dev.m_nUID) == null)
                {
                    ReqObj.m_nResCode = RES_CODE.NOT_FOUND_DEV_RES;
                    return OnResponseEx(ReqObj);
                }

                m_MedProvider.DeleteMediaAgentWithDeviceUID(dev.m_nUID, false);

                // control system 
                RequestObj reqData = new RequestObj();

                reqData.m_nCommand = REQ_TYPE.REQ_DEL;
                reqData.m_nSeqID = GetNextSeqID();
                reqData.m_lstData.Add(dev);

                foreach (Unit unit in childObj)
                {
                    reqData.m_lstData.Add(unit);
                }

                RequestEx(reqData, MAN_TYPE.MAN_CONTROL_SYSTEM);

                EventObj evtDisConnect = new EventObj();

                evtDisConnect.m_nCommand = EVENT_TYPE.EVT_UPDATE_DEVICE_DEL;
                evtDisConnect.m_lstData.Add(dev);

                foreach (Unit unit in childObj)
                {
                    evtDisConnect.m_lstData.Add(unit);
                }

                List<MAN_TYPE> lstManType = new List<MAN_TYPE>();
                lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);

                OnEventEx(evtDisConnect, lstManType);

                // object center 
                m_ObjCenter.DeleteObject(dev.m_nUID);
                // Children are removed by parent UID after the device itself, matching the list
                // gathered at the start.
                m_ObjCenter.DeleteObjectsWithParentUID(dev.m_nUID);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
        }

        /// <summary>
        /// Logs in a client. The first item must be exactly a User; EXT_SDK mode checks a digest
        /// response, other modes compare name and password. On success the data is cut down to the
        /// user, plus for EXT_SDK an optional second item, and the login result always becomes the
        /// response code.
        /// </summary>
        protected int Req_ClientLogin(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            Unit unit = (Unit)ReqObj.m_lstData.ElementAt(0);
            // A subclass of User is rejected as well, since the type must match exactly.
            if (unit.GetType() != typeof(User))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            int nErrCode;
            User user = (User)ReqObj.m_lstData.ElementAt(0);

            if (user.m_loginMode == LOGIN_MODE.EXT_SDK)
            {
                // tempUser is the very object held in the request, so LoginClient writes
                // permissions, UID and parents into the user that goes back in the reply.
                User tempUser = (User)unit;
                nErrCode = LoginClient(user,ref tempUser);

                if (nErrCode == (int)NVR_ERR.NV_S_OK)
                {
                    if (ReqObj.m_lstData.Count >= 2)
                    {
                        // The second item must be a VideoGetInfo or the cast throws; any items
                        // after the second are dropped.
                        VideoGetInfo videoget = (VideoGetInfo)ReqObj.m_lstData.ElementAt(1);

                        ReqObj.m_lstData.Clear();
                        ReqObj.m_lstData.Add(unit);
                        ReqObj.m_lstData.Add(videoget);
                    }
                    else
                    {
                        ReqObj.m_lstData.Clear();
                        ReqObj.m_lstData.Add(unit);
                    }
                }
            }
            else
            {
                User tempUser = (User)unit;
                nErrCode = LoginClient(((User)unit).m_strName, ((User)unit).m_strPassword,ref tempUser);
                if (nErrCode == (int)NVR_ERR.NV_S_OK)
                {
                    ReqObj.m_lstData.Clear();
                    ReqObj.m_lstData.Add(unit);
                }
            }

            ReqObj.m_nResCode = (RES_CODE)nErrCode;

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Windows logon requests are handled by the same code as system settings.
        /// </summary>
        protected int Req_WindowsLogon(RequestObj ReqObj)
        {
            return Req2_SystemSetting(ReqObj);
        }

        /// <summary>
        /// Adds units from a configuration sync. Users go to account stores by parent; other units,
        /// with multicast addresses for activated cameras, go to the object store. The request is
        /// answered through OnResponse, then copies go out as REQ_ADD to every input but the main
        /// service and as EVT_UPDATE_DEVICE to every sink but record and control system. Returns 0
        /// either way.
        /// </summary>
        protected int Req_AddObject(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                return (int)NVR_ERR.NV_E_FAIL;
            }

            Unit unit;
            BaseObj[] arrReqs = new BaseObj[ReqObj.m_lstData.Count];
            ReqObj.m_lstData.CopyTo(arrReqs);

            //insert into User
            int idx;
            if (arrReqs.Length > 0)
            {
                for (idx = 0; idx < arrReqs.Length; idx++)
                {
                    unit = (Unit)arrReqs[idx];

                    if (unit.GetType() == typeof(User))
                    {
                        // A user under the local storage is a master account, and on a storage in
                        // client server mode it can also log in as a client; users under any other
                        // parent are client accounts only. The local storage must be in the store.
                        if (((User)unit).m_nParentPID == DEF_NETWORK.LOCAL_STORAGE_UID)
                        {
                            StorageServer st = (StorageServer)GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);

                            m_MasterUser.AddObject(unit);

                            if (st.m_nServerMode == SERVER_MODE.SERVER_MODE_CLIENT)
                            {
                                m_ClientUser.AddObject(unit);
                            }
                        }
                        else
                        {
                            m_ClientUser.AddObject(unit);
                        }
                    }
                    else
                    {
                        if (unit.GetType() == typeof(Camera))
                        {
                            if (((Camera)unit).m_nActivationIndex > 0)
                            {
                                ((Camera)unit).m_strMulticastAddress = AssignMulticastAddress(((Camera)unit).m_nActivationIndex);
                            }
                        }

                        m_ObjCenter.AddObject(unit);
                    }
                }
            }

            // OnResponse rather than OnResponseEx: a REQ_ADD with the Device_Connect subcommand
            // goes to Res_DeviceConnect, anything else on to OnResponseEx.
            OnResponse(ReqObj);

            // ConfigSetting Action
            foreach (IManInput input in m_lstInput)
            {
                if (input.DestManType != MAN_TYPE.MAN_MAIN_SERVICE)
                {
                    RequestObj request = new RequestObj();
                    request.m_nCommand = REQ_TYPE.REQ_ADD;
                    for (idx = 0; idx < arrReqs.Length; idx++)
                    {
                        request.m_lstData.Add(arrReqs[idx]);
                    }
                    request.PushRequestor(m_nManType, GetNextSeqID());
                    input.Request(request);
                }
            }

            foreach (IManInputSink inputsink in m_lstInputSink)
            {
                if (inputsink.DestManType != MAN_TYPE.MAN_RECORD &&
                    inputsink.DestManType != MAN_TYPE.MAN_CONTROL_SYSTEM )
                {
                    EventObj eventObj = new EventObj();

                    eventObj.m_nCommand = EVENT_TYPE.EVT_UPDATE_DEVICE;

                    for (idx = 0; idx < arrReqs.Length; idx++)
                    {
                        eventObj.m_lstData.Add(arrReqs[idx]);
                    }
                    inputsink.OnEvent(eventObj);
                }
            }
            return 0;
        }

        /// <summary>
        /// Only users are removed locally, from the client store; other units stay in the object
        /// store while the REQ_DEL and EVT_UPDATE_DEVICE_DEL copies tell the other managers to drop
        /// them. An empty request fails without a reply.
        /// </summary>
        protected int Req_DeleteObject(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
                return (int)NVR_ERR.NV_E_FAIL;

            BaseObj[] arrReqs = new BaseObj[ReqObj.m_lstData.Count];
            int idx;

            ReqObj.m_lstData.CopyTo(arrReqs);

            // A user deleted on the master is no longer an account here.
            for (idx = 0; idx < arrReqs.Length; idx++)
            {
                if (arrReqs[idx] is User)
                    m_ClientUser.DeleteObject(((User)arrReqs[idx]).m_nUID);
            }

            // ConfigSetting Action
            foreach (IManInput input in m_lstInput)
            {
                if (input.DestManType != MAN_TYPE.MAN_MAIN_SERVICE)
                {
                    RequestObj request = new RequestObj();
                    request.m_nCommand = REQ_TYPE.REQ_DEL;

                    for (idx = 0; idx < arrReqs.Length; idx++)
                    {
                        request.m_lstData.Add(arrReqs[idx]);
                    }

                    request.PushRequestor(m_nManType, GetNextSeqID());
                    input.Request(request);
                }
            }

            foreach (IManInputSink inputsink in m_lstInputSink)
            {
                if (inputsink.DestManType != MAN_TYPE.MAN_RECORD &&
                    inputsink.DestManType != MAN_TYPE.MAN_CONTROL_SYSTEM)
                {
                    EventObj eventObj = new EventObj();

                    eventObj.m_nCommand = EVENT_TYPE.EVT_UPDATE_DEVICE_DEL;

                    for (idx = 0; idx < arrReqs.Length; idx++)
                    {
                        eventObj.m_lstData.Add(arrReqs[idx]);
                    }
                    inputsink.OnEvent(eventObj);
                }
            }

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Runs on the request-wait thread. Rescans local disks, keeps only formatted ones, carries
        /// over each disk's status from the old list by name, writes the result into both the local
        /// storage and the requested one, then forwards the request to the control system. Other
        /// subcommands return NV_S_OK without a reply.
        /// </summary>
        protected int Req_GetObjectStorageDiskAlloc(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                object[] args = { };
                NVRUtil.OutputDebugString(Utility.NiwFormat("[ERROR] [Req_GetObjectStorageDiskAlloc] ReqObj->m_lstData->Count == 0", args));
                return (int)NVR_ERR.NV_E_FAIL;
            }

            object[] args1 = { };
            NVRUtil.OutputDebugString(Utility.NiwFormat("[DEV] [Req_GetObjectStorageDiskAlloc] Start", args1));

            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Storage_DiskAlloc)
            {
                if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(StorageServer))
                {
                    object[] args = { };
                    NVRUtil.OutputDebugString(Utility.NiwFormat("[ERROR] [Req_GetObjectStorageDiskAlloc] ReqObj->m_lstData[0]->GetType() != StorageServer::typeid", args));
                    ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                    return OnResponseEx(ReqObj);
                }

                StorageServer storage_new = (StorageServer)ReqObj.m_lstData.ElementAt(0);
                StorageServer storage_local = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);

                DiskInfo[] diskold;

                // Without a local storage the scan is skipped and the request is still forwarded
                // with its data unchanged.
                if (storage_local != null)
                {
                    List<DiskInfo> tempdisk = null;
                    try
                    {
                        tempdisk = new List<DiskInfo>();
                        // The old list is copied before both lists are cleared, since the name
                        // lookup below needs the previous statuses.
                        diskold = new DiskInfo[storage_local.m_lstDiskInfo.Count];
                        storage_local.m_lstDiskInfo.CopyTo(diskold);

                        _SystemInfo.GetLocalDiskInfo(ref tempdisk);
                        storage_local.m_lstDiskInfo.Clear();
                        storage_new.m_lstDiskInfo.Clear();

                        foreach (DiskInfo diskInfo in tempdisk)
                        {
                            Boolean bFind = false;
                            if (diskInfo.m_nFormatStatus == FORMAT_STATUS.FORMATED)
                            {
                                foreach (DiskInfo info1 in diskold)
                                {
                                    if (diskInfo.m_strName == info1.m_strName)
                                    {
                                        diskInfo.m_nDiskStatus = info1.m_nDiskStatus;
                                        // The same DiskInfo instance goes into both lists, so a
                                        // later change made through one storage shows in the
                                        // other.
                                        storage_local.m_lstDiskInfo.Add(diskInfo);
                                        storage_new.m_lstDiskInfo.Add(diskInfo);
                                        bFind = true;
                                        object[] argList = { diskInfo.m_nTotalSpace, diskInfo.m_nFreeSpace, diskInfo.m_nUsedSpace, diskInfo.m_nDiskStatus, diskInfo.m_nStorageUID, diskInfo.m_strName };
                                        NVRUtil.OutputDebugString(Utility.NiwFormat("[DEV] [Req_GetObject](Total : {0} Free : {1} Used : {2}  DiskStatus : {3}  StorageUid : {4}  strName : {5}", argList));
                                        break;
                                    }
                                }

                                // A formatted disk with no old entry is added with the status the
                                // scan gave it; unformatted disks are left out of both lists.
                                if (!bFind)
                                {
                                    storage_local.m_lstDiskInfo.Add(diskInfo);
                                    storage_new.m_lstDiskInfo.Add(diskInfo);
                                }
                            }
                        }

                        m_ObjCenter.UpdateObject(storage_local);
                    }
                    catch (System.Exception)
                    {
                        // Any error during the scan is answered with EXCEPTION_IN_RES instead of
                        // forwarding; by then both disk lists may already be cleared.
                        object[] args = { };
                        NVRUtil.OutputDebugString(Utility.NiwFormat("[EXCEPTION] [Req_GetObjectStorageDiskAlloc] _SystemInfo::GetLocalDiskInfo", args));
                        ReqObj.m_nResCode = RES_CODE.EXCEPTION_IN_RES;
                        return OnResponseEx(ReqObj);
                    }
                }
                else
                {
                    object[] args = { };
                    NVRUtil.OutputDebugString(Utility.NiwFormat("[ERROR] [Req_GetObjectStorageDiskAlloc] storage_local==null", args));
                }


                object[] args2 = { };
                NVRUtil.OutputDebugString(Utility.NiwFormat("[DEV] [Req_GetObjectStorageDiskAlloc] RECORD_MAN", args2));

                return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
            }

            return (int)NVR_ERR.NV_S_OK;
        }

        /// <summary>
        /// Opens media only for an activated camera: a unit that is absent or not exactly a Camera
        /// gets NOT_FOUND_DEV_RES, a deactivated camera CAMERA_NOT_ACTIVATED_RES, both answered
        /// here without reaching the media provider.
        /// </summary>
        protected int Req_MediaOpen(RequestObj ReqObj)
        {
            MediaReq media = (MediaReq)ReqObj.m_lstData.ElementAt(0);
            Unit dev = m_ObjCenter.GetUnitWithUID(media.m_nUID);

            // UID and name are logged as null when the unit is absent, which lets this line run
            // before the checks.
            object[] args = { ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_lSessionID, dev != null ? (object)dev.m_nUID : null, media.m_nVideoUID , dev != null ? dev.m_strName : null , media.m_nMediaID , ReqObj.m_nSeqID, ReqObj.PeekLastManType() };
            NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("1---- [REQ] CMD[{0}],SUB_CMD[{1}],SEQ[{2}],SID[{3}],UID[{4}],VID[{5}],NAME[{6}],MediaID[{7}],Seq[{8}],ReqMan[{9}]", args));

            if (dev != null && dev.GetType() == typeof(Camera))
            {
                if (((Camera)(dev)).m_bActivated == (int)OFF.OFF)
                {
                    ReqObj.m_nResCode = RES_CODE.CAMERA_NOT_ACTIVATED_RES;
                    return OnResponseEx(ReqObj);
                }
            }
            else
            {
                ReqObj.m_nResCode = RES_CODE.NOT_FOUND_DEV_RES;
                return OnResponseEx(ReqObj);
            }

            return m_MedProvider.Req_MediaOpen(ReqObj);
        }

        protected int Req_MediaClose(RequestObj ReqObj)
        {
            return m_MedProvider.Req_MediaClose(ReqObj);
        }

        protected int Req_MediaControl(RequestObj ReqObj)
        {
            return m_MedProvider.Req_MediaControl(ReqObj);
        }

        protected int Req_MediaTalk(RequestObj ReqObj)
        {
            return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
        }

        protected int Req_ManualRecord(RequestObj ReqObj)
        {
            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        /// <summary>
        /// Upgrades for storage, record, agent and system units go to the device manager; a web
        /// manager upload is answered at once. Any other unit type returns INVALID_PARAM_RES as a
        /// plain value, without a reply.
        /// </summary>
        protected int Req_SwUpload(RequestObj ReqObj)
        {
            SwUpgrade swup = (SwUpgrade)ReqObj.m_lstData.ElementAt(0);
            switch (swup.m_nUnitType)
            {
                case UNIT_TYPE.STORAGESERVER:
                case UNIT_TYPE.RECORDSERVER:
                case UNIT_TYPE.AGENT:
                case UNIT_TYPE.SYSTEM:
                    {
                        return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
                    }

                case UNIT_TYPE.WEBMANAGER:
                    {
                        return OnResponseEx(ReqObj);
                    }

            }
            return (int)RES_CODE.INVALID_PARAM_RES;
        }

        /// <summary>
        /// A CfgImport is routed like Req_SwUpload. An imported StorageServer goes through the same
        /// Windows account handling as Req_SystemInit, is saved, triggers a service restart, and
        /// the reply follows after a fixed 5-second sleep on the calling thread. Any other item
        /// type returns INVALID_PARAM_RES without a reply.
        /// </summary>
        protected int Req_ConfigImport(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() == typeof(CfgImport))
            {
                CfgImport cfgimport = (CfgImport)ReqObj.m_lstData.ElementAt(0);
                switch (cfgimport.m_nUnitType)
                {
                    case UNIT_TYPE.STORAGESERVER:
                    case UNIT_TYPE.RECORDSERVER:
                    case UNIT_TYPE.AGENT:
                    case UNIT_TYPE.SYSTEM:
                        {
                            return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
                        }

                    case UNIT_TYPE.WEBMANAGER:
                        {
                            return OnResponseEx(ReqObj);
                        }

                }
            }
            else if (ReqObj.m_lstData.ElementAt(0).GetType() == typeof(StorageServer))
            {
                StorageServer storage_new = (StorageServer)ReqObj.m_lstData.ElementAt(0);
                StorageServer storage_local = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);

                SystemCfg SystemSetNew, SystemSetCurr;
                SystemSetNew = storage_new.m_SystemCfg;
                SystemSetCurr = storage_local.m_SystemCfg;

                if (SystemSetNew.m_strWindowsID != SystemSetCurr.m_strWindowsID ||
                    SystemSetNew.m_strWindowsPassword != SystemSetCurr.m_strWindowsPassword)
                {
                    bool bLogon = false;
                    if (SystemSetNew.m_strWindowsID.Length > 0)
                    {
                        bLogon = Win32API.IsMemberOfAdmins(SystemSetNew.m_strWindowsID);
                        if (bLogon)
                        {
                            bLogon = LogonService.LogonUserEx(SystemSetNew.m_strWindowsID, SystemSetNew.m_strWindowsPassword);
                            if (bLogon)
                            {
                                bLogon = LogonService.SetServiceLogonUser("NET-iware Storage", SystemSetNew.m_strWindowsID, SystemSetNew.m_strWindowsPassword);
                                if (bLogon)
                                    bLogon = LogonService.SetSeServiceLogonRight(SystemSetNew.m_strWindowsID);

                                LogonService.SetServiceLogonUser("NET-iware LogManager", SystemSetNew.m_strWindowsID, SystemSetNew.m_strWindowsPassword);
                                LogonService.SetServiceLogonUser("NET-iware Watchdog", SystemSetNew.m_strWindowsID, SystemSetNew.m_strWindowsPassword);

                                if (bLogon)
                                {
                                    ReqObj.m_nResCode = RES_CODE.SESSION_NOT_RDY_RES;
                                }
                            }
                        }
                    }
                    object[] argList = { ReqObj.m_nCommand, ReqObj.m_nSubCommand, bLogon, SystemSetNew.m_strWindowsID };
                    NVRUtil.OutputDebugString(Utility.NiwFormat("[LOG] [CMD({0}/{1}),RES({2})] : ID({3})", argList));

                    if (bLogon)
                    {
                        m_ObjCenter.UpdateObject(storage_new);
                        OnResponseEx(ReqObj);

                        RequestObj reqStopService = new RequestObj();
                        reqStopService.m_nCommand = REQ_TYPE.REQ_SERVICE_STOP;
                        Req_ServiceStop(reqStopService);

                        StopService();
                        System.Environment.Exit(8);
                    }
                    else
                    {
                        LogonService.SetServiceLogonUser("NET-iware Storage", "LocalSystem", "");
                        LogonService.SetServiceLogonUser("NET-iware LogManager", "LocalSystem", "");
                        LogonService.SetServiceLogonUser("NET-iware Watchdog", "LocalSystem", "");
                    }

                    m_bLogon = bLogon;
                }
                m_ObjCenter.UpdateObject(storage_new);

                RequestObj reqUpdateNetwork = new RequestObj();
                reqUpdateNetwork.m_nCommand = REQ_TYPE.REQ_SERVICE_RESTART;
                reqUpdateNetwork.m_nSeqID = GetNextSeqID();
                reqUpdateNetwork.m_lstData.Add(storage_new.m_NetworkInfo);
                Req_ServiceRestart(reqUpdateNetwork);

                System.Threading.Thread.Sleep(5000);
                return OnResponseEx(ReqObj);
            }

            return (int)RES_CODE.INVALID_PARAM_RES;
        }

        /// <summary>
        /// Same routing as Req_SwUpload, for configuration export.
        /// </summary>
        protected int Req_ConfigExport(RequestObj ReqObj)
        {
            CfgExport cfgExport = (CfgExport)ReqObj.m_lstData.ElementAt(0);
            switch (cfgExport.m_nUnitType)
            {
                case UNIT_TYPE.STORAGESERVER:
                case UNIT_TYPE.RECORDSERVER:
                case UNIT_TYPE.AGENT:
                case UNIT_TYPE.SYSTEM:
                    {
                        return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
                    }

                case UNIT_TYPE.WEBMANAGER:
                    {
                        return OnResponseEx(ReqObj);
                    }
            }

            return (int)RES_CODE.INVALID_PARAM_RES;
        }

        /// <summary>
        /// Answers the sender at once, then queues the mail. Mails flagged DISPLAYDATAMISSING, and
        /// mails for a camera whose status has none of the bits in mask 0x097E set, go straight to
        /// the e-mail queue; all others, including mails without a camera, go to the media
        /// provider.
        /// </summary>
        protected int Req_SendEmail(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            // The reply is sent before the mail is queued, so its result code does not reflect
            // delivery; SendEmail later stores that on the request.
            OnResponseEx(ReqObj);

            Email emailInfo = (Email)ReqObj.m_lstData.ElementAt(0);

            if (emailInfo != null)
            {
                // The test passes whenever the DISPLAYDATAMISSING bit is set, whatever other event
                // bits come with it.
                if (((int)emailInfo.m_CameraEventType & (int)CAM_EVENT_TYPE.DISPLAYDATAMISSING) == (int)CAM_EVENT_TYPE.DISPLAYDATAMISSING)
                {
                    return Res_SendEmail(ReqObj);
                }

                Camera cam = emailInfo.m_Camera;
                if (cam != null)
                {
                    if ((cam.m_nStatus & 0x097E) == 0)
                    {
                        return Res_SendEmail(ReqObj);
                    }
                }
            }

            m_MedProvider.Req_SendEmail(ReqObj);

            return (int)NVR_ERR.NV_S_OK;
        }

        /// <summary>
        /// Sends a test mail on the calling thread and answers with SendMail's result; the test
        /// passes true where the queued mails in SendEmail pass false.
        /// </summary>
        protected int Req_EmailTest(RequestObj ReqObj)
        {
            BaseObj baseObj = ReqObj.m_lstData.ElementAt(0);

            if (baseObj.GetType() != typeof(Email))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            Email email = (Email)baseObj;

            ReqObj.m_nResCode = (RES_CODE)_SystemInfo.SendMail(ref email, true);

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Queries the NTP server named in the request and writes the time back into the same
        /// object, which the reply then carries.
        /// </summary>
        protected int Req_GetInternetTime(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            BaseObj baseObj = ReqObj.m_lstData.ElementAt(0);

            if (baseObj.GetType() != typeof(SystemTimeServer))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            SystemTimeServer sysTime = (SystemTimeServer)baseObj;
            DateTime dtTemp = _SystemInfo.GetNTPServerTime(sysTime.m_strURL);
            sysTime.m_tDateTime = dtTemp;

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Tests DDNS registration with a throwaway DDNSRegisterURL; neither the stored storage
        /// settings nor m_DDNSRegURL change, and RegisterURL's result becomes the response code.
        /// </summary>
        protected int Req_DdnsTest(RequestObj ReqObj)
        {
            DDNSInfo info = (DDNSInfo)ReqObj.m_lstData.ElementAt(0);
            StorageServer storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);

            // A DDNSFOXY test needs a host name here, whereas Req2_StorageDdns builds one from the
            // MAC when none is given.
            if (info.m_nDDNSType == DDNS_TYPE.DDNSFOXY)
            {
                if (info.m_strHostName == null || info.m_strHostName.Length == 0)
                {
                    ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                    return OnResponseEx(ReqObj);
                }
            }

            // The test uses the storage's master control and HTTP ports, overwriting whatever the
            // request carried.
            info.m_nMasterControlPort = storage.m_NetworkInfo.m_nMasterControlPort;
            info.m_nHTTPPort = storage.m_NetworkInfo.m_nHTTPPort;
            DDNSRegisterURL ddnsRegisterURL;

            // MAC and IP come from the first live NIC unless its MAC reads all zeros; then the
            // first configured NIC's MAC is used, if there is one, and no IP is passed.
            if (storage.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress != "00:00:00:00:00:00")
            {
                info.m_strMACAddress = Utility.NiwFormat(storage.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress, new object[0]);
                ddnsRegisterURL = new DDNSRegisterURL(info, storage.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress);
            }
            else
            {
                if (storage.m_SystemCfg.m_lstNicInfo.Count > 0)
                {
                    info.m_strMACAddress = Utility.NiwFormat(storage.m_SystemCfg.m_lstNicInfo[0].m_strMACAddress, new object[0]);
                }

                ddnsRegisterURL = new DDNSRegisterURL(info, null);
            }

            ddnsRegisterURL.SetConnectedIPolis(false);
            ReqObj.m_nResCode = (RES_CODE)ddnsRegisterURL.RegisterURL();

            return OnResponseEx(ReqObj);
        }

        protected int Req_HeartBeat(RequestObj ReqObj)
        {
            return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
        }

        /// <summary>
        /// Only a Camera as first item is forwarded to the control system; anything else is
        /// answered with INVALID_PARAM_RES.
        /// </summary>
        protected int Req2_DeviceMacAddr(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(Camera))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        /// <summary>
        /// Replaces, by name, the disks of the storage whose UID matches the request's
        /// m_nStorageUID with the disks sent, then forwards the request. Every item is cast to
        /// DiskInfo, though only the first is type-checked; the storage is saved only if at least
        /// one name matched, and an unmatched disk is ignored.
        /// </summary>
        protected int Req2_StorageDiskAlloc(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(DiskInfo))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            foreach (StorageServer storageByUnit in m_ObjCenter.GetUnits(typeof(StorageServer)))
            {
                Boolean bFind = false;
                if (storageByUnit.m_nUID == ReqObj.m_nStorageUID)
                {
                    foreach (DiskInfo diskByReq in ReqObj.m_lstData)
                    {
                        for (int i = 0; i < storageByUnit.m_lstDiskInfo.Count; i++)
                        {
                            if (storageByUnit.m_lstDiskInfo[i].m_strName == diskByReq.m_strName)
                            {
                                // RemoveAt followed by Insert at the same index keeps the disk
                                // order while putting the sent object in place.
                                storageByUnit.m_lstDiskInfo.RemoveAt(i);
                                storageByUnit.m_lstDiskInfo.Insert(i, diskByReq);
                                bFind = true;
                                break;
                            }
                        }
                    }

                    if (bFind)
                        m_ObjCenter.UpdateObject(storageByUnit);
                }
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        /// <summary>
        /// The same RecordInfo object is assigned to every storage server in the store, not only
        /// the local one; the backup, remote-backup and NTP handlers below follow the same pattern.
        /// </summary>
        protected int Req2_StorageRecord(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(RecordInfo))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            foreach (StorageServer storageByUnit in m_ObjCenter.GetUnits(typeof(StorageServer)))
            {
                storageByUnit.m_RecordInfo = (RecordInfo)ReqObj.m_lstData.ElementAt(0);
                m_ObjCenter.UpdateObject(storageByUnit);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        protected int Req2_StorageBackupCommon(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(BackupInfo))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            foreach (StorageServer storageByUnit in m_ObjCenter.GetUnits(typeof(StorageServer)))
            {
                storageByUnit.m_BackupInfo = (BackupInfo)ReqObj.m_lstData.ElementAt(0);
                m_ObjCenter.UpdateObject(storageByUnit);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        protected int Req2_StorageScheduleRemoteBackupCommon(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(ScheduleRemoteBackupInfo))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            foreach (StorageServer storageByUnit in m_ObjCenter.GetUnits(typeof(StorageServer)))
            {
                storageByUnit.m_SRBackupInfo = (ScheduleRemoteBackupInfo)ReqObj.m_lstData.ElementAt(0);
                m_ObjCenter.UpdateObject(storageByUnit);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        /// <summary>
        /// Saves new storage settings and picks between a restart and a lighter update. A change in
        /// NIC count, remote port, or MAC or IP of either of the first two NICs restarts the
        /// service, refreshes the registrar's ports and re-registers when DDNS is enabled; anything
        /// else, such as an HTTP port change alone, sends a network-info update to MAN_CMA_NETWORK
        /// and updates only the registrar's HTTP port.
        /// </summary>
        protected int Req2_StorageNetwork(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(StorageServer))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            StorageServer storageNew = (StorageServer)ReqObj.m_lstData.ElementAt(0);
            StorageServer storageCurr = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            NetworkInfo networkInfoNew = storageNew.m_NetworkInfo;
            NetworkInfo networkInfoCurr = storageCurr.m_NetworkInfo;

            bool bUpdateNetwork = false;

            if (networkInfoCurr.m_nNicUseCount != networkInfoNew.m_nNicUseCount ||
                networkInfoCurr.m_nStorageRemotePort != networkInfoNew.m_nStorageRemotePort ||
                networkInfoCurr.m_lstNicInfo[0].m_strMACAddress != networkInfoNew.m_lstNicInfo[0].m_strMACAddress ||
                networkInfoCurr.m_lstNicInfo[1].m_strMACAddress != networkInfoNew.m_lstNicInfo[1].m_strMACAddress ||
                networkInfoCurr.m_lstNicInfo[0].m_strIPAddress != networkInfoNew.m_lstNicInfo[0].m_strIPAddress ||
                networkInfoCurr.m_lstNicInfo[1].m_strIPAddress != networkInfoNew.m_lstNicInfo[1].m_strIPAddress)
                bUpdateNetwork = true;

            m_ObjCenter.UpdateObject(storageNew);

            if (bUpdateNetwork)
            {
                // 재시작 요청
                RequestObj reqServiceRestart = new RequestObj();
                reqServiceRestart.m_nCommand = REQ_TYPE.REQ_SERVICE_RESTART;
                reqServiceRestart.m_nSeqID = GetNextSeqID();
                reqServiceRestart.m_lstData.Add(networkInfoNew);
                Req_ServiceRestart(reqServiceRestart);

                m_DDNSRegURL.GetDdnsInfo().m_nMasterControlPort = networkInfoNew.m_nMasterControlPort;
                m_DDNSRegURL.GetDdnsInfo().m_nHTTPPort = networkInfoNew.m_nHTTPPort;

                DDNSRegisterURL ddnsRegRegisterURL = m_DDNSRegURL;
                // Re-registration after a restart happens only while DDNS is enabled in the
                // registrar's current settings.
                if (ddnsRegRegisterURL.GetDdnsInfo().m_nUseDDNS == (int)DDNS_USE.ENABLE)
                {
                    ddnsRegRegisterURL.SetConnectedIPolis(false);
                    m_DDNSRegURL.RegisterURL();
                }
            }
            else
            {
                EventObj evtNetworkInfo = new EventObj();
                evtNetworkInfo.m_nCommand = EVENT_TYPE.EVT_UPDATE_STORAGECONFIG;
                evtNetworkInfo.m_nSubCommand = SUB_EVENT_TYPE.EVT_SUBCMD_UPDATE_NETWORK_INFO;
                evtNetworkInfo.m_nUID = storageNew.m_nUID;
                evtNetworkInfo.m_lstData.Add(networkInfoNew);

                List<MAN_TYPE> lstManType = new List<MAN_TYPE>();
                lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);
                OnEventEx(evtNetworkInfo, lstManType);

                m_DDNSRegURL.GetDdnsInfo().m_nHTTPPort = networkInfoNew.m_nHTTPPort;
            }

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Saves and applies DDNS settings for the local storage. Ports come from the storage's
        /// network settings, the MAC is chosen as in Req_DdnsTest, and a DDNSFOXY entry without a
        /// host name gets one built from the MAC. The setting is stored, registered through a
        /// throwaway registrar whose result becomes the response code, and then handed to
        /// m_DDNSRegURL.
        /// </summary>
        protected int Req2_StorageDdns(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(DDNSInfo))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;

                object[] args = { RES_CODE.INVALID_PARAM_RES };
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("DDNSRegisterURL::Req2_StorageDdns [{0}]", args));
                return OnResponseEx(ReqObj);
            }

            StorageServer storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            DDNSInfo info = (DDNSInfo)ReqObj.m_lstData.ElementAt(0);

            info.m_nMasterControlPort = storage.m_NetworkInfo.m_nMasterControlPort;
            info.m_nHTTPPort = storage.m_NetworkInfo.m_nHTTPPort;

            // The NIC check uses the configured list, not the live one: without any configured NIC
            // an enabled setting is refused with NOT_FOUND_NIC_RES, while a disabled one is still
            // saved and applied.
            if (storage.m_SystemCfg.m_lstNicInfo.Count == 0)
            {
                if (info.m_nUseDDNS != (int)DDNS_USE.DISABLE)
                {
                    ReqObj.m_nResCode = RES_CODE.NOT_FOUND_NIC_RES;
                }
                else
                {
                    // A disabled setting is kept without a NIC as well.
                    storage.m_DDNSInfo = info.Copy();
                    m_ObjCenter.UpdateObject(storage);
                    ReqObj.m_nResCode = (RES_CODE)m_DDNSRegURL.SetDDNSInfo(info, null);
                }

                object[] args = { ReqObj.m_nResCode };
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("DDNSRegisterURL::Req2_StorageDdns NicInfoCount 0 [{0}]", args));
                return OnResponseEx(ReqObj);
            }

            if (storage.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress != "00:00:00:00:00:00")
            {
                info.m_strMACAddress = Utility.NiwFormat(storage.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress, new object[0]);
            }
            else
            {
                info.m_strMACAddress = Utility.NiwFormat(storage.m_SystemCfg.m_lstNicInfo[0].m_strMACAddress, new object[0]);
            }

            if (info.m_nDDNSType == DDNS_TYPE.DDNSFOXY)
            {
                if (info.m_strHostName == null || info.m_strHostName.Length == 0)
                {
                    // Offsets 0, 3, 6, 9, 12 and 15 take the six two-character pairs of a
                    // colon-separated 17-character MAC; lowercased and joined after a z they form
                    // the host label, so pairs AA, BB, CC, DD, EE, FF give zaabbccddeeff in front
                    // of the fixed domain. A shorter MAC string throws here.
                    object[] macArgs = {
                        info.m_strMACAddress.Substring(0, 2).ToLower(),
                        info.m_strMACAddress.Substring(3, 2).ToLower(),
                        info.m_strMACAddress.Substring(6, 2).ToLower(),
                        info.m_strMACAddress.Substring(9, 2).ToLower(),
                        info.m_strMACAddress.Substring(12, 2).ToLower(),
                        info.m_strMACAddress.Substring(15, 2).ToLower() };
                    info.m_strHostName = Utility.NiwFormat("z{0}{1}{2}{3}{4}{5}.webquavilor.net", macArgs);
                }
            }

            storage.m_DDNSInfo = info.Copy();
            m_ObjCenter.UpdateObject(storage);

            DDNSRegisterURL ddnsRegisterURL;
            // m_DDNSRegURL takes the new setting after the registration attempt, whatever its
            // result.
            if (storage.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress != "00:00:00:00:00:00")
            {
                ddnsRegisterURL = new DDNSRegisterURL(info, storage.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress);
                ReqObj.m_nResCode = (RES_CODE)ddnsRegisterURL.RegisterURL();
                m_DDNSRegURL.SetDDNSInfo(info, storage.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress);
            }
            else
            {
                ddnsRegisterURL = new DDNSRegisterURL(info, null);
                ReqObj.m_nResCode = (RES_CODE)ddnsRegisterURL.RegisterURL();
                m_DDNSRegURL.SetDDNSInfo(info, null);
            }

            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// For each Camera in the data, saves it and, when it is now deactivated, closes the live
        /// media agents found for its first live source, second live source and record source; a
        /// source set to OPEN is looked up under the camera's own UID, any other under its
        /// configured source UID. Non-camera items are forwarded but not saved.
        /// </summary>
        protected int Req2_CameraActivate(RequestObj ReqObj)
        {
            foreach (Unit obj in ReqObj.m_lstData)
            {
                if (obj.GetType() == typeof(Camera))
                {
                    m_ObjCenter.UpdateObject(obj);

                    if (((Camera)obj).m_bActivated == (int)OFF.OFF)
                    {
                        uint nVideoLiveUID = 0;
                        if (((Camera)obj).m_LiveVideoSource != VIDEO_SOURCE.OPEN)
                        {
                            nVideoLiveUID = ((Camera)obj).m_nLiveVideoSourceUID;
                        }
                        else
                        {
                            nVideoLiveUID = ((Camera)obj).m_nUID;
                        }

                        // DeleteMediaAgent takes the agent's media ID; when no agent exists for
                        // the UID, nothing is deleted.
                        MediaAgent liveAgent = m_MedProvider.GetMediaAgentWithVideoUID(nVideoLiveUID, STREAM_TYPE.MEDIA_TYPE_LIVE);
                        if (liveAgent != null)
                        {
                            m_MedProvider.DeleteMediaAgent(liveAgent.m_nAgentMID, true);
                        }

                        uint nVideoLiveUID2 = 0;
                        if (((Camera)obj).m_LiveVideoSource2 != VIDEO_SOURCE.OPEN)
                        {
                            nVideoLiveUID2 = ((Camera)obj).m_nLiveVideoSource2UID;
                        }
                        else
                        {
                            nVideoLiveUID2 = ((Camera)obj).m_nUID;
                        }

                        MediaAgent liveAgent2 = m_MedProvider.GetMediaAgentWithVideoUID(nVideoLiveUID2, STREAM_TYPE.MEDIA_TYPE_LIVE);
                        if (liveAgent2 != null)
                        {
                            m_MedProvider.DeleteMediaAgent(liveAgent2.m_nAgentMID, true);
                        }

                        uint nVideoRecordUID = 0;
                        if (((Camera)obj).m_RecordVideoSource != VIDEO_SOURCE.OPEN)
                        {
                            nVideoRecordUID = ((Camera)obj).m_nRecordVideoSourceUID;
                        }
                        else
                        {
                            nVideoRecordUID = ((Camera)obj).m_nUID;
                        }

                        MediaAgent recordAgent = m_MedProvider.GetMediaAgentWithVideoUID(nVideoRecordUID, STREAM_TYPE.MEDIA_TYPE_LIVE);
                        if (recordAgent != null)
                        {
                            m_MedProvider.DeleteMediaAgent(recordAgent.m_nAgentMID, true);
                        }
                    }
                }
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        protected int Req2_BackupSchedule(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(BackupSchedule))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_CONTROL_SYSTEM);
        }

        protected int Req2_VideoInfo(RequestObj ReqObj)
        {
            return RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
        }

        /// <summary>
        /// Copies the sent server's NTP settings into every storage server in the store and
        /// forwards the request to the backup manager, not the control system.
        /// </summary>
        protected int Req2_StorageNTPClientInfo(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.ElementAt(0).GetType() != typeof(StorageServer))
            {
                ReqObj.m_nResCode = RES_CODE.INVALID_PARAM_RES;
                return OnResponseEx(ReqObj);
            }

            StorageServer newStor = (StorageServer)ReqObj.m_lstData.ElementAt(0);
            foreach (StorageServer storageByUnit in m_ObjCenter.GetUnits(typeof(StorageServer)))
            {
                storageByUnit.m_NTPInfo = newStor.m_NTPInfo;
                m_ObjCenter.UpdateObject(storageByUnit);
            }

            return RequestEx(ReqObj, MAN_TYPE.MAN_BACKUP);
        }


        //========================================
        // For Input Response & Event
        //========================================
        protected int Res_DeviceDisConnect(RequestObj ResObj)
        {
            // Answers first; then for REQ_DEV_REMOVE updates media status for the removed items,
            // and for a Device_Operation removal also sends the control system an
            // EVT_HEARTBEAT_ONLY event with the first item. Returns OnResponseEx's result.
            int nRes = OnResponseEx(ResObj);
            if (ResObj.m_nCommand == REQ_TYPE.REQ_DEV_REMOVE)
            {
                m_MedProvider.ChangeMediaStatus(ResObj.m_lstData, EVENT_TYPE.EVT_CHANGE_MEDIA_STATUS);
                if (ResObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Device_Operation)
                {
                    IManInputSink pInput = GetInputSink(MAN_TYPE.MAN_CONTROL_SYSTEM);
                    if (pInput != null)
                    {
                        EventObj evtHeartBeatOnly = new EventObj();
                        evtHeartBeatOnly.m_nCommand = EVENT_TYPE.EVT_HEARTBEAT_ONLY;
                        evtHeartBeatOnly.m_lstData.Add(ResObj.m_lstData.ElementAt(0));
                        pInput.OnEvent(evtHeartBeatOnly);
                    }
                }
            }

            return nRes;
        }

        /// <summary>
        /// Enqueues a request for the e-mail thread. When more than 64 are waiting the oldest is
        /// dropped first, so the queue peaks at 65: at 64 items nothing is dropped and the count
        /// reaches 65; at 65 one is dropped and the count returns to 65.
        /// </summary>
        protected int Res_SendEmail(RequestObj ResObj)
        {
            Monitor.Enter(m_queEmail);

            if (m_queEmail.Count > 64)
            {
                m_queEmail.Dequeue();
            }

            m_queEmail.Enqueue(ResObj);
            m_hEmailEvent.Set();

            Monitor.Exit(m_queEmail);

            return (int)NVR_ERR.NV_S_OK;
        }

        /// <summary>
        /// On OPT_CLOSED_RES the record manager gets EVT_CHANGE_MANUALREC_STATUS with the record's
        /// current disk as parameter, which needs a Record as first item; the reply is passed on in
        /// every case.
        /// </summary>
        protected int Res_ManualRecord(RequestObj ResObj)
        {
            if (ResObj.m_nResCode == RES_CODE.OPT_CLOSED_RES)
            {
                Record objRecord = (Record)ResObj.m_lstData.ElementAt(0);
                EventObj evtManualRecStatus = new EventObj();
                List<MAN_TYPE> lstTarget = new List<MAN_TYPE>();

                evtManualRecStatus.m_nCommand = EVENT_TYPE.EVT_CHANGE_MANUALREC_STATUS;
                evtManualRecStatus.m_nUID = 0;
                evtManualRecStatus.m_nParam = (int)objRecord.m_CurrRecDisk;

                lstTarget.Add(MAN_TYPE.MAN_RECORD);

                OnEventEx(evtManualRecStatus, lstTarget);
            }

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// The event reuses the response's data list object rather than a copy, so both hold the
        /// same items; OnResponse still passes the reply on after this.
        /// </summary>
        protected int Res2_VideoInfo(RequestObj ResObj)
        {
            EventObj evtVideoInfo = new EventObj();
            List<MAN_TYPE> lstTarget = new List<MAN_TYPE>();

            evtVideoInfo.m_nCommand = EVENT_TYPE.EVT_CAMERA_VIDEOINFO;
            evtVideoInfo.m_nUID = 0;
            evtVideoInfo.m_nParam = 0;
            evtVideoInfo.m_strLogMsg = "";
            evtVideoInfo.m_lstData = ResObj.m_lstData;

            lstTarget.Add(MAN_TYPE.MAN_CMA_NETWORK);

            return OnEventEx(evtVideoInfo, lstTarget);
        }


        /// <summary>
        /// Record manager first, then MAN_CMA_NETWORK; a manager without a sink is skipped.
        /// </summary>
        protected int Evt_Record(EventObj EvtObj)
        {
            IManInputSink pInput = GetInputSink(MAN_TYPE.MAN_RECORD);
            if (pInput != null)
                pInput.OnEvent(EvtObj);

            pInput = GetInputSink(MAN_TYPE.MAN_CMA_NETWORK);
            if (pInput != null)
                pInput.OnEvent(EvtObj);

            return (int)NVR_ERR.NV_S_OK;
        }

        /// <summary>
        /// Saves each unit's new state, lets the media provider adjust its agents before anyone
        /// else sees the event, pauses 200 ms, then broadcasts to all sinks with the record manager
        /// first.
        /// </summary>
        protected int Evt_DeviceConnect(EventObj EvtObj)
        {
            Unit objUnit;
            foreach (Unit objUnit_loopVariable in EvtObj.m_lstData)
            {
                objUnit = objUnit_loopVariable;
                m_ObjCenter.UpdateObject(objUnit);
            }

            // 가장 최우선 전송되어 Agent 를 수정해 주어야됨.
            m_MedProvider.Evt_DeviceConnect(EvtObj);

            // Client 와 Storage 가 같은 Machine 인 즉, Loop back 에서 선행 처리로 인하여 문제가 발생됨. Sleep(200)
            Thread.Sleep(200);

            return OnEventEx(EvtObj, null);
        }

        /// <summary>
        /// Saves each unit's state and, for a camera, sends MAN_CMA_NETWORK an
        /// EVT_CHANGE_CAMERA_STATUS for its UID; then the media provider handles the disconnect and
        /// the event is broadcast to all sinks.
        /// </summary>
        protected int Evt_DeviceDisConnect(EventObj EvtObj)
        {
            EventObj evtMediaChangeStatus;
            Unit objUnit;

            foreach (Unit objUnit_loopVariable in EvtObj.m_lstData)
            {
                objUnit = objUnit_loopVariable;

                m_ObjCenter.UpdateObject(objUnit);

                if (objUnit.m_nType == UNIT_TYPE.CAMERA)
                {
                    evtMediaChangeStatus = new EventObj();
                    List<MAN_TYPE> lstManType = new List<MAN_TYPE>();
                    lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);

                    evtMediaChangeStatus.m_nCommand = EVENT_TYPE.EVT_CHANGE_CAMERA_STATUS;
                    evtMediaChangeStatus.m_nUID = objUnit.m_nUID;

                    OnEventEx(evtMediaChangeStatus, lstManType);
                }
            }

            m_MedProvider.Evt_DeviceDisConnect(EvtObj);

            return OnEventEx(EvtObj, null);
        }

        /// <summary>
        /// Passes a motion event on only for an activated camera with video on, and at most once
        /// per event duration. With an event duration of 5 the window is 5000 ms: an event 4000 ms
        /// after the last one is dropped with 0, one 5000 ms after passes and becomes the new
        /// reference. The audio, face, video-loss and intelligent-video handlers below use the same
        /// checks on their own time fields.
        /// </summary>
        protected int Evt_MotionDetect(EventObj EvtObj)
        {
            Unit dev = m_ObjCenter.GetUnitWithUID(EvtObj.m_nUID);
            if (dev == null)
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (dev.GetType() != typeof(Camera))
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (((Camera)dev).m_bActivated == (int)OFF.OFF)
            {
                return (int)RES_CODE.NOT_ACTIVATED_RES;
            }

            if (((Camera)dev).m_bVideoOn == (int)OFF.OFF)
            {
                return (int)RES_CODE.VIDEOSIGNAL_OFF_RES;
            }

            ObjectStatus obj = m_ObjCenter.GetObjectStatus(((Camera)dev).m_nUID);
            if (obj != null)
            {
                // Masking with Int32.MaxValue keeps the tick between 0 and 2147483647. When it
                // wraps, say from 2147483000 to 100, the int difference is -2147482900, which as
                // uint is 2147484396, so the first event after the wrap passes.
                int nTick = (System.Environment.TickCount & Int32.MaxValue);
                if ((uint)(nTick - (int)obj.m_nMotionEventTime) >= (uint)(((Camera)dev).m_nEventDuration * 1000))
                {
                    if (m_bDispEventLog == true)
                    {
                        object[] argList = { EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_nUID, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime() };
                        NVRUtil.OutputDebugString(3, this, Utility.NiwFormat("[EVT] CMD[{0}/{1}],UID[{2}],PARAM[{3}],EVT_TIME[{4}]", argList));
                    }

                    // The stored time moves only when an event passes, so a steady stream of
                    // events still gets through once per window.
                    obj.m_nMotionEventTime = (uint)nTick;
                    m_ObjCenter.UpdateObjectStatus(obj);

                    return OnEventEx(EvtObj, null);
                }
            }

            // Returns 0 both when the event was dropped as a repeat and when the camera has no
            // ObjectStatus.
            return (int)0x00;
        }

        /// <summary>
        /// Audio counterpart of Evt_MotionDetect, timed on m_nAudioDetectionTime.
        /// </summary>
        protected int Evt_AudioDetect(EventObj EvtObj)
        {
            Unit dev = m_ObjCenter.GetUnitWithUID(EvtObj.m_nUID);
            if (dev == null)
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (dev.GetType() != typeof(Camera))
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (((Camera)dev).m_bActivated == (int)OFF.OFF)
            {
                return (int)RES_CODE.NOT_ACTIVATED_RES;
            }

            if (((Camera)dev).m_bVideoOn == (int)OFF.OFF)
            {
                return (int)RES_CODE.VIDEOSIGNAL_OFF_RES;
            }

            ObjectStatus obj = m_ObjCenter.GetObjectStatus(((Camera)dev).m_nUID);
            if (obj != null)
            {
                int nTick = (System.Environment.TickCount & Int32.MaxValue);
                if ((uint)(nTick - (int)obj.m_nAudioDetectionTime) >= (uint)(((Camera)dev).m_nEventDuration * 1000))
                {
                    if (m_bDispEventLog == true)
                    {
                        object[] argList = { EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_nUID, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime() };
                        NVRUtil.OutputDebugString(3, this, Utility.NiwFormat("[EVT] CMD[{0}/{1}],UID[{2}],PARAM[{3}],EVT_TIME[{4}]", argList));
                    }

                    obj.m_nAudioDetectionTime = (uint)nTick;
                    m_ObjCenter.UpdateObjectStatus(obj);

                    return OnEventEx(EvtObj, null);
                }
            }

            return (int)0x00;
        }

        /// <summary>
        /// Face-detection counterpart of Evt_MotionDetect, timed on m_nFaceDetectionOccurEventTime.
        /// </summary>
        protected int Evt_FaceDetect(EventObj EvtObj)
        {
            Unit dev = m_ObjCenter.GetUnitWithUID(EvtObj.m_nUID);
            if (dev == null)
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (dev.GetType() != typeof(Camera))
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (((Camera)dev).m_bActivated == (int)OFF.OFF)
            {
                return (int)RES_CODE.NOT_ACTIVATED_RES;
            }

            if (((Camera)dev).m_bVideoOn == (int)OFF.OFF)
            {
                return (int)RES_CODE.VIDEOSIGNAL_OFF_RES;
            }

            ObjectStatus obj = m_ObjCenter.GetObjectStatus(((Camera)dev).m_nUID);
            if (obj != null)
            {
                int nTick = (System.Environment.TickCount & Int32.MaxValue);
                if ((uint)(nTick - (int)obj.m_nFaceDetectionOccurEventTime) >= (uint)(((Camera)dev).m_nEventDuration * 1000))
                {
                    if (m_bDispEventLog == true)
                    {
                        object[] argList = { EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_nUID, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime() };
                        NVRUtil.OutputDebugString(3, this, Utility.NiwFormat("[EVT] CMD[{0}/{1}],UID[{2}],PARAM[{3}],EVT_TIME[{4}]", argList));
                    }

                    obj.m_nFaceDetectionOccurEventTime = (uint)nTick;
                    m_ObjCenter.UpdateObjectStatus(obj);

                    return OnEventEx(EvtObj, null);
                }
            }

            return (int)0x00;
        }

        /// <summary>
        /// Video-loss counterpart of Evt_MotionDetect, timed on m_nVideoLossEventTime; it also
        /// ignores a camera whose status is OFFLINE, without touching the stored time, and logs a
        /// passing event without a level.
        /// </summary>
        protected int Evt_VideoLoss(EventObj EvtObj)
        {
            Unit dev = m_ObjCenter.GetUnitWithUID(EvtObj.m_nUID);
            if (dev == null)
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (dev.GetType() != typeof(Camera))
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (((Camera)dev).m_bActivated == (int)OFF.OFF)
            {
                return (int)RES_CODE.NOT_ACTIVATED_RES;
            }

            if (((Camera)dev).m_bVideoOn == (int)OFF.OFF)
            {
                return (int)RES_CODE.VIDEOSIGNAL_OFF_RES;
            }

            ObjectStatus obj = m_ObjCenter.GetObjectStatus(((Camera)dev).m_nUID);

            if (obj != null)
            {
                int nTick = (System.Environment.TickCount & Int32.MaxValue);

                if (((Camera)dev).m_nStatus != (int)STATUS_TYPE.OFFLINE &&
                     (uint)(nTick - (int)obj.m_nVideoLossEventTime) >= (uint)(((Camera)dev).m_nEventDuration * 1000))
                {
                    if (m_bDispEventLog == true)
                    {
                        object[] argList = { EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_nUID, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime() };
                        NVRUtil.OutputDebugString(Utility.NiwFormat("[EVT] CMD[{0}/{1}],UID[{2}],PARAM[{3}],EVT_TIME[{4}]", argList));
                    }

                    obj.m_nVideoLossEventTime = (uint)nTick;
                    m_ObjCenter.UpdateObjectStatus(obj);

                    return OnEventEx(EvtObj, null);
                }
            }

            return (int)0x00;
        }

        /// <summary>
        /// Turns an alarm input event into one EVT_ALARMIN per linked camera: activated, video-on
        /// Camera units that share the input's parent and list its UID among their linked alarm
        /// inputs. Each camera is timed separately per alarm index, and a passing one may trigger a
        /// PTZ preset before the event goes to record, MAN_CMA_NETWORK and control system with the
        /// camera UID as m_nUID and the alarm UID as m_nParam.
        /// </summary>
        protected int Evt_AlarmIn(EventObj EvtObj)
        {
            // The tick is read once, so every camera for this event is compared against the same
            // moment.
            int nTick = (System.Environment.TickCount & Int32.MaxValue);

            Unit deviceMain = m_ObjCenter.GetUnitWithUID(EvtObj.m_nUID);
            if (deviceMain == null)
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (deviceMain.GetType() != typeof(AlarmIn))
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            // The candidates come from the alarm input's parent, so only cameras on the same
            // device are considered.
            List<Unit> objUnitMainLst = m_ObjCenter.GetUnitsWithParentUID(deviceMain.m_nParentPID);
            if (objUnitMainLst == null)
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            foreach (Unit objUnit in objUnitMainLst)
            {
                if (objUnit.GetType() != typeof(Camera))
                    continue;

                if (((Camera)objUnit).m_bActivated == (int)OFF.OFF)
                    continue;

                if (((Camera)objUnit).m_bVideoOn == (int)OFF.OFF)
                    continue;

                foreach (UInt32 nAlarmUID in ((Camera)objUnit).m_lstLinkedAlarmInUID)
                {
                    if (nAlarmUID == deviceMain.m_nUID)
                    {
                        ObjectStatus objStatus = m_ObjCenter.GetObjectStatus(((Camera)objUnit).m_nUID);
                        if (objStatus != null)
                        {
                            // The alarm index is the byte at position 8 of the input's OID minus
                            // one, so a byte of 3 selects slot 2 and a byte of 0 gives -1, which
                            // skips the camera; a slot past the end of the camera's time array is
                            // skipped too. The OID needs at least nine bytes.
                            int nAlarmIndex = ((AlarmIn)deviceMain).m_byteOID[8] - 1;
                            if (0 <= nAlarmIndex)
                            {
                                UInt32[] AlarmEventTime = objStatus.m_arAlarmEventTime;
                                if (nAlarmIndex < AlarmEventTime.Length)
                                {
                                    if ((uint)(nTick - (int)AlarmEventTime[nAlarmIndex]) >= (uint)(((Camera)objUnit).m_nEventDuration * 1000))
                                    {
                                        if (m_bDispEventLog == true)
                                        {
                                            object[] argList = { EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_nUID, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime() };
                                            NVRUtil.OutputDebugString(3, this, Utility.NiwFormat("[EVT] CMD[{0}/{1}],UID[{2}],PARAM[{3}],EVT_TIME[{4}]", argList));
                                        }

                                        EventObj evtAlarmIn = new EventObj();
                                        List<MAN_TYPE> lstManType = new List<MAN_TYPE>();

                                        objStatus.m_arAlarmEventTime[nAlarmIndex] = (uint)nTick;
                                        m_ObjCenter.UpdateObjectStatus(objStatus);

                                        evtAlarmIn.m_nCommand = EVENT_TYPE.EVT_ALARMIN;
                                        evtAlarmIn.m_nUID = objUnit.m_nUID;
                                        evtAlarmIn.m_nParam = (int)deviceMain.m_nUID;
                                        evtAlarmIn.m_strLogMsg = EvtObj.m_strLogMsg;

                                        lstManType.Add(MAN_TYPE.MAN_RECORD);
                                        lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);
                                        lstManType.Add(MAN_TYPE.MAN_CONTROL_SYSTEM);

                                        // The preset move is requested before the event is sent.
                                        CheckAlarmPreset(deviceMain, objUnit);

                                        OnEventEx(evtAlarmIn, lstManType);
                                    }
                                }
                            }
                            // Stops scanning this camera's links after the first match that has a
                            // status record, whether or not the event passed.
                            break;
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Passes an alarm output event unchanged to record and MAN_CMA_NETWORK, with no timing
        /// check.
        /// </summary>
        protected int Evt_AlarmOut(EventObj EvtObj)
        {
            List<MAN_TYPE> lstManType = new List<MAN_TYPE>();

            lstManType.Add(MAN_TYPE.MAN_RECORD);
            lstManType.Add(MAN_TYPE.MAN_CMA_NETWORK);

            return OnEventEx(EvtObj, lstManType);
        }

        /// <summary>
        /// Intelligent-video counterpart of Evt_MotionDetect, timed on m_nIVEventTime.
        /// </summary>
        protected int Evt_IntelliVideo(EventObj EvtObj)
        {
            Unit dev = m_ObjCenter.GetUnitWithUID(EvtObj.m_nUID);
            if (dev == null)
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (dev.GetType() != typeof(Camera))
            {
                return (int)RES_CODE.NOT_FOUND_DEV_RES;
            }

            if (((Camera)dev).m_bActivated == (int)OFF.OFF)
            {
                return (int)RES_CODE.NOT_ACTIVATED_RES;
            }

            if (((Camera)dev).m_bVideoOn == (int)OFF.OFF)
            {
                return (int)RES_CODE.VIDEOSIGNAL_OFF_RES;
            }

            ObjectStatus obj = m_ObjCenter.GetObjectStatus(((Camera)dev).m_nUID);
            if (obj != null)
            {
                int nTick = (System.Environment.TickCount & Int32.MaxValue);
                if ((uint)(nTick - (int)obj.m_nIVEventTime) >= (uint)(((Camera)dev).m_nEventDuration * 1000))
                {
                    if (m_bDispEventLog == true)
                    {
                        object[] argList = { EvtObj.m_nCommand, EvtObj.m_nSubCommand, EvtObj.m_nUID, EvtObj.m_nParam, EvtObj.m_tEvent.ToLocalTime() };
                        NVRUtil.OutputDebugString(3, this, Utility.NiwFormat("[EVT] CMD[{0}/{1}],UID[{2}],PARAM[{3}],EVT_TIME[{4}]", argList));
                    }

                    obj.m_nIVEventTime = (uint)nTick;
                    m_ObjCenter.UpdateObjectStatus(obj);

                    return OnEventEx(EvtObj, null);
                }
            }

            return (int)0x00;
        }

        //========================================
        // For Login
        //========================================
        protected int LoginMasterService(uint nUID, string strUserID, string strPassword)
        {
            // Compares against the local storage's single user ID and password; a wrong ID returns
            // INVALID_USER_RES before the password is looked at. The local storage must be in the
            // store.
            StorageServer storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            if (storage.m_strUserID != strUserID)
                return (int)RES_CODE.INVALID_USER_RES;

            return (storage.m_strPassword == strPassword ? (int)NVR_ERR.NV_S_OK : (int)RES_CODE.INVALID_PWD_RES);
        }

        /// <summary>
        /// Checks an EXT_SDK login in the digest form: A1 is name:realm:stored password, A2 is
        /// command:uri, and the expected response is MD5 of MD5(A1), nonce and MD5(A2) joined by
        /// colons. The first client account of type ACCOUNT with the same name is used; on success
        /// its permissions, UID, parents, description and authorised cameras are copied into user.
        /// </summary>
        protected int LoginClient(User inUser, ref User user)
        {
            Unit unit = null;
            // Every login attempt first logs all client accounts and their authorised camera UIDs.
            List<Unit> lst = m_ClientUser.GetUnits(typeof(User));

            //for debug
            foreach (Unit unitUser in lst)
            {
                object[] args = { ((User)unitUser).m_strName };
                NVRUtil.OutputDebugString(Utility.NiwFormat("LoginClient usr({0})", args));
                foreach (uint nCameraUID in ((User)unitUser).m_lstAuthCameraUID)
                {
                    object[] args2 = { nCameraUID };
                    NVRUtil.OutputDebugString(Utility.NiwFormat("LoginClient usr Cam ({0})", args2));
                }
            }
            //----------------

            foreach (Unit unitUser in lst)
            {
                if (((User)unitUser).m_nType == UNIT_TYPE.ACCOUNT && ((User)unitUser).m_strName == inUser.m_strName)
                {
                    unit = unitUser;
                    break;
                }
            }

            if (unit == null)
            {
                return (int)RES_CODE.INVALID_USER_RES;
            }

            object[] args1 = { inUser.m_strName, inUser.m_strRealm, ((User)unit).m_strPassword };
            string A1 = Utility.NiwFormat("{0}:{1}:{2}", args1);
            string nonce = inUser.m_strNonce;
            object[] args3 = { inUser.m_strCommand, inUser.m_strUri };
            string A2 = Utility.NiwFormat("{0}:{1}", args3);
            string colon = ":";

            // String inequality is ordinal and case-sensitive, so the client's response must match
            // EncodeMD5's output exactly.
            string RequestResponse = Utility.EncodeMD5(Utility.EncodeMD5(A1) + colon + nonce + colon + Utility.EncodeMD5(A2));
            if (RequestResponse != inUser.m_strResponse)
            {
                return (int)RES_CODE.INVALID_PWD_RES;
            }

            user.m_nType = UNIT_TYPE.ACCOUNT;
            user.m_nFuncPermission = ((User)unit).m_nFuncPermission;
            user.m_nUID = ((User)unit).m_nUID;
            user.m_nParentPID = ((User)unit).m_nParentPID;
            user.m_nParentLID = ((User)unit).m_nParentLID;
            user.m_strDescription = ((User)unit).m_strDescription;
            user.m_lstAuthCameraUID = ((User)unit).m_lstAuthCameraUID;

            return (int)NVR_ERR.NV_S_OK;
        }

        /// <summary>
        /// Name and password login against the client accounts plus one extra entry named by
        /// VirtualAccount.GetVirtualAccount, added to the list GetUnits returned. The first ACCOUNT
        /// with a matching name decides: a wrong password returns INVALID_PWD_RES at once without
        /// looking further, and no match gives INVALID_USER_RES.
        /// </summary>
        protected int LoginClient(String strUserID, String strPassword,ref User user )
        {
            Unit unit;
            User u;
            String pass;
            List<Unit> lst = m_ClientUser.GetUnits(typeof(User));
            u = new User();
            u.m_strName = VirtualAccount.GetVirtualAccount();
            u.m_nType = UNIT_TYPE.ACCOUNT;
            lst.Add(u);

            foreach (Unit unit_loopVariable in lst)
            {
                unit = unit_loopVariable;
                if (((User)unit).m_nType == UNIT_TYPE.ACCOUNT)
                {
                    pass = ((User)unit).m_strPassword;
                    if (((User)unit).m_strName == strUserID)
                    {
                        // A stored password one character longer than the given one is compared
                        // with a NUL appended to the input, so a stored value ending in NUL still
                        // matches: stored length 4 and given abc of length 3 compare as abc plus
                        // NUL.
                        int len = strPassword.Length + 1;
                        if (pass.Length == len)
                        {
                            strPassword = strPassword + "\0";
                        }

                        if (pass != strPassword)
                        {
                            return (int)RES_CODE.INVALID_PWD_RES;
                        }

                        // Unlike the digest login, the authorised camera list is not copied here.
                        user.m_nType = UNIT_TYPE.ACCOUNT;
                        user.m_nFuncPermission = ((User)unit).m_nFuncPermission;
                        user.m_nUID = ((User)unit).m_nUID;
                        user.m_nParentPID = ((User)unit).m_nParentPID;
                        user.m_nParentLID = ((User)unit).m_nParentLID;
                        user.m_strDescription = ((User)unit).m_strDescription;

                        // Remote 클라이언트는 이곳에 들어구 있음.
                        return (int)NVR_ERR.NV_S_OK;
                    }
                }
            }

            return (int)RES_CODE.INVALID_USER_RES;
        }

        //========================================
        // For Inner
        //========================================
        protected int SetNetworkInfo(NetworkInfo Info)
        {
            // For each NIC in use, compares the new entry with the current one at the same index
            // and passes it to _SystemInfo.SetNetworkInfo when they differ; both lists need at
            // least m_nNicUseCount entries.
            NicInfo nicNew, nicCurr;
            StorageServer storCurr = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);

            for (int i = 0; i < Info.m_nNicUseCount; i++)
            {
                nicNew = Info.m_lstNicInfo[i];
                nicCurr = storCurr.m_NetworkInfo.m_lstNicInfo[i];

                if (nicNew.IsDiff(nicCurr))
                {
                    _SystemInfo.SetNetworkInfo(nicNew.m_strMACAddress, ref Info);
                }
            }
            return (int)NVR_ERR.NV_S_OK;
        }

        /// <summary>
        /// Derives a camera's multicast address from the storage's base address: the index is added
        /// to the base as one 32-bit number and one is subtracted, so index 1 yields the base
        /// itself and index 3 turns a base ending in .10 into .12; a sum past 255 carries into the
        /// next octet.
        /// </summary>
        protected string AssignMulticastAddress(int nIndex)
        {
            StorageServer storage = (StorageServer)GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
            // IPAddress.Address holds the four bytes read as a little-endian integer;
            // HostToNetworkOrder turns that into a big-endian value on a little-endian host, so
            // the addition lands on the last octet, and the shifts and masks then split the result
            // back into four octets.
            int nAddress = (int)IPAddress.Parse(storage.m_NetworkInfo.m_strMulticastAddress).Address;

            nAddress = nIndex + IPAddress.HostToNetworkOrder(nAddress) - 1;

            object[] args = { (nAddress >> 24) & 0x000000ff, (nAddress >> 16) & 0x000000ff, (nAddress >> 8) & 0x000000ff, nAddress & 0x000000ff };
            return Utility.NiwFormat("{0}.{1}.{2}.{3}", args);
        }

        /// <summary>
        /// When the alarm input's preset is 0 or more, sends a PTZ goto-preset command for the
        /// camera, addressed by its UID and parent, as REQ_MEDIA_PTZ_CTL through this manager's own
        /// Request; a preset of -1 or below sends nothing.
        /// </summary>
        protected void CheckAlarmPreset(Unit alarmIn, Unit camera)
        {
            if (((AlarmIn)alarmIn).m_nPreset > -1)
            {
                PtzCtrl ptzCtrl = new PtzCtrl(); RequestObj ReqObj = new RequestObj();
                PtzCtrl.ListItem listItem = new PtzCtrl.ListItem();

                ptzCtrl.m_nParentUID = camera.m_nParentPID;
                ptzCtrl.m_nUID = camera.m_nUID;
                ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_CMD_PTZ_ACTION;
                ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACT_GOTO_PRESET_POS;
                listItem.m_nIndex = (uint)((AlarmIn)alarmIn).m_nPreset;
                ptzCtrl.m_lstItem.Add(listItem);

                ReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_PTZ_CTL;
                ReqObj.m_nSeqID = GetInstance().GetNextSeqID();
                ReqObj.m_lstData.Add(ptzCtrl);

                GetInstance().Request(ReqObj);
            }
        }


        /// <summary>
        /// Handles bytes from the pipe, which must deserialize to a NicInfoUnit or the cast throws.
        /// When its storage flag is set, the NIC list is read again, stored in the local storage's
        /// system settings, and announced to the record manager as EVT_UPDATE_STORAGECONFIG with
        /// the NIC-info subcommand; other messages are ignored.
        /// </summary>
        protected void NiwPipe_OnReceive(byte[] array)
        {
            const bool TRUE = true;

            NicInfoUnit nicInfoUnit = (NicInfoUnit)(PipeUtility.ObjectManager.BytesToObject(array));
            if (nicInfoUnit != null)
            {
                if (nicInfoUnit.bSignalToStorage == TRUE)
                {
                    Debug.WriteLine("##############################");

                    List<NicInfo> lstNicInfo = new List<NicInfo>();
                    _SystemInfo.GetNicInfoList(ref lstNicInfo);

                    StorageServer storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
                    if (storage != null)
                    {
                        storage.m_SystemCfg.m_lstNicInfo = lstNicInfo;
                        m_ObjCenter.UpdateObject(storage);

                        EventObj evt = new EventObj();
                        evt.m_nCommand = EVENT_TYPE.EVT_UPDATE_STORAGECONFIG;
                        evt.m_nSubCommand = SUB_EVENT_TYPE.EVT_SUBCMD_UPDATE_NICINFO;
                        evt.m_lstData.Add(storage);

                        List<MAN_TYPE> lstManType = new List<MAN_TYPE>();
                        lstManType.Add(MAN_TYPE.MAN_RECORD);

                        object[] argList = { evt.m_nCommand, evt.m_nSubCommand, evt.m_nUID, evt.m_nParam, evt.m_tEvent.ToLocalTime() };
                        NVRUtil.OutputDebugString(Utility.NiwFormat("[EVT] CMD[{0}/{1}],UID[{2}],PARAM[{3}],EVT_TIME[{4}]", argList));
                        OnEventEx(evt, lstManType);
                    }
                    else
                    {
                        NVRUtil.OutputDebugString(1, this, "!!!! OnTimerHeartBeat storage is null !!!!");
                    }
                } 
            }
        }

        /// <summary>
        /// Disposing clears the input lists through ec and reaches base.Dispose(true) even if ec
        /// throws; a call with false goes straight to the base.
        /// </summary>
        protected override void Dispose(Boolean b)
        {
            if (b)
            {
                try
                {
                    ec();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

       
    }
}

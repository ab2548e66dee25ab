using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DllLicenseMan;
using DllDBMan;
using DllLCDMan;
using DllMstrRemoteMan;
using DllMstrClientMan;
using DllMstrServiceMan;
using DllMstrSysMan;
using NiwLib.NiwInfo;
using Tests.Shared;
using Xunit;

namespace Master.Tests
{
    /// <summary>
    /// The master as 031 starts it: Program.Main sets the licence file, OnStart calls
    /// MstrServiceManager.StartService. Its database is a fresh file (INI DBVersion), its working
    /// folder a fresh one, discovery answers go to 127.0.0.1.
    /// </summary>
    public sealed class MasterRun : IDisposable
    {
        private readonly string m_strOldDBVersion = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "DBVersion");
        private readonly string m_strOldReplyIP = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "AutoScanReplyIP");
        public readonly string DBFile;
        public RET_TYPE StartResult;

        public MasterRun() : this(null)
        {
        }

        /// <summary>
        /// With strStoragePassword, the master's database is made first and its copy of the local
        /// storage given that password (as if it had been set on the master).
        /// </summary>
        public MasterRun(string strStoragePassword)
        {
            string strDBVersion = "MasterTests_" + Guid.NewGuid().ToString("N");
            DBFile = Path.Combine(NiwInfoManager.Path, "system", strDBVersion + ".mdb");
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "DBVersion", strDBVersion);
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "AutoScanReplyIP", "127.0.0.1");
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), strDBVersion)).FullName;

            try
            {
                Start(strStoragePassword);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private void Start(string strStoragePassword)
        {
            if (strStoragePassword != null)
            {
                DBManager.GetInstance().DBName = "NIW_DB";
                DBManager.GetInstance().StartService();
                RequestDBObj sel = new RequestDBObj { m_nQryMode = QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST };
                DBManager.GetInstance().Request(sel);
                StorageServer storage = sel.m_lstData.OfType<StorageServer>().First(s => s.m_nUID == DEF_NETWORK.LOCAL_STORAGE_UID);
                storage.m_strPassword = strStoragePassword;
                Assert.Equal(0, DBManager.GetInstance().Request(new RequestDBObj { m_nQryMode = QUERY_MODE.QM_UPDATE_STORAGE, m_qryObj = storage }));
                DBManager.GetInstance().StopService();
            }

            USBLicense.initFilepath();
            StartResult = MstrServiceManager.GetInstance().StartService();
        }

        public static RequestObj SysRequest(REQ_TYPE cmd, BaseObj data)
        {
            return SysRequest(cmd, 0, data);
        }

        /// <summary>A request to the system manager as the client manager hands it on.</summary>
        public static RequestObj SysRequest(REQ_TYPE cmd, SUB_REQ_TYPE sub, BaseObj data)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = cmd;
            req.m_nSubCommand = sub;
            if (data != null)
                req.m_lstData.Add(data);
            MstrClientMan.GetInstance().RequestToSysMan(req);
            return req;
        }

        public static Unit ObjectInfo(uint nUID)
        {
            RequestObj res = SysRequest(REQ_TYPE.REQ_OBJECT_INFO, new Unit { m_nUID = nUID });
            return res.m_nResCode == RES_CODE.SUCCESS ? res.m_lstData[0] as Unit : null;
        }

        public static Camera FindCamera(string strName)
        {
            RequestDBObj sel = new RequestDBObj { m_nQryMode = QUERY_MODE.QM_SELECT_CAMERA_LIST };
            DBManager.GetInstance().Request(sel);
            Camera cam = sel.m_lstData.OfType<Camera>().FirstOrDefault(c => c.m_strName == strName);
            return cam == null ? null : ObjectInfo(cam.m_nUID) as Camera;
        }

        public static bool Accepts(int nPort)
        {
            return StorageRun.Accepts(nPort);
        }

        public static bool WaitFor(Func<bool> cond)
        {
            return StorageRun.WaitFor(cond);
        }

        public void Dispose()
        {
            MstrServiceManager.GetInstance().StopService();
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "DBVersion", m_strOldDBVersion);
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "AutoScanReplyIP", m_strOldReplyIP);
            File.Delete(DBFile);
        }
    }

    public class MasterServiceTests
    {
        /// <summary>
        /// Start as OnStart starts it: every manager runs, the licence check without a key leaves
        /// client logins refused; a second start while running is taken again; stop ends them all.
        /// </summary>
        [Fact]
        public void StartRunsEveryManagerRefusesLoginWithoutLicenceAndStopStopsThem()
        {
            int nClientPort = DEF_NETWORK.DEFAULT_CONTROL_MASTER_PORT;
            using (MasterRun master = new MasterRun())
            {
                Assert.Equal(RET_TYPE.RET_SUCCESS, master.StartResult);
                Assert.True(File.Exists(master.DBFile));                                   // DB
                Assert.NotNull(MasterRun.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID));       // system manager: object list loaded
                Assert.True(MasterRun.Accepts(nClientPort));                               // client manager
                Assert.Equal(SERVICE_STATUS.STARTING, LCDMan.GetInstance().m_nStatus);    // panel (none attached)
                Assert.Equal(SERVICE_STATUS.RUNNING, MstrRemoteMan.GetInstance().m_nStatus);
                // The remote manager announced its start; the system manager asked for its storage.
                Assert.True(MasterRun.WaitFor(() => MstrRemoteMan.GetInstance().GetSession(DEF_NETWORK.LOCAL_STORAGE_UID) != null));

                User user = new User { m_strName = "admin", m_strPassword = "4321" };
                Assert.Equal(RES_CODE.INVALID_LICENSE, MasterRun.SysRequest(REQ_TYPE.LOGIN, user).m_nResCode);

                Assert.Equal(RET_TYPE.RET_SUCCESS, MstrServiceManager.GetInstance().StartService());
                Assert.True(MasterRun.Accepts(nClientPort));

                Assert.Equal(RET_TYPE.RET_SUCCESS, MstrServiceManager.GetInstance().StopService());
                Assert.False(MasterRun.Accepts(nClientPort));
                Assert.Equal(RES_CODE.SERVER_NOT_STARTED, MasterRun.SysRequest(REQ_TYPE.REQ_OBJECT_INFO, new Unit { m_nUID = DEF_NETWORK.LOCAL_STORAGE_UID }).m_nResCode);
                Assert.Equal(SERVICE_STATUS.STOPPED, MstrRemoteMan.GetInstance().m_nStatus);
                Assert.Equal(SERVICE_STATUS.STOPPING, LCDMan.GetInstance().m_nStatus);
            }
        }

        /// <summary>
        /// A client's NTP server start and stop reach the NTP server manager, which starts and stops
        /// the time service (the stubs/w32time stand-in).
        /// </summary>
        [Fact]
        public void NtpServerStartAndStopDriveTheTimeService()
        {
            Stubs.W32Time.W32TimeService timeService = new Stubs.W32Time.W32TimeService("Windows Time");
            using (MasterRun master = new MasterRun())
            {
                Assert.Equal(RES_CODE.SUCCESS, MasterRun.SysRequest(REQ_TYPE.SERVASSIGN, null).m_nResCode);
                Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Running, timeService.Status);
                Assert.Equal(RES_CODE.SUCCESS, MasterRun.SysRequest(REQ_TYPE.SERVCEASE, null).m_nResCode);
                Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Stopped, timeService.Status);
            }
        }

        /// <summary>
        /// On a fresh system (no camera, schedule or holiday) the configuration exports to a cab
        /// that imports back.
        /// </summary>
        [Fact]
        public void FreshSystemExportsACabThatImportsBack()
        {
            using (MasterRun master = new MasterRun())
            {
                CfgExport export = new CfgExport { m_strFileName = "fresh.cab" };
                Assert.Equal(RES_CODE.SUCCESS, MasterRun.SysRequest(REQ_TYPE.REQ_CONFIG_EXPORT, export).m_nResCode);
                Assert.Contains("System.ini", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(export.m_strFileName2)));
                ConfgImport import = new ConfgImport { m_strFileName = export.m_strFileName2 };
                Assert.Equal(RES_CODE.SUCCESS, MasterRun.SysRequest(REQ_TYPE.REQ_CONFIG_IMPORT, import).m_nResCode);
            }
        }
    }
}

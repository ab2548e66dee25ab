using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DllDBMan;
using DllMstrRemoteMan;
using DllMstrSysMan;
using NiwLib.NiwInfo;
using Tests.Shared;
using Xunit;

namespace MstrSysMan.Tests
{
    /// <summary>
    /// The client manager's side of the wiring (017 hands MstrClientMan's input to the sys manager):
    /// keeps what the sys manager answers and announces.
    /// </summary>
    public class ClientInput : IManInput
    {
        public List<RequestObj> Responses = new List<RequestObj>();
        public List<EventObj> Events = new List<EventObj>();
        public ClientInput() { m_nManType = MAN_TYPE.CLIENT_MAN; m_nDestManType = MAN_TYPE.SYSTEM_MAN; }
        public override int OnResponse(RequestObj ResObj) { lock (Responses) Responses.Add(ResObj); return 0; }
        public override int OnEvent(EventObj EvtObj) { lock (Responses) Events.Add(EvtObj); return 0; }

        /// <summary>The answer that came back (through the storage) for the command, or null.</summary>
        public RequestObj WaitResponse(REQ_TYPE cmd, Func<RequestObj, bool> match = null)
        {
            RequestObj res = null;
            StorageRun.WaitFor(() => { lock (Responses) return (res = Responses.LastOrDefault(r => r.m_nCommand == cmd && (match == null || match(r)))) != null; });
            return res;
        }
    }

    /// <summary>
    /// The master's system manager and DB wired as 017 wires them, with the link to the storage (017 MstrRemoteMan);
    /// the storage runs as its program and logs the master in.
    /// </summary>
    public class Master : IDisposable
    {
        public MstrSysManager Sys = MstrSysManager.GetInstance();
        public ClientInput Client = new ClientInput();
        public MstrRemoteMan Remote = MstrRemoteMan.GetInstance();
        public StorageRun Storage = new StorageRun();
        public string DbPath = Path.Combine(Path.GetTempPath(), "mstrsysman_" + Guid.NewGuid().ToString("N") + ".mdb");

        private string m_strOldReplyIP = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "AutoScanReplyIP");

        public Master()
        {
            // The service's working folder (config\export, config\import) is a fresh one.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mstrsysman_" + Guid.NewGuid().ToString("N"))).FullName;
            // Discovery answers go to 127.0.0.1 instead of the LAN broadcast.
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "AutoScanReplyIP", "127.0.0.1");
            // Wired as 017 wires them; the DB file is a fresh one for the tests.
            DBManager.GetInstance().DBName = "NIW_DB";
            DBManager.GetInstance().AcceptInput(Sys.GetInput(MAN_TYPE.DB_MAN));
            Sys.AcceptInput(Client);
            Remote.AcceptInput(Sys.GetInput(MAN_TYPE.REMOTE_MAN));
            Assert.Equal(0, DBManager.GetInstance().StartServiceEx(DbPath));
            Remote.StartService();
            Assert.Equal(0, Sys.StartService());
            Assert.True(StorageRun.WaitFor(() => (ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0), "the storage did not log the master in");
        }

        public RequestObj Request(REQ_TYPE cmd, SUB_REQ_TYPE sub, BaseObj data)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = cmd;
            req.m_nSubCommand = sub;
            req.m_lSessionID = 7;
            req.PushRequestor(MAN_TYPE.CLIENT_MAN, 1);
            if (data != null) req.m_lstData.Add(data);
            Client.Request(req);
            return req;
        }

        public List<BaseObj> SelectFromDB(QUERY_MODE mode)
        {
            RequestDBObj req = new RequestDBObj();
            req.m_nQryMode = mode;
            Assert.Equal(0, DBManager.GetInstance().Request(req));
            return req.m_lstData;
        }

        public Unit ObjectInfo(uint uid)
        {
            Unit q = new Unit();
            q.m_nUID = uid;
            RequestObj res = Request(REQ_TYPE.REQ_OBJECT_INFO, 0, q);
            return res.m_nResCode == RES_CODE.SUCCESS ? res.m_lstData[0] as Unit : null;
        }

        public void Dispose()
        {
            Sys.StopService();
            Remote.StopService();
            DBManager.GetInstance().StopService();
            Storage.Dispose();
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "AutoScanReplyIP", m_strOldReplyIP);
        }
    }

    [CollectionDefinition("master")]
    public class MasterCollection : ICollectionFixture<Master> { }

    [Collection("master")]
    public class MstrSysManTests
    {
        private readonly Master m;
        public MstrSysManTests(Master master) { m = master; }

        private Camera NewCamera(string name)
        {
            Camera cam = new Camera();
            cam.m_strName = name;
            cam.m_nType = UNIT_TYPE.CAMERA;
            cam.m_nParentPID = DEF_NETWORK.LOCAL_STORAGE_UID;
            cam.m_byteOID = Guid.NewGuid().ToByteArray().Take(10).ToArray();
            return cam;
        }

        private Camera CreateCamera(string name)
        {
            Assert.Equal(RES_CODE.SUCCESS, m.Request(REQ_TYPE.CREATE_OBJECT, SUB_REQ_TYPE.UNIT, NewCamera(name)).m_nResCode);
            RequestObj res = m.Client.WaitResponse(REQ_TYPE.CREATE_OBJECT, r => r.m_lstData.OfType<Camera>().Any(c => c.m_strName == name));
            Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
            return (Camera)res.m_lstData[0];
        }

        /// <summary>A device of the type under the local storage, with two cameras named prefix1 and prefix2.</summary>
        private Camera[] CreateDeviceWithTwoCameras(UNIT_TYPE type, string name, string cameraPrefix, out uint deviceUID)
        {
            Device device = new Device();
            device.m_nType = type;
            device.m_strName = name;
            device.m_nParentPID = DEF_NETWORK.LOCAL_STORAGE_UID;
            device.m_byteOID = Guid.NewGuid().ToByteArray().Take(10).ToArray();
            m.Request(REQ_TYPE.CREATE_OBJECT, SUB_REQ_TYPE.UNIT, device);
            deviceUID = ((Unit)m.Client.WaitResponse(REQ_TYPE.CREATE_OBJECT, r => r.m_lstData.OfType<Device>().Any(d => d.m_strName == name)).m_lstData[0]).m_nUID;
            Camera[] cams = new Camera[2];
            for (int i = 0; i < 2; i++)
            {
                Camera cam = NewCamera(cameraPrefix + (i + 1));
                cam.m_nParentPID = deviceUID;
                m.Request(REQ_TYPE.CREATE_OBJECT, SUB_REQ_TYPE.UNIT, cam);
                cams[i] = (Camera)m.Client.WaitResponse(REQ_TYPE.CREATE_OBJECT, r => r.m_lstData.OfType<Camera>().Any(c => c.m_strName == cam.m_strName)).m_lstData[0];
            }
            return cams;
        }

        [Fact]
        public void CameraCreateUpdateDeleteReachListAndDB()
        {
            Camera cam = CreateCamera("cam-crud");
            Assert.NotNull(m.ObjectInfo(cam.m_nUID));
            Assert.Contains(m.SelectFromDB(QUERY_MODE.QM_SELECT_CAMERA_LIST), o => ((Unit)o).m_nUID == cam.m_nUID);

            Camera upd = cam.Copy();
            upd.m_strName = "cam-renamed";
            RequestObj res = m.Request(REQ_TYPE.REQ_UPDATE_UNIT, SUB_REQ_TYPE.SUB_RT_CAMERA_BASIC, upd);
            Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
            Assert.Equal("cam-renamed", m.ObjectInfo(cam.m_nUID).m_strName);
            Assert.Contains(m.SelectFromDB(QUERY_MODE.QM_SELECT_CAMERA_LIST), o => ((Unit)o).m_nUID == cam.m_nUID && ((Unit)o).m_strName == "cam-renamed");

            // Video turned on under the connected storage: the camera is not marked video off.
            Camera av = ((Camera)m.ObjectInfo(cam.m_nUID)).Copy();
            av.m_bVideoOn = 1;
            Assert.Equal(RES_CODE.SUCCESS, m.Request(REQ_TYPE.REQ_UPDATE_UNIT, SUB_REQ_TYPE.SUB_RT_CAMERA_AV, av).m_nResCode);
            Assert.Equal(1, ((Camera)m.ObjectInfo(cam.m_nUID)).m_bVideoOn);
            Assert.Equal(0, m.ObjectInfo(cam.m_nUID).m_nStatus & 0x0400);

            m.Request(REQ_TYPE.DELETE_OBJECT, SUB_REQ_TYPE.UNIT, m.ObjectInfo(cam.m_nUID));
            Assert.True(StorageRun.WaitFor(() => m.ObjectInfo(cam.m_nUID) == null));
            Assert.DoesNotContain(m.SelectFromDB(QUERY_MODE.QM_SELECT_CAMERA_LIST), o => ((Unit)o).m_nUID == cam.m_nUID);
        }

        [Fact]
        public void UnknownUnitAnswersNotFound()
        {
            Unit unknown = new Unit();
            unknown.m_nUID = 987654;
            RequestObj res = m.Request(REQ_TYPE.DISCONNECT_TO_UNIT, 0, unknown);
            Assert.Equal(RES_CODE.NOT_FOUND, res.m_nResCode);
        }

        private RequestObj Login(string name, string password, int comVersion)
        {
            User user = new User();
            user.m_strName = name;
            user.m_strPassword = password;
            user.m_loginMode = LOGIN_MODE.CONTROL;
            user.m_strClientIPAddress = "127.0.0.1";
            user.m_strIPAddress = "127.0.0.1";
            user.m_bSaveLoginLog = true;
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.LOGIN;
            req.m_nParam = comVersion;
            req.m_lSessionID = 11;
            req.m_lstData.Add(user);
            m.Client.Request(req);
            return req;
        }

        private void LicenceEvent(EVENT_TYPE type)
        {
            using (EventObj evt = new EventObj())
            {
                evt.m_nCommand = type;
                evt.m_nParam = 16;
                m.Sys.OnEvent(evt);
            }
        }

        /// <summary>
        /// Refused without a licence, then by password and version; a login that passes writes a
        /// log row that the log search finds.
        /// </summary>
        [Fact]
        public void LoginNeedsLicenceThenRightPasswordAndVersionAndIsLogged()
        {
            User admin = (User)m.ObjectInfo(DEF_NETWORK.DEFAULT_ADMIN_UID);
            ushort major = 0, minor = 0;
            NVRUtil.GetComVersion(ref major, ref minor);

            LicenceEvent(EVENT_TYPE.DEVICE_LICENSE_EXPIRED);
            Assert.Equal(RES_CODE.INVALID_LICENSE, Login(admin.m_strName, admin.m_strPassword, major).m_nResCode);

            LicenceEvent(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            Assert.Equal(RES_CODE.SUCCESS, Login(admin.m_strName, admin.m_strPassword, major).m_nResCode);
            Assert.Equal(RES_CODE.PASSWORD_NOT_MATCHED, Login(admin.m_strName, admin.m_strPassword + "x", major).m_nResCode);
            Assert.Equal(RES_CODE.LOGIN_DIFF_COMVERSION, Login(admin.m_strName, admin.m_strPassword, major - 1).m_nResCode);

            SystemLog search = new SystemLog();
            search.m_LogFilter = LOG_FILTER_TYPE.ALL;
            search.m_tStart = DateTime.UtcNow.AddHours(-1);
            search.m_tEnd = DateTime.UtcNow.AddHours(1);
            RequestObj res = m.Request(REQ_TYPE.REQ_LOG_GET, 0, search);
            Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
            Assert.Contains(res.m_lstData, o => ((Log)o).m_nType == LOG_TYPE.LOGIN && ((Log)o).m_strUser == admin.m_strName);
        }

        /// <summary>
        /// Activation index N is the storage's channel slot N-1: the cameras activated in the first
        /// two slots keep them, with the indexes 1 and 2.
        /// </summary>
        [Fact]
        public void ActivatedCamerasKeepTheirChannelSlots()
        {
            Camera[] cams = CreateDeviceWithTwoCameras(UNIT_TYPE.DEVICE, "dev-channels", "cam-ch", out _);

            StorageServer storage = ((StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID)).Copy();
            storage.m_arrActivatedCamUID = new uint[128];
            storage.m_arrActivatedCamUID[0] = cams[0].m_nUID;
            storage.m_arrActivatedCamUID[1] = cams[1].m_nUID;
            RequestObj activate = new RequestObj();
            activate.m_nCommand = REQ_TYPE.REQ_UPDATE_UNIT;
            activate.m_nSubCommand = SUB_REQ_TYPE.SUB_RT_CAMERA_ACTIVATE;
            activate.m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            activate.PushRequestor(MAN_TYPE.CLIENT_MAN, 1);
            activate.m_lstData.Add(storage);
            m.Client.Request(activate);
            Assert.Equal(RES_CODE.SUCCESS, activate.m_nResCode);

            uint[] slots = ((StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID)).m_arrActivatedCamUID;
            Assert.Equal(new uint[] { cams[0].m_nUID, cams[1].m_nUID, 0 }, slots.Take(3).ToArray());
            Assert.Equal(1, ((Camera)m.ObjectInfo(cams[0].m_nUID)).m_nActivationIndex);
            Assert.Equal(2, ((Camera)m.ObjectInfo(cams[1].m_nUID)).m_nActivationIndex);
        }

        /// <summary>
        /// In a zone with summer time the time-zone answer carries its rule as Windows gives it
        /// (Europe/Berlin: from the last Sunday of March, 02:00, to the last Sunday of October, 03:00,
        /// an hour ahead of the standard bias).
        /// </summary>
        [Fact]
        public void TimeZoneInfoCarriesSummerTime()
        {
            string oldTZ = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
            TimeZoneInfo.ClearCachedData();
            try
            {
                NIWTimeZoneInfo tz = (NIWTimeZoneInfo)m.Request(REQ_TYPE.GET_TIMEZONE_INFO, 0, null).m_lstData[0];
                Assert.Equal(new[] { -60, 3, 0, 5, 2, -60, 10, 0, 5, 3, 0 }, new[] { tz.m_Bias,
                    tz.m_DaylightMonth, tz.m_DaylightDayOfweek, tz.m_DaylightDay, tz.m_DaylightHour, tz.m_DaylightBias,
                    tz.m_StandardMonth, tz.m_StandardDayOfweek, tz.m_StandardDay, tz.m_StandardHour, tz.m_StandardBias });
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", oldTZ);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ConfigExportCabRestoresSettingOnImport()
        {
            StorageServer storage = (StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID);
            int nOld = storage.m_SystemCfg.m_nLogDuration;

            CfgExport export = new CfgExport();
            export.m_strFileName = "mstrsysman_test.cab";
            RequestObj res = m.Request(REQ_TYPE.REQ_CONFIG_EXPORT, 0, export);
            Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
            byte[] cab = File.ReadAllBytes(export.m_strFileName2.Replace('\\', '/'));
            Assert.Equal("MSCF", Encoding.ASCII.GetString(cab, 0, 4));
            string text = Encoding.ASCII.GetString(cab);
            Assert.Contains("System.ini", text);
            Assert.Contains("Network.ini", text);

            StorageServer changed = storage.Copy();
            changed.m_SystemCfg.m_nLogDuration = nOld + 5;
            Assert.Equal(RES_CODE.SUCCESS, m.Request(REQ_TYPE.REQ_UPDATE_UNIT, SUB_REQ_TYPE.SUB_RT_SYSLOG_RECORD, changed).m_nResCode);
            Assert.Equal(nOld + 5, ((StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID)).m_SystemCfg.m_nLogDuration);

            ConfgImport import = new ConfgImport();
            import.m_strFileName = export.m_strFileName2;
            import.m_CfgImportType = CFG_IMPORT_TYPE.SYSTEM;
            Assert.Equal(RES_CODE.SUCCESS, m.Request(REQ_TYPE.REQ_CONFIG_IMPORT, 0, import).m_nResCode);
            Assert.Equal(nOld, ((StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID)).m_SystemCfg.m_nLogDuration);
            // The storage took the imported settings; its answer ends the import.
            Assert.Equal(RES_CODE.SUCCESS, m.Client.WaitResponse(REQ_TYPE.REQ_CONFIG_IMPORT).m_nResCode);
        }

        /// <summary>
        /// A system init waits for the storage's answer; with it the init is answered and the master serves again.
        /// </summary>
        [Fact]
        public void SystemInitIsAnsweredThroughTheStorageAndTheMasterServesAgain()
        {
            SystemInitialize init = new SystemInitialize { m_InitType = SYSTEM_INIT_TYPE.SYSTEM_INIT_TYPE_BACKUP };
            Assert.Equal(RES_CODE.SUCCESS, m.Request(REQ_TYPE.REQ_SYSTEM_INIT, 0, init).m_nResCode);
            Assert.Equal(RES_CODE.SUCCESS, m.Client.WaitResponse(REQ_TYPE.REQ_SYSTEM_INIT).m_nResCode);
            Assert.NotNull(m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID));
        }

        /// <summary>A new time server setting makes the storage's NTP client (019) query it.</summary>
        [Fact]
        public void NtpSettingMakesTheStorageQueryTheTimeServer()
        {
            using (UdpClient ntp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123)))
            {
                ntp.Client.ReceiveTimeout = 60000;
                StorageServer storage = ((StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID)).Copy();
                storage.m_NTPInfo.m_nSetMode = NTP_SET_MODE.TIME_SERVER_AUTO;
                storage.m_NTPInfo.m_strAddress = "127.0.0.1";
                Assert.Equal(RES_CODE.SUCCESS, m.Request(REQ_TYPE.REQ_UPDATE_UNIT, SUB_REQ_TYPE.SUB_RT_TIMEZONE, storage).m_nResCode);
                IPEndPoint from = null;
                Assert.Equal(3, ntp.Receive(ref from)[0] & 7);     // an SNTP client's request
            }
        }

        [Fact]
        public void TheStoragesVersionIsInTheMastersDB()
        {
            StorageServer storage = m.SelectFromDB(QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST).OfType<StorageServer>().Single(u => u.m_nUID == DEF_NETWORK.LOCAL_STORAGE_UID);
            Assert.Equal(NVRUtil.GetVersion().Substring(10), storage.m_strVersion);
            Assert.StartsWith("1.23.", storage.m_strVersion);
        }

        [Fact]
        public void CameraEventMatchingEmailRuleSendsMail()
        {
            TcpListener smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            int port = ((IPEndPoint)smtp.LocalEndpoint).Port;
            List<string> received = new List<string>();
            Thread server = new Thread(() => { try { SmtpSession(smtp, received); } catch (SocketException) { } });
            server.Start();

            Camera cam = CreateCamera("cam-mail");
            CreateMotionMailRule("rule", port, cam);
            MotionEvent(cam.m_nUID);

            // The storage that owns the camera (its parent) sends the mail.
            bool bSent = server.Join(60000);
            smtp.Stop();
            Assert.True(bSent);
            Assert.Contains(received, l => l.StartsWith("RCPT TO:") && l.Contains("guard@test.local"));
        }

        /// <summary>
        /// An encoder's event is mailed for each of its cameras that a rule lists, each mail naming its own camera.
        /// </summary>
        [Fact]
        public void DeviceEventMailsEachRuleCameraByName()
        {
            TcpListener smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            List<string> received = new List<string>();
            Thread server = new Thread(() => { try { SmtpSession(smtp, received); SmtpSession(smtp, received); } catch (SocketException) { } });
            server.Start();

            uint deviceUID;
            Camera[] cams = CreateDeviceWithTwoCameras(UNIT_TYPE.ENCODER, "dev-mail", "cam-dev", out deviceUID);
            CreateMotionMailRule("rule-dev", ((IPEndPoint)smtp.LocalEndpoint).Port, cams);
            MotionEvent(deviceUID);

            bool bSent = server.Join(60000);
            smtp.Stop();
            Assert.True(bSent);
            // The body is sent in base64: "Camera Name  :  cam-devN" is 24 bytes, 32 characters encoded.
            foreach (string name in new[] { "cam-dev1", "cam-dev2" })
                Assert.Contains(received, l => l.StartsWith(Convert.ToBase64String(Encoding.UTF8.GetBytes("Camera Name  :  " + name))));
        }

        private void CreateMotionMailRule(string name, int port, params Camera[] cams)
        {
            Email rule = new Email();
            rule.m_nType = UNIT_TYPE.EMAIL;
            rule.m_strName = name;
            rule.m_strSenderAddr = "nvr@test.local";
            rule.m_strSenderServer = "127.0.0.1";
            rule.m_nSMTPPort = port;
            rule.m_strSubject = "alarm";
            EmailReceiver to = new EmailReceiver();
            to.m_strAddress = "guard@test.local";
            rule.m_lstReceiver.Add(to);
            foreach (Camera cam in cams)
            {
                Camera ruleCam = cam.Copy();
                ruleCam.m_EmailEventType = CommonLib.Control.CAMERA_EVENT_TYPE.EVENT_MOTION_DETECT;
                rule.m_lstCamera.Add(ruleCam);
            }
            Assert.Equal(RES_CODE.SUCCESS, m.Request(REQ_TYPE.CREATE_OBJECT, SUB_REQ_TYPE.UNIT, rule).m_nResCode);
            Assert.Equal(RES_CODE.SUCCESS, m.Client.WaitResponse(REQ_TYPE.CREATE_OBJECT, r => r.m_lstData.OfType<Email>().Any(e => e.m_strName == name)).m_nResCode);
        }

        private void MotionEvent(uint uid)
        {
            using (EventObj evt = new EventObj())
            {
                evt.m_nCommand = EVENT_TYPE.EVENT_TYPE_MOTION_DECT;
                evt.m_nUID = uid;
                evt.m_tEvent = DateTime.Now;
                m.Sys.OnEvent(evt);
            }
        }

        private static void SmtpSession(TcpListener listener, List<string> received)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream ns = client.GetStream())
            using (StreamReader r = new StreamReader(ns))
            using (StreamWriter w = new StreamWriter(ns) { NewLine = "\r\n", AutoFlush = true })
            {
                w.WriteLine("220 test");
                string line;
                bool data = false;
                while ((line = r.ReadLine()) != null)
                {
                    received.Add(line);
                    if (data) { if (line == ".") { data = false; w.WriteLine("250 ok"); } continue; }
                    if (line.StartsWith("EHLO") || line.StartsWith("HELO")) w.WriteLine("250 test");
                    else if (line == "DATA") { data = true; w.WriteLine("354 go"); }
                    else if (line == "QUIT") { w.WriteLine("221 bye"); break; }
                    else w.WriteLine("250 ok");
                }
            }
        }

        [Fact]
        public void DiscoveryAnswersScanDatagram()
        {
            using (UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 9045)))
            using (UdpClient scanner = new UdpClient())
            {
                listener.Client.ReceiveTimeout = 10000;
                scanner.Send(new byte[] { 1 }, 1, new IPEndPoint(IPAddress.Loopback, 9046));
                IPEndPoint from = null;
                byte[] reply = listener.Receive(ref from);
                StorageServer storage = (StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID);
                Assert.Contains(storage.m_strName, Encoding.Default.GetString(reply));
            }
        }
    }
}

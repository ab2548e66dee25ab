// The storage service as its host starts it (StorageService.StartService) with a stand-in camera,
// and the master in-process (as tests/MstrClientMan.Tests runs it) so that the real DataMan finds
// the storage through the master's object list. The units the master holds reach the storage
// as the master sends them (REQ_ADD to the storage's system manager). Everything on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DllDBMan;
using DllMstrSysMan;
using DllStrgSystemMan;
using NiwLib.NiwInfo;
using Xunit;

namespace StrgClient.Tests
{
    /// <summary>
    /// Stands in for the master–storage link on the master's side: what the system manager hands
    /// to the storage is answered with success (the storage gets the same units from the fixture).
    /// </summary>
    public class StorageSink : IManInputSink
    {
        public StorageSink() { m_nManType = MAN_TYPE.REMOTE_MAN; m_nDestManType = MAN_TYPE.SYSTEM_MAN; }
        public override int Request(RequestObj ReqObj)
        {
            MAN_TYPE man = 0;
            uint seq = 0;
            ReqObj.PopRequestor(ref man, ref seq);
            ReqObj.m_nResCode = RES_CODE.SUCCESS;
            OnResponse(ReqObj);
            return 0;
        }
    }

    public class StorageFixture : IDisposable
    {
        public const string UserName = "viewer", Password = "viewerpw";
        public MstrSysManager Sys = MstrSysManager.GetInstance();
        public DllMstrClientMan.MstrClientMan MasterClients = DllMstrClientMan.MstrClientMan.GetInstance();
        public StorageSink Remote = new StorageSink();
        public StubCamera CameraDevice = new StubCamera("127.0.0.1", 0);
        public int MasterPort;
        public Camera Camera, OtherCamera;
        public DateTime RecordStart;
        private readonly string m_strOldMasterPort = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "MasterPort");
        private readonly string m_strDbPath = Path.Combine(Path.GetTempPath(), "strgclient_" + Guid.NewGuid().ToString("N") + ".mdb");

        public StorageFixture()
        {
            DllStrgService.StorageService service = DllStrgService.StorageService.GetInstance();

            // The master, wired as 017 wires it, on a fresh database.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "strgclient_" + Guid.NewGuid().ToString("N"))).FullName;
            Sys.AcceptInput(MasterClients.GetInput(MAN_TYPE.MAN_SYS));
            Remote.AcceptInput(Sys.GetInput(MAN_TYPE.MAN_MSTR_REMOTE));
            DBManager.GetInstance().AcceptInput(Sys.GetInput(MAN_TYPE.MAN_DB));
            Assert.Equal(0, DBManager.GetInstance().StartServiceEx(m_strDbPath));
            Assert.Equal(0, Sys.StartService());
            ConnectStorage();
            Assert.Equal(0, MasterClients.StartService());
            RequestObj my = new RequestObj();
            my.m_nCommand = REQ_TYPE.MYINFO;
            Sys.Request(my);
            MasterPort = ((MasterServer)my.m_lstData[0]).m_NetworkInfo.m_nMasterControlPort;
            using (EventObj licence = new EventObj())
            {
                licence.m_nCommand = EVENT_TYPE.DEVICE_LICENSE_CHANGED;
                licence.m_nParam = 16;
                Sys.OnEvent(licence);
            }

            // The device (the stand-in camera), its two cameras and a user allowed the first one.
            Device dev = new Device();
            dev.m_nType = UNIT_TYPE.DEVICE;
            dev.m_strName = "strgclient-device";
            dev.m_strAddress = "127.0.0.1";
            dev.m_nDevicePort = CameraDevice.Port;
            dev.m_nParentPID = DEF_NETWORK.LOCAL_STORAGE_UID;
            dev.m_byteOID = new byte[] { 0, 1, 0, 0, 0, 0, 0, 0, 0, 0xFF };
            dev = (Device)Create(dev);
            Camera = (Camera)Create(NewCamera(dev, "strgclient-cam1", 0));
            OtherCamera = (Camera)Create(NewCamera(dev, "strgclient-cam2", 1));
            User user = new User();
            user.m_nType = UNIT_TYPE.USER;
            user.m_strName = UserName;
            user.m_strPassword = Password;
            user.m_nParentPID = DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID;
            user.m_nParentLID = DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID;
            user.m_nFuncPermission = USER_CAP.CAP_LIVE_STREAM | USER_CAP.CAP_PLAYBACK;
            user.m_lstAuthCameraUID.Add(Camera.m_nUID);
            user = (User)Create(user);

            foreach (Camera cam in new[] { Camera, OtherCamera })
                DeleteRecording(cam.m_nUID);

            // The storage service as NiwStorageService.exe starts it; the master's units reach it.
            DBManager.GetInstance().DBName = "NIW_SS_DB";
            service.StartService();
            RequestObj add = new RequestObj();
            add.m_nCommand = REQ_TYPE.REQ_ADD;
            add.m_lstData.Add(dev);
            add.m_lstData.Add(Camera);
            add.m_lstData.Add(OtherCamera);
            add.m_lstData.Add(Account(user));
            add.m_lstData.Add(Account(Admin()));
            RecordStart = DateTime.UtcNow;
            StrgSystemMan.GetInstance().Request(add);
            RequestObj connect = new RequestObj();
            connect.m_nCommand = REQ_TYPE.REQ_ADD;
            connect.m_nSubCommand = SUB_REQ_TYPE.Req_Subcmd_Device_Connect;
            connect.m_lstData.Add(dev);
            connect.m_lstData.Add(Camera);
            connect.m_lstData.Add(OtherCamera);
            StrgSystemMan.GetInstance().Request(connect);
        }

        static void DeleteRecording(uint nCameraUID)
        {
            string strDir = Path.Combine(DllRecordMan.RecordMan.RecordPath, nCameraUID.ToString());
            if (Directory.Exists(strDir))
                Directory.Delete(strDir, true);
        }

        /// <summary>The storage keeps its users as ACCOUNT units (024 LoginClient, as tests/Rtsp.Tests adds them).</summary>
        static User Account(User user)
        {
            User account = user.Copy();
            account.m_nType = UNIT_TYPE.ACCOUNT;
            return account;
        }

        static Camera NewCamera(Device dev, string strName, int nChannel)
        {
            Camera cam = new Camera();
            cam.m_nType = UNIT_TYPE.CAMERA;
            cam.m_strName = strName;
            cam.m_nParentPID = dev.m_nUID;
            cam.m_bActivated = 1;
            cam.m_bVideoOn = 1;
            cam.m_nActivationIndex = nChannel + 1;
            cam.m_byteOID = (byte[])dev.m_byteOID.Clone();
            cam.m_byteOID[8] = (byte)nChannel;      // the camera's channel on the device
            cam.m_byteOID[9] = 0;
            return cam;
        }

        /// <summary>Creates a unit on the master (as a client's create request does) and returns the master's copy.</summary>
        Unit Create(Unit unit)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.CREATE_OBJECT;
            req.m_nSubCommand = SUB_REQ_TYPE.UNIT;
            req.m_lstData.Add(unit);
            Sys.Request(req);
            RequestObj get = new RequestObj();
            get.m_nCommand = REQ_TYPE.GET;
            Sys.Request(get);
            Unit created = get.m_lstData.OfType<Unit>().LastOrDefault(u => u.m_strName == unit.m_strName && u.GetType() == unit.GetType());
            Assert.NotNull(created);
            return created;
        }

        /// <summary>The local storage reports in, as the remote manager announces it.</summary>
        void ConnectStorage()
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.REQ_OBJECT_INFO;
            Unit q = new Unit();
            q.m_nUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            req.m_lstData.Add(q);
            Sys.Request(req);
            StorageServer storage = ((StorageServer)req.m_lstData[0]).Copy();
            storage.m_NetworkInfo.m_lstNicInfo.Clear();
            storage.m_NetworkInfo.m_lstNicInfo.Add(new NicInfo { m_strNIC = "lo", m_strIPAddress = "127.0.0.1", m_strMACAddress = "02:00:00:00:00:01" });
            storage.m_NetworkInfo.m_lstNicInfo.Add(new NicInfo { m_strNIC = "", m_strIPAddress = "", m_strMACAddress = "" });
            using (EventObj evt = new EventObj())
            {
                evt.m_nCommand = EVENT_TYPE.CONNECT_STORAGE;
                evt.m_nUID = storage.m_nUID;
                evt.m_lstData.Add(storage);
                Sys.OnEvent(evt);
            }
        }

        public User Admin()
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.REQ_OBJECT_INFO;
            Unit q = new Unit();
            q.m_nUID = DEF_NETWORK.DEFAULT_ADMIN_UID;
            req.m_lstData.Add(q);
            Sys.Request(req);
            return (User)req.m_lstData[0];
        }

        public void Dispose()
        {
            DllStrgService.StorageService.Release();
            MasterClients.StopService();
            Sys.StopService();
            DBManager.GetInstance().StopService();
            CameraDevice.Dispose();
            DeleteRecording(Camera.m_nUID);
            DeleteRecording(OtherCamera.m_nUID);
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "MasterPort", m_strOldMasterPort);
        }
    }

    [CollectionDefinition("storage")]
    public class StorageCollection : ICollectionFixture<StorageFixture> { }

    /// <summary>
    /// A DataMan client logged in to the master, connected by it to the storage (control and media
    /// links up); keeps the answers it gets.
    /// </summary>
    public class Viewer : IDisposable
    {
        private static int s_nGroup = 200;
        public int Group = Interlocked.Increment(ref s_nGroup);
        public global::DataMan.DataMan Dm = new global::DataMan.DataMan();
        private readonly List<DeviceEventArgs> m_lstResponse = new List<DeviceEventArgs>();
        private bool m_bMediaReady;

        public Viewer(StorageFixture storage, string strUser, string strPassword)
        {
            Dm.Response += (g, s, e) => { if (g == Group) lock (m_lstResponse) { m_lstResponse.Add(e); Monitor.PulseAll(m_lstResponse); } };
            Dm.Event += (g, s, e) => { if (g == Group && e.EventCode == EventCode.MediaReadyEvent) lock (m_lstResponse) { m_bMediaReady = true; Monitor.PulseAll(m_lstResponse); } };
            Dm.Connect(Group, "127.0.0.1", storage.MasterPort, strUser, strPassword, VNPE_MODE.MODE_NET_LIVE, ConnectType.Connect);
            DeviceEventArgs login = Wait(e => e.ResponseCode == ResponseCode.Authenticate_OK || e.ResponseCode == ResponseCode.Authenticate_Failed || e.ResponseCode == ResponseCode.Connect_Failed);
            Assert.Equal(ResponseCode.Authenticate_OK, login.ResponseCode);
            Dm.RequestObjectList(Group, global::DataMan.Seq.Increment());
            // Both storage links up (the media link answered): DataMan reports the media ready.
            lock (m_lstResponse)
            {
                DateTime end = DateTime.UtcNow.AddSeconds(30);
                while (!m_bMediaReady && DateTime.UtcNow < end)
                    Monitor.Wait(m_lstResponse, end - DateTime.UtcNow);
                Assert.True(m_bMediaReady);
            }
        }

        public DeviceEventArgs Wait(Func<DeviceEventArgs, bool> match)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            lock (m_lstResponse)
            {
                while (true)
                {
                    DeviceEventArgs e = m_lstResponse.FirstOrDefault(match);
                    if (e != null)
                    {
                        m_lstResponse.Remove(e);
                        return e;
                    }
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return null;
                    Monitor.Wait(m_lstResponse, left);
                }
            }
        }

        /// <summary>The next video frame of the tile (frame header, then the bytes), or null when none comes.</summary>
        public byte[] NextVideoFrame(int nTile, int nWaitMs = 20000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(nWaitMs);
            while (DateTime.UtcNow < end)
            {
                int tz;
                byte daylight;
                byte[] frame = Dm.GetNextVideoFrame(nTile, out tz, out daylight);
                if (frame != null)
                    return frame;
                Thread.Sleep(20);
            }
            return null;
        }

        /// <summary>Drops the frames the tile holds.</summary>
        public void DrainVideo(int nTile)
        {
            int tz;
            byte daylight;
            while (Dm.GetNextVideoFrame(nTile, out tz, out daylight) != null)
            {
            }
        }

        public void Dispose()
        {
            Dm.Disconnect(Group);
        }
    }
}

// The storage service as its program runs (NiwStorageService.exe) with a stand-in camera, and the master
// in-process (as tests/MstrClientMan.Tests runs it, with its link to the storage, 017 MstrRemoteMan), so that
// the real DataMan finds the storage through the master's object list. The units and users made on the master
// reach the storage through that link. Everything on 127.0.0.1.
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
using DllMstrRemoteMan;
using DllMstrSysMan;
using NiwLib.NiwInfo;
using Tests.Shared;
using Xunit;

namespace StrgClient.Tests
{
    public class StorageFixture : IDisposable
    {
        public const string UserName = "viewer", Password = "viewerpw";
        public MstrSysManager Sys = MstrSysManager.GetInstance();
        public DllMstrClientMan.MstrClientMan MasterClients = DllMstrClientMan.MstrClientMan.GetInstance();
        public MstrRemoteMan Remote = MstrRemoteMan.GetInstance();
        public StorageRun Storage;
        public StubCamera CameraDevice = new StubCamera("127.0.0.1", 0);
        public int MasterPort;
        public Camera Camera, OtherCamera;
        public DateTime RecordStart;
        private readonly string m_strOldMasterPort = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "MasterPort");
        private readonly string m_strDbPath = Path.Combine(Path.GetTempPath(), "strgclient_" + Guid.NewGuid().ToString("N") + ".mdb");

        public StorageFixture()
        {
            try
            {
                Start();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private void Start()
        {
            // The storage program, and the master wired as 017 wires it, on a fresh database.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "strgclient_" + Guid.NewGuid().ToString("N"))).FullName;
            Storage = new StorageRun();
            Sys.AcceptInput(MasterClients.GetInput(MAN_TYPE.MAN_SYS));
            Remote.AcceptInput(Sys.GetInput(MAN_TYPE.MAN_MSTR_REMOTE));
            DBManager.GetInstance().AcceptInput(Sys.GetInput(MAN_TYPE.MAN_DB));
            DBManager.GetInstance().DBName = "NIW_DB";
            Assert.Equal(0, DBManager.GetInstance().StartServiceEx(m_strDbPath));
            Remote.StartService();
            Assert.Equal(0, Sys.StartService());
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
            Assert.True(StorageRun.WaitFor(() => Connected(DEF_NETWORK.LOCAL_STORAGE_UID)), "the storage did not log the master in");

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
            foreach (Camera cam in new[] { Camera, OtherCamera })
                DeleteRecording(cam.m_nUID);
            User user = new User();
            user.m_nType = UNIT_TYPE.USER;
            user.m_strName = UserName;
            user.m_strPassword = Password;
            user.m_nParentPID = DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID;
            user.m_nParentLID = DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID;
            user.m_nFuncPermission = USER_CAP.CAP_LIVE_STREAM | USER_CAP.CAP_PLAYBACK;
            user.m_lstAuthCameraUID.Add(Camera.m_nUID);
            Create(user);

            // The link logs in again (as after a storage restart): the master counts the activated cameras anew;
            // then it has the storage connect the device, which records both cameras.
            Remote.StopService();
            Remote.StartService();
            Assert.True(StorageRun.WaitFor(() => Remote.GetSession(DEF_NETWORK.LOCAL_STORAGE_UID) != null && Remote.GetSession(DEF_NETWORK.LOCAL_STORAGE_UID).bLogin
                && Connected(DEF_NETWORK.LOCAL_STORAGE_UID)), "the storage did not log the master in again");
            RecordStart = DateTime.UtcNow;
            RequestObj connect = new RequestObj();
            connect.m_nCommand = REQ_TYPE.CONNECT_DEVICE;
            connect.m_lstData.Add(dev);
            Sys.Request(connect);
            Assert.Equal(RES_CODE.SUCCESS, connect.m_nResCode);
            Assert.True(StorageRun.WaitFor(() => Connected(Camera.m_nUID)), "the storage did not connect the device");
        }

        static void DeleteRecording(uint nCameraUID)
        {
            string strDir = Path.Combine(DllRecordMan.RecordMan.RecordPath, nCameraUID.ToString());
            if (Directory.Exists(strDir))
                Directory.Delete(strDir, true);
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

        /// <summary>
        /// Creates a unit on the master as a client's create request does; the master keeps it once the storage has
        /// answered: its copy is returned then.
        /// </summary>
        Unit Create(Unit unit)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.CREATE_OBJECT;
            req.m_nSubCommand = SUB_REQ_TYPE.UNIT;
            req.PushRequestor(MAN_TYPE.CLIENT_MAN, 1);
            req.m_lstData.Add(unit);
            Sys.Request(req);
            Assert.Equal(RES_CODE.SUCCESS, req.m_nResCode);
            Unit created = null;
            Assert.True(StorageRun.WaitFor(() =>
            {
                RequestObj get = new RequestObj();
                get.m_nCommand = REQ_TYPE.GET;
                Sys.Request(get);
                return (created = get.m_lstData.OfType<Unit>().LastOrDefault(u => u.m_strName == unit.m_strName && u.GetType() == unit.GetType())) != null;
            }), "the master did not keep " + unit.m_strName);
            return created;
        }

        public Unit ObjectInfo(uint nUID)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.REQ_OBJECT_INFO;
            Unit q = new Unit();
            q.m_nUID = nUID;
            req.m_lstData.Add(q);
            Sys.Request(req);
            return (Unit)req.m_lstData[0];
        }

        bool Connected(uint nUID)
        {
            return (ObjectInfo(nUID).m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0;
        }

        public void Dispose()
        {
            MasterClients.StopService();
            Sys.StopService();
            Remote.StopService();
            DBManager.GetInstance().StopService();
            if (Storage != null)
                Storage.Dispose();
            CameraDevice.Dispose();
            if (Camera != null)
                DeleteRecording(Camera.m_nUID);
            if (OtherCamera != null)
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
            return StorageRun.Take(m_lstResponse, match, 30);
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

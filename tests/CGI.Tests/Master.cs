using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DllDBMan;
using DllMstrClientMan;
using DllMstrRemoteMan;
using DllMstrSysMan;
using DllRecordMan;
using NiwLib.NiwInfo;
using Tests.Shared;
using Xunit;

namespace CGI.Tests
{
    /// <summary>
    /// The master's managers in this process, wired as 017 SystemControl.Init wires them (system, client, database
    /// and the link to the storage), on a fresh DB; the licence-valid call is made here (the HASP stand-in never has a
    /// key). The storage server runs as its program and logs the master in (the master's users become its accounts); a
    /// stand-in camera (stubs/camera) is added on the master as a device with one camera, which the storage connects
    /// and records. Then the CGI host is started with the master's port in Config/NiwInfo.ini, where the page reads it.
    /// </summary>
    public class Master : IDisposable
    {
        public MstrSysManager Sys = MstrSysManager.GetInstance();
        public MstrClientMan Client = MstrClientMan.GetInstance();
        public MstrRemoteMan Remote = MstrRemoteMan.GetInstance();
        public StubCamera CameraDevice = new StubCamera("127.0.0.1", 0);
        public StorageRun Storage;
        public int Port;
        public User Admin;
        public Device Device;
        public Camera Camera;
        public CgiHost Web;
        private string m_strOldMasterPort = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "MasterPort");

        public Master()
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
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cgi_" + Guid.NewGuid().ToString("N"))).FullName;
            Storage = new StorageRun();

            Sys.AcceptInput(Client.GetInput(MAN_TYPE.MAN_SYS));
            Remote.AcceptInput(Sys.GetInput(MAN_TYPE.MAN_MSTR_REMOTE));
            DBManager.GetInstance().AcceptInput(Sys.GetInput(MAN_TYPE.MAN_DB));
            DBManager.GetInstance().DBName = "NIW_DB";
            Assert.Equal(0, DBManager.GetInstance().StartServiceEx(Path.Combine(Environment.CurrentDirectory, "NIW_DB.mdb")));
            Remote.StartService();
            Assert.Equal(0, Sys.StartService());
            Assert.Equal(0, Client.StartService());

            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.MYINFO;
            Sys.Request(req);
            Port = ((MasterServer)req.m_lstData[0]).m_NetworkInfo.m_nMasterControlPort;

            Licence(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            Admin = (User)ObjectInfo(DEF_NETWORK.DEFAULT_ADMIN_UID);
            Assert.True(WaitFor(() => (ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0), "the storage did not log the master in");

            byte[] oid = Guid.NewGuid().ToByteArray().Take(10).ToArray();
            Device = (Device)Create(new Device { m_strName = "cgi-dev1", m_nType = UNIT_TYPE.DEVICE, m_nParentPID = DEF_NETWORK.LOCAL_STORAGE_UID, m_strAddress = "127.0.0.1", m_nDevicePort = CameraDevice.Port, m_byteOID = oid });
            byte[] camOid = (byte[])oid.Clone();
            camOid[8] = 0;      // channel 0 of the device
            camOid[9] = 0;
            Camera = (Camera)Create(new Camera { m_strName = "cgi-cam1", m_nType = UNIT_TYPE.CAMERA, m_nParentPID = Device.m_nUID, m_bActivated = 1, m_bVideoOn = 1, m_nActivationIndex = 1, m_byteOID = camOid, m_LiveVideoSource = VIDEO_SOURCE.VIDEO_1 });
            // its live stream (video 1) as a client creates it: H.264 640x480, 15 fps, 2048 kbps
            byte[] videoOid = (byte[])camOid.Clone();
            videoOid[8] = 1;
            CodecInfo codec = new CodecInfo { m_nCodecID = 1, m_CodecType = CODEC_TYPE.H264, m_nFrameRateCount = 1, m_nFrameRateValue = 1, m_lstFrameRateInfo = new List<ushort> { 15 },
                m_nResolutionCount = 1, m_nResolutionValue = 1, m_lstResolutionInfo = new List<CameraResolution> { new CameraResolution { m_nWidth = 640, m_nHeight = 480 } }, m_nBitrateValue = 2048 };
            Create(new Video { m_strName = "cgi-video1", m_nType = UNIT_TYPE.VIDEO, m_nParentPID = Camera.m_nUID, m_byteOID = videoOid,
                m_VideoGetInfo = new VideoGetInfo { m_nCodecCount = 1, m_nCurrentCodecID = 1, m_lstCodecInfo = new List<CodecInfo> { codec }, m_strProfileToken = "" } });

            // The master's link to the storage restarts: the storage logs in again and the master counts its activated
            // cameras anew (as after a storage restart).
            Remote.StopService();
            Remote.StartService();
            Assert.True(WaitFor(() => (ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0), "the storage did not log the master in again");
            ConnectDevice();
            Assert.True(WaitFor(Recorded), "the storage recorded nothing of the camera");
            Assert.True(WaitFor(() => (ObjectInfo(Camera.m_nUID).m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0), "the storage's device-connected report did not reach the master");

            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "MasterPort", Port.ToString());
            Web = new CgiHost();
        }

        /// <summary>The licence manager's verdict, as 013 sends it to the system manager.</summary>
        public void Licence(EVENT_TYPE type)
        {
            using (EventObj evt = new EventObj())
            {
                evt.m_nCommand = type;
                evt.m_nParam = 16;
                Sys.OnEvent(evt);
            }
        }

        public Unit ObjectInfo(uint uid)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.REQ_OBJECT_INFO;
            Unit q = new Unit();
            q.m_nUID = uid;
            req.m_lstData.Add(q);
            Sys.Request(req);
            return (Unit)req.m_lstData[0];
        }

        /// <summary>
        /// Creates a unit on the master as a client's create request does; the master keeps it once the storage has
        /// answered: its copy is returned then.
        /// </summary>
        private Unit Create(Unit unit)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.CREATE_OBJECT;
            req.m_nSubCommand = SUB_REQ_TYPE.UNIT;
            req.PushRequestor(MAN_TYPE.CLIENT_MAN, 1);
            req.m_lstData.Add(unit);
            Sys.Request(req);
            Assert.Equal(RES_CODE.SUCCESS, req.m_nResCode);
            Unit created = null;
            Assert.True(WaitFor(() => (created = Find(unit)) != null), "the master did not keep " + unit.m_strName);
            return created;
        }

        private Unit Find(Unit unit)
        {
            RequestObj get = new RequestObj();
            get.m_nCommand = REQ_TYPE.GET;
            get.m_nSubCommand = SUB_REQ_TYPE.UNIT;
            Sys.Request(get);
            return get.m_lstData.OfType<Unit>().FirstOrDefault(u => u.m_strName == unit.m_strName && u.GetType() == unit.GetType());
        }

        /// <summary>
        /// The device is connected through the master's own connect request (CONNECT_DEVICE, which the master
        /// otherwise sends on a storage login only for devices with a counted activated camera).
        /// </summary>
        private void ConnectDevice()
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.CONNECT_DEVICE;
            req.m_lstData.Add(Device);
            Sys.Request(req);
            Assert.Equal(RES_CODE.SUCCESS, req.m_nResCode);
        }

        /// <summary>The camera has recorded at least one I frame on the storage.</summary>
        public bool Recorded()
        {
            return RecordMan.ReadFrames(Camera.m_nUID).Exists(f => f.FrameType == FRAME_TYPE.FRAME_TYPE_I);
        }

        private void DeleteRecording()
        {
            string strDir = Path.Combine(RecordMan.RecordPath, Camera == null ? "" : Camera.m_nUID.ToString());
            if (Camera != null && Directory.Exists(strDir))
                Directory.Delete(strDir, true);
        }

        public static bool WaitFor(Func<bool> cond)
        {
            return StorageRun.WaitFor(cond);
        }

        public void Dispose()
        {
            if (Web != null)
                Web.Dispose();
            Client.StopService();
            Sys.StopService();
            Remote.StopService();
            DBManager.GetInstance().StopService();
            if (Storage != null)
                Storage.Dispose();
            CameraDevice.Dispose();
            DeleteRecording();
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "MasterPort", m_strOldMasterPort);
        }
    }

    [CollectionDefinition("master")]
    public class MasterCollection : ICollectionFixture<Master> { }
}

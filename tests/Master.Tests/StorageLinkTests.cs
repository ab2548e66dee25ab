using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DllDBMan;
using DllMstrRemoteMan;
using NiwLib.NiwInfo;
using PipeLibrary.PipeUtility;
using Tests.Shared;
using Xunit;

namespace Master.Tests
{
    /// <summary>
    /// A link of the test's own to the storage's remote port, framed and logged in as the master
    /// does it (with the master's copy of the storage), under another storage UID so that the
    /// storage's answers come back here.
    /// </summary>
    public sealed class StorageProbe : IDisposable
    {
        private const uint PROBE_STORAGE_UID = 77;
        private readonly TcpClient m_Client = new TcpClient("127.0.0.1", DEF_NETWORK.DEFAULT_REMOTE_STORAGE_PORT);

        public StorageProbe()
        {
            m_Client.ReceiveTimeout = 60000;
            RequestObj login = new RequestObj { m_nCommand = REQ_TYPE.REQ_STORAGE_CONNECT };
            login.m_lstData.Add(MasterRun.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID));
            Assert.Equal(RES_CODE.RES_SUCCESS, Ask(login).m_nResCode);
        }

        public RequestObj Ask(RequestObj req)
        {
            req.m_nStorageUID = PROBE_STORAGE_UID;
            byte[] btPacket = StorageSession.MakePacket(StorageSession.TYPE_REQUEST, 0, PROBE_STORAGE_UID, (int)req.m_nCommand, 0, req);
            m_Client.GetStream().Write(btPacket, 0, btPacket.Length);
            while (true)
            {
                byte[] btHeader = Read(StorageSession.HEADER_SIZE);
                object body = ObjectManager.BytesToObject(Read(BitConverter.ToInt32(btHeader, 22)));
                if (BitConverter.ToUInt16(btHeader, 4) == StorageSession.TYPE_RESPONSE)
                    return (RequestObj)body;
            }
        }

        private byte[] Read(int nLength)
        {
            byte[] bt = new byte[nLength];
            for (int n = 0, r; n < nLength; n += r)
            {
                if ((r = m_Client.GetStream().Read(bt, n, nLength - n)) == 0)
                    throw new IOException("the storage closed the link");
            }
            return bt;
        }

        public void Dispose()
        {
            m_Client.Close();
        }
    }

    public class StorageLinkTests
    {
        private static bool Connected(uint nUID)
        {
            Unit unit = MasterRun.ObjectInfo(nUID);
            return unit != null && (unit.m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0;
        }

        /// <summary>
        /// The storage logs the master in and shows as connected in its object list; heartbeats
        /// are echoed; a storage that goes away is shown disconnected.
        /// </summary>
        [Fact]
        public void StorageRegistersHeartbeatIsEchoedAndItsLeavingIsShown()
        {
            using (StorageRun storage = new StorageRun())
            using (MasterRun master = new MasterRun())
            {
                Assert.True(MasterRun.WaitFor(() => Connected(DEF_NETWORK.LOCAL_STORAGE_UID)));

                StorageSession session = MstrRemoteMan.GetInstance().GetSession(DEF_NETWORK.LOCAL_STORAGE_UID);
                DateTime tSince = DateTime.Now;
                Assert.True(MasterRun.WaitFor(() => session.tLastRecv > tSince));
                Assert.True(session.bLogin);

                storage.Dispose();
                Assert.True(MasterRun.WaitFor(() => !Connected(DEF_NETWORK.LOCAL_STORAGE_UID)));
            }
        }

        /// <summary>
        /// A camera added on the master is created on the storage first (the master keeps it once
        /// the storage has answered); a change of its recording settings is sent to the storage,
        /// whose object list then holds the camera under its UID (its media is refused only for
        /// not being activated).
        /// </summary>
        [Fact]
        public void CameraAddedAndChangedOnTheMasterReachesTheStorage()
        {
            using (StorageRun storage = new StorageRun())
            using (MasterRun master = new MasterRun())
            {
                Assert.True(MasterRun.WaitFor(() => Connected(DEF_NETWORK.LOCAL_STORAGE_UID)));

                Camera cam = new Camera();
                cam.m_strName = "cam-link";
                cam.m_nType = UNIT_TYPE.CAMERA;
                cam.m_nParentPID = DEF_NETWORK.LOCAL_STORAGE_UID;
                cam.m_byteOID = Guid.NewGuid().ToByteArray().Take(10).ToArray();
                RequestObj res = MasterRun.SysRequest(REQ_TYPE.CREATE_OBJECT, SUB_REQ_TYPE.UNIT, cam);
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);
                Assert.True(MasterRun.WaitFor(() => MasterRun.FindCamera("cam-link") != null));

                Camera upd = MasterRun.FindCamera("cam-link").Copy();
                upd.m_Record.m_NormalRecFPS = 5;
                res = MasterRun.SysRequest(REQ_TYPE.REQ_UPDATE_UNIT, SUB_REQ_TYPE.SUB_RT_CAMERA_RECORD, upd);
                // Accepted only when it went out on the storage's logged-in link.
                Assert.Equal(RES_CODE.SUCCESS, res.m_nResCode);

                using (StorageProbe probe = new StorageProbe())
                {
                    RequestObj open = new RequestObj { m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN };
                    open.m_lstData.Add(new MediaReq { m_nUID = upd.m_nUID });
                    Assert.True(MasterRun.WaitFor(() => probe.Ask(open).m_nResCode == RES_CODE.CAMERA_NOT_ACTIVATED_RES));
                }
            }
        }

        /// <summary>
        /// With no storage logged in, a camera to be created there is refused, not kept.
        /// </summary>
        [Fact]
        public void WithoutTheStorageACameraIsRefused()
        {
            using (MasterRun master = new MasterRun())
            {
                Camera cam = new Camera();
                cam.m_strName = "cam-nostorage";
                cam.m_nType = UNIT_TYPE.CAMERA;
                cam.m_nParentPID = DEF_NETWORK.LOCAL_STORAGE_UID;
                Assert.Equal(RES_CODE.SERVER_NOT_CONNECTED, MasterRun.SysRequest(REQ_TYPE.CREATE_OBJECT, SUB_REQ_TYPE.UNIT, cam).m_nResCode);
                Assert.Null(MasterRun.FindCamera("cam-nostorage"));
            }
        }

        /// <summary>
        /// The master's copy of the storage carries another password: the storage refuses the
        /// login and the storage is never shown connected.
        /// </summary>
        [Fact]
        public void MasterWithTheWrongStoragePasswordIsRefused()
        {
            using (StorageRun storage = new StorageRun())
            using (MasterRun master = new MasterRun("not-the-storage-password"))
            {
                StorageSession session = null;
                Assert.True(MasterRun.WaitFor(() => (session = MstrRemoteMan.GetInstance().GetSession(DEF_NETWORK.LOCAL_STORAGE_UID)) != null));
                DateTime tSince = DateTime.Now;
                // The storage has answered the login (and closed nothing else): still not logged in.
                Assert.True(MasterRun.WaitFor(() => session.tLastRecv > tSince));
                Assert.False(session.bLogin);
                Assert.False(Connected(DEF_NETWORK.LOCAL_STORAGE_UID));
            }
        }
    }
}

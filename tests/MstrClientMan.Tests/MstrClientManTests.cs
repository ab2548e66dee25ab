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
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using DllDBMan;
using DllMstrClientMan;
using DllMstrRemoteMan;
using DllMstrSysMan;
using NiwLib.NiwInfo;
using Tests.Shared;
using Xunit;

namespace MstrClientMan.Tests
{
    /// <summary>
    /// The master's managers wired as 017 SystemControl.Init wires them (with the link to the storage), on a fresh
    /// DB; the storage runs as its program and logs the master in.
    /// </summary>
    public class Master : IDisposable
    {
        /// <summary>
        /// Static so Client.Connect can reach it without a fixture reference. The constructor sets
        /// it from the master's own record.
        /// </summary>
        public static int Port;
        public MstrSysManager Sys = MstrSysManager.GetInstance();
        public DllMstrClientMan.MstrClientMan Client = DllMstrClientMan.MstrClientMan.GetInstance();
        public MstrRemoteMan Remote = MstrRemoteMan.GetInstance();
        public StorageRun Storage = new StorageRun();
        /// <summary>
        /// Read before any service starts; Dispose writes it back.
        /// </summary>
        private string m_strOldMasterPort = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "MasterPort");
        /// <summary>
        /// A unique name per fixture, so every run starts on an empty database.
        /// </summary>
        public string DbPath = Path.Combine(Path.GetTempPath(), "mstrclientman_" + Guid.NewGuid().ToString("N") + ".mdb");

        public Master()
        {
            // Anything written relative to the working directory goes to a fresh folder for each
            // run.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mstrclientman_" + Guid.NewGuid().ToString("N"))).FullName;
            // Each manager takes the other's input before any service starts.
            Sys.AcceptInput(Client.GetInput(MAN_TYPE.MAN_SYS));
            Remote.AcceptInput(Sys.GetInput(MAN_TYPE.MAN_MSTR_REMOTE));
            DBManager.GetInstance().AcceptInput(Sys.GetInput(MAN_TYPE.MAN_DB));
            DBManager.GetInstance().DBName = "NIW_DB";
            // 0 is success. The database starts before the system manager that uses it.
            Assert.Equal(0, DBManager.GetInstance().StartServiceEx(DbPath));
            Remote.StartService();
            Assert.Equal(0, Sys.StartService());
            Assert.Equal(0, Client.StartService());
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.MYINFO;
            Sys.Request(req);
            // The first item of the MYINFO answer is the master's record. Its control port is
            // where clients connect.
            Port = ((MasterServer)req.m_lstData[0]).m_NetworkInfo.m_nMasterControlPort;
            // Blocks until the storage is logged in, so every test starts with the link up.
            Assert.True(StorageRun.WaitFor(() => (ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0), "the storage did not log the master in");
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

        public User Admin()
        {
            return (User)ObjectInfo(DEF_NETWORK.DEFAULT_ADMIN_UID);
        }

        /// <summary>
        /// Stops the client-facing side first and the database last.
        /// </summary>
        public void Dispose()
        {
            Client.StopService();
            Sys.StopService();
            Remote.StopService();
            DBManager.GetInstance().StopService();
            Storage.Dispose();
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "MasterPort", m_strOldMasterPort);
        }
    }

    /// <summary>
    /// One Master is shared by every test in the "master" collection, and xUnit runs those tests
    /// one after another.
    /// </summary>
    [CollectionDefinition("master")]
    public class MasterCollection : ICollectionFixture<Master> { }

    /// <summary>A DataMan client of the master; keeps the answers it gets.</summary>
    public class Client : IDisposable
    {
        private static int s_nGroup = 100;
        /// <summary>
        /// Response and Event callbacks are filtered by group, so each Client needs its own. The
        /// first Client gets 101, the next 102.
        /// </summary>
        public int Group = Interlocked.Increment(ref s_nGroup);
        public global::DataMan.DataMan Dm = new global::DataMan.DataMan();
        private List<DeviceEventArgs> m_lstResponse = new List<DeviceEventArgs>();
        private List<DeviceEventArgs> m_lstEvent = new List<DeviceEventArgs>();

        public Client()
        {
            // Both lists use m_lstResponse as lock and pulse target, so one Wait serves responses
            // and events.
            Dm.Response += (g, s, e) => { if (g == Group) lock (m_lstResponse) { m_lstResponse.Add(e); Monitor.PulseAll(m_lstResponse); } };
            Dm.Event += (g, s, e) => { if (g == Group) lock (m_lstResponse) { m_lstEvent.Add(e); Monitor.PulseAll(m_lstResponse); } };
        }

        public DeviceEventArgs Connect(string user, string password)
        {
            Dm.Connect(Group, "127.0.0.1", Master.Port, user, password, VNPE_MODE.MODE_NET_SETUP, ConnectType.Connect);
            // Waits for any of the three final codes, so a refusal comes back at once instead of
            // timing out.
            return WaitResponse(e => e.ResponseCode == ResponseCode.Authenticate_OK || e.ResponseCode == ResponseCode.Authenticate_Failed || e.ResponseCode == ResponseCode.Connect_Failed);
        }

        public DeviceEventArgs WaitResponse(Func<DeviceEventArgs, bool> match)
        {
            return Wait(m_lstResponse, match);
        }

        public DeviceEventArgs WaitEvent(Func<DeviceEventArgs, bool> match)
        {
            return Wait(m_lstEvent, match);
        }

        private DeviceEventArgs Wait(List<DeviceEventArgs> list, Func<DeviceEventArgs, bool> match)
        {
            // Bounded at 30 seconds; returns null on timeout.
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            lock (m_lstResponse)
            {
                while (true)
                {
                    // Matches are not removed, so a later wait also finds an answer that arrived
                    // earlier.
                    DeviceEventArgs e = list.FirstOrDefault(match);
                    if (e != null)
                        return e;
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return null;
                    // Releases the lock while waiting; the handlers pulse on every new item.
                    Monitor.Wait(m_lstResponse, left);
                }
            }
        }

        public void Dispose()
        {
            // Disconnects only this client's group.
            Dm.Disconnect(Group);
        }
    }

    [Collection("master")]
    public class MstrClientManTests
    {
        private readonly Master m;
        public MstrClientManTests(Master master) { m = master; }

        [Fact]
        public void LoginNeedsLicenceThenGetsObjectList()
        {
            User admin = m.Admin();
            // An expired licence refuses the login with InvalidLicense even when the credentials
            // are right.
            m.Licence(EVENT_TYPE.DEVICE_LICENSE_EXPIRED);
            using (Client c = new Client())
            {
                DeviceEventArgs e = c.Connect(admin.m_strName, admin.m_strPassword);
                Assert.Equal(ResponseCode.Authenticate_Failed, e.ResponseCode);
                Assert.Equal(Description.InvalidLicense, e.Description);
            }

            // A changed licence lifts the refusal.
            m.Licence(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            using (Client c = new Client())
            {
                Assert.Equal(ResponseCode.Authenticate_OK, c.Connect(admin.m_strName, admin.m_strPassword).ResponseCode);
                c.Dm.RequestObjectList(c.Group, global::DataMan.Seq.Increment());
                DeviceEventArgs list = c.WaitResponse(e => e.ResponseCode == ResponseCode.ObjectList_OK);
                Assert.NotNull(list);
                Assert.Contains(c.Dm.GetAllObjects(c.Group), o => o is VNP_NVR && o.uid == DEF_NETWORK.LOCAL_STORAGE_UID);
            }
        }

        private Client LoggedIn()
        {
            // Another test may have left the licence expired.
            m.Licence(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            User admin = m.Admin();
            Client c = new Client();
            Assert.Equal(ResponseCode.Authenticate_OK, c.Connect(admin.m_strName, admin.m_strPassword).ResponseCode);
            return c;
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            m.Licence(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            User admin = m.Admin();
            using (Client c = new Client())
            {
                DeviceEventArgs e = c.Connect(admin.m_strName, admin.m_strPassword + "x");
                Assert.Equal(ResponseCode.Authenticate_Failed, e.ResponseCode);
                Assert.Equal(Description.PasswordInvalid, e.Description);
            }
        }

        [Fact]
        public void CameraCreatedByOneClientIsAnsweredAndReachesAnother()
        {
            using (Client a = LoggedIn())
            using (Client b = LoggedIn())
            {
                VNP_CAMERA cam = new VNP_CAMERA();
                cam.type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA;
                cam.name = Encoding.UTF8.GetBytes("cam-from-client");
                cam.parent_p_uid = DEF_NETWORK.LOCAL_STORAGE_UID;
                // Ten bytes from a fresh Guid, so each run creates a distinct object.
                cam.oid = Guid.NewGuid().ToByteArray().Take(10).ToArray();
                a.Dm.RequestCreateObject(a.Group, cam, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA);

                // The storage took it first; its answer reaches the creator.
                Assert.NotNull(a.WaitResponse(e => e.ResponseCode == ResponseCode.CreateObject_OK));
                Assert.NotNull(b.WaitEvent(e => e.EventCode == EventCode.ObjectEvent
                    && ((List<VNP_BASE_UNIT>)e.Data).Any(o => o is VNP_CAMERA && Encoding.UTF8.GetString(o.name) == "cam-from-client")));
                Assert.Contains(b.Dm.GetAllCameras(b.Group), o => Encoding.UTF8.GetString(o.name) == "cam-from-client");
            }
        }

        [Fact]
        public void PasswordQueryAnswersTheUsersPassword()
        {
            User admin = m.Admin();
            using (Client c = LoggedIn())
            {
                c.Dm.RequestMetadata(c.Group, admin.m_strName, Master.Port);
                DeviceEventArgs e = c.WaitResponse(r => r.ResponseCode == ResponseCode.GetPassword_OK || r.ResponseCode == ResponseCode.GetPassword_Failed);
                Assert.Equal(ResponseCode.GetPassword_OK, e.ResponseCode);
                Assert.Equal(admin.m_strPassword, e.Data);
            }
        }

        [Fact]
        public void SilentSessionIsDropped()
        {
            using (TcpClient tcp = new TcpClient())
            {
                tcp.Connect(IPAddress.Loopback, Master.Port);
                // One heartbeat (a bare VNP command header), then nothing more.
                byte[] header = new byte[38];
                header[0] = (byte)'V'; header[1] = (byte)'N'; header[2] = (byte)'P';
                header[4] = 1;
                header[14] = (byte)VNPE_COMMAND_ID.CMD_HEARTBEAT;
                header[34] = 1;
                NetworkStream ns = tcp.GetStream();
                ns.Write(header, 0, header.Length);
                // The master answers the heartbeat with a header of the same length.
                Assert.Equal(38, ReadFully(ns, new byte[38]));

                // The server closes the connection once the heartbeats stop; a generous bound.
                tcp.ReceiveTimeout = 180000;
                Assert.Equal(0, ns.Read(new byte[1], 0, 1));
            }
        }

        private static int ReadFully(NetworkStream ns, byte[] buffer)
        {
            int n = 0, r;
            // Read may return fewer bytes than asked. The loop also stops at 0, so the count can
            // come back short.
            while (n < buffer.Length && (r = ns.Read(buffer, n, buffer.Length - n)) > 0)
                n += r;
            return n;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DllDBMan;
using DllMstrClientMan;
using DllMstrSysMan;
using DllStrgClientMan;
using NiwLib.NiwInfo;
using Xunit;

namespace CGI.Tests
{
    /// <summary>
    /// Stands in for the master–storage link: answers what the system manager hands to the storage
    /// with success, as the remote manager hands a storage reply back.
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

    /// <summary>
    /// The storage's client port, which every DataMan session logs in to after the master (a refused storage drops
    /// the master link too): the storage's client manager (021) as the storage runs it, its system manager stood in
    /// for. A login is checked against the master's users, as the storage checks it against the users the master
    /// sends it; nothing else is served here (recordings and PTZ need the storage service itself).
    /// </summary>
    public class StorageClientSide : BaseMan
    {
        class Sink : IManInputSink
        {
            StorageClientSide m_Owner;
            public Sink(StorageClientSide owner) { m_Owner = owner; m_nDestManType = MAN_TYPE.MAN_CMA_NETWORK; }
            public override int Request(RequestObj ReqObj) { return m_Owner.Request(ReqObj); }
        }

        Sink m_Sink;
        Func<string, User> m_FindUser;

        public StorageClientSide(Func<string, User> findUser)
        {
            m_FindUser = findUser;
            m_Sink = new Sink(this);
            m_Sink.AcceptInput(StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_SYSTEM));
            StrgClientMan.GetInstance().StartService();
        }

        public override int Request(RequestObj ReqObj)
        {
            MAN_TYPE man = MAN_TYPE.NONE;
            uint seq = 0;
            ReqObj.PopRequestor(ref man, ref seq);
            ReqObj.m_nResCode = RES_CODE.RESULT_UNDEFINED_REQUEST;
            if (ReqObj.m_nCommand == REQ_TYPE.C_REQ_TYPE_CHECK_ID)
            {
                User login = (User)ReqObj.m_lstData[0];
                User user = m_FindUser(login.m_strName);
                ReqObj.m_nResCode = user == null ? RES_CODE.NO_SUCH_USER_NAME : user.m_strPassword == login.m_strPassword ? RES_CODE.RES_OK : RES_CODE.INVALID_PWD_RES;
                if (user != null)
                    login.m_nUID = user.m_nUID;
            }
            return m_Sink.OnResponse(ReqObj);
        }

        public override int StopService()
        {
            return StrgClientMan.GetInstance().StopService();
        }
    }

    /// <summary>
    /// The master's managers in this process, wired as 017 SystemControl.Init wires them, on a fresh DB; the
    /// licence-valid call is made here (the HASP stand-in never has a key). The storage's part is stood in for: it
    /// reports in, a device with one activated camera is connected, its client port takes logins. Then the CGI host
    /// is started with the master's port in Config/NiwInfo.ini, where the page reads it.
    /// </summary>
    public class Master : IDisposable
    {
        public MstrSysManager Sys = MstrSysManager.GetInstance();
        public MstrClientMan Client = MstrClientMan.GetInstance();
        public StorageSink Storage = new StorageSink();
        public int Port;
        public User Admin;
        public Device Device;
        public Camera Camera;
        public StorageClientSide StorageClients;
        public CgiHost Web;
        private string m_strOldMasterPort = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "MasterPort");

        public Master()
        {
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "cgi_" + Guid.NewGuid().ToString("N"))).FullName;
            Sys.AcceptInput(Client.GetInput(MAN_TYPE.MAN_SYS));
            Storage.AcceptInput(Sys.GetInput(MAN_TYPE.MAN_MSTR_REMOTE));
            DBManager.GetInstance().AcceptInput(Sys.GetInput(MAN_TYPE.MAN_DB));
            DBManager.GetInstance().DBName = "NIW_DB";
            Assert.Equal(0, DBManager.GetInstance().StartServiceEx(Path.Combine(Environment.CurrentDirectory, "NIW_DB.mdb")));
            Assert.Equal(0, Sys.StartService());
            ConnectStorage();
            Assert.Equal(0, Client.StartService());

            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.MYINFO;
            Sys.Request(req);
            Port = ((MasterServer)req.m_lstData[0]).m_NetworkInfo.m_nMasterControlPort;

            Licence(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            Admin = (User)ObjectInfo(DEF_NETWORK.DEFAULT_ADMIN_UID);
            Device = (Device)Create(new Device { m_strName = "cgi-dev1", m_nType = UNIT_TYPE.IPCAM, m_nParentPID = DEF_NETWORK.LOCAL_STORAGE_UID, m_strAddress = "127.0.0.1", m_byteOID = NewOID() });
            Camera = (Camera)Create(new Camera { m_strName = "cgi-cam1", m_nType = UNIT_TYPE.CAMERA, m_nParentPID = Device.m_nUID, m_bActivated = 1, m_nActivationIndex = 1, m_byteOID = NewOID() });
            ConnectStorage();   // the storage reports in again: its activated cameras are counted anew
            ConnectDevice();

            StorageClients = new StorageClientSide(name => GetUsers().FirstOrDefault(u => u.m_strName == name));
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "MasterPort", Port.ToString());
            Web = new CgiHost();
        }

        /// <summary>The local storage reports in (with its model and version), as the remote manager announces it.</summary>
        private void ConnectStorage()
        {
            StorageServer storage = ((StorageServer)ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID)).Copy();
            storage.m_strModel = "SNS-SF064";
            storage.m_strVersion = "NVR_1.36.0";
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

        public System.Collections.Generic.IEnumerable<User> GetUsers()
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.GET;
            req.m_nSubCommand = SUB_REQ_TYPE.UNIT;
            Sys.Request(req);
            return req.m_lstData.OfType<User>().Where(u => u.m_nType == UNIT_TYPE.USER);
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

        private static byte[] NewOID() { return Guid.NewGuid().ToByteArray().Take(10).ToArray(); }

        private Unit Create(Unit unit)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.CREATE_OBJECT;
            req.m_nSubCommand = SUB_REQ_TYPE.UNIT;
            req.m_lstData.Add(unit);
            Sys.Request(req);
            Assert.Equal(RES_CODE.SUCCESS, req.m_nResCode);
            return (Unit)req.m_lstData[0];
        }

        /// <summary>The storage has connected the device and its camera, as it reports that.</summary>
        private void ConnectDevice()
        {
            using (EventObj evt = new EventObj())
            {
                evt.m_nCommand = EVENT_TYPE.CONNECT_DEVICE;
                evt.m_nUID = Device.m_nUID;
                evt.m_lstData.Add(((Device)ObjectInfo(Device.m_nUID)).Copy());
                evt.m_lstData.Add(((Camera)ObjectInfo(Camera.m_nUID)).Copy());
                Sys.OnEvent(evt);
            }
        }

        public void Dispose()
        {
            Web.Dispose();
            StorageClients.StopService();
            Client.StopService();
            Sys.StopService();
            DBManager.GetInstance().StopService();
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "MasterPort", m_strOldMasterPort);
        }
    }

    [CollectionDefinition("master")]
    public class MasterCollection : ICollectionFixture<Master> { }
}

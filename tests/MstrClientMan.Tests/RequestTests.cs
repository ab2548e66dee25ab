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
using Tests.Shared;
using Xunit;

namespace MstrClientMan.Tests
{
    /// <summary>The requests DataMan sends the master, through the client manager's RequestManager.</summary>
    [Collection("master")]
    public partial class RequestTests
    {
        /// <summary>
        /// The master fixture is shared by every test in the "master" collection, so objects and
        /// sessions from earlier tests may still be there.
        /// </summary>
        private readonly Master m;
        public RequestTests(Master master) { m = master; }

        /// <summary>Answers of one DataMan client, each taken once.</summary>
        private class Answers
        {
            private readonly List<DeviceEventArgs> m_lst = new List<DeviceEventArgs>();
            public readonly Client C;

            public Answers(Client c)
            {
                C = c;
                // Only answers for this client's group are kept; PulseAll wakes a Take waiting on
                // the list.
                c.Dm.Response += (g, s, e) => { if (g == c.Group) lock (m_lst) { m_lst.Add(e); Monitor.PulseAll(m_lst); } };
            }

            public DeviceEventArgs Take(Func<DeviceEventArgs, bool> match, int seconds = 30)
            {
                return StorageRun.Take(m_lst, match, seconds);
            }

            /// <summary>The session is still up: a request after it is answered, and no disconnect came.</summary>
            public void StillLoggedIn()
            {
                // If the session had dropped, this request would get no answer within Take's 30
                // seconds.
                C.Dm.RequestGetTimeZoneInformation(C.Group);
                Assert.NotNull(Take(e => e.ResponseCode == ResponseCode.TimezoneInfo_OK));
                Assert.Null(Take(e => e.ResponseCode == ResponseCode.Disconnect_OK, 0));
            }

            /// <summary>
            /// Once DataMan has the object list it connects the storage, and while it finds none it
            /// drops its master session now and then: a request lost with the session is sent again.
            /// </summary>
            public DeviceEventArgs Ask(Action<Client> send, Func<DeviceEventArgs, bool> match)
            {
                // Up to 8 sends at 10 seconds each, so about 80 seconds before giving up; callers
                // read the answer at once, so a null fails the test there.
                for (int i = 0; i < 8; i++)
                {
                    send(C);
                    DeviceEventArgs e = Take(match, 10);
                    if (e != null)
                        return e;
                }
                return null;
            }
        }

        /// <summary>A client logged in behind the licence (a licence change drops the sessions: once per test).</summary>
        private Answers LoggedIn(bool licence = true)
        {
            // A licence change drops every session, so only the first login in a test passes it;
            // later ones pass false or they would log the first out.
            if (licence)
                m.Licence(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            User admin = m.Admin();
            Client c = new Client();
            Answers a = new Answers(c);
            Assert.Equal(ResponseCode.Authenticate_OK, c.Connect(admin.m_strName, admin.m_strPassword).ResponseCode);
            return a;
        }

        /// <summary>A client with the object list (the storage unit the config and disk requests name).</summary>
        private Answers WithObjectList(bool licence = true)
        {
            Answers a = LoggedIn(licence);
            Assert.NotNull(a.Ask(c => c.Dm.RequestObjectList(c.Group, global::DataMan.Seq.Increment()), e => e.ResponseCode == ResponseCode.ObjectList_OK));
            return a;
        }

        /// <summary>
        /// Trailing NULs are trimmed so names from the wire compare with plain strings.
        /// </summary>
        private static string Name(VNP_BASE_UNIT o) { return Encoding.UTF8.GetString(o.name).TrimEnd('\0'); }

        private static List<Unit> Db(QUERY_MODE mode)
        {
            RequestDBObj req = new RequestDBObj();
            req.m_nQryMode = mode;
            DBManager.GetInstance().Request(req);
            return req.m_lstData.OfType<Unit>().ToList();
        }

        private static Func<DeviceEventArgs, bool> Is(ResponseCode ok, ResponseCode failed, string name = null)
        {
            // With a name, only an answer whose object list holds that name matches, so answers to
            // other creates are passed over; without one, any ok or failed answer does.
            return e => (e.ResponseCode == ok || e.ResponseCode == failed)
                && (name == null || e.Data is List<VNP_BASE_UNIT> && ((List<VNP_BASE_UNIT>)e.Data).Any(o => Name(o) == name));
        }

        /// <summary>
        /// Create, modify and delete of one object kind by client a: a gets each _OK, the DB holds
        /// the change, b's object list follows through the events. created runs on the new object.
        /// </summary>
        private void CreateModifyDelete(Answers a, Client b, VNP_BASE_UNIT obj, byte sub, QUERY_MODE dbMode, Action<uint> created = null)
        {
            string name = Name(obj);
            // The failed code is matched too, so a refusal is seen at once instead of after every
            // resend.
            DeviceEventArgs answer = a.Ask(c => c.Dm.RequestCreateObject(c.Group, obj, sub), Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, name));
            Assert.Equal(ResponseCode.CreateObject_OK, answer.ResponseCode);
            uint uid = ((List<VNP_BASE_UNIT>)answer.Data).First(o => Name(o) == name).uid;
            Assert.Contains(Db(dbMode), u => u.m_nUID == uid && u.m_strName == name);
            // b gets no answers, only events; it waits until its own object list shows the new
            // object.
            Assert.NotNull(b.WaitEvent(e => b.Dm.GetAllObjects(b.Group).Any(o => o.uid == uid && o.type == obj.type && Name(o) == name)));
            if (created != null)
                created(uid);

            // The change and delete name the object by uid, so the created uid is set first; the
            // new name is e.g. "dev-crud-2".
            obj.uid = uid;
            obj.name = Encoding.UTF8.GetBytes(name + "-2");
            Assert.Equal(ResponseCode.ChangeObject_OK, a.Ask(c => c.Dm.RequestChangeObject(c.Group, obj, sub), Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
            Assert.Contains(Db(dbMode), u => u.m_nUID == uid && u.m_strName == name + "-2");
            Assert.NotNull(b.WaitEvent(e => b.Dm.GetAllObjects(b.Group).Any(o => o.uid == uid && Name(o) == name + "-2")));

            Assert.Equal(ResponseCode.DeleteObject_OK, a.Ask(c => c.Dm.RequestDeleteObject(c.Group, obj, sub), Is(ResponseCode.DeleteObject_OK, ResponseCode.DeleteObject_Failed)).ResponseCode);
            Assert.DoesNotContain(Db(dbMode), u => u.m_nUID == uid);
            // The object counts as gone when b has no entry of that uid and type.
            Assert.NotNull(b.WaitEvent(e => !b.Dm.GetAllObjects(b.Group).Any(o => o.uid == uid && o.type == obj.type)));
        }

        /// <summary>Client a holds the whole object list (a camera delete leaves the other kinds in it).</summary>
        [Fact]
        public void DeviceAndCameraCreatedChangedAndDeleted()
        {
            Answers a = WithObjectList();
            using (a.C)
            using (Client b = LoggedIn(false).C)
            {
                VNP_DEVICE device = new VNP_DEVICE();
                device.type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ENCODER;
                device.name = Encoding.UTF8.GetBytes("dev-crud");
                device.parent_p_uid = DEF_NETWORK.LOCAL_STORAGE_UID;
                CreateModifyDelete(a, b, device, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE, QUERY_MODE.QM_SELECT_EVENT_SERVER_LIST,
                    // A device without an address: the storage's connect fails and its answer reaches the caller.
                    uid => Assert.Equal(ResponseCode.DeviceConnection_Failed, a.Ask(c => c.Dm.RequestDeviceConnection(c.Group, uid),
                        Is(ResponseCode.DeviceConnection_OK, ResponseCode.DeviceConnection_Failed)).ResponseCode));

                VNP_CAMERA cam = new VNP_CAMERA();
                cam.type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA;
                cam.name = Encoding.UTF8.GetBytes("cam-crud");
                cam.parent_p_uid = DEF_NETWORK.LOCAL_STORAGE_UID;
                // Ten bytes of a new Guid give each test camera an oid of its own.
                cam.oid = Guid.NewGuid().ToByteArray().Take(10).ToArray();
                CreateModifyDelete(a, b, cam, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA, QUERY_MODE.QM_SELECT_CAMERA_LIST);
            }
        }

        [Fact]
        public void UserAndGroupCreatedChangedAndDeleted()
        {
            Answers a = LoggedIn();
            using (a.C)
            using (Client b = LoggedIn(false).C)
            {
                VNP_USER group = new VNP_USER { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER_GROUP, name = Encoding.UTF8.GetBytes("group-crud"), email = "", phone = "" };
                CreateModifyDelete(a, b, group, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP, QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST);

                VNP_USER user = new VNP_USER { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER, name = Encoding.UTF8.GetBytes("user-crud"), email = "", phone = "",
                    password = Encoding.UTF8.GetBytes("pw-1"), parent_l_uid = DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID };
                CreateModifyDelete(a, b, user, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_USER, QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST);
            }
        }

        [Fact]
        public void UnknownUidFailsAndBothSessionsStayUp()
        {
            Answers a = LoggedIn();
            Answers b = LoggedIn(false);
            using (a.C)
            using (b.C)
            {
                // No object has uid 987654, so both the delete and the change must fail.
                VNP_CAMERA unknown = new VNP_CAMERA { uid = 987654, type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA };
                // Sent once with Take rather than Ask: the failure must be the answer to this one
                // request.
                a.C.Dm.RequestDeleteObject(a.C.Group, unknown, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA);
                Assert.Equal(ResponseCode.DeleteObject_Failed, a.Take(Is(ResponseCode.DeleteObject_OK, ResponseCode.DeleteObject_Failed)).ResponseCode);
                a.C.Dm.RequestChangeObject(a.C.Group, unknown, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA);
                Assert.Equal(ResponseCode.ChangeObject_Failed, a.Take(Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);

                a.StillLoggedIn();
                b.StillLoggedIn();
            }
        }

        [Fact]
        public void ConfigExportedThenImported()
        {
            Answers a = WithObjectList();
            using (a.C)
            {
                // A camera, so that each area has its sections.
                VNP_CAMERA cam = new VNP_CAMERA { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA, name = Encoding.UTF8.GetBytes("cam-cfg"),
                    parent_p_uid = DEF_NETWORK.LOCAL_STORAGE_UID, oid = Guid.NewGuid().ToByteArray().Take(10).ToArray() };
                Assert.Equal(ResponseCode.CreateObject_OK, a.Ask(c => c.Dm.RequestCreateObject(c.Group, cam, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA),
                    Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, "cam-cfg")).ResponseCode);

                // The file name as a Windows client writes it; the master keeps the export under its own folder.
                string name = "C:\\Config\\export_" + Guid.NewGuid().ToString("N") + ".cab";
                DeviceEventArgs exported = a.Ask(c => c.Dm.RequestConfigExport(c.Group, DEF_NETWORK.LOCAL_STORAGE_UID, Encoding.UTF8.GetBytes(name)),
                    Is(ResponseCode.ConfigExport_OK, ResponseCode.ConfigExport_Failed));
                Assert.Equal(ResponseCode.ConfigExport_OK, exported.ResponseCode);
                byte[] cab = (byte[])exported.Data;
                // The export answer carries the cab itself; a cabinet file starts with "MSCF".
                Assert.Equal("MSCF", Encoding.ASCII.GetString(cab, 0, 4));
                string path = Path.Combine(Path.GetTempPath(), "import_" + Guid.NewGuid().ToString("N") + ".cab");
                File.WriteAllBytes(path, cab);

                // The storage renamed after the export: the import brings the exported name back.
                string exportedName = m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_strName;
                VNP_NVR nvr = (VNP_NVR)a.C.Dm.GetObject(a.C.Group, DEF_NETWORK.LOCAL_STORAGE_UID);
                nvr.name = Encoding.UTF8.GetBytes(exportedName + "-renamed");
                Assert.Equal(ResponseCode.ChangeObject_OK, a.Ask(c => c.Dm.RequestChangeObject(c.Group, nvr, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER),
                    Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
                Assert.Equal(exportedName + "-renamed", m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_strName);
                // The storage's answer to the rename is saved too (a second event with the name): the import comes
                // after it, or that answer would bring the new name back.
                HashSet<DeviceEventArgs> renamed = new HashSet<DeviceEventArgs>();
                // A set, so an event the predicate sees more than once counts once; two distinct
                // events must carry the new name.
                Assert.NotNull(a.C.WaitEvent(e =>
                {
                    if (e.EventCode == EventCode.ObjectEvent && ((List<VNP_BASE_UNIT>)e.Data).Any(o => o is VNP_NVR && Name(o) == exportedName + "-renamed"))
                        renamed.Add(e);
                    return renamed.Count >= 2;
                }));

                // The lambda opens the file anew on each send, so a resend gets an unread stream.
                DeviceEventArgs imported = a.Ask(c => c.Dm.RequestConfigImport(c.Group, DEF_NETWORK.LOCAL_STORAGE_UID, 0x3F /* every area */, Encoding.UTF8.GetBytes(name), File.OpenRead(path)),
                    Is(ResponseCode.ConfigImport_OK, ResponseCode.ConfigImport_Failed));
                Assert.Equal(ResponseCode.ConfigImport_OK, imported.ResponseCode);
                Assert.Equal(exportedName, m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_strName);
                Assert.Contains(Db(QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST), u => u.m_nUID == DEF_NETWORK.LOCAL_STORAGE_UID && u.m_strName == exportedName);
                // The storage stays logged in.
                Assert.NotEqual(0, m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_nStatus & (int)UNIT_STATUS.CONNECTED);
            }
        }

        /// <summary>The storage's settings come with it in the object list, each under the type the client looks it up by.</summary>
        [Fact]
        public void StorageSettingsReachTheObjectList()
        {
            Answers a = WithObjectList();
            using (a.C)
            {
                foreach (VNPE_DEVICE_TYPE t in new[] { VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_RECORD_INFO, VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_NETWORK_INFO, VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DDNS_INFO,
                    VNPE_DEVICE_TYPE.VNP_OTYPE_SYSTEM_SETTING, VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_COMMON, VNPE_DEVICE_TYPE.VNP_OTYPE_NTP })
                    Assert.True(a.C.Dm.GetObject(a.C.Group, DEF_NETWORK.LOCAL_STORAGE_UID, (byte)t, 0) != null, t + " missing");
            }
        }

        /// <summary>A schedule's lines and an e-mail's receivers reach the other client (event) and the object list under the types DataMan reads.</summary>
        [Fact]
        public void ScheduleLinesAndEmailReceiversReachTheClients()
        {
            Answers a = LoggedIn();
            using (a.C)
            using (Client b = LoggedIn(false).C)
            {
                Func<VNP_BASE_UNIT, VNP_BASE_UNIT, VNPE_SUB_COMMAND_ID, uint> create = (obj, sub, cmd) =>
                {
                    // The rule and its one line or receiver go in one create list; only the rule
                    // is named, so the answer is matched by that name.
                    DeviceEventArgs answer = a.Ask(c => c.Dm.RequestCreateObject(c.Group, new List<VNP_BASE_UNIT> { obj, sub }, (byte)cmd), Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, Name(obj)));
                    Assert.Equal(ResponseCode.CreateObject_OK, answer.ResponseCode);
                    return ((List<VNP_BASE_UNIT>)answer.Data).First(o => Name(o) == Name(obj)).uid;
                };
                uint schedule = create(new VNP_SCHEDULE { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE, name = Encoding.UTF8.GetBytes("sched-lines") },
                    new VNP_SCHEDULE_LINE { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_LINE }, VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE);
                uint email = create(new VNP_EMAIL { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL, name = Encoding.UTF8.GetBytes("mail-recv") },
                    new VNP_EMAIL_RECEIVER { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER, name = Encoding.UTF8.GetBytes("to@127.0.0.1") }, VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL);
                // Both counts are checked in one wait, since b's events for the two may come in
                // either order.
                Assert.NotNull(b.WaitEvent(e => b.Dm.GetAllScheduleLines(b.Group, schedule).Count == 1 && b.Dm.GetAllEmailReceivers(b.Group, email).Count == 1));

                // d is logged in without a licence change, so a and b stay up; it has the lines
                // and receivers only from its object list.
                Answers d = WithObjectList(false);
                using (d.C)
                {
                    Assert.Single(d.C.Dm.GetAllScheduleLines(d.C.Group, schedule));
                    Assert.Single(d.C.Dm.GetAllEmailReceivers(d.C.Group, email));
                }
            }
        }

        [Fact]
        public void LogSearchCapacityQueryNtpServerAndEmailTest()
        {
            Answers a = WithObjectList();
            using (a.C)
            {
                // Unix seconds now; the search spans one day (86400 seconds) on each side.
                int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                DeviceEventArgs logs = a.Ask(c => c.Dm.RequestLogSearch(c.Group, DEF_NETWORK.LOCAL_STORAGE_UID, now - 86400, now + 86400, (int)LOG_FILTER_TYPE.ALL),
                    Is(ResponseCode.LogSearch_OK, ResponseCode.LogSearch_Failed));
                Assert.Equal(ResponseCode.LogSearch_OK, logs.ResponseCode);
                Assert.IsType<List<VNP_LOG_ITEM>>(logs.Data);

                // NTP start and stop are both answered with the sync-time codes.
                Assert.Equal(ResponseCode.SyncSystemTime_OK, a.Ask(c => c.Dm.RequestNtpServerStart(c.Group), Is(ResponseCode.SyncSystemTime_OK, ResponseCode.SyncSystemTime_Failed)).ResponseCode);
                Assert.Equal(ResponseCode.SyncSystemTime_OK, a.Ask(c => c.Dm.RequestNtpServerStop(c.Group), Is(ResponseCode.SyncSystemTime_OK, ResponseCode.SyncSystemTime_Failed)).ResponseCode);

                // The storage sends the test mail to the rule's SMTP server (a listener here that takes one mail).
                TcpListener smtp = new TcpListener(IPAddress.Loopback, 0);
                smtp.Start();
                StringBuilder session = new StringBuilder();
                // A background thread, so a session that never ends does not keep the test process
                // alive.
                Thread server = new Thread(() =>
                {
                    using (TcpClient tcp = smtp.AcceptTcpClient())
                    {
                        StreamReader reader = new StreamReader(tcp.GetStream());
                        StreamWriter writer = new StreamWriter(tcp.GetStream()) { NewLine = "\r\n", AutoFlush = true };
                        writer.WriteLine("220 localhost");
                        bool data = false;
                        // Every line, commands and mail body alike, is appended to session after
                        // it is handled.
                        for (string line; (line = reader.ReadLine()) != null; session.AppendLine(line))
                        {
                            // Inside DATA the body gets no replies until the lone "." that ends
                            // it; that dot is then answered "250 ok".
                            if (data && line != ".")
                                continue;
                            data = line == "DATA";
                            writer.WriteLine(data ? "354 go ahead" : line == "QUIT" ? "221 bye" : "250 ok");
                        }
                    }
                }) { IsBackground = true };
                server.Start();
                // smtp_port is the port the system picked for the listener, which was opened on
                // port 0.
                VNP_EMAIL email = new VNP_EMAIL { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL, name = Encoding.UTF8.GetBytes("mail-test"),
                    sender_server = Encoding.UTF8.GetBytes("127.0.0.1"), smtp_port = (ushort)((IPEndPoint)smtp.LocalEndpoint).Port, sender_address = Encoding.UTF8.GetBytes("nvr@localhost") };
                VNP_EMAIL_RECEIVER to = new VNP_EMAIL_RECEIVER { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER, name = Encoding.UTF8.GetBytes("guard"), receiver_address = Encoding.UTF8.GetBytes("guard@localhost") };
                Assert.Equal(ResponseCode.TestEmail_OK, a.Ask(c => c.Dm.RequestTestEmail(c.Group, new List<VNP_BASE_UNIT> { email, to }), Is(ResponseCode.TestEmail_OK, ResponseCode.TestEmail_Failed)).ResponseCode);
                // The session is read only after the thread has ended or 10 seconds have passed;
                // Stop then closes the listening socket.
                server.Join(10000);
                smtp.Stop();
                Assert.Contains("RCPT TO:<guard@localhost>", session.ToString());
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using Mono.Data.Sqlite;
using Xunit;

namespace MstrClientMan.Tests
{
    public partial class RequestTests
    {
        [Fact]
        public void ScheduleHolidayAndEmailCreatedChangedAndDeleted()
        {
            // a logs in behind the licence change and b after it without one, so b's login leaves
            // a's session up.
            Answers a = LoggedIn();
            using (a.C)
            using (Client b = LoggedIn(false).C)
            {
                CreateModifyDelete(a, b, new VNP_SCHEDULE { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE, name = Encoding.UTF8.GetBytes("sched-crud") },
                    (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE, QUERY_MODE.QM_SELECT_SCHEDULE_LIST);
                // What the client sets is kept: the holiday's date, the rule's SMTP login.
                CreateModifyDelete(a, b, new VNP_HOLIDAY { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_HOLIDAY, name = Encoding.UTF8.GetBytes("holiday-crud"), date = 1767225600 },
                    (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_HOLIDAY, QUERY_MODE.QM_SELECT_HOLIDAY_LIST,
                    uid => Assert.Equal(1767225600, NVRUtil.ConvertDateTimeToTimeT(Db(QUERY_MODE.QM_SELECT_HOLIDAY_LIST).OfType<Holiday>().Single(h => h.m_nUID == uid).m_tDate)));
                CreateModifyDelete(a, b, new VNP_EMAIL { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL, name = Encoding.UTF8.GetBytes("mail-crud"), sender_id = Encoding.UTF8.GetBytes("smtp-login") },
                    (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL, QUERY_MODE.QM_SELECT_EMAIL_LIST,
                    uid => Assert.Equal("smtp-login", Db(QUERY_MODE.QM_SELECT_EMAIL_LIST).OfType<Email>().Single(e => e.m_nUID == uid).m_strSenderID));
            }
        }

        /// <summary>A backup schedule's delete reaches the other client; a user group's delete takes its camera rights along.</summary>
        [Fact]
        public void BackupScheduleAndUserGroupDeletesReachTheOtherClientAndTheDB()
        {
            Answers a = LoggedIn();
            using (a.C)
            using (Client b = LoggedIn(false).C)
            {
                // Returns the uid the answer gives for the object of that name; the name filter
                // keeps another object's create answer from being taken.
                Func<VNP_BASE_UNIT, byte, uint> create = (obj, sub) => ((List<VNP_BASE_UNIT>)a.Ask(c => c.Dm.RequestCreateObject(c.Group, obj, sub),
                    Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, Name(obj))).Data).First(o => Name(o) == Name(obj)).uid;
                Action<VNP_BASE_UNIT, byte> delete = (obj, sub) =>
                {
                    Assert.Equal(ResponseCode.DeleteObject_OK, a.Ask(c => c.Dm.RequestDeleteObject(c.Group, obj, sub), Is(ResponseCode.DeleteObject_OK, ResponseCode.DeleteObject_Failed)).ResponseCode);
                    // b only gets events, so the delete is seen once b's list has no object of
                    // that uid and type left.
                    Assert.NotNull(b.WaitEvent(e => !b.Dm.GetAllObjects(b.Group).Any(o => o.uid == obj.uid && o.type == obj.type)));
                };

                VNP_BACKUP_SCHEDULE backup = new VNP_BACKUP_SCHEDULE { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_SCHEDULE, name = Encoding.UTF8.GetBytes("backup-del"), path = Encoding.UTF8.GetBytes("backups") };
                backup.uid = create(backup, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_SCHEDULE);
                Assert.Equal("backups", Db(QUERY_MODE.QM_SELECT_BACKUP_SCHEDULE_LIST).OfType<BackupSchedule>().Single(s => s.m_nUID == backup.uid).m_strPath);
                // b must hold the backup before the delete, or its absence afterwards would prove
                // nothing.
                Assert.NotNull(b.WaitEvent(e => b.Dm.GetAllObjects(b.Group).Any(o => o.uid == backup.uid && o.type == backup.type)));
                delete(backup, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_SCHEDULE);

                VNP_CAMERA cam = new VNP_CAMERA { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA, name = Encoding.UTF8.GetBytes("cam-ug"),
                    parent_p_uid = DEF_NETWORK.LOCAL_STORAGE_UID, oid = Guid.NewGuid().ToByteArray().Take(10).ToArray() };
                VNP_USER group = new VNP_USER { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER_GROUP, name = Encoding.UTF8.GetBytes("group-cam-del"), email = "", phone = "" };
                group.uid = create(group, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP);
                // The group's rights are camera uids, here the one camera created for this.
                List<uint> rights = new List<uint> { create(cam, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA) };
                Assert.Equal(ResponseCode.ChangeObject_OK, a.Ask(c => c.Dm.RequestChangeUserGroup(c.Group, group, rights), Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
                // One row per camera right in UserGroupCamera; the group's delete below must take
                // it along.
                Assert.Equal(1, UserGroupCameraRows(group.uid));
                delete(group, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP);
                Assert.Equal(0, UserGroupCameraRows(group.uid));
            }
        }

        private long UserGroupCameraRows(uint group)
        {
            // The count is read from the DB file itself, through a connection of its own that is
            // closed after each call.
            using (SqliteConnection db = new SqliteConnection("Data Source=" + m.DbPath + ";Version=3;"))
            using (SqliteCommand cmd = new SqliteCommand("SELECT COUNT(*) FROM [UserGroupCamera] WHERE [UserGroupUID] = @uid", db))
            {
                db.Open();
                cmd.Parameters.AddWithValue("@uid", group);
                // SQLite's COUNT(*) comes back as a 64-bit integer, hence the cast to long.
                return (long)cmd.ExecuteScalar();
            }
        }

        /// <summary>An e-mail rule keeps its receiver and camera: in the DB and in a later client's object list.</summary>
        [Fact]
        public void EmailKeepsReceiverAndCamera()
        {
            Answers a = LoggedIn();
            using (a.C)
            {
                VNP_BASE_UNIT email = new VNP_EMAIL { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL, name = Encoding.UTF8.GetBytes("mail-keep") };
                VNP_BASE_UNIT receiver = new VNP_EMAIL_RECEIVER { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER, receiver_address = Encoding.UTF8.GetBytes("keep@127.0.0.1") };
                VNP_BASE_UNIT camera = new VNP_EMAIL_CAMERA { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA, camera_uid = 4243, email_event_type = 2 };
                // The receiver and the camera go in one create list with their rule; only the rule
                // has a name, so the answer is matched by it.
                DeviceEventArgs answer = a.Ask(c => c.Dm.RequestCreateObject(c.Group, new List<VNP_BASE_UNIT> { email, receiver, camera }, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL),
                    Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, "mail-keep"));
                Assert.Equal(ResponseCode.CreateObject_OK, answer.ResponseCode);
                uint uid = ((List<VNP_BASE_UNIT>)answer.Data).First(o => Name(o) == "mail-keep").uid;

                Email stored = Db(QUERY_MODE.QM_SELECT_EMAIL_LIST).OfType<Email>().Single(e => e.m_nUID == uid);
                Assert.Equal("keep@127.0.0.1", Assert.Single(stored.m_lstReceiver).m_strAddress);
                Camera watched = Assert.Single(stored.m_lstCamera);
                Assert.Equal(4243u, watched.m_nUID);
                Assert.Equal(2, (int)watched.m_EmailEventType);

                // A later client, logged in without a licence change so a stays up, sees them only
                // through the object list it fetches.
                Answers d = WithObjectList(false);
                using (d.C)
                {
                    Assert.Equal("keep@127.0.0.1", Encoding.UTF8.GetString(((VNP_EMAIL_RECEIVER)Assert.Single(d.C.Dm.GetAllEmailReceivers(d.C.Group, uid))).receiver_address));
                    Assert.Equal(4243u, ((VNP_EMAIL_CAMERA)Assert.Single(d.C.Dm.GetAllEmailCameras(d.C.Group, uid))).camera_uid);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CommonLib;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using NiwLib.NiwInfo;
using Tests.Shared;
using Xunit;

namespace MstrClientMan.Tests
{
    public partial class RequestTests
    {
        /// <summary>
        /// A changes each kind of storage setting (its setting object with one value changed, sent with the storage as
        /// DataMan sends it), then renames the storage: answered, kept in the master's and the storage's database, seen
        /// in B's list. An answer lost with the link to the storage fails the change; the link is up at the end.
        /// </summary>
        [Fact]
        public void StorageSettingsAndNameReachBothDatabasesAndTheOtherClient()
        {
            Answers a = WithObjectList();
            Answers b = WithObjectList(false);
            using (a.C)
            using (b.C)
            {
                uint uid = DEF_NETWORK.LOCAL_STORAGE_UID;
                // Each row gives the sub-command, the setting type, the DataMan field, the
                // storage's DB column and the master's matching value.
                foreach (var k in new[] {
                    new { Sub = VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_RECORD, Type = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_RECORD_INFO, Field = "rec_autodel_duration", Column = "AutoRemoveDay", Master = (Func<StorageServer, long>)(s => s.m_RecordInfo.m_nAutoRemoveDay) },
                    new { Sub = VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_NETWORK, Type = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_NETWORK_INFO, Field = "multicast_port", Column = "MulticastPort", Master = (Func<StorageServer, long>)(s => s.m_NetworkInfo.m_nMulticastPort) },
                    new { Sub = VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DDNS, Type = VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DDNS_INFO, Field = "ddns_update_duration", Column = "DDNSUpdateDuration", Master = (Func<StorageServer, long>)(s => s.m_DDNSInfo.m_nUpdateDuration) },
                    new { Sub = VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_SETTING, Type = VNPE_DEVICE_TYPE.VNP_OTYPE_SYSTEM_SETTING, Field = "save_log_duration", Column = "LogDuration", Master = (Func<StorageServer, long>)(s => s.m_SystemCfg.m_nLogDuration) },
                    new { Sub = VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_COMMON, Type = VNPE_DEVICE_TYPE.VNP_OTYPE_BACKUP_COMMON, Field = "autodel_duration", Column = "SBAutoRemoveDay", Master = (Func<StorageServer, long>)(s => s.m_BackupInfo.m_nAutoRemoveDay) },
                    new { Sub = VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP, Type = VNPE_DEVICE_TYPE.VNP_OTYPE_NTP, Field = "cycle_sec", Column = "NTPCycle", Master = (Func<StorageServer, long>)(s => s.m_NTPInfo.m_nCycle) } })
                {
                    // The setting as client A holds it.
                    VNP_BASE_UNIT setting = a.C.Dm.GetObject(a.C.Group, uid, (byte)k.Type, 0);
                    FieldInfo field = setting.GetType().GetField(k.Field);
                    // Adding 3 makes the value differ from what is held, e.g. 30 becomes 33.
                    // ChangeType converts back to the field's own integer type and throws if the
                    // sum does not fit.
                    long value = Convert.ToInt64(field.GetValue(setting)) + 3;
                    field.SetValue(setting, Convert.ChangeType(value, field.FieldType));
                    Assert.Equal(ResponseCode.ChangeObject_OK, a.Ask(c => c.Dm.RequestChangeObject(c.Group, setting, (byte)k.Sub), Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
                    // The master's database must already hold the value when the answer arrives.
                    // The storage's is polled below.
                    Assert.Equal(value, k.Master(Db(QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST).OfType<StorageServer>().Single(s => s.m_nUID == uid)));
                    // The column comes back as text, so it is compared with the value's string.
                    Assert.True(StorageRun.WaitFor(() => StorageRun.Db("SELECT " + k.Column + " FROM StorageServer WHERE UID = " + uid) == value.ToString()), k.Field + " not in the storage's DB");
                    // The predicate ignores the event and reads B's copy, so any event after B's
                    // copy is updated ends the wait.
                    Assert.NotNull(b.C.WaitEvent(e => Convert.ToInt64(field.GetValue(b.C.Dm.GetObject(b.C.Group, uid, (byte)k.Type, 0))) == value));
                }

                // A DDNS password typed in the client is the one both databases hold.
                VNP_DDNS_INFO ddns = (VNP_DDNS_INFO)a.C.Dm.GetObject(a.C.Group, uid, (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR_DDNS_INFO, 0);
                ddns.ddns_password = Encoding.UTF8.GetBytes("ddns-secret-1");
                Assert.Equal(ResponseCode.ChangeObject_OK, a.Ask(c => c.Dm.RequestChangeObject(c.Group, ddns, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DDNS), Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
                Assert.Equal("ddns-secret-1", Db(QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST).OfType<StorageServer>().Single(s => s.m_nUID == uid).m_DDNSInfo.m_strPassword);
                Assert.True(StorageRun.WaitFor(() => StorageRun.Db("SELECT DDNSPwd FROM StorageServer WHERE UID = " + uid) == "ddns-secret-1"), "DDNS password not in the storage's DB");

                VNP_BASE_UNIT nvr = a.C.Dm.GetObject(a.C.Group, uid, (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR, 0);
                nvr.name = Encoding.UTF8.GetBytes("nvr-renamed");
                Assert.Equal(ResponseCode.ChangeObject_OK, a.Ask(c => c.Dm.RequestChangeObject(c.Group, nvr, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER), Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
                Assert.True(StorageRun.WaitFor(() => StorageRun.Db("SELECT Name FROM Unit WHERE UID = " + uid) == "nvr-renamed"), "name not in the storage's DB");
                Assert.NotNull(b.C.WaitEvent(e => Name(b.C.Dm.GetObject(b.C.Group, uid, (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR, 0)) == "nvr-renamed"));
                // A link lost during the changes shows here as bLogin false.
                Assert.True(m.Remote.GetSession(uid).bLogin);
            }
        }

        /// <summary>A rename to a name another user has is refused; the client keeps its session and the user's name.</summary>
        [Fact]
        public void RefusedUserRenameLeavesTheClientLoggedIn()
        {
            Answers a = LoggedIn();
            using (a.C)
            {
                VNP_USER user = new VNP_USER { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_USER, name = Encoding.UTF8.GetBytes("user-dup"), email = "", phone = "",
                    password = Encoding.UTF8.GetBytes("pw-1"), parent_l_uid = DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID };
                DeviceEventArgs created = a.Ask(c => c.Dm.RequestCreateObject(c.Group, user, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_USER), Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, "user-dup"));
                user.uid = ((List<VNP_BASE_UNIT>)created.Data).First(o => Name(o) == "user-dup").uid;
                // Renaming to the admin's name forces a duplicate.
                user.name = Encoding.UTF8.GetBytes(m.Admin().m_strName);

                a.C.Dm.RequestChangeObject(a.C.Group, user, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_USER);
                // The next answer is taken whatever its code; only its description is checked.
                Assert.Equal(Description.DuplicateNamesNotAllowed, a.Take(Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).Description);
                a.StillLoggedIn();
                // After the refusal, the client's copy keeps the old name.
                Assert.Equal("user-dup", Name(a.C.Dm.GetObject(a.C.Group, user.uid)));
            }
        }
    }
}

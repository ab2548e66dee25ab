using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using DllDBMan;
using Xunit;

namespace MstrClientMan.Tests
{
    /// <summary>The storage's disks, the cameras' record expiry hours, disk distribution and log delete.</summary>
    public partial class RequestTests
    {
        private uint Created(Answers a, VNP_BASE_UNIT obj, VNPE_SUB_COMMAND_ID sub)
        {
            DeviceEventArgs e = a.Ask(c => c.Dm.RequestCreateObject(c.Group, obj, (byte)sub), Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, Name(obj)));
            Assert.Equal(ResponseCode.CreateObject_OK, e.ResponseCode);
            return ((List<VNP_BASE_UNIT>)e.Data).First(o => Name(o) == Name(obj)).uid;
        }

        /// <summary>
        /// The disk the storage reports (its file system, kept in the master's StorageDisk) is in the
        /// disk list; a camera activated in a slot has its expiry hours listed; disk distribution is answered.
        /// </summary>
        [Fact]
        public void DiskListExpiryHoursAndDiskDistributionAreAnswered()
        {
            Answers a = WithObjectList();
            using (a.C)
            {
                DeviceEventArgs disks = a.Ask(c => c.Dm.RequestDiskInfoList(c.Group, DEF_NETWORK.LOCAL_STORAGE_UID), Is(ResponseCode.DiskInfoList_OK, ResponseCode.DiskInfoList_Failed));
                RequestDBObj db = new RequestDBObj { m_nQryMode = QUERY_MODE.QM_SELECT_STORAGE_DISK_LIST_WITH_SUID, m_qryObj = m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID) };
                DBManager.GetInstance().Request(db);
                Assert.Contains(((List<VNP_BASE_UNIT>)disks.Data).OfType<VNP_DISK_INFO>(), d => d.uid == DEF_NETWORK.LOCAL_STORAGE_UID
                    && db.m_lstData.OfType<DiskInfo>().Any(r => r.m_strName == Encoding.UTF8.GetString(d.disk_name).TrimEnd('\0')));

                uint device = Created(a, new VNP_DEVICE { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ENCODER, name = Encoding.UTF8.GetBytes("dev-hours"),
                    parent_p_uid = DEF_NETWORK.LOCAL_STORAGE_UID }, VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE);
                // A camera of the device as the system manager creates it (a client's create names the
                // device as the storage), then its activation in a free slot.
                RequestObj create = new RequestObj { m_nCommand = REQ_TYPE.CREATE_OBJECT, m_nSubCommand = SUB_REQ_TYPE.UNIT };
                create.m_lstData.Add(new Camera { m_nType = UNIT_TYPE.CAMERA, m_strName = "cam-hours", m_nParentPID = device, m_byteOID = Guid.NewGuid().ToByteArray().Take(10).ToArray() });
                m.Sys.Request(create);
                Assert.True(global::Tests.Shared.StorageRun.WaitFor(() => Db(QUERY_MODE.QM_SELECT_CAMERA_LIST).Any(u => u.m_strName == "cam-hours")));
                uint cam = Db(QUERY_MODE.QM_SELECT_CAMERA_LIST).First(u => u.m_strName == "cam-hours").m_nUID;
                StorageServer storage = ((StorageServer)m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID)).Copy();
                storage.m_arrActivatedCamUID = (uint[])storage.m_arrActivatedCamUID.Clone();
                storage.m_arrActivatedCamUID[Array.IndexOf(storage.m_arrActivatedCamUID, 0u)] = cam;
                RequestObj activate = new RequestObj { m_nCommand = REQ_TYPE.REQ_UPDATE_UNIT, m_nSubCommand = SUB_REQ_TYPE.SUB_RT_CAMERA_ACTIVATE, m_nStorageUID = DEF_NETWORK.LOCAL_STORAGE_UID };
                activate.m_lstData.Add(storage);
                m.Sys.Request(activate);
                Assert.Equal(RES_CODE.SUCCESS, activate.m_nResCode);

                DeviceEventArgs hours = a.Ask(c => c.Dm.RequestRecAbleInfoList(c.Group, DEF_NETWORK.LOCAL_STORAGE_UID), Is(ResponseCode.RecExpHourInfo_OK, ResponseCode.RecExpHourInfo_Failed));
                Assert.Contains((List<VNP_BASE_UNIT>)hours.Data, o => o is VNP_CAMERA_EXP_HOUR && o.uid == cam
                    && ((VNP_CAMERA_EXP_HOUR)o).rec_exp_hour == ((Camera)m.ObjectInfo(cam)).m_Record.m_nAutoRemoveDay * 24);

                Assert.Equal(ResponseCode.AutoDiskDistribution_OK, a.Ask(c => c.Dm.RequestAutoDiskDistribution(c.Group, true),
                    Is(ResponseCode.AutoDiskDistribution_OK, ResponseCode.AutoDiskDistribution_Failed)).ResponseCode);
            }
        }

        /// <summary>A log delete names a time range and kinds of rows: the log-ins go with the user rows, not with the system rows.</summary>
        [Fact]
        public void LogDeleteRemovesTheRowsItNames()
        {
            // Only a process's first login asks for a login log; this client's login is taken as that one.
            DataMan.Information.DataManInfo.IsWriteLog = true;
            Answers a = WithObjectList();
            using (a.C)
            {
                int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
                Func<List<Log>> rows = () =>
                {
                    RequestDBObj req = new RequestDBObj { m_nQryMode = QUERY_MODE.QM_SELECT_LOG_LIST,
                        m_qryObj = new SystemLog { m_tStart = DateTime.UtcNow.AddDays(-1), m_tEnd = DateTime.UtcNow.AddDays(1), m_LogFilter = LOG_FILTER_TYPE.ALL } };
                    DBManager.GetInstance().Request(req);
                    return req.m_lstData.OfType<Log>().ToList();
                };
                Func<LOG_FILTER_TYPE, ResponseCode> delete = filter => a.Ask(c => c.Dm.RequestDeleteLogSearchResults(c.Group, DEF_NETWORK.LOCAL_STORAGE_UID, now - 86400, now + 86400, (int)filter),
                    Is(ResponseCode.DeleteLogSearchDataBase_OK, ResponseCode.DeleteLogSearchDataBase_FAILED)).ResponseCode;
                int logins = rows().Count(l => l.m_nType == LOG_TYPE.LOG_IN);
                Assert.NotEqual(0, logins);

                Assert.Equal(ResponseCode.DeleteLogSearchDataBase_OK, delete(LOG_FILTER_TYPE.SYSTEM));
                Assert.Equal(logins, rows().Count(l => l.m_nType == LOG_TYPE.LOG_IN));
                Assert.Equal(ResponseCode.DeleteLogSearchDataBase_OK, delete(LOG_FILTER_TYPE.USER));
                Assert.DoesNotContain(rows(), l => l.m_nType == LOG_TYPE.LOG_IN);
            }
        }
    }
}

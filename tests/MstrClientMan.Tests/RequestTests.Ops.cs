using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using DllRecordMan;
using Tests.Shared;
using Xunit;

namespace MstrClientMan.Tests
{
    /// <summary>Device connect, manual backup, scans and IP install, each answered to a DataMan client.</summary>
    public partial class RequestTests
    {
        /// <summary>
        /// Set by StandIn when it makes a camera. DeleteRecording and the backup test read it.
        /// </summary>
        private uint m_nCamera;

        /// <summary>
        /// The stand-in camera as DataMan adds a device (address, port and login), with one camera (activated unless
        /// asked otherwise) made on the master as the fixtures make it when asked (m_nCamera); the device's uid is returned.
        /// </summary>
        private uint StandIn(Answers a, StubCamera stub, string name, bool camera, int activated = 1)
        {
            byte[] oid = Guid.NewGuid().ToByteArray().Take(10).ToArray();
            VNP_DEVICE dev = new VNP_DEVICE { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ENCODER, name = Encoding.UTF8.GetBytes(name), oid = oid,
                parent_p_uid = DEF_NETWORK.LOCAL_STORAGE_UID, address = Encoding.UTF8.GetBytes("127.0.0.1"), device_port = (uint)stub.Port,
                user_id = Encoding.UTF8.GetBytes("admin"), password = Encoding.UTF8.GetBytes("camera-pw") };
            DeviceEventArgs created = a.Ask(c => c.Dm.RequestCreateObject(c.Group, dev, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE), Is(ResponseCode.CreateObject_OK, ResponseCode.CreateObject_Failed, name));
            uint uid = ((List<VNP_BASE_UNIT>)created.Data).First(o => Name(o) == name).uid;
            Device kept = (Device)m.ObjectInfo(uid);
            // All four values are joined into one string, so a mismatch shows them all at once.
            Assert.Equal("127.0.0.1:" + stub.Port + ":admin:camera-pw", kept.m_strAddress + ":" + kept.m_nDevicePort + ":" + kept.m_strUserID + ":" + kept.m_strPassword);
            if (camera)
            {
                oid[8] = oid[9] = 0;    // channel 0 of the device
                RequestObj req = new RequestObj { m_nCommand = REQ_TYPE.CREATE_OBJECT, m_nSubCommand = SUB_REQ_TYPE.UNIT };
                req.PushRequestor(MAN_TYPE.CLIENT_MAN, 1);
                req.m_lstData.Add(new Camera { m_strName = name + "-cam", m_nType = UNIT_TYPE.CAMERA, m_nParentPID = uid, m_bActivated = activated, m_bVideoOn = 1, m_nActivationIndex = activated, m_byteOID = oid });
                m.Sys.Request(req);
                // The lambda stores the uid in m_nCamera as it polls. FirstOrDefault gives 0 until
                // the camera exists.
                Assert.True(StorageRun.WaitFor(() => (m_nCamera = Db(QUERY_MODE.QM_SELECT_CAMERA_LIST).Where(u => u.m_strName == name + "-cam").Select(u => u.m_nUID).FirstOrDefault()) != 0));
                // Uids can repeat across fresh databases, so frames a former run left under this
                // uid are cleared first.
                DeleteRecording();
            }
            Assert.Equal(ResponseCode.DeviceConnection_OK, a.Ask(c => c.Dm.RequestDeviceConnection(c.Group, uid), Is(ResponseCode.DeviceConnection_OK, ResponseCode.DeviceConnection_Failed)).ResponseCode);
            return uid;
        }

        private void DeleteRecording()
        {
            // A camera's recordings live in a folder named by its uid under RecordPath.
            string dir = Path.Combine(RecordMan.RecordPath, m_nCamera.ToString());
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>The storage connects the device; connect and reconnect are answered and the session stays.</summary>
        [Fact]
        public void DeviceConnectAndReconnectAnswered()
        {
            Answers a = WithObjectList();
            using (a.C)
            using (StubCamera stub = new StubCamera("127.0.0.1", 0))
            {
                uint uid = StandIn(a, stub, "dev-connect", false);
                Assert.True(StorageRun.WaitFor(() => (m.ObjectInfo(uid).m_nStatus & (int)UNIT_STATUS.CONNECTED) != 0));
                Assert.Equal(ResponseCode.DeviceConnection_OK, a.Ask(c => c.Dm.RequestDeviceReconnection(c.Group, uid),
                    Is(ResponseCode.DeviceConnection_OK, ResponseCode.DeviceConnection_Failed)).ResponseCode);
                a.StillLoggedIn();
            }
        }

        /// <summary>The recorded frames of the camera in the range are copied to the folder; a cancel is answered.</summary>
        [Fact]
        public void ManualBackupWritesTheRecordedFrames()
        {
            Answers a = WithObjectList();
            using (a.C)
            {
                using (StubCamera stub = new StubCamera("127.0.0.1", 0))
                {
                    StandIn(a, stub, "dev-backup", true);
                    // The stub is disposed before the backup, so nothing feeds the recording while
                    // it is copied.
                    Assert.True(StorageRun.WaitFor(() => RecordMan.ReadFrames(m_nCamera).Count(f => f.FrameType == FRAME_TYPE.I_FRAME) >= 2), "nothing recorded");
                }
                // Unix seconds, from one hour ago to one hour ahead. Example: now = 1,000,000
                // gives start 996,400 and end 1,003,600.
                int start = (int)(DateTime.UtcNow.AddHours(-1) - new DateTime(1970, 1, 1)).TotalSeconds, end = start + 7200;
                string folder = Path.Combine(Path.GetTempPath(), "backup_" + Guid.NewGuid().ToString("N"));
                Assert.Equal(ResponseCode.CalculateManualBackupSize_OK, a.Ask(c => c.Dm.RequestCalculateManualBackupSize(c.Group, new[] { m_nCamera }, start, end, 1),
                    Is(ResponseCode.CalculateManualBackupSize_OK, ResponseCode.CalculateManualBackupSize_Failed)).ResponseCode);
                Assert.Equal(ResponseCode.ManualBackup_OK, a.Ask(c => c.Dm.RequestManualBackup(c.Group, new[] { m_nCamera }, start, end, 1, Encoding.UTF8.GetBytes(folder), 1),
                    Is(ResponseCode.ManualBackup_OK, ResponseCode.ManualBackup_Failed)).ResponseCode);
                // The copy is the recording from its first frame on, byte for byte.
                byte[] copy = File.ReadAllBytes(Directory.GetFiles(Path.Combine(folder, m_nCamera.ToString()), "*.rec").Single());
                byte[] record = File.ReadAllBytes(RecordMan.ReadFrames(m_nCamera)[0].FileName);
                // The recording file may be longer than the copy, so only the copy's length is
                // compared. An empty copy fails.
                Assert.True(copy.Length > 0 && record.Take(copy.Length).SequenceEqual(copy));
                Directory.Delete(folder, true);
                DeleteRecording();

                // A cancel with no backup running is still answered OK.
                Assert.Equal(ResponseCode.CancelManualBackup_OK, a.Ask(c => c.Dm.RequestCancelManualBackup(c.Group),
                    Is(ResponseCode.CancelManualBackup_OK, ResponseCode.CancelManualBackup_Failed)).ResponseCode);
            }
        }

        /// <summary>The storage and device scans answer what they found (nothing: the storage holds no scanner); an IP install is answered as failed (nor an installer).</summary>
        [Fact]
        public void ScansAndIpInstallAnswered()
        {
            Answers a = WithObjectList();
            using (a.C)
            {
                // Found nothing, yet answered OK.
                Assert.Equal(ResponseCode.StorageServerAutoScan_OK, a.Ask(c => c.Dm.RequestStorageServerAutoScan(c.Group),
                    Is(ResponseCode.StorageServerAutoScan_OK, ResponseCode.StorageServerAutoScan_Failed)).ResponseCode);
                Assert.Equal(ResponseCode.DeviceAutoScan_OK, a.Ask(c => c.Dm.RequestDeviceAutoScan(c.Group, 1),
                    Is(ResponseCode.DeviceAutoScan_OK, ResponseCode.DeviceAutoScan_Failed)).ResponseCode);
                VNP_DEVICE_IPINSTALL install = new VNP_DEVICE_IPINSTALL { mac_addr = Encoding.UTF8.GetBytes("00:11:22:33:44:55"), ip_addr = Encoding.UTF8.GetBytes("127.0.0.2"), port = 4520 };
                // Expected to fail, yet it must still be answered.
                Assert.Equal(ResponseCode.DeviceIpInstall_Failed, a.Ask(c => c.Dm.RequestDeviceIpInstall(c.Group, install),
                    Is(ResponseCode.DeviceIpInstall_OK, ResponseCode.DeviceIpInstall_Failed)).ResponseCode);
                a.StillLoggedIn();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DllRecordMan;
using DllStrgSystemMan;
using PipeLibrary;
using PipeLibrary.PipeUtility;
using Xunit;

namespace Storage.Tests
{
    /// <summary>
    /// The storage service started as its host (NiwStorageService.exe) starts it, with a stand-in
    /// camera connected through the device manager.
    /// </summary>
    public class StorageServiceTests
    {
        const uint DEVICE_UID = 64001, CAMERA_UID = 64002;

        static bool WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 600 && !cond(); i++)
                Thread.Sleep(100);
            return cond();
        }

        [Fact]
        public void CameraFramesAreRecordedToAFileAndHeartBeatsReachTheWatchDog()
        {
            string strDir = Path.Combine(RecordMan.RecordPath, CAMERA_UID.ToString());
            if (Directory.Exists(strDir))
                Directory.Delete(strDir, true);

            // The watchdog's heartbeat pipe.
            ManualResetEvent heartBeat = new ManualResetEvent(false);
            NiwPipe watchDog = new NiwPipe("WatchDogU");
            watchDog.OnReceive += bytes => { if (ObjectManager.BytesToObject(bytes) is StorageHeartBeatUnit) heartBeat.Set(); };

            using (StubCamera camera = new StubCamera("127.0.0.1", 0))
            {
                DllStrgService.StorageService.GetInstance().StartService();
                try
                {
                    byte[] oid = new byte[10];
                    Device dev = new Device();
                    dev.m_nUID = DEVICE_UID;
                    dev.m_strAddress = "127.0.0.1";
                    dev.m_nDevicePort = camera.Port;
                    dev.m_byteOID = oid;

                    Camera cam = new Camera();
                    cam.m_nUID = CAMERA_UID;
                    cam.m_nParentPID = DEVICE_UID;
                    cam.m_bActivated = 1;
                    cam.m_byteOID = (byte[])oid.Clone();
                    cam.m_byteOID[8] = 0;       // channel 0 of the device

                    RequestObj req = new RequestObj();
                    req.m_nCommand = REQ_TYPE.REQ_DEV_REGIST;
                    req.m_lstData.Add(dev);
                    req.m_lstData.Add(cam);
                    StrgSystemMan.GetInstance().Request(req);

                    Assert.True(WaitFor(() => RecordMan.ReadFrames(CAMERA_UID).Exists(f => f.FrameType == FRAME_TYPE.FRAME_TYPE_I)));
                    Assert.True(heartBeat.WaitOne(60000));
                }
                finally
                {
                    DllStrgService.StorageService.Release();
                }
            }

            List<RecordFrame> frames = RecordMan.ReadFrames(CAMERA_UID);
            RecordFrame first = frames.Find(f => f.MediaType == MEDIA_TYPE.MEDIA_TYPE_VIDEO);
            byte[] data = first.ReadData();
            // The stand-in camera's frame bytes: 00 00 00 01 then 65 (I) or 41 (P).
            Assert.Equal(1, data[3]);
            Assert.Contains(data[4], new byte[] { 0x65, 0x41 });
            Assert.Equal(RECORD_TYPE.CONTINUOUS, first.RecType);
            Directory.Delete(strDir, true);
        }

        /// <summary>
        /// The device manager's units of a device: an updated unit takes the place of the one with its OID, also
        /// behind a unit of a type that has no OID.
        /// </summary>
        [Fact]
        public void DeviceUnitUpdateReplacesTheUnitWithItsOID()
        {
            Type type = System.Reflection.Assembly.Load("DllMediaMan").GetType("DllMediaMan.DeviceSession");
            object session = Activator.CreateInstance(type);
            Action<Unit> add = unit => type.GetMethod("AddObject").Invoke(session, new object[] { unit });
            Unit other = new Unit();
            other.m_nParentPID = DEVICE_UID;
            Camera cam = new Camera();
            cam.m_nUID = CAMERA_UID;
            cam.m_byteOID = new byte[10];
            cam.m_strName = "before";
            add(other);
            add(cam);
            Camera renamed = cam.Copy();
            renamed.m_strName = "after";
            add(renamed);

            List<Unit> units = (List<Unit>)type.GetField("m_lstUnit").GetValue(session);
            Assert.Equal(2, units.Count);
            Assert.Same(other, units[0]);
            Assert.Equal("after", units[1].m_strName);
        }
    }
}

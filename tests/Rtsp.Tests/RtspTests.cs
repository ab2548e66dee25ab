// RTSP clients of the storage: RtspManager (038) wired to the client and system managers as
// 023 StorageService wires them; users and the camera reach the storage as the master sends them
// (REQ_ADD to the system manager). The RTSP server listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DllMediaMan;
using DllRecordMan;
using DllRtspMan;
using DllStrgClientMan;
using DllStrgSystemMan;
using Xunit;

namespace Rtsp.Tests
{
    public class StorageFixture : IDisposable
    {
        /// <summary>
        /// Must match the port written literally in RtspTests.Url.
        /// </summary>
        public const int Port = 18554;
        public const uint CameraUID = 101;
        public const uint OtherCameraUID = 102;
        public const uint DeviceUID = 100;
        public StubCamera CameraDevice = new StubCamera("127.0.0.1", 0);
        public DateTime RecordStart;

        public StorageFixture()
        {
            // As 023 StorageService wires them (the managers that build).
            RtspManager.GetInstance().AcceptInput(StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_CLIENT));
            StrgClientMan.GetInstance().AcceptInput(RtspManager.GetInstance().GetInput(MAN_TYPE.RTSP_SERVER));
            MediaMan.GetInstance().AcceptInput(StrgSystemMan.GetInstance().GetInput(MAN_TYPE.MEDIA_MAN));
            RecordMan.GetInstance().AcceptInput(StrgSystemMan.GetInstance().GetInput(MAN_TYPE.REC_MAN));
            StrgSystemMan.GetInstance().AcceptInput(RecordMan.GetInstance().GetInput(MAN_TYPE.STRG_SYSTEM));
            StrgSystemMan.GetInstance().AcceptInput(StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_SYSTEM));

            StorageServer storage = new StorageServer();
            storage.m_nUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            storage.m_NetworkInfo.m_nRTSPPort = Port;
            storage.m_NetworkInfo.m_strMulticastAddress = DEF_NETWORK.DEFAULT_MULTICAST_ADDRESS;
            storage.m_NetworkInfo.m_lstNicInfo = new List<NicInfo> { new NicInfo(), new NicInfo() };

            RequestObj add = new RequestObj();
            add.m_nCommand = REQ_TYPE.REQ_ADD;
            add.m_lstData.Add(storage);
            Device dev = new Device();
            dev.m_nUID = DeviceUID;
            dev.m_strName = "device";
            dev.m_strAddress = "127.0.0.1";
            dev.m_nDevicePort = CameraDevice.Port;
            // Activation indexes 1 and 2 give device channels 0 and 1 in m_byteOID[8].
            Camera cam1 = NewCamera(CameraUID, 1), cam2 = NewCamera(OtherCameraUID, 2);
            add.m_lstData.Add(dev);
            add.m_lstData.Add(cam1);
            add.m_lstData.Add(cam2);
            // Each user is allowed only one camera. The stream at Url must be CameraUID's for the
            // 200 to "viewer" and the 403 to "other" to hold.
            add.m_lstData.Add(NewUser(1001, "viewer", "secret", USER_CAP.CAP_LIVE_STREAM | USER_CAP.CAP_PLAYBACK, CameraUID));
            add.m_lstData.Add(NewUser(1002, "other", "secret", USER_CAP.CAP_LIVE_STREAM | USER_CAP.CAP_PLAYBACK, OtherCameraUID));
            // Taken before the add, so the playback range starts no later than the recording does.
            RecordStart = DateTime.UtcNow;
            StrgSystemMan.GetInstance().Request(add);

            RequestObj connect = new RequestObj();
            connect.m_nCommand = REQ_TYPE.REQ_ADD;
            connect.m_nSubCommand = SUB_REQ_TYPE.Req_Subcmd_Device_Connect;
            connect.m_lstData.Add(dev);
            connect.m_lstData.Add(cam1);
            connect.m_lstData.Add(cam2);
            // Sent after the add, with the same device and cameras, so it refers to units the
            // system manager already has.
            StrgSystemMan.GetInstance().Request(connect);

            // The RTSP server starts on the client manager's request with the storage's network settings.
            RequestObj start = new RequestObj();
            start.m_nCommand = REQ_TYPE.REQ_EVENTLOG_REGISTER_POLICY;
            start.m_lstData.Add(storage.m_NetworkInfo);
            StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_CLIENT).Request(start);
            // Waits up to 100 × 100 ms = 10 s. If the server never listens, the constructor still
            // returns and the tests fail when they connect.
            for (int i = 0; i < 100 && !Listening(); i++)
                Thread.Sleep(100);
        }

        static bool Listening()
        {
            try
            {
                // The connection is closed at once; only whether the port accepts is checked.
                new System.Net.Sockets.TcpClient("127.0.0.1", Port).Close();
                return true;
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            RequestObj stop = new RequestObj();
            // The counterpart of the start request, sent with no data.
            stop.m_nCommand = REQ_TYPE.REQ_EVENTLOG_UNREGISTER_POLICY;
            StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_CLIENT).Request(stop);
            CameraDevice.Dispose();
        }

        static Camera NewCamera(uint nUID, int nActivationIndex)
        {
            Camera cam = new Camera();
            cam.m_nUID = nUID;
            cam.m_nType = UNIT_TYPE.CAMERA;
            cam.m_strName = "cam" + nUID;
            cam.m_bActivated = 1;
            cam.m_nActivationIndex = nActivationIndex;
            cam.m_nParentPID = DeviceUID;
            cam.m_byteOID = new byte[10];
            cam.m_byteOID[8] = (byte)(nActivationIndex - 1);  // the camera's channel on the device
            return cam;
        }

        static User NewUser(uint nUID, string strName, string strPassword, USER_CAP nCap, uint nCameraUID)
        {
            User user = new User();
            user.m_nUID = nUID;
            user.m_nType = UNIT_TYPE.ACCOUNT;
            user.m_strName = strName;
            user.m_strPassword = strPassword;
            user.m_nFuncPermission = nCap;
            user.m_lstAuthCameraUID.Add(nCameraUID);
            return user;
        }
    }

    /// <summary>
    /// xunit creates one StorageFixture for all tests in this class and disposes it after the last
    /// one. The stored users, cameras and running server are therefore shared.
    /// </summary>
    public class RtspTests : IClassFixture<StorageFixture>
    {
        /// <summary>
        /// The port here must stay equal to StorageFixture.Port.
        /// </summary>
        const string Url = "rtsp://127.0.0.1:18554/0.1";
        readonly StorageFixture m_Storage;

        public RtspTests(StorageFixture storage)
        {
            m_Storage = storage;
        }

        [Fact]
        public void ValidUserGetsTheLiveStream()
        {
            using (RtspClient client = new RtspClient(StorageFixture.Port))
            {
                client.Login("viewer", "secret");
                Assert.Equal(200, client.Send("DESCRIBE", Url).Status);
                // interleaved=0-1 puts RTP on channel 0 and RTCP on channel 1, so the first frame
                // is expected on channel 0.
                Assert.Equal(200, client.Send("SETUP", Url + "/trackID=0", "Transport: RTP/AVP/TCP;unicast;interleaved=0-1").Status);
                Assert.Equal(200, client.Send("PLAY", Url).Status);
                int nChannel;
                byte[] frame = client.ReadFrame(out nChannel);
                Assert.Equal(0, nChannel);
                Assert.NotEmpty(frame);
                Assert.Equal(200, client.Send("TEARDOWN", Url).Status);
            }
        }

        [Fact]
        public void WrongPasswordGets401()
        {
            using (RtspClient client = new RtspClient(StorageFixture.Port))
            {
                client.Login("viewer", "wrong");
                // The 401 challenge triggers the one Digest retry. The wrong password makes that
                // fail too, and its 401 is returned.
                Assert.Equal(401, client.Send("DESCRIBE", Url).Status);
            }
        }

        [Fact]
        public void UserWithoutRightsToTheCameraIsRefused()
        {
            using (RtspClient client = new RtspClient(StorageFixture.Port))
            {
                client.Login("other", "secret");
                Assert.Equal(403, client.Send("DESCRIBE", Url).Status);
            }
        }
    
        [Fact]
        public void PlaybackOfARecordedIntervalReturnsItsFrames()
        {
            // The camera has been recorded since the fixture added it; play back that interval.
            Thread.Sleep(3000);
            string strStart = m_Storage.RecordStart.ToLocalTime().ToString("yyyyMMdd'T'HHmmss");
            string strEnd = DateTime.UtcNow.ToLocalTime().ToString("yyyyMMdd'T'HHmmss");
            string strUrl = Url + "/playback";
            using (RtspClient client = new RtspClient(StorageFixture.Port))
            {
                client.Login("viewer", "secret");
                Assert.Equal(200, client.Send("DESCRIBE", strUrl).Status);
                Assert.Equal(200, client.Send("SETUP", strUrl + "/trackID=0", "Transport: RTP/AVP/TCP;unicast;interleaved=0-1").Status);
                // Scale 1 asks for playback at normal speed over the clock range from strStart to
                // strEnd.
                Assert.Equal(200, client.Send("PLAY", strUrl, "Range: clock=" + strStart + "-" + strEnd, "Scale: 1").Status);
                int nChannel;
                byte[] frame = client.ReadFrame(out nChannel);
                Assert.Equal(0, nChannel);
                Assert.Equal(0x65, frame[4]);       // the interval's first frame, an I frame (stubs/camera's pattern)
                Assert.Equal(200, client.Send("TEARDOWN", strUrl).Status);
            }
        }
    }
}

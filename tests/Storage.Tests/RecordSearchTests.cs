using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DllRecordMan;
using DllStrgSystemMan;
using Xunit;

namespace Storage.Tests
{
    /// <summary>
    /// Searches of a storage client as they travel: to StrgSystemMan, on to RecordMan, answered
    /// back to the requester.
    /// </summary>
    public class RecordSearchTests
    {
        /// <summary>
        /// These UIDs are distinct per test and from the service tests' 64001/64002, so their
        /// recording directories never collide.
        /// </summary>
        const uint CAMERA_UID = 64101, PLAY_CAMERA_UID = 64102;

        class ClientInput : IManInput
        {
            public RequestObj Response;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public readonly List<MediaObj> Frames = new List<MediaObj>();

            public ClientInput(MAN_TYPE nManType)
            {
                m_nManType = nManType;
                m_nDestManType = MAN_TYPE.MAN_STORAGE_SYSTEM;
            }

            public override int OnMedia(MediaObj MedObj)
            {
                // OnMedia is called from the manager's thread. Every reader of Frames takes the
                // same lock.
                lock (Frames)
                    Frames.Add(MedObj);
                return 0;
            }

            public override int OnResponse(RequestObj ResObj)
            {
                Response = ResObj;
                Done.Set();
                return 0;
            }
        }

        static RequestObj Send(ClientInput input, REQ_TYPE nCommand, BaseObj data)
        {
            // Reset before sending, so the previous request's response cannot satisfy this wait.
            input.Done.Reset();
            RequestObj req = new RequestObj();
            req.m_nCommand = nCommand;
            req.m_lstData.Add(data);
            req.PushRequestor(input.ManType, 1);
            input.Request(req);
            // Each request must be answered within 10 s, and with RES_OK.
            Assert.True(input.Done.WaitOne(10000));
            Assert.Equal(RES_CODE.RES_OK, input.Response.m_nResCode);
            return input.Response;
        }

        static SearchTime Search(ClientInput input, REQ_TYPE nCommand, SearchTime search)
        {
            return (SearchTime)Send(input, nCommand, search).m_lstData[0];
        }

        static void WriteRecording(uint nCameraUID, DateTime t0, int nFrames)
        {
            string strDir = Path.Combine(RecordMan.RecordPath, nCameraUID.ToString());
            // An old recording of the same camera is removed, so the searches see only the frames
            // written here.
            if (Directory.Exists(strDir))
                Directory.Delete(strDir, true);
            RecordFile file = new RecordFile(RecordMan.RecordPath, nCameraUID, t0);
            for (int i = 0; i < nFrames; i++)
            {
                MediaObj frame = new MediaObj();
                frame.m_nMediaType = MEDIA_TYPE.MEDIA_TYPE_VIDEO;
                frame.m_nFrameType = i % 10 == 0 ? FRAME_TYPE.FRAME_TYPE_I : FRAME_TYPE.FRAME_TYPE_P;
                frame.m_tTime = t0.AddSeconds(i);
                frame.m_btData = new byte[] { 0, 0, 0, 1, (byte)i };
                file.Write(frame, RECORD_TYPE.CONTINUOUS);
            }
            file.Close();
        }

        static bool WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 300 && !cond(); i++)
                Thread.Sleep(100);
            return cond();
        }

        [Fact]
        public void PlaybackSendsTheRecordedFramesAndSeeks()
        {
            // The instance is created for its side effect of wiring the managers. Its result is
            // not needed.
            DllStrgService.StorageService.GetInstance();
            ClientInput input = new ClientInput(MAN_TYPE.LICENSE_MAN);
            StrgSystemMan.GetInstance().AcceptInput(input);

            DateTime t0 = new DateTime(2021, 3, 11, 8, 0, 0, DateTimeKind.Utc);
            // 30 frames, one per second, from t0 to t0+29 s.
            WriteRecording(PLAY_CAMERA_UID, t0, 30);

            Camera cam = new Camera();
            cam.m_nUID = PLAY_CAMERA_UID;
            cam.m_bActivated = 1;
            // The camera is added first, so that opening its media is accepted.
            Send(input, REQ_TYPE.REQ_ADD, cam);

            MediaReq open = new MediaReq();
            open.m_nUID = PLAY_CAMERA_UID;
            open.m_nStreamType = STREAM_TYPE.STREAM_TYPE_PB;
            open.m_tStart = t0;
            // The open response carries the media id, which the frames and the seek control must
            // use.
            open = (MediaReq)Send(input, REQ_TYPE.REQ_MEDIA_OPEN, open).m_lstData[0];

            // Recorded a second apart, played at speed 1: the first frames, in order.
            Assert.True(WaitFor(() => { lock (input.Frames) return input.Frames.Count >= 2; }));
            lock (input.Frames)
            {
                Assert.Equal(t0, input.Frames[0].m_tTime);
                Assert.Equal(FRAME_TYPE.FRAME_TYPE_I, input.Frames[0].m_nFrameType);
                Assert.Equal(open.m_nMediaID, input.Frames[0].m_nMediaID);
                Assert.Equal(t0.AddSeconds(1), input.Frames[1].m_tTime);
            }

            // Forward search from 00:00:15: the next I frame (00:00:20), then I frames only.
            MediaCtrl ctrl = new MediaCtrl();
            ctrl.m_nUID = PLAY_CAMERA_UID;
            ctrl.m_lstMediaID = new List<uint> { open.m_nMediaID };
            ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FORWARD_SEARCH;
            ctrl.m_nSpeed = 4;
            ctrl.m_tStart = t0.AddSeconds(15);
            lock (input.Frames)
                input.Frames.Clear();
            Send(input, REQ_TYPE.C_REQ_TYPE_MEDIA_CONTROL, ctrl);
            Assert.True(WaitFor(() => { lock (input.Frames) return input.Frames.Exists(f => f.m_tTime == t0.AddSeconds(20)); }));
            lock (input.Frames)
            {
                int n = input.Frames.FindIndex(f => f.m_tTime == t0.AddSeconds(20));
                Assert.All(input.Frames.GetRange(n, input.Frames.Count - n), f => Assert.Equal(FRAME_TYPE.FRAME_TYPE_I, f.m_nFrameType));
            }

            Directory.Delete(Path.Combine(RecordMan.RecordPath, PLAY_CAMERA_UID.ToString()), true);
        }

        [Fact]
        public void DayAndTimeSearchFindTheRecording()
        {
            DllStrgService.StorageService.GetInstance();      // the managers as the service wires them
            ClientInput input = new ClientInput(MAN_TYPE.HEALTH_CHK_MAN);
            StrgSystemMan.GetInstance().AcceptInput(input);
            // The last frame, t0+19 s, is 23:59:49 local, so the whole recording stays on local
            // day 10.
            DateTime t0 = new DateTime(2021, 3, 10, 23, 59, 30, DateTimeKind.Local).ToUniversalTime();     // late on local day 10
            WriteRecording(CAMERA_UID, t0, 20);

            // The calendar asks for the local month in UTC and marks local days.
            SearchTime day = new SearchTime();
            day.m_lstUID.Add(CAMERA_UID);
            day.m_tStart = new DateTime(2021, 3, 1, 0, 0, 0, DateTimeKind.Local).ToUniversalTime();
            day.m_tEnd = new DateTime(2021, 3, 31, 23, 59, 59, DateTimeKind.Local).ToUniversalTime();
            day = Search(input, REQ_TYPE.SEARCH_CALENDAR, day);
            // The calendar is indexed by day of month, so index 10 is local day 10.
            Assert.Equal(1, day.m_aCalendar[10]);
            // Among these days only day 10 is marked, even though the recording's UTC date may
            // differ from its local one.
            Assert.Equal(1, day.m_aCalendar[1] + day.m_aCalendar[9] + day.m_aCalendar[10] + day.m_aCalendar[11]);

            SearchTime time = new SearchTime();
            time.m_lstUID.Add(CAMERA_UID);
            // A two-minute window around the recording.
            time.m_tStart = t0.AddMinutes(-1);
            time.m_tEnd = t0.AddMinutes(1);
            time.m_nRecType = RECORD_TYPE.ALL;
            time = Search(input, REQ_TYPE.SEARCH_TIMERECORD, time);
            SearchTime.RecordTime range = Assert.Single(time.m_lstRecTime);
            Assert.Equal(t0, range.m_tStart);
            // With 20 frames a second apart, the range ends at the last frame, t0+19 s.
            Assert.Equal(t0.AddSeconds(19), range.m_tEnd);
            Assert.Equal(RECORD_TYPE.CONTINUOUS, range.m_nRecType);

            // Only events asked: a continuous recording is not one.
            time.m_nRecType = RECORD_TYPE.MOTION;
            time = Search(input, REQ_TYPE.SEARCH_TIMERECORD, time);
            Assert.Empty(time.m_lstRecTime);

            Directory.Delete(Path.Combine(RecordMan.RecordPath, CAMERA_UID.ToString()), true);
        }
    }
}

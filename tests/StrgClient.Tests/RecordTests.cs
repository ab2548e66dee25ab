// Search and playback of what the storage recorded of the stand-in camera, by the real DataMan.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommonLib;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using DllRecordMan;
using Xunit;

namespace StrgClient.Tests
{
    [Collection("storage")]
    public class RecordTests
    {
        readonly StorageFixture m_Storage;

        public RecordTests(StorageFixture storage) { m_Storage = storage; }

        static int TimeT(DateTime t)
        {
            // Seconds since the Unix epoch, e.g. 1970-01-02 00:00 UTC gives 86400. DateTime
            // subtraction ignores Kind, so t must already be UTC.
            return (int)(t - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>A video frame as DataMan hands it: 19-byte frame header (type at 1, time_t at 11, ms at 15), then the bytes.</summary>
        static byte Type(byte[] frame) { return frame[1]; }
        /// <summary>
        /// Milliseconds: seconds * 1000 plus the ms field, e.g. time_t 100 and ms 250 give 100250.
        /// The 1000L keeps the product in long.
        /// </summary>
        static long Time(byte[] frame) { return BitConverter.ToUInt32(frame, 11) * 1000L + BitConverter.ToUInt32(frame, 15); }
        static uint CameraSeq(byte[] frame) { return BitConverter.ToUInt32(frame, 19 + 5); }

        static byte[] Next(Viewer v, int nTile, string strStep)
        {
            byte[] frame = v.NextVideoFrame(nTile);
            // The step name in the message shows which phase stopped delivering frames.
            Assert.True(frame != null, "no frame: " + strStep);
            return frame;
        }

        /// <summary>Waits until the camera has recorded at least the given number of I frames.</summary>
        void WaitRecorded(int nIFrames)
        {
            // Polls up to 600 times at 100 ms, about 60 s. It returns without failing when the
            // count is not reached, and the assertions that follow report it.
            for (int i = 0; i < 600 && RecordMan.ReadFrames(m_Storage.Camera.m_nUID).Count(f => f.FrameType == FRAME_TYPE.I_FRAME) < nIFrames; i++)
                Thread.Sleep(100);
        }

        [Fact]
        public void DayTimeAndEventSearchFindTheRecording()
        {
            uint cam = m_Storage.Camera.m_nUID;
            WaitRecorded(2);
            m_Storage.CameraDevice.RaiseEvent(0, 1);        // motion on the camera's channel
            WaitRecorded(4);
            DateTime now = DateTime.UtcNow;

            using (Viewer v = new Viewer(m_Storage, StorageFixture.UserName, StorageFixture.Password))
            {
                // The search covers the whole current UTC month, up to and including its last
                // second.
                DateTime month = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
                v.Dm.RequestDaySearch(v.Group, new[] { cam }, (int)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO, TimeT(month), TimeT(month.AddMonths(1).AddSeconds(-1)), global::DataMan.Seq.Increment());
                DeviceEventArgs day = v.Wait(e => e.ResponseCode == ResponseCode.DaySearch_OK || e.ResponseCode == ResponseCode.DaySearch_Failed);
                Assert.Equal(ResponseCode.DaySearch_OK, day.ResponseCode);
                // Data holds one byte per day of the month at index day - 1, and 1 marks a day
                // with recordings.
                Assert.Equal(1, ((byte[])day.Data)[now.Day - 1]);

                // One minute of margin on each side, so second rounding at either end cannot drop
                // the recording.
                int start = TimeT(m_Storage.RecordStart) - 60, end = TimeT(now) + 60;
                v.Dm.RequestTimeSearch(v.Group, new[] { cam }, (int)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO, start, end, 0, global::DataMan.Seq.Increment());
                DeviceEventArgs time = v.Wait(e => e.ResponseCode == ResponseCode.TimeSearch_OK || e.ResponseCode == ResponseCode.TimeSearch_Failed);
                Assert.Equal(ResponseCode.TimeSearch_OK, time.ResponseCode);
                VNP_RESULT_TIME result = Assert.Single((List<VNP_RESULT_TIME>)time.Data);
                Assert.Equal(cam, result.uid);
                VNP_TIMELINE first = result.timeline[0];
                // The - 1 allows for the first stored frame rounding down a second from
                // RecordStart.
                Assert.True(first.time_start >= TimeT(m_Storage.RecordStart) - 1 && first.time_end > first.time_start);
                Assert.Equal((uint)XNSE_RTYPE.XNSE_RTYPE_SCHEDULE, first.record_type);     // continuous recording

                v.Dm.RequestEventSearch(v.Group, new[] { cam }, (int)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO, (int)XNSE_IV_EVENT.XNSE_RTYPE_MOTION, start, end, 0, global::DataMan.Seq.Increment());
                DeviceEventArgs evt = v.Wait(e => e.ResponseCode == ResponseCode.EventSearch_OK || e.ResponseCode == ResponseCode.EventSearch_Failed);
                Assert.Equal(ResponseCode.EventSearch_OK, evt.ResponseCode);
                // One event was raised, so exactly one motion segment is expected.
                VNP_TIMELINE motion = Assert.Single(Assert.Single((List<VNP_RESULT_TIME>)evt.Data).timeline);
                Assert.Equal((uint)XNSE_RTYPE.XNSE_RTYPE_MOTION, motion.record_type);
            }
        }

        [Fact]
        public void PlaybackReturnsTheRecordedFramesAndFollowsPauseSeekAndSpeed()
        {
            uint cam = m_Storage.Camera.m_nUID;
            WaitRecorded(8);
            // Only video frames are kept, so indices line up with what the playback tile delivers.
            List<RecordFrame> recorded = RecordMan.ReadFrames(cam).Where(f => f.MediaType == MEDIA_TYPE.MEDIA_TYPE_VIDEO).ToList();
            DateTime t0 = recorded[0].Time;

            using (Viewer v = new Viewer(m_Storage, StorageFixture.UserName, StorageFixture.Password))
            {
                const int tile = 5;
                Assert.Equal(-1, v.Dm.RequestMediaOpen(tile, v.Group, cam, 0, (int)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO, TimeT(t0), TimeT(DateTime.UtcNow), 0, 0, false, 0, global::DataMan.Seq.Increment()));
                Assert.Equal(ResponseCode.MediaOpen_OK, v.Wait(e => e.ResponseCode == ResponseCode.MediaOpen_OK || e.ResponseCode == ResponseCode.MediaOpen_Failed).ResponseCode);

                // The recorded frames from the first I frame, in order, byte for byte.
                byte[] frame = Next(v, tile, "play");
                Assert.Equal((byte)FRAME_TYPE.I_FRAME, Type(frame));
                int n = recorded.FindIndex(f => f.FrameType == FRAME_TYPE.I_FRAME);
                for (int i = 0; i < 3; i++, n++)
                {
                    if (i > 0)
                        frame = Next(v, tile, "play");
                    // Skip(19) drops the frame header, leaving only the stored payload.
                    Assert.Equal(recorded[n].ReadData(), frame.Skip(19).ToArray());
                }

                // Pause: nothing more comes.
                v.Dm.RequestMediaControl(tile, 1, 0, 0, 0, 0, 0);
                Assert.NotNull(v.Wait(e => e.ResponseCode == ResponseCode.MediaControl_OK));
                // Frames queued before the pause took effect are dropped, then a full second must
                // pass with no frame.
                v.DrainVideo(tile);
                Assert.Null(v.NextVideoFrame(tile, 1000));

                // Seek forward from a later time at speed 2: I frames only, from there on.
                DateTime tSeek = recorded.Where(f => f.FrameType == FRAME_TYPE.I_FRAME).ElementAt(3).Time;
                v.Dm.RequestMediaControl(tile, 3, TimeT(tSeek), 0, 2, 0, 0);
                Assert.NotNull(v.Wait(e => e.ResponseCode == ResponseCode.MediaControl_OK));
                frame = Next(v, tile, "seek");
                // Time is in milliseconds, so the seek time is scaled to match.
                Assert.True(Time(frame) >= TimeT(tSeek) * 1000L);
                long tLast = Time(frame);
                for (int i = 0; i < 2; i++)
                {
                    frame = Next(v, tile, "seek " + i);
                    Assert.Equal((byte)FRAME_TYPE.I_FRAME, Type(frame));
                    Assert.True(Time(frame) > tLast);
                    tLast = Time(frame);
                }

                // Paused there, then played at speed -1: backward, I frames going back in time.
                v.Dm.RequestMediaControl(tile, 1, 0, 0, 0, 0, 0);
                Assert.NotNull(v.Wait(e => e.ResponseCode == ResponseCode.MediaControl_OK));
                v.Dm.RequestMediaControl(tile, 2, 0, 0, -1, 0, 0);
                Assert.NotNull(v.Wait(e => e.ResponseCode == ResponseCode.MediaControl_OK));
                // Frames still queued from forward play are dropped, so the next two frames both
                // come from backward play.
                v.DrainVideo(tile);
                tLast = Time(Next(v, tile, "back"));
                frame = Next(v, tile, "back 2");
                Assert.Equal((byte)FRAME_TYPE.I_FRAME, Type(frame));
                Assert.True(Time(frame) < tLast);

                v.Dm.RequestMediaClose(tile, global::DataMan.Seq.Increment());
            }
        }
    }
}

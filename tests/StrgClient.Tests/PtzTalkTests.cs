// A PTZ move and talk audio of the real DataMan reach the stand-in camera through the storage.
using System;
using System.Linq;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using DataMan.Enumerations;
using Xunit;

namespace StrgClient.Tests
{
    [Collection("storage")]
    public class PtzTalkTests
    {
        readonly StorageFixture m_Storage;

        public PtzTalkTests(StorageFixture storage) { m_Storage = storage; }

        static bool WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 200 && !cond(); i++)
                Thread.Sleep(100);
            return cond();
        }

        [Fact]
        public void PtzMoveReachesTheCamera()
        {
            using (Viewer v = new Viewer(m_Storage, StorageFixture.UserName, StorageFixture.Password))
            {
                v.Dm.RequestPTZControl(v.Group, m_Storage.Camera.m_nUID, (byte)VNPE_PTZ_CONTROL.PTZ_UP, 5);
                StubCamera cam = m_Storage.CameraDevice;
                Assert.True(WaitFor(() => { lock (cam.PtzMoves) return cam.PtzMoves.Any(m => m[0] == 0 && m[1] == (int)PTZ_ACTION.UP && m[2] == 5); }));

                // The position of a camera the storage doesn't hold is refused, not left unanswered.
                v.Dm.RequestGetPTZPos(v.Group, 987654, global::DataMan.Seq.Increment());
                Assert.Equal(Description.RequestDenied, v.Wait(e => e.Command == (byte)VNPE_COMMAND_ID.CMD_PTZ_GET_POS).Description);
            }
        }

        [Fact]
        public void TalkAudioReachesTheCamera()
        {
            using (Viewer v = new Viewer(m_Storage, StorageFixture.UserName, StorageFixture.Password))
            {
                v.Dm.RequestTalk(v.Group, m_Storage.Camera.m_nUID, true, global::DataMan.Seq.Increment());
                Assert.NotNull(v.Wait(e => e.Command == (byte)VNPE_COMMAND_ID.CMD_MEDIA_TALK_CONTROL));
                byte[] audio = Enumerable.Range(0, 320).Select(i => (byte)i).ToArray();
                v.Dm.RequestSendAudioFrame(v.Group, m_Storage.Camera.m_nUID, audio);
                StubCamera cam = m_Storage.CameraDevice;
                Assert.True(WaitFor(() => { lock (cam.TalkAudio) return cam.TalkAudio.Any(a => a.Key == 0 && a.Value.SequenceEqual(audio)); }));
            }
        }
    }
}

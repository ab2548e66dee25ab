using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.Structs;
using DllRecordMan;
using Tests.Shared;
using Xunit;

namespace MstrClientMan.Tests
{
    public partial class RequestTests
    {
        /// <summary>
        /// A activates a camera in the storage's first slot, as DataMan sends it: the master's DB keeps it activated
        /// with index 1, B's list shows it, the storage records it; A's deactivation undoes it in the DB and B's list.
        /// </summary>
        [Fact]
        public void CameraActivationFromAClientReachesTheDbTheOtherClientAndTheStorage()
        {
            Answers a = WithObjectList();
            Answers b = WithObjectList(false);
            using (a.C)
            using (b.C)
            using (StubCamera stub = new StubCamera("127.0.0.1", 0))
            {
                StandIn(a, stub, "dev-activate", true, 0);
                uint cam = m_nCamera;
                foreach (uint slot in new[] { cam, 0u })
                {
                    VNP_NVR nvr = (VNP_NVR)a.C.Dm.GetObject(a.C.Group, DEF_NETWORK.LOCAL_STORAGE_UID);
                    nvr.camera_activate[0] = slot;
                    Assert.Equal(ResponseCode.ChangeObject_OK, a.Ask(c => c.Dm.RequestChangeObject(c.Group, nvr, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE),
                        Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
                    int on = slot == 0 ? 0 : 1;
                    Assert.Contains(Db(QUERY_MODE.QM_SELECT_CAMERA_LIST).OfType<Camera>(), u => u.m_nUID == cam && u.m_bActivated == on && u.m_nActivationIndex == on);
                    Assert.NotNull(b.C.WaitEvent(e => ((VNP_NVR)b.C.Dm.GetObject(b.C.Group, DEF_NETWORK.LOCAL_STORAGE_UID)).camera_activate[0] == slot
                        && ((VNP_CAMERA)b.C.Dm.GetObject(b.C.Group, cam)).is_activated == on));
                    if (on == 1)
                        Assert.True(StorageRun.WaitFor(() => RecordMan.ReadFrames(cam).Count(f => f.FrameType == FRAME_TYPE.I_FRAME) >= 1), "the storage records nothing");
                }
            }
        }
    }
}

using System.Linq;
using CommonLib;
using DataMan.Enumerations;
using DataMan.Structs;
using Xunit;

namespace MstrClientMan.Tests
{
    /// <summary>A system initialization DataMan asks for.</summary>
    public partial class RequestTests
    {
        /// <summary>
        /// After the init the master reads its object list back from the DB; the storage, still
        /// logged in, stays connected there with its disks, as a new client's object list shows,
        /// and takes a camera activation.
        /// </summary>
        [Fact]
        public void SystemInitKeepsTheStorageConnected()
        {
            Answers a = WithObjectList();
            using (a.C)
                // Network only: the DDNS settings go back to their defaults; users and logins stay.
                Assert.Equal(ResponseCode.SystemInitialization_OK, a.Ask(c => c.Dm.RequestSystemInitialization(c.Group, (int)SYSTEM_INIT_TYPE.NETWORK),
                    Is(ResponseCode.SystemInitialization_OK, ResponseCode.SystemInitialization_Failed)).ResponseCode);
            Assert.NotEqual(0, m.ObjectInfo(DEF_NETWORK.LOCAL_STORAGE_UID).m_nStatus & (int)UNIT_STATUS.CONNECTED);

            Answers b = WithObjectList(false);
            using (b.C)
            {
                Assert.NotEqual(0, b.C.Dm.GetObject(b.C.Group, DEF_NETWORK.LOCAL_STORAGE_UID).status & (int)UNIT_STATUS.CONNECTED);
                Assert.Contains(b.C.Dm.GetAllObjects(b.C.Group).OfType<VNP_DISK_INFO>(), d => d.uid == DEF_NETWORK.LOCAL_STORAGE_UID);
                // An activation (of the slots as they are) is taken: the master holds the storage connected.
                VNP_BASE_UNIT nvr = b.C.Dm.GetObject(b.C.Group, DEF_NETWORK.LOCAL_STORAGE_UID);
                Assert.Equal(ResponseCode.ChangeObject_OK, b.Ask(c => c.Dm.RequestChangeObject(c.Group, nvr, (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE),
                    Is(ResponseCode.ChangeObject_OK, ResponseCode.ChangeObject_Failed)).ResponseCode);
            }
        }
    }
}

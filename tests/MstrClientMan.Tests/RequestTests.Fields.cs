using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DataMan.Structs;
using Xunit;

namespace MstrClientMan.Tests
{
    public partial class RequestTests
    {
        /// <summary>The storage's settings in the object list carry the values the master holds (DataMan's unit classes have their fields).</summary>
        [Fact]
        public void ObjectListCarriesTheStorageNetworkSetting()
        {
            Answers a = WithObjectList();
            using (a.C)
            {
                // The master's own record of the storage, to compare with what the client was
                // sent.
                RequestObj req = new RequestObj { m_nCommand = REQ_TYPE.REQ_OBJECT_INFO };
                req.m_lstData.Add(new Unit { m_nUID = DEF_NETWORK.LOCAL_STORAGE_UID });
                m.Sys.Request(req);
                NetworkInfo held = ((StorageServer)req.m_lstData[0]).m_NetworkInfo;
                // Exactly one network setting must hang under the storage.
                VNP_NETWORK_INFO net = a.C.Dm.GetAllObjects(a.C.Group).OfType<VNP_NETWORK_INFO>().Single(o => o.parent_p_uid == DEF_NETWORK.LOCAL_STORAGE_UID);
                // Not 0, so two unset fields cannot pass the equality check below.
                Assert.NotEqual(0, net.storage_control_port);
                Assert.Equal(held.m_nStorageControlPort, net.storage_control_port);
                Assert.Equal(held.m_nHTTPPort, net.http_port);
            }
        }
    }
}

using System;
using CommonLib;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using Xunit;

namespace MstrClientMan.Tests
{
    public partial class RequestTests
    {
        /// <summary>A second login on the same DataMan and group (after a wrong password) keeps the group: its requests are answered.</summary>
        [Fact]
        public void WrongPasswordThenRightOneGetsTheObjectList()
        {
            m.Licence(EVENT_TYPE.DEVICE_LICENSE_CHANGED);
            User admin = m.Admin();
            Answers a = new Answers(new Client());
            using (a.C)
            {
                // One predicate takes either outcome, so a refused login returns at once.
                Func<DeviceEventArgs, bool> auth = Is(ResponseCode.Authenticate_OK, ResponseCode.Authenticate_Failed);
                a.C.Dm.Connect(a.C.Group, "127.0.0.1", Master.Port, admin.m_strName, admin.m_strPassword + "x", VNPE_MODE.MODE_NET_SETUP, ConnectType.Connect);
                Assert.Equal(ResponseCode.Authenticate_Failed, a.Take(auth).ResponseCode);
                // Same DataMan and same group as the refused attempt.
                a.C.Dm.Connect(a.C.Group, "127.0.0.1", Master.Port, admin.m_strName, admin.m_strPassword, VNPE_MODE.MODE_NET_SETUP, ConnectType.Connect);
                Assert.Equal(ResponseCode.Authenticate_OK, a.Take(auth).ResponseCode);
                // The group must still answer after the earlier failure.
                Assert.NotNull(a.Ask(c => c.Dm.RequestObjectList(c.Group, global::DataMan.Seq.Increment()), e => e.ResponseCode == ResponseCode.ObjectList_OK));
            }
        }
    }
}

using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using Microsoft.Win32;
using Xunit;

namespace CommonLibTests
{
    /// <summary>The storage's network setting, as StrgSystemMan hands a changed card to _SystemInfo.</summary>
    public class NetworkSettingTests
    {
        [Fact]
        public void CardNotOnThisMachineIsLeftAlone()
        {
            // The tests run with the loopback device alone, so no adapter has this MAC.
            NetworkInfo info = new NetworkInfo();
            info.m_lstNicInfo = new List<NicInfo> { new NicInfo(), new NicInfo() };
            info.m_lstNicInfo[0].m_strMACAddress = "02:00:00:00:00:09";
            info.m_lstNicInfo[0].m_strIPAddress = "127.0.0.9";
            info.m_lstNicInfo[0].m_strFirstDNS = "127.0.0.53";
            info.m_lstNicInfo[0].m_strSecondDNS = "";

            Assert.Equal(0, _SystemInfo.SetNetworkInfo("02:00:00:00:00:09", ref info));
            Assert.Null(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\TcpIp\Parameters\Interfaces\", "NameServer", null));
        }
    }
}

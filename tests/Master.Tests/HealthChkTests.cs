using System.IO;
using CommonLib;
using CommonLib.Control;
using DllHealthChkMan;
using Xunit;

namespace Master.Tests
{
    public class HealthChkTests
    {
        private static RequestObj BandwidthRequest(string driveName)
        {
            RequestObj req = new RequestObj();
            req.m_nCommand = REQ_TYPE.REQ_GETIOBANDWIDTHTINFO;
            req.m_lstData.Add(new DiskInfo { m_strName = driveName });
            return req;
        }

        /// <summary>
        /// The root file system's disk is found, and once data has been written to it the
        /// disk's write bandwidth comes back above zero.
        /// </summary>
        [Fact]
        public void BandwidthRequestFillsTheDiskFigures()
        {
            string file = Path.Combine(Path.GetTempPath(), "healthchk-" + System.Guid.NewGuid() + ".bin");
            try
            {
                DiskInfo disk = null;
                for (int i = 0; i < 60 && (disk == null || disk.m_nWriteBandwidth == 0); i++)
                {
                    using (FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
                    {
                        fs.Write(new byte[4 << 20], 0, 4 << 20);
                        fs.Flush(true);
                    }
                    RequestObj req = BandwidthRequest("/");
                    Assert.Equal((int)RET_TYPE.RET_SUCCESS, HealthChkManager.GetInstance().Request(req));
                    Assert.Equal(RES_CODE.ACK, req.m_nResCode);
                    disk = (DiskInfo)req.m_lstData[0];
                    System.Threading.Thread.Sleep(500);
                }
                Assert.True(disk.m_nWriteBandwidth > 0);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void UnknownDriveIsAnError()
        {
            RequestObj req = BandwidthRequest("no-such-drive:");
            Assert.Equal((int)RET_TYPE.RET_ERROR, HealthChkManager.GetInstance().Request(req));
            Assert.Equal(0u, ((DiskInfo)req.m_lstData[0]).m_nWriteBandwidth);
        }
    }
}

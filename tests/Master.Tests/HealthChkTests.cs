using System.IO;
using CommonLib;
using CommonLib.Control;
using DllMstrClientMan;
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
        /// A client's bandwidth request to the master reaches the health check: the root file
        /// system's disk is found, not flagged, and once data has been written to it the disk's
        /// write bandwidth comes back above zero. An unknown drive is an error.
        /// </summary>
        [Fact]
        public void BandwidthRequestFillsTheDiskFigures()
        {
            // On the disk of the install tree (the test's /tmp is a memory file system).
            string file = Path.Combine(NiwLib.NiwInfo.NiwInfoManager.Path, "healthchk-" + System.Guid.NewGuid() + ".bin");
            using (MasterRun master = new MasterRun())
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
                    Assert.Equal((int)RET_TYPE.RET_SUCCESS, MstrClientMan.GetInstance().RequestToSysMan(req));
                    Assert.Equal(RES_CODE.ACK, req.m_nResCode);
                    disk = (DiskInfo)req.m_lstData[0];
                    System.Threading.Thread.Sleep(500);
                }
                Assert.True(disk.m_nWriteBandwidth > 0);
                Assert.Equal(DISPLAY_OPTION.NORMAL, disk.m_nDisplayOption);

                RequestObj unknown = BandwidthRequest("no-such-drive:");
                Assert.NotEqual((int)RET_TYPE.RET_SUCCESS, MstrClientMan.GetInstance().RequestToSysMan(unknown));
                Assert.Equal(0u, ((DiskInfo)unknown.m_lstData[0]).m_nWriteBandwidth);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

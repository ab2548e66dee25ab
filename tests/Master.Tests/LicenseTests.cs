using System.IO;
using DllLicenseMan;
using DllLicenseMan.Utility;
using Xunit;

namespace Master.Tests
{
    /// <summary>The calls the service manager tool (032) makes into USBLicense, on a machine without a key.</summary>
    public class LicenseTests
    {
        [Fact]
        public void ToolCallsAnswerNoKey()
        {
            // USBLicense keeps its key file path in static state, so each test sets it before
            // checking anything.
            USBLicense.initFilepathWithoutLogin();

            Assert.False(USBLicense.IsNum(USBLicense.GetCdkeyFromFile()));
            Assert.False(USBLicense.IsNum());
            Assert.False(USBLicense.IsSNRFromFile());
            Assert.Equal(-1, USBLicense.GetChannelFromFile());
            Assert.False(USBLicense.checkLicense());
            // With no key file, loading keys fails and leaves ListKey empty, as the next assert
            // checks.
            Assert.False(AddLicense.InitKeyFromFile());
            Assert.Empty(AddLicense.ListKey);
            Assert.Equal(LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000, USBLicense.GetModelType());
        }

        [Fact]
        public void KeyWrittenToTheFileIsStillRefused()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, new byte[1024]);
                // The key file is written, yet every check after it still refuses the key.
                Assert.True(USBLicense.SetupLicenseFILE("ABCD1234EFGH5678IJKL9012MN", file));
                USBLicense.initFilepath(file);

                Assert.False(USBLicense.IsKeyValid("ABCD1234EFGH5678IJKL9012MN"));
                Assert.Equal(-1, USBLicense.GetChannelFromFile());
                Assert.False(USBLicense.checkLicense());
                Assert.False(AddLicense.InitKeyFromFile());
                Assert.False(USBLicense.SetupLicenseUSB("ABCD1234EFGH5678IJKL9012MN"));
            }
            finally
            {
                File.Delete(file);
                // Puts the no-key path back so the other test, which shares USBLicense's static
                // state, starts from the same point.
                USBLicense.initFilepathWithoutLogin();
            }
        }
    }
}

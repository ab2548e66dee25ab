using NiwLib.Control.Service;
using Xunit;

namespace NiwLib.Tests
{
    /// <summary>
    /// Tests in one xunit collection run one after another; these start, kill and stop the log
    /// service that other tests in "LogManager" use.
    /// </summary>
    [Collection("LogManager")]
    public class Win32ServiceTests
    {
        [Fact]
        public void ServiceWithoutProgramIsNotStarted()
        {
            // The record service's program is not part of this tree.
            Assert.Equal(1060, Win32Service.StartWin32Service("BribeNex ware Record"));
            Assert.False(Win32Service.IsRunningWin32Service("BribeNex ware Record"));
        }

        [Fact]
        public void KilledServiceIsSeenStoppedAndStartsAgainOverItsLeftLockFile()
        {
            const string LogService = "NET-iware LogManager";
            if (!Win32Service.IsRunningWin32Service(LogService))
                Assert.Equal(0, Win32Service.StartWin32Service(LogService));

            // Killing the process instead of stopping the service leaves its lock file behind,
            // which the next start has to get past.
            Win32Service.KillWin32Process("NiwLogManager.exe");
            Assert.False(Win32Service.IsRunningWin32Service(LogService));

            Assert.Equal(0, Win32Service.StartWin32Service(LogService));
            Assert.Equal(0, Win32Service.StopWin32Service(LogService));
        }
    }
}

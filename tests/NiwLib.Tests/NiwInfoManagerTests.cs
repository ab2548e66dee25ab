using System;
using System.Diagnostics;
using System.IO;
using NiwLib.NiwInfo;
using Xunit;

namespace NiwLib.Tests
{
    public class NiwInfoManagerTests
    {
        /// <summary>
        /// Runs NiwIniRead.exe under mono as a separate process, so the value it prints must come
        /// from the file on disk rather than from anything held in this process. Output is read to
        /// the end before WaitForExit, so a full output pipe cannot stall the child.
        /// </summary>
        static string ReadInNewProcess(string section, string key)
        {
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(NiwInfoManager.Path, "Bin", "Service", "NiwIniRead.exe") + "\" " + section + " " + key)
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (var p = Process.Start(psi))
            {
                var text = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return text;
            }
        }

        [Fact]
        public void ValueWrittenIsReadBackByANewProcess()
        {
            // A fresh 32-digit hex GUID, so a value left by an earlier run cannot make the
            // read-back pass.
            var value = Guid.NewGuid().ToString("N");
            try
            {
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "TestValue", value);
                Assert.Equal(value, ReadInNewProcess(NiwInfoManager.UpdateSession, "TestValue"));
                // The shipped settings around it stay as they were.
                Assert.Equal("4505", ReadInNewProcess(NiwInfoManager.CommonSession, "MasterPort"));
            }
            finally
            {
                // Writing null clears the key even when an assertion fails, so the shared settings
                // file does not keep it.
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "TestValue", null);
            }
        }

        [Fact]
        public void KeyIsMatchedWithoutCaseOrTrailingBlankAndMissingKeyReadsEmpty()
        {
            // 033 writes "LastReleaseNote " with a trailing blank and reads "LastReleaseNote".
            try
            {
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "TestNote ", "x");
                Assert.Equal("x", NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "testnote"));
                // The write without the blank must replace the entry written with it, not add a
                // second one.
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "TestNote", "y");
                Assert.Equal("y", NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "TestNote"));
            }
            finally
            {
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "TestNote", null);
            }
            Assert.Equal("", NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "TestNote"));
        }
    }
}

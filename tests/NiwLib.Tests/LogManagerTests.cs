using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NiwLib.Control.Service;
using NiwLib.Diagnostics;
using NiwLib.NiwInfo;
using Xunit;

namespace NiwLib.Tests
{
    [Collection("LogManager")]
    public class LogManagerTests
    {
        const string LogService = "NET-iware LogManager";

        static string RepositoryText()
        {
            var dir = Path.Combine(NiwInfoManager.Path, "Log", "Repository");
            if (!Directory.Exists(dir)) return "";
            return string.Concat(Directory.GetFiles(dir, "NIWLog_*.csv").OrderBy(f => f).Select(f =>
            {
                try { return File.ReadAllText(f, Encoding.Unicode); } catch (IOException) { return ""; }
            }));
        }

        [Fact]
        public void DebugLinesReachLogManagerCsvInOrder()
        {
            // The log manager is started as the watchdog starts it: its service program under mono-service.
            bool startedHere = !Win32Service.IsRunningWin32Service(LogService);
            if (startedHere)
                Assert.Equal(0, Win32Service.StartWin32Service(LogService));
            try
            {
                Assert.True(Win32Service.IsRunningWin32Service(LogService));
                var text = "debug line " + Guid.NewGuid().ToString("N");

                // Lines sent before the manager's pipe listens are lost (as in the product), so the
                // line is sent again until it shows; the manager writes its buffer every 10 s.
                var watch = Stopwatch.StartNew();
                string line = null;
                while (line == null && watch.Elapsed < TimeSpan.FromSeconds(90))
                {
                    NIWDebug.WriteLine(text, "NiwLibTests", "Diagnostics", Level._2);
                    var sent = Stopwatch.StartNew();
                    while (line == null && sent.Elapsed < TimeSpan.FromSeconds(15))
                    {
                        line = RepositoryText().Split('\n').FirstOrDefault(l => l.Contains(text));
                        if (line == null) Thread.Sleep(500);
                    }
                }
                Assert.NotNull(line);
                // level, date time, service.module.thread, pid, message (DebugLogDataStruct's columns)
                var cols = line.TrimEnd('\r').Split('\t');
                Assert.Equal("2", cols[0]);
                Assert.StartsWith("NiwLibTests.Diagnostics.", cols[2]);
                Assert.Equal(Process.GetCurrentProcess().Id.ToString(), cols[3]);
                Assert.Equal(text, cols[4]);

                // Once it listens, 100 lines sent back to back all land, in the order they were sent.
                for (int i = 0; i < 100; i++)
                    NIWDebug.WriteLine(text + " " + i, "NiwLibTests", "Diagnostics", Level._2);
                var expected = Enumerable.Range(0, 100).Select(i => text + " " + i).ToArray();
                string[] burst = null;
                watch.Restart();
                while (watch.Elapsed < TimeSpan.FromSeconds(60))
                {
                    burst = RepositoryText().Split('\n').Select(l => l.TrimEnd('\r').Split('\t').Last())
                        .Where(m => m.StartsWith(text + " ")).ToArray();
                    if (burst.Length >= expected.Length) break;
                    Thread.Sleep(500);
                }
                Assert.Equal(expected, burst);
            }
            finally
            {
                if (startedHere)
                    Assert.Equal(0, Win32Service.StopWin32Service(LogService));
            }
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net.Sockets;
using System.Text;
using PipeLibrary;
using PipeLibrary.PipeUtility;
using Xunit;

namespace WatchDog.Tests
{
    public class WatchDogTests
    {
        private const int StorageControlPort = 4506;

        private static string AskPolicy()
        {
            try
            {
                using (var client = new TcpClient("127.0.0.1", 943))
                {
                    byte[] request = Encoding.UTF8.GetBytes("<policy-file-request/>");
                    client.GetStream().Write(request, 0, request.Length);
                    return new StreamReader(client.GetStream()).ReadToEnd();
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Pipe servers as the watchdog and the storage open theirs, keeping what arrives. On
        /// Dispose they stop (NiwPipe stops only when collected, and a server still listening
        /// would take its pipe name back from the next test's programs).
        /// </summary>
        private sealed class Listener : IDisposable
        {
            public readonly ConcurrentQueue<object> Received = new ConcurrentQueue<object>();
            private readonly string[] m_names;
            private readonly NiwPipe[] m_pipes;

            public Listener(bool isServiceReceive, params string[] names)
            {
                m_names = names;
                m_pipes = names.Select(name => new NiwPipe(name, isServiceReceive, 1)).ToArray();
                foreach (NiwPipe pipe in m_pipes)
                    pipe.OnReceive += data => Received.Enqueue(ObjectManager.BytesToObject(data));
            }

            public void Dispose()
            {
                foreach (NiwPipe pipe in m_pipes)
                    typeof(NiwPipe).GetField("IsRun", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pipe, false);
                foreach (string name in m_names)
                    NiwPipe.Send(name, ObjectManager.ObjectToBytes(new NicInfoUnit()));
            }
        }

        /// <summary>
        /// Stands in for a licensed master (the test's own LicenseUnit over WatchDogA) until the
        /// watchdog has run one check with it: the marker it keeps while unlicensed is gone.
        /// </summary>
        private static bool ReportLicensedUntilActivated(Install install)
        {
            byte[] licensed = ObjectManager.ObjectToBytes(new LicenseUnit() { IsActivated = true });
            return Install.WaitFor(() => { NiwPipe.Send("WatchDogA", licensed); return !File.Exists(install.LicenceMarker); }, 60);
        }

        /// <summary>
        /// The README's start: the watchdog starts the policy server and the log manager, storage
        /// and master services; when the storage stops answering its checker, the watchdog kills
        /// and restarts it.
        /// </summary>
        [Fact]
        public void WatchdogStartsServicesAndRestartsAStorageThatStopsAnswering()
        {
            using (var install = new Install(3000))
            {
                install.Start(Install.WatchDog);

                Assert.True(Install.WaitFor(() => AskPolicy().Contains("access-policy"), 60));
                Assert.True(Install.WaitFor(() => Install.Pid(Install.LogManager) != 0 && Install.Pid(Install.Storage) != 0 && Install.Pid(Install.Master) != 0, 120));
                Assert.True(Install.WaitFor(() => Install.Accepts(StorageControlPort), 60));

                int hung = Install.Pid(Install.Storage);
                Install.Signal(hung, "STOP");

                Assert.True(Install.WaitFor(() => Install.Pid(Install.Storage) != 0 && Install.Pid(Install.Storage) != hung, 240));
                Assert.True(Install.WaitFor(() => Install.Ended(hung), 60));
            }
        }

        /// <summary>
        /// With the master and storage running, their heartbeats and the master's licence state
        /// (no key here: not activated) arrive on the watchdog's pipe.
        /// </summary>
        [Fact]
        public void MasterAndStorageSendHeartbeatsAndTheMastersLicenceState()
        {
            using (var install = new Install(180000))
            using (var listener = new Listener(true, "WatchDogU", "WatchDogA"))
            {
                ConcurrentQueue<object> received = listener.Received;
                install.Start(Install.Storage);
                install.Start(Install.Master);

                Assert.True(Install.WaitFor(() => received.OfType<MasterHeartBeatUnit>().Any(u => u.time != 0)
                                                  && received.OfType<StorageHeartBeatUnit>().Any(u => u.time != 0)
                                                  && received.OfType<LicenseUnit>().Any(), 120),
                            "received: " + string.Join(", ", received.Select(o => o == null ? "null" : o.GetType().Name)));
                Assert.All(received.OfType<LicenseUnit>(), u => Assert.False(u.IsActivated));
            }
        }

        /// <summary>
        /// Without a licence the master reports itself not activated, and the watchdog shows it
        /// (its marker file) even after another report said activated.
        /// </summary>
        [Fact]
        public void WithoutALicenceTheWatchdogReportsTheMasterUnlicensed()
        {
            using (var install = new Install(180000, Install.Storage))
            {
                install.Start(Install.WatchDog);
                Assert.True(Install.WaitFor(() => Install.Pid(Install.Master) != 0, 120));
                Assert.True(Install.WaitFor(() => File.Exists(install.LicenceMarker), 60));

                Assert.True(ReportLicensedUntilActivated(install));
                Assert.True(Install.WaitFor(() => File.Exists(install.LicenceMarker), 60));
            }
        }

        /// <summary>
        /// A network card that appears is reported to the storage's pipe (a changed card list),
        /// once the watchdog has a list to compare with.
        /// </summary>
        [Fact]
        public void AChangedNetworkCardListIsSentToTheStorage()
        {
            using (var install = new Install(180000, Install.Master, Install.Storage, Install.LogManager))
            using (var listener = new Listener(false, "StorageA"))
            {
                ConcurrentQueue<object> received = listener.Received;
                install.Start(Install.WatchDog);
                Assert.True(Install.WaitFor(() => File.Exists(install.LicenceMarker), 60));
                Assert.True(ReportLicensedUntilActivated(install));
                Assert.Empty(received);

                Process.Start("ip", "link add wdtest0 type veth peer name wdtest1").WaitForExit();
                try
                {
                    Assert.True(Install.WaitFor(() => received.OfType<NicInfoUnit>().Any(u => u.bSignalToStorage), 60));
                }
                finally
                {
                    Process.Start("ip", "link del wdtest0").WaitForExit();
                }
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace WatchDog.Tests
{
    /// <summary>
    /// An install tree of the test's own under /tmp (the tests run with a private /tmp and process
    /// list, as .ci/test runs them): a copy of out/ whose settings the test sets, so that the
    /// services the watchdog starts keep their database, NIC file and licence marker there.
    /// Programs are run as the README runs them: mono-service with /tmp/&lt;program&gt;.lock.
    /// </summary>
    public sealed class Install : IDisposable
    {
        public const string WatchDog = "NiwWatchDogService.exe";
        public const string Master = "NiwMasterService.exe";
        public const string Storage = "NiwStorageService.exe";
        public const string LogManager = "NiwLogManager.exe";

        public readonly string Root = Path.Combine(Path.GetTempPath(), "wdroot_" + Guid.NewGuid().ToString("N"));

        public string ServiceDir { get { return Path.Combine(Root, "Bin", "Service"); } }
        public string LicenceMarker { get { return Path.Combine(Root, "licencing_inactivated.log"); } }

        /// <param name="heartBeatTime">INI Common/HeartBeatTime: the storage checker's period (ms).</param>
        /// <param name="leaveOut">programs not installed, so the watchdog cannot start them.</param>
        public Install(int heartBeatTime, params string[] leaveOut)
        {
            string outDir = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Install).Assembly.Location), "..", ".."));
            foreach (string dir in new[] { Path.Combine("Bin", "Service"), "Config", "Language" })
                Copy(Path.Combine(outDir, dir), Path.Combine(Root, dir));
            foreach (string program in leaveOut)
                File.Delete(Path.Combine(ServiceDir, program));
            // The settings as installed (030's NiwInfo.ini), not what another test left in out/.
            string ini = Path.Combine(outDir, "..", "030_NiwLib", "Config", "NiwInfo.ini");
            File.WriteAllText(Path.Combine(Root, "Config", "NiwInfo.ini"), Regex.Replace(File.ReadAllText(ini), @"(?m)^HeartBeatTime=.*$", "HeartBeatTime=" + heartBeatTime));
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Start(string program)
        {
            // mono-service does not start over a lock file that an earlier (killed) run left.
            if (Pid(program) == 0)
                File.Delete("/tmp/" + program + ".lock");
            var psi = new ProcessStartInfo("mono-service", string.Format("-l:/tmp/{0}.lock -d:{1} {1}/{0}", program, ServiceDir));
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process.Start(psi).WaitForExit();
        }

        /// <summary>The pid in the program's lock file while that process lives, else 0.</summary>
        public static int Pid(string program)
        {
            try
            {
                int pid = int.Parse(File.ReadAllText("/tmp/" + program + ".lock").Trim());
                return File.ReadAllText("/proc/" + pid + "/cmdline").Contains(program) ? pid : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Whether the process has ended: gone, or a zombie (no command line) that whoever inherited
        /// it has not reaped yet.
        /// </summary>
        public static bool Ended(int pid)
        {
            try
            {
                return File.ReadAllText("/proc/" + pid + "/cmdline").Length == 0;
            }
            catch (Exception)
            {
                return true;
            }
        }

        public static void Signal(int pid, string signal)
        {
            Process.Start(new ProcessStartInfo("kill", "-" + signal + " " + pid) { UseShellExecute = false }).WaitForExit();
        }

        public static bool Accepts(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect("127.0.0.1", port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                    return false;
                Thread.Sleep(200);
            }
            return true;
        }

        /// <summary>The watchdog first (it would restart the others), then what it started.</summary>
        public void Dispose()
        {
            foreach (string program in new[] { WatchDog, Master, Storage, LogManager })
            {
                int pid = Pid(program);
                if (pid == 0)
                    continue;
                Signal(pid, "KILL");
                WaitFor(() => Ended(pid), 30);
            }
            Directory.Delete(Root, true);
        }
    }
}

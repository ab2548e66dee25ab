using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NiwLib.NiwInfo;

namespace NiwLib.Control.Service
{
    /// <summary>
    /// Starts, stops and queries the service programs by their service names. Here a service is a
    /// program in Bin\Service run by mono-service with the lock file /tmp/&lt;program&gt;.lock (mono-service's
    /// default), which holds the pid of the running service. Start returns 0, an ErrCode value, or a
    /// Windows error code (1060: no such service).
    /// </summary>
    public static class Win32Service
    {
        private const int ERROR_SERVICE_DOES_NOT_EXIST = 1060;
        private const int WAIT_MS = 30000;

        private static readonly Dictionary<string, string> Programs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "NET-iware Master", "NiwMasterService.exe" },
            { "NET-iware Storage", "NiwStorageService.exe" },
            { "NET-iware LogManager", "NiwLogManager.exe" },
            { "NET-iware Watchdog", "NiwWatchDogService.exe" },
            { "BribeNex ware Record", "NiwRecordService.exe" },
        };

        private static string ProgramDir { get { return NiwInfoManager.Path + "Bin" + Path.DirectorySeparatorChar + "Service"; } }

        private static string LockFile(string program) { return Path.Combine("/tmp", program + ".lock"); }

        /// <summary>The pid in the service's lock file if that process is alive, else 0.</summary>
        private static int RunningPid(string serviceName)
        {
            string program;
            if (!Programs.TryGetValue(serviceName, out program)) return 0;
            try
            {
                int pid;
                // The pid must still run the program (a dead service's pid may have been reused).
                if (int.TryParse(File.ReadAllText(LockFile(program)).Trim(), out pid) &&
                    File.Exists("/proc/" + pid + "/cmdline") && File.ReadAllText("/proc/" + pid + "/cmdline").Contains(program))
                    return pid;
            }
            catch (Exception) { }
            return 0;
        }

        public static bool IsRunningWin32Service(string serviceName)
        {
            return RunningPid(serviceName) != 0;
        }

        public static int StartWin32Service(string serviceName)
        {
            try
            {
                string program;
                if (!Programs.TryGetValue(serviceName, out program) || !File.Exists(Path.Combine(ProgramDir, program)))
                    return ERROR_SERVICE_DOES_NOT_EXIST;
                if (RunningPid(serviceName) != 0)
                    return 0;
                // A lock file left by a program that died would keep mono-service from starting.
                File.Delete(LockFile(program));

                var psi = new ProcessStartInfo("mono-service",
                    string.Format("-l:\"{0}\" -d:\"{1}\" \"{2}\"", LockFile(program), ProgramDir, Path.Combine(ProgramDir, program)));
                psi.UseShellExecute = false;
                psi.EnvironmentVariables["MONO_IOMAP"] = "all";
                Process.Start(psi).WaitForExit();

                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < WAIT_MS)
                {
                    if (RunningPid(serviceName) != 0) return 0;
                    Thread.Sleep(200);
                }
                return ErrCode.TimeOut;
            }
            catch (Exception)
            {
                return ErrCode.Exception;
            }
        }

        public static int StopWin32Service(string serviceName)
        {
            try
            {
                int pid = RunningPid(serviceName);
                if (pid == 0) return 0;
                // SIGTERM makes mono-service call the service's OnStop.
                Process.Start(new ProcessStartInfo("kill", "-TERM " + pid) { UseShellExecute = false }).WaitForExit();
                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < WAIT_MS)
                {
                    if (!Directory.Exists("/proc/" + pid)) return 0;
                    Thread.Sleep(200);
                }
                return ErrCode.TimeOut;
            }
            catch (Exception)
            {
                return ErrCode.Exception;
            }
        }

        /// <summary>
        /// Linux: Mono names the process of a program run by mono (or mono-service) "mono-sgen"; the program's
        /// name is the last .exe in its command line.
        /// </summary>
        public static string GetProgramName(Process proc)
        {
            string exe = null;
            try { exe = File.ReadAllText("/proc/" + proc.Id + "/cmdline").Split('\0').LastOrDefault(arg => arg.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)); }
            catch (Exception) { }
            // A process that has exited since the list was taken has no name any more.
            try { return exe != null ? Path.GetFileNameWithoutExtension(exe) : proc.ProcessName; }
            catch (Exception) { return ""; }
        }

        /// <summary>Kills every process running the named program (e.g. "NiwStorageService.exe").</summary>
        public static void KillWin32Process(string processName)
        {
            foreach (var dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid) || pid == Process.GetCurrentProcess().Id) continue;
                try
                {
                    foreach (var arg in File.ReadAllText(dir + "/cmdline").Split('\0'))
                    {
                        if (string.Equals(Path.GetFileName(arg.Replace('\\', '/')), processName, StringComparison.OrdinalIgnoreCase))
                        {
                            Process.GetProcessById(pid).Kill();
                            // Killing is asynchronous: wait until the process is gone, so a start that
                            // follows does not see it running.
                            var watch = Stopwatch.StartNew();
                            while (Directory.Exists(dir) && File.ReadAllText(dir + "/cmdline").Length > 0 && watch.ElapsedMilliseconds < WAIT_MS)
                                Thread.Sleep(100);
                            break;
                        }
                    }
                }
                catch (Exception) { }
            }
        }
    }
}

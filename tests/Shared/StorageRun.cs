using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CommonLib;
using NiwLib.NiwInfo;

namespace Tests.Shared
{
    /// <summary>
    /// The storage server as its program runs: NiwStorageService.exe under mono-service (own lock file, fresh
    /// database through INI SSDBVersion), up once its master link port accepts; stopped with kill as the README
    /// stops it. The master's link (017 MstrRemoteMan) logs in to it.
    /// </summary>
    public sealed class StorageRun : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can write the machine's own database setting back.
        /// </summary>
        private readonly string m_strOldSSDBVersion = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "SSDBVersion");
        /// <summary>
        /// The name is unique per run. Dispose reads the service's process id from this file.
        /// </summary>
        private readonly string m_strLock = Path.Combine(Path.GetTempPath(), "storage_" + Guid.NewGuid().ToString("N") + ".lock");
        private readonly string m_strDBFile;

        public StorageRun()
        {
            // A new GUID per run gives the service a database file that no earlier run has
            // touched.
            string strDBVersion = "TestsStorage_" + Guid.NewGuid().ToString("N");
            m_strDBFile = Path.Combine(NiwInfoManager.Path, "system", strDBVersion + ".mdb");
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "SSDBVersion", strDBVersion);
            string strDir = Path.Combine(NiwInfoManager.Path, "Bin", "Service");
            ProcessStartInfo psi = new ProcessStartInfo("mono-service", string.Format("-l:{0} -d:{1} {1}/NiwStorageService.exe", m_strLock, strDir));
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // This waits only for the mono-service launcher. Readiness is judged by the port
            // below.
            Process.Start(psi).WaitForExit();
            // Up to about 60 s (600 polls of 100 ms) for the master link port to accept.
            if (!WaitFor(() => Accepts(DEF_NETWORK.DEFAULT_REMOTE_STORAGE_PORT)))
            {
                // A throwing constructor leaves no object for the caller to dispose, so cleanup
                // runs here first.
                Dispose();
                throw new Exception("the storage service did not start");
            }
        }

        /// <summary>One value of the storage program's own database (its file, as the constructor names it).</summary>
        public static string Db(string sql)
        {
            // The file name is read from the INI at call time, so this opens the current run's
            // database only while a StorageRun is live.
            string file = Path.Combine(NiwInfoManager.Path, "system", NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "SSDBVersion") + ".mdb");
            using (DbConnection con = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            using (DbCommand cmd = con.CreateCommand())
            {
                con.ConnectionString = "Data Source=" + file + ";Version=3;";
                cmd.CommandText = sql;
                con.Open();
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        public void Dispose()
        {
            try
            {
                // With no lock file there is no process id to stop.
                if (File.Exists(m_strLock))
                {
                    int nPid = int.Parse(File.ReadAllText(m_strLock).Trim());
                    Process.Start("kill", nPid.ToString()).WaitForExit();
                    WaitFor(() => !Running(nPid));
                }
            }
            finally
            {
                // The INI value is restored and the database deleted even when stopping the
                // process throws.
                NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "SSDBVersion", m_strOldSSDBVersion);
                File.Delete(m_strDBFile);
            }
        }

        private static bool Running(int nPid)
        {
            try
            {
                return !Process.GetProcessById(nPid).HasExited;
            }
            catch (ArgumentException)
            {
                // GetProcessById throws ArgumentException when no process has that id.
                return false;
            }
        }

        public static bool Accepts(int nPort)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect("127.0.0.1", nPort);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public static bool WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 600 && !cond(); i++)
                Thread.Sleep(100);
            // Evaluated once more after the last poll, so the result is the condition itself, not
            // whether the loop ran out.
            return cond();
        }

        /// <summary>
        /// Takes the first item that matches off the list (its writers pulse it under its lock), waiting for one
        /// within seconds; null when none comes.
        /// </summary>
        public static T Take<T>(List<T> lst, Func<T, bool> match, int seconds) where T : class
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            lock (lst)
            {
                // Monitor.Wait releases the lock while waiting. Every wake re-searches, because
                // the pulse may have been for an item that does not match.
                while (true)
                {
                    T item = lst.Find(i => match(i));
                    if (item != null)
                    {
                        lst.Remove(item);
                        return item;
                    }
                    // The remaining time is recomputed on each pass, so repeated wakes never
                    // extend the total wait beyond the given seconds.
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return null;
                    Monitor.Wait(lst, left);
                }
            }
        }
    }
}

using System;
using System.IO;
using System.Linq;

namespace UpdaterTestSetup
{
    /// <summary>
    /// Test data: the harmless "installer" the test update server hands out. It only leaves
    /// installed.txt beside itself, so a test can see that the updater started it, and whether the
    /// service manager tool still ran then.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            bool toolRuns = Directory.GetDirectories("/proc").Any(dir =>
            {
                try { return File.ReadAllText(dir + "/cmdline").Contains("NiwServiceManagerApp.exe"); } catch (Exception) { return false; }
            });
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "installed.txt"), toolRuns ? "installed while the tool ran" : "installed");
        }
    }
}

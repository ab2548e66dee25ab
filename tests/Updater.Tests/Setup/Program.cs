using System;
using System.IO;

namespace UpdaterTestSetup
{
    /// <summary>
    /// Test data: the harmless "installer" the test update server hands out. It only leaves
    /// installed.txt beside itself, so a test can see that the updater started it.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "installed.txt"), "installed");
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace NiwLib.NiwInfo
{
    /// <summary>
    /// Install paths and the program's settings file (Config\NiwInfo.ini under the install root).
    /// The programs run from <root>Bin\Service, so the root is two folders above this assembly.
    /// </summary>
    public static class NiwInfoManager
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public static readonly string CommonSession = "Common";
        public static readonly string UpdateSession = "Update";
        public static readonly string SetupToolSession = "SetupTool";

        public static readonly string Path = GetInstallPath();
        public static readonly string ConfigPath = Path + "Config" + System.IO.Path.DirectorySeparatorChar;
        public static readonly string IniPath = ConfigPath + "NiwInfo.ini";
        public static readonly string NICInfoPath = ConfigPath + "NicInfo.txt";

        private static string GetInstallPath()
        {
            // CodeBase: where the assembly was loaded from, also when a runner shadow-copies it.
            var dir = new DirectoryInfo(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath));
            // <root>Bin\Service -> <root>
            if (dir.Parent != null && dir.Parent.Parent != null)
                dir = dir.Parent.Parent;
            return dir.FullName.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
        }

        public static void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, IniPath);
        }

        public static string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(Section, Key, "", temp, 1024, IniPath);
            return temp.ToString();
        }
    }
}

/*
 * Reads and writes one INI file through the Win32 profile-string functions. Values that start or
 * end with a space are wrapped in apostrophes on write, and the apostrophes are removed on read.
 */
using System.Text;
using System.Runtime.InteropServices;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib;

namespace DllMstrSysMan
{
    class IniFile
    {
        public string path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal,
                                                          int size, string filePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // " a " is stored as "' a '"; only a value that starts or ends with a space is
            // changed.
            if (Value.Length > 0 && Value.Substring(0, 1) == " ")
                Value = "'" + Value;
            if (Value.Length > 0 && Value.Substring(Value.Length - 1, 1) == " ")
                Value = Value + "'";

            WritePrivateProfileString(Section, Key, Value, path);
        }
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // A missing key reads as "fail", and values longer than 254 characters are cut.
            GetPrivateProfileString(Section, Key, "fail", temp, 255, path);
            string strTemp = temp.ToString();
            // Removes the wrapping, so "' a '" reads back as " a ".
            if (strTemp.Length > 1 && strTemp.Substring(0, 2) == "' ")
                strTemp = strTemp.Substring(1, strTemp.Length - 1);
            if (strTemp.Length > 1 && strTemp.Substring(strTemp.Length - 2, 2) == " '")
                strTemp = strTemp.Substring(0, strTemp.Length - 1);
            return strTemp;
        }

    }
}

using System.Runtime.InteropServices;
using System.Text;
using System.Web;

namespace WEB_CLIENT_CC_WEB
{
  /// <summary>
  /// The [Common] settings of Config\NiwInfo.ini, the file the other programs read: the pages are served from
  /// <root>Web\WEBCLIENTCCWEB, two folders below the install root, and read it where the installer's registry
  /// values are absent.
  /// </summary>
  public static class IniSetting
  {
    [DllImport("kernel32")]
    private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

    public static string Path
    {
      get { return System.IO.Path.GetFullPath(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "../../Config/NiwInfo.ini")); }
    }

    public static string Read(string key)
    {
      StringBuilder value = new StringBuilder(2000);
      GetPrivateProfileString("Common", key, "", value, 2000, Path);
      return value.ToString();
    }
  }
}

using System;
using System.Globalization;
using System.Reflection;
using Microsoft.Win32;

namespace DataMan.Utility
{
  public class Control
  {
    /// <summary>
    /// 시간을 전달 해야 하는 공용 함수 입니다.
    /// 이 코드는 시간형식을 전달 해야 하는 곳에서 사용 해 주시기 바랍니다.
    /// </summary>
    /// <param name="dateTime">DateTime 형식의 임의의 값</param>
    /// <returns>DateTime에 해당하는 Time_T 값</returns>
    public static Int64 ConvertDateTimeToTimeT(DateTime dateTime)
    {
      Int64 nTime = 0;
      DateTime dwTime;

      if( dateTime.Kind == DateTimeKind.Utc )
      {
        // Create a DateTime for January 1, 1970.
        dwTime = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Millisecond, DateTimeKind.Utc);

        nTime = Convert.ToUInt32(Math.Abs((dateTime - dwTime).TotalSeconds));
      }
      else
      {
        if (TimeZone.CurrentTimeZone.IsDaylightSavingTime(dateTime) == true)
        {
          DaylightTime daylight = TimeZone.CurrentTimeZone.GetDaylightChanges(dateTime.Year);
          // Moves a daylight-saving local time back to standard time, to line up with the epoch
          // that is converted to local time below.
          dateTime = dateTime - daylight.Delta;
        }

        // Create a DateTime for January 1, 1970.
        dwTime = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Millisecond);

        // Change january 1, 1970 to Local Standard time
        dwTime = TimeZone.CurrentTimeZone.ToLocalTime(dwTime);

        nTime = Convert.ToUInt32(Math.Abs((dateTime - dwTime).TotalSeconds));
      }

      return nTime;
    }

    /// <summary>
    /// Application의 버전을 알려서 String 정보로 만들어 줌 (NiwTab에서 보여지는 버전)
    /// </summary>
    public static string GetVersion()
    {
      // The build number is read as days since 1970-01-01. Example: Build 10 gives 11 Jan 1970,
      // shown as "Model_v1.23_700111".
      Version TheVersion = Assembly.GetExecutingAssembly().GetName().Version;
      DateTime BuildDay = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
      BuildDay = BuildDay.AddDays(TheVersion.Build);
      string modelName = GetModelName();

      return string.Format("{0}_v1.23_{1:D02}{2:D02}{3:D02}", modelName, BuildDay.Year % 100, BuildDay.Month, BuildDay.Day);
    }

    /// <summary>
    /// Model Name을 반환 합니다.
    /// </summary>
    /// <returns>Model Name</returns>
    public static string GetModelName()
    {
      string regModel = GetRegValue("Model");

      // A missing or empty registry value falls back to the built-in model name.
      return (regModel != "") ? regModel : "SNS-SF032";
    }

    /// <summary>
    /// 레지스트리 정보를 가져옴
    /// </summary>
    public static string GetRegValue(string strName)
    {
      try
      {
        string strCommon = @"HKEY_LOCAL_MACHINE\SOFTWARE\Quavilor\VSS\BribeNex ware\Common";
        // Registry.GetValue returns null when the key is absent. ToString then throws, and the
        // catch turns that into "".
        return Registry.GetValue(strCommon, strName, "").ToString();
      }
      catch (Exception)
      {
        return "";
      }
    }

    /// <summary>
    /// 해당 레지스트리 정보에 값을 집어넣음 Registry write
    /// </summary>
    public static bool SetRegValue(string strName, object nValue)
    {
      try
      {
        string strCommon = @"HKEY_LOCAL_MACHINE\SOFTWARE\Quavilor\VSS\BribeNex ware\Common";
        // Writing under HKEY_LOCAL_MACHINE usually needs administrator rights. Any failure returns
        // false.
        Registry.SetValue(strCommon, strName, nValue);

        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}

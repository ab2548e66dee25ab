/*
 * Three small serializable holders: a UID with a day/night mode, a device ID with a path string,
 * and a named string-to-object dictionary that is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class DayNight : BaseObj
    {
        public UInt32 m_nUID;
        public DAY_NIGHT_MODE m_nMode;
    }

    [Serializable]
    public class DeviceID : BaseObj
    {
        public int m_nDeviceID;
        public string m_strSPPath;
    }

    [Serializable]
    public class WDictionary : BaseObj
    {
        public string m_strName;
        public Dictionary<string, object> m_dicData;
    }
}

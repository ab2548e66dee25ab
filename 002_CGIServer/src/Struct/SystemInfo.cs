using DataMan.Structs;

namespace CGIServer.Struct
{
    /// <summary>What sysinfo shows: the NVR of the object list, the login's MAC address and the master's time zone.</summary>
    public class SystemInfo
    {
        public string key;
        public string mac;
        public string version;
        public string modelName;
        public uint nvrUid;
        public int liveChCount;
        /// <summary>Channels of the per-channel lists (CGIHandle.MAXCHANNEL).</summary>
        public uint maxChannal = 64;
        public VNP_RES_TIMEZONE_INFO timezoneInfomation;

        /// <summary>The time zone has a daylight saving rule.</summary>
        public bool isDSTEnable
        {
            get { return timezoneInfomation != null && timezoneInfomation.daylight_month > 0; }
        }
    }
}

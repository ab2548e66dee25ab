#region Using Directives
using System;
using System.Xml.Serialization;

#endregion

namespace CommonLib
{
    #region DEF_NETWORK
    /// <summary>
    /// Define 된 내용 정리
    /// </summary>
    public class DEF_NETWORK // 명칭 간결화를 위해 접두어 네트워크를 주로 사용함
    {
        /// <summary>
        /// 일반 사용자 등록 갯수 10개
        /// 프로모션 모형 16개
        /// </summary>

        public static String LOCAL_ADDRESS = "127.0.0.1";

        public static UInt32 LOCAL_STORAGE_UID = 9;

        public static UInt32 DEFAULT_ADMIN_GROUP_UID = 4;
        public static UInt32 DEFAULT_ADMIN_UID = 5;
        public static UInt32 DEFAULT_ALERT_SOUND1_UID = 6;
        public static UInt32 DEFAULT_ALERT_SOUND2_UID = 7;
        public static UInt32 ROOT_SCHEDULE_UID = 2;
        public static UInt32 ROOT_USER_UID = 3;
        public static UInt32 ROOT_SCHEDULE_REMOTE_BACKUP_UID = 1;

        public static int DEFAULT_MULTICAST_TTL = 3;
        public static int DEFAULT_MULTICAST_PORT = 4504;
        public static int DEFAULT_RTSP_PORT = 1554;
        public static int DEFAULT_HTTP_PORT = 80;
        public static int DEFAULT_RESERVED_PORT = 4509;
        public static int DEFAULT_REMOTE_STORAGE_PORT = 4508;
        public static int DEFAULT_MEDIA_STORAGE_PORT = 4507;
        public static int DEFAULT_CONTROL_STORAGE_PORT = 4506;
        public static int DEFAULT_CONTROL_MASTER_PORT = 4505;

        public static String DEFAULT_MULTICAST_ADDRESS = "224.0.0.1";

        public static int HEARTBEAT_TIME = 5000;

        public static int DEFAULT_MAX_USER_COUNT = 10;
        public static int PROMOTION_MODEL_CHANNEL_COUNT = 16;
        public static int PEER_ADDRESS_COUNT = 5;

        public static int SVNP_DEVICE_ID = 9;
        public static int VNP_DEVICE_ID = 5;
        public static int SSNP_DEVICE_ID = 8;
        public static int ONVIF_DEVICE_ID = 14;

        public static int COM_MAJOR_VERSION = 27;
        public static int COM_MINOR_VERSION = 1;

        #region Hardware

        /// <summary>
        /// HW(MonitoringPort)
        /// </summary>
        public static String HARDWARE_MONITORING_PORT = "Intel(R) 82566DM-2 Gigabit Network Connection";
        /// <summary>
        /// HW(DeviceSourcePort)
        /// </summary>
        public static String HARDWARE_SOURCE_PORT = "Intel(R) PRO/1000 PL Network Connection";
        /// <summary>
        /// HW(DeviceConfigPort)
        /// </summary>
        public static String HARDWARE_CONFIG_PORT = "LAN9500 USB 2.0 to Ethernet 10/100 Adapter";

        /// <summary>
        /// HW(ClassCDefaultDNS1)
        /// </summary>
        public static String HARDWARE_DEFAULT_DNS1 = "168.126.63.1";
        /// <summary>
        /// HW(ClassCDefaultDNS2)
        /// </summary>
        public static String HARDWARE_DEFAULT_DNS2 = "168.126.63.2";
        /// <summary>
        /// HW(ClassCDefaultConfigIP)
        /// </summary>
        public static String HARDWARE_DEFAULT_CONFIG_IP = "192.168.1.100";
        /// <summary>
        /// HW(ClassCDefaultConfigSubnetMask)
        /// </summary>
        public static String HARDWARE_DEFAULT_CONFIG_SUBNETMASK = "255.255.255.0";

        /// <summary>
        /// HW(DefaultTimeZone)
        /// </summary>
        public static String HARDWARE_DEFAULT_TIMEZONE = "GMT Standard Time";

        #endregion

        public static String XNS_VERSION = "XNS SDK v2.511";
        public static String XNS_REG_SHORT_PATH = "Software\\Samsung\\VSS\\" + XNS_VERSION;
        public static String XNS_REG_LONG_PATH = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Samsung\\VSS\\" + XNS_VERSION;

        private DEF_NETWORK()
        {
        }
    }

    #endregion

    #region BaseObj

    [Serializable]
    public class BaseObj
    {
        /// <summary>
        /// 객체 타입
        /// </summary>
        public BASE_OBJ_TYPE m_nBaseType = BASE_OBJ_TYPE.NONE;
    }

    #endregion
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DataMan.Structs
{
    public class VNP_BASE_UNIT
    {
        public uint uid;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] oid = new byte[10];
        public byte type;
        public byte sub_type;
        public byte[] name = new byte[0];
        public ushort status;
        public ushort event_type;
        public uint parent_l_uid;
        public uint parent_p_uid;
    }

    public class VNP_ALARM_IN : VNP_BASE_UNIT
    {
    }

    public class VNP_ALARM_OUT : VNP_BASE_UNIT
    {
    }

    public class VNP_BACKUP_COMMON : VNP_BASE_UNIT
    {
    }

    public class VNP_BACKUP_MANUAL : VNP_BASE_UNIT
    {
        public uint[] cam_uid = new uint[0];
    }

    public class VNP_BACKUP_REMOTE : VNP_BASE_UNIT
    {
    }

    public class VNP_BACKUP_SCHEDULE : VNP_BASE_UNIT
    {
        public uint[] cam_uid = new uint[0];
    }

    public class VNP_CAMERA : VNP_BASE_UNIT
    {
        public byte video_on;
        public byte covert_on;
        public byte audio_on;
        public byte ptz_cap;
        public byte is_activated;
        public byte activate_index;
        public uint current_disk;
        public byte live_video_source;
        public byte live_video_source2;
        public byte record_video_source;
    }

    public class VNP_CAMERA_EXP_HOUR : VNP_BASE_UNIT
    {
        public uint rec_exp_hour;
    }

    public class VNP_CAMERA_RECV_BITRATE : VNP_BASE_UNIT
    {
    }

    public class VNP_CONFIG_EXPORT : VNP_BASE_UNIT
    {
        public string file_name;
        public uint file_size;
        public int progress;
    }

    public class VNP_DDNS_INFO : VNP_BASE_UNIT
    {
    }

    public class VNP_DEVICE : VNP_BASE_UNIT
    {
        public byte reconnect;
    }

    public class VNP_DEVICE_IPINSTALL : VNP_BASE_UNIT
    {
        public byte[] model_name = new byte[0];
        public byte[] vendor_name = new byte[0];
        public byte[] device_name = new byte[0];
        public byte[] mac_addr = new byte[0];
        public byte[] ip_addr = new byte[0];
        public byte[] subnet_addr = new byte[0];
        public byte[] gateway_addr = new byte[0];
        public ushort port;
        public ushort http_port;
        public byte[] password = new byte[0];
    }

    public class VNP_DEVICE_SP : VNP_BASE_UNIT
    {
    }

    public class VNP_DISK_INFO : VNP_BASE_UNIT
    {
        public byte[] disk_name = new byte[0];
    }

    public class VNP_EMAIL : VNP_BASE_UNIT
    {
    }

    public class VNP_EMAIL_CAMERA : VNP_BASE_UNIT
    {
        public uint camera_uid;
    }

    public class VNP_EMAIL_CAMERA_ALARM : VNP_BASE_UNIT
    {
        public uint email_uid;
    }

    public class VNP_EMAIL_CC : VNP_BASE_UNIT
    {
    }

    public class VNP_EMAIL_RECEIVER : VNP_BASE_UNIT
    {
    }

    public class VNP_EVENT_SOUND : VNP_BASE_UNIT
    {
    }

    public class VNP_EVENT_SOUND_FILE : VNP_BASE_UNIT
    {
    }

    public class VNP_HOLIDAY : VNP_BASE_UNIT
    {
    }

    public class VNP_LAYOUT : VNP_BASE_UNIT
    {
    }

    public class VNP_LOG_ITEM : VNP_BASE_UNIT
    {
    }

    public class VNP_MEDIA_INFO : VNP_BASE_UNIT
    {
        public byte protocol;
        public int timezone;
        public byte daylight;
    }

    public class VNP_NETWORK_INFO : VNP_BASE_UNIT
    {
        public int multicast_port;
    }

    public class VNP_NTP : VNP_BASE_UNIT
    {
        public byte server_status;
    }

    public class VNP_NVR : VNP_BASE_UNIT
    {
        public byte[] version = new byte[0];
        public byte[] model = new byte[0];
        public byte[] address = new byte[129];
        public byte[] address2 = new byte[129];
        public byte[] address3 = new byte[129];
        public byte[] address4 = new byte[129];
        public byte[] address5 = new byte[129];
        public int storage_control_port;
        public int storage_media_port;
        public uint[] camera_activate = new uint[128];
    }

    public class VNP_OVERLAP_TRACK : VNP_BASE_UNIT
    {
        public int m_nTrack;
        public int[] m_nTrackValue = new int[0];
    }

    public class VNP_PTZ_LIST : VNP_BASE_UNIT
    {
        public List<VNP_PTZ_POS> list = new List<VNP_PTZ_POS>();
    }

    public class VNP_PTZ_POS : VNP_BASE_UNIT
    {
        public int index;
        public int pan;
        public int tilt;
        public int zoom;
        public int speed;
    }

    public class VNP_RECORD_INFO : VNP_BASE_UNIT
    {
    }

    public class VNP_RESOLUTION_INFO : VNP_BASE_UNIT
    {
        public ushort width;
        public ushort height;
    }

    public class VNP_RESULT_TIME : VNP_BASE_UNIT
    {
        public List<VNP_TIMELINE> timeline = new List<VNP_TIMELINE>();
    }

    public class VNP_RES_LOGIN : VNP_BASE_UNIT
    {
        public uint max_camera_count;
        public byte[] mac_addr_list = new byte[0];
    }

    public class VNP_RES_TIMEZONE_INFO : VNP_BASE_UNIT
    {
        public int bias;
        // The rule of the TIMEZONE(_INFO) body (002 CGIServer reads it).
        public int standard_month;
        public int standard_dayOfweek;
        public int standard_day;
        public int standard_hour;
        public int daylight_month;
        public int daylight_dayOfweek;
        public int daylight_day;
        public int daylight_hour;
        public int daylight_bias;
    }

    public class VNP_SCHEDULE : VNP_BASE_UNIT
    {
    }

    public class VNP_SCHEDULE_LINE : VNP_BASE_UNIT
    {
    }

    public class VNP_SCHEDULE_REMOTE_BACKUP : VNP_BASE_UNIT
    {
    }

    public class VNP_SCHEDULE_REMOTE_BACKUP_COMMON : VNP_BASE_UNIT
    {
    }

    public class VNP_SCHEDULE_REMOTE_BACKUP_LINE : VNP_BASE_UNIT
    {
    }

    public class VNP_SYSTEM_SETTING : VNP_BASE_UNIT
    {
        public byte[] allowed_ip = new byte[10 * 129];
        public byte[] system_nic = new byte[4 * 289];
    }

    public class VNP_TIMELINE : VNP_BASE_UNIT
    {
        public uint time_start;
        public uint time_end;
        public uint record_type;
    }

    public class VNP_USER : VNP_BASE_UNIT
    {
        public byte[] password = new byte[0];
        public uint func_permission;
        public uint auth_cam_count;
        public byte depth_l;
        public byte[] description = new byte[0];
        public string email;
        public string phone;
    }

    public class VNP_VENDOR : VNP_BASE_UNIT
    {
    }

    public class VNP_VIDEO : VNP_BASE_UNIT
    {
    }

    public class VNP_VIDEO_INFO : VNP_BASE_UNIT
    {
        public VNP_CODEC_INFO sCodecInfo;
    }

    public class VNP_VIDEO_SETTING : VNP_BASE_UNIT
    {
    }

    public class VNP_CODEC_INFO : VNP_BASE_UNIT
    {
        public byte codec_type;
        public int resolution_info_value;
        public int resolution_info_count;
        public int compression_value;
        public uint frame_rate_value;
        public uint bitrate_value;
        public List<VNP_RESOLUTION_INFO> resolutionList = new List<VNP_RESOLUTION_INFO>();
    }

}

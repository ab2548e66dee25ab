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
        public uint unit_cap;
        public int preset;
    }

    public class VNP_ALARM_OUT : VNP_BASE_UNIT
    {
    }

    public class VNP_BACKUP_COMMON : VNP_BASE_UNIT
    {
        public byte retry_cycle;
        public ushort retry_count;
        public byte use_autodel;
        public ushort autodel_duration;
    }

    public class VNP_BACKUP_MANUAL : VNP_BASE_UNIT
    {
        public uint[] cam_uid = new uint[0];
        public int range_start_time;
        public int range_end_time;
        public byte file_format;
        public byte device;
        public byte[] path = new byte[0];
        public uint size;
        public uint progress;
        public int overlap_track_id;
        public int overlap_track_index;
        public int overlap_track_count;
    }

    public class VNP_BACKUP_REMOTE : VNP_BASE_UNIT
    {
    }

    public class VNP_BACKUP_SCHEDULE : VNP_BASE_UNIT
    {
        public uint[] cam_uid = new uint[0];
        public byte cycle_type;
        public byte start_dayweek;
        public int start_time;
        public byte range_start_dayweek;
        public int range_start_time;
        public byte range_end_dayweek;
        public int range_end_time;
        public byte server_type;
        public byte[] drive_path = new byte[0];
        public byte[] path = new byte[0];
        public byte[] nas_id = new byte[0];
        public byte[] nas_pwd = new byte[0];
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
        public byte[] noid = new byte[10];
        public uint unit_cap;
        public uint play_cap;
        public uint speed_cap;
        public uint speedslow_cap;
        public byte audio_rec_on;
        public uint schedule_uid;
        public byte rec_type;
        public byte is_start_manual;
        public int motion_pre;
        public int motion_post;
        public int alarm_pre;
        public int alarm_post;
        public int vloss_pre;
        public int iv_pre;
        public int iv_post;
        public int audio_pre;
        public int audio_post;
        public int usable_alarm_in_count;
        public int event_duration;
        public int video_source_count;
        public byte normal_resolution;
        public byte normal_quality;
        public byte normal_framerate;
        public int resolution_cap;
        public int framerate_cap;
        public int quality_cap;
        public byte normal_rec_frame_type;
        public int normal_rec_fps;
        public byte event_rec_frame_type;
        public int event_rec_fps;
        public byte normal_rec_max_frame_type;
        public int normal_rec_max_fps;
        public byte event_rec_max_frame_type;
        public int event_rec_max_fps;
        public int disk;
        public byte video_codec;
        public byte audio_codec;
        public byte audio_encoder;
        public int talk_sample_rate;
        public int talk_bits_per_sample;
        public int talk_channel;
        public int talk_frame_size;
        public uint schedule_remote_backup_uid;
        public int rec_autodel_duration;
        public byte[] remote_name = new byte[0];
        public byte[] remote_model = new byte[0];
    }

    public class VNP_CAMERA_EXP_HOUR : VNP_BASE_UNIT
    {
        public uint rec_exp_hour;
    }

    public class VNP_CAMERA_RECV_BITRATE : VNP_BASE_UNIT
    {
        public uint bitrate;
    }

    public class VNP_CONFIG_EXPORT : VNP_BASE_UNIT
    {
        public string file_name;
        public uint file_size;
        public int progress;
        public uint item;
    }

    public class VNP_DDNS_INFO : VNP_BASE_UNIT
    {
        public byte use_ddns;
        public byte ddns_type;
        public byte[] ddns_host_name = new byte[0];
        public byte[] ddns_id = new byte[0];
        public byte[] ddns_password = new byte[0];
        public int ddns_update_duration;
        public byte[] mac_addr = new byte[0];
    }

    public class VNP_DEVICE : VNP_BASE_UNIT
    {
        public byte reconnect;
        public uint unit_cap;
        public byte[] vendor_name = new byte[0];
        public byte[] model_name = new byte[0];
        public byte[] version = new byte[0];
        public byte addr_type;
        public byte[] mac_addr = new byte[0];
        public byte[] address = new byte[0];
        public uint device_port;
        public ushort http_port;
        public byte[] user_id = new byte[0];
        public byte[] password = new byte[0];
        public byte[] ddns_id = new byte[0];
        public byte enc;
        public byte priority;
        public byte[] display_name = new byte[0];
        public byte protocol_type;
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
        public int device_sp_id;
        public byte[] device_sp_path = new byte[0];
    }

    public class VNP_DISK_INFO : VNP_BASE_UNIT
    {
        public byte[] disk_name = new byte[0];
        public byte disk_type;
        public uint free_space;
        public uint used_space;
        public uint total_space;
        public byte disk_status;
        public uint write_bandwidth;
        public uint display_option;
    }

    public class VNP_EMAIL : VNP_BASE_UNIT
    {
        public byte[] subject = new byte[0];
        public int receiver_count;
        public int cc_count;
        public int camera_count;
        public byte[] sender_name = new byte[0];
        public byte[] sender_address = new byte[0];
        public byte[] sender_server = new byte[0];
        public byte use_sender_authentication;
        public byte[] sender_id = new byte[0];
        public byte[] sender_password = new byte[0];
        public ushort smtp_port;
        public byte smtp_use_ssl;
    }

    public class VNP_EMAIL_CAMERA : VNP_BASE_UNIT
    {
        public uint camera_uid;
        public int email_event_type;
        public byte alarm_in_count;
    }

    public class VNP_EMAIL_CAMERA_ALARM : VNP_BASE_UNIT
    {
        public uint email_uid;
        public uint camera_uid;
    }

    public class VNP_EMAIL_CC : VNP_BASE_UNIT
    {
        public byte[] cc_address = new byte[0];
    }

    public class VNP_EMAIL_RECEIVER : VNP_BASE_UNIT
    {
        public byte[] receiver_address = new byte[0];
    }

    public class VNP_EVENT_SOUND : VNP_BASE_UNIT
    {
        public byte[] device_event_sound = new byte[0];
        public byte[] record_event_sound = new byte[0];
        public byte use_event_sound_type;
    }

    public class VNP_EVENT_SOUND_FILE : VNP_BASE_UNIT
    {
        public byte[] file_name = new byte[0];
    }

    public class VNP_HOLIDAY : VNP_BASE_UNIT
    {
        public int date;
        public byte cycle_type;
        public int cycle_count;
        public int range_start;
        public byte range_type;
        public int range_count;
        public int range_end;
    }

    public class VNP_LAYOUT : VNP_BASE_UNIT
    {
    }

    public class VNP_LOG_ITEM : VNP_BASE_UNIT
    {
        public int log_datetime;
        public uint log_type;
        public byte[] description = new byte[0];
        public byte[] user = new byte[0];
        public byte[] what = new byte[0];
        public byte[] before = new byte[0];
        public byte[] after = new byte[0];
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
        public byte nic_use_count;
        public byte[] mac1 = new byte[0];
        public byte bandwidth1;
        public byte[] mac2 = new byte[0];
        public byte bandwidth2;
        public ushort storage_remote_port;
        public ushort master_control_port;
        public ushort storage_control_port;
        public ushort storage_media_port;
        public ushort reserved_port;
        public ushort http_port;
        public ushort rtsp_port;
        public ushort accept_user_count;
        public byte client_connection_type;
        public byte[] multicast_addr = new byte[0];
        public byte multicast_ttl;
    }

    public class VNP_NTP : VNP_BASE_UNIT
    {
        public byte server_status;
        public byte set_mode;
        public byte[] address = new byte[0];
        public ushort year;
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;
        public byte use_schedule;
        public uint cycle_sec;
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
        public byte server_mode;
        public byte[] user_id = new byte[0];
        public byte[] password = new byte[0];
        public int storage_remote_port;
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
        public byte use_autodel_recfile;
        public uint rec_file_size;
        public int rec_autodel_duration;
        public byte use_overwrite;
        public uint min_free_space;
        public uint max_pre_rec;
        public byte use_recover_rec;
    }

    public class VNP_RESOLUTION_INFO : VNP_BASE_UNIT
    {
        public ushort width;
        public ushort height;
        public uint framerate_max;
        public uint bitrate_CBR_min;
        public uint bitrate_CBR_max;
        public uint bitrate_VBR_min;
        public uint bitrate_VBR_max;
        public uint bitrate_CBR_default;
        public uint bitrate_VBR_default;
    }

    public class VNP_RESULT_TIME : VNP_BASE_UNIT
    {
        public List<VNP_TIMELINE> timeline = new List<VNP_TIMELINE>();
    }

    public class VNP_RES_LOGIN : VNP_BASE_UNIT
    {
        public uint max_camera_count;
        public byte[] mac_addr_list = new byte[0];
        public byte[] id = new byte[0];
        public uint func_permission;
        public int cur_time;
        public int timezone;
        public byte is_daylight;
        public int model_cap_count;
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
        public int standard_bias;
    }

    public class VNP_SCHEDULE : VNP_BASE_UNIT
    {
        public int line_count_1;
        public int line_count_2;
        public int line_count_3;
        public int line_count_4;
        public int line_count_5;
        public int line_count_6;
        public int line_count_7;
        public int line_count_8;
    }

    public class VNP_SCHEDULE_LINE : VNP_BASE_UNIT
    {
        public byte dayofweek;
        public byte start_hour;
        public byte start_minute;
        public byte end_hour;
        public byte end_minute;
        public int rec_type;
    }

    public class VNP_SCHEDULE_REMOTE_BACKUP : VNP_BASE_UNIT
    {
    }

    public class VNP_SCHEDULE_REMOTE_BACKUP_COMMON : VNP_BASE_UNIT
    {
        public ushort file_size;
        public uint min_free_space;
        public byte use_autodel_backupfile;
        public ushort autodel_duration;
        public byte use_overwrite;
        public byte retry_cycle;
    }

    public class VNP_SCHEDULE_REMOTE_BACKUP_LINE : VNP_BASE_UNIT
    {
    }

    public class VNP_SYSTEM_SETTING : VNP_BASE_UNIT
    {
        public byte[] allowed_ip = new byte[10 * 129];
        public byte[] system_nic = new byte[4 * 289];
        public byte language;
        public byte date_format;
        public byte delimeter;
        public byte overwrite_option;
        public ushort save_log_duration;
        public uint save_log_type;
        public byte[] windows_logon_id = new byte[0];
        public byte[] windows_logon_pwd = new byte[0];
        public byte use_restarting;
        public byte restart_duration_day;
        public int restart_duration_time;
        public byte system_nic_count;
        public byte use_ipfilter;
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
        public byte[] vendor_name = new byte[0];
        public byte[] device_name = new byte[0];
        public int device_sp_id;
        public int exist_mac;
        public int update;
        public byte[] address_type = new byte[0];
        public byte[] ip = new byte[0];
        public byte[] url = new byte[0];
        public byte[] quavilor_ddns = new byte[0];
        public byte[] samsung_ddns = new byte[0];
        public byte[] ipolis_ddns = new byte[0];
    }

    public class VNP_VIDEO : VNP_BASE_UNIT
    {
        public uint unit_cap;
        public int video_info_size;
    }

    public class VNP_VIDEO_INFO : VNP_BASE_UNIT
    {
        public VNP_CODEC_INFO sCodecInfo;
        public byte codec_count;
        public byte current_codec_id;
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
        public byte codec_id;
        public byte changed_Item;
        public byte quality_count;
        public byte quality_value;
        public byte compression_count;
        public byte bitrate_control_count;
        public byte bitrate_control_value;
        public byte gop_size_min;
        public byte gop_size_max;
        public byte gop_size_value;
        public uint profile_mode;
        public List<VNP_RESOLUTION_INFO> resolutionList = new List<VNP_RESOLUTION_INFO>();
    }

}

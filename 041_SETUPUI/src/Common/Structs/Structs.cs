/*
 * Plain data records for setup units: a common base holds identity, naming, type codes, tree
 * position and status, and video, system setting, NVR and NTP records add their own public fields.
 * Each record is a mutable class with public fields and no validation, so callers fill and read
 * fields directly. Equality for all of them comes from the base and depends on the uid alone.
 */
using System;
using System.Collections.Generic;

namespace SETUP_UI.Common.Structs
{

    #region Base unit 구조체

    /// <summary>
    /// Lookups that go through IEquatable, such as List.Contains, treat two units with the same uid
    /// as the same item, even if their name or type differs.
    /// </summary>
    public class Baseunit : IEquatable<Baseunit>
    {
        public uint uid;
        public string name;
        public string description;
        public byte type;
        public byte sub_type;
        public byte event_type;
        public byte depth_l;
        public byte depth_p;
        public uint parent_l_uid;
        public uint parent_p_uid;
        public uint size;
        public ushort status;

        public bool Equals(Baseunit other)
        {
            // Only uid is compared, so a Video and an Nvr that share a uid also count as equal,
            // because the argument is typed as Baseunit.
            if (this.uid == other.uid)
                return true;

            return false;
        }
    }

    public class Video : Baseunit
    {
        public byte[] oid;
        public int unit_cap;
        public uint video_info_size;
        /// <summary>
        /// Constructors add nothing, so every field starts at its default and array or list fields
        /// such as oid stay null until they are assigned.
        /// </summary>
        public Video()
            : base()
        {

        }
    }

    public class SystemSetting : Baseunit
    {
        public List<string> allowed_ip;
        public byte date_format;
        public byte delimeter;
        public byte language;
        public byte overwrite_option;
        public byte restart_duration_day;
        public DateTime restart_duration_time;
        public ushort save_log_duration;
        public uint save_log_type;
        public string system_nic;
        public byte system_nic_count;
        public byte use_ipfilter;
        public byte use_restarting;
        public string windows_logon_id;
        public string windows_logon_pwd;
        public SystemSetting()
            : base()
        {

        }
    }

    public class Nvr : Baseunit
    {
        public string address;
        public string address2;
        public string address3;
        public string address4;
        public string address5;
        public uint[] camera_activate;
        public string model;
        public string oid;
        public string password;
        public byte server_mode;
        public int storage_control_port;
        public int storage_media_port;
        public int storage_remote_port;
        public string user_id;
        public string version;
        public Nvr()
            : base()
        {

        }
    }

    public class Ntp : Baseunit
    {
        public string address;
        public byte cycle;
        public byte day;
        public byte hour;
        public byte minute;
        public byte month;
        public byte second;
        public byte server_status;
        public byte set_mode;
        public byte use_schedule;
        public ushort year;
        public uint cycle_sec;
        public Ntp()
            : base()
        {

        }
    }

    #endregion Base unit 구조체
}

/*
 * Groups one camera's settings as plain public fields on a Baseunit subclass, with no properties
 * or change notification, so bound views do not learn of field writes; each field's C# type fixes
 * its range, for example byte fields hold 0 to 255 and ushort fields 0 to 65535.
 */
namespace SETUP_UI.Common.Structs
{
    public class CameraInfo : Baseunit
    {
        /// <summary>
        /// Flags such as is_activated, audio_on and video_on are bytes, not bools, so callers must
        /// test them against a number.
        /// </summary>
        public byte activate_index;
        public ushort Alarm_post;
        public ushort Alarm_pre;
        public int audio_codec;
        public byte audio_on;
        public byte covert_on;
        public int current_disk;
        public int disk;
        public ushort event_duration;
        public byte event_rec_fps;
        public byte event_rec_frame_type;
        public byte event_rec_max_fps;
        public byte event_rec_max_frame_type;
        public uint framerate_cap;
        public byte is_activated;
        public byte is_start_manual;
        public ushort iv_post;
        public ushort iv_pre;
        public byte live_video_source;
        public byte live_video_source2;
        public ushort motion_post;
        public ushort motion_pre;
        /// <summary>
        /// noid, oid, remote_model and remote_name are the only reference-typed fields and stay
        /// null until assigned.
        /// </summary>
        public string noid;
        public byte normal_framerate;
        public byte normal_quality;
        public byte normal_rec_fps;
        public byte normal_rec_frame_type;
        public byte normal_rec_max_fps;
        public byte normal_rec_max_frame_type;
        public byte normal_resolution;
        public string oid;
        public int play_cap;
        public int ptz_cap;
        public uint quality_cap;
        public byte rec_type;
        public byte record_video_source;
        public string remote_model;
        public string remote_name;
        public uint resolution_cap;
        public uint schedule_remote_backup_uid;
        public uint schedule_uid;
        public int speed_cap;
        public int speedslow_cap;
        public short talk_bits_per_sample;
        public short talk_channel;
        public int talk_frame_size;
        public int talk_sample_rate;
        public int unit_cap;
        public byte usable_Alarm_in_count;
        public int video_codec;
        public byte video_on;
        public byte video_source_count;
        public ushort vloss_pre;
    }
}

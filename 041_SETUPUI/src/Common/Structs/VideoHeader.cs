/*
 * Holds a frame's header fields. Two of its bytes pack several small values, which the properties
 * below read and write by shifting and masking. Each setter keeps only the low bits of the value
 * that fit the field and leaves the other bits of the byte unchanged.
 */
namespace SETUP_UI.Common.Structs
{
	#region		STRUCT 정의
	public class VideoHeader
	{
		public byte codec_type;
		public ushort frame_height;
		public ushort frame_sequence;
		public uint frame_size;

		/// <summary>
		/// Bits 0-5 hold frame_rate (0-63) and bits 6-7 hold frame_type (0-3). For example, 0x5E
		/// gives frame_type 1 and frame_rate 30.
		/// </summary>
		public byte frame_type_frame_rate;

		public ushort frame_width;

		// byte형
		public byte igroup_count;

		/// <summary>
		/// Flag bits from high to low: 7 is_audiosrc, 6 is_motion_region, 5 is_motion, 4 is_Alarm,
		/// 3 is_videoloss, 1 is_covert, 0 reserved. Bit 2 has no accessor here.
		/// </summary>
		public byte is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved;

		public byte pgroup_count;
		public uint rec_id;

		public int rec_time_high;
		public int rec_time_low;
		public byte stream_type;


		public byte frame_rate
		{
			get { return (byte)(frame_type_frame_rate & 0x3f); }
			// Setting 70 stores 70 & 0x3f = 6, because values above 63 wrap into the six-bit
			// field.
			set { frame_type_frame_rate = (byte) ((frame_type_frame_rate & ~0x3f) | (value & 0x3f)); }
		}

		public byte frame_type
		{
			get { return (byte)((frame_type_frame_rate >> 6) & 0x3); }
			// The masked value is shifted to bits 6-7 before the OR, because << binds tighter than
			// |. A value of 5 stores type 1.
			set { frame_type_frame_rate = (byte)((frame_type_frame_rate & ~(0x3 << 6)) | (value & 0x3) << 6); }
		}

		public byte is_Alarm
		{
			get { return (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved >> 4) & 0x1); }
			// Each flag setter stores only bit 0 of the value, so 2 clears the flag and 3 sets it.
			set { is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved = (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved & ~(0x1 << 4)) | (value & 0x1) << 4); }
		}

		public byte is_audiosrc
		{
			get { return (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved >> 7) & 0x1); }
			set { is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved = (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved & ~(0x1 << 7)) | (value & 0x1) << 7); }
		}

		public byte is_covert
		{
			get { return (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved >> 1) & 0x1); }
			set { is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved = (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved & ~(0x1 << 1)) | (value & 0x1) << 1); }
		}

		public byte is_motion
		{
			get { return (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved >> 5) & 0x1); }
			set { is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved = (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved & ~(0x1 << 5)) | (value & 0x1) << 5); }
		}

		public byte is_motion_region
		{
			get { return (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved >> 6) & 0x1); }
			set { is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved = (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved & ~(0x1 << 6)) | (value & 0x1) << 6); }
		}

		public byte is_videoloss
		{
			get { return (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved >> 3) & 0x1); }
			set { is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved = (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved & ~(0x1 << 3)) | (value & 0x1) << 3); }
		}

		public byte reserved
		{
			get { return (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved >> 0) & 0x1); }
			set { is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved = (byte)((is_audiosrc_is_videoloss_is_Alarm_is_motion_is_motion_region_is_covert_reserved & ~(0x1 << 0)) | (value & 0x1) << 0); }
		}
	}
	#endregion		STRUCT 정의
}

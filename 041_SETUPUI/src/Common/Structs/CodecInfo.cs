/*
 * Holds one codec's settings as public fields: an id and a type, count/value pairs for
 * compression, frame rate, quality, resolution and bitrate control, GOP bounds, and resolution
 * entries.
 */
using System.Collections.Generic;
using DataMan.Structs;
using DataMan.Types;

namespace SETUP_UI.Common.Structs
{
    public class CodecInfo
    {
        public byte changed_Item;

        public byte codec_id;
        public ushort codec_type;

        public byte compression_count;
        public byte compression_value;

        public byte frame_rate_count;
        public uint frame_rate_value;

        public byte quality_count;
        public byte quality_value;

        public byte resolution_count;
        public byte resolution_value;

        public byte bitrate_control_count;
        public byte bitrate_control_value;

        public byte bitrate_value;

        public byte gop_size_min;
        public byte gop_size_max;
        public byte gop_size_value;

        public byte resolution_info_count;
        public byte resolution_info_value;
        /// <summary>
        /// Starts as an empty list, so a new instance never holds null here.
        /// </summary>
        public List<VNP_RESOLUTION_INFO> resolutionInfoList = new List<VNP_RESOLUTION_INFO>();
    }
}

/*
 * Plain field container for video settings: codec, quality, compression, frame rate, resolution,
 * uid and changed_type.
 */
using SETUP_UI.Common.Structs;


namespace SETUP_UI.Common.Structs
{
    public class VideoStting
    {
        public uint uid;
        public uint changed_type;
        public byte codec_type;
        public byte quality;
        public byte compression;
        public ushort frame_rate;
        public VideoResolution resolution;
    }
}

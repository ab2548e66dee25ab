using System.Runtime.InteropServices;

namespace CommonLib.Network
{
    // Frame headers at the start of the first media packet of a frame. Packed, little-endian; the
    // client's copies (DataMan.Structs) lay out the same bytes.

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDIA_VIDEO_HEADER
    {
        public byte stream_type;
        public byte frame_type;
        public byte codec_type;
        public ushort frame_width;
        public ushort frame_height;
        public uint frame_size;                                     // bytes after this header
        public uint rec_time_high;                                  // seconds (time_t)
        public uint rec_time_low;                                   // milliseconds
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MEDIA_AUDIO_HEADER
    {
        public byte stream_type;
        public byte codec_type;
        public uint frame_size;
        public uint rec_time_high;
        public uint rec_time_low;
    }
}

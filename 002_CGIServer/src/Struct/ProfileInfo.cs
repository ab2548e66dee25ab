using CGIServer.Enumerations;

namespace CGIServer.Struct
{
    /// <summary>A channel of the profile view (negative numbers: unknown).</summary>
    public class ProfileInfo
    {
        public CGIE_PROFILE_CODEC_TYPE codec;
        public string resolution;
        public int quality;
        public CGIE_PROFILE_PTZ_CAP ptz;
        public int framerate;
        public int bitrate;
    }
}

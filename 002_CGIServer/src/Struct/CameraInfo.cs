using CGIServer.Enumerations;

namespace CGIServer.Struct
{
    /// <summary>A channel of the camera view.</summary>
    public class CameraInfo
    {
        public string name;
        public CGIE_CAMERA_VIDEO_STATUS video;
        public CGIE_CAMERA_AUDIO_STATUS audio;
    }
}

/*
 * Holds one received audio or video frame: the payload bytes, timing values and alarm and motion
 * flags, on top of the inherited MEDIA_VIDEO_HEADER fields, whose frame_type, codec_type and
 * frame_rate StreamBuffer reads when queuing and recording.
 */
using DataMan.Structs;
using WEB_CLIENT_CC.Structs;


namespace WEB_CLIENT_CC.GTileContainer
{
    public class FrameInfo : MEDIA_VIDEO_HEADER
    {
        private byte[] _abytFrame;
        private long _frameTime;

        MediaType _mediaType;
        public MediaType AVMediaType
        {
            get { return _mediaType; }
            set { _mediaType = value; }
        }

        public byte[] Frame
        {
            get { return _abytFrame; }
            set { _abytFrame = value; }
        }

        public long FrameTime
        {
            get { return _frameTime; }
            set { _frameTime = value; }
        }       
        public double bufferingFramerate;
        public long TimeStamp { get; set; }
        public long PrintTimeStamp { get; set; }

        public long G726AudioInfo;

        public byte isAlarm { get; set; }
        public byte isMotion { get; set; }
	}
}

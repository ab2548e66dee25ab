/*
 * Carries one received media frame: the packed header fields inherited from VideoHeader plus the
 * payload bytes, media type, timing values and separate alarm and motion bytes. StreamBuffer
 * queues these objects and hands them out.
 */
using SETUP_UI.Common.Structs;

namespace SETUP_UI.Common
{
    public class FrameInfo : VideoHeader
    {
        byte[]  _abytFrame;

        public double bufferingFramerate = 0;

        private long _frameTime;
        private MediaType _mediaType;

        public FrameInfo()
        {
        }

        public MediaType AVMediaType 
        { 
            set
            {
                _mediaType = value;
            }
            get
            {
                return _mediaType;
            }
        }

        public byte[] Frame
        {
            get
            {
                return _abytFrame;
            }
            set
            {
                
                _abytFrame = value;
            }
        }

        public long FrameTime 
        { 
            set
            {
                _frameTime = value;
            }
            get
            {
                return _frameTime;
            }
        }

        public long TimeStamp { set; get; }

        /// <summary>
        /// These are stored bytes of their own. Setting them does not change the is_Alarm or
        /// is_motion bits in the inherited packed header byte.
        /// </summary>
        public byte isAlarm { set; get; }
        public byte isMotion { set; get; }
    }
}

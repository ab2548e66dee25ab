using System;

namespace CommonLib
{
    /// <summary>
    /// One media frame passed between managers (OnMedia).
    /// </summary>
    [Serializable]
    public class MediaObj : BaseObj
    {
        public uint m_nMediaID;
        public MEDIA_TYPE m_nMediaType;
        public FRAME_TYPE m_nFrameType;
        public CODEC_TYPE m_nCodecType;
        public int m_nWidth;
        public int m_nHeight;
        public int m_nSpeed;
        public uint m_nUID;             // camera UID
        public uint m_nSeqID;           // frame sequence
        public DateTime m_tTime;        // frame time
        public int m_nFrameRate;
        public byte[] m_btData;         // frame bytes

        public MediaObj()
        {
            m_nBaseType = BASE_OBJ_TYPE.MEDIA;
        }

        public MediaObj Copy()
        {
            return (MediaObj)this.MemberwiseClone();
        }
    }
}

using System;
using CommonLib.Control;

namespace CommonLib.Units
{
    [Serializable]
    public class Video : Unit
    {
        public Byte[] m_byteOID;
        public UNIT_CAP m_nUnitCap;
        public int m_nResolutionCap;
        public int m_nFrameRateCap;
        public int m_nQualityCap;
        public VideoGetInfo m_VideoGetInfo;

        public Video()
        {
            m_byteOID = new byte[10];
            m_VideoGetInfo = new VideoGetInfo();
        }

        /// <summary>
        /// Shallow: m_byteOID and m_VideoGetInfo are shared with the original, so edits through the
        /// copy reach it.
        /// </summary>
        public Video Copy()
        {
            return (Video)this.MemberwiseClone();
        }
    }
}

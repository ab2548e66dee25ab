/*
 * Serializable PTZ position: object ID, UID, mode, pan, tilt, zoom, flip, ceiling and speed as
 * ints, plus a UInt32 parent PID.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class PtzPos : BaseObj
    {
        public byte[] m_aOID = new byte[10];
        public int m_nUID;
        public int m_nMode;         //mode 0:없음, 1:PT, 2:PPT
        public int m_nPan;
        public int m_nTilt;
        public int m_nZoom;
        public int m_Flip;
        public int m_nCeiling;
        public int m_nSpeed;
        public UInt32 m_nParentPID;
    }
}

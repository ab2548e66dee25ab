using System;

namespace CommonLib.Control
{
    [Serializable]
    public class MediaTalkCtrl : BaseCtrl
    {
        /// <summary>
        /// The frame data is used only with TALK_SEND; TALK_START and TALK_STOP open and close the
        /// talk session.
        /// </summary>
        public byte[] m_btOID = new byte[10];            //I  (021 copies the camera OID into it)
        public MEDIA_CONTROL m_nControl;  //I
        public byte[] m_btFrameData;      //I
    }
}

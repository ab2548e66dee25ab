using System;

namespace CommonLib.Control
{
    [Serializable]
    public class MediaReq : BaseCtrl
    {
        /// <summary>
        /// In. and Out mark which fields the client fills in and which the reply fills in.
        /// </summary>
        public UInt32 m_nVideoUID;      //In. : VideoUnit'UID
        public UInt32 m_nMediaID;       //Out : Client's Media ID
        public UInt32 m_nAgentMID;      //Out : Proxy media id (m_lstMediaID데이터 교체하기 위해) 
        public byte[] m_aOID;			//In.(Clip Req.시) : Media Object ID
        public STREAM_TYPE m_nStreamType;		//In.
        public CLIENT_PROTOCOL_TYPE m_nPtclType;		//In.
        public UInt32 m_nMulticastMID;	//In.
        public string m_strMulticastIP;	//In.
        public UInt16 m_nMulticastPort;	//In.
        public UInt16 m_nTtl;			//In.
        public DateTime m_tStart;	//In. : Start time for record search
        public DateTime m_tEnd;	//In. : End Time for record search
        public UInt32 m_nStartRecID;	//Out : Start record id for record search reply.
        public UInt32 m_nEndRecID;		//Out : End record id for record search reply.
        public bool m_bUseExtDrive;
        public DRIVE_INDEX m_nExtDriveType;
        public int m_nProfileID;
        public int m_nTrackID;
        /// <summary>
        /// An int used as a flag, with nonzero requesting a paused start.
        /// </summary>
        public int m_bPause;
        /// <summary>
        /// These int times carry the same search range as m_tStart and m_tEnd, in the form the
        /// TimeAPI search uses.
        /// </summary>
        public int m_nStartTime;	//In. : Start time for TimeAPI record search
        public int m_nEndTime;	//In. : End Time for TimeAPI record search
    }
}

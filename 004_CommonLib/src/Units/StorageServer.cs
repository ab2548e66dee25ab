/*
 * Server subclass for storage units. The constructor sets the unit type, UID, default name and
 * login, adds the local address as a peer, and allocates zero-filled per-camera and alarm-out
 * arrays. Copy is shallow.
 */
using System;
using CommonLib.Control;

namespace CommonLib.Units
{
    [Serializable]
    public class StorageServer : Server
    {
        //String
        public String m_strUserID;
        public String m_strPassword;
        public String m_strMasterMAC;

        //UInt32
        public UInt32[] m_arrActivatedCamUID;
        public UInt32[] m_arrActivatedAlarmOutUID;
        public UInt32[] m_arrActivatedCamBitrate;

        //Record
        public UInt32[] m_arrActivatedCamRecHour;

        public DRIVE_INDEX m_RemovedAllocateDisk;

        public StorageServer()
        {
            m_nType = UNIT_TYPE.STORAGE_SERVER;
            m_nUID = DEF_NETWORK.LOCAL_STORAGE_UID;
            m_strName = "BribeNex ware";
            m_strUserID = "admin";
            m_strPassword = "4321";
            m_strMasterMAC = "";

            m_lstPeerAddress.Add(String.Format("{0}", DEF_NETWORK.LOCAL_ADDRESS)); //localhost 

            // The camera arrays hold 128 entries and the alarm-out array holds 32, all starting at
            // 0.
            m_arrActivatedCamUID = new UInt32[128];
            m_arrActivatedAlarmOutUID = new UInt32[32];
            m_arrActivatedCamBitrate = new UInt32[128];
            m_arrActivatedCamRecHour = new UInt32[128];

            m_RemovedAllocateDisk = DRIVE_INDEX.NONE;
        }

        //Cloning Support
        public StorageServer Copy()
        {
            // The copy shares these arrays with the original.
            return (StorageServer)this.MemberwiseClone();
        }
        //Cloning Support
    }
}

/*
 * Holds a server's network settings: the NIC list, service ports, client protocol, multicast
 * options, and search and backup channel counts. Initialize fills them from DEF_NETWORK defaults
 * and INI values, and Copy returns a shallow copy.
 */
using System;
using System.Collections.Generic;





namespace CommonLib.Control
{
    [Serializable]
    public class NetworkInfo : BaseObj
    {
        public int m_nNicUseCount;
        public List<NicInfo> m_lstNicInfo = new List<NicInfo>();
        public int m_nStorageRemotePort;
        public int m_nMasterControlPort;
        public int m_nStorageControlPort;
        public int m_nStorageMediaPort;
        public int m_nReservedPort;
        public int m_nHTTPPort;
        public int m_nRTSPPort;
        public int m_nMaxUserCount;
        public CLIENT_PROTOCOL_TYPE m_nProtocolType;
        public string m_strMulticastAddress;
        public int m_nMulticastPort;
        public int m_nMulticastTTL;
        public int m_nSearchUserCount;
        public int m_nSearchChannelCount;
        public int m_nBackupChannelCount;
        //Service Support

        public void Initialize(MODEL_TYPE model)
        {
            // For SRN_0000 the NIC count and NIC list are left as they were. Every other model
            // gets a count of 1 and, further down, a list reset to two new NicInfo entries.
            if (model != MODEL_TYPE.SRN_0000)
                m_nNicUseCount = 1;

            m_nStorageRemotePort = DEF_NETWORK.DEFAULT_REMOTE_STORAGE_PORT;
            m_nMasterControlPort = DEF_NETWORK.DEFAULT_CONTROL_MASTER_PORT;
            m_nStorageControlPort = DEF_NETWORK.DEFAULT_CONTROL_STORAGE_PORT;
            m_nStorageMediaPort = DEF_NETWORK.DEFAULT_MEDIA_STORAGE_PORT;
            m_nReservedPort = DEF_NETWORK.DEFAULT_RESERVED_PORT;
            m_nHTTPPort = DEF_NETWORK.DEFAULT_HTTP_PORT;
            m_nRTSPPort = DEF_NETWORK.DEFAULT_RTSP_PORT;

            m_nMaxUserCount = DEF_NETWORK.DEFAULT_MAX_USER_COUNT;
            m_nProtocolType = CLIENT_PROTOCOL_TYPE.TCP;
            m_strMulticastAddress = String.Format(DEF_NETWORK.DEFAULT_MULTICAST_ADDRESS);
            m_nMulticastPort = DEF_NETWORK.DEFAULT_MULTICAST_PORT;
            m_nMulticastTTL = DEF_NETWORK.DEFAULT_MULTICAST_TTL;

            if (model != MODEL_TYPE.SRN_0000)
            {
                m_lstNicInfo.Clear();
                
                NicInfo nicInfo = new NicInfo();
                m_lstNicInfo.Add(nicInfo);

                nicInfo = new NicInfo();
                m_lstNicInfo.Add(nicInfo);
            }
            m_nSearchUserCount = 16;
            
            m_nSearchChannelCount = 4;
            // A non-empty SearchChannel value in the common INI section overrides the default of
            // 4. Convert.ToInt32 throws FormatException on non-numeric text.
            String strTemp = NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "SearchChannel");
            if (strTemp != "")
            {
                m_nSearchChannelCount = Convert.ToInt32(strTemp);
            }

            // BackupChannel has no default here, so an empty value leaves the field unchanged,
            // which is 0 on a new object.
            String strTemp1 = NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "BackupChannel");
            if (strTemp1 != "")
            {
                m_nBackupChannelCount = Convert.ToInt32(strTemp1);
            }
        }
        //Service Support

        //Cloning Support
        public NetworkInfo Copy()
        {
            // MemberwiseClone is shallow: the copy shares m_lstNicInfo with the original, so
            // changing the list through one object changes the other.
            return (NetworkInfo)this.MemberwiseClone();
        }
        //Cloning Support
    }
}

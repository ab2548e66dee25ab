/*
 * Base class for server units, holding an OID, server mode, peer addresses and a settings object
 * for each area. The constructor creates an empty instance of each, so none of them is null on a
 * new object, and Copy returns a shallow copy.
 */
using System;
using System.Collections.Generic;
using CommonLib.Control;


namespace CommonLib.Units
{
    [Serializable]
    public class Server : Unit
    {
        public Byte[] m_byteOID;
        public SERVER_MODE m_nServerMode;
        public List<String> m_lstPeerAddress;
        public String m_strVersion;
        public RegInfo m_regInfo;
        public List<DiskInfo> m_lstDiskInfo;
        public RecordInfo m_RecordInfo;
        public NetworkInfo m_NetworkInfo;
        public DDNSInfo m_DDNSInfo;
        public SystemCfg m_SystemCfg;
        public EventSound m_EventSound;
        public String m_strModel;
        public BackupInfo m_BackupInfo;
        public ScheduleRemoteBackupInfo m_SRBackupInfo;

        //Service Support
        public NTPInfo m_NTPInfo;
        //Service Support

        public Server()
        {
            // The settings objects, such as m_NetworkInfo, are only constructed here; their
            // Initialize methods are not called.
            m_byteOID = new byte[10];

            m_nServerMode = SERVER_MODE.MAIN;
            m_lstPeerAddress = new List<String>();
            m_strVersion = "";

            m_regInfo = new RegInfo();

            m_lstDiskInfo = new List<DiskInfo>();
            m_RecordInfo = new RecordInfo();

            m_NetworkInfo = new NetworkInfo();
            m_DDNSInfo = new DDNSInfo();
            m_SystemCfg = new SystemCfg();
            m_EventSound = new EventSound();
            m_strModel = "";
            m_BackupInfo = new BackupInfo();
            m_SRBackupInfo = new ScheduleRemoteBackupInfo();
            //Service Support
            m_NTPInfo = new NTPInfo();
            //Service Support
        }

        //Cloning Support
        public Server Copy()
        {
            // MemberwiseClone shares every list, array and settings object with the original, so
            // edits made through the copy show in both.
            return (Server)this.MemberwiseClone();
        }
        //Cloning Support
    }
}

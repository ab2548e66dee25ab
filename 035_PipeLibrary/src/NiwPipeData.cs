/*
 * Holds the status record passed over the pipe: NiwStatus groups five unit objects. Each class is
 * marked [Serializable] so ObjectManager.ObjectToBytes can turn the whole graph into bytes for
 * PipeStream.Write. PipeErrCode lists the outcomes a pipe operation can report.
 */
using System;

namespace PipeLibrary
{
    [Serializable]
    public class NiwStatus
    {
        public MasterHeartBeatUnit MasterHeartBeatUnit { get; set; }
        public StorageHeartBeatUnit StorageHeartBeatUnit { get; set; }
        public RecordHeartBeatUnit RecordHeartBeatUnit { get; set; }
        public LicenseUnit LicenseUnit { get; set; }
        public NicInfoUnit NicInfoUnit { get; set; }


        /// <summary>
        /// Creates every unit up front so a new status never has null members, and a freshly
        /// serialized status carries default values: zero times, false flags and null strings.
        /// </summary>
        public NiwStatus()
        {
            MasterHeartBeatUnit = new MasterHeartBeatUnit();
            StorageHeartBeatUnit = new StorageHeartBeatUnit();
            RecordHeartBeatUnit = new RecordHeartBeatUnit();
            LicenseUnit = new LicenseUnit();
            NicInfoUnit = new NicInfoUnit();
        }
    }

    [Serializable]
    public class MasterHeartBeatUnit
    {
        public uint time;
    }

    [Serializable]
    public class StorageHeartBeatUnit
    {
        public uint time;
        public bool DoRestartRecord;
    }

    [Serializable]
    public class RecordHeartBeatUnit
    {
        public uint time;
    }

    [Serializable]
    public class NicInfoUnit
    {
        public string strNic1;
        public string strMacAddress1;
        public string strIPAddress1;

        public string strNic2;
        public string strMacAddress2;
        public string strIPAddress2;

        public int nNicUseCount;     //2: Network 이상

        public bool bSignalToStorage; //네트워크 이슈 발생시 한번 Storage로 이슈 시그널 신호 보냈는지?
    }

    [Serializable]
    public class LicenseUnit
    {
        public bool IsActivated;
    }


    
    public enum PipeErrCode
    {
        Success,
        NotConnect,
        Exception,
        UnauthorizedAccessException,
        TimeoutException,
        /// <summary>
        /// Alias sharing TimeoutException's value 4, so the two compare equal and a switch cannot
        /// list both as separate cases.
        /// </summary>
        E_NOT_FOUND_PIPE = TimeoutException,
    }
}

namespace CGIServer.Struct
{
    /// <summary>A user group of the master's object list and the rights of its func_permission.</summary>
    public class UsergroupInfo
    {
        // func_permission bits (as the setup screens set them and SessionInfo reads them).
        private const uint LIVE_LOGIN = 0x1;
        private const uint LIVE_PTZ = 0x4;
        private const uint SEARCH_LOGIN = 0x10;
        private const uint SEARCH_BACKUP = 0x20;

        public uint uid;
        public int index;
        public string name;

        public bool isExistLiveAuth;
        public bool isExistSearchAuth;
        public bool isExistBackupAuth;
        public bool isExistBiDirectionalAudioAuth;
        public bool isExistRecordLockAuth;
        public bool isExistPTZAuth;
        public bool isExistRemoteAlarmAuth;
        public bool isExistShutdownAuth;

        public bool[] lstLiveChsAuth;
        public bool[] lstSearchAuth;
        public bool[] lstBackupAuth;

        /// <summary>Sets the rights from the group's func_permission; the permission set has no bit for talk, record lock, remote alarm or shutdown.</summary>
        public void GetFuncPerminission(uint func_permission)
        {
            isExistLiveAuth = (func_permission & LIVE_LOGIN) != 0;
            isExistPTZAuth = (func_permission & LIVE_PTZ) != 0;
            isExistSearchAuth = (func_permission & SEARCH_LOGIN) != 0;
            isExistBackupAuth = (func_permission & SEARCH_BACKUP) != 0;
            isExistBiDirectionalAudioAuth = false;
            isExistRecordLockAuth = false;
            isExistRemoteAlarmAuth = false;
            isExistShutdownAuth = false;
        }
    }
}

namespace CGIServer.Struct
{
    /// <summary>A user of the master's object list; the password is fetched when needed.</summary>
    public class UserInfo
    {
        public string userID;
        public string userPassword;
        public uint userUid;
        public uint groupUid;
        public int index;
        public int groupIndex;
    }
}

using System;

namespace CGIServer.Struct
{
    /// <summary>A mobile session (mobilesession add): the user, the client's key and the session key handed back; it expires two hours after creation.</summary>
    public class SessionConnectionInfo
    {
        public string id;
        public string uniqueKey;
        public uint sessionKey;
        public DateTime creationTime = DateTime.Now;
    }
}

/*
 * Serializable session record whose ID list starts empty rather than null, with one session ID and
 * a client type.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class SessionInfo : BaseObj
    {
        public List<UInt32> m_lstSessionID = new List<UInt32>();
        public UInt32 m_sessionID;
        public CLIENT_TYPE m_clientType;
    }
}

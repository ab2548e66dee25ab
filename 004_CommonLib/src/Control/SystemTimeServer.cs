using System;

namespace CommonLib.Control
{
    [Serializable]
    public class SystemTimeServer : BaseObj
    {
        /// <summary>
        /// Only one of the two fields is used, depending on the search or sync mode of the request.
        /// </summary>
        public string m_strURL;            // nonsync=true, URL for uninterrupted clock sync,
        public DateTime m_tDateTime;       // nonsync=false, time to manually set
    }
}

using System;
using CGIServer.Enumerations;

namespace CGIServer.Struct
{
    /// <summary>One CGI request as CGIHandle.CGICommandToRequest reads it from the query.</summary>
    public class CGIRequestObj
    {
        /// <summary>
        /// Starts as UNDEFINE, so a request whose command was never read from the query stays apart
        /// from every real command.
        /// </summary>
        public CGIE_CMD_TYPE m_nCommand = CGIE_CMD_TYPE.UNDEFINE;
        public string m_sID;
        public string m_sKey;
        public string m_sSID;
        public string m_sChannel;
        public int m_nChannel;
        public CGIE_PTZ_TYPE m_nPTZComand;
        public int m_nSpeed;
        public int m_nYear;
        public int m_nMon;
        public string m_sDate;
        public string m_sStime;
        public string m_sEtime;
        public int m_nOverlap;
    }
}

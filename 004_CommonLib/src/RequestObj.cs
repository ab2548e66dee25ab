using System;
using System.Collections.Generic;

namespace CommonLib
{
    /// <summary>
    /// One entry of the requestor stack: the manager that passed the request on and the sequence
    /// number it gave it, so the response can be routed back to it.
    /// </summary>
    [Serializable]
    public class Requestor
    {
        public MAN_TYPE m_nManType;
        public uint m_nSeqID;

        public Requestor(MAN_TYPE nManType, uint nSeqID)
        {
            m_nManType = nManType;
            m_nSeqID = nSeqID;
        }
    }

    /// <summary>
    /// A request travelling from manager to manager; the same object comes back as the response
    /// (m_nResCode set). Every manager that forwards it pushes itself on m_Requestor, and the
    /// answering side pops the last one to know where the response goes.
    /// </summary>
    [Serializable]
    public class RequestObj : BaseObj
    {
        public REQ_TYPE m_nCommand;
        public SUB_REQ_TYPE m_nSubCommand;
        public RES_CODE m_nResCode;
        public uint m_nSeqID;
        public ushort m_lSessionID;
        public uint m_nStorageUID;
        public int m_nParam;
        public int m_nParam2;
        public bool m_bSyncResponse;
        public NIW_PROTOCOL_TYPE m_ProtocolType;

        public List<BaseObj> m_lstData;
        public List<Requestor> m_Requestor;

        public RequestObj()
        {
            m_nBaseType = BASE_OBJ_TYPE.REQUEST;
            m_lstData = new List<BaseObj>();
            m_Requestor = new List<Requestor>();
        }

        public void PushRequestor(MAN_TYPE nManType, uint nSeqID)
        {
            m_Requestor.Add(new Requestor(nManType, nSeqID));
        }

        /// <summary>
        /// Takes the last requestor off the stack. Returns the number of requestors left, or -1
        /// when the stack was empty (the ref values are then left as they were).
        /// </summary>
        public int PopRequestor(ref MAN_TYPE nManType, ref uint nSeqID)
        {
            int nLast = m_Requestor.Count - 1;
            if (nLast < 0)
                return -1;

            nManType = m_Requestor[nLast].m_nManType;
            nSeqID = m_Requestor[nLast].m_nSeqID;
            m_Requestor.RemoveAt(nLast);
            return nLast;
        }

        /// <summary>
        /// The manager the response would go to next, or MAN_TYPE.NONE when nobody is waiting.
        /// </summary>
        public MAN_TYPE PeekLastManType()
        {
            if (m_Requestor.Count == 0)
                return MAN_TYPE.NONE;
            return m_Requestor[m_Requestor.Count - 1].m_nManType;
        }

        /// <summary>
        /// Own lists (same data items, same requestors), so popping or adding on the copy leaves
        /// the original as it is.
        /// </summary>
        public RequestObj Copy()
        {
            RequestObj copy = (RequestObj)this.MemberwiseClone();
            copy.m_lstData = new List<BaseObj>(m_lstData);
            copy.m_Requestor = new List<Requestor>(m_Requestor);
            return copy;
        }
    }

    /// <summary>
    /// A request for the DB manager: the query mode, the object the query is about, and the rows
    /// read back in m_lstData.
    /// </summary>
    [Serializable]
    public class RequestDBObj : RequestObj
    {
        public QUERY_MODE m_nQryMode;
        public BaseObj m_qryObj;
    }

    /// <summary>
    /// A request with the time it was seen, for requests kept waiting in a list.
    /// </summary>
    public class RequestObjTime
    {
        public RequestObj m_ReqObj;
        public DateTime m_tTime;

        public RequestObjTime(RequestObj ReqObj, DateTime tTime)
        {
            m_ReqObj = ReqObj;
            m_tTime = tTime;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;

namespace CommonLib.IManager
{
    /// <summary>
    /// Base of every server manager. A manager offers inputs (m_lstInput, one per destination
    /// manager): the destination takes one with GetInput(its type) and accepts it into one of its
    /// sinks (AcceptInput). Requests then go input → sink → destination's Request; responses,
    /// events and media go back sink → input → the offering manager's OnResponse/OnEvent/OnMedia.
    /// </summary>
    public abstract class BaseMan : IDisposable
    {
        public MAN_TYPE m_nManType;
        public SERVICE_STATUS m_nStatus;
        public List<IManInput> m_lstInput;
        public List<IManInputSink> m_lstInputSink;

        private int m_nSeqID;

        protected BaseMan()
        {
            m_nManType = MAN_TYPE.NONE;
            m_nStatus = SERVICE_STATUS.NONE;
            m_lstInput = new List<IManInput>();
            m_lstInputSink = new List<IManInputSink>();
            m_nSeqID = 0;
        }

        public MAN_TYPE ManType
        {
            get { return m_nManType; }
        }

        public virtual int StartService() { return 0; }
        public virtual int StopService() { return 0; }
        public virtual int PauseService() { return 0; }
        public virtual int ContinueService() { return 0; }
        public virtual int ReleaseService() { return 0; }

        /// <summary>
        /// Takes another manager's input into a sink of this manager; -1 when not taken.
        /// </summary>
        public virtual int AcceptInput(IManInput input) { return -1; }

        public virtual int Request(RequestObj reqObj) { return -1; }
        public virtual int OnResponse(RequestObj resObj) { return -1; }
        public virtual int OnEvent(EventObj eventObj) { return -1; }
        public virtual int OnMedia(MediaObj mediaObj) { return -1; }

        /// <summary>
        /// The input this manager offers to the given destination, or null.
        /// </summary>
        public IManInput GetInput(MAN_TYPE nDestManType)
        {
            foreach (IManInput input in m_lstInput)
            {
                if (input.DestManType == nDestManType)
                    return input;
            }
            return null;
        }

        /// <summary>
        /// The sink holding the input of the given manager, or null.
        /// </summary>
        public IManInputSink GetInputSink(MAN_TYPE nDestManType)
        {
            foreach (IManInputSink sink in m_lstInputSink)
            {
                if (sink.DestManType == nDestManType)
                    return sink;
            }
            return null;
        }

        public uint GetNextSeqID()
        {
            return (uint)Interlocked.Increment(ref m_nSeqID);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace CommonLib.IManager
{
    /// <summary>
    /// The way from the manager that owns it (m_nManType) to one destination manager
    /// (m_nDestManType). Request goes to the sink that accepted it; the owner's subclass receives
    /// responses, events and media from that sink.
    /// </summary>
    public abstract class IManInput
    {
        public MAN_TYPE m_nManType;
        public MAN_TYPE m_nDestManType;
        public BaseMan m_BaseMan;

        internal IManInputSink m_Sink;

        protected IManInput()
        {
            m_nManType = MAN_TYPE.NONE;
            m_nDestManType = MAN_TYPE.NONE;
        }

        public MAN_TYPE ManType
        {
            get { return m_nManType; }
        }

        public MAN_TYPE DestManType
        {
            get { return m_nDestManType; }
        }

        /// <summary>
        /// Hands the request to the destination's sink; -1 while no sink has accepted this input.
        /// </summary>
        public int Request(RequestObj ReqObj)
        {
            IManInputSink sink = m_Sink;
            if (sink == null)
                return -1;
            return sink.Request(ReqObj);
        }

        public virtual int OnResponse(RequestObj ResObj) { return -1; }
        public virtual int OnEvent(EventObj EvtObj) { return -1; }
        public virtual int OnMedia(MediaObj MedObj) { return -1; }
    }
}

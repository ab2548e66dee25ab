namespace CommonLib.IManager
{
    /// <summary>
    /// The receiving end of another manager's input, owned by the destination manager
    /// (m_nManType); m_nDestManType names the manager on the other side. Requests arriving through
    /// the input come to Request; responses, events and media given to the sink go back through
    /// the accepted input.
    /// </summary>
    public abstract class IManInputSink
    {
        public MAN_TYPE m_nManType;
        public MAN_TYPE m_nDestManType;
        public BaseMan m_BaseMan;

        protected IManInput m_Input;

        protected IManInputSink()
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
        /// Binds the input to this sink, so the input's Request arrives here.
        /// </summary>
        public int AcceptInput(IManInput input)
        {
            m_Input = input;
            input.m_Sink = this;
            return 0;
        }

        public virtual int Request(RequestObj ReqObj) { return -1; }

        public int OnResponse(RequestObj ResObj)
        {
            IManInput input = m_Input;
            if (input == null)
                return -1;
            return input.OnResponse(ResObj);
        }

        public int OnEvent(EventObj EvtObj)
        {
            IManInput input = m_Input;
            if (input == null)
                return -1;
            return input.OnEvent(EvtObj);
        }

        public int OnMedia(MediaObj MedObj)
        {
            IManInput input = m_Input;
            if (input == null)
                return -1;
            return input.OnMedia(MedObj);
        }
    }
}

namespace CommonUtil
{
    /// <summary>
    /// Unit status as the managers store it in Unit.m_nStatus, on the bits of CommonLib's
    /// UNIT_STATUS: on line = the connect bit, off line = no bit, video off = the video-loss bit.
    /// </summary>
    public enum STATUS_TYPE
    {
        NONE = 0,
        ONLINE = 0x1,
        OFFLINE = 0,
        VIDEO_OFF = 0x1 << 7
    }
}

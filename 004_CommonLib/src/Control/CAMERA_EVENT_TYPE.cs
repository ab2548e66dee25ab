namespace CommonLib.Control
{
    /// <summary>
    /// Bit flags, so one value can report several camera events at once, e.g. MOTION | ALARM =
    /// 0x0003.
    /// </summary>
    public enum CAMERA_EVENT_TYPE
    {
        NONE = 0x0000,
        MOTION = 0x0001,
        ALARM = 0x0002,
        VIDEOLOSS = 0x0004,
        IV_PASSING = 0x0008,
        IV_ENTERING = 0x0010,
        IV_EXITING = 0x0020,
        IV_APPEARING = 0x0040,
        IV_DISAPPEARING = 0x0080,
        IV_SCENE_CHANGE = 0x0100,
        FACE_DETECTION = 0x0200,
        AUDIO = 0x0400,
        DEVICE_DISCONNECT = 0x0800,
        // Other spellings the parts use for the members above (same values).
        EVENT_MOTION_DETECT = MOTION,
        EVENT_VIDEO_LOSS = VIDEOLOSS,
        EVENT_ALARM_IN = ALARM,
        // Members the parts use that had no counterpart above.
        EVENT_AID = 0x1 << 12,
        EVENT_AID_DKA = 0x1 << 13,
        EVENT_AID_LANE_CHANGE = 0x1 << 14,
        EVENT_AID_OVER_SPEED = 0x1 << 15,
        EVENT_AID_REVERSE = 0x1 << 16,
        EVENT_AID_STOP = 0x1 << 17,
        EVENT_ANPR = 0x1 << 18,
        EVENT_TEMPERATURE = 0x1 << 19,
        EVENT_VFD = 0x1 << 20,
    }
}

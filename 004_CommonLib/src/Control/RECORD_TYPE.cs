/*
 * Bit flags for record kinds, combined with OR; for example MOTION|MANUAL is 0x000C. ALL sets all
 * 16 low bits and so covers every member.
 */
namespace CommonLib.Control
{
    public enum RECORD_TYPE
    {
        NONE = 0x0000,
        VIDEOLOSS = 0x0001,
        ALARM = 0x0002,
        MOTION = 0x0004,
        MANUAL = 0x0008,
        CONTINUOUS = 0x0010,
        EVENT = 0x0020,
        BOOKMARK = 0x0040,
        IV = 0x0080,
        FACE_DETECTION = 0x4000,
        AUDIO = 0x8000,
        C_RECORD_REMOTE = 0x0100,   // 021: a client's manual (remote) record start/stop
        ALL = 0xFFFF
    }
}

/*
 * Serializable sound settings: a device-event sound, a record-event sound, and which type is in
 * use.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class EventSound : BaseObj
    {
        public string m_strDeviceEventSound;
        public string m_strRecordEventSound;
        public EVENT_SOUND_TYPE m_UseEventSoundType;
    }
}

using System;
using System.Collections.Generic;
using CommonLib.Control;

namespace CommonLib.Units
{
    [Serializable]
    public class Camera : Unit
    {
        public Byte[] m_byteOID;
        public Byte[] m_byteRemoteOID;
        public UNIT_CAP m_nUnitCap;

        public int m_bActivated;
        public int m_nActivationIndex;
        public int m_bVideoOn;
        public int m_bAudioOn;
        public Byte m_bAudioRecOn;
        public int m_bCovert;

        public VIDEO_SOURCE m_LiveVideoSource;
        public VIDEO_SOURCE m_LiveVideoSource2;
        public VIDEO_SOURCE m_RecordVideoSource;
        public uint m_nLiveVideoSourceUID;
        public uint m_nLiveVideoSource2UID;
        public uint m_nRecordVideoSourceUID;
        public int m_nCurrentMonitoringLiveVSource;
        public int m_nVideoSourceCount;

        public int m_nEventDuration;
        public CommonLib.Control.CAMERA_EVENT_TYPE m_EmailEventType;
        public List<uint> m_lstEmailAlarmInUID;
        public List<uint> m_lstLinkedAlarmInUID;
        public int m_nScheduleRemoteBackupUID;

        public int m_nResolutionCap;
        public int m_nFrameRateCap;
        public int m_nQualityCap;
        public PLAY_CAP m_nPlayCap;
        public PTZ_CAP m_nPtzCap;
        public PLAY_SPEED_CAP m_nSpeedCap;
        public PLAY_SPEED_CAP m_nSpeedSlowCap;

        public Byte m_NormalCamResolution;
        public int m_NormalCamFrameRate;
        public Byte m_NormalCamQuality;

        public CODEC_TYPE m_nVideoCodec;
        public CODEC_TYPE m_nAudioEncoder;
        public CODEC_TYPE m_nAudioDecoder;
        public int m_nTalkChannel;
        public int m_nTalkSampleRate;
        public int m_nTalkBitsPerSample;
        public int m_nTalkFrameSize;

        public string m_strMulticastAddress;
        public string m_strRemoteName;
        public string m_strRemoteModel;

        public Record m_Record;

        public Camera()
        {
            // Both OIDs start as 10 zero bytes and the strings as empty, so a fresh camera has no
            // null in these fields.
            m_byteOID = new byte[10];
            m_byteRemoteOID = new byte[10];
            // The alarm-in lists hold UIDs, not AlarmIn objects. Copy shares these lists, so an
            // Add through a copy also shows in the original.
            m_lstEmailAlarmInUID = new List<uint>();
            m_lstLinkedAlarmInUID = new List<uint>();
            m_strMulticastAddress = "";
            m_strRemoteName = "";
            m_strRemoteModel = "";
            // m_Record is created once here; a Copy refers to this same instance.
            m_Record = new Record();
        }

        /// <summary>
        /// Shallow copy; the arrays, lists and the record settings are shared with the original.
        /// </summary>
        public Camera Copy()
        {
            return (Camera)this.MemberwiseClone();
        }
    }
}

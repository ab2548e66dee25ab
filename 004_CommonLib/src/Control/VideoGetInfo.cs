/*
 * Serializable video capability data nests three levels. VideoGetInfo lists CodecInfo entries, and
 * each CodecInfo lists CameraResolution entries with frame-rate and bitrate limits.
 * CameraVideoInfo instead holds one current setting per field, including a single resolution. All
 * lists and the nested resolution start null until assigned.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class CameraResolution : BaseObj
    {
        /// <summary>
        /// UInt16 dimensions cap width and height at 65535.
        /// </summary>
        public UInt16 m_nWidth;
        public UInt16 m_nHeight;
        public UInt32 m_nMaxFramerate;
        public UInt32 m_nMinCBRBitrate;
        public UInt32 m_nMaxCBRBitrate;
        public UInt32 m_nMinVBRBitrate;
        public UInt32 m_nMaxVBRBitrate;
        public UInt32 m_nDefaultCBRBitrate;
        public UInt32 m_nDefaultVBRBitrate;
    }

    [Serializable]
    public class CameraVideoInfo : BaseObj
    {
        public UInt32 m_nUID;
        public VIDEO_CHANGE_TYPE m_ChangedType;
        public CODEC_TYPE m_CodecType;
        public UInt16 m_Quality;
        public UInt16 m_Compression;
        public UInt16 m_FrameRate;
        public CameraResolution m_Resolution;
        public BITRATE_CONTROL_TYPE m_BitrateControl;
        public UInt32 m_Bitrate;
        public UInt16 m_GOPSize;
        public UInt32 m_ProfileMode;
    }

    [Serializable]
    public class CodecInfo : BaseObj
    {
        public UInt16 m_nCodecID;
        public VIDEO_CHANGE_TYPE m_ChangedType;
        public CODEC_TYPE m_CodecType;
        /// <summary>
        /// Each option comes as a count field and a value field. Nothing here ties a count to the
        /// length of m_lstFrameRateInfo or m_lstResolutionInfo.
        /// </summary>
        public UInt16 m_nQualityCount;
        public UInt16 m_nQualityValue;
        public UInt16 m_nCompressionCount;
        public UInt16 m_nCompressionValue;
        public UInt16 m_nFrameRateCount;
        public UInt16 m_nFrameRateValue;
        public UInt16 m_nResolutionCount;
        public UInt16 m_nResolutionValue;
        public List<UInt16> m_lstFrameRateInfo;
        public List<CameraResolution> m_lstResolutionInfo;
        public UInt16 m_nBitrateControlCount;
        public BITRATE_CONTROL_TYPE m_BitrateControlValue;
        public UInt32 m_nBitrateValue;
        public UInt16 m_nGOPSizeMin;
        public UInt16 m_nGOPSizeMax;
        public UInt16 m_nGOPSizeValue;
        public UInt32 m_ProfileMode;
    }

    [Serializable]
    public class VideoGetInfo : BaseObj
    {
        public UInt32 m_nUID;
        /// <summary>
        /// These classes do not keep this equal to m_lstCodecInfo.Count. m_nCurrentCodecID has the
        /// same UInt16 type as CodecInfo.m_nCodecID.
        /// </summary>
        public UInt16 m_nCodecCount;
        public UInt16 m_nCurrentCodecID;
        public List<CodecInfo> m_lstCodecInfo;
        public string m_strProfileToken;
    }
}

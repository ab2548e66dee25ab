/*
 * Cache entry pairing a video uid with its VNP_VIDEO_INFO, kept in _videoInfoList.
 */
using System;

using DataMan.Structs;

namespace DataMan
{
    class VideoInfo
    {
        public UInt32 VideoID { get; set; }
        public byte[] VideoInfoStruct { get; set; }
        public VNP_VIDEO_INFO Data { get; set; }

        public VideoInfo() { }
    }
}

/*
 * Holds a video ID with raw video-info bytes and a VNP_VIDEO_INFO value.
 */
using DataMan.Structs;
namespace DataMan 
{
	internal class VideoInfo 
	{
		public uint VideoID { get; set; }
		public byte[] VideoInfoStruct {get; set; }
		public VNP_VIDEO_INFO Data { get; set; }
	}
}

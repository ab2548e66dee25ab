/*
 * Declares two numbering schemes for video and audio codecs and a rectangle of four edge values
 * for the media manager. None of these types holds logic, and nothing here converts between the
 * two codec schemes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WEB_CLIENT_CC.Structs;
using WEB_CLIENT_CC.MediaPlayer;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace WEB_CLIENT_CC.MediaManager
{
    [Flags]
    public enum XNSE_MEDIA_CODEC_TYPE : int
    {
        MEDIA_CODEC_UNKNOWN = 0x00,
        MEDIA_CODEC_JPEG = 0x01,
        MEDIA_CODEC_MJPEG = 0x02,
        MEDIA_CODEC_MPEG = 0x03,
        MEDIA_CODEC_MPEG_ASP = 0x04,
        MEDIA_CODEC_MPEG_PENTA = 0x11,
        MEDIA_CODEC_MPEG_SOLO = 0x12,
		MEDIA_CODEC_H264 = 0x13,

        // Audio
        MEDIA_CODEC_PCM = 0x41,
        /// <summary>
        /// Unnumbered members count up from PCM's 0x41, so ADPCM is 0x42 and G726_VER ends at 0x49.
        /// </summary>
        MEDIA_CODEC_ADPCM,
        MEDIA_CODEC_G711_PENTA,
        MEDIA_CODEC_G711_IPCAM,
        MEDIA_CODEC_G723_SOLO,
        MEDIA_CODEC_G726_4XXX,
        MEDIA_CODEC_G726_504X,
        MEDIA_CODEC_ADPCM_IMA,
		MEDIA_CODEC_G726_VER,
    }

	/// <summary>
	/// Numbers video and audio codecs in one run from 0x00 to 0x0D, so values differ from the
	/// scheme above: PCM is 0x0A here but 0x41 there.
	/// </summary>
	public enum XNSE_MEDIA_CODEC_TYPE_1
	{
		XNSE_CODEC_TYPE_UNKNOWN = 0x00,
		XNSE_CODEC_TYPE_JPEG = 0x01,
		XNSE_CODEC_TYPE_MJPEG = 0x02,
		XNSE_CODEC_TYPE_MP4V = 0x03,
		XNSE_CODEC_TYPE_MP4V_ASP = 0x04,
		XNSE_CODEC_TYPE_PENTA = 0x05,
		XNSE_CODEC_TYPE_SOLO = 0x06,

		XNSE_CODEC_TYPE_G711 = 0x07,
		XNSE_CODEC_TYPE_G711_IPCAM = 0x08,
		XNSE_CODEC_TYPE_G726 = 0x09,
		XNSE_CODEC_TYPE_PCM = 0x0A,
		XNSE_CODEC_TYPE_G726_504X = 0x0B,
		XNSE_CODEC_TYPE_IMA_ADPCM = 0x0C,
		XNSE_CODEC_TYPE_G723 = 0x0D,
	}

    /// <summary>
    /// Each edge is a 16-bit signed value, so coordinates range from -32768 to 32767.
    /// </summary>
    public struct rcFrame
    {
        public short left;
        public short top;
        public short right;
        public short bottom;
    }
}

namespace SETUP_UI.Common.Enums
{
    /// <summary>
    /// Values have gaps: video codecs sit below 21 and audio codecs from 65 up, so a range test can
    /// tell audio from video.
    /// </summary>
    public enum CodecType
    {
	    MEDIA_CODEC_UNKNOWN		= 0,	// Unknown
	    MEDIA_CODEC_JPEG	 	= 1,	// JPEG
	    MEDIA_CODEC_MJPEG		= 2,	// MJPEG

    	MEDIA_CODEC_MPEG		= 3,	// MPEG	(not used)
	    MEDIA_CODEC_MPEG_ASP	= 4,	// MPEG-4 ASP
	    MEDIA_CODEC_MPEG_PENTA 	= 17,	// MPEG-4 (PENTA) 	
	    MEDIA_CODEC_MPEG_SOLO  	= 18,	// MPEG-4 (SOLO)

	    MEDIA_CODEC_H264		= 19,	// H.264
	    /// <summary>
	    /// Value 20 is outside the video codec list that XNSE_MEDIA_CODEC_TYPE keeps, so casting it
	    /// there gives a value with no name.
	    /// </summary>
	    MEDIA_CODEC_SILVERLIGHT_NOT = 20, // SILVERLIGHT_NOT

	    MEDIA_CODEC_PCM			= 65, 	// PCM
	    MEDIA_CODEC_ADPCM		= 66,	// ADPCM

	    MEDIA_CODEC_G711_PENTA	= 67,	// G711 (PENTA) - u-Law
	    MEDIA_CODEC_G711_IPCAM	= 68,	// G711 (IPCAM) - A-Law

	    MEDIA_CODEC_G723_SOLO  	= 69,	// G723 (SOLO)

	    MEDIA_CODEC_G726_4XXX 	= 70,	// G726 (4XXX)
	    MEDIA_CODEC_G726_504X 	= 71,	// G726 (504X)
	    MEDIA_CODEC_ADPCM_IMA 	= 72,	// IMA-ADPCM

	    MEDIA_CODEC_G726_VER	= 73,	// G726 (VER)
    }
}

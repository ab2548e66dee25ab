using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SETUP_UI.MediaManager
{
    /// <summary>
    /// Same names and values as the XNSE_MEDIA_CODEC_TYPE_1 enum in SETUP_UI.Common.MediaManager,
    /// but it is a separate type, so converting between the two needs a cast.
    /// </summary>
    public enum XNSE_MEDIA_CODEC_TYPE_1
    {   
        XNSE_CODEC_TYPE_UNKNOWN     = 0,	// Unknown
        XNSE_CODEC_TYPE_JPEG	 	= 1,	// JPEG
        XNSE_CODEC_TYPE_MJPEG		= 2,	// MJPEG
        XNSE_CODEC_TYPE_MP4V    	= 3,	// MPEG-4 ()
        XNSE_CODEC_TYPE_MP4V_ASP	= 4,	// MPEG-4 ()
        XNSE_CODEC_TYPE_PENTA 	    = 5,	// MPEG-4 (PENTA)
        XNSE_CODEC_TYPE_SOLO  	    = 6,	// MPEG-4 (SOLO)

        XNSE_CODEC_TYPE_G711		= 7,	// G.711
        XNSE_CODEC_TYPE_G711_IPCAM	= 8,	// G.711 IPCAM
        XNSE_CODEC_TYPE_G726		= 9,	// G.726
        XNSE_CODEC_TYPE_PCM			= 10, 	// PCM
        XNSE_CODEC_TYPE_G726_504X 	= 11,	// G.726 (504X)
        XNSE_CODEC_TYPE_IMA_ADPCM 	= 12,	// IMA-ADPCM
        XNSE_CODEC_TYPE_G723        = 13	// G.723
    }
    // AVI File Save 
    public enum AVISAVE_EVENT
    {
        START_RECORD_OK,		// start recoting except StartRecord() is called 
        START_RECORD_ERROR,		// disk failure in start recoding
        STOP_RECORD_OK,			// stop recoding except StopRecord() is called
        STOP_RECORD_ERROR,		// disk or encoding failure
        STOP_RECORD_TIME_LIMIT,	// 1GB recordeing limit
        STOP_RECORD_HDD_LIMIT,	// HDD full
        STOP_RECORD_UNKNOWN_ERROR,
        TIME_RECORD,			// 10 sec
        CHANGE_RESOLUTION,		// resolution change
        CHANGE_CODEC,			// codec change
    }

    /// <summary>
    /// Reasons an AVI file was closed; implicit values follow member order.
    /// </summary>
    public enum AVISAVE_CLOSE
    {
        USER,					// stop
        TIME_LIMIT,				// 1GB limit	
        HDD_LIMIT,				// HDD limit -> H/W error
        CHANGE_RESOLUTION,		// resolution change
        CHANGE_CODEC,			// codec change
        UNKNOWN_ERROR,
    }

    /// <summary>
    /// XNSE_BACKUP_END comes after the frame kinds and marks the end of a backup.
    /// </summary>
    public enum MPEG_FRAME_TYPE  
    {
        XNSE_MPEG_UNKNOWN = 0,
        XNSE_MPEG_IVOP,
        XNSE_MPEG_PVOP,
        XNSE_MPEG_BVOP,
        XNSE_BACKUP_END,
    }

    /// <summary>
    /// Marked as flags even though the values are plain codes; 3 equals JPEG OR MJPEG, so compare
    /// with equality.
    /// </summary>
    [Flags]
    public enum XNSE_MEDIA_CODEC_TYPE
    {   
        MEDIA_CODEC_UNKNOWN		= 0,	// Unknown
        MEDIA_CODEC_JPEG	 	= 1,	// JPEG
        MEDIA_CODEC_MJPEG		= 2,	// MJPEG

	    MEDIA_CODEC_MPEG		= 3,	// MPEG	(not used)
        MEDIA_CODEC_MPEG_ASP	= 4,	// MPEG-4 ASP
        MEDIA_CODEC_MPEG_PENTA 	= 17,	// MPEG-4 (PENTA) 	
        MEDIA_CODEC_MPEG_SOLO  	= 18,	// MPEG-4 (SOLO)

        MEDIA_CODEC_H264		= 19,	// H.264

        MEDIA_CODEC_PCM			= 65, 	// PCM
        MEDIA_CODEC_ADPCM		= 66,	// ADPCM

        MEDIA_CODEC_G711_PENTA	= 67,	// G711 (PENTA) - u-Law
        MEDIA_CODEC_G711_IPCAM	= 68,	// G711 (IPCAM) - A-Law

        MEDIA_CODEC_G723_SOLO  	= 69,	// G723 (SOLO)

        MEDIA_CODEC_G726_4XXX 	= 70,	// G726 (4XXX)
        MEDIA_CODEC_G726_504X 	= 71,	// G726 (504X)
        MEDIA_CODEC_ADPCM_IMA 	= 72,	// IMA-ADPCM

        MEDIA_CODEC_G726_VER	= 73	// G726 (VER)
    }

    /// <summary>
    /// Edge coordinates in 16 bits; same layout as rcFrame in SETUP_UI.Common.MediaManager, but it
    /// is a separate type.
    /// </summary>
    public struct rcFrame
    {
        public short                left;
        public short                top;
        public short                right;
        public short                bottom;
    };
}

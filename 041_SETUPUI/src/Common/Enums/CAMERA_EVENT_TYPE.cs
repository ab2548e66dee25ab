/*
 * Camera, object, media, recording, zoom and time-server event kinds, numbered in order from
 * EVENT_MOTION (0) to EVENT_NTP_SERVER (19).
 */
namespace SETUP_UI.Common.Enums
{
    public enum CAMERA_EVENT_TYPE
    {
	    /// <summary>
	    /// No value is assigned, so each member's number is its position; inserting or reordering
	    /// members shifts every one after it.
	    /// </summary>
	    EVENT_MOTION, 
	    EVENT_VIDEO_LOSS, 
	    EVENT_ALARM,
	    EVENT_ALARM_OUT,
	    EVENT_CODEC_CHANGE,
	    EVENT_VIDEO_LOSS_END,
	    // User Event
	    EVENT_SYSTEM_LOG, 
	    EVENT_ADD_OBJECT, 
	    EVENT_DELETE_OBJECT, 
	    EVENT_UPDATE_OBJECT,

	    EVENT_MEDIA_ON,
	    EVENT_MEDIA_OFF,
	    EVENT_MEDIA_CLOSE,

	    EVENT_MEDIA_PLAY,
	    EVENT_MEDIA_PAUSE,

	    //IV
		EVENT_IV,

	    //Rec
	    EVENT_REC_START,
	    EVENT_REC_STOP,

	    EVENT_AREA_ZOOM,

		EVENT_NTP_SERVER
	}
}

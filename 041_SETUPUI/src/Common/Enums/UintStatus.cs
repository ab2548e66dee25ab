/*
 * Unit status bits 0x001 to 0x800, combined by OR, plus STATUS_TEMP at -1; since -1 has every bit
 * set, it must be checked by equality, because an AND test would match every flag.
 */
namespace SETUP_UI.Common.Enums
{
    public enum UintStatus
    {
        STATUS_TEMP		    = -1,
	    STATUS_NONE		    = 0x00,
	    STATUS_CONNECT 		= 0x01,
	    STATUS_REC_MANUAL	= 0x02,
	    STATUS_REC_CONTINUE	= 0x04,
	    STATUS_REC_MOTION	= 0x08,
	    STATUS_REC_ALARM	= 0x10,
	    STATUS_REC_VLOSS	= 0x20,		
	    STATUS_REC_NORMAL	= 0x40,		
	    STATUS_VIDEO_LOSS	= 0x80,
	    STATUS_REC_IV 		= 0x100,
	    STATUS_DEACTIVATE 	= 0x200,
	    STATUS_UNAUTHORIZED = 0x400,
	    STATUS_REC_AUDIO	= 0x800,
    }
}

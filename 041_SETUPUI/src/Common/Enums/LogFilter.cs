/*
 * Log category bits for filtering, one per category from 0x001 to 0x400; ORing the wanted ones
 * builds a filter, e.g. motion plus alarm is 0x0C.
 */
namespace SETUP_UI.Common.Enums
{
    public enum LogFilter
    {
        LogFilter_NONE = 0x00000000,
	    LOG_SYSTEM     = 0x00000001,
	    LOG_NETWORK    = 0x00000002,
	    LOG_MOTION     = 0x00000004,
	    LOG_ALARM      = 0x00000008,
	    LOG_VIDEOLOSS  = 0x00000010,
	    LOG_BACKUP     = 0x00000020,
	    LOG_SETUP      = 0x00000040,
	    LOG_USER       = 0x00000080,
	    LOG_IV		   = 0x00000100,
	    LOG_RECORD	   = 0x00000200,
	    LOG_AUDIO	   = 0x00000400,
    }
}

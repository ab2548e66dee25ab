/*
 * Constants for AVI saving held as public static int fields. Because they are neither const nor
 * readonly, any code can change them at run time. Audio codec identifiers run from 1 to 3.
 */
namespace SETUP_UI.MediaManager
{
    public class AVISAVE_DEFINE
    {
        public static int MAX_AVI_INFO		    = 4;
	    public static int MAX_FRAME_SIZE	    = 1024*1024;
	    public static int SKIP_FRAME_CLEAR	    = 1;
	    public static int MOVI_START_POS        = 4096;
	    public static int TXT_LENGTH		    = 32;

	    public static int G711                  = 1;
	    public static int G726	                = 2;
	    public static int IMA_ADPCM             = 3;
	    
        /// <summary>
        /// Evaluates to 512.
        /// </summary>
        public static int MAX_LENGTH_FILEPATH   = 256 * 2;
        /// <summary>
        /// Evaluates to 640,000,000, which still fits within int's range.
        /// </summary>
        public static int MAX_SIZE_AVIFILE      = 640 * 1000 * 1000;
        public static int MAX_PLAYTIME          = 600000;	// saving time : 600 seconds

        public AVISAVE_DEFINE()
        {
        }
    }
}

/*
 * Groups the numeric settings for AVI saving as public static int fields read through the class
 * name: buffer and text sizes, audio format codes, and file size and playtime limits.
 */
namespace WEB_CLIENT_CC.MediaManager
{
    public class AVISAVE_DEFINE
    {
        ///////////////////////////////////////////////////////////////////////////////////////////
        // 상수 선언
        ///////////////////////////////////////////////////////////////////////////////////////////
        public static int    MAX_AVI_INFO = 4;      
        /// <summary>
        /// 1048576 is 1024 × 1024.
        /// </summary>
        public static int    MAX_FRAME_SIZE = 1048576;
        public static int    SKIP_FRAME_CLEAR = 1; 
        public static int    MOVI_START_POS = 4096;
        public static int    TXT_LENGTH = 32;     

        /* Audio Format */
        public static int G711 = 1;  
        public static int G726 = 2; 
        public static int IMA_ADPCM = 3;

        /* File Structure */  
        public static int MAX_LENGTH_FILEPATH = 512;
        public static int MAX_SIZE_AVIFILE = 640000000;
        public static int MAX_PLAYTIME = 600000; 
    }
}

namespace NiwLib.Units
{
    /// <summary>
    /// NONE is 0 until authentication is known.
    /// </summary>
    public enum CAMERA_AUTH_INFO
    {
        NONE,			//!< 알수없음
        AUTH,			//!< 인증상태
        UNAUTH			//!< 인증되지 않음
    };	
}

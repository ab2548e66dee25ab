namespace NiwLib.Units
{
    /// <summary>
    /// NONE is 0 when no resolution is set.
    /// </summary>
    public enum CAMERA_RESOLUTION
    {
        NONE,		//! 해상도 설정값 없음
        QCIF,		//! Q CIF
        CIF,		//! CIF
        HALF_D1,	//! Half D1
        VGA,		//! VGA
        D1,			//! D1
        SXGA,		//! SXGA
        UXGA,		//! UXGA
        QXGA		//! QXGA
    };  
}

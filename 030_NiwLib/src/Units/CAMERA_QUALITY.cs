namespace NiwLib.Units
{
    /// <summary>
    /// Ordinals rise with quality, so values can be compared directly.
    /// </summary>
    public enum CAMERA_QUALITY
    {
        NONE,			//! 퀄리티 설정값 없음
        VERY_LOW,		//! 매우 낮음
        LOW,			//! 낮음
        NORMAL,			//! 중간
        HIGH,			//! 높음
        VERY_HIGH		//! 매우 높음
    };  
}

namespace NiwLib.Units
{
    /// <summary>
    /// NONE is 0 for an unknown object type.
    /// </summary>
    public enum BASE_OBJ_TYPE
    {
        NONE,		//! 알수없음
        REQUEST,	//! 요청
        EVENT,		//! 이벤트
        MEDIA,		//! 미디어
        UNIT,		//! 카메라, 스토리지, 사용자
        CONTROL		//! PTZ등 제어
    };
}

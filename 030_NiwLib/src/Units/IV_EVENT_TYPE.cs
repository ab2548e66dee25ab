namespace NiwLib.Units
{
    /// <summary>
    /// Bit flags; each bit sits one place lower than the matching IV_ bit in CAMERA_EVENT_TYPE, for
    /// example PASSING is 0x0001 here and 0x0008 there.
    /// </summary>
    public enum IV_EVENT_TYPE
    {
        NONE = 0x0000,				//! 이벤트 설정값 없음
        PASSING = 0x0001,			//! 통과 이벤트
        ENTERING = 0x0002,			//! 지정영역 들어옴 이벤트
        EXITING = 0x0004,			//! 지정영역 나감 이벤트
        APPEARING = 0x0008,			//! 지정영역 나타남 이벤트
        DISAPPEARING = 0x0010,		//! 지정영역 사라짐 이벤트
        SCENE_CHANGE = 0X0020,		//! 지정영역 장면 변환 이벤트
        FACE_DETECTION = 0X0040		//! 지정영역 얼굴 인식 이벤트
    };
}

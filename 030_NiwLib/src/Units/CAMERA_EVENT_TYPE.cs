namespace NiwLib.Units
{
    /// <summary>
    /// Bit flags, one bit per event, so several can be set at once: MOTION | VIDEOLOSS is 0x0005.
    /// </summary>
    public enum CAMERA_EVENT_TYPE
    {
        /// <summary>
        /// Zero means no event bit is set.
        /// </summary>
        NONE = 0x0000,						//!< 카메라 비활성
        MOTION = 0x0001,					//!< 모션 이벤트
        ALARM = 0x0002,						//!< 알람 이벤트
        VIDEOLOSS = 0x0004,					//!< 비디오 로스트
        IV_PASSING = 0x0008,				//!< 지능형 비디오 이벤트 지나감
        IV_ENTERING = 0x0010,				//!< 지능형 비디오 이벤트 들어옴
        IV_EXITING = 0x0020,				//!< 지능형 비디오 이벤트 나감
        IV_APPEARING = 0x0040,				//!< 지능형 비디오 이벤트 나타남
        IV_DISAPPEARING = 0x0080,			//!< 지능형 비디오 이벤트 사라짐
        IV_SCENE_CHANGE = 0x0100,			//!< 지능형 비디오 이벤트 장면 변경
        FACE_DETECTION = 0x0200,			//!< 얼굴 인식 이벤트
        AUDIO = 0x0400,                     //!< 오디오 입력 발생 이벤트
        DEVICE_DISCONNECT = 0x0800,			//!< 디바이스 연결 끊김에 의해 발생되는 이벤트 -- 이벤트 버퍼에 기록됨
    };	
}

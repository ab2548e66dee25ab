namespace NiwLib.Units
{
    /// <summary>
    /// Bit flags that can be combined: MOTION | HDD_FULL is 9.
    /// </summary>
    public enum EVENT_SOUND_TYPE
    {
        NONE = 0,
        MOTION = 1,		//! 모션 이벤트
        ALARM = 2,		//! 알람 이벤트
        VIDEOLOSS = 4,	//! 비디오 로스트
        HDD_FULL = 8,		//! 디스크 공간 부족
        HDD_FAIL = 16,		//! 디스크 불량
        POWER_FAIL = 32,    //! 전원불량
        IV = 64,			//! 지능형 비디오 이벤트
    };
}

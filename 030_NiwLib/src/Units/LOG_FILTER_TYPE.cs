namespace NiwLib.Units
{
    /// <summary>
    /// Bit flags that combine into one filter: SYSTEM | ALARM is 0x0009.
    /// </summary>
    public enum LOG_FILTER_TYPE
    {
        NONE = 0x0000,			//! 필터링 없음
        SYSTEM = 0x0001,		//! 시스템 로그
        NETWORK = 0x0002,		//! 네트웍 로그
        MOTION = 0x0004,		//! 모션검지
        ALARM = 0x0008,			//! 알람
        VIDEO_LOSS = 0x0010,	//! 비디오로스
        BACKUP = 0x0020,		//! 백업
        SETUP = 0x0040,			//! 설정 수정
        USER = 0x0080,			//! 사용자
        IV = 0x0100,			//! 지능형 비디오
        RECORD = 0x0200			//! 레코딩
    };		
}

namespace NiwLib.Units
{
    /// <summary>
    /// Bit flags; more options take further bits.
    /// </summary>
    public enum DISPLAY_OPTION
    {
        NONE = 0x00000000,		//! 화면 표시 옵션 설정값 없음.
        WARNING_WRITE_BANDWIDTH_EXCEED = 0x00000001		//! 예상 데이터량 대비 가용 대역폭 초과 경고.
    };
}

namespace NiwLib.Units
{
    /// <summary>
    /// DISK_STATUS_NONE is 0 when no status is known.
    /// </summary>
    public enum DISK_STATUS
    {
        DISK_STATUS_NONE,
        ALLOCATE,	//! 디스크가 배정 된 상태
        RELEASE,	//! 디스크가 제외 된 상태
        FREE,		//! 유저 공간에서는 사용되지 않는 상태
        SYSTEM		//! 시스템 디스크 상태
    };
}

namespace NiwLib.Units
{
    /// <summary>
    /// DISK_FORAMT_NONE is 0.
    /// </summary>
    public enum FORMAT_STATUS
    {
        DISK_FORAMT_NONE,
        FORMATTED,	  //! Wrong:Unformatted 포맷이 된 상태
        UNFORMATTED,  //! Wrong:Formatted 포맷이 안된 상태
        FORMATTING	  //! 포맷 중
    };
}

namespace NiwLib.Units
{
    public enum BACKUP_REMOTE_OPTION_TYPE
    {
        /// <summary>
        /// NONE is 0, meaning no remote option is chosen.
        /// </summary>
        NONE,
        DELETE,		  //! 즉시 백업 옵션 중 원격지 백업 옵션  
        OVERWRITE	  //! 즉시 백업 옵션 중 원격지 백업 옵션
    };
}

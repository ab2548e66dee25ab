namespace NiwLib.Units
{
    /// <summary>
    /// <para>GetDriveType이 리턴하는 드라이브 타입</para>
    /// </summary>
    public enum DRIVE_TYPE
    {
        UNKNOWN,		    //드라이브인지는 알 수 없지만 일부 정의되지 않은 드라이
        NO_ROOT_DIRECTORY,	//잘못된 경로로 전달
        REMOVABLE_DISK,		//USB 
        LOCAL_DISK,		    //HDD
        NETWORK_DRIVE,		//Network Drive
        COMPACT_DISC,       //CDROM
        RAM_DISK            //Ram Disk
    }
}

namespace SETUP_UI.Common.Enums
{
    /// <summary>
    /// The members follow the order of the Windows drive type codes 0 to 6, so a raw drive type
    /// number casts straight to this enum.
    /// </summary>
    public enum DiskType
    {
        UNKNOWN,		    //The drive type cannot be determined.
        NO_ROOT_DIRECTORY,	//The root path is invalid; for example, there is no volume mounted at the specified path.
        REMOVABLE_DISK,	    //The drive has removable media; for example, a floppy drive, thumb drive, or flash card reader.
        LOCAL_DISK,	        //The drive has fixed media; for example, a hard disk drive or flash drive.
        NETWORK_DRIVE,	    //The drive is a remote (network) drive.
        COMPACT_DISC,	    //The drive is a CD-ROM drive.
        RAM_DISK,	        //The drive is a RAM disk.
    }
}

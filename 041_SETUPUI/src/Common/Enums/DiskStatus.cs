/*
 * Disk allocation states numbered in order from DISK_STATUS_NONE (0) to SYSTEM_DISK (4).
 */
namespace SETUP_UI.Common.Enums
{
    public enum DiskStatus
    {
        DISK_STATUS_NONE,
   	    ALLOCATE,
   	    RELEASE,
   	    FREE, 
   	    SYSTEM_DISK,// Only reserved information
    }
}

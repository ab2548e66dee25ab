/*
 * Backup device kinds numbered in order from NONE at zero; inserting a member shifts the value of
 * every later one.
 */
namespace NiwLib.Units
{
    public enum BACKUP_DEVICE_TYPE
    {
        NONE,
        REMOTE_HDD,
        DVD,
        USB,
        FIXED_DISK,
        REMOVABLE_DISK,
        CDROM,
        CDR,
        CDRW,
        DVDROM,
        DVDRAM,
        DVDPLUSR,
        DVDPLUSRW,
        DVDPLUSR_DUALLAYER,
        DVDDASHR,
        DVDDASHRW,
        DVDDASHR_DUALLAYER,
        DISK
    };
}

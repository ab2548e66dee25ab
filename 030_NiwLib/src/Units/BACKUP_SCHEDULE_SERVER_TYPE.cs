/*
 * Server kind for scheduled backups, with NONE first at zero.
 */
namespace NiwLib.Units
{
    public enum BACKUP_SCHEDULE_SERVER_TYPE
    {
        NONE,
        USB_HDD,
        NAS
    };
}

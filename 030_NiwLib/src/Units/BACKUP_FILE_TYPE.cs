/*
 * Backup file kinds: NONE is 0, REC1 is 1, SEC is 2.
 */
namespace NiwLib.Units
{
    public enum BACKUP_FILE_TYPE
    {
        NONE,
        REC1,
        SEC
    };
}

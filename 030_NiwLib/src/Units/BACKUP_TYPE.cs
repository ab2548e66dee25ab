/*
 * Backup media kind, MOVIE or PICTURE, with NONE at zero.
 */
namespace NiwLib.Units
{
    public enum BACKUP_TYPE
    {
        NONE,
        MOVIE,
        PICTURE
    };  
}

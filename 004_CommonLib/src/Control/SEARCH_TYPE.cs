/*
 * Search mode where NONE is the zero default, followed by SYNC and NONSYNC.
 */
namespace CommonLib.Control
{
    public enum SEARCH_TYPE
    {
        NONE = 0,
        SYNC = 1,
        NONSYNC = 2
    }
}

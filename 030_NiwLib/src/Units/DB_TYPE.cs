/*
 * Values start at 1, so the default zero value matches no member.
 */
namespace NiwLib.Units
{
    public enum DB_TYPE
    {
        MASTER = 0x01,
        STORAGE = 0x02,
        LOG = 0x03
    };
}

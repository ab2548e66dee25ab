/*
 * One bit per configuration area, so areas combine: HARDWARE|NETWORK equals 0x11.
 */
namespace NiwLib.Units
{
    public enum CFG_IMPORT_TYPE
    {
        NONE = 0x00000000,
        HARDWARE = 0x00000001,
        RECORDING = 0x00000002,
        EVENT = 0x00000004,
        BACKUP = 0x00000008,
        NETWORK = 0x00000010,
        SYSTEM = 0x00000020
    };
}

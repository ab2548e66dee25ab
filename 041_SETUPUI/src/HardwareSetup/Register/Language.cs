/*
 * Internal language choices numbered in order: CHA 0, KOR 1, ENG 2.
 */
namespace SETUP_UI.HardwareSetup.Register
{
    internal enum Language
    {
        CHA,
        KOR,
        ENG,
    }
}

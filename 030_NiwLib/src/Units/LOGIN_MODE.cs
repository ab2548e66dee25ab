/*
 * Login modes, numbered in order from NONE at zero.
 */
namespace NiwLib.Units
{
    public enum LOGIN_MODE
    {
        NONE,
        BRIBENEX,
        NIW_SETUP,
        WEB_SETUP,
        WEB_VIEWER
    };	
}

/*
 * Kinds of client, numbered in order from NONE at zero.
 */
namespace NiwLib.Units
{
    public enum CLIENT_TYPE
    {
        NONE,
        NIV,
        TOOL,
        WEB_SETUP,
        WEB_VIEWER,
        UNAUTHORIZED
    };	
}

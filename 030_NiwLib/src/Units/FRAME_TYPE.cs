/*
 * Video frame kind, I, P or B, with NONE at zero.
 */
namespace NiwLib.Units
{
    public enum FRAME_TYPE
    {
        NONE,
        I_FRAME,
        P_FRAME,
        B_FRAME,
    };
}

/*
 * Drive letters as single bits, A at bit 0 through Z at bit 25, so any set of drives fits in one
 * int, with DRIVE_NONE (0) as the empty set.
 */
namespace SETUP_UI.Common.Enums
{
    public enum DRIVE_INDEX
    {
        DRIVE_NONE    = 0x00000000,    // No driver letter
	    /// <summary>
	    /// Each letter is 1 shifted left by its distance from A: D is 1 &lt;&lt; 3 = 0x08, and a
	    /// mask holding C and D is 0x04 | 0x08 = 0x0C.
	    /// </summary>
	    A             = 0x00000001,
	    B             = 0x00000002,
	    C             = 0x00000004,
	    D             = 0x00000008,
	    E             = 0x00000010,
	    F             = 0x00000020,
	    G             = 0x00000040,
	    H             = 0x00000080,
	    I             = 0x00000100,
	    J             = 0x00000200,
	    K             = 0x00000400,
	    L             = 0x00000800,
	    M             = 0x00001000,
	    N             = 0x00002000,
	    O             = 0x00004000,
	    P             = 0x00008000,
	    Q             = 0x00010000,
	    R             = 0x00020000,
	    S             = 0x00040000,
	    T             = 0x00080000,
	    U             = 0x00100000,
	    V             = 0x00200000,
	    W             = 0x00400000,
	    X             = 0x00800000,
	    Y             = 0x01000000,       
	    Z             = 0x02000000,    
    }
}

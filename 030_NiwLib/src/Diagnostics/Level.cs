/*
 * Levels passed to NIWDebug.WriteLine, valued 0 to 4; Info equals _3.
 */
using NiwLib.Units;
using NiwLib.Control.DB;

namespace NiwLib.Diagnostics
{
    public enum Level
    {
        _1 = 0,
        _2 = 1,
        _3 = 2,
        _4 = 3,
        _5 = 4,
        Info = _3
    };
}

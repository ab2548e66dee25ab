/*
 * Alarm input record extending Baseunit with a database id, a preset number and a capability
 * value.
 */
using DataMan.Enumerations;
using DataMan;
using DataMan.Structs;

namespace SETUP_UI.Common.Structs
{
    public class AlarmInInfo : Baseunit
    {
        public string oid; // db id
        public short preset;// preset
        public int unit_cap;
    }
}

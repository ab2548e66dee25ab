/*
 * A Baseunit subtype that adds one public array of unsigned 16-bit values.
 */
using ScheduleClassLibrary.ScheduleBase;

namespace SETUP_UI.Common.Structs
{
    public class ScheduleInfo : Baseunit 
    {
        public ushort[] line_count;
    }
}

/*
 * A Baseunit subtype that adds no members of its own.
 */
using ScheduleClassLibrary.ScheduleBase;

namespace SETUP_UI.Common.Structs
{
    public class ScheduleRootInfo : Baseunit 
    {

    }
}

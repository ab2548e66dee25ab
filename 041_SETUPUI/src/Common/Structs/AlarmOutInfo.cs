/*
 * Alarm output record: extends Baseunit with oid, unit capacity and event status.
 */
namespace SETUP_UI.Common.Structs
{
    public class AlarmOutInfo : Baseunit
    {
        public string oid;
        public int unit_cap;
        public int event_status;
    }
}

/*
 * Network backup retry and auto-delete settings, stored as public fields on top of Baseunit.
 */
namespace SETUP_UI.Common.Structs
{
    public class NetworkBackUp:Baseunit
    {
        public ushort autodel_duration;
        public ushort retry_count;
        public byte retry_cycle;
        public byte use_autodel;

    }
}

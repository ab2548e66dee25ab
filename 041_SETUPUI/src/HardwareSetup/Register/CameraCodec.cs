/*
 * Pairs a codec's display name with its byte index.
 */
namespace SETUP_UI.HardwareSetup.Register
{
    public class CameraCodec
    {
        public string CodecName { get; set; }
        public byte CodecIndex { get; set; }
    }
}

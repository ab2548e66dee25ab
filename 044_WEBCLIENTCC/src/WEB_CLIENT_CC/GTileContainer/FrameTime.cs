/*
 * Plain holder of three long time values for one frame.
 */
namespace WEB_CLIENT_CC.GTileContainer 
{
    public class FrameTime
    {
        public long m_nGMTime;		//프레임 타임..
        public long m_nLocalTime;
        public long m_nGMTime_low;
    }
}

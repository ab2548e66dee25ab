/*
 * Pairs a copy of a media object with the input sink it goes to, so later changes to the caller's
 * object don't affect it.
 */
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonLib.IManager;

namespace DllStrgSystemMan
{
    class SendMediaObj
    {
        public MediaObj         m_MedObj;
        public IManInputSink    m_InputSink;

        public SendMediaObj( MediaObj MedObj, IManInputSink InputSink )
        {
            m_MedObj        = MedObj.Copy();
            m_InputSink     = InputSink;
        }
    }
}

/*
 * Holds one XNS request's sequence ID, command and request object, stamped with GetTickCount at
 * construction.
 */
using CommonLib;

namespace DllMediaMan
{
    public class XnsReqData 
    {
        public uint m_nSeqID;
        public uint m_nXnsCmd;
        public RequestObj m_ReqObj;
        public uint m_tRegTime;

        public XnsReqData()
        {
            m_nSeqID = 0;
            m_tRegTime = CommonUtil.Win32API.GetTickCount();
        }
    }
}

using CommonLib;
using CommonLib.IManager;

namespace DllHealthChkMan
{
	/// <summary>
	/// Takes the input of the manager named in the constructor (the system manager) and hands its
	/// requests to the health-check manager's Request.
	/// </summary>
	public class HealthChkInputSink : IManInputSink
	{
		private DeleRequest m_deleRequest;

		public HealthChkInputSink(MAN_TYPE destManType, DeleRequest deleRequest)
		{
			m_nManType = MAN_TYPE.MAN_HEALTH_CHECK;
			m_nDestManType = destManType;
			m_deleRequest = deleRequest;
		}

		public override int Request(RequestObj ReqObj)
		{
			return m_deleRequest(ReqObj);
		}
	}
}

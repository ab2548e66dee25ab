/*
 * Process-wide singleton that registers as the health-check manager, routes system-type input to
 * its sink, and forwards requests and drive-change notifications to one SystemControl.
 */
using System;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using DllHealthChkMan.SystemControls;

namespace DllHealthChkMan
{
	/// <summary>
	/// Class that takes charge of real management about HealthChk has Static Instance.
	/// </summary>
	public class HealthChkManager : BaseMan
	{
		static readonly HealthChkManager m_HealthChkManager;
		public delegate void DriveChange_EventHandler();
		private static SystemControl m_sysCtrl;
		private static HealthChkInputSink m_ISysManSink; // System Request를 처리함.

		public DriveChange_EventHandler driveChangeEvent;

		static HealthChkManager()
		{
			try
			{
				m_HealthChkManager = new HealthChkManager();
				// Runs after construction because it is the instance constructor that assigns
				// m_sysCtrl and m_ISysManSink. If the constructor throws, the error is only logged
				// and GetInstance returns null.
				m_sysCtrl.Initialize(m_ISysManSink);
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, null, string.Format("### DllHealthChkManager::HealthChkManager() [{0}] ###\n", e.Message));
			}
		}

		HealthChkManager()
		{
			//각 매니저 타입.
			m_nManType = MAN_TYPE.MAN_HEALTH_CHECK;

			//IManInputSink 클래스 객체 생성.
			m_ISysManSink = new HealthChkInputSink(MAN_TYPE.MAN_SYSTEM, new DeleRequest(Request));
			m_lstInputSink.Add(m_ISysManSink);
			// Invoking driveChangeEvent ends in SystemControl.OnDriveChange, which compares drive
			// lists and raises insert and remove events.
			driveChangeEvent += new DriveChange_EventHandler(OnDriveChange);

			m_sysCtrl = new SystemControl();
		}

		private void OnDriveChange()
		{
			NVRUtil.OutputDebugString("## HealthChkMan:: OnDriveChange()");
			m_sysCtrl.OnDriveChange();
		}


		//static member method
		public static HealthChkManager GetInstance() { return m_HealthChkManager; }

		//********************************Mothod for Interface*************************************

		/// <summary>
		/// IManInput의 구현 클래스 객체를 받아서 처리함.
		/// </summary>
		/// <returns></returns>
		public override int AcceptInput(IManInput Input)
		{
			MAN_TYPE ManType = Input.ManType;
			switch (ManType)
			{
				// Only system-type input is accepted; any other type returns -1 without effect.
				case MAN_TYPE.MAN_SYSTEM:
					m_lstInputSink.Add(m_ISysManSink);
					m_ISysManSink.AcceptInput(Input);
					break;
				default:
					return -1;
			}

			return 0;
		}

		public override int StartService()
		{
			return 0;
		}

		public override int StopService()
		{
			return 0;
		}

		public override int PauseService()
		{
			return 0;
		}

		public override int ContinueService()
		{
			return 0;
		}

		public override int Request(RequestObj reqObj)
		{
			// The RET_TYPE result is returned as its integer value.
			return (int)m_sysCtrl.Request(ref reqObj);
		}
	}
}

using System;
using CommonLib;
using CommonLib.Control;
using System.Diagnostics;

namespace DllHealthChkMan.Contents
{
	/// <summary>
	/// Store and manage bandWidth info of a PhysicalDrive in OS
	/// </summary>
	public sealed class PDriveBandwidthInfo
	{
		private string driveName;
		private DiskWriteCounter m_performanceCounter;
		private IOAverageCalculator m_averageCalculator;

		// 변경사항 - IniService.cs 에서 DLL ini 값이 갱신된 시점보다 Write 대역폭 드라이브정보 갱신된 시점이 늦는 경우("정상 대역폭 초과" 알림이 늦게 뜸) 처리 용도
		// true로 설정되어 있으므로 "정상 대역폭 초과" 알림이 뜨지 않도록 설정됨. 
		public bool bWarningWriteBandwidthExceed;

		//////////////////////////////////////////////////////////////////////////////////// 생성자들

		//default constructor
		public PDriveBandwidthInfo()
		{
			driveName = "None";
			m_performanceCounter = null;
			m_averageCalculator = null;
			bWarningWriteBandwidthExceed = true;
		}

		//with name constructor
		public PDriveBandwidthInfo(string name, int defaultCycle)
		{
			// Digits are trimmed from both ends, then leading spaces, so "0 C:" becomes "C:". The
			// counter keeps the full untrimmed instance name.
			this.driveName = name.Trim(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' }).TrimStart();
			m_performanceCounter = new DiskWriteCounter(name); // Linux: PhysicalDisk counter
			m_averageCalculator = new IOAverageCalculator(defaultCycle);
			bWarningWriteBandwidthExceed = true;
		}


		//////////////////////////////////////////////////////////////////////////////////// method들

		/// <summary>
		/// If it fails, it means that a PhysicalDrive is detached.
		/// </summary>
		/// <returns></returns>
		public RET_TYPE UpdateInfo()
		{
			try
			{
				//get write info
				double lastvalue = m_performanceCounter.NextValue();

				//insert info to averageCalculator
				m_averageCalculator.InsertWriteInfo(lastvalue);

				return RET_TYPE.RET_SUCCESS;
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkMan:: PDriveBandwidthInfo.UpdateInfo() Error - {0}", e.Message));
				return RET_TYPE.RET_NOT_AVAILABLE;
			}
		}


		public string GetDriveName()
		{
			return driveName;
		}

		public void SetDriveName(string name)
		{
			driveName = name;
		}

		/// <summary>
		/// This reads the counter directly and bypasses the average. Any exception propagates to
		/// the caller.
		/// </summary>
		public double GetWriteInfo()
		{
			return m_performanceCounter.NextValue();
		}

		// 평균 Write정보
		public double GetWriteAverage()
		{
			try
			{
				return m_averageCalculator.getWriteAverage();
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkMan:: PDriveBandwidthInfo.GetWriteAverage() error - {0}", e.Message));
				return -1;
			}
		}
	}
}

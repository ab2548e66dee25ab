/*
 * Keeps one PDriveBandwidthInfo per physical-disk counter instance and samples all of them on a
 * timer, so each entry holds a rolling window of recent write values. The constructor reads the
 * interval and the window size from the ini settings, builds the list, then starts the timer.
 * Every read or change of the list happens under lockObjectList, because timer callbacks run on a
 * pool thread while callers use the getters. When a sample fails, or a caller asks by name,
 * ChkPDriveInfoChange brings the list back in line with the instances the OS reports.
 * RefreshDiskInfo clears warning flags and belongs after any such resync, since new entries start
 * flagged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using NiwLib.NiwInfo;

namespace DllHealthChkMan.Contents
{
	/// <summary>
	/// Manage the list of PDriveBandwidthInfo class.
	/// </summary>
	public sealed class IOBandwidth
	{
		/// <summary>
		/// Default timer period in milliseconds, and also the multiplier that turns the
		/// HealthCheckInterval setting into milliseconds.
		/// </summary>
		private const int DEFAULT_INTERVAL = 1000;
		/// <summary>
		/// Default number of samples each drive averages over.
		/// </summary>
		private const int DEFAULT_CYCLE = 10;

		private int checkInterval = DEFAULT_INTERVAL;
		private int checkCycle = DEFAULT_CYCLE;

		/// <summary>
		/// Shared by the timer thread and the public getters, so it is only touched under
		/// lockObjectList.
		/// </summary>
		private List<PDriveBandwidthInfo> lstPDriveBandwidthInfo;
		private object lockObjectList = new object();

		//check interval
		private Timer CheckTimer;

		public IOBandwidth()
		{
			// Settings are read first because InitializeComponent passes checkCycle to each new
			// entry. The timer starts last so its first callback finds a built list.
			ChkVariableFromRegistry();
			InitializeComponent();

			CheckTimer = new Timer(new TimerCallback(CheckTimer_Elapsed));
			// The first callback comes after one second, then one every checkInterval
			// milliseconds; a HealthCheckInterval of 5 gives a period of 5000 ms.
			CheckTimer.Change(DEFAULT_INTERVAL, checkInterval);
			NVRUtil.OutputDebugString(2, this, "### DllHealthChkManager::###########Initialize done.......");
		}

		// 레지스트리값 읽어와 지정
		private void ChkVariableFromRegistry()
		{
			try
			{
				string readstr;
				string readCycle;

				readstr = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "HealthCheckInterval");
				readCycle = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "HealthCheckCycle");
				int retValue;
				if (readstr.Equals("") == false)
				{
					// Zero or negative values fall back to the default. Non-numeric text makes
					// Convert.ToInt32 throw, which lands in the catch below.
					if ((retValue = Convert.ToInt32(readstr)) > 0)
					{
						checkInterval = retValue * DEFAULT_INTERVAL;
					}
					else
					{
						checkInterval = DEFAULT_INTERVAL;
					}
				}
				else
				{
					checkInterval = DEFAULT_INTERVAL;
				}

				if (readCycle.Equals("") == false)
				{
					if ((retValue = Convert.ToInt32(readCycle)) > 0)
					{
						checkCycle = retValue;
					}
					else
					{
						checkCycle = DEFAULT_CYCLE;
					}
				}
				else
				{
					checkCycle = DEFAULT_CYCLE;
				}
			}
			catch (Exception e)
			{
				// If the setting is not a number, checkInterval or checkCycle keeps its default
				// value. A cycle of 0 makes each InsertWriteInfo fail on the modulo.
				NVRUtil.OutputDebugString(1, this, "### DllHealthChkMan::ChkVariableFromRegistry() failed : " + e.Message);
			}
		}

		//리스트 초기화
		private void InitializeComponent()
		{
			lock (lockObjectList)
			{
				lstPDriveBandwidthInfo = new List<PDriveBandwidthInfo>();
				try
				{
					// Linux: PhysicalDisk instances from DiskWriteCounter
					foreach (string name in DiskWriteCounter.GetInstanceNames())
					{
						if (!name.Equals("_Total") && name.Length > 2)
						{
							lstPDriveBandwidthInfo.Add(new PDriveBandwidthInfo(name, checkCycle));
						}
					}
				}
				catch (Exception e)
				{
					NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager::InitializeComponent() [{0}] ###\n", e.Message));
				}

				NVRUtil.OutputDebugString(2, null, "### DllHealthChkMan::InitializeComponent() Done");
			}
		}

		// 주기별로 각 드라이브 대역폭 정보 갱신
		private void CheckTimer_Elapsed(object sender)
		{
			//update bandwidth info
			updateBandwidthInfo();
		}

		//update bandwidth info of drive
		private void updateBandwidthInfo()
		{
			// Set when any entry's counter read throws, which UpdateInfo reports as
			// RET_NOT_AVAILABLE.
			bool retVal = false;

			lock (lockObjectList)
			{
				foreach (PDriveBandwidthInfo item in lstPDriveBandwidthInfo)
				{
					if (item.UpdateInfo() == RET_TYPE.RET_NOT_AVAILABLE)
					{
						retVal = true;
					}
				}
			}

			// The resync runs after the loop has released the lock, so the list is not changed
			// while it is being enumerated.
			if (retVal == true)
			{
				ChkPDriveInfoChange();
			}
		}

		// 드라이브 수 리턴
		private int GetPhysicalDiskNum()
		{
			lock (lockObjectList)
			{
				return lstPDriveBandwidthInfo == null ? 0 : lstPDriveBandwidthInfo.Count;
			}
		}

		// 드라이브 이름 리턴
		public string GetPhysicalDiskName(int driveNumber)
		{
			lock (lockObjectList)
			{
				if (lstPDriveBandwidthInfo.Count > driveNumber)
				{
					return (lstPDriveBandwidthInfo[driveNumber]).GetDriveName();
				}
				else
				{
					return null;
				}
			}
		}

		// 해당 드라이브의 Write 대역폭 정보 리턴
		public double GetWriteInfo(int driveNumber)
		{
			try
			{
				lock (lockObjectList)
				{
					if (lstPDriveBandwidthInfo.Count > driveNumber)
					{
						// Takes a fresh counter reading rather than the averaged window.
						return (double)(lstPDriveBandwidthInfo[driveNumber]).GetWriteInfo();
					}
					else
					{
						return -1;
					}
				}
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager:: GetWriteInfo errer in drive[{0}] - {1} ", driveNumber, e.Message));
				return -1;
			}
		}

		// 해당 드라이브의 WRITE 평균 대역폭 정보 리턴
		public double GetWriteAverageInfo(int driveNumber)
		{
			try
			{
				lock (lockObjectList)
				{
					if (lstPDriveBandwidthInfo.Count > driveNumber)
					{
						return lstPDriveBandwidthInfo[driveNumber].GetWriteAverage();
					}
					else
					{
						return -1;
					}
				}
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager:: GetWriteAverageInfo error in drive[{0}] - {1} ", driveNumber, e.Message));
				return -1;
			}
		}

		// 입력한 이름의 드라이브 검색하여 해당 드라이브의 WRITE 평균 대역폭 정보 리턴
		public double GetWriteAverageInfo(string drivename)
		{
			try
			{
				// Resyncs first so that a drive attached since the last timer tick can be found. A
				// newly added entry has no samples yet and averages to 0.
				ChkPDriveInfoChange();

				lock (lockObjectList)
				{
					// Matching is by substring, so the first entry whose name contains drivename
					// wins. -1 is returned when no entry matches.
					foreach(PDriveBandwidthInfo item in lstPDriveBandwidthInfo)
					{
						if (item.GetDriveName().Contains(drivename))
							return item.GetWriteAverage();
					}
				}

				return -1;
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager:: GetWriteAverageInfo error in drive[{0}] - {1} ", drivename, e.Message));
				return -1;
			}
		}

		// 입력한 이름의 드라이브 검색하여 경고기준 초과했는지 여부 리턴 true - 경고기준 초과 x false - 경고기준 초과 o
		public bool IsWarningWriteBandwidthExceed(string drivename)
		{
			try
			{
				lock (lockObjectList)
				{
					// Returns the flag of the first entry containing the name; no match, or an
					// exception, yields true.
					foreach (PDriveBandwidthInfo item in lstPDriveBandwidthInfo)
					{
						if (item.GetDriveName().Contains(drivename))
							return item.bWarningWriteBandwidthExceed;
					}
				}
			}
			catch (Exception)
			{
			}
			return true;
		}

		/// <summary>
		/// Check and Insert/ remove [PDriveBandwidthInfo] in OS's drive and change lstPDriveBandwidthInfo.
		/// </summary>
		/// <returns></returns>
		public bool ChkPDriveInfoChange()
		{
			try
			{
				bool[] avaiableArray;

				// Linux: PhysicalDisk instances from DiskWriteCounter
				string[] driveInfoInOS = DiskWriteCounter.GetInstanceNames();

				lock (lockObjectList)
				{
					// One slot per existing entry; slots still false after the scan mark entries
					// whose instance is gone. Entries appended below lie past the end of this
					// array, so this pass never removes them.
					avaiableArray = new bool[lstPDriveBandwidthInfo.Count()];
					foreach (string aDriveNameInOS in driveInfoInOS)
					{
						bool boolExist = false;
						for (int index = 0; index < lstPDriveBandwidthInfo.Count(); index++)
						{
							// An instance matches when the text after its first space equals the
							// stored name, which the PDriveBandwidthInfo constructor builds by
							// trimming digits and leading spaces: instance "0 C:" is stored as
							// "C:", and the substring after its space is "C:". With no space,
							// IndexOf gives -1 and the whole name is compared.
							if (aDriveNameInOS.Contains(lstPDriveBandwidthInfo[index].GetDriveName()) && aDriveNameInOS.Length > 2 && aDriveNameInOS.Substring(aDriveNameInOS.IndexOf(' ') + 1).Equals(lstPDriveBandwidthInfo[index].GetDriveName()))
							{
								boolExist = true;
								avaiableArray[index] = true;
								break;
							}
						}
						// Unmatched instances become new entries, unless they are "_Total" or two
						// characters or shorter; this is the same filter InitializeComponent uses.
						if (boolExist == false && aDriveNameInOS != "_Total" && aDriveNameInOS.Length > 2)
						{
							lstPDriveBandwidthInfo.Add(new PDriveBandwidthInfo(aDriveNameInOS, checkCycle));
						}
					}

					// Removing from the end keeps the lower indexes, which are still to be
					// checked, pointing at the same entries.
					for (int index = avaiableArray.Length - 1; index >= 0; index--)
					{
						if (avaiableArray[index] == false)
						{
							lstPDriveBandwidthInfo.Remove(lstPDriveBandwidthInfo[index]);
						}
					}
				}


				return true;
			}
			catch (Exception e)
			{
				NVRUtil.OutputDebugString(1, this, string.Format("### DllHealthChkManager:: ChkPDriveInfoChange() error - {0} ", e.Message));
				return false;
			}
		}

		/// <summary>
		/// Each name has ':' trimmed from both ends, so "D:" searches for "D". Only the first entry
		/// containing it gets its warning flag cleared. Flags are only cleared here, so unmatched
		/// entries keep the true they were created with.
		/// </summary>
		public bool RefreshDiskInfo(List<string> lstSCSIDrive)
		{
			lock (lockObjectList)
			{
				foreach (var scsidrive in lstSCSIDrive)
				{
					string scsiDriv = scsidrive.Trim(':');
					foreach(PDriveBandwidthInfo item in lstPDriveBandwidthInfo)
					{
						if(item.GetDriveName().Contains(scsiDriv))
						{
							(item).bWarningWriteBandwidthExceed = false;
							break;
						}
					}
				}
			}
			
			return true;
		}
	}
}

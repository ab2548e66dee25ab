/*
 * Hidden window that listens for WM_DEVICECHANGE volume arrivals and removals and raises Event
 * with the drive-letter bit mask from the broadcast. It keeps driveinfo, a bit mask of local disk
 * letters seeded from WMI at construction. An arrival is reported only for a letter not yet in the
 * mask, and a removal only for a letter already in it.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Control;


namespace DllHealthChkMan.Contents
{
	class WMManager : Form
	{
		public delegate void EventHandler(Message msg, int driveIndex);
		public event EventHandler Event;

		/// <summary>
		/// Bit n stands for letter 'A'+n, as InitializeDriveInfo builds it: C: sets bit 2, value 4.
		/// </summary>
		private int driveinfo;

		// dbch_devicetype value of DEV_BROADCAST_HDR for a logical volume.
		private const int DBT_DEVTYP_VOLUME = 0x00000002;

		public delegate void CheckDiskChangeHandler(Message msg);

		public WMManager()
        {
			InitializeDriveInfo();
            ShowInTaskbar = false;  // 작업표시줄에 표시하지 않습니다.
          WindowState = FormWindowState.Minimized;
          // Showing the minimized form creates its window, so WndProc starts receiving messages.
          this.Show();
        }

		protected override void WndProc(ref Message msg)
		{
			base.WndProc(ref msg);

			// Only device arrival and complete removal go further; every other message or device
			// event returns after default handling.
			if ((WM)msg.Msg != WM.DEVICECHANGE)
			{
				return;
			}

			switch ((DBT)(int)msg.WParam)
			{
				case DBT.DBT_DEVICEARRIVAL:
						break;
				case DBT.DBT_DEVICEREMOVECOMPLETE:
						break;

				default:
					return;
			}

			// CheckDiskChange runs on a pool thread, but EndInvoke waits for it. WndProc therefore
			// does not return until the WMI query and the Event handlers finish.
			var handler = new CheckDiskChangeHandler(CheckDiskChange);
			var ret = handler.BeginInvoke(msg, null, "");
			handler.EndInvoke(ret);
		}

		private void InitializeDriveInfo()
		{
			driveinfo = 0;

			String strQueryString = String.Format("SELECT Name, DriveType "
				+ "  FROM Win32_LogicalDisk WHERE DriveType = 3");                // 로컬 디스크만
			ManagementObjectSearcher moSearcher
				= new ManagementObjectSearcher(strQueryString);
			ManagementObjectCollection moCollection = moSearcher.Get();

			foreach (ManagementObject moTemp in moCollection)
			{
				string diskname = (string)moTemp["Name"];

				if (diskname.Length > 0 && diskname[1] == ':')
				{
					int diskNumber = diskname[0] - 'A';
					driveinfo += ((int)1 << diskNumber);
				}
			}
		}

		private void CheckDiskChange(Message msg)
		{
			try
			{
				// dbch_devicetype follows dbch_size in DEV_BROADCAST_HDR.
				if (Marshal.ReadInt32(msg.LParam, 4) != DBT_DEVTYP_VOLUME)
					return;

				DEV_BROADCAST_VOLUME dbv = new DEV_BROADCAST_VOLUME();
				Marshal.PtrToStructure(msg.LParam, dbv);

                // While nobody is subscribed, no WMI query runs and driveinfo stays unchanged.
                if (Event == null)
                    return;

				String strName = String.Format("{0}:", (DRIVE_INDEX)dbv.dbcv_unitmask);
				String strQueryString = String.Format("SELECT Name, VolumeName, Description, FreeSpace, Size, DriveType, DeviceID "
												+ "  FROM Win32_LogicalDisk WHERE Name = \"{0}\"", strName);

				switch ((DBT)(int)msg.WParam)
				{
					case DBT.DBT_DEVICEARRIVAL:

						ManagementObjectSearcher
							moSearcher1 = new ManagementObjectSearcher(strQueryString);
						ManagementObjectCollection moCollection1 = moSearcher1.Get();

						foreach (ManagementObject moTemp in moCollection1)
						{
							uint dwDriveType = (uint)moTemp["DriveType"];
							DRIVE_TYPE driveType = (DRIVE_TYPE)dwDriveType;
							// Raised only for a letter missing from driveinfo whose WMI drive type
							// is local. The handler runs before the bit is set.
							if ((driveinfo & dbv.dbcv_unitmask) == 0 && driveType == DRIVE_TYPE.DRIVE_LOCAL)
							{
								Event(msg, dbv.dbcv_unitmask);
								driveinfo |= dbv.dbcv_unitmask;
								NVRUtil.OutputDebugString(2, null, string.Format("DllHealthChkMan  WMManager - Local Disk Added [{0}]", strName));
							}
						}
						break;

					case DBT.DBT_DEVICEREMOVECOMPLETE:

						if ((driveinfo & dbv.dbcv_unitmask) != 0)
						{
							Event(msg, dbv.dbcv_unitmask);
							// XOR clears the bit, since the check above proves it is set.
							driveinfo ^= dbv.dbcv_unitmask;
							string driveName = String.Format("{0}:", (DRIVE_INDEX)dbv.dbcv_unitmask);

							NVRUtil.OutputDebugString(2, null, string.Format("DllHealthChkMan  WMManager - Local Disk Removed [{0}]", driveName));
						}
						break;
				}
			}
			catch(Exception) { }
		}
	}
}

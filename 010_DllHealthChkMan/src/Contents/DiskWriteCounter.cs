using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace DllHealthChkMan.Contents
{
	/// <summary>
	/// Running on Linux: stands for the Windows "PhysicalDisk" / "Disk Write Bytes/sec" performance
	/// counter, which Mono does not have. A physical disk is a block device with a device behind it
	/// (/sys/block/X/device); its instance name follows the Windows form "index drives", with the
	/// mount points of the disk and its partitions as the drives and the device name last, e.g.
	/// "0 / /boot [sda]". Written bytes come from the sectors-written column of /proc/diskstats.
	/// </summary>
	sealed class DiskWriteCounter
	{
		private readonly string m_strDevice;
		private long m_nLastSectors = -1;
		private Stopwatch m_watch = new Stopwatch();

		public DiskWriteCounter(string instanceName)
		{
			int open = instanceName.LastIndexOf('[');
			m_strDevice = instanceName.Substring(open + 1).TrimEnd(']');
		}

		/// <summary>The physical disk instances, as PerformanceCounterCategory.GetInstanceNames gives them, with "_Total".</summary>
		public static string[] GetInstanceNames()
		{
			List<string> names = new List<string>();
			string[] mounts = File.ReadAllLines("/proc/mounts");
			int index = 0;
			foreach (string dir in Directory.GetDirectories("/sys/block").OrderBy(d => d, StringComparer.Ordinal))
			{
				string dev = Path.GetFileName(dir);
				if (!Directory.Exists(Path.Combine(dir, "device")))
				{
					continue;
				}
				List<string> drives = new List<string>();
				foreach (string line in mounts)
				{
					string[] cols = line.Split(' ');
					if (cols.Length > 1 && cols[0].StartsWith("/dev/"))
					{
						string src = cols[0].Substring(5);
						if (src == dev || Directory.Exists(Path.Combine(dir, src)))
						{
							drives.Add(cols[1]);
						}
					}
				}
				names.Add(string.Format("{0} {1}[{2}]", index++, drives.Count > 0 ? string.Join(" ", drives) + " " : "", dev));
			}
			names.Add("_Total");
			return names.ToArray();
		}

		/// <summary>
		/// Bytes written per second since the previous call (0 on the first call, as the counter
		/// does). Throws InvalidOperationException once the disk is gone.
		/// </summary>
		public float NextValue()
		{
			long sectors = -1;
			foreach (string line in File.ReadAllLines("/proc/diskstats"))
			{
				string[] cols = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (cols.Length > 9 && cols[2] == m_strDevice)
				{
					sectors = long.Parse(cols[9]);
					break;
				}
			}
			if (sectors < 0)
			{
				throw new InvalidOperationException("Instance '" + m_strDevice + "' does not exist.");
			}

			float value = 0;
			if (m_nLastSectors >= 0 && m_watch.Elapsed.TotalSeconds > 0)
			{
				value = (float)((sectors - m_nLastSectors) * 512 / m_watch.Elapsed.TotalSeconds);
			}
			m_nLastSectors = sectors;
			m_watch.Restart();
			return value;
		}
	}
}

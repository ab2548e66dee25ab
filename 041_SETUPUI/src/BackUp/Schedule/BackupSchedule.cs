/*
 * Plain data holder for one backup schedule, derived from Baseunit: cycle and start settings, a
 * day-of-week and time range, target path, NAS login, camera UIDs and drive path, with no logic of
 * its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SETUP_UI;

using System.Windows.Browser;
using SETUP_UI.Common;
using SETUP_UI.Common.Structs;

namespace SETUP_UI.BackUp.Schedule
{
	public class BackupSchedule : Baseunit
	{
        public BackupSchedule()
		{
            // Allocated here with 128 slots, so cam_uid is never null on a new object.
            cam_uid = new uint[128];
		}

#region struct 정의 영역
        public byte cycle_type;
        public byte start_dayweek;
        public DateTime start_time;
        public byte range_start_dayweek;
        public DateTime range_start_time;
        public byte range_end_dayweek;
        public DateTime range_end_time;
        public byte server_type;        // 사용안함
        public string path;		        // 백업 CVR 파일명 ( .chiper 제외 )
        public string nas_id;
        public string nas_pwd;
        public uint[] cam_uid;
        public string drive_path;
#endregion

	}



}

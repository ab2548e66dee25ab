/*
 * Turns the manual-backup form's values into one request to MainSystem. Mode 1 asks for a data
 * calculation over the chosen cameras and time range. Mode 2 starts the backup to the given device
 * and path. Any other mode sends nothing. The nested class builds the single instance on the first
 * Instance call, and it works through MainSystem's shared instance.
 */
using System;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common.Check;
using SETUP_UI.Common.Enums;
using DataMan;
using DataMan.Utility;
using SETUP_UI.Common;

namespace SETUP_UI.BackUp.ManualBackup
{
    public class ManualSystem
    {
        public static ManualSystem Instance()
        {
            return Nested.instance;
        }

        private class Nested
        {
            internal static readonly ManualSystem instance;
            static Nested()
            {
                instance = new ManualSystem();
            }
        }

        private MainSystem main = MainSystem.Instance();

        private ManualSystem()
        {
            
        }

        public void SetMenualData(int mode, bool isFormat1, bool isFormat2, DateTime StartDate, DateTime StartTime, DateTime EndDate, DateTime EndTime, byte Device, string Path, uint[] CameraIDs)
        {
            // Format stays 0 when neither box is set, and isFormat1 wins when both are.
            byte format = 0;

            if (isFormat1)
            {
                format = 1;
            }
            else if (isFormat2)
            {
                format = 2;
            }

            // The date part of StartDate and the clock part of StartTime form one local time. It
            // is moved to UTC before the time_t conversion and then narrowed to int; the end time
            // below is built the same way.
            DateTime startTime = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day, StartTime.Hour, StartTime.Minute, StartTime.Second, DateTimeKind.Local).ToUniversalTime();
            int startTimeT = (int)Control.ConvertDateTimeToTimeT(startTime);

            DateTime endTime = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day, EndTime.Hour, EndTime.Minute, EndTime.Second, DateTimeKind.Local).ToUniversalTime();
            int endTimeT = (int)Control.ConvertDateTimeToTimeT(endTime);

            byte[] path = ObjectByteArrayConverter.StringToByte(Path);

            // The path bytes are computed for every mode but only mode 2 sends them.
            if (mode == 1)
            {
                main.RequestCalculateData(CameraIDs,
                                     startTimeT,
                                     endTimeT,
                                     format);
            }
            else if(mode == 2)
            {
                main.RequestManualBackup(CameraIDs,
                                    startTimeT,
                                    endTimeT,
                                    Device,
                                    path,
                                    format);
            }
        }

    }
}

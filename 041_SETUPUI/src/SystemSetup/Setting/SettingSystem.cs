/*
 * Singleton facade over MainSystem's system-setting and NTP objects. Each Get method calls
 * main.GetSetting, or reads main.NTP, afresh. It copies part of the fields into a new
 * SystemSetting or Ntp, turning byte arrays into strings, and leaves the other fields unset, so
 * callers should read only the fields that method fills. The Set methods write edited values into
 * the object main returns and send it with Dataman_ChangeObject under a type tag. Allowed IP
 * addresses are kept as one flat byte array of 129-byte slots that is split on read and packed on
 * write.
 */
using System;
using System.Collections.Generic;
using SETUP_UI.Common.Structs;
using DataMan.Structs;
using DataMan;
using DataMan.Utility;
using System.Windows.Browser;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.Common.Enums;
using DataMan_SL;

namespace SETUP_UI.SystemSetup.Setting
{
    public class SettingSystem
    {
        private MainSystem main = MainSystem.Instance();

        public static SettingSystem Instance()
        {
            return Nested.instance;
        }

        private class Nested
        {
            internal static readonly SettingSystem instance;
            static Nested()
            {
                instance = new SettingSystem();
            }
        }

        public SystemSetting GetSystemSettingData()
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();
            
            SystemSetting setting = new SystemSetting();
            setting.delimeter = settingData.delimeter;
            setting.system_nic = ObjectByteArrayConverter.ByteArrayToString(settingData.system_nic);
            setting.system_nic_count = settingData.system_nic_count;

            return setting;
        }

        public SystemSetting GetLoginData()
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();

            SystemSetting setting = new SystemSetting();
            setting.windows_logon_id = ObjectByteArrayConverter.ByteArrayToString(settingData.windows_logon_id);
            setting.windows_logon_pwd = ObjectByteArrayConverter.ByteArrayToString(settingData.windows_logon_pwd);

            return setting;
        }

        public SystemSetting GetOption()
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();

            SystemSetting setting = new SystemSetting();
            setting.overwrite_option = settingData.overwrite_option;

            return setting;
        }

        public SystemSetting GetIpFilterList()
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();

            SystemSetting setting = new SystemSetting();
            setting.use_ipfilter = settingData.use_ipfilter;

            List<string> items = new List<string>();
            // Steps through the array in 129-byte slots and returns every slot, unused ones
            // included. A 1290-byte array gives 10 entries, from offsets 0, 129 and so on up to
            // 1161.
            for (int i = 0; i < settingData.allowed_ip.Length; i = i + 129)
            {
                string item = ObjectByteArrayConverter.ByteArrayToString(settingData.allowed_ip, i, 129);
                items.Add(item);
            }

            setting.allowed_ip = items;

            return setting;
        }

        public SystemSetting GetReStartSetting()
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();

            SystemSetting setting = new SystemSetting();
            setting.restart_duration_day = settingData.restart_duration_day;
            // The stored int is cast to uint and read through Converter.Time_tToDateTime;
            // SetRestartSetting writes only a time of day into this field.
            setting.restart_duration_time = Converter.Time_tToDateTime((uint)settingData.restart_duration_time);
            setting.use_restarting = settingData.use_restarting;

            return setting;
        }

        public SystemSetting GetLogSetting()
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();

            SystemSetting setting = new SystemSetting();
            setting.save_log_duration = settingData.save_log_duration;
            setting.save_log_type = settingData.save_log_type;

            return setting;
        }

        public SETUP_UI.Common.Structs.Ntp GetNtpData()
        {
            // Reads main.NTP, unlike GetNtpData2, which calls GetNtpServer. cycle_sec is not
            // copied into the result.
            VNP_NTP ntpData = main.NTP;

            SETUP_UI.Common.Structs.Ntp ntp = new SETUP_UI.Common.Structs.Ntp();
            ntp.address = ObjectByteArrayConverter.ByteArrayToString(ntpData.address);
            ntp.cycle = ntpData.cycle;
            ntp.hour = ntpData.hour;
            ntp.minute = ntpData.minute;
            ntp.month = ntpData.month;
            ntp.day = ntpData.day;
            ntp.second = ntpData.second;
            ntp.server_status = ntpData.server_status;
            ntp.set_mode = ntpData.set_mode;
            ntp.use_schedule = ntpData.use_schedule;
            ntp.year = ntpData.year;
            ntp.depth_l = ntpData.depth_l;
            ntp.depth_p = ntpData.depth_p;
            ntp.description = ObjectByteArrayConverter.ByteArrayToString(ntpData.description);
            ntp.event_type = ntpData.event_type;
            ntp.name = ObjectByteArrayConverter.ByteArrayToString(ntpData.name);
            ntp.parent_l_uid = ntpData.parent_l_uid;
            ntp.parent_p_uid = ntpData.parent_p_uid;
            ntp.size = ntpData.size;
            ntp.status = ntpData.status;
            ntp.sub_type = ntpData.sub_type;
            ntp.type = ntpData.type;
            ntp.uid = ntpData.uid;

            return ntp;
        }

        public VNP_NTP GetNtpData2()
        {
            // The as cast yields null when GetNtpServer returns something other than a VNP_NTP.
            return main.GetNtpServer() as VNP_NTP;
        }

        /// <summary>
        /// Writes into the cached NTP object and sends it; the depth, name and uid fields
        /// are not written back.
        /// </summary>
        public void SetNtpData(SETUP_UI.Common.Structs.Ntp ntp)
        {
            VNP_NTP ntpData = main.NTP;
            ntpData.address = ObjectByteArrayConverter.StringToByte(ntp.address);
            ntpData.cycle = ntp.cycle;
            ntpData.hour = ntp.hour;
            ntpData.minute = ntp.minute;
            ntpData.month = ntp.month;
            ntpData.day = ntp.day;
            ntpData.second = ntp.second;
            ntpData.server_status = ntp.server_status;
            ntpData.set_mode = ntp.set_mode;
            ntpData.use_schedule = ntp.use_schedule;
            ntpData.year = ntp.year;
            ntpData.event_type = ntp.event_type;
            // cycle_sec is written although GetNtpData does not fill it, so a caller starting from
            // GetNtpData's result must set it first.
            ntpData.cycle_sec = ntp.cycle_sec;

            main.Dataman_ChangeObject(ntpData, SetupObjectType.NtpClient_type);
        }

        public void RequestNtpServerType(int RequestType)
        {
            // A value of 0 stops the NTP server, and any other value starts it.
            if (RequestType == 0)
            {
                main.Dataman_NtpServerStop();
            }
            else
            {
                main.Dataman_NtpServerStart();
            }
        }

        public void SetRestartSetting(SystemSetting systemSetting)
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();

            settingData.use_restarting = systemSetting.use_restarting;
            settingData.restart_duration_day = systemSetting.restart_duration_day;
            DateTime time = systemSetting.restart_duration_time;
            // Only hour, minute and second are kept, as seconds since midnight: 02:30:15 gives
            // 2*3600 + 30*60 + 15 = 9015.
            TimeSpan span = new TimeSpan(time.Hour, time.Minute, time.Second);
            settingData.restart_duration_time = Convert.ToInt32(span.TotalSeconds);

            main.Dataman_ChangeObject(settingData, SetupObjectType.SystemSetting_type);
        }

        /// <summary>
        /// Writes the IP list, use_ipfilter and overwrite_option in one change request; the restart
        /// fields keep whatever GetSetting returned.
        /// </summary>
        public void SetSettingData(SystemSetting systemSetting)
        {
            VNP_SYSTEM_SETTING settingData = main.GetSetting();

            // Room for 10 slots of 129 bytes; slots with no address stay zero.
            byte[] ips = new byte[1290];

            List<string> addresses = systemSetting.allowed_ip;
            int temp = 0;
            if (addresses != null)
            {
                foreach (string address in addresses)
                {
                    byte[] ip_temp1 = new byte[129];
                    byte[] ip_temp2 = ObjectByteArrayConverter.StringToByte(address);

                    // Each address is copied into a zeroed 129-byte slot, and the slot is then
                    // placed at offset temp, so three addresses land at 0, 129 and 258. More than
                    // 10 addresses, or an address longer than 129 bytes, makes Array.Copy throw.
                    Array.Copy(ip_temp2, 0, ip_temp1, 0, ip_temp2.Length);
                    Array.Copy(ip_temp1, 0, ips, temp, ip_temp1.Length);

                    temp = temp + ip_temp1.Length;
                }

                // The whole 1290-byte buffer overwrites the start of allowed_ip, which clears the
                // slots after the given addresses. When the list is null, allowed_ip is left as it
                // was but the two flags below are still written.
                Array.Copy(ips, 0, settingData.allowed_ip, 0, ips.Length);
            }

            settingData.use_ipfilter = systemSetting.use_ipfilter;
            settingData.overwrite_option = systemSetting.overwrite_option;

            main.Dataman_ChangeObject(settingData, SetupObjectType.SystemSetting_type);
        }

        public void SetInitData(int InitItems)
        {
            // InitItems is passed through unchanged.
            main.Dataman_RequestSystemInit(InitItems);
        }
    }
}

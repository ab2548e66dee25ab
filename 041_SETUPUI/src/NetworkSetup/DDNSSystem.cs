/*
 * Singleton that writes DDNS form values into the VNP_DDNS_INFO taken from main.DDNS_Info and
 * hands it to main, either to save it through Dataman_ChangeObject or to test it through
 * Dataman_TestDDNS. Both methods fill the same fields in the same way. They differ only in how
 * use_ddns is set and in which main call receives the result.
 */
using System.Windows.Controls;
using System.Windows;

using DataMan.Structs;
using SETUP_UI.Common.Enums;
using DataMan.Utility;

namespace SETUP_UI.NetworkSetup
{
    public class DDNSSystem
    {
        public static DDNSSystem Instance() { return Nested.instance; }
        SETUP_UI.Common.Main.MainSystem main = Common.Main.MainSystem.Instance();

        DDNSSystem() 
        {
        }

        public void DDNSinfoData(bool IsUsageDDNS, int DDNStype, string HostName, string DDNDID, string DDNDpwd, string DDNSmac, int UpdateDuration)
        {
            VNP_DDNS_INFO DDNinfo = main.DDNS_Info;

            // Stored one higher than the UI index, e.g. index 0 becomes ddns_type 1.
            DDNinfo.ddns_type = (byte)(DDNStype + 1);
            DDNinfo.ddns_host_name = ObjectByteArrayConverter.StringToByte(HostName);
            DDNinfo.ddns_id = ObjectByteArrayConverter.StringToByte(DDNDID);
            DDNinfo.ddns_password = ObjectByteArrayConverter.StringToByte(DDNDpwd);
            DDNinfo.mac_addr = ObjectByteArrayConverter.StringToByte(DDNSmac);
            // The byte cast keeps only the low 8 bits, so an UpdateDuration of 300 would be stored
            // as 44.
            DDNinfo.ddns_update_duration = (byte)UpdateDuration; 

            if (IsUsageDDNS == false)
                DDNinfo.use_ddns = (byte)0;
            else
                DDNinfo.use_ddns = (byte)1;

            // Saved under DDNS_type only after every field, including use_ddns, has been set.
            main.Dataman_ChangeObject(DDNinfo, SETUP_UI.Common.Enums.SetupObjectType.DDNS_type);            
        }

        public void DDNStest(bool IsUsageDDNS, int DDNStype, string HostName, string DDNDID, string DDNDpwd, string DDNSmac, int UpdateDuration)
        {
            VNP_DDNS_INFO DDNinfo = main.DDNS_Info;

            DDNinfo.ddns_type = (byte)(DDNStype + 1);
            DDNinfo.ddns_host_name = ObjectByteArrayConverter.StringToByte(HostName);
            DDNinfo.ddns_id = ObjectByteArrayConverter.StringToByte(DDNDID);
            DDNinfo.ddns_password = ObjectByteArrayConverter.StringToByte(DDNDpwd);
            DDNinfo.mac_addr = ObjectByteArrayConverter.StringToByte(DDNSmac);
            DDNinfo.ddns_update_duration = (byte)UpdateDuration;  
            // The test always sends use_ddns as 0, whatever IsUsageDDNS holds.
            DDNinfo.use_ddns = (byte)0;

            main.Dataman_TestDDNS(DDNinfo);
        } 

        class Nested
        {
            static Nested()
            {
            }

            internal static readonly DDNSSystem instance = new DDNSSystem();
        }
    }
}

/*
 * Entry point that turns a selected device or camera uid into an opened setup page. It resolves
 * the device with GetDeviceInfo, decodes its byte-array fields to strings, and passes them with
 * its ports and address type to ShowDeviceSetupPage.
 */
using System.Windows.Browser;

using DataMan.Structs;
using SETUP_UI.Common.Enums;

namespace SETUP_UI.HardwareSetup.Register
{
    public partial class DeviceSetupPage
    {
        public void LinkToDevicePage(int Uid, string selectType)
        {
            string strVendor = string.Empty;
            string strModel = string.Empty;
            string strAddress = string.Empty;
            string strID = string.Empty;
            string strDdnsID = string.Empty;
            string strPwd = string.Empty;
            // These defaults apply only when no device is resolved; a resolved device switches the
            // language to English.
            Language nLang = Language.CHA;
            int nAddrType = 0;
            int nHttp = 0;
            int nPort = 0;

            VNP_DEVICE device = GetDeviceInfo(Uid, selectType);

            if (device != null)
            {
                strVendor = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(device.vendor_name);
                strModel = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(device.model_name);
                strAddress = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(device.address);
                strDdnsID = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(device.ddns_id);
                strID = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(device.user_id);
                strPwd = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(device.password);
                nLang = Language.ENG;
                nAddrType = device.addr_type;
                nHttp = device.http_port;
                // Both ports are passed along, and ShowDeviceSetupPage decides from the model and
                // address type which one ends up in the URL.
                nPort = device.device_port;
            }

            ShowDeviceSetupPage(strVendor, strModel, nLang, nAddrType, strAddress, strDdnsID, nHttp, nPort, strID, strPwd);
        }

        /// <summary>
        /// Shared MainSystem singleton holding the device, camera and vendor lists that the lookups
        /// in the other part of this class read.
        /// </summary>
        private SETUP_UI.Common.Main.MainSystem main = SETUP_UI.Common.Main.MainSystem.Instance();

        public DeviceSetupPage()
        {
        }
    }
}

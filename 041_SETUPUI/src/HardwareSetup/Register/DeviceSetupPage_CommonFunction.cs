/*
 * Resolves a device record from a selected device or camera uid and opens that device's web setup
 * page in a new browser window. GetDeviceInfo searches main.DeviceList directly. For a camera, it
 * first finds the camera in main.CameraList and then the parent device whose uid equals the
 * camera's parent_p_uid. ShowDeviceSetupPage picks a URL pattern first by model name, then by the
 * vendor's device_sp_id through IsSameSP, which matches vendor and model names against
 * main.VendorList. GetCameraID reads the camera bound to tile 1 from the TileInfos singleton.
 */
using System;
using System.Linq;
using System.Windows.Browser;

using DataMan.Structs;
using SETUP_UI.Common.Enums;
using SETUP_UI.Common.Main;

namespace SETUP_UI.HardwareSetup.Register
{
    public partial class DeviceSetupPage
    {
        /// <summary>
        /// Starts with a newly constructed VNP_DEVICE and overwrites it on each match, so when
        /// several entries match, the last one in list order wins. With no match, or a type other
        /// than "Device" or "Camera", the new instance is returned unchanged.
        /// </summary>
        private VNP_DEVICE GetDeviceInfo(int uid, string type)
        {
            VNP_DEVICE device = new VNP_DEVICE();
            if (type == "Device")
            {
                var selectedDevices = from item in main.DeviceList
                                      where (uint)item.uid == uid
                                      select item;

                foreach (VNP_DEVICE selectedItem in selectedDevices)
                {
                    device = selectedItem;
                }
            }
            else if (type == "Camera")
            {
                var selectedCameras = from item in main.CameraList
                                      where (uint)item.uid == uid
                                      select item;

                // For a camera the result is its parent device: each matching camera's
                // parent_p_uid is looked up in DeviceList, again keeping the last hit.
                foreach (VNP_CAMERA camera in selectedCameras)
                {
                    var selectedDevices = from item2 in main.DeviceList
                                          where camera.parent_p_uid == item2.uid
                                          select item2;

                    foreach (VNP_DEVICE selectedItem in selectedDevices)
                    {
                        device = selectedItem;
                    }
                }
            }

            return device;
        }

        private void ShowDeviceSetupPage(string strVendor, string strModel, Language nLang, int nAddrType, string strAddr, string strDdnsID, int nHttp, int nPort, string strID, string strPwd)
        {
            string strURL = string.Empty;

            // Address type 3 replaces the stored address with a host built from the DDNS ID before
            // any URL is formed.
            if (nAddrType == 3/*Ddns*/)
            {
                strAddr = string.Format("http://www.ddns-service.example/{0}", strDdnsID);
            }

            // These exact model names get a language-specific first.htm URL. The checks below run
            // in order, so a model matched here never reaches the vendor lookups.
            if ((strModel.CompareTo("SHR-204X") == 0) ||
                (strModel.CompareTo("SHR-208X") == 0) ||
                (strModel.CompareTo("SHR-216X") == 0) ||
                (strModel.CompareTo("SHR-4081") == 0) ||
                (strModel.CompareTo("SHR-4160") == 0) ||
                (strModel.CompareTo("SHR-508X") == 0) ||
                (strModel.CompareTo("SHR-516X") == 0))
            {
                // Only CHA, KOR and ENG produce a URL. Any other language leaves strURL empty, and
                // window.open below is still called with it.
                switch (nLang)
                {
                    case Language.CHA: // Chinese Simplified
                        // Domain and DDNS addresses use the HTTP port. Any other address type uses
                        // the device port plus 3, e.g. device port 4520 gives 4523.
                        if ((nAddrType == 2/*Domain*/) || (nAddrType == 3/*Ddns*/))
                        {
                            // {0} receives the password in the credential part before '@', {1} the
                            // address and {2} the chosen port. Only the lang query value differs
                            // between the three language cases.
                            strURL = string.Format("http://$1$9hC8DmrL$8NG8i3pQXBabAKo.AIm8U.:{0}@{1}:{2}/first.htm?lang=cn",
                            strPwd, strAddr, nHttp);
                        }
                        else
                        {
                            strURL = string.Format("http://$1$9hC8DmrL$8NG8i3pQXBabAKo.AIm8U.:{0}@{1}:{2}/first.htm?lang=cn",
                            strPwd, strAddr, nPort + 3);
                        }
                        break;
                    case Language.KOR: // Korean
                        if ((nAddrType == 2/*Domain*/) || (nAddrType == 3/*Ddns*/))
                        {
                            strURL = string.Format("http://$1$9hC8DmrL$8NG8i3pQXBabAKo.AIm8U.:{0}@{1}:{2}/first.htm?lang=kr",
                            strPwd, strAddr, nHttp);
                        }
                        else
                        {
                            strURL = string.Format("http://$1$9hC8DmrL$8NG8i3pQXBabAKo.AIm8U.:{0}@{1}:{2}/first.htm?lang=kr",
                            strPwd, strAddr, nPort + 3);
                        }
                        break;
                    case Language.ENG: // English
                        if ((nAddrType == 2/*Domain*/) || (nAddrType == 3/*Ddns*/))
                        {
                            strURL = string.Format("http://$1$9hC8DmrL$8NG8i3pQXBabAKo.AIm8U.:{0}@{1}:{2}/first.htm?lang=en",
                            strPwd, strAddr, nHttp);
                        }
                        else
                        {
                            strURL = string.Format("http://$1$9hC8DmrL$8NG8i3pQXBabAKo.AIm8U.:{0}@{1}:{2}/first.htm?lang=en",
                            strPwd, strAddr, nPort + 3);
                        }
                        break;
                    default:
                        break;
                } // end of switch
            }
            else if (strModel.CompareTo("SNT-1010") == 0)
            {
                // SNT-1010 picks a per-language html folder, with English at the html root; other
                // languages leave strURL empty.
                switch (nLang)
                {
                    case Language.CHA: // Chinese Simplified
                        strURL = string.Format("http://{0}:{1}/html/chinese/setup.html",
                        strAddr, nHttp);
                        break;
                    case Language.KOR: // Korean
                        strURL = string.Format("http://{0}:{1}/html/korean/setup.html",
                        strAddr, nHttp);
                        break;
                    case Language.ENG: // English
                        strURL = string.Format("http://{0}:{1}/html/setup.html",
                        strAddr, nHttp);
                        break;
                    default:
                        break;
                } // end of switch
            }
            else if ((strModel.Contains("SNB-7000")) || (strModel.Contains("SNV-7080")))
            {
                strURL = string.Format("http://{0}:{1}/home/av_videoprofile_7000.cgi",
                    strAddr, nHttp);
            }
            else if (IsSameSP(5, strVendor, strModel))
            {
                strURL = string.Format("http://{0}:{1}/cgi-bin/setup_basic_video_audio.cgi",
                    strAddr, nHttp);
            }
            else if (IsSameSP(8, strVendor, strModel))
            {
                strURL = string.Format("http://{0}:{1}",
                    strAddr, nHttp);
            }
            else if (IsSameSP(9, strVendor, strModel))
            {
                strURL = string.Format("http://{0}:{1}/home/av_videoprofile.cgi",
                    strAddr, nHttp);
            }
            else if (IsSameSP(14, strVendor, strModel))
            {
                strURL = string.Format("http://{0}:{1}",
                    strAddr, nHttp);
            }
            else
            {
                strURL = string.Format("http://{0}:{1}",
                    strAddr, nHttp);
            }

            // Calls the browser's window.open through the Silverlight HTML bridge, with an empty
            // target name and a resizable, scrollable 1000 by 700 window.
            HtmlPage.Window.Invoke("open", strURL, "", "width=1000,height=700,resizable=yes,scrollbars=yes");
        }

        /// <summary>
        /// Finds the VendorList entry whose decoded vendor_name and device_name both equal the
        /// arguments, with the last match winning, and tests its device_sp_id against sp. With no
        /// match, the test runs against a newly constructed VNP_VENDOR's device_sp_id.
        /// </summary>
        private bool IsSameSP(int sp, string strVendor, string strModel)
        {
            bool bResult = false;

            VNP_VENDOR vendor = new VNP_VENDOR();
            foreach (VNP_VENDOR item in this.main.VendorList)
            {
                // NOTE: Parsing Client Side Information
                string strCurrentVendorName = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(item.vendor_name);
                string strCurrentDeviceName = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(item.device_name);

                if ((strVendor == strCurrentVendorName) && (strModel == strCurrentDeviceName))
                {
                    vendor = item;
                }
            }

            if (sp == vendor.device_sp_id)
            {
                bResult = true;
            }
            else
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Returns the camera ID of the tile whose ID is 1, or 0 when TileInfos has no such tile.
        /// </summary>
        public int GetCameraID()
        {
            int uid = 0;
            TileInfo temTileInfo = TileInfos.Instance.GetTileInfoToTileID(1);

            if (temTileInfo != null)
            {
                uid = temTileInfo._cameraID;
            }

            return uid;
        }
    }
}

/*
 * Checks and installs product licenses kept in two places: a key block appended to the end of a
 * service executable, and the main data file of a HASP dongle. NET_iwareStart picks one of four
 * license kinds from the key in the file: special, numeric dongle, SNR bound to a network
 * adapter's MAC address, or a key that must match the dongle. It then sets the static model,
 * channel and last-known validity, and reports the outcome through MstrSysManager.OnEvent as a
 * license-state or tamper event. Later rechecks come from usbConnect, usbDisconnect and the
 * timerWaiter callback, which share bPrestatus and nChannel so that a recheck raises an event only
 * when validity flips. Filename must be set by an initFilepath overload before any file read, and
 * login must open the static Hasp session before any dongle read or write.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Management;
using System.Net.NetworkInformation;
using System.Xml;
using System.Timers;
using System.Windows.Forms;
using System.IO.Ports;

using Aladdin.HASP;
using DllLicenseMan.Utility;
using NiwLib.CommonFuction;
using NiwLib.CommonLIB.NiwConstraints;
using NiwLib.Param.NiwCore;
using NiwLib.NiwInfo;
using CommonLib;
using CommonLib.Control;
using DataMan.Utility;

namespace DllLicenseMan
{
    /// <summary>
    /// Static-only class: all state lives in static fields, so every caller in the process shares
    /// one dongle session, one license file path and one recheck timer.
    /// </summary>
    public class USBLicense
    {
        /// <summary>
        /// Size in bytes of each encrypted key block at the end of the license file; every reader
        /// seeks this far back from the end.
        /// </summary>
        const int DATALENGTH = 256;
        /// <summary>
        /// Bytes read from the dongle for a key record: the first 26 characters are the key, and
        /// characters 26 to 28 hold the setup-type tag that AskWriteMem and IsWrited compare.
        /// </summary>
        const int USBLENGTH = 29;

        /// <summary>
        /// Current dongle session, replaced by each login call after the previous instance is
        /// disposed; it stays null until login first finds a HASP device.
        /// </summary>
        static Hasp Hasp = null;
        static FeatureOptions haspOptions = FeatureOptions.Default;
        static HaspFeature haspFeature = HaspFeature.ProgNumDefault;

       

        /// <summary>
        /// Path of the file whose trailing blocks hold the encrypted key; set by initFilepath,
        /// initFilepathWithoutLogin or IsSucessInstall.
        /// </summary>
        private static String Filename { get; set; }
        /// <summary>
        /// Model sent as m_nParam2 in license-state events from usbConnect and the timer callback;
        /// set by NET_iwareStart's special, numeric and default branches.
        /// </summary>
        private static LicenseInfo.VNPE_MODEL CurrentModel { get; set; }
        private static System.Timers.Timer timerCheck = new System.Timers.Timer();
        /// <summary>
        /// Recheck timer shared by NET_iwareStart, Set_LicenseCheckTimer, the hotplug handlers and
        /// its own callback; while it is enabled, usbConnect and usbDisconnect do nothing, so it
        /// also works as a busy flag.
        /// </summary>
        private static System.Timers.Timer timerWaiter = new System.Timers.Timer();
        /// <summary>
        /// Last known license validity; rechecks compare against it so that events are raised only
        /// on a change.
        /// </summary>
        private static bool bPrestatus = false;
        /// <summary>
        /// Channel count from the most recent check, sent as m_nParam in events.
        /// </summary>
        private static int nChannel = 0;
        /// <summary>
        /// Runs the startup license check and raises exactly one event in every branch except an
        /// unrecognised special model code. Order matters: a special key in the file wins over a
        /// dongle marked NUM, which wins over an SNR key, and anything else falls through to the
        /// dongle comparison at the end. The numeric and default branches return true whatever the
        /// outcome; the SNR branch returns the validity itself.
        /// </summary>
        public static bool NET_iwareStart()
        {
            // Sets Filename to the service executable and opens a dongle session; the login result
            // is discarded, and if no session exists, later dongle reads in readMem return an
            // empty string.
            initFilepath();



            // Special keys carry a two-digit model code at positions 2 to 3 of the key's info
            // section; each code maps to a fixed model and a fixed special channel count.
            if (USBLicense.IsSpecialFromFile())
            {
                string cdkey = USBLicense.GetCdkeyFromFile();
                // Example: an info section beginning "fS04" gives model "04", which selects the
                // SB000 model and SpecialChannel.Special04.
                var model = KeyGeneration.GetInfo(cdkey).Substring(2, 2);
                switch (model)
                {
                    case "01":
                        using (EventObj eo = new EventObj())
                        {
                            CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                            nChannel = LicenseInfo.SpecialChannel.Special01;
                            eo.m_nParam = -16;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
          
                        break;
                    case "02":
                        using (EventObj eo = new EventObj())
                        {
                            CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                            nChannel = LicenseInfo.SpecialChannel.Special02;
                            eo.m_nParam = nChannel;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
           
                        break;
                    case "03":
                        using (EventObj eo = new EventObj())
                        {
                            CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                            nChannel = LicenseInfo.SpecialChannel.Special03;
                            eo.m_nParam = nChannel;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
               
                        break;
                    case "04":
                        using (EventObj eo = new EventObj())
                        {
                            CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SB000;
                            nChannel = LicenseInfo.SpecialChannel.Special04;
                            eo.m_nParam = nChannel;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
                 
                        break;
                    case "05":
                        using (EventObj eo = new EventObj())
                        {
                            CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                            nChannel = LicenseInfo.SpecialChannel.Special05;
                            eo.m_nParam = nChannel;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
         
                        break;
                    case "06":
                        using (EventObj eo = new EventObj())
                        {
                            CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNR_0000;
                            nChannel = LicenseInfo.SpecialChannel.Special06;
                            eo.m_nParam = nChannel;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
                      
                        break;
                    case "07":
                        using (EventObj eo = new EventObj())
                        {
                            CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNR_0000;
                            nChannel = LicenseInfo.SpecialChannel.Special07;
                            eo.m_nParam = nChannel;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
                     
                        break;
                    // An unknown code leaves the model and channel unchanged and returns false
                    // without raising any event.
                    default:
                        return false;
                }
                // Special licenses are marked valid without any comparison against the dongle.
                bPrestatus = true;
                return true;
            }

            // IsNum reads raw dongle memory, so this branch relies on the session opened by
            // initFilepath above.
            if (USBLicense.IsNum())
            {
                // The timer is configured with a 60-second interval and its handler is attached,
                // but it stays disabled until Set_LicenseCheckTimer or a hotplug handler enables
                // it.
                timerWaiter.Enabled = false;
                timerWaiter.BeginInit();
                timerWaiter.Interval = 60000;
                timerWaiter.Elapsed += new ElapsedEventHandler(waitTimerCheck_Elapsed);
                timerWaiter.EndInit();
                // Valid only when the decrypted key block in the file equals the key from
                // NumKeyGeneration; readFile returns an empty string when the file cannot be read.
                string Memkey = USBLicense.readFile();
                string LicenseNumKey = NumKeyGeneration.GetKey();
                using (EventObj eo = new EventObj())
                {
                    CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                    nChannel = NumKeyGeneration.GetChannel();
                    eo.m_nParam = nChannel;
                    // m_nParam2 is 1 here and in the default branch and 2 in the SNR branch; the
                    // special branch sends the model value instead.
                    eo.m_nParam2 = 1;
                    eo.m_nCommand = Memkey.Equals(LicenseNumKey) ? (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE : (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                    DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                    bPrestatus = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE == eo.m_nCommand;
                }

                return true;

            }



            // SNR keys are bound to this machine: the key in the file must equal one regenerated
            // from its own channel, its info section and the MAC address of some local adapter.
            if (USBLicense.IsSNRFromFile())
            {
                byte[] bytes = new byte[DATALENGTH];

                string str;
                string cdkeyKey;

                try
                {
                    using (System.IO.FileStream stream = new System.IO.FileStream(Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        int dataLength = DATALENGTH;
                        // The key block is the last DATALENGTH bytes of the file; a file shorter
                        // than that makes Seek throw, and the catch turns this into a tamper
                        // event.
                        stream.Seek(-dataLength, System.IO.SeekOrigin.End);
                        stream.Read(bytes, 0, dataLength);
                    }
                    str = System.Text.Encoding.UTF8.GetString(bytes);
                    // SetupLicenseFILE encrypts the stored block twice, so it is decrypted twice
                    // here.
                    str = Encrypt.DecryptString(str);
                    str = Encrypt.DecryptString(str);



                }
                catch
                {
                    using (EventObj eo = new EventObj())
                    {
                        eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                        DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                    }
                    return bPrestatus = false;
                }


                NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                // The channel is read from the key without validation; the MAC comparison below
                // serves as the validation.
                int channel = USBLicense.GetChannelNoCheck(str);
                string trim = KeyGeneration.GetInfo(str);
                foreach (NetworkInterface adapter in nics)
                {
                    PhysicalAddress PA = adapter.GetPhysicalAddress();
                    // PhysicalAddress.ToString gives uppercase hex with no separators, lowered
                    // here before it goes into makeKey; an adapter with no address gives an empty
                    // string.
                    string strMac = PA.ToString().ToLower();
                    cdkeyKey = KeyGeneration.makeKey(channel, trim, strMac);

                    // The first adapter that reproduces the stored key ends the search with a
                    // valid license.
                    if (cdkeyKey.Equals(str))
                    {
                        using (EventObj eo = new EventObj())
                        {
                         
                            
                            nChannel = channel;
                            eo.m_nParam = nChannel;
                            eo.m_nParam2 = 2;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        }
         
                        return bPrestatus = true;
                    }
                }




                // No adapter reproduced the stored key, so a tamper event is raised with m_nParam2
                // set to 2.
                using (EventObj eo = new EventObj())
                {
                    eo.m_nParam2 = 2;
                    eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                    DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                }

  
                return bPrestatus = false;
            }
            // Default branch: the key in the file must match the key stored in the dongle.
            timerWaiter.Enabled = false;
            timerWaiter.BeginInit();
            timerWaiter.Interval = 60000;
            timerWaiter.Elapsed += new ElapsedEventHandler(waitTimerCheck_Elapsed);
            timerWaiter.EndInit();
            using (EventObj eo = new EventObj())
            {
                CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                // GetChannelFromFile returns -1 when KeyGeneration.checkKey rejects the key, so
                // any value below 1 is treated as tampering without reading the dongle.
                nChannel = GetChannelFromFile();
                eo.m_nParam = nChannel;
                eo.m_nParam2 = 1;
                if (eo.m_nParam < 1)
                {
                    eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                    DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                    bPrestatus = false;
                }
                else
                {
                    // checkLicense logs in again and compares the file key with the dongle key.
                    eo.m_nCommand = checkLicense() ? (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE : (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                    DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                    bPrestatus = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE == eo.m_nCommand;
                }
            }

            // Returns true even after a tamper event; callers learn the outcome from the event.
            return true;



        }

        /// <summary>
        /// Stops and disposes the recheck timer; the dongle session is left to logout or Dispose.
        /// </summary>
        public static bool NET_iwareEnd()
        {
            if (timerWaiter != null)
            {
                timerWaiter.Enabled = false;
                timerWaiter.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Schedules one recheck 5 seconds from now; the Elapsed handler then resets the interval
        /// to 60 seconds and decides whether the timer keeps running. The numeric and default
        /// branches of NET_iwareStart attach that handler.
        /// </summary>
        public static void Set_LicenseCheckTimer()
        {
            timerWaiter.BeginInit();
            timerWaiter.Interval = 5000;
            timerWaiter.EndInit();
            timerWaiter.Enabled = true;
        }

        // 초기 화일 패스를 정한다
        public static void initFilepath(string FilePath)
        {
            // Logging in right after setting the path replaces any open dongle session; the login
            // result is discarded.
            Filename = FilePath;
            login();
        }

        public static void initFilepath()
        {
            Filename = NiwInfoManager.Path + @"Bin\Service\NiwMasterService.exe";
            login();
        }

        /// <summary>
        /// Used where only the file is read, as in GetModelType, so the dongle is not touched.
        /// </summary>
        public static void initFilepathWithoutLogin()
        {
            Filename = NiwInfoManager.Path + @"Bin\Service\NiwMasterService.exe";
        }

        // USB 제거시 채널 검사
        public static void usbDisconnect()
        {
            // While the timer is enabled a recheck is already pending, so hotplug events are
            // ignored.
            if (timerWaiter.Enabled == true) return;
            using (EventObj eo = new EventObj())
            {
                // The channel is recomputed from the file on each event and stored in nChannel for
                // the log and the event.
                eo.m_nParam = nChannel = GetChannelFromFile();

                // Only a license that was valid can become invalid on removal; if it was already
                // invalid, nothing happens.
                if (bPrestatus == true)
                {
                    // bPrestatus is cleared before the check and restored only if the file key
                    // still matches the dongle.
                    bPrestatus = false;
                    if (checkLicense() == false)
                    {
                        eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                        DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        // Enabling the timer blocks further hotplug handling until its callback
                        // runs at the last interval set.
                        timerWaiter.Enabled = true;
                        NVRUtil.OutputDebugString("-------------------- License Invalid " + nChannel.ToString() + "CH --------------------");
                        NVRUtil.OutputDebugString("usbDetector_DeviceChanged : " + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                    }
                    else
                    {
                        bPrestatus = true;
                    }
                }
            }
        }

        // USB 연결시 채널 검사
        public static void usbConnect()
        {
            // Mirror of usbDisconnect: only a license that was invalid can become valid on
            // insertion, and bPrestatus is set ahead of the check and reverted if it fails.
            if (timerWaiter.Enabled == true) return;
            using (EventObj eo = new EventObj())
            {
                eo.m_nParam = nChannel = GetChannelFromFile();

                if (bPrestatus == false)
                {
                    bPrestatus = true;
                    if (checkLicense())
                    {
                        eo.m_nParam2 = (int)CurrentModel;
                        eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                        DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                        // Enabling the timer here likewise holds off further hotplug events until
                        // the callback has rechecked.
                        timerWaiter.Enabled = true;
                        NVRUtil.OutputDebugString("--------------------  License Valid " + nChannel.ToString() + "CH --------------------");
                        NVRUtil.OutputDebugString("usbDetector_DeviceChanged : " + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                    }
                    else
                    {
                        bPrestatus = false;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the key from the dongle and returns its channel count, or -1 when
        /// KeyGeneration.checkKey rejects the key and channel pair.
        /// </summary>
        public static int GetChannelFromUSB()
        {
            // Re-login happens only when a session object exists but is no longer logged in; with
            // no session at all, the dongle read fails and GetCdkeyFromUSB returns an empty
            // string, for which GetChannel gives -1.
            if (Hasp != null && !Hasp.IsLoggedIn())
            {
                login();
            }
            string cdKey = USBLicense.GetCdkeyFromUSB();

            int _channel = USBLicense.GetChannel(cdKey);

            if (KeyGeneration.checkKey(cdKey, _channel))
            {
                return _channel;
            }
            else
            {
                return -1;
            }
        }

        //채널 정보를 가지고 온다.
        public static int GetChannelFromFile()
        {
            // Reads the key from the last block of Filename; an unreadable or short block gives an
            // empty key, for which GetChannel gives -1 before checkKey is asked.
            string sCdKey = USBLicense.GetCdkeyFromFile();

            int _channel = USBLicense.GetChannel(sCdKey);

            if (KeyGeneration.checkKey(sCdKey, _channel))
            {
                return _channel;
            }
            else
            {
                return -1;
            }
        }

        //cdkey 정보로부터 채널 수 사용 가능여부를 가지고 온다.
        public static int GetChannelFromCdkey(string _cdkey)
        {
            // Keys shorter than 26 characters are rejected; longer input, such as a dongle record
            // with its setup tag, is cut to the 26-character key.
            if (_cdkey.Length < 26)
            {
                return -1;
            }
            string cdkey = _cdkey.Substring(0, 26);
            int nChannel = USBLicense.GetChannel(cdkey);

            if (!KeyGeneration.checkKey(cdkey, nChannel))
            {
                return -1;
            }
            else
            {
                return nChannel;
            }
        }
        //cdkey 정보로부터 채널 정보만을 가지고 온다.
        public static int GetChannelNoCheck(string _cdkey)
        {
            // Same truncation as GetChannelFromCdkey, but the channel is returned without
            // checkKey, so a key that checkKey would reject still yields a number.
            if (_cdkey.Length < 26)
                return -1;

            string cdkey = _cdkey.Substring(0, 26);
            return USBLicense.GetChannel(cdkey);
        }

        // 스페셜 라이센스 획득
        public static int GetSpecialChannel(string _cdkey)
        {
            // Maps the two-digit model code to its special channel count; any code outside 01 to
            // 07 gives -1.
            string model = KeyGeneration.GetInfo(_cdkey).Substring(2, 2);
            switch (model)
            {
                case "01":
                    return LicenseInfo.SpecialChannel.Special01;
                case "02":
                    return LicenseInfo.SpecialChannel.Special02;
                case "03":
                    return LicenseInfo.SpecialChannel.Special03;
                case "04":
                    return LicenseInfo.SpecialChannel.Special04;
                case "05":
                    return LicenseInfo.SpecialChannel.Special05;
                case "06":
                    return LicenseInfo.SpecialChannel.Special06;
                case "07":
                    return LicenseInfo.SpecialChannel.Special07;
                default:
                    return -1;
            }
        }

        // 라이센스 체크
        public static bool checkLicense()
        {
            // Valid only when the key in the file equals the first 26 characters of the dongle
            // record and the dongle key's product type is f or r; any read or decryption failure
            // is caught and returned as false.
            string str;
            string cdkeyUSB;
            string productType;
            byte[] bytes = new byte[DATALENGTH];

            // A fresh session is opened on every check. If login fails, readMem returns an empty
            // string and the Substring below throws, which the catch turns into false.
            login();

            try
            {
                // read cdkey in master file
                using (System.IO.FileStream stream = new System.IO.FileStream(Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    int dataLength = DATALENGTH;
                    stream.Seek(-dataLength, System.IO.SeekOrigin.End);
                    stream.Read(bytes, 0, dataLength);
                }
                str = System.Text.Encoding.UTF8.GetString(bytes);
                str = Encrypt.DecryptString(str);
                str = Encrypt.DecryptString(str);

                // read cdkey in USB
                cdkeyUSB = USBLicense.readMem(0, USBLicense.USBLENGTH, true).Substring(0, 26);

                productType = GetProductType(cdkeyUSB);
                // Example: a dongle key whose info section starts with 'a' or 'e' fails here even
                // if it equals the file key.
                if (productType == "f" || productType == "r")
                {
                    // compare cdkey each other
                    return str.Equals(cdkeyUSB) ? true : false;
                }
                return false;
            }
            catch
            {
                NVRUtil.OutputDebugString("[checkLicense 실패]");

                return false;
            }
        }

        /// <summary>
        /// Timer callback: it first disables the timer and resets the interval to 60 seconds, then
        /// re-enables it only when validity flipped. If validity is unchanged, the timer stays off,
        /// which lets usbConnect and usbDisconnect act again.
        /// </summary>
        private static void waitTimerCheck_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerWaiter.Enabled = false;
            timerWaiter.BeginInit();
            timerWaiter.Interval = 60000;
            timerWaiter.EndInit();

            // Numeric dongles raise an event on every tick whatever the previous state, and this
            // branch does not restart the timer.
            if (USBLicense.IsNum())
            {
                string filemem = USBLicense.readFile();
                string numLicense = NumKeyGeneration.GetKey();
                using (EventObj eo = new EventObj())
                {
                    CurrentModel = LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                    nChannel = NumKeyGeneration.GetChannel();
                    eo.m_nParam = nChannel;
                    eo.m_nParam2 = 1;
                    eo.m_nCommand = filemem.Equals(numLicense) ? (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE : (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                    DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                    bPrestatus = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE == eo.m_nCommand;
                }
            }
            else
            {
                using (EventObj eo = new EventObj())
                {
                    eo.m_nParam = nChannel = GetChannelFromFile();

                    // A channel of -1 skips the dongle comparison and counts as invalid.
                    if (eo.m_nParam != -1 && checkLicense())
                    {
                        // Valid with no change from before: nothing is raised and the timer stays
                        // off.
                        if (bPrestatus == false)
                        {
                            bPrestatus = true;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eCHANGE_LICENSE_STATE;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                            NVRUtil.OutputDebugString("@@@@@@@@@@ License Valid " + nChannel.ToString() + "CH @@@@@@@@@@");
                            NVRUtil.OutputDebugString("@@@@@@@@@@ usbDetector_DeviceChanged : " + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                            timerWaiter.Enabled = true;
                            return;
                        }
                    }
                    else
                    {

                        if (bPrestatus == true)
                        {
                            bPrestatus = false;
                            eo.m_nParam2 = (int)CurrentModel;
                            eo.m_nCommand = (EVENT_TYPE)NiwConstants.GlobalEvent.eTAMPER_ERR;
                            DllMstrSysMan.MstrSysManager.GetInstance().OnEvent(eo);
                            NVRUtil.OutputDebugString("@@@@@@@@@@ License Invalid " + nChannel.ToString() + "CH @@@@@@@@@@");
                            NVRUtil.OutputDebugString("@@@@@@@@@@ usbDetector_DeviceChanged : " + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                            timerWaiter.Enabled = true;
                            return;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Looks for an attached dongle by reading each device's product name under
        /// /sys/bus/usb/devices and matching the text HASP. Devices without a readable product file
        /// are skipped; if the directory itself cannot be listed, the error is logged and false is
        /// returned.
        /// </summary>
        public static bool isExistHaspUSB()
        {
            try
            {
                // Linux: the USB devices' product names in sysfs stand for WMI's Win32_USBHub names.
                foreach (string dev in Directory.GetDirectories("/sys/bus/usb/devices"))
                {
                    try
                    {
                        if (File.ReadAllText(dev + "/product").Contains("HASP"))
                            return true;
                    }
                    catch { }
                }
                return false;
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(String.Format("IsExistHaspUSB() :: get \"Win32_USBHub\" from WMI  - {0}", ex.ToString()));
                return false;
            }
        }

        /// <summary>
        /// Opens a new dongle session for haspFeature with the vendor code and returns whether it
        /// is logged in. When no HASP device is listed, it returns false early and leaves any
        /// existing session untouched; otherwise the previous session is disposed before the new
        /// one replaces it.
        /// </summary>
        public static bool login()
        {
            if (isExistHaspUSB() == false)
                return false;

            haspFeature.SetOptions(haspOptions, FeatureOptions.Default);
            
            if (Hasp != null)
                Hasp.Dispose();

            Hasp = new Hasp(haspFeature);

            // The status returned by Login is not used; success is judged from IsLoggedIn below.
            Hasp.Login(LicenseInfo.VendorCode.CodeToString);

            if(!Hasp.IsLoggedIn())
            {
                return false;
            }

            return true;
        }

        public static bool IsLoggedIn()
        {
            if (Hasp == null)
                return false;

            return USBLicense.Hasp.IsLoggedIn();
        }

        /// <summary>
        /// Ends the session but keeps the object, which the next login disposes.
        /// </summary>
        public static void logout()
        {
            if (Hasp == null) return;

            Hasp.Logout();
        }

        /// <summary>
        /// Logs out and releases the session; a later login replaces the released object.
        /// </summary>
        public static void Dispose()
        {
            if (Hasp == null) return;

            Hasp.Logout();
            Hasp.Dispose();
        }

        /// <summary>
        /// Strips the info part with removeInfoKey, then joins the characters at positions 12 and
        /// 18 of the remainder and passes that two-character string to hexToDec. An empty key gives
        /// -1; a remainder shorter than 19 characters throws IndexOutOfRangeException, which only
        /// some callers catch.
        /// </summary>
        private static int GetChannel(string _cdkey)
        {
            if (_cdkey.Length == 0)
            {
                return -1;
            }
            string key = KeyGeneration.removeInfoKey(_cdkey);
            string channe = key[12].ToString() + key[18];
            return KeyGeneration.hexToDec(channe);
        }

        /// <summary>
        /// Returns the 26-character key from the dongle record, or an empty string when the read
        /// fails or gives fewer than 26 characters.
        /// </summary>
        private static string GetCdkeyFromUSB()
        {
            try
            {
                return USBLicense.readMem(0, USBLENGTH, true).Substring(0, 26);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Logs in, asks the session for its key-info XML and returns the text of
        /// /hasp_info/keyspec/hasp/haspid; any failure, including a missing node, gives an empty
        /// string.
        /// </summary>
        public static string GetHASPID()
        {
            try
            {
                if (login() == false)
                    return "";

                string info = null;
                USBLicense.Hasp.GetSessionInfo(Hasp.KeyInfo, ref info);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(info);
                XmlNode xmlnode = xmldoc.DocumentElement.SelectSingleNode("/hasp_info/keyspec/hasp/haspid");
                return xmlnode.InnerText;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Classifies a key by the first character of its info section: f, r and a are kept, and
        /// anything else, including e, becomes e. checkLicense accepts only f and r.
        /// </summary>
        public static string GetProductType(string cdkey)
        {
            string productType = "e";

            switch (KeyGeneration.GetInfo(cdkey)[0])
            {
                case 'f':
                    productType = "f";
                    break;
                case 'r':
                    productType = "r";
                    break;
                case 'a':
                    productType = "a";
                    break;
                case 'e':
                default:
                    productType = "e";
                    break;
            }

            return productType;
        }

        /// <summary>
        /// A decrypted block shorter than 26 characters, including the empty string readFile
        /// returns on error, gives an empty key.
        /// </summary>
        public static string GetCdkeyFromFile()
        {
            string cdkey = USBLicense.readFile();

            if (cdkey.Length >= 26)
            {
                return cdkey.Substring(0, 26);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Works from the file alone: special codes map to models exactly as in NET_iwareStart, an
        /// unknown special code falls through to the SNR test, and every other key gives the SF000
        /// model.
        /// </summary>
        public static LicenseInfo.VNPE_MODEL GetModelType()
        {
            initFilepathWithoutLogin();

            if (IsSpecialFromFile())
            {
                string cdkey = GetCdkeyFromFile();
                var model = KeyGeneration.GetInfo(cdkey).Substring(2, 2);
                switch (model)
                {
                    case "01":
                        return LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                    case "02":
                        return LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                    case "03":
                        return LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                    case "04":
                        return LicenseInfo.VNPE_MODEL.MODEL_SNS_SB000;
                    case "05":
                        return LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
                    case "06":
                        return LicenseInfo.VNPE_MODEL.MODEL_SNR_0000;
                    case "07":
                        return LicenseInfo.VNPE_MODEL.MODEL_SNR_0000;
                }
            }

            if (USBLicense.IsSNRFromFile())
            {
                return LicenseInfo.VNPE_MODEL.MODEL_SNR_0000;
            }

            return LicenseInfo.VNPE_MODEL.MODEL_SNS_SF000;
        }

        /// <summary>
        /// Fills the dongle's entire main data file with 0xFF bytes, using FileSize to size the
        /// buffer, then logs out; the Write status is not checked, so true means only that login
        /// succeeded.
        /// </summary>
        public static bool ClearUsb()
        {
            if (login() == false)
            {
                NVRUtil.OutputDebugString("[DllLicenseMan] USBLicnese::ClearUSB - login failed");
                return false;
            }
            int nSize = 0;
            HaspFile hf = USBLicense.Hasp.GetFile(HaspFileId.Main);
            hf.FileSize(ref nSize);
            byte[] data = new byte[nSize];
            for (int i = 0; i < nSize; i++)
            {
                data[i] = 0xFF;
            }
            hf.Write(data, 0, data.Length);
            logout();
            return true;
        }

        public static void clearFile()
        {
            clearFile(1);
        }

        /// <summary>
        /// Truncates the file by Depth key blocks of DATALENGTH bytes plus one separator byte each,
        /// matching the one-byte gap SetupLicenseFILE leaves before each appended block. Example:
        /// Depth 1 removes 257 bytes and Depth 2 removes 514. Errors, such as a missing file or a
        /// file shorter than that, are swallowed.
        /// </summary>
        public static void clearFile(int Depth)
        {
            try
            {
                using (System.IO.FileStream stream = new System.IO.FileStream(Filename, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    int dataLength = DATALENGTH;
                    stream.SetLength(stream.Length - (dataLength * Depth + Depth));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the Depth-th key block counting back from the end, skipping the separator byte
        /// between blocks. Example: Depth 1 seeks 256 bytes back; Depth 2 seeks 256*2 + 1 = 513
        /// bytes back, past the newest block and its separator. The bytes are decoded as UTF-8 and
        /// decrypted twice, and any failure yields an empty string.
        /// </summary>
        public static string readFile(int Depth)
        {
            try
            {
                byte[] bytes = new byte[DATALENGTH];
                using (System.IO.FileStream stream = new System.IO.FileStream(Filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    int dataLength = DATALENGTH;
                    stream.Seek(-dataLength * Depth - (Depth - 1), System.IO.SeekOrigin.End);
                    stream.Read(bytes, 0, dataLength);
                }
                string str = System.Text.Encoding.UTF8.GetString(bytes);
                str = Encrypt.DecryptString(str);
                str = Encrypt.DecryptString(str);

                return str;
            }
            catch
            {
                return "";
            }
        }

        public static string readFile()
        {
            return readFile(1);
        }

        /// <summary>
        /// Reads length bytes from the dongle's main data file, optionally decrypts them in place
        /// with the dongle, and decodes them with the default encoding. Every failure, including a
        /// null session, gives an empty string, which callers detect by length or by letting
        /// Substring throw.
        /// </summary>
        public static string readMem(int offset = 0, int length = USBLENGTH, bool decrypt = true)
        {
            try
            {
                byte[] data = new byte[length];
                HaspFile hf = USBLicense.Hasp.GetFile(HaspFileId.Main);
                hf.Read(data, offset, data.Length);

                if (decrypt) Hasp.Decrypt(data);

                return System.Text.Encoding.Default.GetString(data);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Unlike readMem, this does not catch, so calling it without a session throws.
        /// </summary>
        public static int MemSize()
        {
            int size = 0;
            HaspFile hf = USBLicense.Hasp.GetFile(HaspFileId.Main);
            hf.FileSize(ref size);
            return size;
        }

        /// <summary>
        /// Encodes with the default encoding, encrypts the bytes in place with the dongle when
        /// asked, and writes them to the main data file; returns true only on StatusOk and false on
        /// any exception.
        /// </summary>
        public static bool writeMem(string data, bool encrypt = true)
        {
            try
            {
                byte[] bytes = System.Text.Encoding.Default.GetBytes(data);

                HaspFile hf = USBLicense.Hasp.GetFile(HaspFileId.Main);

                if (encrypt) Hasp.Encrypt(bytes);

                HaspStatus status = hf.Write(bytes, 0, bytes.Length);

                return status == HaspStatus.StatusOk ? true : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// If the setup tag at characters 26 to 28 already reads as USB, the user's OK or Cancel
        /// answer is returned and nothing is written; otherwise the data is written encrypted.
        /// </summary>
        static private bool AskWriteMem(string data, bool askYesNo)
        {
            try
            {
                string nowSetup = USBLicense.readMem(0, USBLENGTH, true).Substring(26, 3);
                if (nowSetup == LicenseInfo.SetupType.USB.ToString())
                {
                    return messageBox("The dongle key is already activated. If you want to proceed, Click OK.", true);
                }
                return writeMem(data, true);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// With useAskOkCancel, the box is shown on the default desktop and Cancel gives false;
        /// without it, the message is only shown and the result is always true.
        /// </summary>
        private static bool messageBox(string message, bool useAskOkCancel)
        {
            if(useAskOkCancel)
            {
                DialogResult dlgResult = MessageBox.Show(message, "BribeNex ware", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                if (dlgResult == DialogResult.Cancel)
                    return false;
            }
            else
            {
                MessageBox.Show(message);
            }

            return true;
        }

        /// <summary>
        /// Writes the 26-character key followed by the USB setup tag into the dongle, encrypted,
        /// then logs out. A key shorter than 26 characters throws inside the try and is reported as
        /// false.
        /// </summary>
        public static bool SetupLicenseUSB(string _cdkey)
        {
            try
            {
                if (login() == false)
                {
                    NVRUtil.OutputDebugString("SetupLicense : usb init failed");
                    return false;
                }

                string cdkey = _cdkey.Substring(0, 26);
                if (writeMem(cdkey + LicenseInfo.SetupType.USB.ToString(), true) == false)
                {
                    NVRUtil.OutputDebugString("SetupLicense - write failed");
                    return false;
                }
            
                logout();
            }

            catch
            {
                NVRUtil.OutputDebugString("SetupLicense - program init failed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends the key, encrypted twice, to the end of filePath. The Substring is outside the
        /// try, so a key shorter than 26 characters throws to the caller instead of returning
        /// false.
        /// </summary>
        public static bool SetupLicenseFILE(string _cdkey, string filePath)
        {
            string cdkey = _cdkey.Substring(0, 26);

            try
            {
                cdkey = Encrypt.EncryptString(cdkey);
                cdkey = Encrypt.EncryptString(cdkey);

                using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Append))
                {
                    // Positioning one byte past the end leaves a one-byte gap before the block;
                    // readFile and clearFile count that byte between blocks.
                    stream.Seek(1, System.IO.SeekOrigin.End);
                    stream.Write(System.Text.Encoding.UTF8.GetBytes(cdkey), 0, System.Text.Encoding.UTF8.GetByteCount(cdkey));
                }
            }
            catch
            {
                NVRUtil.OutputDebugString("SetupLicense - program init failed");
                return false;
            }
            return true;
        }

        public static bool SetupLicenseFILE(string _cdkey)
        {
            return SetupLicenseFILE(_cdkey, Filename);
        }

        /// <summary>
        /// Writes the key to the dongle first and then appends it to the file, so if the append
        /// fails the dongle already holds the key. Unlike SetupLicenseFILE, a short key returns
        /// false.
        /// </summary>
        public static bool SetupLicense(string _cdkey, string filePath)
        {
            if (login() == false)
            {
                NVRUtil.OutputDebugString("SetupLicense - usb init failed");
                return false;
            }

            string cdkey;
            try
            {
                cdkey = _cdkey.Substring(0, 26);
            }
            catch
            {
                return false;
            }

            if (writeMem(cdkey + LicenseInfo.SetupType.USB.ToString(), true) == false)
            {
                NVRUtil.OutputDebugString("SetupLicense - write failed");
                return false;
            }
            logout();

            try
            {
                cdkey = Encrypt.EncryptString(cdkey);
                cdkey = Encrypt.EncryptString(cdkey);

                using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Append))
                {
                    stream.Seek(1, System.IO.SeekOrigin.End);
                    stream.Write(System.Text.Encoding.UTF8.GetBytes(cdkey), 0, System.Text.Encoding.UTF8.GetByteCount(cdkey));
                }
            }
            catch
            {
                NVRUtil.OutputDebugString("SetupLicense - program init failed");
                return false;
            }
            return true;
        }

        #region #### Num device ###

        /// <summary>
        /// Reads the first 32 bytes of the dongle without decryption, re-encodes them as UTF-8 and
        /// tests whether the last three bytes spell NUM. A failed read gives an empty string, hence
        /// zero bytes and false.
        /// </summary>
        public static bool IsNum()
        {
            string length = USBLicense.readMem(0, 32, false);
            System.Text.Encoding encode = System.Text.Encoding.UTF8;
            byte[] bytes = encode.GetBytes(length);
            if (bytes.Length >= 29)
            {
                int size = bytes.Length - 3;
                string str = encode.GetString(bytes, size, bytes.Length - size);
                return str == "NUM";
            }
            else
            {
                return false;
            }
        }

        public static bool IsNum(string cdkey)
        {
            return NumKeyGeneration.IsNum(cdkey);
        }

        public static bool SetupNumLicenseKey(int channel)
        {
            IPGlobalProperties ipglobal = IPGlobalProperties.GetIPGlobalProperties();
            string license = "";

            license = "".PadRight(26, '0');
            license = string.Format("{0}NUM{1}", license, channel.ToString().PadLeft(3, '0'));

            return false;
        }
        #endregion
        #region #### SNR Device
        /// <summary>
        /// SNR keys have R as the third character of the info section, which is index 1 of the
        /// substring that starts at 1; an empty key is rejected before GetInfo is called.
        /// </summary>
        public static bool IsSNR(string cdkey)
        {
            if (cdkey == "")
            {
                return false;
            }

            string section = KeyGeneration.GetInfo(cdkey).Substring(1, 3);
            if (section[1] != 'R')
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// readFile already returns an empty string on error; the catch covers exceptions from
        /// GetInfo or Substring on a short key.
        /// </summary>
        public static bool IsSNRFromFile()
        {
            try
            {
                String cdkey = USBLicense.readFile(1);
                return (IsSNR(cdkey));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Special keys have S as the second character of the info section, and the two characters
        /// after it are the model code.
        /// </summary>
        public static bool IsSpecial(string cdkey)
        {
            if (cdkey == "")
            {
                return false;
            }

            string section = KeyGeneration.GetInfo(cdkey).Substring(1, 3);
            if (section[0] != 'S')
            {
                return false;
            }
            return true;
        }

        public static bool IsSpecialFromFile()
        {
            try
            {
                string cdkey = USBLicense.readFile(1);
                return (IsSpecial(cdkey));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Special keys map their model code to a fixed name, SNR keys map 32 and 64 channels to
        /// fixed names, and all other keys become SNS-SF followed by the channel as three digits.
        /// Any exception yields an empty name.
        /// </summary>
        public static string GetModelName(string cdkey)
        {
            string sModelName;
            int nChannel;
            
            try
            {
                if (USBLicense.IsSpecial(cdkey))
                {
                    var model = KeyGeneration.GetInfo(cdkey).Substring(2, 2);
                    switch (model)
                    {
                        case "01":
                            sModelName = LicenseInfo.ModelName.Special01;
                            break;
                        case "02":
                            sModelName = LicenseInfo.ModelName.Special02;
                            break;
                        case "03":
                            sModelName = LicenseInfo.ModelName.Special03;
                            break;
                        case "04":
                            sModelName = LicenseInfo.ModelName.Special04;
                            break;
                        case "05":
                            sModelName = LicenseInfo.ModelName.Special05;
                            break;
                        case "06":
                            sModelName = LicenseInfo.ModelName.Special06;
                            break;
                        case "07":
                            sModelName = LicenseInfo.ModelName.Special07;
                            break;
                        default:
                            sModelName = "";
                            break;
                    }
                }
                else if (USBLicense.IsSNR(cdkey))
                {
                    // Channels are taken without checkKey, so a name is produced even for a key
                    // that checkKey would reject.
                    nChannel = USBLicense.GetChannelNoCheck(cdkey);
                    switch (nChannel)
                    {
                        case 32:
                            sModelName = "SRN-3252";
                            break;
                        case 64:
                            sModelName = "SRN-6452";
                            break;
                        default:
                            sModelName = "SRN";
                            break;
                    }
                }
                else
                {
                    nChannel = USBLicense.GetChannelNoCheck(cdkey);

                    // Example: 16 channels gives 16/100 = 0, 16%100/10 = 1 and 16%10 = 6, so the
                    // name is SNS-SF016.
                    sModelName = "SNS-SF" + ((int)nChannel / 100).ToString()
                           + ((int)nChannel % 100 / 10).ToString()
                           + ((int)nChannel % 10).ToString();
                }
            }
            catch
            {
                sModelName = "";
            }

            return sModelName;
        }
        #endregion

        //added dongle status check - "is writed?"
        public static bool IsWrited()
        {
            // Returns true when writing may go ahead: the record is shorter than USBLENGTH (empty
            // or unreadable), it lacks the USB tag, or the user confirms overwriting.
            string nowSetup = USBLicense.readMem(0, USBLicense.USBLENGTH, true);
            if (nowSetup.Length < USBLicense.USBLENGTH)
            {
                // dongle is empty
                return true;
            }

            nowSetup = nowSetup.Substring(26, 3);
            if (nowSetup == LicenseInfo.SetupType.USB.ToString())
            {
                return USBLicense.messageBox("The dongle key is already activated. If you want to proceed, Click OK.", true);
            }

            return true;
        }

        /// <summary>
        /// Points Filename at path for good, not just for this check, then compares that file's key
        /// with the dongle key.
        /// </summary>
        public static bool IsSucessInstall(string path)
        {
            Filename = path;

            return checkLicense();
        }

        /// <summary>
        /// True when the current session answers a key-info query without throwing; the returned
        /// status is not examined, and a missing session throws and gives false.
        /// </summary>
        public static bool IsUsbValid()
        {
            try
            {
                string getSession = "";
                USBLicense.Hasp.GetSessionInfo(Hasp.KeyInfo, ref getSession);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// GetChannelFromCdkey already runs checkKey and returns -1 on failure, so checkKey is then
        /// asked about the key with that channel; a key shorter than 26 characters throws and gives
        /// false.
        /// </summary>
        public static bool IsKeyValid(string _cdkey)
        {
            try
            {
                string cdkey = _cdkey.Substring(0, 26);
                int channel = GetChannelFromCdkey(cdkey);
                return KeyGeneration.checkKey(cdkey, channel);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Queries WMI for Win32_OperatingSystem and returns the InstallDate property of the last
        /// instance as its DMTF date-time text. When WMI is unavailable or the property is null,
        /// the exception is swallowed and the empty string is returned.
        /// </summary>
        public static string GetPcID()
        {
            string motherboardInfo = "";

            try
            {
                ManagementClass macInfo = new ManagementClass("Win32_OperatingSystem");

                ManagementObjectCollection ManagementObjectCollection = macInfo.GetInstances();

                foreach (ManagementObject id in ManagementObjectCollection)
                {
                    motherboardInfo = id["InstallDate"].ToString();                   
                }
            }
            catch
            {

            }
            
            return motherboardInfo;
        }
    }
}

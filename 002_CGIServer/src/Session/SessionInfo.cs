/*
 * Keeps one web session's connection to the recording server through a DataMan client and turns
 * its asynchronous replies into blocking calls. A request method resets a ManualResetEvent, clears
 * the field that will hold the answer, sends the request and waits up to 20 seconds. dm_Response
 * then stores the answer in that field and sets the event. The constructors fetch the account
 * password, connect and wait for authentication; dm_Response then requests the object list that
 * the permission, camera, profile, PTZ and search methods read. Calendar and timeline searches
 * send one request per selected camera and count the answers until all have arrived, and device
 * events are passed on to OnEvent subscribers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CGIServer.Struct;
using System.Threading;
using DataMan;
using DataMan.Structs;
using CGIServer.Utility;
using System.Diagnostics;

namespace CGIServer.Session
{
    /*
    * ==================================================
    * Purpose: 存放每一個獨立對Server的session info
    * Description : 此物件的生命週期與Session相同
    * -----------------
    * 本來想把DataMan初始化時的等待事件放在外面，
    * 但是ManualResetEvent要同時讓每個主執行緒知道
    * 怕搞錯直接放在類別裡面讓類別自己處理較好
    * ==================================================
    */
    public class SessionInfo
    {
        /// <summary>
        /// Session identifier from Utility.GetRandomKey. The constructors assign it only after
        /// Connect has been issued, so it stays 0 until then.
        /// </summary>
        public uint _sid = 0;
        /// <summary>
        /// Server group ID passed as the first argument of every DataMan request and Disconnect
        /// made by this class.
        /// </summary>
        public int _serverGroupID = 3;

        public SystemInfo systemInfo;
        /// <summary>
        /// userInfo starts as the login account. dm_Response replaces it with the matching entry of
        /// the object list, which carries the uid and group uid that the permission methods query.
        /// </summary>
        public UserInfo userInfo;

        /// <summary>
        /// Both lists are rebuilt from scratch on each OBJECTLIST_OK response and stay null until
        /// the first one arrives, so processingGroupInfo needs the object list first.
        /// </summary>
        public List<UserInfo> userInfoList;
        public List<UsergroupInfo> usergroupInfoList;

        /// <summary>
        /// Raw data of the last overlap-track response. GetOverlapCount clears it before each
        /// request, so null after the wait means a failure, a timeout or a disconnect.
        /// </summary>
        public object _overlapTrack;
        /// <summary>
        /// Maximum camera count taken from the login response; the channel arrays built in this
        /// class are sized from systemInfo.maxChannal instead.
        /// </summary>
        public uint maxChannel = 0;

        /// <summary>
        /// These events start signalled, so waiting on one with no request outstanding returns at
        /// once. Each request resets its event just before sending, and dm_Response sets it when
        /// the matching response or a connection failure arrives.
        /// </summary>
        public ManualResetEvent manualResetEventToConnect = new ManualResetEvent(true);
        public ManualResetEvent manualResetEventToGetObject = new ManualResetEvent(true);
        public ManualResetEvent manualResetEventToGetPassword = new ManualResetEvent(true);
        public ManualResetEvent manualResetEventToOverlapNum = new ManualResetEvent(true);
        public ManualResetEvent manualResetEventtoGetSearchAuthority = new ManualResetEvent(true);
        public ManualResetEvent manualResetEventtoDaySearch = new ManualResetEvent(true);
        public ManualResetEvent manualResetEventtoTimeSearch = new ManualResetEvent(true);
        public ManualResetEvent manualResetEventtoTimezoneInformation = new ManualResetEvent(true);
        /// <summary>
        /// Starts unsignalled and is set only by dm_Event on MediaReadyEvent. Nothing in this class
        /// resets it, so once set it stays set for the session.
        /// </summary>
        public ManualResetEvent manualResetEventToMediaReady = new ManualResetEvent(false);

        public bool _isObjectListOk = false;
        /// <summary>
        /// Connection and authentication state written by dm_Response; after the connect wait, the
        /// constructors read _isAuthenticate to decide whether to go on to the time-zone request.
        /// </summary>
        public bool _isConnect = false;
        public bool _isAuthenticate = false;
        /// <summary>
        /// Holds the last search-authority answer. It is not cleared before a new request, so after
        /// a timed-out wait the previous answer is read.
        /// </summary>
        public bool _isSearchAuthority = false;
        /// <summary>
        /// _isRecordSearchResponse turns true on a matching TIMESEARCH_OK. _isRecordDateTimeData
        /// turns true when a day-search answer marks any entry, and GetSearchCalendar clears it
        /// before each search.
        /// </summary>
        public bool _isRecordSearchResponse = false;
        public bool _isRecordDateTimeData = false;
        /// <summary>
        /// Chooses how TIMESEARCH_OK results are stored. True uses SetRecordTimeLineList2, which
        /// merges pieces through per-second tables; false uses SetRecordTimeLineList, which keeps
        /// each piece as sent.
        /// </summary>
        public bool _isTimelineSearch2 = true;

        /// <summary>
        /// Day-search bookkeeping: how many requests have been answered, how many were sent, and
        /// the 31-entry month result that each DAYSEARCH_OK response merges into.
        /// </summary>
        int _daySearchCount = 0;
        private int _daySearchAllCameraNumber;
        byte[] _daySearchMonthDataList = new byte[31];

        /// <summary>
        /// Time-search bookkeeping: how many requests have been answered, a map from request
        /// sequence number to channel index, and the per-channel result lists handed back by
        /// GetSearchTimeline.
        /// </summary>
        int _timeSearchCount = 0;
        private Dictionary<int, int> _timeSearchSeqInfoList = new Dictionary<int, int>();
        private Dictionary<int, List<object[]>> _timeSearchResultList = new Dictionary<int, List<object[]>>();

        /// <summary>
        /// DataMan client for this session; the constructors set it, and GetPasswd recreates it if
        /// it is null.
        /// </summary>
        public DataMan.DataMan _dataman
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a session for the default account. It subscribes to DataMan, fetches the
        /// password, connects and blocks until authentication finishes, then loads time-zone data
        /// and waits for the media-ready event. Each of these four waits can take up to 20 seconds,
        /// so construction can block for about 80 seconds when the server does not answer.
        /// </summary>
        public SessionInfo()
        {
            systemInfo = new SystemInfo();
            userInfo = new UserInfo();

            _dataman = new DataMan.DataMan();
            // Handlers are attached before any request so that no response is missed; GetPasswd
            // below depends on dm_Response to deliver the password.
            _dataman.Event += new DataMan.DataMan.DeviceEventSink(dm_Event);
            _dataman.Response += new DataMan.DataMan.DeviceEventSink(dm_Response);

            #region setting default user account for getting user account password
            userInfo.userID = "admin";
            // The key stays null for this default session; the login constructor stores the
            // caller's key here instead.
            systemInfo.key = null;
            // Blocks until GETPASSWORD_OK, GETPASSWORD_FAIL or 20 seconds. On failure, or when the
            // registry lookup fails, the password is null and Connect below is still attempted
            // with it.
            userInfo.userPassword = GetPasswd(userInfo.userID);
            #endregion
            #region connect to Device
            int nPort = 0;

            // Get Master Port from Registry
            bool bret = Utility.Utility.GetRegValue("MasterPort", ref nPort);
            // The registry value is used when present, otherwise the port falls back to 4505.
            // GetPasswd reads the same value but returns null instead of using a fallback.
            if (bret == false) nPort = 4505;

            // The reset must come before Connect. If the event were still signalled, the wait
            // below would return before dm_Response had reported the outcome.
            manualResetEventToConnect.Reset();
            Debug.WriteLine("################################# ManualResetEvent = RESET / construct");
            _dataman.Connect(_serverGroupID, "127.0.0.1", nPort, userInfo.userID, userInfo.userPassword
                , DataMan.Enumerations.VNPE_MODE.CLIENT_LIVE_PLAYBACK_MODE, DataMan.Enumerations.ConnectType.TCP);

            // The session ID is drawn after Connect is issued and does not depend on whether the
            // connection succeeds.
            _sid = Utility.Utility.GetRandomKey();

            Debug.WriteLine("################################# ManualResetEvent = WAIT / construct");
            // Released by AUTHENTICATE_OK, AUTHENTICATE_FAIL, CONNECT_FAIL or DISCONNECT_TIMEOUT;
            // CONNECT_OK alone does not release it. On AUTHENTICATE_OK, dm_Response resets the
            // object-list event and requests the list before it sets this event.
            WaitForManualResetEvent(manualResetEventToConnect, 20000);
            Debug.WriteLine("################################# ManualResetEvent = WAIT END / construct");

            // Only an authenticated session asks for time-zone data. Otherwise
            // systemInfo.timezoneInfomation keeps whatever value it already had, and the later
            // time conversions receive that value.
            if (_isAuthenticate == true)
            {
                manualResetEventtoTimezoneInformation.Reset();
                // Cleared first so that a failed or missing answer leaves null rather than data
                // from an earlier request.
                systemInfo.timezoneInfomation = null;
                _dataman.RequestGetTimeZoneInformation(_serverGroupID);
                WaitForManualResetEvent(manualResetEventtoTimezoneInformation, 20000);
                // the page's searches go to the storage: wait for DataMan's link to it (MediaReadyEvent); it drops requests until then
                WaitForManualResetEvent(manualResetEventToMediaReady, 20000);
            }

            #endregion
        }

        //using in login
        public SessionInfo(string user_id, string key)
        {
            systemInfo = new SystemInfo();
            userInfo = new UserInfo();

            _dataman = new DataMan.DataMan();
            _dataman.Event += new DataMan.DataMan.DeviceEventSink(dm_Event);
            _dataman.Response += new DataMan.DataMan.DeviceEventSink(dm_Response);

            // Same sequence as the default constructor but for the given account and key. It does
            // not wait for the media-ready event after the time-zone request.
            userInfo.userID = user_id;
            systemInfo.key = key;
            userInfo.userPassword = GetPasswd(userInfo.userID);
            #region connect to Device
            int nPort = 0;

            // Get Master Port from Registry
            bool bret = Utility.Utility.GetRegValue("MasterPort", ref nPort);
            if (bret == false) nPort = 4505;

            manualResetEventToConnect.Reset();
            Debug.WriteLine("################################# ManualResetEvent = RESET / construct");
            _dataman.Connect(_serverGroupID, "127.0.0.1", nPort, userInfo.userID, userInfo.userPassword
                , DataMan.Enumerations.VNPE_MODE.CLIENT_LIVE_PLAYBACK_MODE, DataMan.Enumerations.ConnectType.TCP);

            _sid = Utility.Utility.GetRandomKey();

            Debug.WriteLine("################################# ManualResetEvent = WAIT / construct");
            WaitForManualResetEvent(manualResetEventToConnect, 20000);
            Debug.WriteLine("################################# ManualResetEvent = WAIT END / construct");

            if (_isAuthenticate == true)
            {
                manualResetEventtoTimezoneInformation.Reset();
                systemInfo.timezoneInfomation = null;
                _dataman.RequestGetTimeZoneInformation(_serverGroupID);
                WaitForManualResetEvent(manualResetEventtoTimezoneInformation, 20000);
            }
            #endregion
        }

        /// <summary>
        /// Detaches both handlers and disconnects. Removing a newly created delegate works because
        /// delegate equality compares target and method. After this no response can set the
        /// session's events, so any later wait runs until its timeout.
        /// </summary>
        public void Dispose()
        {
            _dataman.Event -= new DataMan.DataMan.DeviceEventSink(dm_Event);
            _dataman.Response -= new DataMan.DataMan.DeviceEventSink(dm_Response);
            _dataman.Disconnect(_serverGroupID);
            return;
        }

        /// <summary>
        /// Reconnects an existing session: it fetches the password again, connects, waits for the
        /// outcome, then reloads time-zone data. Unlike the constructors, it requests the time zone
        /// whether or not authentication succeeded.
        /// </summary>
        public void Refresh()
        {
            userInfo.userPassword = GetPasswd(userInfo.userID);
            // Reset before Connect for the same reason as in the constructors. AUTHENTICATE_OK
            // also resets the object-list event, so object reads after Refresh wait for the new
            // list.
            manualResetEventToConnect.Reset();
            Debug.WriteLine("################################# ManualResetEvent = RESET");
            int nPort = 0;

            // Get Master Port from Registry
            bool bret = Utility.Utility.GetRegValue("MasterPort", ref nPort);
            if (bret == false) nPort = 4505;
            _dataman.Connect(_serverGroupID, "127.0.0.1", nPort, userInfo.userID, userInfo.userPassword
                , DataMan.Enumerations.VNPE_MODE.CLIENT_LIVE_PLAYBACK_MODE, DataMan.Enumerations.ConnectType.TCP);
            Debug.WriteLine("################################# ManualResetEvent = WAIT");
            WaitForManualResetEvent(manualResetEventToConnect, 20000);
            Debug.WriteLine("################################# ManualResetEvent = WAIT END");
            Debug.WriteLine("###### Reconnect() END ######");

            manualResetEventtoTimezoneInformation.Reset();
            systemInfo.timezoneInfomation = null;
            _dataman.RequestGetTimeZoneInformation(_serverGroupID);
            WaitForManualResetEvent(manualResetEventtoTimezoneInformation, 20000);
        }

        /// <summary>
        /// Asks DataMan for the account's password and blocks until dm_Response stores it in
        /// userInfo.userPassword or 20 seconds pass. It returns null when the registry port is
        /// missing, when GETPASSWORD_FAIL arrives, or on timeout, because the field is cleared
        /// before the request. The stored password is overwritten as a side effect.
        /// </summary>
        public string GetPasswd(string userName)
        {
            // Creates and wires up a client when none exists, so the request below has a handler
            // to answer it.
            if (_dataman == null)
            {
                _dataman = new DataMan.DataMan();
                _dataman.Event += new DataMan.DataMan.DeviceEventSink(dm_Event);
                _dataman.Response += new DataMan.DataMan.DeviceEventSink(dm_Response);
            }

            int nPort = 0;

            // Get Master Port from Registry
            bool bret = Utility.Utility.GetRegValue("MasterPort", ref nPort);
            if (bret == false) return null;

            userInfo.userPassword = null;
            manualResetEventToGetPassword.Reset();
            // The registry port is passed along with the account name; the answer comes back as
            // GETPASSWORD_OK with the password in e.Data.
            _dataman.RequestMetadata(_serverGroupID, userName, nPort);
            WaitForManualResetEvent(manualResetEventToGetPassword, 20000);
            return userInfo.userPassword;
        }

        /// <summary>
        /// Disconnects but leaves the event handlers attached, unlike Dispose.
        /// </summary>
        public void Close()
        {
            if (_dataman != null)
            {
                _dataman.Disconnect(_serverGroupID);
            }
        }

        #region LiveAuth handling
        /// <summary>
        /// Builds a 64-bit channel mask in which bit i is set when slot i of the NVR's
        /// camera_activate table holds a nonzero uid that resolves to a VNP_CAMERA. For
        /// camera_activate {5, 0, 9} with both uids found, the result is 1 | 4 = 5. Returns 0 when
        /// there is no NVR object or no activation table.
        /// </summary>
        public ulong GetLiveAuth()
        {
            ulong auth = 0;

            // Waits for the object list so that GetAllObjects reads current data; if the list
            // request is still pending, this can block for up to 20 seconds.
            WaitForManualResetEvent(manualResetEventToGetObject, 20000);

            VNP_NVR nvr = null;
            List<VNP_BASE_UNIT> objectlList = _dataman.GetAllObjects(_serverGroupID);

            // The first non-null VNP_NVR in the object list is used and any later ones are
            // ignored; the same lookup is repeated in several methods below.
            foreach (VNP_BASE_UNIT obj in objectlList)
            {
                if ((obj != null) && (obj is VNP_NVR))
                {
                    nvr = obj as VNP_NVR;
                    break;
                }
            }

            if ((nvr != null) && (nvr.camera_activate != null))
            {
                for (int i = 0; i < nvr.camera_activate.Length; ++i)
                {
                    if (nvr.camera_activate[i] != 0)
                    {
                        VNP_CAMERA cam = _dataman.GetObject(_serverGroupID, nvr.camera_activate[i]) as VNP_CAMERA;
                        if (cam != null)
                        {
                            UInt64 chAuth = 0x0000000000000001;
                            auth |= (chAuth << i);
                        }
                    }
                }
            }

            return auth;
        }

        /// <summary>
        /// Translates the account's stored permission bits into the web output bits. Live 1 becomes
        /// 64, PTZ 4 becomes 8, search 16 becomes 4, and the covert flags 8 and 64 become 256 and
        /// 512. A user with stored bits 1 | 16 = 17 and no covert flags gets 64 | 4 = 68. The first
        /// three checks use userInfo.userUid and only the covert checks use userName; backup
        /// permission is not included.
        /// </summary>
        public uint GetUserAllAuth(string userName)
        {
            uint func_permission = 0;

            if (GetUserLiveAuth() == true)
                func_permission |= 64;

            if (GetUserPTZAuth() == true)
                func_permission |= 8;

            if (GetUserSearchAuth() == true)
                func_permission |= 4;

            if (GetUserLiveCovertCap(userName) == true)
                func_permission |= 256;

            if (GetUserSearchCovertCap(userName) == true)
                func_permission |= 512;

            return func_permission;
        }

        /// <summary>
        /// Reads the current account by userInfo.userUid, which is filled only once dm_Response has
        /// matched the account in the object list; an unknown uid gives false.
        /// </summary>
        public bool GetUserLiveAuth()
        {
            WaitForManualResetEvent(manualResetEventToGetObject, 20000);

            VNP_USER user = _dataman.GetObject(_serverGroupID, userInfo.userUid) as VNP_USER;

            if (user == null)
            {
                return false;
            }

            // Bit 1 of func_permission is the live permission; Convert.ToBoolean gives true for
            // any nonzero result of the mask.
            return Convert.ToBoolean(user.func_permission & 1);
        }

        /// <summary>
        /// Same lookup as GetUserLiveAuth, testing bit 32.
        /// </summary>
        public bool GetUserBackupAuth()
        {
            WaitForManualResetEvent(manualResetEventToGetObject, 20000);

            VNP_USER user = _dataman.GetObject(_serverGroupID, userInfo.userUid) as VNP_USER;

            if (user == null)
            {
                return false;
            }

            return Convert.ToBoolean(user.func_permission & 32);
        }

        /// <summary>
        /// Same lookup, testing bit 16; GetUserAllAuth reports it as output bit 4.
        /// </summary>
        public bool GetUserSearchAuth()
        {
            WaitForManualResetEvent(manualResetEventToGetObject, 20000);

            VNP_USER user = _dataman.GetObject(_serverGroupID, userInfo.userUid) as VNP_USER;

            if (user == null)
            {
                return false;
            }

            return Convert.ToBoolean(user.func_permission & 16);
        }

        /// <summary>
        /// Same lookup, testing bit 4; GetUserAllAuth reports it as output bit 8.
        /// </summary>
        public bool GetUserPTZAuth()
        {
            WaitForManualResetEvent(manualResetEventToGetObject, 20000);

            VNP_USER user = _dataman.GetObject(_serverGroupID, userInfo.userUid) as VNP_USER;

            if (user == null)
            {
                return false;
            }

            return Convert.ToBoolean(user.func_permission & 4);
        }

        /// <summary>
        /// Finds the account by name rather than by uid. It searches the accounts listed under
        /// userInfo.groupUid and compares each byte-array name as a string. With no user groups the
        /// loop body never runs, and the result is false.
        /// </summary>
        public bool GetUserLiveCovertCap(string username)
        {
            WaitForManualResetEvent(manualResetEventToGetObject, 20000);


            VNP_USER user = null;
            uint permission = 0;
            List<VNP_BASE_UNIT> userList = _dataman.GetAllUserGroups(_serverGroupID);
            foreach (VNP_USER u in userList)
            {
                List<VNP_BASE_UNIT> accountList = _dataman.GetAllUsers(_serverGroupID, userInfo.groupUid);

                foreach (VNP_USER a in accountList)
                {
                    if (DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(a.name) == username)
                    {
                        user = a;
                        break;
                    }
                }

                if (user != null)
                    break;
            }

            if (user == null)
            {
                return false;
            }

            // Bit 8 of the matched account's permission is the live covert capability, which
            // GetUserAllAuth reports as 256.
            return Convert.ToBoolean(user.func_permission & 8);
        }

        /// <summary>
        /// Same name search as GetUserLiveCovertCap, testing bit 64, which GetUserAllAuth reports
        /// as 512.
        /// </summary>
        public bool GetUserSearchCovertCap(string username)
        {
            WaitForManualResetEvent(manualResetEventToGetObject, 20000);
            VNP_USER user = null;
            uint permission = 0;
            List<VNP_BASE_UNIT> userList = _dataman.GetAllUserGroups(_serverGroupID);
            foreach (VNP_USER u in userList)
            {
                List<VNP_BASE_UNIT> accountList = _dataman.GetAllUsers(_serverGroupID, userInfo.groupUid);

                foreach (VNP_USER a in accountList)
                {
                    if (DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(a.name) == username)
                    {
                        user = a;
                        break;
                    }
                }

                if (user != null)
                    break;
            }

            if (user == null)
            {
                return false;
            }

            return Convert.ToBoolean(user.func_permission & 64);
        }
        #endregion

        #region For REST API
        /* -----------------------------------------------------------------------
         * @return object[maxChanel]  : (for camera background panel)
         *           - NULL       : active camera with NO authorization
         *           - CameraInfo : camera name, video and audio status
         * @return null               : fail
         * -----------------------------------------------------------------------
         */
        public object[] GetCameraInfoList()
        {
            // Returns null when there is no client. Otherwise the array has one slot per channel,
            // sized from systemInfo.maxChannal, and slots without an eligible camera stay null.
            if (_dataman == null)
                return null;

            WaitForManualResetEvent(manualResetEventToGetObject, 20000);
            List<VNP_BASE_UNIT> cameraList = _dataman.GetAllCameras(_serverGroupID);

            object[] cameraInfoList = new object[systemInfo.maxChannal];

            if (cameraList == null) return null;

            VNP_NVR nvr = null;
            List<VNP_BASE_UNIT> objectlList = _dataman.GetAllObjects(_serverGroupID);

            foreach (VNP_BASE_UNIT obj in objectlList)
            {
                if ((obj != null) && (obj is VNP_NVR))
                {
                    nvr = obj as VNP_NVR;
                    break;
                }
            }

            CameraObjectComparer camObjComparer = new CameraObjectComparer();
            //note : **CameraObjectComparer** for comparing the object with **seq**
            cameraList.Sort(camObjComparer);

            foreach (VNP_CAMERA cameraObj in cameraList)
            {
                //** 過濾掉沒啟動且沒分配到channel的camera
                if ((cameraObj.is_activated == 0) || (cameraObj.activate_index == 0))
                    continue;

                // Reaching this point requires both is_activated and activate_index to be nonzero;
                // either one being 0 skips the camera.
                CameraInfo cameraInfo = new CameraInfo();

                // GetString decodes every byte of the name array, including any zero bytes, into
                // the resulting string.
                cameraInfo.name = System.Text.Encoding.UTF8.GetString(cameraObj.name);

                // video_on is checked before covert_on, so a camera with video off reports
                // VIDEO_OFF even when covert_on is 1. A camera with covert_on 1 and video on
                // reports COVERT_ALL. Values that match no branch leave CameraInfo's default video
                // value.
                if (cameraObj.video_on == 0)
                {
                    cameraInfo.video = CGIServer.Enumerations.CGIE_CAMERA_VIDEO_STATUS.VIDEO_OFF;
                }
                else if ((cameraObj.video_on == 1) && (cameraObj.covert_on == 0))
                {
                    cameraInfo.video = CGIServer.Enumerations.CGIE_CAMERA_VIDEO_STATUS.VIDEO_ON;
                }
                else if (cameraObj.covert_on == 1)
                {
                    cameraInfo.video = CGIServer.Enumerations.CGIE_CAMERA_VIDEO_STATUS.COVERT_ALL;
                }

                // Any nonzero audio_on counts as on.
                if (cameraObj.audio_on == 0)
                {
                    cameraInfo.audio = CGIServer.Enumerations.CGIE_CAMERA_AUDIO_STATUS.AUDIO_OFF;
                }
                else
                {
                    cameraInfo.audio = CGIServer.Enumerations.CGIE_CAMERA_AUDIO_STATUS.AUDIO_ON;
                }

                // The slot index is the channel: the loop finds the position of this camera's uid
                // in camera_activate. A camera whose uid is not in the table is built but never
                // placed.
                for (int i = 0; i < nvr.camera_activate.Length; ++i)
                {
                    if ((nvr.camera_activate[i] != 0) && (nvr.camera_activate[i] == cameraObj.uid))
                    {
                        cameraInfoList[i] = cameraInfo;
                        break;
                    }
                }
            }

            return cameraInfoList;
        }

        /* -----------------------------------------------------------------------
         * @return object[maxChanel]   : (for Web code)
         *           - NULL     : active camera with NO authorization 
         *           - ProfileInfo
         * @return null                : fail
         * -----------------------------------------------------------------------
         */
        public object[] GetProfileInfoList()
        {
            // Uses the same channel layout as GetCameraInfoList but also skips cameras whose
            // status is 0, and reads codec details from each camera's live video information.
            if (_dataman == null)
                return null;

            WaitForManualResetEvent(manualResetEventToGetObject, 20000);
            List<VNP_BASE_UNIT> cameraList = _dataman.GetAllCameras(_serverGroupID);
            object[] profileInfoList = new object[systemInfo.maxChannal];

            if (cameraList == null) return null;

            VNP_NVR nvr = null;
            List<VNP_BASE_UNIT> objectlList = _dataman.GetAllObjects(_serverGroupID);

            foreach (VNP_BASE_UNIT obj in objectlList)
            {
                if ((obj != null) && (obj is VNP_NVR))
                {
                    nvr = obj as VNP_NVR;
                    break;
                }
            }

            CameraObjectComparer camObjComparer = new CameraObjectComparer();
            cameraList.Sort(camObjComparer);

            foreach (VNP_CAMERA cameraObj in cameraList)
            {
                //** 過濾掉沒啟動且沒分配到channel的camera
                if ((cameraObj.is_activated == 0) || (cameraObj.activate_index == 0) || (cameraObj.status == 0))
                    continue;

                ProfileInfo profileInfo = new ProfileInfo();

                // Waits again for each camera; since the list was already loaded above, this
                // normally returns at once.
                WaitForManualResetEvent(manualResetEventToGetObject, 20000);
                VNP_VIDEO_INFO videoInfo = _dataman.GetVideoInfo(_serverGroupID, cameraObj.uid, DataMan.Enumerations.VideoSource.SOURCE_LIVE);

                // Missing video information gives sentinel values: UNDEFINE codec, null
                // resolution, -1 for quality, frame rate and bitrate, and PTZ disabled even when
                // the camera has PTZ capability.
                if ((videoInfo == null) || (videoInfo.sCodecInfo == null))
                {
                    Utility.Utility.printDebugMsg("GetProfileInfoList()::vnp_video_info == null");
                    profileInfo.codec = CGIServer.Enumerations.CGIE_PROFILE_CODEC_TYPE.UNDEFINE;
                    profileInfo.resolution = null;
                    profileInfo.quality = -1;
                    profileInfo.ptz = CGIServer.Enumerations.CGIE_PROFILE_PTZ_CAP.PTZ_DISABLE;
                    profileInfo.framerate = -1;
                    profileInfo.bitrate = -1;
                }
                else
                {
                    profileInfo.codec = GetCodecInfo(videoInfo.sCodecInfo);
                    profileInfo.resolution = GetResolutionInfo(videoInfo.sCodecInfo);
                    profileInfo.quality = GetQualityInfo(videoInfo.sCodecInfo);
                    // PTZ is reported as enabled for any positive ptz_cap.
                    profileInfo.ptz = ((cameraObj.ptz_cap > 0) ? CGIServer.Enumerations.CGIE_PROFILE_PTZ_CAP.PTZ_ENABLE : CGIServer.Enumerations.CGIE_PROFILE_PTZ_CAP.PTZ_DISABLE);
                    profileInfo.framerate = GetFramerateInfo(videoInfo.sCodecInfo);
                    profileInfo.bitrate = GetBitrateInfo(videoInfo.sCodecInfo);
                }

                for (int i = 0; i < nvr.camera_activate.Length; ++i)
                {
                    if ((nvr.camera_activate[i] != 0) && (nvr.camera_activate[i] == cameraObj.uid))
                    {
                        profileInfoList[i] = profileInfo;
                        break;
                    }
                }

            }

            return profileInfoList;
        }

        /// <summary>
        /// Sends a PTZ command to the camera on channel ch and returns true once the request is
        /// issued, not when the device confirms it. Returns false when there is no client, the
        /// channel holds no camera, or the type is not handled.
        /// </summary>
        public bool PTZControl(int ch, CGIServer.Enumerations.CGIE_PTZ_TYPE ptz_type, int speed)
        {
            uint camera_uid = 0;

            if (_dataman == null)
                return false;

            WaitForManualResetEvent(manualResetEventToGetObject, 20000);
            VNP_NVR nvr = null;
            List<VNP_BASE_UNIT> objectlList = _dataman.GetAllObjects(_serverGroupID);

            foreach (VNP_BASE_UNIT obj in objectlList)
            {
                if ((obj != null) && (obj is VNP_NVR))
                {
                    nvr = obj as VNP_NVR;
                    break;
                }
            }

            // ch indexes camera_activate directly and must lie within its length. A slot holding 0
            // means no camera, which ends the call with false.
            if ((nvr != null) && (nvr.camera_activate != null) && (nvr.camera_activate[ch] != 0))
            {
                camera_uid = nvr.camera_activate[ch];
            }

            if (camera_uid == 0)
                return false;

            // The _STOP variants move for one second and then stop, blocking the calling thread
            // for that second. The plain variants start the motion and leave it running until a
            // PTZ_STOP request arrives. The same speed is passed with every command, including
            // STOP.
            switch (ptz_type)
            {
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_UP_STOP :
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_UP), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_DOWN_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_DOWN), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_RIGHT_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_RIGHT), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_LEFT_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_LEFT), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_IN_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_ZOOMIN), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_OUT_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_ZOOMOUT), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_NEAR_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_FOCUS_NEAR), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_FAR_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_FOCUS_FAR), speed);
                    System.Threading.Thread.Sleep(1000);
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_STOP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_STOP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_UP:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_UP), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_DOWN:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_DOWN), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_RIGHT:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_RIGHT), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_LEFT:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_LEFT), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_IN:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_ZOOMIN), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_OUT:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_ZOOMOUT), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_NEAR:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_FOCUS_NEAR), speed);
                    return true;
                case CGIServer.Enumerations.CGIE_PTZ_TYPE.PTZ_FAR:
                    _dataman.RequestPTZControl(_serverGroupID, camera_uid, (byte)(DataMan.Enumerations.VNPE_PTZ_CONTROL.PTZ_FOCUS_FAR), speed);
                    return true;
                default:
                    return false;
            }
        }

        /* -----------------------------------------------------------------------
         * 取得Overlap數目
         * @param (日期丟入格式: 2009/09/03)
         * @return uint  : 回傳NVR所回覆的Overlap數目
         * @return uint  : Overlap數目等於0或失敗或Timeout
         * -----------------------------------------------------------------------
         */
        public uint GetOverlapCount(string dateString)
        {
            // Builds the given day as local 00:00:00 to 23:59:59, converts both ends to UTC with
            // the session's time-zone data, and waits for the overlap-track response.
            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;

            if ((_dataman != null) && (Utility.Utility.ParseDateString(dateString, ref nYear, ref nMonth, ref nDay) == true))
            {
                WaitForManualResetEvent(manualResetEventToGetObject, 20000);
                // 取開始時間
                DateTime dtStartTime = new DateTime(nYear, nMonth, nDay, 0, 0, 0);
                // 取結束時間
                DateTime dtEndTime = new DateTime(nYear, nMonth, nDay, 23, 59, 59);

                // Each local DateTime becomes a time_t and is then shifted to UTC using
                // systemInfo.timezoneInfomation. The UTC values are cast to uint for the request;
                // the DateTime forms only feed the debug message.
                uint startTime_t = Utility.Utility.DateTimeToTime_t(dtStartTime);
                uint endTime_t = Utility.Utility.DateTimeToTime_t(dtEndTime);
                Int64 utc_startTime = Utility.Utility.LocalTime_tToUtcTime_t(startTime_t, systemInfo.timezoneInfomation);
                Int64 utc_endTime = Utility.Utility.LocalTime_tToUtcTime_t(endTime_t, systemInfo.timezoneInfomation);

                DateTime convert_utc_startTime = Utility.Utility.Time_tToDateTime((uint)utc_startTime);
                DateTime convert_utc_endTime = Utility.Utility.Time_tToDateTime((uint)utc_endTime);
                Utility.Utility.printDebugMsg(string.Format("GetOverlapCount():: Period({0} ~ {1})", convert_utc_startTime.ToString("yy/MM/dd HH:mm:ss"), convert_utc_endTime.ToString("yy/MM/dd HH:mm:ss")));

                // Clearing before the reset and the request means that a null after the wait comes
                // from this request's failure, a timeout or a disconnect, never from an earlier
                // call.
                _overlapTrack = null;
                manualResetEventToOverlapNum.Reset();
                _dataman.RequestOverlapTrackNum(_serverGroupID, (uint)utc_startTime, (uint)utc_endTime, DataMan.Seq.Increment()); // 取得Overlap數目

                WaitForManualResetEvent(manualResetEventToOverlapNum, 20000);
                if (_overlapTrack == null)
                {
                    return 0;
                }
                // The response object is a VNP_OVERLAP_TRACK, and its m_nTrack field is the count
                // returned.
                return (uint)((VNP_OVERLAP_TRACK)_overlapTrack).m_nTrack;
            }
            return 0;
        }

        /// <summary>
        /// Accepts years 1970 to 3000 and months 1 to 12. It returns a 31-byte map in which an
        /// entry is 1 when any selected channel's day-search answer marked that position. It
        /// returns null when the arguments are out of range or search authority is refused.
        /// </summary>
        public byte[] GetSearchCalendar(int year, int month, string channel)
        {
            if ((_dataman != null) && ((year >= 1970) && (year <= 3000)) && ((month >= 1) && (month <= 12)))
            {
                // A fresh array for each call keeps results from an earlier month out; dm_Response
                // writes into whichever array this field holds at the time.
                _daySearchMonthDataList = new byte[31];
                _isRecordDateTimeData = false;

                WaitForManualResetEvent(manualResetEventToGetObject, 20000);

                DateTime dtStartTime = new DateTime(year, month, 1);
                // The range covers the whole month in local time; for February 2024 it runs from
                // 2024-02-01 00:00:00 to 2024-02-29 23:59:59. Both ends are then converted to UTC.
                DateTime dtEndTime = new DateTime(year, month, DateTime.DaysInMonth(year, month), 23, 59, 59);
                uint startTime_t = Utility.Utility.DateTimeToTime_t(dtStartTime);
                uint endTime_t = Utility.Utility.DateTimeToTime_t(dtEndTime);
                Int64 utc_startTime = Utility.Utility.LocalTime_tToUtcTime_t(startTime_t, systemInfo.timezoneInfomation);
                Int64 utc_endTime = Utility.Utility.LocalTime_tToUtcTime_t(endTime_t, systemInfo.timezoneInfomation);
                DateTime convert_utc_startTime = Utility.Utility.Time_tToDateTime((uint)utc_startTime);
                DateTime convert_utc_endTime = Utility.Utility.Time_tToDateTime((uint)utc_endTime);

                Utility.Utility.printDebugMsg(string.Format("GetSearchTimeline():: Period({0} ~ {1})", convert_utc_startTime.ToString("yy/MM/dd HH:mm:ss"), convert_utc_endTime.ToString("yy/MM/dd HH:mm:ss")));

                uint[] cameraUidArray = GetUidArrayFromChannelString(channel);
                // dm_Response releases the wait once it has counted this many answers.
                // GetUidArrayFromChannelString returns only nonzero uids, so exactly one request
                // is sent per entry.
                _daySearchAllCameraNumber = cameraUidArray.Length;

                // Search authority is requested for the NVR uid stored from the object list; a
                // refusal returns null before any day search is sent.
                manualResetEventtoGetSearchAuthority.Reset();
                _dataman.RequestSearchAuthority(_serverGroupID, systemInfo.nvrUid, true, DataMan.Seq.Increment()); // 取得搜尋權限
                WaitForManualResetEvent(manualResetEventtoGetSearchAuthority, 20000);
                if (_isSearchAuthority == false)
                {
                    return null;
                }
                else
                {
                    #region DaySearch
                    manualResetEventtoDaySearch.Reset();
                    // The event and the counter are reset before the first request, so answers are
                    // counted from zero for this search.
                    _daySearchCount = 0;
                    foreach (uint uid in cameraUidArray)
                    {
                        if (uid != 0)
                        {
                            // Each camera gets its own request with a one-element uid array;
                            // dm_Response merges the answers into the shared month array.
                            uint[] DaySearchUid = new uint[1];
                            DaySearchUid[0] = uid;
                            _dataman.RequestDaySearch(_serverGroupID, DaySearchUid, 2, (int)utc_startTime, (int)utc_endTime, DataMan.Seq.Increment()); // day search
                        }
                    }
                    WaitForManualResetEvent(manualResetEventtoDaySearch, 20000);
                    #endregion
                    return _daySearchMonthDataList;
                }
            }
            return null;
        }

        /* -----------------------------------------------------------------------
         * 搜尋Record Time Line
         * @return null                : 失敗或Time Out
         * -----------------------------------------------------------------------
         */
        public Dictionary<int, List<object[]>> GetSearchTimeline(
            string channel,
            string date,
            string startTimeString,
            string endTimeString,
            int overlap
        )
        {
            // Set User Inputs Range Check
            if (
                (channel != null) &&
                (date != null) &&
                (startTimeString != null) &&
                (endTimeString != null)
            )
            {
                // Expects the date as yyyyMMdd and both times as HHmmss; shorter strings make
                // Substring throw. For date 20240315 and times 083000 and 091500, the range is
                // 2024-03-15 08:30:00 to 09:15:00 local time. Each field is range-checked before
                // the next is parsed, and any failed check falls through to return null.
                int nStartYear = DataMan.Utility.ObjectByteArrayConverter.ToInt32(date.Substring(0, 4));
                if ((nStartYear >= 1970) && (nStartYear <= 3000))
                {
                    int nStartMonth = DataMan.Utility.ObjectByteArrayConverter.ToInt32(date.Substring(4, 2));
                    if ((nStartMonth >= 1) && (nStartMonth <= 12))
                    {
                        int nStartDay = DataMan.Utility.ObjectByteArrayConverter.ToInt32(date.Substring(6, 2));
                        if ((nStartDay >= 1) && (nStartDay <= 32))
                        {
                            int nStartHour = DataMan.Utility.ObjectByteArrayConverter.ToInt32(startTimeString.Substring(0, 2));
                            if ((nStartHour >= 0) && (nStartHour <= 23))
                            {
                                int nStartMinute = DataMan.Utility.ObjectByteArrayConverter.ToInt32(startTimeString.Substring(2, 2));
                                if ((nStartMinute >= 0) && (nStartMinute <= 59))
                                {
                                    int nStartSecond = DataMan.Utility.ObjectByteArrayConverter.ToInt32(startTimeString.Substring(4, 2));
                                    if ((nStartSecond >= 0) && (nStartSecond <= 59))
                                    {
                                        int nEndHour = DataMan.Utility.ObjectByteArrayConverter.ToInt32(endTimeString.Substring(0, 2));
                                        if ((nEndHour >= 0) && (nEndHour <= 23))
                                        {
                                            int nEndMinute = DataMan.Utility.ObjectByteArrayConverter.ToInt32(endTimeString.Substring(2, 2));
                                            if ((nEndMinute >= 0) && (nEndMinute <= 59))
                                            {
                                                int nEndSecond = DataMan.Utility.ObjectByteArrayConverter.ToInt32(endTimeString.Substring(4, 2));
                                                if ((nEndSecond >= 0) && (nEndSecond <= 59))
                                                {
                                                    // Resolves the channel string against the current
                                                    // object list, then rebuilds the sequence map. Each
                                                    // selected channel gets a fresh sequence number,
                                                    // which its time-search request carries and its
                                                    // response echoes back.
                                                    WaitForManualResetEvent(manualResetEventToGetObject, 20000);
                                                    List<object[]> cameraUidInfoList = GetUidInfoListFromChannelString(channel);
                                                    // Clearing before AssignSeqNumber stops sequence
                                                    // numbers from an earlier search from matching late
                                                    // responses.
                                                    _timeSearchSeqInfoList.Clear();
                                                    AssignSeqNumber(cameraUidInfoList);

                                                    WaitForManualResetEvent(manualResetEventToGetObject, 20000);
                                                    // Start and end share the same date; only the times
                                                    // of day differ.
                                                    DateTime dtStartTime = new DateTime(nStartYear, nStartMonth, nStartDay, nStartHour, nStartMinute, nStartSecond);
                                                    DateTime dtEndTime = new DateTime(nStartYear, nStartMonth, nStartDay, nEndHour, nEndMinute, nEndSecond);
                                                    uint startTime_t = Utility.Utility.DateTimeToTime_t(dtStartTime);
                                                    uint endTime_t = Utility.Utility.DateTimeToTime_t(dtEndTime);
                                                    Int64 utc_startTime = Utility.Utility.LocalTime_tToUtcTime_t(startTime_t, systemInfo.timezoneInfomation);
                                                    Int64 utc_endTime = Utility.Utility.LocalTime_tToUtcTime_t(endTime_t, systemInfo.timezoneInfomation);
                                                    DateTime convert_utc_startTime = Utility.Utility.Time_tToDateTime((uint)utc_startTime);
                                                    DateTime convert_utc_endTime = Utility.Utility.Time_tToDateTime((uint)utc_endTime);

                                                    Utility.Utility.printDebugMsg(string.Format("GetSearchTimeline():: Period({0} ~ {1})", convert_utc_startTime.ToString("yy/MM/dd HH:mm:ss"), convert_utc_endTime.ToString("yy/MM/dd HH:mm:ss")));

                                                    manualResetEventtoGetSearchAuthority.Reset();
                                                    _dataman.RequestSearchAuthority(_serverGroupID, systemInfo.nvrUid, true, DataMan.Seq.Increment()); // 取得搜尋權限
                                                    WaitForManualResetEvent(manualResetEventtoGetSearchAuthority, 20000);

                                                    if (_isSearchAuthority == false)
                                                    {
                                                        return null;
                                                    }
                                                    else
                                                    {
                                                        #region TimeSearch
                                                        manualResetEventtoTimeSearch.Reset();
                                                        // Results and the counter are cleared before the
                                                        // first request. The returned dictionary is the
                                                        // session's own instance, so a later search clears
                                                        // what an earlier caller received.
                                                        _timeSearchResultList.Clear();
                                                        _timeSearchCount = 0;
                                                        for (int i = 0; i < cameraUidInfoList.Count; ++i)
                                                        {
                                                            object[] object_uid_infoList = cameraUidInfoList[i];
                                                            uint uid = (uint)object_uid_infoList[0];
                                                            int channelValue = (int)object_uid_infoList[1];
                                                            uint[] requestUid = new uint[1];
                                                            requestUid[0] = uid;
                                                            int seq = 0;

                                                            // Finds the sequence number assigned to this channel
                                                            // by scanning the map's values; channel indexes are
                                                            // unique within one search, so at most one key
                                                            // matches.
                                                            foreach (KeyValuePair<int, int> pair in _timeSearchSeqInfoList)
                                                            {
                                                                if (pair.Value == channelValue)
                                                                {
                                                                    seq = pair.Key;
                                                                    break;
                                                                }
                                                            }

                                                            // The seq is sent as a ushort, and dm_Response looks
                                                            // up e.Seq as an int key. The two must therefore
                                                            // round-trip to the same value for the response to
                                                            // be stored and counted.
                                                            _dataman.RequestTimeSearch(_serverGroupID, requestUid, 2, (int)utc_startTime, (int)utc_endTime, overlap, (ushort)seq); // DateTimeLine
                                                        }
                                                        // Released when every channel in the map has
                                                        // answered with TIMESEARCH_OK or TIMESEARCH_FAIL, on
                                                        // a disconnect, or after 20 seconds. After a timeout
                                                        // the dictionary holds only the channels answered so
                                                        // far.
                                                        WaitForManualResetEvent(manualResetEventtoTimeSearch, 20000);
                                                        return _timeSearchResultList;
                                                        #endregion
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Fills each user group's per-channel live, search and backup flags. For every channel
        /// whose activation slot resolves to a camera, a flag is set when the group holds that
        /// permission, so each flag is either true for all present cameras or false for all of
        /// them. Needs usergroupInfoList from an object-list response.
        /// </summary>
        public void processingGroupInfo()
        {
            foreach (UsergroupInfo groupInfo in usergroupInfoList)
            {
                // New arrays for each group, sized by systemInfo.maxChannal, so channels without a
                // camera stay false.
                groupInfo.lstLiveChsAuth = new bool[systemInfo.maxChannal];
                groupInfo.lstSearchAuth = new bool[systemInfo.maxChannal];
                groupInfo.lstBackupAuth = new bool[systemInfo.maxChannal];

                VNP_NVR nvr = null;
                List<VNP_BASE_UNIT> objectlList = _dataman.GetAllObjects(_serverGroupID);
                foreach (VNP_BASE_UNIT obj in objectlList)
                {
                    if ((obj != null) && (obj is VNP_NVR))
                    {
                        nvr = obj as VNP_NVR;
                        break;
                    }
                }
                if ((nvr != null) && (nvr.camera_activate != null))
                {
                    for (int i = 0; i < nvr.camera_activate.Length; ++i)
                    {
                        if (nvr.camera_activate[i] != 0)
                        {

                            VNP_CAMERA cam = _dataman.GetObject(_serverGroupID, nvr.camera_activate[i]) as VNP_CAMERA;

                            if (cam != null)
                            {
                                if (groupInfo.isExistLiveAuth == true)
                                {
                                    groupInfo.lstLiveChsAuth[i] = true;
                                }

                                if (groupInfo.isExistSearchAuth == true)
                                {
                                    groupInfo.lstSearchAuth[i] = true;
                                }
                                if (groupInfo.isExistBackupAuth == true)
                                {
                                    groupInfo.lstBackupAuth[i] = true;
                                }
                            }
                        }
                    }
                }
            }

        }

        #region Generate cameraInfoList and profileInfoList for REST API
        /// <summary>
        /// Maps a new sequence number to each channel index in the list. Dictionary.Add throws on a
        /// duplicate key, so this relies on DataMan.Seq.Increment returning distinct values.
        /// </summary>
        private void AssignSeqNumber(List<object[]> cameraUidInfoList)
        {
            if (cameraUidInfoList == null)
            {
                _timeSearchSeqInfoList = null;
            }
            else
            {
                foreach (object[] cameraUidInfo in cameraUidInfoList)
                {
                    int channelValue = (int)cameraUidInfo[1];
                    _timeSearchSeqInfoList.Add((int)DataMan.Seq.Increment(), channelValue);
                }
            }
        }

        /// <summary>
        /// MPEG4 simple and advanced profiles both map to CODEC_MPEG4; any codec type not listed
        /// gives UNDEFINE.
        /// </summary>
        private CGIServer.Enumerations.CGIE_PROFILE_CODEC_TYPE GetCodecInfo(VNP_CODEC_INFO vnp_codec_info)
        {
            switch (vnp_codec_info.codec_type)
            {
                case (int)DataMan.Enumerations.CODEC_TYPE.MJPEG:
                    return CGIServer.Enumerations.CGIE_PROFILE_CODEC_TYPE.CODEC_MJPEG;
                case (int)DataMan.Enumerations.CODEC_TYPE.MPEG4_SP:
                case (int)DataMan.Enumerations.CODEC_TYPE.MPEG4_ASP:
                    return CGIServer.Enumerations.CGIE_PROFILE_CODEC_TYPE.CODEC_MPEG4;
                case (int)DataMan.Enumerations.CODEC_TYPE.H264:
                    return CGIServer.Enumerations.CGIE_PROFILE_CODEC_TYPE.CODEC_H264;
                default:
                    break;
            }

            return CGIServer.Enumerations.CGIE_PROFILE_CODEC_TYPE.UNDEFINE;
        }

        /// <summary>
        /// resolution_info_value is a 1-based index into resolutionList, valid from 1 to
        /// resolution_info_count. A value of 2 picks resolutionList[1] and gives a string such as
        /// 1280x720. Out-of-range values or a null codec return the text UNDEFINE.
        /// </summary>
        private string GetResolutionInfo(VNP_CODEC_INFO vnp_codec_info)
        {
            ushort width = 0;
            ushort height = 0;

            if ((vnp_codec_info == null) || (vnp_codec_info.resolution_info_value < 1) || (vnp_codec_info.resolution_info_value > vnp_codec_info.resolution_info_count))
            {
                return "UNDEFINE";
            }
            width = vnp_codec_info.resolutionList[vnp_codec_info.resolution_info_value - 1].width;
            height = vnp_codec_info.resolutionList[vnp_codec_info.resolution_info_value - 1].height;

            return string.Format("{0}x{1}", width, height);
        }

        /// <summary>
        /// Quality, frame rate and bitrate are passed through from the codec info, with 0 for a
        /// null codec. GetProfileInfoList handles a missing codec itself and uses -1 instead.
        /// </summary>
        private int GetQualityInfo(VNP_CODEC_INFO vnp_codec_info)
        {
            if (vnp_codec_info == null)
                return 0;

            return vnp_codec_info.compression_value;
        }
        private int GetFramerateInfo(VNP_CODEC_INFO vnp_codec_info)
        {
            if (vnp_codec_info == null)
                return 0;

            return (int)vnp_codec_info.frame_rate_value;
        }

        private int GetBitrateInfo(VNP_CODEC_INFO vnp_codec_info)
        {
            if (vnp_codec_info == null)
                return 0;

            return (int)vnp_codec_info.bitrate_value;
        }
        #endregion

        #region support method of GetSearchTimeline
        /* -----------------------------------------------------------------------
         * 取廷channelString裡對應的Channel所對應的Camera UID[]
         * -----------------------------------------------------------------------
         */
        public uint[] GetUidArrayFromChannelString(string channelString)
        {
            // Turns a per-channel flag string into camera uids: position i selects channel i when
            // it holds the character '1'. For "1010" with camera_activate {11, 12, 0, 14}, only 11
            // is returned, because channel 2 has no camera and channels 1 and 3 are not selected.
            // Positions past either length are ignored.
            List<uint> cameraUidList = new List<uint>();

            WaitForManualResetEvent(manualResetEventToGetObject, 20000);

            VNP_NVR nvr = null;
            List<VNP_BASE_UNIT> objectlList = _dataman.GetAllObjects(_serverGroupID);

            foreach (VNP_BASE_UNIT obj in objectlList)
            {
                if ((obj != null) && (obj is VNP_NVR))
                {
                    nvr = obj as VNP_NVR;
                    break;
                }
            }

            if ((nvr != null) && (nvr.camera_activate != null))
            {
                for (int i = 0; i < nvr.camera_activate.Length; ++i)
                {
                    if ((nvr.camera_activate[i] != 0) && (i < channelString.Length))
                    {
                        if (channelString[i].Equals('1'))
                        {
                            cameraUidList.Add(nvr.camera_activate[i]);
                        }
                    }
                }
            }

            return cameraUidList.ToArray();
        }

        /* -----------------------------------------------------------------------
         * object[2]
         * object[0] Uid
         * object[1] Channel Value
         * -----------------------------------------------------------------------
         */
        public List<object[]> GetUidInfoListFromChannelString(string channelString)
        {
            // Uses the same selection as GetUidArrayFromChannelString, but each entry pairs the
            // uid with its channel index as a two-element object array.
            Utility.Utility.printDebugMsg("GetUidInfoListFromChannelString() Enter");

            List<object[]> cameraUidInfoList = new List<object[]>();

            WaitForManualResetEvent(manualResetEventToGetObject, 20000);

            VNP_NVR nvr = null;
            List<VNP_BASE_UNIT> objectlList = _dataman.GetAllObjects(_serverGroupID);

            foreach (VNP_BASE_UNIT obj in objectlList)
            {
                if ((obj != null) && (obj is VNP_NVR))
                {
                    nvr = obj as VNP_NVR;
                    break;
                }
            }

            if ((nvr != null) && (nvr.camera_activate != null))
            {
                for (int i = 0; i < nvr.camera_activate.Length; ++i)
                {
                    if ((nvr.camera_activate[i] != 0) && (i < channelString.Length))
                    {
                        if (channelString[i].Equals('1'))
                        {
                            object[] object_uid_info = new object[2];
                            // Stored boxed as uint and int. GetSearchTimeline and AssignSeqNumber
                            // unbox them with exactly these types, so a type change here must be
                            // matched there.
                            object_uid_info[0] = nvr.camera_activate[i];
                            object_uid_info[1] = i;

                            cameraUidInfoList.Add(object_uid_info);
                        }
                    }
                }
            }

            Utility.Utility.printDebugMsg(string.Format("GetUidInfoListFromChannelString()::cameraUidList.Count = {0}", cameraUidInfoList.Count));
            Utility.Utility.printDebugMsg("GetUidInfoListFromChannelString() Exit");

            return cameraUidInfoList;
        }
        #endregion

        /// <summary>
        /// Called by DataMan for each response. It stores the answer where the waiting method will
        /// read it, then sets that method's event; the data is written before Set in each case, so
        /// the waiter sees it on waking.
        /// </summary>
        private void dm_Response(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            System.Diagnostics.Debug.WriteLine(string.Format("[{0}][{1}][EVENT] {2}", "WEB", "SETUP", e.ResponseCode.ToString()));
            Utility.Utility.printDebugMsg(string.Format("dm_Response():: {0}", e.ResponseCode.ToString()));

            switch (e.ResponseCode)
            {
                // A disconnect timeout clears both state flags and sets every waiting event except
                // the time-zone and media-ready ones. Blocked requests therefore return at once
                // with whatever their result fields hold.
                case DataMan.Enumerations.ResponseCode.DISCONNECT_TIMEOUT:
                    {
                        _isConnect = false;
                        _isAuthenticate = false;
                        manualResetEventToConnect.Set();
                        manualResetEventToGetObject.Set();
                        manualResetEventToGetPassword.Set();
                        manualResetEventToOverlapNum.Set();
                        manualResetEventtoGetSearchAuthority.Set();
                        manualResetEventtoDaySearch.Set();
                        manualResetEventtoTimeSearch.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.CONNECT_OK:
                    {
                        Debug.WriteLine("dm_Response() : Connect_OK");
                        // Only the flag changes; the connect wait stays blocked until the
                        // authentication outcome arrives.
                        _isConnect = true;
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.CONNECT_FAIL:
                    {
                        Debug.WriteLine("dm_Response() : Connect_Failed");
                        // After closing the connection, it releases the waiting requests in the
                        // same way as a disconnect timeout.
                        _dataman.Disconnect(_serverGroupID);
                        _isConnect = false;
                        _isAuthenticate = false;
                        manualResetEventToConnect.Set();
                        manualResetEventToGetObject.Set();
                        manualResetEventToGetPassword.Set();
                        manualResetEventToOverlapNum.Set();
                        manualResetEventtoGetSearchAuthority.Set();
                        manualResetEventtoDaySearch.Set();
                        manualResetEventtoTimeSearch.Set();
                        Debug.WriteLine("################################# ManualResetEvent = SET /CONNECT FAIL");
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.AUTHENTICATE_OK:
                    {
                        Debug.WriteLine("dm_Response() : Authenticate_OK");

                        // e.Data is an object array whose first element is the login response.
                        object[] objs = (object[])e.Data;
                        VNP_RES_LOGIN login = (VNP_RES_LOGIN)objs[0];
                        maxChannel = Convert.ToUInt32(login.max_camera_count);
                        string mac = System.Text.Encoding.UTF8.GetString(login.mac_addr_list);
                        // MAC text longer than 18 characters is cut to its first 17; text of 18
                        // characters or fewer is kept whole.
                        if (mac.Length > 18)
                        {
                            systemInfo.mac = mac.Substring(0, 17);
                        }
                        else
                        {
                            systemInfo.mac = mac;
                        }
                        // Order matters here: the object-list event is reset and the list
                        // requested before the connect event is set. Any method that waits on the
                        // object list after the constructor returns then blocks until
                        // OBJECTLIST_OK, OBJECTLIST_FAIL, a disconnect or 20 seconds.
                        manualResetEventToGetObject.Reset();
                        _dataman.RequestObjectList(serverGroupID, DataMan.Seq.Increment()); // getObject
                        _isAuthenticate = true;
                        manualResetEventToConnect.Set();
                        Debug.WriteLine("################################# ManualResetEvent = SET /AUTH OK");
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.AUTHENTICATE_FAIL:
                    {
                        // Authentication failure sets only the connect event; the object-list
                        // event keeps its last state.
                        _dataman.Disconnect(_serverGroupID);
                        _isAuthenticate = false;
                        manualResetEventToConnect.Set();
                        Debug.WriteLine("################################# ManualResetEvent = SET /AUTH FAIL");
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.OBJECTLIST_OK:
                    {
                        Debug.WriteLine("dm_Response() : ObjectList_OK");

                        // Both lists are replaced rather than appended to, so a repeated
                        // object-list response leaves one entry per object.
                        List<VNP_BASE_UNIT> objectList = e.Data as List<VNP_BASE_UNIT>;
                        int userIndex = 0;
                        int userGroupIndex = 0;
                        int camIndex = 0;

                        userInfoList = new List<UserInfo>();
                        usergroupInfoList = new List<UsergroupInfo>();
                        foreach (VNP_BASE_UNIT obj in objectList)
                        {
                            switch (obj.type)
                            {
                                case (int)DataMan.Enumerations.VNPE_BASE_TYPE.T_NVR: //32
                                    {
                                        VNP_NVR nvr = (VNP_NVR)obj;
                                        string version = System.Text.Encoding.UTF8.GetString(nvr.version);
                                        // Takes the text after the first underscore, with a length
                                        // equal to the total length minus the last underscore's
                                        // index minus 2. For the 14-character text A_12345_XXXXXX
                                        // the start is 2 and the length is 14 - 7 - 2 = 5, giving
                                        // 12345.
                                        systemInfo.version = version.Substring(version.IndexOf("_") + 1, version.Length - version.LastIndexOf("_") - 2);
                                        systemInfo.modelName = System.Text.Encoding.UTF8.GetString(nvr.model);
                                        // Search-authority requests are addressed to the NVR uid
                                        // stored here.
                                        systemInfo.nvrUid = obj.uid;
                                    }
                                    break;

                                case (int)DataMan.Enumerations.VNPE_BASE_TYPE.T_USER_G: //34
                                    {
                                        VNP_USER groupobj = (VNP_USER)obj;
                                        UsergroupInfo groupInfo = new UsergroupInfo();
                                        groupInfo.uid = obj.uid;
                                        // Group indexes count the groups in list order from 0;
                                        // they are copied onto users after the loop.
                                        groupInfo.index = userGroupIndex++;
                                        groupInfo.name = System.Text.Encoding.UTF8.GetString(groupobj.name);
                                        groupInfo.GetFuncPerminission(groupobj.func_permission);
                                        usergroupInfoList.Add(groupInfo);
                                    }
                                    break;

                                case (int)DataMan.Enumerations.VNPE_BASE_TYPE.T_USER_A://0x21 
                                    {
                                        VNP_USER userobj = (VNP_USER)obj;
                                        UserInfo user = new UserInfo();
                                        user.userUid = obj.uid;
                                        user.index = userIndex++;
                                        user.groupUid = obj.parent_l_uid;
                                        user.userID = System.Text.Encoding.UTF8.GetString(obj.name);
                                        user.userPassword = null;

                                        userInfoList.Add(user);

                                        // When a list entry matches the login account ID, it
                                        // replaces userInfo and keeps the password. This is how
                                        // userInfo gains the uid and group uid that the permission
                                        // methods use.
                                        if (user.userID.Equals(userInfo.userID))
                                        {
                                            user.userPassword = userInfo.userPassword;
                                            userInfo = user;
                                        }
                                    }
                                    break;

                                case (int)DataMan.Enumerations.VNPE_BASE_TYPE.T_CAMERA:
                                    {
                                        VNP_CAMERA cameraobj = (VNP_CAMERA)obj;
                                        // Only cameras with is_activated equal to 1 count toward
                                        // systemInfo.liveChCount.
                                        if (cameraobj.is_activated == 1)
                                        {
                                            camIndex++;
                                        }
                                    }
                                    break;

                                case (int)DataMan.Enumerations.VNPE_BASE_TYPE.T_NETWORK_INFO: //42
                                    {
                                        VNP_NETWORK_INFO networkInfo = obj as VNP_NETWORK_INFO;

                                    }
                                    break;

                                default:
                                    break;
                            }
                        }

                        // Each user gets its group's index by matching its parent uid to a group
                        // uid; a user whose parent is the second group listed gets groupIndex 1.
                        // Users with no matching group keep their default value.
                        foreach (UsergroupInfo groupInfo in usergroupInfoList)
                        {
                            foreach (UserInfo user in userInfoList)
                            {
                                if (user.groupUid == groupInfo.uid)
                                {
                                    user.groupIndex = groupInfo.index;
                                }
                            }
                        }

                        systemInfo.liveChCount = camIndex;
                    }
                    // The event is set only after the lists and counts are filled, so waiters
                    // never see a half-built list.
                    manualResetEventToGetObject.Set();
                    return;

                case DataMan.Enumerations.ResponseCode.OBJECTLIST_FAIL:
                    {
                        // A failed list only releases the waiters; the lists and system
                        // information keep their previous state.
                        manualResetEventToGetObject.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.DAYSEARCH_OK:
                    {
                        object dayData = e.Data;
                        // Each byte equal to 1 marks position i in the month array, and other
                        // values leave it unchanged, so answers from several cameras merge as an
                        // OR. Answers {0,1,0} and {1,0,0} leave the first three entries as 1, 1,
                        // 0.
                        byte[] result = (byte[])e.Data;
                        for (int i = 0; i < result.Length; i++)
                        {
                            if (result[i] == 1)
                            {
                                _isRecordDateTimeData = true;
                                _daySearchMonthDataList[i] = result[i];
                            }
                        }

                        // The counter stops at the number of requests sent, and the event is set
                        // when it reaches that number. Failures count the same way below, so one
                        // failed camera does not hold up the wait.
                        if (_daySearchCount < _daySearchAllCameraNumber)
                        {
                            _daySearchCount++;
                        }

                        if (_daySearchCount == _daySearchAllCameraNumber)
                        {
                            manualResetEventtoDaySearch.Set();
                        }
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.DAYSEARCH_FAIL:
                    {
                        if (_daySearchCount < _daySearchAllCameraNumber)
                        {
                            _daySearchCount++;
                        }

                        if (_daySearchCount == _daySearchAllCameraNumber)
                        {
                            manualResetEventtoDaySearch.Set();
                        }
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.TIMESEARCH_OK:
                    {
                        // Responses whose sequence number is not in the current map, such as late
                        // answers from a previous search, are neither stored nor counted.
                        if (_timeSearchSeqInfoList.ContainsKey((int)e.Seq))
                        {
                            _isRecordSearchResponse = true;
                            int channel = _timeSearchSeqInfoList[(int)e.Seq];

                            if (_isTimelineSearch2 == true)
                                SetRecordTimeLineList2(channel, (List<DataMan.Structs.VNP_RESULT_TIME>)e.Data);
                            else
                                SetRecordTimeLineList(channel, (List<DataMan.Structs.VNP_RESULT_TIME>)e.Data);

                            _timeSearchCount++;

                            Utility.Utility.printDebugMsg("dm_Response()::case TimeSearch_OK");
                            Utility.Utility.printDebugMsg(string.Format("dm_Response()::_timeSearchSeqInfoList.Count = {0} / _timeSearchCount = {1} / channel = {2}",
                                _timeSearchSeqInfoList.Count,
                                _timeSearchCount,
                                channel));
                                
                        }

                        // Checked on every response, matched or not; once all channels have
                        // answered, the event is set and the counter goes back to 0.
                        if (_timeSearchSeqInfoList.Count == _timeSearchCount)
                        {
                            manualResetEventtoTimeSearch.Set();
                            _timeSearchCount = 0;
                        }
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.TIMESEARCH_FAIL:
                    {
                        // A failure counts toward completion only when its sequence number belongs
                        // to the current search.
                        if (_timeSearchSeqInfoList.ContainsKey((int)e.Seq))
                        {
                            _timeSearchCount++;
                        }

                        if (_timeSearchSeqInfoList.Count == _timeSearchCount)
                        {
                            manualResetEventtoTimeSearch.Set();
                            _timeSearchCount = 0;
                        }
                    }
                    return;

                // SEARCH_RESPNSE_OK and SEARCH_AUTHORITY_OK both grant search authority and
                // SEARCH_RESPNSE_FAIL refuses it; any other answer leaves the wait to time out.
                case DataMan.Enumerations.ResponseCode.SEARCH_RESPNSE_OK:
                    {
                        _isSearchAuthority = true;
                        manualResetEventtoGetSearchAuthority.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.SEARCH_RESPNSE_FAIL:
                    {
                        _isSearchAuthority = false;
                        manualResetEventtoGetSearchAuthority.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.SEARCH_AUTHORITY_OK: //100
                    {
                        _isSearchAuthority = true;
                        manualResetEventtoGetSearchAuthority.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.RESPONSE_TIMEZONE_OK: //105
                    {
                        // The time-zone data stored here is used by every local/UTC conversion in
                        // this class's searches and timelines.
                        systemInfo.timezoneInfomation = (DataMan.Structs.VNP_RES_TIMEZONE_INFO)e.Data;
                        manualResetEventtoTimezoneInformation.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.RESPONSE_TIMEZONE_FAIL: //106
                    {
                        // A failed time-zone request leaves null, which the conversion helpers
                        // then receive.
                        systemInfo.timezoneInfomation = null;
                        manualResetEventtoTimezoneInformation.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.OVERLAPTRACKNUM_OK://133
                    {
                        // The raw response object is stored; GetOverlapCount casts it to
                        // VNP_OVERLAP_TRACK.
                        _overlapTrack = e.Data;
                        manualResetEventToOverlapNum.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.OVERLAPTRACKNUM_FAIL://134
                    {
                        _overlapTrack = e.Data; // it is null
                        manualResetEventToOverlapNum.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.GETPASSWORD_OK://135
                    {
                        Debug.WriteLine("dm_Response() : GetPassword_OK");
                        // The password arrives in e.Data and is stored, through ToString, on the
                        // current userInfo; GetPasswd then returns it.
                        userInfo.userPassword = e.Data.ToString();
                        manualResetEventToGetPassword.Set();
                    }
                    return;

                case DataMan.Enumerations.ResponseCode.GETPASSWORD_FAIL://136
                    {
                        Debug.WriteLine("dm_Response() : GetPassword_Failed");
                        // A password failure also disconnects and clears the authentication flag
                        // before releasing GetPasswd.
                        userInfo.userPassword = null;
                        _dataman.Disconnect(_serverGroupID);
                        _isAuthenticate = false;
                        manualResetEventToGetPassword.Set();
                    }
                    return;

                default:
                    break;
            }
        }

        #region SetRecordTimeLine

        /// <summary>
        /// Keeps each timeline piece as sent, converting both ends from UTC to local time and
        /// recording whether each end fell in daylight-saving time. Each entry is {start, startDST,
        /// end, endDST, record type}, and pieces whose start and end are both 0 are skipped. Only
        /// the first result stored for a channel is kept.
        /// </summary>
        private void SetRecordTimeLineList(int channel, List<DataMan.Structs.VNP_RESULT_TIME> resultTimeList)
        {
            DataMan.Enumerations.VNPE_RECORD_TYPE recType;
            DateTime startTime;
            DateTime endTime;

            bool isStartisDST = false;
            bool isEndisDST = false;

            List<object[]> currentTimeline = new List<object[]>();

            // 接回檔資訊
            foreach (DataMan.Structs.VNP_RESULT_TIME resultTime in resultTimeList)
            {
                if (resultTime.timeline.Count > 0)
                {
                    foreach (DataMan.Structs.VNP_TIMELINE timeline in resultTime.timeline)
                    {
                        if ((timeline.time_start == 0) && (timeline.time_end == 0))
                        {
                            continue;
                        }

                        recType = (DataMan.Enumerations.VNPE_RECORD_TYPE)(int)timeline.record_type;

                        startTime = Utility.Utility.Time_tToDateTime(
                            Utility.Utility.UtcTime_tToLocalTime_t((Int64)timeline.time_start, systemInfo.timezoneInfomation, ref isStartisDST));
                        endTime = Utility.Utility.Time_tToDateTime(
                            Utility.Utility.UtcTime_tToLocalTime_t((Int64)timeline.time_end, systemInfo.timezoneInfomation, ref isEndisDST));

                        object[] eachTimeLine = new object[5];
                        eachTimeLine[0] = startTime;
                        eachTimeLine[1] = isStartisDST;
                        eachTimeLine[2] = endTime;
                        eachTimeLine[3] = isEndisDST;
                        eachTimeLine[4] = recType;

                        currentTimeline.Add(eachTimeLine);
                    }
                }
            }

            if (!_timeSearchResultList.ContainsKey(channel))
            {
                _timeSearchResultList.Add(channel, currentTimeline);
            }
        }

        #region Timeline Search 2
        /// <summary>
        /// Timeline展開後有重複如 04:00:00~05:00:00, IsDST, 05:00:00~06:00:00, IsDST
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="resultTimeList"></param>
        private void SetRecordTimeLineList2(int channel, List<DataMan.Structs.VNP_RESULT_TIME> resultTimeList)
        {
            // Merges the day's pieces at one-second resolution. Each piece is painted into one of
            // two 24×60×60 tables of 86,400 cells, one for daylight-saving time and one for
            // standard time, and contiguous runs are read back. Adjacent pieces such as
            // 04:00:00–05:00:00 and 05:00:00–06:00:00 come back as one 04:00:00–06:00:00 entry.
            // Entries have five slots, and the record-type slot stays null.
            List<object[]> currentTimeline = new List<object[]>(); // 存結果用
            // Ticks of 0 mark the date as not yet known. GetTimelineTable replaces it with the
            // first piece's local start time, and only its date part is used.
            DateTime today = new DateTime(0); // 存現實時間and換算成0年0月0日

            int[, ,] TimelineTableDSTOff = new int[24, 60, 60]; // 24hr, 60min, 60sec
            int[, ,] TimelineTableDSTOn = new int[24, 60, 60]; // 24hr, 60min, 60sec

            // The tables must be filled before they are scanned; the first piece's date becomes
            // the date of every returned run.
            GetTimelineTable(resultTimeList, ref TimelineTableDSTOff, ref TimelineTableDSTOn, ref today);
            GetTimelineFromTable(TimelineTableDSTOff, TimelineTableDSTOn, today, ref currentTimeline);

            if (!_timeSearchResultList.ContainsKey(channel))
            {
                _timeSearchResultList.Add(channel, currentTimeline);
            }
        }

        /// <summary>
        /// Write SearchTimeLine In TimelineTable
        /// </summary>
        /// <param name="resultTimeList"></param>
        /// <param name="TimelineTableDSTOff"></param>
        /// <param name="TimelineTableDSTOn"></param>
        /// <param name="today"></param>
        private void GetTimelineTable(List<DataMan.Structs.VNP_RESULT_TIME> resultTimeList, ref int[, ,] TimelineTableDSTOff, ref int[, ,] TimelineTableDSTOn, ref DateTime today)
        {
            // Converts each non-empty piece from UTC to local time along with its DST flags, then
            // paints it. Only hour, minute and second reach the tables, so pieces from different
            // dates land on the same cells.
            DateTime localStartTime, localEndTime;
            bool isStartTimeDST, isEndTimeDST;

            // Write Timeline with dst
            foreach (DataMan.Structs.VNP_RESULT_TIME resultTime in resultTimeList)
            {
                if (resultTime.timeline.Count > 0)
                {
                    foreach (DataMan.Structs.VNP_TIMELINE timeline in resultTime.timeline)
                    {
                        if ((timeline.time_start == 0) && (timeline.time_end == 0))
                        {
                            continue;
                        }

                        // The flags are cleared for each piece so that one piece's DST state
                        // cannot carry into the next.
                        isStartTimeDST = false;
                        isEndTimeDST = false;

                        localStartTime = Utility.Utility.Time_tToDateTime(
                            Utility.Utility.UtcTime_tToLocalTime_t((Int64)timeline.time_start, systemInfo.timezoneInfomation, ref isStartTimeDST));
                        localEndTime = Utility.Utility.Time_tToDateTime(
                            Utility.Utility.UtcTime_tToLocalTime_t((Int64)timeline.time_end, systemInfo.timezoneInfomation, ref isEndTimeDST));

                        WriteTimelineTable(ref TimelineTableDSTOff, ref TimelineTableDSTOn, localStartTime, localEndTime, isStartTimeDST, isEndTimeDST);

                        if (today.Ticks == 0)
                        {
                            today = localStartTime;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For Debug PrintTimeline
        /// </summary>
        /// <param name="TimelineTable"></param>
        private void PrintTimelineTable(int[, ,] TimelineTable)
        {
            // Debug helper that writes one table cell per second, grouped by hour and minute, to
            // the debug output.
            for (int hr = 0; hr < 24; hr++)
            {
                Debug.Write(hr + " hour :\n");
                for (int min = 0; min < 60; min++)
                {
                    Debug.Write(min + " minute : ");
                    for (int sec = 0; sec < 60; sec++)
                    {
                        Debug.Write(TimelineTable[hr, min, sec] + " ");
                    }
                    Debug.Write("\n");
                }
                Debug.Write("\n\n");
            }
        }

        /// <summary>
        /// Write Time into Timeline Table
        /// </summary>
        /// <param name="TimelineTableDSTOff"></param>
        /// <param name="TimelineTableDSTOn"></param>
        /// <param name="localStartTime"></param>
        /// <param name="localEndTime"></param>
        /// <param name="isStartTimeDST"></param>
        /// <param name="isEndTimeDST"></param>
        private void WriteTimelineTable(ref int[, ,] TimelineTableDSTOff, ref int[, ,] TimelineTableDSTOn, DateTime localStartTime, DateTime localEndTime, bool isStartTimeDST, bool isEndTimeDST)
        {
            // Splits a piece between the tables according to its two DST flags. When both flags
            // agree, the whole piece goes to one table. When they differ, the piece crosses a DST
            // switch and the switch hour from the time-zone data is used as the cut; timeZoneInfo
            // is read only in those mixed cases.
            DataMan.Structs.VNP_RES_TIMEZONE_INFO timeZoneInfo = systemInfo.timezoneInfomation;

            if (isStartTimeDST == true && isEndTimeDST == true)
            {
                WriteCertainTimelineTable(ref TimelineTableDSTOn, localStartTime, localEndTime);
            }
            else if ((isStartTimeDST == false) && (isEndTimeDST == false))
            {
                WriteCertainTimelineTable(ref TimelineTableDSTOff, localStartTime, localEndTime);
            }
            else if (isStartTimeDST == true && isEndTimeDST == false)
            {
                // Leaving DST with standard_hour 3: the DST table gets start to 03:00:00 on the
                // end day and the standard table gets 02:00:00 to end, because clock times in the
                // hour before the switch occur again after it.
                DateTime endDayLigtingSavingTime = new DateTime(localEndTime.Year, localEndTime.Month, localEndTime.Day, timeZoneInfo.standard_hour, 0, 0); // 回到當日切換DST為false時的時間

                WriteCertainTimelineTable(ref TimelineTableDSTOn, localStartTime, endDayLigtingSavingTime);
                WriteCertainTimelineTable(ref TimelineTableDSTOff, endDayLigtingSavingTime.AddHours(-1), localEndTime);
            }
            else  // startime is dst false and endtime is dst true
            {
                // Entering DST with daylight_hour 2: the standard table gets start to 02:00:00 on
                // the start day and the DST table gets 03:00:00 to end, leaving out the hour the
                // clock skips.
                DateTime startDayLightingSavingTime = new DateTime(localStartTime.Year, localStartTime.Month, localStartTime.Day, timeZoneInfo.daylight_hour, 0, 0); // 當日時間往前回到切換DST為true時的時間

                WriteCertainTimelineTable(ref TimelineTableDSTOff, localStartTime, startDayLightingSavingTime);
                WriteCertainTimelineTable(ref TimelineTableDSTOn, startDayLightingSavingTime.AddHours(1), localEndTime);
            }

        }

        /// <summary>
        /// Write certrain range time into Timeline Table
        /// </summary>
        /// <param name="TimelineTable"></param>
        /// <param name="localStartTime"></param>
        /// <param name="localEndTime"></param>
        private void WriteCertainTimelineTable(ref int[, ,] TimelineTable, DateTime localStartTime, DateTime localEndTime)
        {
            // Marks every second from start to end, both inclusive, using only the time of day.
            // For 10:45:15 to 11:10:14, hour 10 gets minute 45 from second 15 and minutes 46–59 in
            // full, and hour 11 gets minutes 0–9 in full and minute 10 up to second 14. When the
            // end hour is before the start hour, the loop does not run and nothing is marked.
            DataMan.Structs.VNP_RES_TIMEZONE_INFO timeZoneInfo = systemInfo.timezoneInfomation;

            for (int hourIndex = localStartTime.Hour; hourIndex <= localEndTime.Hour; hourIndex++)
            {
                if ((localStartTime.Hour != localEndTime.Hour) && (hourIndex != localStartTime.Hour) && (hourIndex != localEndTime.Hour)) // 08:00:00 ~ 10:00:00, 09 case
                {
                    for (int minIndex = 0; minIndex < 60; minIndex++)
                    {
                        for (int secIndex = 0; secIndex < 60; secIndex++)
                        {
                            TimelineTable[hourIndex, minIndex, secIndex] = 1;
                        }
                    }
                }
                else if ((localStartTime.Hour != localEndTime.Hour) && (hourIndex == localStartTime.Hour)) // 處理09:xx ~ 10:xx case, 09為開始時間
                {
                    for (int minIndex = localStartTime.Minute; minIndex < 60; minIndex++)
                    {
                        if (minIndex != localStartTime.Minute)// 10:10 ~ 11:15 case
                        {
                            for (int secIndex = 0; secIndex < 60; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                        else if (minIndex == localStartTime.Minute)// 10:45:15 ~ 11:10:14 case
                        {
                            for (int secIndex = localStartTime.Second; secIndex < 60; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                    }
                }
                else if ((localStartTime.Hour != localEndTime.Hour) && (hourIndex == localEndTime.Hour))// 處理11:xx ~ 13:xx case, 13為結束時間
                {
                    for (int minIndex = 0; minIndex <= localEndTime.Minute; minIndex++)
                    {
                        if (minIndex != localEndTime.Minute)//11:00:45 ~ 13:10:10 case
                        {
                            for (int secIndex = 0; secIndex < 60; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                        else if (minIndex == localEndTime.Minute)//11:10:45 ~ 13:10:10 case
                        {
                            for (int secIndex = 0; secIndex <= localEndTime.Second; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                    }
                }
                else if (((localStartTime.Hour == localEndTime.Hour)))// 11:xx ~ 11:xx
                {
                    // Within one hour, 11:15:45 to 11:18:15 marks minute 15 from second 45,
                    // minutes 16 and 17 in full, and minute 18 up to second 15. When both ends
                    // share the minute, only the seconds from start to end are marked.
                    for (int minIndex = localStartTime.Minute; minIndex <= localEndTime.Minute; minIndex++)
                    {
                        if ((localStartTime.Minute != localEndTime.Minute) && (minIndex != localStartTime.Minute) && (minIndex != localEndTime.Minute))//11:15:45 ~ 11:18:15 case
                        {
                            for (int secIndex = 0; secIndex < 60; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                        else if ((localStartTime.Minute != localEndTime.Minute) && (minIndex == localStartTime.Minute))
                        {
                            for (int secIndex = localStartTime.Second; secIndex < 60; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                        else if ((localStartTime.Minute != localEndTime.Minute) && (minIndex == localEndTime.Minute))
                        {
                            for (int secIndex = 0; secIndex <= localEndTime.Second; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                        else
                        {
                            for (int secIndex = localStartTime.Second; secIndex <= localEndTime.Second; secIndex++)
                            {
                                TimelineTable[hourIndex, minIndex, secIndex] = 1;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Get Timeline From Timeline Table
        /// </summary>
        /// <param name="TimelineTableDSTOff"></param>
        /// <param name="TimelineTableDSTOn"></param>
        /// <param name="today"></param>
        /// <param name="currentTimeline"></param>
        private void GetTimelineFromTable(int[, ,] TimelineTableDSTOff, int[, ,] TimelineTableDSTOn, DateTime today, ref List<object[]> currentTimeline)
        {
            // The standard-time table is scanned first, so its runs come before the DST runs in
            // the list regardless of clock time.
            GetTimelineFromCertainTable(TimelineTableDSTOff, today, false, ref currentTimeline);
            GetTimelineFromCertainTable(TimelineTableDSTOn, today, true, ref currentTimeline);
        }

        /// <summary>
        /// Get Timeline From Table with certrain DST conditions
        /// </summary>
        /// <param name="TimelineTable"></param>
        /// <param name="today"></param>
        /// <param name="IsDST"></param>
        /// <param name="currentTimeline"></param>
        private void GetTimelineFromCertainTable(int[, ,] TimelineTable, DateTime today, bool IsDST, ref List<object[]> currentTimeline)
        {
            // Scans the table second by second. A run opens at the first set cell and closes one
            // second before the next clear cell, or at 23:59:59 if it is still open there. Cells
            // 04:00:12 and 04:00:13 set with 04:00:14 clear give a run from 04:00:12 to 04:00:13.
            bool hasStartTime = false;
            DateTime beginTime = new DateTime(today.Year, today.Month, today.Day);
            DateTime endTime = new DateTime(today.Year, today.Month, today.Day);
            int recordStatus = 0;
            for (int hr = 0; hr < 24; hr++) // 4
            {
                for (int min = 0; min < 60; min++) // 4:00
                {
                    for (int sec = 0; sec < 60; sec++) // 4:00:00
                    {
                        // 4:00:12 ==> 1
                        // 4:00:13 ==> 1
                        // 4:00:14 ==> 0
                        // 紀錄原本value
                        if ((TimelineTable[hr, min, sec] != 0) && (recordStatus == 0))// start time
                        {
                            // beginTime starts at midnight of today and is advanced by the cell's
                            // hour, minute and second.
                            recordStatus = TimelineTable[hr, min, sec];
                            hasStartTime = true;
                            beginTime = beginTime.AddHours(hr);
                            beginTime = beginTime.AddMinutes(min);
                            beginTime = beginTime.AddSeconds(sec);
                        }
                        else if ((recordStatus != 0) && (hasStartTime == true)) // end time and mid time
                        {
                            if (TimelineTable[hr, min, sec] == 0)
                            {
                                endTime = endTime.AddHours(hr);
                                endTime = endTime.AddMinutes(min);
                                // Subtracting one second can borrow from the minute and hour. A
                                // clear cell at 05:00:00 applies AddHours(5), AddMinutes(0) and
                                // AddSeconds(-1), so the run ends at 04:59:59.
                                endTime = endTime.AddSeconds(sec - 1);

                                AddTimeLine(ref currentTimeline, beginTime, endTime, IsDST, IsDST);

                                recordStatus = 0;
                                hasStartTime = false;
                                // Both times go back to midnight so that the next run is again
                                // measured from the start of the day.
                                beginTime = new DateTime(today.Year, today.Month, today.Day);
                                endTime = new DateTime(today.Year, today.Month, today.Day);
                            }
                            // 23:59:59
                            else if (((hr == 23) && (min == 59) && (sec == 59)) && (TimelineTable[hr, min, sec] != 0))
                            {
                                // A run still open at the last cell of the day closes there, so a
                                // run that reaches midnight is still added.
                                endTime = endTime.AddHours(hr);
                                endTime = endTime.AddMinutes(min);
                                endTime = endTime.AddSeconds(sec);

                                AddTimeLine(ref currentTimeline, beginTime, endTime, IsDST, IsDST);

                                recordStatus = 0;
                                hasStartTime = false;
                                beginTime = new DateTime(today.Year, today.Month, today.Day);
                                endTime = new DateTime(today.Year, today.Month, today.Day);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Both DST slots take the flag of the table the run came from. Slot 4 is left null, unlike
        /// the entries built by SetRecordTimeLineList.
        /// </summary>
        private void AddTimeLine(ref List<object[]> currentTimeline, DateTime StartTime, DateTime EndTime, bool isStartTimeDST, bool isEndTimeDST)
        {
            object[] eachTimeLine = new object[5];

            eachTimeLine[0] = StartTime;
            eachTimeLine[1] = isStartTimeDST;
            eachTimeLine[2] = EndTime;
            eachTimeLine[3] = isEndTimeDST;

            currentTimeline.Add(eachTimeLine);
        }
        #endregion
        #endregion

        #region Utility function
        /* -----------------------------------------------------------
         * 避免相同的WaitForManualResetEvent在等候10秒內的時間
         * 就離開此函式，例如Play後，隨時都會發Timeout的問題，但程式可出錯
         * ------------------------------------------------------------
         */
        private void WaitForManualResetEvent(ManualResetEvent manualResetEvent, int waitTime)
        {
            // WaitOne returns false after waitTime milliseconds without a signal. The timeout is
            // only logged, so callers carry on and must judge success by the result field the
            // response would have filled.
            if (!manualResetEvent.WaitOne(waitTime))
            {
                Utility.Utility.printDebugMsg(1, string.Format("[{0}] TimeOut", manualResetEvent));
            }
        }

        private void dm_Event(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            // MediaReadyEvent releases the default constructor's final wait. Every event,
            // including that one, is then passed on to OnEvent subscribers.
            if (e.EventCode == DataMan.Enumerations.EventCode.MediaReadyEvent)
                manualResetEventToMediaReady.Set();
            if (OnEvent != null)
                OnEvent(e);
        }

        /// <summary>
        /// Raised from dm_Event with the DataMan event arguments for each device event this session
        /// receives.
        /// </summary>
        public event CGIServer.Struct.OnEventHandler OnEvent;

        #endregion
    }
}

/*
 * Serves a text-based CGI interface over ASP.NET: each request is checked against HTTP Digest
 * credentials, its query string is turned into a command, and the answer is written as plain lines
 * such as "key:value", "key = value", comma rows, "OK" or "NG". Page_Load drives the path
 * Initialize → AuthenticateCheck → CGICommandToRequest (which uses GetCMDType) → ResponseProcess,
 * or sends a 401 challenge instead. All device data comes from one static SessionInfo shared by
 * every request. A static table of mobile sessions, trimmed by a ten-minute timer, and a static
 * user-to-password cache also outlive single requests. The query dictionary must be built before
 * GetCMDType runs, and the shared session must exist before passwords can be looked up.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CGIServer
{
    /// <summary>
    /// ASP.NET creates a new page object per request, so instance fields such as _queryDictionary
    /// hold only that request's data. The static fields below are shared by all requests in the
    /// application domain.
    /// </summary>
    public class CGIHandle : System.Web.UI.Page
    {
        /// <summary>
        /// MAX Channel 
        /// </summary>
        const int MAXCHANNEL = 64;
        /// <summary>
        /// Session Check Timer
        /// </summary>
        const int CHECK_INTERVAL = 600000; //600s

        /// <summary>
        /// QueryDictionary
        /// </summary>
        private Struct.QueryDictionary _queryDictionary = null;
        /// <summary>
        /// Mobile sessions registered by MOBILESESSION_ADD, keyed by the session id the new
        /// SessionInfo reports. Every add, remove and timer sweep in this class locks on this
        /// dictionary itself. Entries leave through MOBILESESSION_DEL, or through the timer once
        /// they are more than two hours old.
        /// </summary>
        private static Dictionary<uint, Struct.SessionConnectionInfo> _sessionList = new Dictionary<uint, Struct.SessionConnectionInfo>();
        /// <summary>
        /// Single device session used for every view, search and PTZ command and for password
        /// lookups. It starts null; Initialize creates it on the first request and replaces it
        /// whenever it is found disconnected or unauthenticated.
        /// </summary>
        private static Session.SessionInfo _defaultSessionInfo = null;

        /// <summary>
        /// User Login Info
        /// </summary>
        private static Dictionary<string, string> _userLoginInfo = new Dictionary<string, string>();

        /// <summary>
        /// Session Check Timer
        /// </summary>
        private static System.Threading.Timer sessionCheckTimer = null;
        
        /// <summary>
        /// Entry point for each request. Initialize runs before the credential check because
        /// checking a Digest response needs the user's password, which GetUserPassword can only
        /// fetch through _defaultSessionInfo. A request without a valid Digest Authorization header
        /// gets only the 401 challenge and never reaches command parsing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.Utility.printDebugMsg(string.Format("#### Page_Load()::Query String = {0}", Request.Url.OriginalString));
            // If session creation fails here, "NG" is already in the response but the request
            // still continues. ResponseProcess stops only on a null session, and MOBILESESSION_ADD
            // clears the buffer before writing its own answer.
            Initialize();

            ///Is exist Authorisation Header?
            if (AuthenticateCheck(Request))
            {
                //Command -> CGI Request Obj
                Struct.CGIRequestObj cgiRequestObj = new Struct.CGIRequestObj();
                // Passed by ref, but only its fields are filled; the object was created just
                // above, so ResponseProcess never receives null from this path.
                CGICommandToRequest(ref cgiRequestObj);

                //Response Proces
                ResponseProcess(cgiRequestObj);
            }
            else
            {
                // Only the challenge header and the 401 status are set; no body is written.
                Unauthorized();
            }
        }

        /// <summary>
        /// Initialize function
        /// </summary>
        private void Initialize()
        {
            // A null shared session means this is the first request since the application started,
            // so only this branch starts the expiry timer. The else branch below only replaces a
            // broken session and never creates a second timer.
            if (_defaultSessionInfo == null)
            {
                // The callback touches only static state, so it behaves the same whichever page
                // object created the timer.
                sessionCheckTimer = new System.Threading.Timer(sessionCheckTimer_Elapsed);

                // Change(600000, 600000) makes the first sweep fire ten minutes from now and each
                // later one every ten minutes; without this call the timer never fires.
                sessionCheckTimer.Change(CHECK_INTERVAL, CHECK_INTERVAL);

                _defaultSessionInfo = new Session.SessionInfo();

                // Success needs both a connection and authentication; a session that connected but
                // failed authentication counts as failed. The object stays assigned either way, so
                // the next request takes the else branch and tries again.
                if (_defaultSessionInfo == null || _defaultSessionInfo._isConnect == false || _defaultSessionInfo._isAuthenticate == false)
                {
                    Utility.Utility.printDebugMsg(string.Format("Initialize()::Error - Session creation is failed"));
                    Response.Write("NG\r\n");
                }
                else
                {
                    // The handler is attached only to a working session, so only a session that
                    // passed both checks can clear the password cache.
                    _defaultSessionInfo.OnEvent += new Struct.OnEventHandler(sessionInfo_OnEvent);
                    Utility.Utility.printDebugMsg(string.Format("Initialize()::Session creation is complete"));
                }
            }
            else
            {
                // Checked on every request, so a session that dropped since the last request is
                // rebuilt before this request uses it.
                if (_defaultSessionInfo._isConnect == true && _defaultSessionInfo._isAuthenticate == true)
                {
                    Utility.Utility.printDebugMsg(string.Format("Initialize()::defaultSession is exist already"));
                }
                else
                {
                    // The replacement goes through the same connected-and-authenticated check as
                    // the first creation.
                    _defaultSessionInfo = new Session.SessionInfo();

                    if (_defaultSessionInfo == null || _defaultSessionInfo._isConnect == false || _defaultSessionInfo._isAuthenticate == false)
                    {
                        Utility.Utility.printDebugMsg(string.Format("Initialize()::Error - Session recreation is failed"));
                        Response.Write("NG\r\n");
                    }
                    else
                    {
                        _defaultSessionInfo.OnEvent += new Struct.OnEventHandler(sessionInfo_OnEvent);
                        Utility.Utility.printDebugMsg(string.Format("Initialize()::Session recreation is complete"));
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to events raised by the shared session. Only DefaultSessionClose is handled: when
        /// the first packet in the event data is VNP_NETWORK_CLIENT_CLOSE, the password cache is
        /// emptied. The next GetUserPassword call for any user then goes back to the session
        /// instead of returning a cached value.
        /// </summary>
        private void sessionInfo_OnEvent(DataMan.EventArgs.DeviceEventArgs e)
        {
            DataMan.Enumerations.EventCode code = e.EventCode;

            switch (code)
            {
                case DataMan.Enumerations.EventCode.DefaultSessionClose:
                    {
                        // The event data is read as a list of packets, and only the first
                        // element's type is inspected.
                        List<DataMan.Structs.VNP_BASE_UNIT> packets = e.Data as List<DataMan.Structs.VNP_BASE_UNIT>;
                        if (packets[0].type == (int)DataMan.Enumerations.VNPE_WINMSG_TYPE.VNP_NETWORK_CLIENT_CLOSE)
                        {
                            //VNP_NETWORK_CLIENT_CLOSE (Own session close)
                            _userLoginInfo.Clear();
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Session Check Timer Elapsed..
        /// </summary>
        /// <param name="sender"></param>
        private void sessionCheckTimer_Elapsed(object sender)
        {
            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Session deletion is null"));

            // The timer callback runs on a thread-pool thread, possibly while requests are being
            // handled, which is why it takes the same lock as the add and delete paths.
            try
            {
                //Session Connection(CGI) -> clear..
                lock (_sessionList)
                {
                    if (_sessionList != null && _sessionList.Count > 0)
                    {
                        // The values are copied into a new list first, because removing from a
                        // Dictionary while enumerating it directly throws
                        // InvalidOperationException.
                        foreach (Struct.SessionConnectionInfo eachContext in new List<Struct.SessionConnectionInfo>(_sessionList.Values))
                        {
                            // An entry expires when creationTime plus two hours is earlier than
                            // now. Example: created at 09:00, the limit is 11:00, so a sweep at
                            // 11:05 removes it and one at 10:55 keeps it. With a ten-minute sweep,
                            // an entry can live up to about two hours and ten minutes.
                            if (eachContext.creationTime.AddHours(2.0).CompareTo(DateTime.Now) < 0) // 2 Hour
                            {
                                _sessionList.Remove(eachContext.sessionKey);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed here; an exception escaping a thread-pool
                // timer callback would otherwise be unhandled.
                Utility.Utility.printDebugMsg(string.Format("sessionCheckTimer_Elapsed()::Error - {0}", ex.ToString()));
            }
        }
        
        /// <summary>
        /// Authenticate Check Function..
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private bool AuthenticateCheck(HttpRequest request)
        {
            //Http Header - Authenticate
            string authenticate = request.ServerVariables["HTTP_AUTHORIZATION"];

            //Is exist Authorisation Header?
            if (authenticate != null && authenticate.StartsWith("Digest ", StringComparison.InvariantCultureIgnoreCase))
            {
                // The scheme name is matched case-insensitively, so "digest " also passes. Basic
                // credentials or a missing header are rejected without parsing. The result is
                // exactly IsAuthenticateOK's answer.
                if (IsAuthenticateOK(request.HttpMethod, authenticate))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// CGI Command To Request Objcet
        /// </summary>
        /// <param name="requestObj"></param>
        private void CGICommandToRequest(ref Struct.CGIRequestObj requestObj)
        {
            // Must run before GetCMDType, which reads this field. The dictionary is rebuilt from
            // the raw query string on every request, so no values carry over from an earlier
            // request.
            _queryDictionary = new Struct.QueryDictionary(Request.QueryString.ToString());

            Enumerations.CGIE_CMD_TYPE cmdType = GetCMDType();
            System.Diagnostics.Debug.WriteLine(string.Format("CGICommandToRequest::GetCMDType = {0}", cmdType.ToString()));
            // Each case copies only the query values its command needs. Fields belonging to other
            // commands keep their defaults, which ResponseProcess relies on when it checks for
            // null or zero.
            switch (cmdType)
            {
                case Enumerations.CGIE_CMD_TYPE.MOBILESESSION_ADD:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.MOBILESESSION_ADD;
                        // The id and key become the login pair for the per-login SessionInfo in
                        // ResponseProcess, and are also used to find an existing mobile-session
                        // entry.
                        requestObj.m_sID = _queryDictionary.GetValue("id");
                        requestObj.m_sKey = _queryDictionary.GetValue("key");
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.MOBILESESSION_DEL:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.MOBILESESSION_DEL;
                        // Kept as text here; ResponseProcess converts it to a uint session key.
                        requestObj.m_sSID = _queryDictionary.GetValue("sid");
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.CAMERA_VIEW:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.CAMERA_VIEW;
                        // Either a channel index such as "0" or the word "all"; ResponseProcess
                        // decides which form it is.
                        requestObj.m_sChannel = _queryDictionary.GetValue("ch");
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.PROFILE_VIEW:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.PROFILE_VIEW;
                        requestObj.m_sChannel = _queryDictionary.GetValue("ch");
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.PTZ_CONTROL:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.PTZ_CONTROL;
                        requestObj.m_sChannel = _queryDictionary.GetValue("ch");

                        // Only one of move, zoom or focus is used, in that order of priority; for
                        // example, a query with both move=up and zoom=in is treated as a move. The
                        // matching second parameter (move2, zoom2 or focus2) can add a second
                        // direction to the same command.
                        if (_queryDictionary.IsExist("move"))
                        {
                            requestObj.m_nPTZComand = GetPTZCommand(_queryDictionary.GetValue("move"), _queryDictionary.GetValue("move2"));
                        }
                        else if (_queryDictionary.IsExist("zoom"))
                        {
                            requestObj.m_nPTZComand = GetPTZCommand(_queryDictionary.GetValue("zoom"), _queryDictionary.GetValue("zoom2"));
                        }
                        else if (_queryDictionary.IsExist("focus"))
                        {
                            requestObj.m_nPTZComand = GetPTZCommand(_queryDictionary.GetValue("focus"), _queryDictionary.GetValue("focus2"));
                        }

                        if (_queryDictionary.IsExist("speed"))
                        {
                            requestObj.m_nSpeed = DataMan.Utility.ObjectByteArrayConverter.ToInt32(_queryDictionary.GetValue("speed"));
                        }
                        else
                        {
                            // Used when the query has no speed parameter; an explicit speed is
                            // passed through without any range check here.
                            requestObj.m_nSpeed = 50; // Default 50..
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.CALENDAR_SEARCH:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.CALENDAR_SEARCH;
                        requestObj.m_sChannel = _queryDictionary.GetValue("ch");
                        // GetCMDType returns CALENDAR_SEARCH only when year and mon are present.
                        // Convert.ToInt32 throws FormatException on non-numeric text, and the
                        // range checks happen later in ResponseProcess.
                        requestObj.m_nYear = Convert.ToInt32(_queryDictionary.GetValue("year"));
                        requestObj.m_nMon = Convert.ToInt32(_queryDictionary.GetValue("mon"));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.OVERLAP_COUNT:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.OVERLAP_COUNT;
                        requestObj.m_sDate = _queryDictionary.GetValue("date");
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH1:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH1;
                        requestObj.m_sChannel = _queryDictionary.GetValue("ch");
                        requestObj.m_sDate = _queryDictionary.GetValue("date");
                        requestObj.m_sStime = _queryDictionary.GetValue("stime");
                        requestObj.m_sEtime = _queryDictionary.GetValue("etime");
                        // GetCMDType does not require overlap. Convert.ToInt32 turns a null string
                        // into 0 and throws FormatException on non-numeric text.
                        requestObj.m_nOverlap = Convert.ToInt32(_queryDictionary.GetValue("overlap"));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH2:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH2;
                        requestObj.m_sChannel = _queryDictionary.GetValue("ch");
                        requestObj.m_sDate = _queryDictionary.GetValue("date");
                        requestObj.m_sStime = _queryDictionary.GetValue("stime");
                        requestObj.m_sEtime = _queryDictionary.GetValue("etime");
                        // Collects the same parameters as TIMELINE_SEARCH1; the two commands
                        // differ only in the flag set on the shared session and in the row format
                        // written back.
                        requestObj.m_nOverlap = Convert.ToInt32(_queryDictionary.GetValue("overlap"));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.SYSTEM_INFO_VIEW:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.SYSTEM_INFO_VIEW;
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.ADMIN_INFO_VIEW:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.ADMIN_INFO_VIEW;
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.USER_INFO_VIEW:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.USER_INFO_VIEW;
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.GROUP_INFO_VIEW:
                    {
                        // The group index travels in m_nChannel. A value of -1 means no index was
                        // given, and ResponseProcess then lists every group.
                        if (_queryDictionary.IsExist("index"))
                            requestObj.m_nChannel = DataMan.Utility.ObjectByteArrayConverter.ToInt32(_queryDictionary.GetValue("index"));
                        else
                            requestObj.m_nChannel = -1;

                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.GROUP_INFO_VIEW;
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.ACCESS_INFO_VIEW:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.ACCESS_INFO_VIEW;
                    }
                    break;
                // Anything GetCMDType could not classify ends here as UNDEFINE, including a
                // request whose classification threw.
                case Enumerations.CGIE_CMD_TYPE.UNDEFINE:
                default:
                    {
                        requestObj.m_nCommand = Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    break;
            }
        }

        /// <summary>
        /// Response Process..
        /// </summary>
        /// <param name="requestObj"></param>
        private void ResponseProcess(Struct.CGIRequestObj requestObj)
        {
            // Writes the answer for one parsed command. Every branch either writes its data lines
            // or "NG\r\n" and logs the outcome; early returns skip the remaining work. Most
            // branches read from the shared _defaultSessionInfo, so this null check guards them
            // all, but a session that exists while disconnected passes it.
            if (requestObj == null)
            {
                Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - requestObj is null"));
                Response.Write("NG\r\n");
                return;
            }

            if (_defaultSessionInfo == null)
            {
                Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - _defaultSessionInfo is null"));
                Response.Write("NG\r\n");
                return;
            }

            switch (requestObj.m_nCommand)
            {
                case Enumerations.CGIE_CMD_TYPE.MOBILESESSION_ADD:
                    {
                        // A separate SessionInfo is opened with the caller's id and key, so this
                        // login is checked against the device with those credentials rather than
                        // the shared session's. It is disposed after the answer is written.
                        Session.SessionInfo sessionInfo = new Session.SessionInfo(requestObj.m_sID, requestObj.m_sKey);

                        // Looks for an entry with the same id and key, so a repeated login with an
                        // identical pair reuses the first entry and its session key instead of
                        // adding another.
                        Struct.SessionConnectionInfo sessionConnInfo = GetExisteSessionConnectionInfo(requestObj.m_sID, requestObj.m_sKey);

                        if (sessionConnInfo == null)
                        {
                            // A new entry is added only when the login authenticated; its key is
                            // the session id the new SessionInfo reports.
                            if (sessionInfo._isAuthenticate)
                            {
                                sessionConnInfo = new Struct.SessionConnectionInfo();
                                sessionConnInfo.id = requestObj.m_sID;
                                sessionConnInfo.uniqueKey = requestObj.m_sKey;
                                sessionConnInfo.sessionKey = sessionInfo._sid;

                                lock (_sessionList)
                                {
                                    _sessionList.Add(sessionInfo._sid, sessionConnInfo);
                                }
                            }
                        }

                        // Past this check the login authenticated, so sessionConnInfo is non-null:
                        // either it was found above or it was just created and added.
                        if(sessionInfo == null || sessionInfo._isConnect == false || sessionInfo._isAuthenticate == false)
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Session creation is failed"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }

                        // Clear discards anything already buffered for this response, such as an
                        // "NG" written by Initialize, so the client receives only this login
                        // block.
                        Response.Clear();
                        Response.Write(string.Format("id = {0}\r\n", sessionInfo.userInfo.userID));
                        Response.Write(string.Format("useable = 1\r\n"));
                        // live is formatted as exactly 16 lowercase hex digits ("x16"); for
                        // example, 255 is written as 00000000000000ff. search and backup are fixed
                        // to all bits set.
                        Response.Write(string.Format("live = {0}\r\n", sessionInfo.GetLiveAuth().ToString("x16")));
                        Response.Write(string.Format("search = ffffffffffffffff\r\n"));
                        Response.Write(string.Format("backup = ffffffffffffffff\r\n"));
                        Response.Write(string.Format("useable_session_count = 10\r\n"));
                        Response.Write(string.Format("useable_pb_count = 1\r\n"));
                        Response.Write(string.Format("useable_rtsp_pb_count = 1\r\n"));
                        Response.Write(string.Format("backup_count = 0\r\n"));
                        // The stored entry's key is sent, not the new SessionInfo's _sid, so a
                        // repeated login returns the key created by the first one.
                        Response.Write(string.Format("rnd_skey = {0}\r\n", sessionConnInfo.sessionKey)); //RANDON KEY = SessionKey(Server version compatibility)
                        Response.Write(string.Format("reason = 0\r\n"));
                        Response.Write(string.Format("is_login_ok = 1\r\n"));
                        // "x2" gives at least two lowercase hex digits; for example, 10 becomes
                        // "0a" and 300 becomes "12c".
                        Response.Write(string.Format("auth = {0}\r\n", sessionInfo.GetUserAllAuth(sessionInfo.userInfo.userID).ToString("x2")));
                        Response.Write(string.Format("is_net_user = 0\r\n"));
                        Response.Write(string.Format("close_user_session = 0\r\n"));
                        Response.Write(string.Format("is_session_on = 0\r\n"));
                        Response.Write(string.Format("is_setup_accessable = 1\r\n"));
                        Response.Write(string.Format("lang = 0\r\n"));

                        //Dispose
                        sessionInfo.Dispose();


                        Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.MOBILESESSION_DEL:
                    {
                        // Convert.ToUInt32 parses the sid text, so "12345" becomes 12345. A null
                        // string gives 0, and negative or non-numeric text throws.
                        uint sessionKey = System.Convert.ToUInt32(requestObj.m_sSID);

                        // When the key is absent, control leaves this block without returning and
                        // falls through to the NG lines after the closing brace.
                        if (_sessionList != null && _sessionList.ContainsKey(sessionKey))
                        {
                            lock (_sessionList)
                            {
                                _sessionList.Remove(sessionKey);
                            }

                            Response.Write("OK\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                            return;
                        }
                    }

                    // Reached only when the session key was not in the list.
                    Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Session deletion is null"));
                    Response.Write("NG\r\n");
                    Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                    break;
                case Enumerations.CGIE_CMD_TYPE.CAMERA_VIEW:
                    {
                        if (requestObj.m_sChannel == null || requestObj.m_sChannel.Equals(""))
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is not matched"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }

                        // The loops below index this array from 0 to MAXCHANNEL - 1, so it must
                        // have at least 64 slots. Null slots mark channels without camera info and
                        // are skipped.
                        object[] lstCameraInfoData = _defaultSessionInfo.GetCameraInfoList();

                        // "all" is matched case-insensitively. Channel numbers in the output are
                        // 1-based: slot 0 is written as ch1_... and slot 63 as ch64_....
                        if (requestObj.m_sChannel.Equals("all", StringComparison.OrdinalIgnoreCase))
                        {
                            Response.Write(string.Format("channel_count:{0}\r\n", _defaultSessionInfo.maxChannel));
                            // audio_count carries the same maxChannel value as channel_count.
                            Response.Write(string.Format("audio_count:{0}\r\n", _defaultSessionInfo.maxChannel));

                            for (int i = 0; i < MAXCHANNEL; i++)
                            {
                                if (lstCameraInfoData[i] == null)
                                    continue;

                                Response.Write(string.Format("ch{0}_name:{1}\r\n", i + 1, ((Struct.CameraInfo)lstCameraInfoData[i]).name));
                                Response.Write(string.Format("ch{0}_video:{1}\r\n", i + 1, (int)((Struct.CameraInfo)lstCameraInfoData[i]).video));
                                Response.Write(string.Format("ch{0}_audio:{1}\r\n", i + 1, (int)((Struct.CameraInfo)lstCameraInfoData[i]).audio));
                                Response.Write(string.Format("ch{0}_autoseq:0\r\n", i + 1));
                                Response.Write(string.Format("ch{0}_progressive:0\r\n", i + 1));
                            }

                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            // A specific channel is a 0-based index, so ch=2 writes lines named
                            // ch3_.... An index outside 0..63, or one pointing at an empty slot,
                            // gives NG.
                            int index = System.Convert.ToInt32(requestObj.m_sChannel);

                            if (index < 0 || index >= MAXCHANNEL || lstCameraInfoData[index] == null)
                            {
                                Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is wrong"));
                                Response.Write("NG\r\n");
                                Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                                return;
                            }

                            Response.Write(string.Format("channel_count:{0}\r\n", _defaultSessionInfo.maxChannel));
                            Response.Write(string.Format("audio_count:{0}\r\n", _defaultSessionInfo.maxChannel));
                            Response.Write(string.Format("ch{0}_name:{1}\r\n", index + 1, ((Struct.CameraInfo)lstCameraInfoData[index]).name));
                            Response.Write(string.Format("ch{0}_video:{1}\r\n", index + 1, (int)((Struct.CameraInfo)lstCameraInfoData[index]).video));
                            Response.Write(string.Format("ch{0}_audio:{1}\r\n", index + 1, (int)((Struct.CameraInfo)lstCameraInfoData[index]).audio));
                            Response.Write(string.Format("ch{0}_autoseq:0\r\n", index + 1));
                            Response.Write(string.Format("ch{0}_progressive:0\r\n", index + 1));

                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.PROFILE_VIEW:
                    {
                        if (requestObj.m_sChannel == null || requestObj.m_sChannel.Equals(""))
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is not matched"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }

                        // Same slot layout as the camera list: MAXCHANNEL entries, 0-based, with
                        // null for channels that have no profile.
                        object[] lstProfileInfoData = _defaultSessionInfo.GetProfileInfoList();

                        if (requestObj.m_sChannel.Equals("all", StringComparison.OrdinalIgnoreCase))
                        {
                            Response.Write(string.Format("channel_count:{0}\r\n", _defaultSessionInfo.maxChannel));

                            for (int i = 0; i < MAXCHANNEL; i++)
                            {
                                if (lstProfileInfoData[i] == null)
                                    continue;

                                // Unset fields are written with an empty value rather than
                                // omitted, so every listed channel yields the same six keys. In
                                // this loop a codec of UNDEFINE, a quality below 0, and a
                                // framerate or bitrate of 0 or less each print an empty value.
                                if (((Struct.ProfileInfo)lstProfileInfoData[i]).codec != Enumerations.CGIE_PROFILE_CODEC_TYPE.UNDEFINE)
                                    Response.Write(string.Format("ch{0}_codec:{1}\r\n", i + 1, (int)((Struct.ProfileInfo)lstProfileInfoData[i]).codec));
                                else
                                    Response.Write(string.Format("ch{0}_codec:\r\n", i + 1));

                                Response.Write(string.Format("ch{0}_resolution:{1}\r\n", i + 1, ((Struct.ProfileInfo)lstProfileInfoData[i]).resolution));

                                if (((Struct.ProfileInfo)lstProfileInfoData[i]).quality >= 0)
                                    Response.Write(string.Format("ch{0}_quality:{1}\r\n", i + 1, ((Struct.ProfileInfo)lstProfileInfoData[i]).quality));
                                else
                                    Response.Write(string.Format("ch{0}_quality:\r\n", i + 1));

                                Response.Write(string.Format("ch{0}_ptz:{1}\r\n", i + 1, (int)((Struct.ProfileInfo)lstProfileInfoData[i]).ptz));

                                if(((Struct.ProfileInfo)lstProfileInfoData[i]).framerate > 0)
                                    Response.Write(string.Format("ch{0}_framerate:{1}\r\n", i + 1, ((Struct.ProfileInfo)lstProfileInfoData[i]).framerate));
                                else
                                    Response.Write(string.Format("ch{0}_framerate:\r\n", i + 1));

                                if (((Struct.ProfileInfo)lstProfileInfoData[i]).bitrate > 0)
                                    Response.Write(string.Format("ch{0}_bitrate:{1}\r\n", i + 1, ((Struct.ProfileInfo)lstProfileInfoData[i]).bitrate));
                                else
                                    Response.Write(string.Format("ch{0}_bitrate:\r\n", i + 1));
                            }

                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            // Single-channel form: the index is 0-based and written back 1-based,
                            // as in CAMERA_VIEW.
                            int index = System.Convert.ToInt32(requestObj.m_sChannel);

                            if (index < 0 || index >= MAXCHANNEL || lstProfileInfoData[index] == null)
                            {
                                Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is wrong"));
                                Response.Write("NG\r\n");
                                Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                                return;
                            }

                            Response.Write(string.Format("channel_count:{0}\r\n", _defaultSessionInfo.maxChannel));

                            if (((Struct.ProfileInfo)lstProfileInfoData[index]).codec != Enumerations.CGIE_PROFILE_CODEC_TYPE.UNDEFINE)
                                Response.Write(string.Format("ch{0}_codec:{1}\r\n", index + 1, (int)((Struct.ProfileInfo)lstProfileInfoData[index]).codec));
                            else
                                Response.Write(string.Format("ch{0}_codec:\r\n", index + 1));

                            Response.Write(string.Format("ch{0}_resolution:{1}\r\n", index + 1, ((Struct.ProfileInfo)lstProfileInfoData[index]).resolution));

                            if(((Struct.ProfileInfo)lstProfileInfoData[index]).quality >= 0)
                                Response.Write(string.Format("ch{0}_quality:{1}\r\n", index + 1, ((Struct.ProfileInfo)lstProfileInfoData[index]).quality));
                            else
                                Response.Write(string.Format("ch{0}_quality:\r\n", index + 1));

                            Response.Write(string.Format("ch{0}_ptz:{1}\r\n", index + 1, (int)((Struct.ProfileInfo)lstProfileInfoData[index]).ptz));

                            if(((Struct.ProfileInfo)lstProfileInfoData[index]).framerate > 0)
                                Response.Write(string.Format("ch{0}_framerate:{1}\r\n", index + 1, ((Struct.ProfileInfo)lstProfileInfoData[index]).framerate));
                            else
                                Response.Write(string.Format("ch{0}_framerate:\r\n", index + 1));

                            // In this branch bitrate is written whenever it is 0 or more; only a
                            // negative value prints empty.
                            if(((Struct.ProfileInfo)lstProfileInfoData[index]).bitrate >= 0)
                                Response.Write(string.Format("ch{0}_bitrate:{1}\r\n", index + 1, ((Struct.ProfileInfo)lstProfileInfoData[index]).bitrate));
                            else
                                Response.Write(string.Format("ch{0}_bitrate:\r\n", index + 1));

                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.PTZ_CONTROL:
                    {
                        // A zero command means none of the keywords in GetPTZCommand matched; a
                        // missing ch is also rejected. Both are checked before the device is
                        // contacted.
                        if (requestObj.m_nPTZComand == 0 || requestObj.m_sChannel == null)
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is not matched"));
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            Response.Write("NG\r\n");
                            return;
                        }

                        bool ret = false;
                        // The channel text is converted with Convert.ToInt32 and passed to
                        // PTZControl together with the combined direction flags and the speed. The
                        // boolean result alone decides between OK and NG.
                        ret = _defaultSessionInfo.PTZControl(System.Convert.ToInt32(requestObj.m_sChannel), requestObj.m_nPTZComand, requestObj.m_nSpeed);

                        if (ret)
                        {
                            Response.ContentType = "text/plain";
                            Response.Write("OK\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - PTZ Control is failed"));
                            Response.ContentType = "text/plain";
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                        }
                        
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.CALENDAR_SEARCH:
                    {
                        // The year must be 1970 or later and the month 1 to 12, so year=0 or
                        // mon=13 gives NG. The channel is passed on as text and may be null here.
                        if (requestObj.m_nYear < 1970 || requestObj.m_nMon < 1 || requestObj.m_nMon > 12)
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is not matched"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }

                        // A null result is treated as a failed search.
                        byte[] lstSearchCalendar = _defaultSessionInfo.GetSearchCalendar(requestObj.m_nYear, requestObj.m_nMon, requestObj.m_sChannel);

                        if (lstSearchCalendar != null)
                        {
                            Response.Status = "200 OK";
                            Response.ContentType = "text/plain";
                            Response.Write("calendar=");
                            // Each byte is written as its decimal text with no separator and no
                            // line end, so bytes {0, 1, 12} produce "calendar=0112".
                            foreach (byte data in lstSearchCalendar)
                            {
                                Response.Write(data.ToString());
                            }

                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Search Calendar is failed"));
                            Response.ContentType = "text/plain";
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.OVERLAP_COUNT:
                    {
                        // Only an empty date is rejected here, because GetCMDType already required
                        // the date parameter to exist.
                        if (requestObj.m_sDate == "")
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is not matched"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }

                        // The count is unsigned. The values themselves are read afterwards from
                        // the session's _overlapTrack, indexed 0 to count - 1.
                        uint count = _defaultSessionInfo.GetOverlapCount(requestObj.m_sDate);

                        if (count >= 0)
                        {
                            Response.Write(string.Format("num={0}\r\n", count));
                            // Values are joined with commas, with no trailing comma and no line
                            // end; a count of 3 gives "num=3\r\n" followed by "a,b,c".
                            for (int i = 0; i < count; i++)
                            {
                                Response.Write(((DataMan.Structs.VNP_OVERLAP_TRACK)_defaultSessionInfo._overlapTrack).m_nTrackValue[i]);

                                if (i != (count - 1))
                                {
                                    Response.Write(",");
                                }
                            }

                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Getting Overlap count is failed"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH1:
                    {
                        if (requestObj.m_sChannel == null || requestObj.m_sDate == null || requestObj.m_sStime == null || requestObj.m_sEtime == null)
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is not matched"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }

                        // Set on the shared session before GetSearchTimeline to select the first
                        // timeline mode; TIMELINE_SEARCH2 sets it to true instead.
                        _defaultSessionInfo._isTimelineSearch2 = false;
                        Dictionary<int, List<object[]>> dicPlaytimeInfos = _defaultSessionInfo.GetSearchTimeline(requestObj.m_sChannel, requestObj.m_sDate, requestObj.m_sStime, requestObj.m_sEtime, requestObj.m_nOverlap);

                        if (dicPlaytimeInfos != null)
                        {
                            // The data rows are framed by an empty line before and after them.
                            Response.Write("\r\n"); // Default Value..
                            foreach (KeyValuePair<int, List<object[]>> dicPlaytimeInfo in dicPlaytimeInfos)
                            {
                                int channelId = dicPlaytimeInfo.Key;

                                List<object[]> lstPlaytimeInfoParam = dicPlaytimeInfo.Value;
                                // Negative channel keys and empty lists are skipped.
                                if (channelId >= 0 && lstPlaytimeInfoParam.Count > 0)
                                {
                                    foreach (object[] playtime in lstPlaytimeInfoParam)
                                    {
                                        // Each entry is an object array: [0] start time, [1]
                                        // start-continues flag, [2] end time, [3] end-continues
                                        // flag, [4] recording type. Shorter arrays are skipped.
                                        if (playtime.Length < 5)
                                            continue;

                                        DateTime dtStartTime = (DateTime)playtime[0];
                                        bool isContinueStart = (bool)playtime[1];
                                        DateTime dtEndTime = (DateTime)playtime[2];
                                        bool isContinueEnd = (bool)playtime[3];
                                        DataMan.Enumerations.VNPE_REC_TYPE type = (DataMan.Enumerations.VNPE_REC_TYPE)playtime[4];

                                        int Type = 0; /// 1~5..
                                        // Recording types map to codes 1 to 5: SHOCK_MOTION → 1,
                                        // SHOCK_ALARM → 2, ALARM → 3, MOTION → 4, DUAL → 5. SHOCK,
                                        // SHOCK_ALARM_MOTION and any other type stay 0.
                                        switch (type)
                                        {
                                            case DataMan.Enumerations.VNPE_REC_TYPE.VNPE_REC_DUAL:
                                                Type = 5; //Normal
                                                break;
                                            case DataMan.Enumerations.VNPE_REC_TYPE.VNPE_REC_SHOCK:
                                                break;
                                            case DataMan.Enumerations.VNPE_REC_TYPE.VNPE_REC_ALARM:
                                                Type = 3; //Sensor
                                                break;
                                            case DataMan.Enumerations.VNPE_REC_TYPE.VNPE_REC_MOTION:
                                                Type = 4; //motion - 4
                                                break;
                                            case DataMan.Enumerations.VNPE_REC_TYPE.VNPE_REC_SHOCK_MOTION:
                                                Type = 1; // motion or sensor
                                                break;
                                            case DataMan.Enumerations.VNPE_REC_TYPE.VNPE_REC_SHOCK_ALARM:
                                                Type = 2; // sensor and motion
                                                break;
                                            case DataMan.Enumerations.VNPE_REC_TYPE.VNPE_REC_SHOCK_ALARM_MOTION:
                                            default:
                                                break;
                                        }

                                        // One row per entry: channel, type code, start time as 14
                                        // digits (yyyyMMddHHmmss), 1 or 0 for the start flag, end
                                        // time in the same format, and 1 or 0 for the end flag.
                                        Response.Write(string.Format("{0},{1},{2},{3},{4},{5}\r\n", channelId, Type, dtStartTime.ToString("yyyyMMddHHmmss"), (isContinueStart ? 1 : 0), dtEndTime.ToString("yyyyMMddHHmmss"), (isContinueEnd ? 1 : 0)));
                                    }
                                }
                            }
                            Response.Write("\r\n"); // Default Value..

                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Timeline Search is failed"));
                            Response.ContentType = "text/plain";
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH2:
                    {
                        if (requestObj.m_sChannel == null || requestObj.m_sDate == null || requestObj.m_sStime == null || requestObj.m_sEtime == null)
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Parameter is not matched"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                            return;
                        }

                        // True selects the second timeline mode on the shared session before the
                        // search.
                        _defaultSessionInfo._isTimelineSearch2 = true;
                        Dictionary<int, List<object[]>> dicPlaytimeInfos = _defaultSessionInfo.GetSearchTimeline(requestObj.m_sChannel, requestObj.m_sDate, requestObj.m_sStime, requestObj.m_sEtime, requestObj.m_nOverlap);

                        if (dicPlaytimeInfos != null)
                        {
                            Response.Write("\r\n"); // Default Value..
                            foreach (KeyValuePair<int, List<object[]>> dicPlaytimeInfo in dicPlaytimeInfos)
                            {
                                int channelId = dicPlaytimeInfo.Key;

                                List<object[]> lstPlaytimeInfoParam = dicPlaytimeInfo.Value;
                                if (channelId >= 0 && lstPlaytimeInfoParam.Count > 0)
                                {
                                    foreach (object[] playtime in lstPlaytimeInfoParam)
                                    {
                                        if (playtime.Length < 5)
                                            continue;

                                        DateTime dtStartTime = (DateTime)playtime[0];
                                        bool isContinueStart = (bool)playtime[1];
                                        DateTime dtEndTime = (DateTime)playtime[2];
                                        bool isContinueEnd = (bool)playtime[3];

                                        // Same rows as TIMELINE_SEARCH1 without the type column,
                                        // so each row has five fields. The length check above
                                        // still requires playtime[4] to exist.
                                        Response.Write(string.Format("{0},{1},{2},{3},{4}\r\n", channelId, dtStartTime.ToString("yyyyMMddHHmmss"), (isContinueStart ? 1 : 0), dtEndTime.ToString("yyyyMMddHHmmss"), (isContinueEnd ? 1 : 0)));
                                    }
                                }
                            }
                            Response.Write("\r\n"); // Default Value..


                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Timeline Search is failed"));
                            Response.ContentType = "text/plain";
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.SYSTEM_INFO_VIEW:
                    {
                        // Both systemInfo and its timezone data must be present, since the gmt
                        // line below needs the timezone; otherwise the answer is NG.
                        if (_defaultSessionInfo.systemInfo != null && _defaultSessionInfo.systemInfo.timezoneInfomation != null)
                        {
                            Response.Write(string.Format("model_name:{0}\r\n", _defaultSessionInfo.systemInfo.modelName));
                            Response.Write(string.Format("live_ch_count:{0}\r\n", _defaultSessionInfo.systemInfo.liveChCount));

                            // A fixed list of playback speeds, not read from the device.
                            Response.Write(string.Format("pb_speed:-64,-32,-16,-8,-4,-2,-1,1,2,4,8,16,32,64\r\n"));

                            Response.Write(string.Format("version:{0}\r\n", _defaultSessionInfo.systemInfo.version));
                            Response.Write(string.Format("mac:{0}\r\n", _defaultSessionInfo.systemInfo.mac));

                            //CGI bear Ubroadcast off status
                            Response.Write(string.Format("broadcast:0\r\n"));

                            // The bias is divided by 60 and negated to get the hour offset, and
                            // the minutes are always written as 00. Example: bias -540 → -9 → 9 →
                            // "GMT+09:00"; bias 300 → 5 → -5 → "GMT-05:00", where ToString("00")
                            // supplies the minus sign. Integer division truncates toward zero, so
                            // -330 gives +05.
                            int bias = (int)_defaultSessionInfo.systemInfo.timezoneInfomation.bias / 60;
                            int gmtValue = bias * -1;
                            if (gmtValue < 0)
                            {
                                //Minus
                                Response.Write(string.Format("gmt:GMT{0}:00\r\n", gmtValue.ToString("00")));
                            }
                            else
                            {
                                //Plus
                                Response.Write(string.Format("gmt:GMT+{0}:00\r\n", gmtValue.ToString("00")));
                            }

                            if (_defaultSessionInfo.systemInfo.isDSTEnable)
                            {
                                Response.Write(string.Format("dst_enable:1\r\n"));

                                DataMan.Structs.VNP_RES_TIMEZONE_INFO timeInfo = _defaultSessionInfo.systemInfo.timezoneInfomation;

                                // Month and day are written one lower than stored, and all four
                                // fields are zero-padded to two digits. For example,
                                // daylight_month 3, daylight_day 2, dayOfweek 0 and hour 2 give
                                // "dst_start:02/01/00/02".
                                Response.Write(string.Format("dst_start:{0:00}/{1:00}/{2:00}/{3:00}\r\n", timeInfo.daylight_month-1, timeInfo.daylight_day-1, timeInfo.daylight_dayOfweek, timeInfo.daylight_hour));
                                Response.Write(string.Format("dst_end:{0:00}/{1:00}/{2:00}/{3:00}\r\n", timeInfo.standard_month-1, timeInfo.standard_day-1, timeInfo.standard_dayOfweek, timeInfo.standard_hour));
                            }
                            else
                            {
                                Response.Write(string.Format("dst_enable:0\r\n"));
                            }
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                        }
                        else
                        {
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - System info view is null"));
                            Response.Write("NG\r\n");
                            Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                        }
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.ADMIN_INFO_VIEW:
                    {
                        // A fixed answer; the device is not consulted.
                        Response.Write("id:admin\r\n");
                        Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.USER_INFO_VIEW:
                    {
                        // Writes one block of lines per user, with both name and id carrying
                        // userID.
                        foreach (Struct.UserInfo userInfo in _defaultSessionInfo.userInfoList)
                        {
                            Response.Write(string.Format("g_index:{0}\r\n", userInfo.groupIndex));
                            Response.Write(string.Format("use_viewer:1\r\n"));
                            Response.Write(string.Format("index:{0}\r\n", userInfo.index));
                            Response.Write(string.Format("name:{0}\r\n", userInfo.userID));
                            Response.Write(string.Format("id:{0}\r\n", userInfo.userID));
                            if (userInfo.userPassword != null)
                            {
                                Response.Write(string.Format("pass:{0}\r\n", userInfo.userPassword));
                                Response.Write(string.Format("cpass:{0}\r\n", userInfo.userPassword));
                            }
                            else
                            {
                                // A missing password is fetched through GetUserPassword and stored
                                // on the user object, so later USER_INFO_VIEW requests write it
                                // without another lookup. pass and cpass get the same value, which
                                // may be null.
                                userInfo.userPassword = GetUserPassword(userInfo.userID);
                                Response.Write(string.Format("pass:{0}\r\n", userInfo.userPassword));
                                Response.Write(string.Format("cpass:{0}\r\n", userInfo.userPassword));
                            }
                        }
                        Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.GROUP_INFO_VIEW:
                    {
                        // Called before usergroupInfoList is read by the loop below.
                        _defaultSessionInfo.processingGroupInfo(); //Processing Group Info.

                        foreach (Struct.UsergroupInfo groupInfo in _defaultSessionInfo.usergroupInfoList)
                        {
                            // When the query gives an index, only the group with that index is
                            // written; with -1, every group is written.
                            if (requestObj.m_nChannel >= 0 && requestObj.m_nChannel != groupInfo.index)
                                continue;

                            Response.Write(string.Format("index:{0}\r\n", groupInfo.index));
                            Response.Write(string.Format("name:{0}\r\n", groupInfo.name));
                            Response.Write(string.Format("live:{0}\r\n", (groupInfo.isExistLiveAuth ? 1 : 0)));
                            // Per-channel permissions are written as comma-separated 1/0 flags
                            // built by printInfoList.
                            Response.Write(string.Format("live_chs:{0}\r\n", printInfoList(groupInfo.lstLiveChsAuth)));
                            Response.Write(string.Format("search:{0}\r\n", (groupInfo.isExistSearchAuth ? 1 : 0)));
                            Response.Write(string.Format("search_chs:{0}\r\n", printInfoList(groupInfo.lstSearchAuth)));
                            Response.Write(string.Format("backup:{0}\r\n", (groupInfo.isExistBackupAuth ? 1 : 0)));
                            Response.Write(string.Format("backup_chs:{0}\r\n", printInfoList(groupInfo.lstBackupAuth)));
                            Response.Write(string.Format("bi_directional_audio:{0}\r\n", (groupInfo.isExistBiDirectionalAudioAuth ? 1 : 0)));
                            Response.Write(string.Format("record_lock:{0}\r\n", (groupInfo.isExistRecordLockAuth ? 1 : 0)));
                            Response.Write(string.Format("ptz:{0}\r\n", (groupInfo.isExistPTZAuth ? 1 : 0)));
                            Response.Write(string.Format("remote_alarm:{0}\r\n", (groupInfo.isExistRemoteAlarmAuth ? 1 : 0)));
                            Response.Write(string.Format("shutdown:{0}\r\n", (groupInfo.isExistShutdownAuth ? 1 : 0)));
                        }
                        Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.ACCESS_INFO_VIEW:
                    {
                        // Fixed flags, read neither from the device nor from the user's group.
                        Response.Write("live:1\r\n");
                        Response.Write("backup:1\r\n");
                        Response.Write("record_lock:0\r\n"); //All false..
                        Response.Write("search:1\r\n");
                        Response.Write("ptz:1\r\n");
                        Response.Write("remote_alarm:0\r\n"); //All false..
                        Response.Write("shutdown:0\r\n"); //All false..
                        Response.Write("all_network:0\r\n"); //All false..
                        Response.Write("webviewer:0\r\n"); //All false..
                        Response.Write("auto_logout:0\r\n"); //All false..
                        Response.Write("ID_manual_input:0\r\n"); //All false..
                        Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] OK", requestObj.m_nCommand));
                    }
                    break;
                case Enumerations.CGIE_CMD_TYPE.UNDEFINE:
                default:
                    // Also reached when GetCMDType caught an exception and returned UNDEFINE.
                    Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Error - Undefined Request"));
                    Response.Write("NG\r\n");
                    Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::response Done. [{0}] error", requestObj.m_nCommand));
                    break;
            }
        }

        /// <summary>
        /// is Authenticate OK
        /// </summary>
        /// <param name="command"></param>
        /// <param name="authorisationHeader"></param>
        /// <returns></returns>
        private bool IsAuthenticateOK(string command, string authorisationHeader)
        {
            // Checks a Digest Authorization header against the password known for its user. The
            // text after "Digest " is split on commas into name/value pairs: the key is the text
            // before the first '=', trimmed of spaces, and the value is everything after it with
            // surrounding double quotes removed. The request method (command) enters the digest
            // calculation, so the same header fails under a different HTTP method.
            Dictionary<string, string> authenticationMap = new Dictionary<string, string>();

            string authheader = authorisationHeader.Substring("Digest ".Length);
            string[] parts = authheader.Split(',');

            foreach (string part in parts)
            {
                string key = part.Split('=')[0].Trim();
                var value = part.Substring(part.IndexOf('=') + 1);
                // Trim removes only quote characters, so a space between '=' and the opening quote
                // stays in the value.
                string finalValue = value.Trim(new char[] { '"' });
                // A repeated parameter name makes Dictionary.Add throw ArgumentException. A part
                // with no '=' keeps the whole part as its value, because IndexOf returns -1 and
                // Substring(0) returns the whole string.
                authenticationMap.Add(key, finalValue);
            }

            // All five of username, realm, nonce, uri and response must be present; if any is
            // missing, the method returns false before any password lookup.
            if (authenticationMap.ContainsKey("username") && authenticationMap.ContainsKey("realm") && authenticationMap.ContainsKey("nonce") && authenticationMap.ContainsKey("uri") && authenticationMap.ContainsKey("response"))
            {
                string foundPassword = GetUserPassword(authenticationMap["username"]);

                if (foundPassword != null)
                {
                    // The first candidate digest is built only from username, password, realm,
                    // nonce, method and uri.
                    string response = Utility.RTSPManager.CreateDigestAuthEncodedText(authenticationMap["username"], foundPassword, authenticationMap["realm"], authenticationMap["nonce"], command, authenticationMap["uri"]);
                    string response2 = null;
                    // The second candidate is computed only when nc, cnonce and qop are all
                    // present. A match with either candidate is accepted, so clients with and
                    // without qop both pass.
                    if (authenticationMap.ContainsKey("nc") && authenticationMap.ContainsKey("cnonce") && authenticationMap.ContainsKey("qop"))
                        response2 = Utility.RTSPManager.CreateDigestAuthEncodedText2(authenticationMap["username"], foundPassword, authenticationMap["realm"], authenticationMap["nonce"], command, authenticationMap["uri"], authenticationMap["nc"], authenticationMap["cnonce"], authenticationMap["qop"]);

                    // string.Equals here is ordinal and case-sensitive.
                    if (response.Equals(authenticationMap["response"]) || (response2 != null && response2.Equals(authenticationMap["response"])))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Get User Password
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private string GetUserPassword(string userName)
        {
            // Reads through a static cache. A hit returns at once without touching the device
            // session. A miss asks _defaultSessionInfo.GetPasswd and caches only non-null results,
            // so an unknown user is looked up again on every request. sessionInfo_OnEvent empties
            // the cache when the shared session reports its own close.
            string password = null;
            if (_userLoginInfo.ContainsKey(userName))
            {
                return _userLoginInfo[userName];
            }
            else
            {
                // With no shared session there is nowhere to look the password up, so null is
                // returned and authentication fails.
                if (_defaultSessionInfo != null)
                {
                    password = _defaultSessionInfo.GetPasswd(userName);

                    if (password != null)
                    {
                        //Add Password List
                        _userLoginInfo.Add(userName, password);
                    }
                    return password;
                }
                return null;
            }
        }

        /// <summary>
        /// Unauthorized..
        /// 401
        /// </summary>
        private void Unauthorized()
        {
            // A fresh 32-character nonce is generated for every challenge.
            string randomOne = Utility.Utility.RandomString(32);
            // The challenge names MD5 and qop "auth", which matches the qop form handled in
            // IsAuthenticateOK.
            Response.AddHeader("WWW-Authenticate", string.Format("Digest realm=\"BribeNex ware\", nonce=\"{0}\", algorithm=MD5, qop=\"auth\"", randomOne));
            // The status string is set directly and no body is written, so the client receives an
            // empty 401.
            Response.Status = "401 Unauthorized";

            Utility.Utility.printDebugMsg("CGI command Unauthorized");
        }

        /// <summary>
        /// Get PTZ Command
        /// </summary>
        /// <param name="move"></param>
        /// <returns></returns>
        private Enumerations.CGIE_PTZ_TYPE GetPTZCommand(string move)
        {
            // Maps a single keyword to one PTZ flag, case-insensitively: up, down, right, left,
            // in, out or stop. Any other word, including near and far, yields 0.
            uint ptzCommand = 0;

            if (move.Equals("up", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_UP;
            else if (move.Equals("down", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_DOWN;
            else if (move.Equals("right", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_RIGHT;
            else if (move.Equals("left", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_LEFT;
            else if (move.Equals("in", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.ZOOM_IN;
            else if (move.Equals("out", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.ZOOM_OUT;
            else if (move.Equals("stop", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.STOP;

            return (Enumerations.CGIE_PTZ_TYPE)ptzCommand;
        }

        /// <summary>
        /// Get PTZ Command
        /// </summary>
        /// <param name="move"></param>
        /// <param name="move2"></param>
        /// <returns></returns>
        private Enumerations.CGIE_PTZ_TYPE GetPTZCommand(string move, string move2)
        {
            // Maps a keyword and an optional second keyword to PTZ flags and combines them with
            // bitwise OR; for example, move=up&move2=left yields PTZ_UP | PTZ_LEFT. Words match
            // case-insensitively and unknown words add nothing. If neither word is known the
            // result is 0, which ResponseProcess rejects.
            uint ptzCommand = 0;

            if (move.Equals("up", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_UP;
            else if (move.Equals("down", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_DOWN;
            else if (move.Equals("right", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_RIGHT;
            else if (move.Equals("left", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_LEFT;
            else if (move.Equals("in", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.ZOOM_IN;
            else if (move.Equals("out", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.ZOOM_OUT;
            else if (move.Equals("near", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.FOCUS_NEAR;
            else if (move.Equals("far", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.FOCUS_FAR;
            else if (move.Equals("stop", StringComparison.OrdinalIgnoreCase))
                ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.STOP;


            // A null second keyword adds nothing. Two keywords naming the same flag, such as up
            // and up, OR together into just that flag.
            if (move2 != null)
            {
                if (move2.Equals("up", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_UP;
                else if (move2.Equals("down", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_DOWN;
                else if (move2.Equals("right", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_RIGHT;
                else if (move2.Equals("left", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.PTZ_LEFT;
                else if (move2.Equals("in", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.ZOOM_IN;
                else if (move2.Equals("out", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.ZOOM_OUT;
                else if (move2.Equals("near", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.FOCUS_NEAR;
                else if (move2.Equals("far", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.FOCUS_FAR;
                else if (move2.Equals("stop", StringComparison.OrdinalIgnoreCase))
                    ptzCommand |= (uint)Enumerations.CGIE_PTZ_TYPE.STOP;
            }

            return (Enumerations.CGIE_PTZ_TYPE)ptzCommand;
        }

        /// <summary>
        /// Get Command Type..
        /// </summary>
        /// <returns></returns>
        private Enumerations.CGIE_CMD_TYPE GetCMDType()
        {
            // Classifies the request from its query string. When msubmenu is present it selects
            // the command, and action must match: "add" or "del" for mobilesession, "view"
            // elsewhere. Some commands also require date, time, year or month parameters. Without
            // msubmenu, a move, zoom or focus parameter makes it a PTZ command. Comparisons use
            // string.Equals, which is ordinal and case-sensitive, so "Camera" or "VIEW" falls to
            // UNDEFINE.
            try
            {
                // Requires _queryDictionary to have been built by CGICommandToRequest.
                string msubmenu = _queryDictionary.GetValue("msubmenu");
                string cgifile = _queryDictionary.GetValue("cgifile");

                //CGI to CMD
                if (msubmenu != null)
                {
                    // The id, key and sid values for mobilesession are read later by
                    // CGICommandToRequest; only the action is examined here.
                    if (msubmenu.Equals("mobilesession"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //action=add&id=admin&key=admin
                        if (action != null && action.Equals("add"))
                            return Enumerations.CGIE_CMD_TYPE.MOBILESESSION_ADD;
                        else if (action.Equals("del"))
                            return Enumerations.CGIE_CMD_TYPE.MOBILESESSION_DEL;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("camera"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //action=view&ch=all OR action=view&ch=0
                        if (action != null && action.Equals("view"))
                            return Enumerations.CGIE_CMD_TYPE.CAMERA_VIEW;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("profile"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //action=view&ch=all OR action=view&ch=0
                        if (action != null && action.Equals("view"))
                            return Enumerations.CGIE_CMD_TYPE.PROFILE_VIEW;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("calendar"))
                    {
                        // The calendar command is recognised only when both year and mon exist;
                        // their values are range-checked later in ResponseProcess.
                        string action = _queryDictionary.GetValue("action");
                        //&language=0&action=view&ch=0&year=2014&mon=6
                        if (action != null && action.Equals("view") && _queryDictionary.IsExist("year") && _queryDictionary.IsExist("mon"))
                            return Enumerations.CGIE_CMD_TYPE.CALENDAR_SEARCH;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("overlapcount"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //action=view&date=2014/06/02
                        if (action != null && action.Equals("view") && _queryDictionary.IsExist("date"))
                            return Enumerations.CGIE_CMD_TYPE.OVERLAP_COUNT;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("timeline"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        // timeline and timeline2 require the same parameters. ch and overlap are
                        // not checked here; ResponseProcess rejects a null ch later.
                        if (action != null && action.Equals("view") && _queryDictionary.IsExist("date") && _queryDictionary.IsExist("stime") && _queryDictionary.IsExist("etime"))
                            return Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH1;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("timeline2"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        if (action != null && action.Equals("view") && _queryDictionary.IsExist("date") && _queryDictionary.IsExist("stime") && _queryDictionary.IsExist("etime"))
                            return Enumerations.CGIE_CMD_TYPE.TIMELINE_SEARCH2;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("sysinfo"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //language=0&action=view
                        if (action != null && action.Equals("view"))
                            return Enumerations.CGIE_CMD_TYPE.SYSTEM_INFO_VIEW;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("admin"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //language=0&action=view
                        if (action != null && action.Equals("view"))
                            return Enumerations.CGIE_CMD_TYPE.ADMIN_INFO_VIEW;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("user"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //language=0&action=view
                        if (action != null && action.Equals("view"))
                            return Enumerations.CGIE_CMD_TYPE.USER_INFO_VIEW;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("group"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //language=0&action=view
                        if (action != null && action.Equals("view"))
                            return Enumerations.CGIE_CMD_TYPE.GROUP_INFO_VIEW;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                    else if (msubmenu.Equals("access"))
                    {
                        string action = _queryDictionary.GetValue("action");
                        //language=0&action=view
                        if (action != null && action.Equals("view"))
                            return Enumerations.CGIE_CMD_TYPE.ACCESS_INFO_VIEW;
                        else
                            return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
                    }
                }
                else
                {
                    //PTZ Control
                    string move = _queryDictionary.GetValue("move");
                    string zoom = _queryDictionary.GetValue("zoom");
                    string focus = _queryDictionary.GetValue("focus");
                    // Any one of the three parameters is enough; CGICommandToRequest decides which
                    // one is used.
                    if (move != null || zoom != null || focus != null)
                    {
                        return Enumerations.CGIE_CMD_TYPE.PTZ_CONTROL;
                    }
                }

                // Reached for an unknown msubmenu value, or for a query with neither msubmenu nor
                // a PTZ parameter.
                return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
            }
            catch (Exception ex)
            {
                // Any exception during classification writes "NG" and returns UNDEFINE. The
                // request then takes the UNDEFINE branches of CGICommandToRequest and
                // ResponseProcess.
                Utility.Utility.printDebugMsg(string.Format("ResponseProcess()::Exception - {0}", ex.ToString()));
                Response.Write("NG\r\n");
                return Enumerations.CGIE_CMD_TYPE.UNDEFINE;
            }
        }

        /// <summary>
        /// Get Existed Session Connection Info
        /// </summary>
        /// <param name="id"></param>
        /// <param name="uniqueKey"></param>
        /// <returns></returns>
        private Struct.SessionConnectionInfo GetExisteSessionConnectionInfo(string id, string uniqueKey)
        {
            //Find Exist
            foreach (Struct.SessionConnectionInfo eachContext in _sessionList.Values)
            {
                // A linear scan that returns the first entry whose id and uniqueKey both match
                // exactly (ordinal), or null when none match.
                if (eachContext.id.Equals(id) && eachContext.uniqueKey.Equals(uniqueKey))
                {
                    return eachContext;
                }
            }
            return null;
        }
        
        /// <summary>
        /// print Info List..
        /// </summary>
        /// <param name="lstChsAuth"></param>
        /// <returns></returns>
        private string printInfoList(bool[] lstChsAuth)
        {
            // Turns per-channel flags into "1" and "0" joined by commas: each flag appends "1," or
            // "0,", and the trailing comma is trimmed. For example, {true, false, true} builds
            // "1,0,1," and returns "1,0,1".
            string ret = null;
            foreach (bool isChannelAuth in lstChsAuth)
            {
                ret += isChannelAuth ? "1," : "0,";
            }

            return ret.Trim(',');
        }

        /// <summary>
        /// Get Http Header's Value
        /// </summary>
        /// <param name="parameterName"></param>
        /// <returns></returns>
        /// <example>
        /// Typical Request:
        /// DIGEST
        /// username="admin", realm="BribeNex ware", nonce="8MlIseYXc5rloAmZ",
        /// uri="/cgi-bin/CGIServer.cgi?cgifile=cam_cgi.cgi&cmd=sess&id=admin&key=%226007b80c0217cab830ef1192ddd5b57d%22",
        /// algorithm=MD5, qop="auth", nc=00000001, cnonce="2b8c3ffc4547c8c2", response="d71086647314b0c5b706b38e47e2db27"
        /// </example>
        private string GetHttpHeaderParameter(string parameterName)
        {
            // Parses the Authorization header the same way as IsAuthenticateOK and returns one
            // parameter's value, such as "nonce" or "username". The first seven characters, the
            // length of "Digest ", are dropped without checking them, and the indexer throws
            // KeyNotFoundException when the name is absent.
            Dictionary<string, string> authenticationMap = new Dictionary<string, string>();

            //Http Header - Authenticate
            string authorisationHeader = Request.ServerVariables["HTTP_AUTHORIZATION"];
            string authheader = authorisationHeader.Substring("Digest ".Length);

            string[] parts = authheader.Split(',');
            foreach (string part in parts)
            {
                string key = part.Split('=')[0].Trim();
                var value = part.Substring(part.IndexOf('=') + 1);
                string finalValue = value.Trim(new char[] { '"' });
                authenticationMap.Add(key, finalValue);
            }

            return authenticationMap[parameterName];
        }
    }//class CGIHandle : System.Web.UI.Page end..
}

/*
 * Connects the setup screens to one server group through a single shared MainSystem instance and
 * the DataMan client library. RegisterDataMan stores the DataMan object and starts a background
 * thread. While media is playing, that thread pulls video frames, measures their rate and feeds
 * tile 1 of StreamBuffers. Connect, the Dataman_* request methods and the many getters all go
 * through the stored DataMan object. Server notifications enter at dm_Event and dm_Response, which
 * turn object-type codes and response codes into UIEventArgs raised on UIEvent; the media-open
 * notice goes out on Mediaresponse. Per-tile frame state lives in one-slot arrays shared by the
 * decode thread, ClearStreamBuffer and _frameTimer_Tick.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan;
using DataMan.Enumerations;
using DataMan.Utility;

using DataMan.Diagnostics;

using DataMan.Structs;
using SETUP_UI.Common.Structs;
using SETUP_UI.Common;
using SETUP_UI.Common.Enums;


using DataMan.Network;

using DataMan.EventArgs;
using System.Windows.Browser;
using SETUP_UI.HardwareSetup;
using DataMan.WebServiceClient;



namespace SETUP_UI.Common.Main
{
    /// <summary>
    /// Holds the single DataMan connection state for the setup UI. It translates server traffic
    /// into UI events, turns UI requests into DataMan calls, and runs the video frame loop for one
    /// tile.
    /// </summary>
    public class MainSystem
    {
        #region 이벤트 선언부분
        /// <summary>
        /// Signature of UIEvent handlers. The sender is this instance, except for WaitStart and
        /// WaitEnd, which raise the event with a null sender.
        /// </summary>
        public delegate void UIEventSink(object sender, UIEventArgs e);

        public event UIEventSink UIEvent
        {
            add
            {
                // Lock-free subscribe: read the current handler chain, build a combined chain, and
                // let CompareExchange install it only if the field still holds what was read. If
                // another thread changed the field in between, CompareExchange returns that newer
                // chain, the references differ, and the loop retries from it. Concurrent
                // subscribers therefore cannot overwrite each other's additions.
                UIEventSink prevHandler = eh;
                UIEventSink newHandler;
                do
                {
                    newHandler = prevHandler;
                    UIEventSink comparand = (UIEventSink)System.Delegate.Combine(newHandler, value);
                    // CompareExchange returns the value it found in eh. That value equals
                    // newHandler exactly when the swap took place, which is what the loop
                    // condition tests.
                    prevHandler = System.Threading.Interlocked.CompareExchange<UIEventSink>(ref eh, comparand, newHandler);
                }
                while (object.ReferenceEquals(prevHandler, newHandler) == false);
            }
            remove
            {
                // Unsubscribe uses the same compare-and-swap retry as add. Delegate.Remove returns
                // the chain unchanged when value is not in it, so removing an unknown handler ends
                // after one successful swap.
                UIEventSink prevHandler = eh;
                UIEventSink newHandler;
                do
                {
                    newHandler = prevHandler;
                    UIEventSink comparand = (UIEventSink)System.Delegate.Remove(newHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<UIEventSink>(ref eh, comparand, newHandler);
                }
                while (object.ReferenceEquals(prevHandler, newHandler) == false);
            }
        }
        /// <summary>
        /// Backing field for UIEvent, null while nobody is subscribed. dm_Event, dm_Response and
        /// the helper methods invoke it directly rather than through the event.
        /// </summary>
        UIEventSink eh;

        /// <summary>
        /// Signature of Mediaresponse handlers. Within this class that event is raised only from
        /// MediaOpenOk.
        /// </summary>
        public delegate void MediaResponse(object sender, UIEventArgs e);

        /// <summary>
        /// Mediaresponse uses the same lock-free compare-and-swap subscription as UIEvent, over its
        /// own backing field.
        /// </summary>
        public event MediaResponse Mediaresponse
        {
            add
            {
                MediaResponse prevHandler = ei;
                MediaResponse newHandler;
                do
                {
                    newHandler = prevHandler;
                    MediaResponse comparand = (MediaResponse)System.Delegate.Combine(newHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<MediaResponse>(ref ei, comparand, newHandler);
                }
                while (object.ReferenceEquals(prevHandler, newHandler) == false);
            }
            remove
            {
                MediaResponse prevHandler = ei;
                MediaResponse newHandler;
                do
                {
                    newHandler = prevHandler;
                    MediaResponse comparand = (MediaResponse)System.Delegate.Remove(newHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange<MediaResponse>(ref ei, comparand, newHandler);
                }
                while (object.ReferenceEquals(prevHandler, newHandler) == false);
            }
        }
        /// <summary>
        /// Backing field for Mediaresponse. MediaOpenOk invokes it when the first frame of a newly
        /// opened stream arrives.
        /// </summary>
        MediaResponse ei;
        #endregion

        /// <summary>
        /// Fixed server-group id handed to DataMan as the group argument by the connect, query and
        /// request methods below, so every screen addresses the same group.
        /// </summary>
        public const int g_serverGroupID = 2;
        #region singleton

        /// <summary>
        /// Returns the shared instance. It is created on the first call through Nested.
        /// </summary>
        public static MainSystem Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// Holding the instance in a nested class defers construction until Instance() first
        /// touches Nested. The explicit static constructor keeps the type from being marked
        /// beforefieldinit, so the runtime runs the initializer at that first access and only once,
        /// even with concurrent callers.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }

            internal static readonly MainSystem instance = new MainSystem();
        }

        #endregion
        // DataMan object
		DataMan.DataMan dataman;
        /// <summary>
        /// Returns the stored DataMan object. This is null before RegisterDataMan and after
        /// UnregisterDataMan, so callers such as GetVideoInfo test it first.
        /// </summary>
        public DataMan.DataMan DataManObj
        {
            get
            {
                if (dataman == null)
                    return null;
                return dataman;
            }
        }
        /// <summary>
        /// Without DataMan this returns a new, empty VNP_NVR so bindings have an object to read.
        /// Otherwise it fetches the object with uid 9 in the group; the `as` cast yields null if
        /// that object is not a VNP_NVR.
        /// </summary>
        public VNP_NVR NVR
        {
            get
            {
                if (dataman == null)
                    return new VNP_NVR();

                return dataman.GetObject(g_serverGroupID, (byte)9) as VNP_NVR;
            }
        }

        /// <summary>
        /// Read-only view of maxChannel, the number of activation slots GetAllActivatedCameras
        /// walks.
        /// </summary>
        public int MaxChannel
        {
            get { return maxChannel; }
        }

        public uint _useruid;
        public int _userPermission;
        /// <summary>
        /// Upper bound of the slot loop in GetAllActivatedCameras. With the default of 0 that
        /// method returns an empty list.
        /// </summary>
        public int maxChannel;

        
		/// <summary>
		/// Copies of the arguments of the most recent Connect call. They are assigned only after
		/// dataman.Connect returns.
		/// </summary>
		private string _ip;
		private int _port;
		private string _id;
		private string _password;
        /// <summary>
        /// Becomes true whenever Connect is called with a nonzero abs argument, and false for abs
        /// 0.
        /// </summary>
        private bool _IsABSSetupAuth = false;
		/// <summary>
		/// Replaced by the list carried in the latest log-search response before LogViewData
		/// converts it for the UI.
		/// </summary>
		public List<VNP_LOG_ITEM> _logitems = new List<VNP_LOG_ITEM>();
      
        
        /// <summary>
        /// Server time-zone data stored by SetTimeZoneInfo. ConvertLogTimeTToDateTime reads it to
        /// turn log timestamps into local times.
        /// </summary>
        public VNP_RES_TIMEZONE_INFO _timezone_info;
		
		// instance member variables
		private byte _seektype;
		private uint _syncRequired;
		private sbyte _pspeed;
		private int _recIndex;
        

		// frame rate member variables
		private bool[] _prevFrameMode = new bool[1];
        /// <summary>
        /// Per-tile decode state, one slot per tile, indexed by tile id minus one. With arrays of
        /// length 1, only tile 1 has a slot. The decode thread updates these arrays, and
        /// ClearStreamBuffer resets the first-frame, codec and frame-count slots when a stream is
        /// opened or closed.
        /// </summary>
        private bool[] _NotSupportFrame = new bool[1];
		private bool[] _firstFrame = new bool[1];
		/// <summary>
		/// _fps holds the rate measured over the last SAMPLE_SIZE frames. _displayFps follows it
		/// smoothly and drives the I-frame-only decision in H264timer_Tick.
		/// </summary>
		private double[] _fps = new double[1];
		private double[] _displayFps = new double[1];
		/// <summary>
		/// Time of day at which the current frame-rate sampling window began. It is restarted by
		/// the first key frame after a clear and again at the end of each window.
		/// </summary>
		private TimeSpan[] _date = new TimeSpan[1];
		/// <summary>
		/// Frames counted in the current sampling window. It resets to 0 each time it reaches
		/// SAMPLE_SIZE.
		/// </summary>
		private int[] _counter = new int[1];
        /// <summary>
        /// Frames delivered since the last one-second window of _frameTimer_Tick, which copies the
        /// count into _disframerate and zeroes it.
        /// </summary>
        private int[] _fcounter = new int[1];
		/// <summary>
		/// Frames counted in the last window of more than 1000 ms. H264timer_Tick copies this value
		/// into each frame's bufferingFramerate.
		/// </summary>
		private double[] _disframerate = new double[1];
        private int[] _curCodectype = new int[1];
        /// <summary>
        /// Frames delivered since the last ClearStreamBuffer. When it becomes 1, MediaOpenOk
        /// announces the new stream.
        /// </summary>
        private int[] _Icount = new int[1];
        private int[] _nextFrame = new int[1];
        private int[] _lastFrameTime = new int[1];
        private int[,] _start_end = new int[1, 2];
        /// <summary>
        /// Hysteresis counter for I-frame-only mode. It climbs while the stream is fast and tall,
        /// and falls back toward 0 otherwise, so a brief change in rate does not toggle the mode.
        /// </summary>
        private int[] _countFpsMode = new int[1];

        /// <summary>
        /// Number of frames per frame-rate measurement window. At 20 frames per window, a 25 fps
        /// stream is measured about every 0.8 s.
        /// </summary>
        private static int SAMPLE_SIZE = 20;
        /// <summary>
        /// Smoothing factor. Each frame moves _displayFps 20 percent of the way from its current
        /// value toward the latest _fps.
        /// </summary>
        private static double SPRINGNESS = 0.2;

		/// <summary>
		/// Start of the current window in _frameTimer_Tick, as a time of day.
		/// </summary>
		private TimeSpan[] _pretime = new TimeSpan[1];
		private TimeSpan tt;
		/// <summary>
		/// Gates the frame loops. It is set true by the VNPR_RESULT_MEDIA_PLAY response and set
		/// false by RequestMediaClose. While it is false, the thread only sleeps.
		/// </summary>
		public bool _isRunning = false; 
        
        #region 생성 / 제거
        /// <summary>
        /// Does no work. DataMan is attached later by RegisterDataMan, and members that use dataman
        /// without a null test depend on that call having happened.
        /// </summary>
        public MainSystem()
		{
        }

        /// <summary>
        /// Sends the connect request for the fixed group in admin-live mode with CONNECT_TYPE_314,
        /// then records the parameters. RegisterDataMan must have run first, because dataman is
        /// used directly here. If the request call throws, nothing is recorded.
        /// </summary>
        public void Connect(string ip, int port, string id, string pw, int abs=0)
        {  
            dataman.Connect(g_serverGroupID, ip, port, id, pw, VNPE_MODE.VNPE_MODE_ADMIN_LIVE, ConnectType.CONNECT_TYPE_314);
            
            _ip = ip;
            _port = port;
            _id = id;
            _password = pw;
            // The abs argument defaults to 0, giving false. Any other value, for example 1 or 2,
            // gives true.
            if (abs == 0)
                _IsABSSetupAuth = false;
            else
                _IsABSSetupAuth = true;
        }

        /// <summary>
        /// Drops the group connection but keeps DataMan registered. The decode thread therefore
        /// keeps looping, idle unless _isRunning is still true.
        /// </summary>
        public void Disconnect()
        {
            dataman.Disconnect(g_serverGroupID);
        }
        #endregion

        /// <summary>
        /// Entry point for unsolicited server events. It returns at once when no UIEvent handler is
        /// attached, so events that arrive before any screen subscribes are dropped rather than
        /// queued. Otherwise it switches on the event code and raises a UI event whose Description
        /// tells the screens what changed.
        /// </summary>
        public void dm_Event(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            if (eh == null)
                return;

            switch (e.EventCode)
            {
                // Scan results are converted from byte fields to strings by AutoDeviceScan and
                // raised as AutoScan_OK.
                case DataMan.Enumerations.EventCode.OBJECT_AUTOSCAN:
                    VNP_DEVICE_AUTOSCAN_EVENT AutoScanEvent = e.Data as VNP_DEVICE_AUTOSCAN_EVENT;
                    AutoDeviceScan(AutoScanEvent);
                    break;

                // An IP-install reply is matched only while _isIpInstallRequest is set and the MAC
                // string equals _ipRequestMacAddress. Both are cleared on a match, so a second
                // reply for the same MAC is ignored. A nonzero res raises the password error. A
                // zero res and any unmatched reply raise nothing.
                case DataMan.Enumerations.EventCode.IP_INSTALL_INFO:
                    VNP_DEVICE_IPINSTALL ipInstallEvent = e.Data as VNP_DEVICE_IPINSTALL;
                    string mac_addr = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(ipInstallEvent.mac_addr);

                    if (_isIpInstallRequest == true && mac_addr == _ipRequestMacAddress)
                    {
                        _isIpInstallRequest = false;
                        _ipRequestMacAddress = null;
                        if (ipInstallEvent.res == 0)
                        {
                        }
                        else
                        {
                            IPInstallPWDError(ipInstallEvent);
                            return;
                        }
                    }
                    break;
                // Data is the list of changed objects. Each object is switched on its numeric type
                // code and cast to the class that code carries, and only the codes with a body
                // raise a change event. Unlisted codes and empty cases do nothing, and an empty
                // list raises nothing.
                case DataMan.Enumerations.EventCode.OBJECT_CHANGED:
                    List<VNP_BASE_UNIT> listObjects = e.Data as List<VNP_BASE_UNIT>;
                    foreach (VNP_BASE_UNIT info in listObjects)
                    {
                        switch (info.type)
                        {
                            // Type 32 is the NVR object. Handlers receive its event_type in Cmd
                            // and its uid in Data.
                            case 32:
                                VNP_NVR nvr = (VNP_NVR)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.NvrChange_Event;
                                    d.EventCode = e.EventCode;
                                    d.Cmd = nvr.event_type;
                                    d.Data = nvr.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            // Codes 0 and 1 are accepted but raise nothing here, unlike
                            // dm_Response, which reports codes 0 to 3 and 65 as device changes.
                            case 0:
                            case 1:
                                break;
                            // Codes 2 and 3 are device objects. They report the change kind in Cmd
                            // and the device uid in Data.
                            case 2:
                            case 3:
                                VNP_DEVICE device = (VNP_DEVICE)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.DeviceChange_Event;
                                    d.EventCode = e.EventCode;
                                    d.Cmd = info.event_type;
                                    d.Data = info.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            // Type 4 is a camera. It raises CameraChange_Event with event_type and
                            // uid.
                            case 4:
                                VNP_CAMERA camera = (VNP_CAMERA)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.CameraChange_Event;
                                    d.EventCode = e.EventCode;
                                    d.Cmd = camera.event_type;
                                    d.Data = camera.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            // Codes 34 and 33 both arrive as VNP_USER. 34 is reported as a
                            // user-group change and 33 as a user change, each with its uid.
                            case 34:
                                VNP_USER usergroup = (VNP_USER)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.UserGroupInfoChange_Event;
                                    d.EventCode = e.EventCode;
                                    d.Cmd = info.event_type;
                                    d.Data = info.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            case 33:
                                VNP_USER user = (VNP_USER)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.UserInfoChange_Event;
                                    d.EventCode = e.EventCode;
                                    d.Cmd = info.event_type;
                                    d.Data = info.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            case 35:
                                break;
                            case 65:
                                break;
                            // Type 17 is a recording schedule. Even on this event path it is
                            // reported as ScheduleChange_OK with its event_type and uid.
                            case 17:
                                VNP_SCHEDULE schedule = (VNP_SCHEDULE)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.ScheduleChange_OK;
                                    e1.EventCode = e.EventCode;
                                    e1.Cmd = schedule.event_type;
                                    e1.Data = schedule.uid;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 18:
                                break;
                            case 19:
                                break;
                            case 20:
                                break;
                            case 21:
                                break;
                            case 22:
                                break;
                            case 23:
                                break;
                            case 24:
                                break;
                            case 25:
                                break;
                            case 26:
                                break;
                            case 27:
                                break;
                            case 28:
                                break;
                            case 29:
                                break;
                            case 30:
                                break;
                            case 31:
                                break;
                            // Type 49, a backup schedule, is reported as ScheduleDelete_OK with
                            // its uid.
                            case 49:
                                VNP_BACKUP_SCHEDULE backupschedule = (VNP_BACKUP_SCHEDULE)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.ScheduleDelete_OK;
                                    e1.EventCode = e.EventCode;
                                    e1.Cmd = backupschedule.event_type;
                                    e1.Data = backupschedule.uid;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 50:
                                break;
                            case 36:
                                break;
                            case 37:
                                break;
                            // Holiday changes carry neither Cmd nor Data, so subscribers have to
                            // reload the whole holiday list.
                            case 38:
                                VNP_HOLIDAY holiday = (VNP_HOLIDAY)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.HolidayChange_OK;
                                    e1.EventCode = e.EventCode;

                                    e1.Cmd = null;
                                    e1.Data = null;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 39:
                                break;
                            // Type 40 is disk info. Data holds only the first element of
                            // disk_name, identifying the disk that changed.
                            case 40:
                                VNP_DISK_INFO disk_info = (VNP_DISK_INFO)info;

                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.ChangeDiskInfo_OK;
                                    e1.EventCode = e.EventCode;
                                    e1.Cmd = disk_info.event_type;
                                    e1.Data = disk_info.disk_name[0];
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 41:
                                break;
                            case 54:
                                if (eh != null)
                                {
                                }
                                break;
                            case 43:
                                VNP_DDNS_INFO ddns_info = (VNP_DDNS_INFO)info;
                                break;
                            case 42:
                                VNP_NETWORK_INFO network_info = (VNP_NETWORK_INFO)info;
                                
                                break;
                            // Event-sound objects are handed over whole, not by uid, so the screen
                            // can show them without another lookup.
                            case 52:
                                VNP_EVENT_SOUND event_sound = (VNP_EVENT_SOUND)info;
                                UIEventArgs e2 = new UIEventArgs();
                                e2.Description = UI_RESPONSE.EventSoundInfo_OK;
                                e2.Data = event_sound;
                                eh.Invoke(this, e2);
                                break;
                            // Sound-file objects are likewise passed whole in Data.
                            case 53:
                                VNP_EVENT_SOUND_FILE event_file = (VNP_EVENT_SOUND_FILE)info;
                                e2 = new UIEventArgs();
                                e2.Description = UI_RESPONSE.EventSoundFile_OK;
                                e2.Data = event_file;
                                eh.Invoke(this, e2);
                                break;
                            case 56:
                                break;
                            case 57:
                                break;
                            case 66:

                                break;
                            // Email-camera and email-camera-alarm changes (types 48 and 51) pass
                            // only the uid and set no EventCode.
                            case 48:
                                VNP_EMAIL_CAMERA emailCamera = (VNP_EMAIL_CAMERA)info;
                                UIEventArgs e3 = new UIEventArgs();
                                e3.Description = UI_RESPONSE.EmailCameraChange_OK;
                                e3.Data = emailCamera.uid;
                                eh.Invoke(this, e3);

                                break;
                            case 51:
                                VNP_EMAIL_CAMERA_ALARM alarmCamera = (VNP_EMAIL_CAMERA_ALARM)info;
                                UIEventArgs e4 = new UIEventArgs();
                                e4.Description = UI_RESPONSE.EmailCameraAlarmChange_OK;
                                e4.Data = alarmCamera.uid;
                                eh.Invoke(this, e4);
                                break;
                            case 5:
                                VNP_ALARM_IN alarmIn = (VNP_ALARM_IN)info;
                                break;
                            case 44:
                                break;
     
                        }
                    }
                    break;
                case DataMan.Enumerations.EventCode.DEVICE_EVENT:
                    VNP_DEVICE_EVENT dev_event = e.Data as VNP_DEVICE_EVENT;
                    string unitName = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(dev_event.unit_name);
                    switch ((VNPE_EVENT_TYPE)dev_event.event_type)
                    {
                        case VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_REC:
                            break;
                        case VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_MD:
                            break;
                        default:
                            break;
                    }
                    break;
                case DataMan.Enumerations.EventCode.GET_PRESET:
                    break;
                // An authentication event from the server becomes SetupAuthenticate_Event with no
                // payload.
                case DataMan.Enumerations.EventCode.SETUP_AUTHENTICATE:
                    if (eh != null)
                    {
                        UIEventArgs ar = new UIEventArgs();
                        ar.Description = UI_RESPONSE.SetupAuthenticate_Event;
                        ar.EventCode = e.EventCode;
                        eh.Invoke(this, ar);
                    }
                    break;
                // Video info changes carry the current DeviceList taken at this moment, which is
                // an empty list when no DataMan is registered.
                case DataMan.Enumerations.EventCode.VIDEO_INFO_CHANGED:
                    UIEventArgs event1 = new UIEventArgs();
                    event1.Description = UI_RESPONSE.VideoInfoChange_OK;
                    event1.Data = this.DeviceList;
                    eh.Invoke(this, event1);
                    break;
                // One DISKFull event is raised per log item. For example, a list of three items
                // raises three events, each carrying one decoded description string.
                case DataMan.Enumerations.EventCode.DISK_FULL_SHUTTING_DOWN:
                    List<VNP_LOG_ITEM> loglist = e.Data as List<VNP_LOG_ITEM>;
                    for (int i = 0; i < loglist.Count; i++)
                    {
                        VNP_LOG_ITEM item = (VNP_LOG_ITEM)loglist[i];

                        if (eh != null)
                        {
                            UIEventArgs ar = new UIEventArgs();
                            ar.Description = UI_RESPONSE.DISKFull;
                            ar.Data = DataMan.Utility.ObjectByteArrayConverter.ByteArrayToString(item.description);
                            eh.Invoke(this, ar);
                        }
                    }
                    break;
                // Of the removed-disk objects, only cameras (type 4) are reported, as
                // RecordDiskChangeEvent with event_type and uid. Other types are skipped.
                case DataMan.Enumerations.EventCode.DISK_REMOVED:
                    List<VNP_BASE_UNIT> devlist = e.Data as List<VNP_BASE_UNIT>;
                    foreach (VNP_BASE_UNIT info in devlist)
                    {
                        switch (info.type)
                        {
                            case 4:
                                VNP_CAMERA camera = (VNP_CAMERA)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.RecordDiskChangeEvent;
                                    d.EventCode = e.EventCode;
                                    d.Cmd = camera.event_type;
                                    d.Data = camera.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                        }
                    }
                    break;
                // NTP server data is forwarded unchanged in Data for the screen to interpret.
                case DataMan.Enumerations.EventCode.NTP_SERVER_EVENT:
                    UIEventArgs ntpargs = new UIEventArgs();
                    ntpargs.Description = UI_RESPONSE.NtpServer_OK;
                    ntpargs.EventCode = e.EventCode;
                    ntpargs.Data = e.Data;
                    eh.Invoke(this, ntpargs);
                    break;
                case DataMan.Enumerations.EventCode.NTP_STATUS_EVENT:
                    break;
            }
        }

        /// <summary>
        /// Entry point for replies to requests. It logs the response code, then maps it to a UI
        /// event. Unlike dm_Event, it has no up-front subscriber test, so each case decides for
        /// itself whether to check eh.
        /// </summary>
        public void dm_Response(int serverGroupID, uint serverID, DataMan.EventArgs.DeviceEventArgs e)
        {
            DataMan.Diagnostics.NiwDebug.WriteLine("[WEB][{0}][REPONSE] {1} ", "SETUP", e.ResponseCode.ToString());
            switch (e.ResponseCode)
            {
                // After announcing that the object list arrived, WaitEnd closes the wait
                // indication a screen opened with WaitStart. Both happen only when a handler is
                // attached.
                case ResponseCode.VNPR_RESPONSE_OK_LIST:
                    if (eh != null)
                    {
                        UIEventArgs ar = new UIEventArgs();
                        ar.Description = UI_RESPONSE.ResponseObjectList_OK;
                        ar.ResponseCode = e.ResponseCode;
                        ar.SubDescription = e.Description;
                        eh.Invoke(this, ar);
                        WaitEnd();
                    }
                    break;
                // The disk list in e.Data is passed through unchanged.
                case ResponseCode.VNPR_RESPONSE_OK_DISK_INFO_LIST:
                    {
                        if (eh != null)
                        {
                            UIEventArgs ar = new UIEventArgs();
                            ar.Description = UI_RESPONSE.DiskInfoList_OK;
                            ar.ResponseCode = e.ResponseCode;
                            ar.Data = e.Data;
                            eh.Invoke(this, ar);
                        }
                        break;
                    }
                case ResponseCode.VNPR_RESPONSE_OK_AUTOSCAN_COMPLETE:
                    VNP_DEVICE_AUTOSCAN_EVENT AutoScanEvent = e.Data as VNP_DEVICE_AUTOSCAN_EVENT;
                    break;
                // Reports the objects in a create/change reply by type. An email object is
                // announced as EmailCreate_OK, and cameras are accepted silently. If the list is
                // empty, a CreateObject_Failed event with the object-create error code is raised,
                // so the caller still gets an answer.
                case ResponseCode.VNPR_RESPONSE_OK_CHANGE_OBJECT:

                    List<VNP_BASE_UNIT> listObjects = e.Data as System.Collections.Generic.List<VNP_BASE_UNIT>;
                    foreach (VNP_BASE_UNIT info in listObjects)
                    {
                        switch (info.type)
                        {
                            // All device codes (0 to 3 and 65) are cast to VNP_DEVICE and reported
                            // as DeviceChange_OK with the uid.
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 65:
                                VNP_DEVICE device = (VNP_DEVICE)info;

                                eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.DeviceChange_OK, Data = device.uid });
                                break;
                            case 34:
                                VNP_USER usergroup = (VNP_USER)info;
                                UIEventArgs e5 = new UIEventArgs();
                                e5.Description = UI_RESPONSE.UserGroupInfoChange_OK;
                                e5.Data = usergroup.uid;
                                eh.Invoke(this, e5);
                                break;
                            case 33:
                                VNP_USER user = (VNP_USER)info;
                                UIEventArgs e2 = new UIEventArgs();
                                e2.Description = UI_RESPONSE.UserInfoChange_OK;
                                e2.Data = user.uid;
                                eh.Invoke(this, e2);
                                break;
                            case 35:
                                break;
                            case 17:
                                VNP_SCHEDULE schedule = (VNP_SCHEDULE)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.ScheduleChange_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    e1.Cmd = schedule.event_type;
                                    e1.Data = schedule.uid;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 4:
                                VNP_CAMERA camera = (VNP_CAMERA)info;
                                break;
                            case 38:
                                VNP_HOLIDAY holiday = (VNP_HOLIDAY)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.HolidayChange_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    e1.Cmd = null;
                                    e1.Data = null;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 45:
                                VNP_EMAIL email = (VNP_EMAIL)info;
                                UIEventArgs e3 = new UIEventArgs();
                                e3.Description = UI_RESPONSE.EmailCreate_OK;
                                e3.Data = email.uid;
                                eh.Invoke(this, e3);

                                break;
                        }
                    }
                    if (listObjects.Count <= 0)
                    {
                        UIEventArgs e3 = new UIEventArgs();
                        e3.Description = UI_RESPONSE.CreateObject_Failed;
                        e3.ResponseCode = ResponseCode.VNPR_RESPONSE_ERROR_OBJECT_CREATE_FAILED;
                        e3.SubDescription = Description.DESCRIPTION_CHANGEOBJECT_RESPONSE;
                        e3.Cmd = null;
                        e3.Data = null;
                        eh.Invoke(this, e3);
                    }
                    break;
                // A failed change is reported with the CreateObject_Failed description, carrying
                // the server's own code and description.
                case ResponseCode.VNPR_RESPONSE_ERROR_OBJECT_CHANGE_FAILED:
                    UIEventArgs changeFailed = new UIEventArgs();
                    changeFailed.Description = UI_RESPONSE.CreateObject_Failed;
                    changeFailed.ResponseCode = e.ResponseCode;
                    changeFailed.SubDescription = e.Description;
                    changeFailed.Cmd = null;
                    changeFailed.Data = null;
                    eh.Invoke(this, changeFailed);
                    break;
                // Each deleted object raises its type's change notice with the response code and
                // description. User and group deletions carry no uid, and backup schedules (type
                // 49) are announced as ScheduleDelete_OK.
                case ResponseCode.VNPR_RESPONSE_OK_DELETE_OBJECT:
                    List<VNP_BASE_UNIT> deleteList = e.Data as List<VNP_BASE_UNIT>;
                    foreach (VNP_BASE_UNIT baseinfo2 in deleteList)
                    {
                        switch (baseinfo2.type)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 65:
                                VNP_DEVICE device = (VNP_DEVICE)baseinfo2;
                                eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.DeviceChange_OK, ResponseCode = e.ResponseCode, SubDescription = e.Description, Data = device.uid });
                                break;
                            case 4:
                                VNP_CAMERA camera = (VNP_CAMERA)baseinfo2;
                                eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.CameraChange_OK, ResponseCode = e.ResponseCode, SubDescription = e.Description, Data = camera.uid });
                                break;
                            case 34:
                                VNP_USER usergroup = (VNP_USER)baseinfo2;
                                eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.UserGroupInfoChange_OK, ResponseCode = e.ResponseCode, SubDescription = e.Description });
                                break;
                            case 33:
                                VNP_USER user = (VNP_USER)baseinfo2;
                                eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.UserInfoChange_OK, ResponseCode = e.ResponseCode, SubDescription = e.Description });
                                break;
                            case 35:
                                break;
                            case 17:
                                VNP_SCHEDULE schedule = (VNP_SCHEDULE)baseinfo2;
                                if (eh != null)
                                {
                                    eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.ScheduleChange_OK, ResponseCode = e.ResponseCode, SubDescription = e.Description, Cmd = schedule.event_type, Data = schedule.uid });
                                }
                                break;
                            case 38:
                                VNP_HOLIDAY holiday = (VNP_HOLIDAY)baseinfo2;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();

                                    e1.Description = UI_RESPONSE.HolidayChange_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    e1.SubDescription = e.Description;
                                    e1.Cmd = null;
                                    e1.Data = null;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 45:
                                VNP_EMAIL email = (VNP_EMAIL)baseinfo2;
                                eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.EmailDelete_OK, ResponseCode = e.ResponseCode, SubDescription = e.Description, Data = email.uid });

                                break;
                            case 49:
                                VNP_BACKUP_SCHEDULE schedule1 = (VNP_BACKUP_SCHEDULE)baseinfo2;
                                eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.ScheduleDelete_OK, ResponseCode = e.ResponseCode, SubDescription = e.Description, Data = schedule1.uid });

                                break;
                        }
                    }
                    break;
                case ResponseCode.VNPR_RESPONSE_ERROR_AUTHENTICATE_COMM:
                    break;
                // For this error, each object in the list raises DeleteObject_Failed with its uid.
                case ResponseCode.VNPR_RESPONSE_ERROR_CHANGE_OBJECT:
                    List<VNP_BASE_UNIT> list2 = e.Data as List<VNP_BASE_UNIT>;
                    foreach (VNP_BASE_UNIT baseinfo2 in list2)
                    {
                        eh.Invoke(this, new UIEventArgs() { Description = UI_RESPONSE.DeleteObject_Failed, ResponseCode = e.ResponseCode, SubDescription = e.Description, Data = baseinfo2.uid });
                    }
                    break;
                // Device-change and time-change replies share one path. Every changed object is
                // announced by type, with the response code attached.
                case ResponseCode.VNPR_RESPONSE_OK_DEVICE_CHANGE:
                case ResponseCode.VNPR_RESPONSE_OK_CHANGE_TIME:
                    List<VNP_BASE_UNIT> lists = e.Data as List<VNP_BASE_UNIT>;
                    foreach (VNP_BASE_UNIT info in lists)
                    {
                        switch (info.type)
                        {
                            case 32:
                                VNP_NVR nvr = (VNP_NVR)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.NvrChange_OK;
                                    d.ResponseCode = e.ResponseCode;
                                    d.Cmd = nvr.event_type;
                                    d.Data = nvr.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            case 4:
                                VNP_CAMERA camera = (VNP_CAMERA)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.CameraChange_OK;
                                    d.ResponseCode = e.ResponseCode;
                                    d.Cmd = camera.event_type;
                                    d.Data = camera.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            case 40:
                                VNP_DISK_INFO disk_info = (VNP_DISK_INFO)info;

                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.ChangeDiskInfo_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    e1.Cmd = disk_info.event_type;
                                    e1.Data = disk_info.disk_name[0];
                                    eh.Invoke(this, e1);
                                }
                                break;
                            // Record info (type 41) raises a notice with no data, so screens
                            // reread RecordInfo.
                            case 41:
                                VNP_RECORD_INFO record_info = (VNP_RECORD_INFO)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.RecordInfoChange_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 49:
                                VNP_BACKUP_SCHEDULE backupschedule = (VNP_BACKUP_SCHEDULE)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.ScheduleChange_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    e1.Data = backupschedule.uid;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 66:
                                VNP_NTP ntp = (VNP_NTP)info;
                                break;
                            case 55:
                                VNP_BACKUP_REMOTE backup_remote = (VNP_BACKUP_REMOTE)info;
                                break;
                            // A group change raises UserGroupInfoChange_OK with no Data. A user
                            // change (type 33) passes the entire response list as Data rather than
                            // a uid.
                            case 34:
                                VNP_USER usergroup = (VNP_USER)info;
                                UIEventArgs e8 = new UIEventArgs();
                                e8.Description = UI_RESPONSE.UserGroupInfoChange_OK;
                                eh.Invoke(this, e8);
                                break;
                            case 33:
                                VNP_USER user = (VNP_USER)info;
                                UIEventArgs e2 = new UIEventArgs();
                                e2.Description = UI_RESPONSE.UserInfoChange_OK;
                                e2.Data = e.Data;
                                eh.Invoke(this, e2);
                                break;
                            case 17:
                                VNP_SCHEDULE schedule = (VNP_SCHEDULE)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();
                                    e1.Description = UI_RESPONSE.ScheduleChange_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    e1.SubDescription = e.Description;
                                    e1.Cmd = schedule.event_type;
                                    e1.Data = schedule.uid;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 38:
                                VNP_HOLIDAY holiday = (VNP_HOLIDAY)info;
                                if (eh != null)
                                {
                                    UIEventArgs e1 = new UIEventArgs();

                                    e1.Description = UI_RESPONSE.HolidayChange_OK;
                                    e1.ResponseCode = e.ResponseCode;
                                    e1.SubDescription = e.Description;
                                    e1.Cmd = null;
                                    e1.Data = null;
                                    eh.Invoke(this, e1);
                                }
                                break;
                            case 45:
                                VNP_EMAIL email = (VNP_EMAIL)info;
                                UIEventArgs e4 = new UIEventArgs();
                                e4.Description = UI_RESPONSE.EmailChange_OK;
                                e4.ResponseCode = e.ResponseCode;
                                e4.SubDescription = e.Description;
                                e4.Data = email.uid;
                                eh.Invoke(this, e4);

                                break;
                            case 48:
                                VNP_EMAIL_CAMERA emailCamera = (VNP_EMAIL_CAMERA)info;
                                UIEventArgs e3 = new UIEventArgs();
                                e3.Description = UI_RESPONSE.EmailCameraChange_OK;
                                e3.ResponseCode = e.ResponseCode;
                                e3.SubDescription = e.Description;
                                e3.Data = emailCamera.uid;
                                eh.Invoke(this, e3);

                                break;
                            case 51:
                                VNP_EMAIL_CAMERA_ALARM alarmCamera = (VNP_EMAIL_CAMERA_ALARM)info;
                                UIEventArgs e5 = new UIEventArgs();
                                e5.Description = UI_RESPONSE.EmailCameraAlarmChange_OK;
                                e5.ResponseCode = e.ResponseCode;
                                e5.SubDescription = e.Description;
                                e5.Data = alarmCamera.uid;
                                eh.Invoke(this, e5);
                                break;
                            case 47:
                                VNP_EMAIL_CC alarmCc = (VNP_EMAIL_CC)info;
                                UIEventArgs e6 = new UIEventArgs();
                                e6.Description = UI_RESPONSE.EmailCcChange_OK;
                                e6.ResponseCode = e.ResponseCode;
                                e6.SubDescription = e.Description;
                                e6.Data = alarmCc.uid;
                                eh.Invoke(this, e6);
                                break;
                            case 46:
                                VNP_EMAIL_RECEIVER alamReceiver = (VNP_EMAIL_RECEIVER)info;
                                UIEventArgs e7 = new UIEventArgs();
                                e7.Description = UI_RESPONSE.EmailRecieverChange_OK;
                                e7.ResponseCode = e.ResponseCode;
                                e7.SubDescription = e.Description;
                                e7.Data = alamReceiver.uid;
                                eh.Invoke(this, e7);

                                break;
                            case 52:
                                VNP_EVENT_SOUND event_sound = (VNP_EVENT_SOUND)info;
                                UIEventArgs e9 = new UIEventArgs();
                                e9.Description = UI_RESPONSE.EventSoundInfo_OK;
                                e9.ResponseCode = e.ResponseCode;
                                e9.SubDescription = e.Description;
                                e9.Data = event_sound as object;
                                eh.Invoke(this, e9);
                                break;
                            case 53:
                                VNP_EVENT_SOUND_FILE event_file = (VNP_EVENT_SOUND_FILE)info;
                                UIEventArgs e10 = new UIEventArgs();
                                e10.Description = UI_RESPONSE.EventSoundFile_OK;
                                e10.ResponseCode = e.ResponseCode;
                                e10.SubDescription = e.Description;
                                e10.Data = event_file as object;
                                eh.Invoke(this, e10);
                                break;
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 65:
                                VNP_DEVICE device1 = (VNP_DEVICE)info;
                                if (eh != null)
                                {
                                    UIEventArgs e11 = new UIEventArgs();
                                    e11.Description = UI_RESPONSE.DeviceChange_OK;
                                    e11.ResponseCode = e.ResponseCode;
                                    e11.SubDescription = e.Description;
                                    e11.Data = device1.uid;
                                    eh.Invoke(this, e11);
                                }
                                break;
                            // Type 60 is reported as BackupSheduleCommon_OK with the uid boxed as
                            // uint.
                            case 60:        //VNP_BACKUP_COMMON
                                if (eh != null)
                                {
                                    UIEventArgs e12 = new UIEventArgs();
                                    e12.Description = UI_RESPONSE.BackupSheduleCommon_OK;
                                    e12.ResponseCode = e.ResponseCode;
                                    e12.SubDescription = e.Description;
                                    e12.Data = (uint)info.uid;
                                    eh.Invoke(this, e12);
                                }
                                break;
                        }
                    }
                    break;
                // Each object whose change failed raises a failure notice chosen by its type code.
                // For some types the notice is chosen by the server's description instead.
                case ResponseCode.VNPR_RESPONSE_ERROR_CHANGE_FAILED:
                    List<VNP_BASE_UNIT> listInfo1 = e.Data as List<VNP_BASE_UNIT>;
                    foreach (VNP_BASE_UNIT info in listInfo1)
                    {
                        switch (info.type)
                        {
                            case 32:

                                VNP_NVR nvr = (VNP_NVR)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.NvrChange_Fail;
                                    d.ResponseCode = e.ResponseCode;
                                    d.SubDescription = e.Description;
                                    d.Cmd = null;
                                    d.Data = nvr.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 65:
                                VNP_DEVICE device = (VNP_DEVICE)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.DeviceChange_Fail;
                                    d.ResponseCode = e.ResponseCode;
                                    d.SubDescription = e.Description;
                                    d.Cmd = null;
                                    d.Data = device.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            case 4:

                                VNP_CAMERA camera = (VNP_CAMERA)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.CameraChange_Fail;
                                    d.ResponseCode = e.ResponseCode;
                                    d.SubDescription = e.Description;
                                    d.Cmd = null;
                                    d.Data = camera.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                            // Type 14 failures are split by description into a duplicate-name
                            // notice and a generic change failure. Any other description raises
                            // nothing.
                            case 14:
                                switch (e.Description)
                                {
                                    case Description.DESCRIPTION_DUPLICATE_NAMES_NOT_ALLOWED:
                                        if (eh != null)
                                        {
                                            UIEventArgs d = new UIEventArgs();
                                            d.Description = UI_RESPONSE.ChangeObject_DuplicateNamesNotAllowed;
                                            d.ResponseCode = e.ResponseCode;
                                            d.SubDescription = e.Description;
                                            d.Cmd = null;
                                            d.Data = null;
                                            eh.Invoke(this, d);
                                        }
                                        break;
                                    case Description.DESCRIPTION_CHANGEOBJECT_RESPONSE:
                                        if (eh != null)
                                        {
                                            UIEventArgs d = new UIEventArgs();
                                            d.Description = UI_RESPONSE.ChangeObject_Failed;
                                            d.ResponseCode = e.ResponseCode;
                                            d.SubDescription = Description.DESCRIPTION_CHANGEOBJECT_RESPONSE;
                                            d.Cmd = null;
                                            d.Data = null;
                                            eh.Invoke(this, d);
                                        }
                                        break;
                                }
                                break;
                            case 17:
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.ChangeObject_Failed;
                                    d.ResponseCode = e.ResponseCode;
                                    d.SubDescription = e.Description;
                                    d.Cmd = null;
                                    d.Data = null;
                                    eh.Invoke(this, d);
                                }
                                break;
                            case 34:
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.ChangeObject_Failed;
                                    d.ResponseCode = e.ResponseCode;
                                    d.SubDescription = e.Description;
                                    d.Cmd = null;
                                    d.Data = null;
                                    eh.Invoke(this, d);
                                }
                                break;
                            // For DDNS failures the server description appears in both
                            // SubDescription and Data.
                            case 43:
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.DDNSInfo_Failed;
                                    d.ResponseCode = e.ResponseCode;
                                    d.SubDescription = e.Description;
                                    d.Data = e.Description;
                                    eh.Invoke(this, d);
                                }
                                break;
                            // Record-info failures are told apart by description: no more disk
                            // space, or minimum disk speed. Other descriptions raise nothing.
                            case 41:
                                switch (e.Description)
                                {
                                    case Description.DESCRIPTION_DISK_NO_MORE_SPACE_AVAILABLE:
                                        if (eh != null)
                                        {
                                            UIEventArgs d = new UIEventArgs();
                                            d.Description = UI_RESPONSE.DISK_NO_MORE_SPACE;
                                            d.ResponseCode = e.ResponseCode;
                                            d.SubDescription = e.Description;
                                            d.Cmd = null;
                                            d.Data = null;
                                            eh.Invoke(this, d);
                                        }
                                        break;
                                    case Description.DESCRIPTION_MIN_DISK_SPEED:
                                        if (eh != null)
                                        {
                                            UIEventArgs d = new UIEventArgs();
                                            d.Description = UI_RESPONSE.MINDISKSPACEINSUFFICIENT;
                                            d.ResponseCode = e.ResponseCode;
                                            d.SubDescription = e.Description;
                                            d.Cmd = null;
                                            d.Data = null;
                                            eh.Invoke(this, d);
                                        }
                                        break;
                                }
                                break;
                            // For types without their own case, ChangeObject_Failed is raised only
                            // when the sub-command is not 10. For example, a failed type-45 change
                            // with SubCommand 3 is reported, while the same failure with
                            // SubCommand 10 is silent.
                            default:
                                if (e.SubCommand != 10 || info.type == 34)
                                {
                                    if (eh != null)
                                    {
                                        UIEventArgs d = new UIEventArgs();
                                        d.Description = UI_RESPONSE.ChangeObject_Failed;
                                        d.ResponseCode = e.ResponseCode;
                                        d.SubDescription = e.Description;
                                        d.Cmd = null;
                                        d.Data = null;
                                        eh.Invoke(this, d);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case ResponseCode.VNPR_RESPONSE_OK_VIDEO_INFO_CHANGED:
                    UIEventArgs ve = new UIEventArgs();
                    ve.Description = UI_RESPONSE.VideoInfoChange_OK;
                    ve.ResponseCode = e.ResponseCode;
                    ve.SubDescription = e.Description;
                    eh.Invoke(this, ve);
                    break;

                case ResponseCode.VNPR_RESPONSE_ERROR_MEDIA_OUT_OF_RESOURCE:


                    break;
                
                // Media info is reported only for command 28. The same response code for any other
                // command raises nothing.
                case ResponseCode.VNPR_RESPONSE_OK_MEDIA_INFO:
                    if (e.Command == 28)
                    {
                        UIEventArgs e1 = new UIEventArgs();
                        e1.Description = UI_RESPONSE.MediaInfo_OK;
                        e1.ResponseCode = e.ResponseCode;
                        e1.SubDescription = e.Description;
                        eh.Invoke(this, e1);
                    }
                    break;
                // The play result only sets _isRunning. That starts H264timer_Tick pulling frames
                // on its next pass.
                case ResponseCode.VNPR_RESULT_MEDIA_PLAY:
                    _isRunning = true;
                    break;
                // Media-open failures wrap the whole DeviceEventArgs in a UIEventArgs through its
                // constructor, so screens receive the original response details.
                case ResponseCode.VNPR_ERROR_MEDIA_DIRECT_FAILED:
                case ResponseCode.VNPR_ERROR_MEDIA_MMPLAYER_OPEN_FAILED:
                case ResponseCode.VNPR_ERROR_MEDIA_OPEN_RESPONSE_FAILED:
                case ResponseCode.VNPR_ERROR_MEDIA_OUT_OF_RESOURCE_MEDIA:
                    if (eh != null)
                    {
                        eh.Invoke(this, new UIEventArgs(e));
                    }
                    break;
                // Configuration import goes through three notices: the request was accepted,
                // progress with data, and failure with data.
                case ResponseCode.VNPR_RESPONSE_OK_REQUEST_IMPORT:
                    UIEventArgs configimport = new UIEventArgs();
                    configimport.Description = UI_RESPONSE.ConfigImport_OK;
                    configimport.ResponseCode = e.ResponseCode;
                    configimport.SubDescription = e.Description;
                    configimport.SubDescription = e.Description;
                    eh.Invoke(this, configimport);
                    break;
                case ResponseCode.VNPR_RESPONSE_OK_IMPORT:
                    UIEventArgs configimport1 = new UIEventArgs();
                    configimport1.Description = UI_RESPONSE.ConfigImport_Progress;
                    configimport1.ResponseCode = e.ResponseCode;
                    configimport1.SubDescription = e.Description;
                    configimport1.Data = e.Data as object;
                    eh.Invoke(this, configimport1);
                    break;
                case ResponseCode.VNPR_RESPONSE_ERROR_IMPORT:
                    UIEventArgs configimport2 = new UIEventArgs();
                    configimport2.Description = UI_RESPONSE.ConfigImport_Fail;
                    configimport2.ResponseCode = e.ResponseCode;
                    configimport2.SubDescription = e.Description;
                    configimport2.Data = e.Data as object;
                    eh.Invoke(this, configimport2);
                    break;
                // Export success carries the exported data in Data.
                case ResponseCode.VNPR_RESPONSE_OK_EXPORT:
                    UIEventArgs configexport = new UIEventArgs();
                    configexport.Description = UI_RESPONSE.ConfigExport_OK;
                    configexport.ResponseCode = e.ResponseCode;
                    configexport.SubDescription = e.Description;
                    configexport.Data = e.Data as object;
                    eh.Invoke(this, configexport);
                    break;
                // Firmware upgrade: VNPR_RESPONSE_WRITING_ISSUE is reported as
                // FirmwareUpgrade_InProgress, between the OK and failure notices, each carrying
                // e.Data.
                case ResponseCode.VNPR_RESPONSE_OK_FW_UPGRADE:
                    UIEventArgs e13 = new UIEventArgs();
                    e13.Description = UI_RESPONSE.FirmwareUpgrade_OK;
                    e13.ResponseCode = e.ResponseCode;
                    e13.SubDescription = e.Description;
                    e13.Data = e.Data as object;
                    eh.Invoke(this, e13);
                    break;
                case ResponseCode.VNPR_RESPONSE_WRITING_ISSUE:
                    UIEventArgs e14 = new UIEventArgs();
                    e14.Description = UI_RESPONSE.FirmwareUpgrade_InProgress;
                    e14.ResponseCode = e.ResponseCode;
                    e14.SubDescription = e.Description;
                    e14.Data = e.Data as object;
                    eh.Invoke(this, e14);
                    break;
                case ResponseCode.VNPR_RESPONSE_ERROR_FW_UPGRADE_FAIL:
                    UIEventArgs e15 = new UIEventArgs();
                    e15.Description = UI_RESPONSE.FirmwareUpgrade_Failed;
                    e15.ResponseCode = e.ResponseCode;
                    e15.SubDescription = e.Description;
                    e15.Data = e.Data as object;
                    eh.Invoke(this, e15);
                    break;
                // The email test result raises EmailTest_OK or EmailTest_Failed with code and
                // description only.
                case ResponseCode.VNPR_RESPONSE_OK_CHECK_SETUP_EMAIL:
                    UIEventArgs e16 = new UIEventArgs();
                    e16.Description = UI_RESPONSE.EmailTest_OK;
                    e16.ResponseCode = e.ResponseCode;
                    e16.SubDescription = e.Description;
                    eh.Invoke(this, e16);
                    break;
                case ResponseCode.VNPR_RESPONSE_ERROR_CHECK_SETUP_EMAIL:
                    UIEventArgs e17 = new UIEventArgs();
                    e17.Description = UI_RESPONSE.EmailTest_Failed;
                    e17.ResponseCode = e.ResponseCode;
                    e17.SubDescription = e.Description;
                    eh.Invoke(this, e17);
                    break;
                // A DDNS test success carries e.Data, while a failure carries the server
                // description in Data.
                case ResponseCode.VNPR_RESPONSE_OK_TEST_DDNS:
                    UIEventArgs e18 = new UIEventArgs();
                    e18.Description = UI_RESPONSE.DDNStest_OK;
                    e18.ResponseCode = e.ResponseCode;
                    e18.SubDescription = e.Description;
                    e18.Data = e.Data;
                    eh.Invoke(this, e18);
                    break;
                case ResponseCode.VNPR_RESPONSE_ERROR_TEST_DDNS:
                    UIEventArgs e19 = new UIEventArgs();
                    e19.Description = UI_RESPONSE.DDNStest_failed;
                    e19.ResponseCode = e.ResponseCode;
                    e19.SubDescription = e.Description;
                    e19.Data = e.Description;
                    eh.Invoke(this, e19);
                    break;
                // The backup-size result arrives as raw bytes and is unpacked into
                // VNP_BACKUP_MANUAL before being raised. If Data is not a byte array, the cast
                // throws InvalidCastException.
                case ResponseCode.VNPR_RESPONSE_OK_CALCULATE_BACKUP_SIZE:
                    VNP_BACKUP_MANUAL tmp = (VNP_BACKUP_MANUAL)DataMan.Utility.ObjectByteArrayConverter.ByteArrayToObject((byte[])e.Data, typeof(VNP_BACKUP_MANUAL));
                    UIEventArgs e20 = new UIEventArgs();
                    e20.Description = UI_RESPONSE.BackupCalculateInfo_OK;
                    e20.ResponseCode = e.ResponseCode;
                    e20.SubDescription = e.Description;
                    e20.Data = tmp as object;
                    eh.Invoke(this, e20);
                    break;
                case ResponseCode.VNPR_RESPONSE_OK_PSET_TEST:
                    byte[] bPreset = (byte[])e.Data;
                    
                    break;

                case ResponseCode.VNPR_RESPONSE_OK_BACKUPINFO:
                    VNP_BACKUP_INFO backup_info = e.Data as VNP_BACKUP_INFO;
                    break;
                case ResponseCode.VNPR_RESPONSE_OK_BACKUP_JOB:
                    VNP_BACKUP_JOB backup_job = e.Data as VNP_BACKUP_JOB;
                    break;
                // The log list is stored in _logitems, then LogViewData converts it and raises
                // LogSearch_OK.
                case ResponseCode.VNPR_RESPONSE_OK_LOGSEARCH:
                    _logitems = (List<VNP_LOG_ITEM>)e.Data;
                    LogViewData(_logitems);
                    break;
                // Builds parallel arrays of preset names and indices. For example, entries
                // ("Gate", 1) and (null, 2) give s = {"Gate", null} and b = {1, 2}, since null
                // names leave their slot null. Indices are truncated to bytes. Data is {names,
                // indices, list uid}, and Cmd repeats the index array.
                case ResponseCode.VNPR_RESPONSE_OK_GETPRESET:
                    VNP_PTZ_LIST list = e.Data as VNP_PTZ_LIST;
                    List<VNP_PTZ_UNIT> pzList = list.list;
                    string[] s = new string[list.list.Count];
                    byte[] b = new byte[list.list.Count];

                    for (int i = 0; i < list.list.Count; i++)
                    {
                        if (pzList[i].name != null)
                            s[i] = pzList[i].name;
                        b[i] = (byte)pzList[i].index;
                    }
                    UIEventArgs g_event = new UIEventArgs();
                    g_event.Description = UI_RESPONSE.Preset_OK;
                    g_event.Data = new object[] { s, b, list.uid };
                    g_event.Cmd = b ;

                    if (eh != null)
                        eh.Invoke(this, g_event);
                    break;
                // A record reply announces each camera (type 4) as CameraChange_OK with event_type
                // and uid.
                case ResponseCode.VNPR_RESPONSE_OK_RECORD:
                    System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> balist = e.Data as System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT>;
                    foreach (DataMan.Structs.VNP_BASE_UNIT info in balist)
                    {
                        switch (info.type)
                        {
                            case 4:
                                VNP_CAMERA camera = (VNP_CAMERA)info;
                                if (eh != null)
                                {
                                    UIEventArgs d = new UIEventArgs();
                                    d.Description = UI_RESPONSE.CameraChange_OK;
                                    d.ResponseCode = e.ResponseCode;
                                    d.SubDescription = e.Description;
                                    d.Cmd = camera.event_type;
                                    d.Data = camera.uid;
                                    eh.Invoke(this, d);
                                }
                                break;
                        }
                    }
                    break;
                // Recording-expiry replies are read only for type 69 objects. Cmd carries
                // rec_exp_hour and Data the camera uid.
                case ResponseCode.VNPR_RESPONSE_OK_REC_EXP_HOUR:
                    System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> RecExpHourList = e.Data as System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT>;
                    foreach (DataMan.Structs.VNP_BASE_UNIT dinfo in RecExpHourList)
                    {
                        switch (dinfo.type)
                        {
                            case 69:
                                VNP_CAMERA_EXP_HOUR campex = (VNP_CAMERA_EXP_HOUR)dinfo;
                                if (eh != null)
                                {
                                    UIEventArgs ex = new UIEventArgs();
                                    ex.Description = UI_RESPONSE.RecExpHourInfo_OK;
                                    ex.ResponseCode = e.ResponseCode;
                                    ex.SubDescription = e.Description;
                                    ex.Cmd = campex.rec_exp_hour;
                                    ex.Data = campex.uid;
                                    eh.Invoke(this, ex);
                                }
                                break;
                        }
                    }
                    break;
                // The failure path mirrors the success path, with RecExpHourInfo_Failed.
                case ResponseCode.VNPR_RESPONSE_ERROR_REC_EXP_HOUR:
                    System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> FailRecExpHourList = e.Data as System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT>;
                    foreach (DataMan.Structs.VNP_BASE_UNIT dinfo in FailRecExpHourList)
                    {
                        switch (dinfo.type)
                        {
                            case 69:
                                VNP_CAMERA_EXP_HOUR campex = (VNP_CAMERA_EXP_HOUR)dinfo;
                                if (eh != null)
                                {
                                    UIEventArgs ex = new UIEventArgs();
                                    ex.Description = UI_RESPONSE.RecExpHourInfo_Failed;
                                    ex.ResponseCode = e.ResponseCode;
                                    ex.SubDescription = e.Description;
                                    ex.Cmd = campex.rec_exp_hour;
                                    ex.Data = campex.uid;
                                    eh.Invoke(this, ex);
                                }
                                break;
                        }
                    }
                    break;
                // Every code in this group surfaces as Connect_Failed. Screens tell them apart by
                // ResponseCode and SubDescription, and any payload is passed in Data.
                case ResponseCode.VNPR_RESPONSE_ERROR_REG_FAILED:
                case ResponseCode.VNPR_RESPONSE_ERROR_DEVICE_NOT_REGISTERED:
                case ResponseCode.VNPR_RESPONSE_ERROR_CANT_ACQUIRE_NVR_UID:
                case ResponseCode.VNPR_RESPONSE_ERROR_NOT_ENOUGH_DISK:
                case ResponseCode.VNPR_RESPONSE_ERROR_LOST_CONNECTION:
                case ResponseCode.VNPR_RESPONSE_ERROR_PASSWORD_INVALID:
                case ResponseCode.VNPR_RESPONSE_ERROR_SOCKET:
                case ResponseCode.VNPR_RESPONSE_ERROR_PASSWORD_INVALID2:
                case ResponseCode.VNPR_RESPONSE_ERROR_LOGIN_FAILED:
                case ResponseCode.VNPR_RESPONSE_ERROR_RESOURCE_UNAVAILABLE:
                case ResponseCode.VNPR_RESPONSE_ERROR_SERVICE_UNAVAILABLE:
                case ResponseCode.VNPR_RESPONSE_ERROR_RESPONSE_TIME_OUT:
                case ResponseCode.VNPR_RESPONSE_ERROR_NOT_ENOUGH_LICENSE:
                case ResponseCode.VNPR_RESPONSE_ERROR_MEDIA_SKIP:
                case ResponseCode.VNPR_RESPONSE_ERROR_UNKNOWN_RESPONSE:
                case ResponseCode.VNPR_RESPONSE_ERROR_OBJECT_NOT_FOUND:
                case ResponseCode.VNPR_RESPONSE_ERROR_BAD_METHOD_TYPE:
                case ResponseCode.VNPR_RESPONSE_ERROR_NO_SEND_EXPECTED_RESPONSE:
                case ResponseCode.VNPR_RESPONSE_ERROR_INVALID_ARGUMENT:
                case ResponseCode.VNPR_RESPONSE_ERROR_INVALID_OBJECT_LIST:
                case ResponseCode.VNPR_RESPONSE_ERROR_INVALID_PACKET:
                case ResponseCode.VNPR_RESPONSE_ERROR_INVALID_POINTER:
                case ResponseCode.VNPR_RESPONSE_ERROR_OPERATION_FAILED:
                case ResponseCode.VNPR_RESPONSE_ERROR_OUT_OF_MEMORY:
                case ResponseCode.VNPR_RESPONSE_ERROR_UNKNOWN:
                case ResponseCode.VNPR_RESPONSE_ERROR_WRONG_OBJECT_TYPE:
                case ResponseCode.VNPR_RESPONSE_ERROR_WRONG_PARAMETER:
                case ResponseCode.VNPR_RESPONSE_ERROR_SERVER_INTERNAL:
                case ResponseCode.VNPR_RESPONSE_ERROR_CONFILCT_OBJECT:
                case ResponseCode.VNPR_RESPONSE_ERROR_INDEX_OUT_RANGE:
                case ResponseCode.VNPR_RESPONSE_ERROR_FILE_NOT_FOUND:
                case ResponseCode.VNPR_RESPONSE_ERROR_OPEN_FILE:
                case ResponseCode.VNPR_RESPONSE_ERROR_READ_FILE:
                case ResponseCode.VNPR_RESPONSE_ERROR_WRITE_FILE:
                case ResponseCode.VNPR_RESPONSE_ERROR_NO_FILE_EXT:
                case ResponseCode.VNPR_RESPONSE_ERROR_INVALID_FILTER:
                case ResponseCode.VNPR_RESPONSE_ERROR_UPGRADE_NEEDED:
                case ResponseCode.VNPR_RESPONSE_ERROR_INI_NO_KEY:
                case ResponseCode.VNPR_RESPONSE_ERROR_INI_INVALID_KEY:
                case ResponseCode.VNPR_RESPONSE_ERROR_INI_INVALID_VALUE:
                case ResponseCode.VNPR_RESPONSE_ERROR_NO_ENOUGH_DATA:
                case ResponseCode.VNPR_RESPONSE_ERROR_DECOMPRESS_FAILED:
                case ResponseCode.VNPR_RESPONSE_ERROR_DECODE_FAILED:
                case ResponseCode.VNPR_RESPONSE_ERROR_IVA_FAILED:
                case ResponseCode.VNPR_RESPONSE_ERROR_WRONG_OBJECT:
                case ResponseCode.VNPR_RESPONSE_ERROR_OBJECT_CREATE_FAILED:     
                case ResponseCode.VNPR_RESPONSE_ERROR_SYSTEM_INITIALIZATION_FAILED:     
                case ResponseCode.VNPR_RESPONSE_ERROR_DDNS_FULL:                
                case ResponseCode.VNPR_RESPONSE_ERROR_USER_GROUP_FULL:      
                case ResponseCode.VNPR_RESPONSE_ERROR_DELETE_FAILED:        
                case ResponseCode.VNPR_RESPONSE_ERROR_NOT_ENOUGH_DISK_SPACE:    
                case ResponseCode.VNPR_RESPONSE_ERROR_INVALID_REC_TIME:             
                case ResponseCode.VNPR_RESPONSE_ERROR_CANCELED_REQUEST:             
                case ResponseCode.VNPR_RESPONSE_ERROR_SESSION_IS_INVALID:           
                case ResponseCode.VNPR_RESPONSE_ERROR_INVALID_VIDEOOUT_INDEX:       
                case ResponseCode.VNPR_RESPONSE_ERROR_CANT_OPEN_SPECAIL_DEVICE:     
                case ResponseCode.VNPR_RESPONSE_ERROR_PROTOCOL_VERSION_NOT_MATCHED: 
                case ResponseCode.VNPR_RESPONSE_ERROR_HOLIDAY_COUNT_IS_FULL:        
                case ResponseCode.VNPR_RESPONSE_ERROR_TIME_SYNC_FAIL:       
                case ResponseCode.VNPR_RESPONSE_ERROR_DB_ERROR:     
                case ResponseCode.VNPR_RESPONSE_ERROR_PTZ_TYPE_MISMATCH:        
                case ResponseCode.VNPR_RESPONSE_ERROR_DEVICE_SDK_ERROR:     
                case ResponseCode.VNPR_RESPONSE_ERROR_SMTP_LOGIN:       
                case ResponseCode.VNPR_RESPONSE_ERROR_EXPORT_FAILED:        
                case ResponseCode.VNPR_RESPONSE_ERROR_GET_NTP_SERVER_EVENT:     
                case ResponseCode.VNPR_RESPONSE_ERROR_GET_EXECUTION_FILE:       
                case ResponseCode.VNPR_RESPONSE_ERROR_DEVICE_EVENT_BITRATE_CHANGED:     
                case ResponseCode.VNPR_RESPONSE_ERROR_CANT_SHUTDOWM_NTP:        
                case ResponseCode.VNPR_RESPONSE_ERROR_DDNS_TEST_FAILED:     
                    if (eh != null)
                    {
                      
                        UIEventArgs ar = new UIEventArgs();
                        ar.Description = UI_RESPONSE.Connect_Failed;
                        ar.ResponseCode = e.ResponseCode;
                        ar.SubDescription = e.Description;
                        ar.Data = e.Data;
                        eh.Invoke(this, ar);
                    }
                    break;
                // This code and any response code not listed in the switch raise nothing.
                case ResponseCode.VNPR_RESPONSE_ERROR_CHILD_NOT_EMPTY:  
                    break;
            }
        }

        /// <summary>
        /// Stores the DataMan object and starts the background frame thread. The thread loops for
        /// as long as dataman is non-null. It is marked as a background thread, so it does not keep
        /// the process alive. Each call starts one more thread.
        /// </summary>
        public void RegisterDataMan(DataMan.DataMan dataMan)
		{
			dataman = dataMan;

            Thread H264timer_Task = new Thread(H264timer_Tick);
            H264timer_Task.IsBackground = true;
            H264timer_Task.Name = "[WEB][SETUP] H264timer_Tick";
            H264timer_Task.Start();
		}

		/// <summary>
		/// Clearing dataman makes every frame loop exit at its next loop check. The getters then
		/// fall back to null, empty lists or new objects.
		/// </summary>
		public void UnregisterDataMan()
		{
			dataman = null;
		}

        /// <summary>
        /// Must be called before log results are converted, because ConvertLogTimeTToDateTime reads
        /// the stored value.
        /// </summary>
        public void SetTimeZoneInfo(VNP_RES_TIMEZONE_INFO info)
        {
            _timezone_info = info;
        }

        /// <summary>
        /// Does nothing when no DataMan is registered.
        /// </summary>
        public void RetSetupAuth()
        {
            if (dataman != null)
                dataman.RequestRetSetupAuth(MainSystem.g_serverGroupID);
        }

        #region 공용함수

        /// <summary>
        /// The list getters in this region return null when no DataMan is registered. GetAllObjects
        /// returns an empty list instead.
        /// </summary>
        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllCameras()
        {
            if (dataman == null)
                return null;

            return dataman.GetAllCameras(MainSystem.g_serverGroupID);
        }

        /// <summary>
        /// Returns the video entries DataMan holds for the given uid.
        /// </summary>
        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllVideos(uint uid)
        {
            if (dataman == null)
                return null;

            return dataman.GetAllVideos(MainSystem.g_serverGroupID, uid);
        }

        /// <summary>
        /// Looks up any object in the group by uid alone.
        /// </summary>
        public VNP_BASE_UNIT GetObject(uint objectID)
        {
            if (dataman == null)
                return null;

            return dataman.GetObject(g_serverGroupID, objectID);
        }

        /// <summary>
        /// Returns the lines of one schedule, identified by its uid.
        /// </summary>
        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllScheduleLines(uint scheduleID)
        {
            if (dataman == null)
                return null;

            return dataman.GetAllScheduleLines(g_serverGroupID, scheduleID);
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllSchedules()
        {
            if (dataman == null)
                return null;

            return dataman.GetAllSchedules(g_serverGroupID);
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllAlarmIns(uint deviceID)
        {
            if (dataman == null)
                return null;

            return dataman.GetAllAlarmIns(g_serverGroupID, deviceID);
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllIpFilters()
        {
            if (dataman == null)
                return null;

            return dataman.GetAllIpFilters(g_serverGroupID);
        }

        /// <summary>
        /// Note that this calls DataMan's GetAllRecvBitrate.
        /// </summary>
        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllRecBitrate()
        {
            if (dataman == null)
                return null;

            return dataman.GetAllRecvBitrate(g_serverGroupID);
        }

        /// <summary>
        /// Returns an empty list rather than null, so callers can enumerate without a test.
        /// </summary>
        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllObjects()
        {
            if (dataman == null)
                return new List<VNP_BASE_UNIT>();

            return dataman.GetAllObjects(g_serverGroupID);
        }

        /// <summary>
        /// Raises WaitStart_Event with a null sender. The sec argument plays no part in the event.
        /// </summary>
        public void WaitStart(int sec)
        {
            UIEventArgs d = new UIEventArgs();
            d.Description = UI_RESPONSE.WaitStart_Event;
            eh.Invoke(null, d);
        }
   
  
		/// <summary>
		/// Closes the wait indication. dm_Response calls it after an object-list reply.
		/// </summary>
		public void WaitEnd()
		{
            UIEventArgs d = new UIEventArgs();
            d.Description = UI_RESPONSE.WaitEnd_Event;
            eh.Invoke(null, d);
		}

        #endregion

        /// <summary>
        /// Maps a setup object type to a create request with the matching class and subtype. Sender
        /// must be of the class cast for that type, or the cast throws InvalidCastException. CC and
        /// receiver entries reuse the email subtype with their own classes. The types listed in the
        /// last group send nothing.
        /// </summary>
        public void Dataman_CreateObject(object Sender, SetupObjectType ObjectType)
        {
            switch (ObjectType)
            {
                case SetupObjectType.DeviceRegister_type:       // device V
                    dataman.RequestCreateObject<VNP_DEVICE>(g_serverGroupID, (VNP_DEVICE)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_DEVICE);
                    break;
                case SetupObjectType.RecordingSchedule_type:    // shcedule V
                    dataman.RequestCreateObject<VNP_SCHEDULE>(g_serverGroupID, (VNP_SCHEDULE)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_SCHEDULE);
                    break;
                case SetupObjectType.BackupSchedule_type:       // backup schedule V
                    dataman.RequestCreateObject<VNP_BACKUP_SCHEDULE>(g_serverGroupID, (VNP_BACKUP_SCHEDULE)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_BACKUP_SCHEDULE_COMMON);
                    break;
                case SetupObjectType.UserInfo_type:             // user V
                    dataman.RequestCreateObject<VNP_USER>(g_serverGroupID, (VNP_USER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_USER);
                    break;
                case SetupObjectType.UserGroupInfo_type:        // usergroup V
                    dataman.RequestCreateObject<VNP_USER>(g_serverGroupID, (VNP_USER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_GROUP);
                    break;
                case SetupObjectType.Holiday_type:              // holiday V
                    dataman.RequestCreateObject<VNP_HOLIDAY>(g_serverGroupID, (VNP_HOLIDAY)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_HOLIDAY);
                    break;
                case SetupObjectType.EmailInfo_type:                // email info V
                    dataman.RequestCreateObject<VNP_EMAIL>(g_serverGroupID, (VNP_EMAIL)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EMAIL);
                    break;
                case SetupObjectType.Emailcc_type:
                   dataman.RequestCreateObject<VNP_EMAIL_CC>(g_serverGroupID, (VNP_EMAIL_CC)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EMAIL);
                    break;
                case SetupObjectType.Emailto_type:
                    dataman.RequestCreateObject<VNP_EMAIL_RECEIVER>(g_serverGroupID, (VNP_EMAIL_RECEIVER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EMAIL);
                    break;
                case SetupObjectType.CameraAlarmInfo_type:
                    dataman.RequestCreateObject<VNP_CAMERA_ALARM>(g_serverGroupID, (VNP_CAMERA_ALARM)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_CAMERA_ALARM);
                    break;
                case SetupObjectType.BackupNetwrok_type:
                case SetupObjectType.CameraRecEventInfo_type:
                case SetupObjectType.CameraInfoChangeAv_type:
                case SetupObjectType.CameraInfoChange_type:
                case SetupObjectType.CameraRecCameraInfo_type:
               case SetupObjectType.CameraActivation_type:
                case SetupObjectType.CameraDiskInfo_type:
                case SetupObjectType.CameraRecCommonInfo_type:
                case SetupObjectType.DeviceInfo_type:
                case SetupObjectType.DiskInfo_type:
                case SetupObjectType.NvrInfoChange_type:
                case SetupObjectType.NvrRegister_type:
                case SetupObjectType.NtpClient_type:
                case SetupObjectType.SystemSetting_type:
                case SetupObjectType.SystemLog_type:
                case SetupObjectType.Schedule_type:
                case SetupObjectType.SoundEvent_type:
                case SetupObjectType.NetworkSetting_type:
                case SetupObjectType.DDNS_type:
                case SetupObjectType.PresetInfo_type:
                case SetupObjectType.EventCameraInfo_type:
                case SetupObjectType.CameraEvent_type:
                    break;
            }

        }

        /// <summary>
        /// Maps a setup object type to a change request. The class Sender must have depends on the
        /// type, and the subtype tells the server which part of the object changed; several camera
        /// types send the same VNP_CAMERA with different subtypes.
        /// </summary>
        public void Dataman_ChangeObject(object Sender, SetupObjectType ObjectType)
        {
            switch (ObjectType)
            {
                case SetupObjectType.CameraRecEventInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_CAMERA)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_CHANGE_CAMERA_RECORD);
                    break;
                case SetupObjectType.CameraInfoChangeAv_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_CAMERA)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_CAMERA_AV);
                    break;
                case SetupObjectType.CameraActivation_type:
                    // Camera activation is changed through the NVR object, whose camera_activate
                    // array GetAllActivatedCameras reads.
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_NVR)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_CHANGE_CAMERA_ACTIVATE);
                    break;
                case SetupObjectType.CameraInfoChange_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_CAMERA)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_CAMERA_COMMON);
                    break;
                case SetupObjectType.DeviceInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_DEVICE)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_DEVICE);
                    break;
                case SetupObjectType.DiskInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_DISK_INFO)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_DISK_INFO);
                    break;
                case SetupObjectType.CameraDiskInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_CAMERA)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_RECORD_DISK);
                    break;
                // Common record settings are sent as the shared VNP_RECORD_INFO object, not per
                // camera.
                case SetupObjectType.CameraRecCommonInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_RECORD_INFO)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_RECORD_INFO);
                    break;
                case SetupObjectType.NvrInfoChange_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_NVR)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_NVR);
                    break;
                case SetupObjectType.NtpClient_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_NTP)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_NTP);
                    break;
                case SetupObjectType.BackupSchedule_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_BACKUP_SCHEDULE)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_BACKUP_SCHEDULE_COMMON);
                    break;
                case SetupObjectType.BackupNetwrok_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_BACKUP_COMMON)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_BACKUP_COMMON);
                    break;
                case SetupObjectType.UserInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_USER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_USER);
                    break;
                case SetupObjectType.UserGroupInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_USER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_GROUP);
                    break;
                case SetupObjectType.SystemSetting_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_SYSTEM_SETTING)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_SYSTEM_SETTING);
                    break;
                // The log setting is sent as a VNP_SYSTEM_SETTING with the log subtype.
                case SetupObjectType.SystemLog_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_SYSTEM_SETTING)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_LOG);
                    break;
                case SetupObjectType.Schedule_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_CAMERA)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_CHANGE_CAMERA_SCHEDULE);
                    break;
                case SetupObjectType.Holiday_type: 
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_HOLIDAY)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_HOLIDAY);
                    break;
                case SetupObjectType.SoundEvent_type: 
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_EVENT_SOUND)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EVENT_SOUND);
                    break;
                case SetupObjectType.EmailInfo_type: 
                    // Email settings go out as a list, so the caller passes every related email
                    // unit in one request.
                    dataman.RequestChangeObject(g_serverGroupID, (List<VNP_BASE_UNIT>)Sender, (byte)DataMan.Enumerations.VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EMAIL);

                    break;
                // CC and receiver types send nothing here. They are created and deleted
                // individually through the other two methods.
                case SetupObjectType.Emailcc_type: 
                case SetupObjectType.Emailto_type:
                    break;
                case SetupObjectType.NetworkSetting_type:
                    
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_NETWORK_INFO)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_NETWORK);
                    break;
                case SetupObjectType.DDNS_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_DDNS_INFO)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_DDNS);
                    break;
                case SetupObjectType.CameraRecCameraInfo_type:
                case SetupObjectType.EventCameraInfo_type: 
                    break;
               // The preset type sends a VNP_ALARM_IN with the alarm-in subtype, and the
               // camera-event type sends a camera with the alarm-out subtype.
               case  SetupObjectType.PresetInfo_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_ALARM_IN)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_ALARMIN);
                    break;
               case SetupObjectType.CameraEvent_type:
                    dataman.RequestChangeObject(g_serverGroupID, (VNP_CAMERA)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_ALARMOUT);
                    break;
            }

        }

        /// <summary>
        /// Sends new video settings for one video source of a camera.
        /// </summary>
        public void Dataman_ChangeVideoData(VNP_VIDEO_SETTING videoSetting, VideoSource videoSource)
        {
            dataman.RequestChangeVideoSettings(g_serverGroupID, videoSetting, videoSource);
        }

        /// <summary>
        /// Maps a setup object type to a delete request. A null Sender is ignored before any cast.
        /// </summary>
        public void Dataman_DeleteObject(object Sender, SetupObjectType ObjectType)
        {
            if (Sender == null)
                return;

            switch (ObjectType)
            {
                case SetupObjectType.DeviceInfo_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_DEVICE)(VNP_DEVICE)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_DEVICE);
                    break;
                case SetupObjectType.RecordingSchedule_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_SCHEDULE)(VNP_SCHEDULE)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_SCHEDULE);
                    break;
                case SetupObjectType.BackupSchedule_type:
                    // Backup schedules, emails and camera alarms accept any VNP_BASE_UNIT. The
                    // camera-alarm delete uses the alarm-in subtype.
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_BASE_UNIT)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_BACKUP_SCHEDULE_COMMON);
                    break;
                case SetupObjectType.UserInfo_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_USER)(VNP_USER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_USER);
                    break;
                case SetupObjectType.UserGroupInfo_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_USER)(VNP_USER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_GROUP);
                    break;
                case SetupObjectType.Holiday_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_HOLIDAY)(VNP_HOLIDAY)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_HOLIDAY);
                    break;
                case SetupObjectType.EmailInfo_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_BASE_UNIT)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EMAIL);
                    break;
                case SetupObjectType.Emailcc_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_EMAIL_CC)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EMAIL);
                    break;
                case SetupObjectType.Emailto_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_EMAIL_RECEIVER)Sender, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_EMAIL);
                    break;
                case SetupObjectType.CameraAlarmInfo_type:
                    dataman.RequestDeleteObject(g_serverGroupID, (VNP_BASE_UNIT)Sender,(byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_ALARM_IN);
                    break;
                case SetupObjectType.BackupNetwrok_type:
                case SetupObjectType.CameraRecEventInfo_type:
                case SetupObjectType.CameraInfoChangeAv_type:
                case SetupObjectType.CameraInfoChange_type:
                case SetupObjectType.CameraRecCameraInfo_type:
                case SetupObjectType.CameraActivation_type:
                case SetupObjectType.CameraDiskInfo_type:
                case SetupObjectType.CameraRecCommonInfo_type:
                case SetupObjectType.DeviceRegister_type:
                case SetupObjectType.DiskInfo_type:
                case SetupObjectType.NvrInfoChange_type:
                case SetupObjectType.NvrRegister_type:
                case SetupObjectType.NtpClient_type:
                case SetupObjectType.SystemSetting_type:
                case SetupObjectType.SystemLog_type:
                case SetupObjectType.Schedule_type:
                case SetupObjectType.SoundEvent_type:
                case SetupObjectType.NetworkSetting_type:
                case SetupObjectType.DDNS_type:
                case SetupObjectType.PresetInfo_type:
                case SetupObjectType.EventCameraInfo_type:
                case SetupObjectType.CameraEvent_type:
                    break;
            }
        
        }


        /// <summary>
        /// Each read scans the whole object list again, so code that needs several fields should
        /// read the property once into a local.
        /// </summary>
        public VNP_RECORD_INFO RecordInfo
        {
            get
            {
                if (dataman == null)
                    return new VNP_RECORD_INFO();
                // shared info와 일치하는 객체 리턴
                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_RECORD_INFO; }) as VNP_RECORD_INFO;
            }
        }

        /// <summary>
        /// Returns a new, empty VNP_BASE_UNIT without DataMan. Otherwise it returns the
        /// user-group-root object found by type, with no cast.
        /// </summary>
        public VNP_BASE_UNIT UserGroupRoot
        {
            get
            {
                if (dataman == null)
                    return new VNP_BASE_UNIT();

                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_USER_GROUP_ROOT; });
            }
        }

        /// <summary>
        /// Without DataMan this returns a new VNP_DDNS_INFO. Otherwise it returns the DDNS object
        /// found by type, or null if the `as` cast does not apply.
        /// </summary>
        public VNP_DDNS_INFO DDNS_Info
        {
            get
            {
                if (dataman == null)
                    return new VNP_DDNS_INFO();

                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_DDNS_INFO; }) as VNP_DDNS_INFO;           
            }
        }

        /// <summary>
        /// The system-setting object, found by type with each read. GetSetting reads this property.
        /// </summary>
        public VNP_SYSTEM_SETTING System_Setting
        {
            get
            {
                if (dataman == null)
                    return new VNP_SYSTEM_SETTING();

                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_SYSTEM_SETTING; }) as VNP_SYSTEM_SETTING;
            }
        }

        /// <summary>
        /// The network object, found by type. It is the same object ChangeNetworkInfo sends back.
        /// </summary>
        public VNP_NETWORK_INFO Network_Info
        {
            get
            {
                if (dataman == null)
                    return new VNP_NETWORK_INFO();

                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_NETWORK_INFO; }) as VNP_NETWORK_INFO;
            }
        }

        /// <summary>
        /// Unlike the type-based lookups, the schedule root is fetched by a fixed uid taken from
        /// EventGroup.
        /// </summary>
        public VNP_BASE_UNIT ScheduleRoot
        {
            get
            {
                if (dataman == null)
                    return new VNP_BASE_UNIT();

                return dataman.GetObject(g_serverGroupID, (uint)EventGroup.GROUP_EVENT_SCHEDULE);
            }
        }

        /// <summary>
        /// Device, vendor, camera and user-group lists come from DataMan's dedicated getters and
        /// are empty lists without DataMan.
        /// </summary>
        public List<VNP_BASE_UNIT> DeviceList
        {
            get
            {
                if (dataman == null)
                    return new List<VNP_BASE_UNIT>();

                return dataman.GetAllDevices(g_serverGroupID);
            }
        }

        public List<VNP_BASE_UNIT> VendorList
        {
            get
            {
                if (dataman == null)
                    return new List<VNP_BASE_UNIT>();

                return dataman.GetAllVendors(g_serverGroupID);
            }
        }

        public List<VNP_BASE_UNIT> CameraList
        {
            get
            {
                if (dataman == null)
                    return new List<VNP_BASE_UNIT>();

                return dataman.GetAllCameras(g_serverGroupID);
            }
        }

        public List<VNP_BASE_UNIT> UserGroupList
        {
            get
            {
                if (dataman == null)
                    return new List<VNP_BASE_UNIT>();

                return dataman.GetAllUserGroups(g_serverGroupID);
            }
        }

        /// <summary>
        /// Users are filtered from the full object list by the user type with FindAll, so there may
        /// be any number of them.
        /// </summary>
        public List<VNP_BASE_UNIT> UserList
        {
            get
            {
                if (dataman == null)
                    return new List<VNP_BASE_UNIT>();

                return ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_USER; });
            }
        }

        public VNP_NTP NTP
        {
            get
            {
                if (dataman == null)
                    return new VNP_NTP();

                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_NTPCLIENT; }) as VNP_NTP;
            }
        }

        public VNP_EVENT_SOUND EventSound
        {
            get
            {
                if (dataman == null)
                    return new VNP_EVENT_SOUND();

                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_EVENT_SOUND; }) as VNP_EVENT_SOUND;
            }
        }

        /// <summary>
        /// Searches for the backup-schedule-common type code and casts the match to
        /// VNP_BACKUP_COMMON. It yields null if that object is of another class.
        /// </summary>
        public VNP_BACKUP_COMMON Backup_Common
        {
            get
            {
                if (dataman == null)
                    return new VNP_BACKUP_COMMON();

                return ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_BACKUP_SCHEDULE_COMMON; }) as VNP_BACKUP_COMMON;
            }
        }

        /// <summary>
        /// All backup timer entries, gathered by type from the full object list.
        /// </summary>
        public List<VNP_BASE_UNIT> BackupList
        {
            get
            {
                if (dataman == null)
                    return new List<VNP_BASE_UNIT>();
                return ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), obj => { return obj.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_BACKUP_SCHEDULE_TIMER; });
            }
        }

        /// <summary>
        /// These two read DataMan directly, with no fallback for a missing DataMan.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllEventSound()
        {
            return dataman.GetAllEventSounds(g_serverGroupID);
        }

        public List<VNP_BASE_UNIT> GetAllEventSoundFiles()
        {
            return dataman.GetAllEventSoundFiles(g_serverGroupID);
        }

        private void GetEventType(object sender, byte EventType)
        {

            switch (EventType)
            {

                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_REC:
                    break;
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_MD:
                    break;

                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_IA:
                    break;
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_MC:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_FC:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_PA:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_SD:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_SE:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_TD:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_TL:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_VC:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_HD:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_NM:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_ALARM_IN:
                    break;
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_ALARM_OUT:
                    break; 
                case (byte)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_BU:
                        break;
            }

        }

        #region Code에서 쓰는 함수모음

        // 시간대를 가져옴
        public void GetTimeZoneInfo(ref VNP_RES_TIMEZONE_INFO ret_timezone_info)
        {
            // Overwrites the caller's variable with the stored time-zone value from
            // SetTimeZoneInfo.
            ret_timezone_info = _timezone_info;
        }

        // record안의 정보를 가져옴
        public void GetRecord_Info(ref VNP_RECORD_INFO ret_record_info)
        {
            // Same lookup as RecordInfo, but the result goes into the caller's variable and there
            // is no DataMan fallback.
            ret_record_info = ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(dataman.GetAllObjects(g_serverGroupID), item => { return item.type == (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_RECORD_INFO; }) as VNP_RECORD_INFO;
        }
        
        // disk의 공간을 가져옴
        public VNPE_DRIVE_INDEX GetVNPE_DRIVE_INDEXbyDiskName(char disk_name)
        {
            // Maps a drive letter to its drive index, without regard to case, so 'd' and 'D' both
            // give VNPE_DRIVE_INDEX_D. Any other character, such as '1', returns the enum value 0.
            VNPE_DRIVE_INDEX ret_index = 0;
            switch (disk_name)
            {
                case 'A':
                case 'a':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_A;
                    break;
                case 'B':
                case 'b':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_B;
                    break;
                case 'C':
                case 'c':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_C;
                    break;
                case 'D':
                case 'd':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_D;
                    break;
                case 'E':
                case 'e':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_E;
                    break;
                case 'F':
                case 'f':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_F;
                    break;
                case 'G':
                case 'g':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_G;
                    break;
                case 'H':
                case 'h':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_H;
                    break;
                case 'I':
                case 'i':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_I;
                    break;
                case 'J':
                case 'j':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_J;
                    break;
                case 'K':
                case 'k':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_K;
                    break;
                case 'L':
                case 'l':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_L;
                    break;
                case 'M':
                case 'm':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_M;
                    break;
                case 'N':
                case 'n':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_N;
                    break;
                case 'O':
                case 'o':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_O;
                    break;
                case 'P':
                case 'p':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_P;
                    break;
                case 'Q':
                case 'q':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_Q;
                    break;
                case 'R':
                case 'r':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_R;
                    break;
                case 'S':
                case 's':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_S;
                    break;
                case 'T':
                case 't':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_T;
                    break;
                case 'U':
                case 'u':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_U;
                    break;
                case 'V':
                case 'v':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_V;
                    break;
                case 'W':
                case 'w':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_W;
                    break;
                case 'X':
                case 'x':
                    ret_index = DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_X;
                    break;
                case 'Y':
                case 'y':
                    ret_index =  DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_Y;
                    break;
                case 'Z':
                case 'z':
                    ret_index =  DataMan.Enumerations.VNPE_DRIVE_INDEX.VNPE_DRIVE_INDEX_Z;
                    break;
                default:
                    break;
            }
            return ret_index;

        }

         // 카메라의 비디오 정보 가져옴
        public VNP_VIDEO_INFO GetVideoInfo(uint cameraUid, VideoSource videoSource)
        {
            // Video info of one camera for the given source, straight from DataMan.
            return dataman.GetVideoInfo(g_serverGroupID, cameraUid, videoSource);
        }

        // 비디오 정보 가져옴
        public System.Collections.Generic.List<object[]> GetVideoInfo(VideoSource videoSource)
        {
            // Builds one row per camera for the video settings grid. The result is empty when
            // DataMan is missing or the camera list is null.
            var ret = new System.Collections.Generic.List<object[]>();
            if (DataManObj != null)
            {
                // When failed to get camera list
                var cameraInfos = DataManObj.GetAllCameras(MainSystem.g_serverGroupID);
                if (null == cameraInfos)
                    return ret;

                // Each camera entry is cast to VNP_CAMERA by the foreach, so an element of another
                // class throws InvalidCastException.
                foreach (VNP_CAMERA cameraInfo in cameraInfos)
                {
                    var cameraChannelNo = cameraInfo.activate_index;
                    var activActivated = cameraInfo.is_activated;
                    var cameraId = cameraInfo.uid;
                    var cameraInfo_name = ObjectByteArrayConverter.ByteArrayToString(cameraInfo.name);

                    int codec_type = 0;
                    uint Bitrate_value = 0;
                    uint Profile_value = 0;
                    System.Collections.Generic.Dictionary<string, SETUP_UI.Common.Structs.BitrateListPerResolution> Bitrate_list = new System.Collections.Generic.Dictionary<string, SETUP_UI.Common.Structs.BitrateListPerResolution>();
                    System.Collections.Generic.Dictionary<string, uint> Maxframerate_list = new System.Collections.Generic.Dictionary<string, uint>();

                    var resolutions = new System.Collections.Generic.List<string>();
                    var qualities = new System.Collections.Generic.List<string>();
                    var frameRates = new System.Collections.Generic.List<string>();
                    var compressions = new System.Collections.Generic.List<string>();
                    var bitrateControls = new System.Collections.Generic.List<string>();
                    var gopSizes = new System.Collections.Generic.List<string>();

                    // Only a video_on value of 1 counts as on. Any other value, including 2, gives
                    // false.
                    bool video_on_off = (cameraInfo.video_on == 1) ? true : false;

                    var videoSettingInfo = DataManObj.GetVideoInfo(MainSystem.g_serverGroupID, cameraInfo.uid, videoSource);
                    // Option lists are filled only when the camera has video info and its status
                    // has the lowest bit set. Otherwise the lists stay empty and a blank
                    // VNP_VIDEO_INFO is used, so the uid slot carries that object's default.
                    bool activeActivePerType = ((cameraInfo.status & 0x0001) != 0) ? true : false;
                    if (null != videoSettingInfo && activeActivePerType != false)
                    {
                        // The codec, bitrate and profile values stay 0 when sCodecInfo is null.
                        if (null != videoSettingInfo.sCodecInfo)
                        {
                            var sCodecInfo = videoSettingInfo.sCodecInfo;
                            codec_type = sCodecInfo.codec_type;
                            Bitrate_value = sCodecInfo.bitrate_value;
                            Profile_value = sCodecInfo.profile_mode;
                        }
                        Bitrate_list = GetBitrateList(videoSettingInfo);
                        Maxframerate_list = GetMaxFramerateList(videoSettingInfo);
                        resolutions.AddRange(GetResolution(videoSettingInfo));
                        qualities.AddRange(GetQuality(videoSettingInfo));
                        frameRates.AddRange(GetFramerate(videoSettingInfo));
                        compressions.AddRange(GetCompression(videoSettingInfo));
                        bitrateControls.AddRange(GetBitrateControl(videoSettingInfo));
                        gopSizes.AddRange(GetGopsize(videoSettingInfo));
                    }
                    else
                    {
                        videoSettingInfo = new VNP_VIDEO_INFO();
                    }

                    // Row layout by index: 0 channel, 1 activated, 2 camera uid, 3 name, 4 codec,
                    // 5 bitrate, 6 bitrate ranges, 7 max frame rates, 8 profile, 9 to 14 the
                    // option lists, 15 video-info uid, 16 video on. Readers depend on this order.
                    ret.Add(new object[] { cameraChannelNo, activActivated, cameraId, cameraInfo_name, codec_type, Bitrate_value, Bitrate_list, Maxframerate_list, Profile_value, resolutions, qualities, frameRates, compressions, bitrateControls, gopSizes, videoSettingInfo.uid, video_on_off });
                }

            }

            return ret;
        }

        // VBR의 범위를 정하는 함수
        private void SetVBRRange(VNP_VIDEO_INFO videoInfo, ref uint Bitrate_VBR_min, ref uint Bitrate_VBR_max)
        {
            // Copies the VBR bounds of the current resolution into the caller's variables. The
            // 1-based resolution_info_value selects the entry, so a value of 2 reads
            // resolutionList[1]. With no codec info, or a value of 0, the variables keep their
            // prior contents.
            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                var codecInfo = videoInfo.sCodecInfo;
                if (codecInfo.resolution_info_value > 0)
                {
                    int index = codecInfo.resolution_info_value - 1;
                    var resolutionInfo = codecInfo.resolutionList[index];

                    Bitrate_VBR_max = resolutionInfo.bitrate_VBR_max;
                    Bitrate_VBR_min = resolutionInfo.bitrate_VBR_min;
                }
            }
        }

        // CBR의 범위를 정하는 함수
        private void SetCBRRange(VNP_VIDEO_INFO videoInfo, ref uint Bitrate_CBR_min, ref uint Bitrate_CBR_max)
        {
            // Same selection as SetVBRRange, but for the CBR bounds.
            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                var codecInfo = videoInfo.sCodecInfo;
                if (codecInfo.resolution_info_value > 0)
                {
                    int index = codecInfo.resolution_info_value - 1;
                    var resolutionInfo = codecInfo.resolutionList[index];

                    Bitrate_CBR_max = resolutionInfo.bitrate_CBR_max;
                    Bitrate_CBR_min = resolutionInfo.bitrate_CBR_min;
                }
            }
        }

        // 해상도 리스트 출력 
        private System.Collections.Generic.List<string> GetResolution(VNP_VIDEO_INFO videoInfo)
        {
            // Element 0 is the current resolution's 1-based index as text, followed by
            // "width*height" for every entry, zero sizes included. For example, index 2 with
            // 1920x1080 and 1280x720 gives {"2", "1920*1080", "1280*720"}.
            var resolutions = new System.Collections.Generic.List<string>();
            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                resolutions.Add(videoInfo.sCodecInfo.resolution_info_value.ToString());
                foreach (var resolutionInfo in videoInfo.sCodecInfo.resolutionList)
                {
                    string resolution = string.Format("{0}*{1}", resolutionInfo.width, resolutionInfo.height);
                    resolutions.Add(resolution);
                }
            }
            return resolutions;
        }

        // Quality 리스트 출력
        private System.Collections.Generic.List<string> GetQuality(VNP_VIDEO_INFO videoInfo)
        {
            // Element 0 is the current quality, followed by "1" up to quality_count. For example,
            // value 3 with count 5 gives {"3", "1", "2", "3", "4", "5"}.
            var qualities = new System.Collections.Generic.List<string>();

            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                qualities.Add(videoInfo.sCodecInfo.quality_value.ToString());
                for (var i = 0; i < videoInfo.sCodecInfo.quality_count; ++i)
                {
                    qualities.Add((i + 1).ToString());
                }
            }
            return qualities;
        }

        // framerate 리스트 출력
        private System.Collections.Generic.List<string> GetFramerate(VNP_VIDEO_INFO videoInfo)
        {
            // Rates are stored in thousandths and divided down with integer division. For example,
            // a frame_rate_value of 25000 and a current framerate_max of 30000 give {"25", "1",
            // ..., "30"}. A value of 29970 would show as "29".
            var frameRates = new System.Collections.Generic.List<string>();

            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                var codecInfo = videoInfo.sCodecInfo;
                frameRates.Add((codecInfo.frame_rate_value / 1000).ToString());

                if (codecInfo.resolution_info_value > 0)
                {
                    int index = codecInfo.resolution_info_value - 1;
                    var resolutionInfo = codecInfo.resolutionList[index];

                    int maxframerate = (int)(resolutionInfo.framerate_max / 1000);
                    for (ushort i = 1; i <= maxframerate; ++i)
                    {
                        string s = i.ToString();
                        frameRates.Add(s);
                    }
                }
            }
            return frameRates;
        }

        // Compression 리스트 출력
        private System.Collections.Generic.List<string> GetCompression(VNP_VIDEO_INFO videoInfo)
        {
            // Element 0 is the current compression, followed by "1" up to compression_count.
            var compressions = new System.Collections.Generic.List<string>();

            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                compressions.Add(videoInfo.sCodecInfo.compression_value.ToString());
                for (int i = 0; i < videoInfo.sCodecInfo.compression_count; ++i)
                {
                    string s = (i + 1).ToString();
                    compressions.Add(s);
                }
            }
            return compressions;
        }

        // Bitrate control 리스트 출력
        private System.Collections.Generic.List<string> GetBitrateControl(VNP_VIDEO_INFO videoInfo)
        {
            // Element 0 is the current bitrate-control mode, followed by "1" up to
            // bitrate_control_count.
            var bitrateControls = new System.Collections.Generic.List<string>();

            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                bitrateControls.Add(videoInfo.sCodecInfo.bitrate_control_value.ToString());
                for (int i = 0; i < videoInfo.sCodecInfo.bitrate_control_count; ++i)
                {
                    string s = "";
                    s = (i + 1).ToString();

                    if (s.Length != 0 && s != "")
                    {
                        bitrateControls.Add(s);
                    }
                }
            }
            return bitrateControls;
        }

        // Gopsize 리스트 출력 
        private System.Collections.Generic.List<string> GetGopsize(VNP_VIDEO_INFO videoInfo)
        {
            // Element 0 is the current GOP size. The choices from gop_size_min to gop_size_max
            // follow only when both the value and the max are positive. For example, value 30, min
            // 1 and max 60 gives "30" followed by "1" through "60".
            var gopSizes = new System.Collections.Generic.List<string>();

            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                gopSizes.Add(videoInfo.sCodecInfo.gop_size_value.ToString());
                if (videoInfo.sCodecInfo.gop_size_value > 0 && videoInfo.sCodecInfo.gop_size_max > 0)
                {
                    for (int i = videoInfo.sCodecInfo.gop_size_min - 1; i < videoInfo.sCodecInfo.gop_size_max; ++i)
                    {
                        string s = (i + 1).ToString();
                        gopSizes.Add(s);
                    }
                }
            }
            return gopSizes;
        }

        // codec type 리스트 출력
        public System.Collections.Generic.List<VNP_CODEC_INFO> GetCodecType(uint camerauid)
        {
            // Codec list of one camera, straight from DataMan.
            return dataman.GetCodecType(g_serverGroupID, camerauid);
        }

        //Bitrate 리스트 출력
        private System.Collections.Generic.Dictionary<string, SETUP_UI.Common.Structs.BitrateListPerResolution> GetBitrateList(VNP_VIDEO_INFO videoInfo)
        {
            // Keys each nonzero-sized resolution by a display label and stores its CBR and VBR
            // minimum, maximum and default. A label produced twice makes Dictionary.Add throw
            // ArgumentException.
            var retList = new System.Collections.Generic.Dictionary<string, SETUP_UI.Common.Structs.BitrateListPerResolution>();

            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                foreach (var resolutionInfo in videoInfo.sCodecInfo.resolutionList)
                {
                    if (resolutionInfo.height != 0 && resolutionInfo.width != 0)
                    {
                        SETUP_UI.Common.Structs.BitrateListPerResolution newbitratelist = new SETUP_UI.Common.Structs.BitrateListPerResolution();
                        newbitratelist.m_nMinCBRBitrate = resolutionInfo.bitrate_CBR_min;
                        newbitratelist.m_nMaxCBRBitrate = resolutionInfo.bitrate_CBR_max;
                        newbitratelist.m_nMinVBRBitrate = resolutionInfo.bitrate_VBR_min;
                        newbitratelist.m_nMaxVBRBitrate = resolutionInfo.bitrate_VBR_max;
                        newbitratelist.m_nDefaultCBRBitrate = resolutionInfo.bitrate_CBR_default;
                        newbitratelist.m_nDefaultVBRBitrate = resolutionInfo.bitrate_VBR_default;

                        string resolution = string.Format("{0}*{1}", resolutionInfo.width, resolutionInfo.height);
                        // The first test that matches wins. 1280*720 is tested before the other
                        // 1280 widths, so it becomes "D4(1280*720)" while 1280*1024 becomes
                        // "SXGA(1280*1024)". A size with no match, such as 2560*1440, becomes
                        // "(2560*1440)".
                        if (resolution.Contains("160*"))
                        {
                            resolution = string.Format("QQVGA({0})", resolution);
                        }
                        else if (resolution.Contains("320*"))
                        {
                            resolution = string.Format("QVGA({0})", resolution);
                        }
                        else if (resolution.Contains("352*"))
                        {
                            resolution = string.Format("CIF({0})", resolution);
                        }
                        else if (resolution.Contains("640*"))
                        {
                            resolution = string.Format("VGA({0})", resolution);
                        }
                        else if (resolution.Contains("704*"))
                        {
                            resolution = string.Format("4CIF({0})", resolution);
                        }
                        else if (resolution.Contains("720*"))
                        {
                            resolution = string.Format("D1({0})", resolution);
                        }
                        else if (resolution.Contains("800*"))
                        {
                            resolution = string.Format("SVGA({0})", resolution);
                        }
                        else if (resolution.Contains("1024*"))
                        {
                            resolution = string.Format("XGA({0})", resolution);
                        }
                        else if (resolution.Contains("1280*720"))
                        {
                            resolution = string.Format("D4({0})", resolution);
                        }
                        else if (resolution.Contains("1280*"))
                        {
                            resolution = string.Format("SXGA({0})", resolution);
                        }
                        else if (resolution.Contains("1600*"))
                        {
                            resolution = string.Format("UXGA({0})", resolution);
                        }
                        else if (resolution.Contains("1920*"))
                        {
                            resolution = string.Format("D3({0})", resolution);
                        }
                        else if (resolution.Contains("2048*"))
                        {
                            resolution = string.Format("QXGA({0})", resolution);
                        }
                        else
                        {
                            resolution = "(" + resolution + ")";
                        }

                        retList.Add(resolution, newbitratelist);
                    }
                }
            }

            return retList;
        }

         // Framerate의 MAX 값 리스트 출력
        private System.Collections.Generic.Dictionary<string, uint> GetMaxFramerateList(VNP_VIDEO_INFO videoInfo)
        {
            // Uses the same labels as GetBitrateList, mapped to each resolution's maximum frame
            // rate.
            var framerateList = new System.Collections.Generic.Dictionary<string, uint>();

            if (null != videoInfo && null != videoInfo.sCodecInfo)
            {
                foreach (var resolutionInfo in videoInfo.sCodecInfo.resolutionList)
                {
                    if (resolutionInfo.height != 0 && resolutionInfo.width != 0)
                    {
                        string resolution = string.Format("{0}*{1}", resolutionInfo.width, resolutionInfo.height);
                        if (resolution.Contains("160*"))
                        {
                            resolution = string.Format("QQVGA({0})", resolution);
                        }
                        else if (resolution.Contains("320*"))
                        {
                            resolution = string.Format("QVGA({0})", resolution);
                        }
                        else if (resolution.Contains("352*"))
                        {
                            resolution = string.Format("CIF({0})", resolution);
                        }
                        else if (resolution.Contains("640*"))
                        {
                            resolution = string.Format("VGA({0})", resolution);
                        }
                        else if (resolution.Contains("704*"))
                        {
                            resolution = string.Format("4CIF({0})", resolution);
                        }
                        else if (resolution.Contains("720*"))
                        {
                            resolution = string.Format("D1({0})", resolution);
                        }
                        else if (resolution.Contains("800*"))
                        {
                            resolution = string.Format("SVGA({0})", resolution);
                        }
                        else if (resolution.Contains("1024*"))
                        {
                            resolution = string.Format("XGA({0})", resolution);
                        }
                        else if (resolution.Contains("1280*720"))
                        {
                            resolution = string.Format("D4({0})", resolution);
                        }
                        else if (resolution.Contains("1280*"))
                        {
                            resolution = string.Format("SXGA({0})", resolution);
                        }
                        else if (resolution.Contains("1600*"))
                        {
                            resolution = string.Format("UXGA({0})", resolution);
                        }
                        else if (resolution.Contains("1920*"))
                        {
                            resolution = string.Format("D3({0})", resolution);
                        }
                        else if (resolution.Contains("2048*"))
                        {
                            resolution = string.Format("QXGA({0})", resolution);
                        }
                        else
                        {
                            resolution = "(" + resolution + ")";
                        }

                        // Thousandths are divided down, so a framerate_max of 30000 gives 30.
                        // Anything below 1000 gives 0 and the entry is left out.
                        uint maxfps = resolutionInfo.framerate_max / 1000;
                        if (maxfps != 0)
                            framerateList.Add(resolution, maxfps);
                    }
                }
            }

            return framerateList;
        }

        // 사용자 그룹 이름 출력
        public Object[] UserGroupRootInfoData()
        {
            // Each UserGroupRoot access scans the object list again. Without DataMan the values
            // come from a new, empty unit. The array order is name, description, depth_l, uid,
            // type.
            string cameraInfo_name = ObjectByteArrayConverter.ByteArrayToString(UserGroupRoot.name);
            string cameraInfo_Description = ObjectByteArrayConverter.ByteArrayToString(UserGroupRoot.description);
            byte cameraInfo_depth_l = UserGroupRoot.depth_l;
            uint object_id = UserGroupRoot.uid;
            return new Object[] { cameraInfo_name, cameraInfo_Description, cameraInfo_depth_l, object_id, UserGroupRoot.type };
        }

        // H264 Video Decode Timer
        private void H264timer_Tick()
        {
            // Background frame loop for tile 1, started by RegisterDataMan. While _isRunning is
            // set, it takes a frame from DataMan, checks and copies its payload, and fills a
            // FrameInfo. It also updates the rate and I-frame-only state, announces a new stream
            // on the first frame, and hands the frame to StreamBuffers.
            int date = 0;
            byte Isview = 0;
            int i = 0;
            // The loop ends once UnregisterDataMan clears dataman.
            while (dataman != null)
            {
                if (_isRunning)
                {
                try
                {
                    // Reads from media channel 1. The call also fills date and Isview, which
                    // adjust the recorded time below.
                    byte[] data = dataman.GetNextVideoFrame(1, ref date, ref Isview);
                    if (data != null)
                    {
                        FrameInfo _info = new FrameInfo();
                        MEDIA_VIDEO_HEADER header = (MEDIA_VIDEO_HEADER)ObjectByteArrayConverter.ByteArrayToObject(data, typeof(MEDIA_VIDEO_HEADER));
                        long frameSize = (long)header.frame_size;
                        // Drops buffers shorter than 28 bytes, or whose frame_size does not fit
                        // after those 28 bytes. For example, a 1028-byte buffer is accepted with
                        // frame_size 1000 and rejected with 1001.
                        if (data.Length < 28 || frameSize < 0 || frameSize > (long)data.Length - 28)
                            continue;
                        byte[] frame = new byte[header.frame_size];
                        // The payload starts after the first 28 bytes, which were parsed as
                        // MEDIA_VIDEO_HEADER.
                        Buffer.BlockCopy(data, 28, frame, 0, (int)header.frame_size);

                        // When Isview is 1, 3600 is subtracted from date before it is used as the
                        // offset below.
                        if (Isview == 1)
                            date -= 3600;

                        _info.isMotion = header.is_motion;
                        _info.isAlarm = header.is_alarm;
                        _info.frame_size = header.frame_size;
                        _info.frame_type = header.frame_type;
                        _info.codec_type = header.codec_type;
                        _info.frame_width = header.frame_width;
                        _info.frame_height = header.frame_height;
                        _info.frame_rate = header.frame_rate;
                        // The recorded time is the header time minus the offset returned by
                        // GetNextVideoFrame.
                        _info.rec_time_high = header.rec_time_high - date;
                        _info.Frame = frame;
                        _info.AVMediaType = MediaType.MEDIA_VIDEO;
                        _info.FrameTime = DateTime.Now.Ticks;
                        _info.TimeStamp = (long)DateTime.Now.TimeOfDay.TotalMilliseconds;

                        // I-frame-only hysteresis. At a displayed rate of 33 fps and height 1080,
                        // the counter climbs each frame until it reaches 66 (twice the rate), and
                        // only then switches tile 1 to I-frames only. Once the stream is slower or
                        // 481 pixels tall or less, the counter counts back down to 0 before the
                        // mode is switched off.
                        if (_displayFps[i] > 32.0 && _info.frame_height > 481)
                        {
                            if (_countFpsMode[i] < _displayFps[i] * 2)
                            {
                                _countFpsMode[i]++;
                            }
                            else
                            {
                                StreamBuffers.Instance.SetOnlyIframe(i + 1, true);
                            }
                        }
                        else
                        {
                            if (_countFpsMode[i] > 0)
                            {
                                _countFpsMode[i]--;
                            }
                            else
                            {
                                StreamBuffers.Instance.SetOnlyIframe(i + 1, false);
                            }
                        }

                        // Codec types 19 and 2 are relabelled 20 at 2,000,000 pixels or more, or
                        // at exactly 1600x1200, with 1920x1080 exempt. For example, 2048x1536
                        // (3,145,728 pixels) becomes 20, while 1920x1080 (2,073,600) keeps its
                        // type.
                        if (_info.codec_type == 19 || _info.codec_type == 2)
                        {
                            if (_info.frame_width * _info.frame_height >= 2000000 || ((_info.frame_width == 1600) && _info.frame_height == 1200))
                            {
                                if (_info.frame_width != 1920 || _info.frame_height != 1080)
                                {
                                    _info.codec_type = 20;
                                }
                            }
                        }

                        // For any other codec, the payload is dropped and only the header fields
                        // reach the buffer.
                        if (_info.codec_type != 19 && _info.codec_type != 2)
                        {
                            _info.Frame = null;
                        }

                        // The first frame of type 1 after a clear starts the timing window and
                        // records the codec.
                        if (_firstFrame[i] && _info.frame_type == 1)
                        {
                            _date[i] = DateTime.Now.TimeOfDay;
                            _firstFrame[i] = false;
                            _curCodectype[i] = _info.codec_type;
                        }

                        // Every SAMPLE_SIZE frames the rate is measured, for example 20 frames in
                        // 0.8 s give 25 fps, and the window restarts. Then, on every frame,
                        // _displayFps moves 20 percent toward that value, so a display value of 10
                        // with a measured 30 becomes 14.
                        if (++_counter[i] == SAMPLE_SIZE)
                        {
                            var time = DateTime.Now.TimeOfDay;
                            var diff = time - _date[i];
                            _fps[i] = (double)_counter[i] / ((double)diff.TotalMilliseconds / 1000);
                            _counter[i] = 0;
                            _date[i] = time;
                        }

                        // 프레임 표시
                        _displayFps[i] += (_fps[i] - _displayFps[i]) * SPRINGNESS;

                        // Each frame carries the count from the last one-second window of
                        // _frameTimer_Tick.
                        _info.bufferingFramerate = _disframerate[i];

                        _fcounter[i]++;       

                        // The first frame after a clear triggers MediaOpenOk with its codec and
                        // size. Later frames do not, until ClearStreamBuffer resets the count.
                        _Icount[i]++;
                        if (_Icount[i] == 1)
                            MediaOpenOk(i + 1, _info.codec_type, (int)_info.frame_width, (int)_info.frame_height);

                        // Tile ids are 1-based, so slot 0 feeds tile 1.
                        StreamBuffers.Instance.PutVideoFrame(i + 1, _info);
                    }
                }
                catch (Exception)
                {
                    // An exception while fetching or unpacking a frame abandons this pass only.
                    continue;
                }
                }
                // Waits 8 ms between passes, which also keeps the idle loop light while _isRunning
                // is false.
                System.Threading.Thread.Sleep(8);
            }
        }
        // Audio Decode Timer
        private void Audiotimer_Tick()
		{
                // Audio counterpart of H264timer_Tick. While dataman is set and _isRunning is
                // true, it asks DataMan for the next audio frame on channel 1 every 5 ms.
                int date = 0;
                byte AudioIsview = 0;
                int i = 0;

                while (dataman != null)
                {
                    if (_isRunning)
                    {
                    try
                    {
				        dataman.GetNextAudioFrame(i + 1, ref date, ref AudioIsview);
					}
					catch (System.Exception)
					{
						continue;
					}
                    }
                    Thread.Sleep(5);
                }
		}
        
        private void MediaOpenOk(int tileID, int codec, int width, int height)
        {
            // Announces a newly opened stream on Mediaresponse with the array {tile id, camera id
            // of that tile, codec, width, height}.
            var tileInfo = TileInfos.Instance.GetTileInfoToTileID(tileID);

            UIEventArgs emsg = new UIEventArgs();
            emsg.Description = UI_RESPONSE.MEDIAOPEN_OK;
            emsg.Data = new int[] { tileID, tileInfo._cameraID, codec, width, height};

            ei.Invoke(this, emsg);
        }

        // to get when framerate
        private void _frameTimer_Tick(object sender, EventArgs e)
		{
			// Once more than 1000 ms have passed since _pretime, the frames counted since then
			// become _disframerate, and the count and window restart. For example, 27 frames over
			// 1.2 s gives 27. Calls within the 1000 ms change nothing, so the tick can fire more
			// often than once a second.
			for (int i = 0; i < 1; ++i)
			{
				var time = _pretime[i];
                var time2 = DateTime.Now;
			    var t = time2.TimeOfDay;
                    var diff = t - _pretime[i];
                    if (diff.TotalMilliseconds > 1000)
                    {
                        _disframerate[i] = _fcounter[i] / 1;
                        _fcounter[i] = 0;
                        _pretime[i] = DateTime.Now.TimeOfDay;
                    }
			}
		}

        public List<VNP_BASE_UNIT> ObjectList
        {
            // Full object list of the group. It requires a registered DataMan.
            get { return dataman.GetAllObjects(g_serverGroupID); }
        }
       
        #endregion


        #region Request

        #endregion

        #region Reponse
        /// <summary>
        /// Pending IP-install request, checked by dm_Event. The MAC string must be set in the same
        /// form ByteArrayToString produces from the reply, or the reply never matches.
        /// </summary>
        public bool _isIpInstallRequest { get; set; }
        public string _ipRequestMacAddress { get; set; }

        // ChangeNiwObject
        public void ChangeNiwObject<T>(T obj, byte subType)
        {
            // Sends a change for any object with a subtype chosen by the caller, bypassing the
            // SetupObjectType mapping of Dataman_ChangeObject.
            dataman.RequestChangeObject(g_serverGroupID, obj, subType);
        }

        // DeleteNiwObject
        public void DeleteNiwObject(VNP_BASE_UNIT obj, byte subType)
        {
            // Deletes any object with a subtype chosen by the caller.
            dataman.RequestDeleteObject(g_serverGroupID, obj, subType);
        }

        #endregion
        // GetNiwObjectID
        public VNP_BASE_UNIT GetNiwObject(uint uid, byte type, byte subType)
        {
            // Looks up an object by uid, type code and subtype.
            return dataman.GetObject(g_serverGroupID,uid,type,subType);
        }
        private void LogViewData(List<VNP_LOG_ITEM> datas)
        {
            // Turns raw log entries into display items: byte fields become strings, timestamps
            // become local DateTime values, and the log type becomes its enum name. The items go
            // out as an ObservableCollection in LogSearch_OK. An empty input list produces an
            // empty collection.
            var ret = new ObservableCollection<LogItem>();
            foreach (var data in datas)
            {
                var item = new LogItem();
                item.after = ObjectByteArrayConverter.ByteArrayToString(data.after);
                item.before = ObjectByteArrayConverter.ByteArrayToString(data.before);
                item.description = ObjectByteArrayConverter.ByteArrayToString(data.description);
                item.log_datetime = ConvertLogTimeTToDateTime((uint)data.log_datetime);
                // An undefined log_type value yields its number as text rather than a name.
                item.log_type = ((LOG_TYPE)data.log_type).ToString();
                item.user = ObjectByteArrayConverter.ByteArrayToString(data.user);
                // The raw byte array is cloned so the display item does not share it with the
                // source entry.
                item.what = (byte[])data.what.Clone();
                item.nLogType = data.log_type;

                ret.Add(item);
            }
            UIEventArgs d = new UIEventArgs();
            d.Data = ret;
            d.Description = UI_RESPONSE.LogSearch_OK;
            eh.Invoke(this, d);
        }

        private DateTime ConvertLogTimeTToDateTime(uint logTimeT)
        {
            // Shifts the UTC time_t value by the server time zone stored through SetTimeZoneInfo,
            // then converts the local time_t into a DateTime. The new object created here is
            // replaced by the stored value.
            VNP_RES_TIMEZONE_INFO timezoneInfo = new VNP_RES_TIMEZONE_INFO();
                GetTimeZoneInfo(ref timezoneInfo);
                long localTimeTBySvr = Converter.UtcTime_tToLocalTime_t(logTimeT, timezoneInfo);
                DateTime logTime = Converter.Time_tToDateTime((uint)localTimeTBySvr);
                return logTime;
        }

        #region Setting UI Function

        #region --- UI 함수 ---

        #region  SystemUI
        /// <summary>
        /// Returns System_Setting, which may be null. Each of the two reads scans the object list
        /// again.
        /// </summary>
        public VNP_SYSTEM_SETTING GetSetting()
        {
            if (System_Setting == null)
                return null;
            return System_Setting;
        }

        /// <summary>
        /// Asks the server group to start its NTP server. Dataman_NtpServerStop asks it to stop.
        /// </summary>
        public void Dataman_NtpServerStart()
        {
            dataman.RequestNtpServerStart(g_serverGroupID);
        }

        public void Dataman_NtpServerStop()
        {
            dataman.RequestNtpServerStop(g_serverGroupID);
        }

        /// <summary>
        /// Searches logs between the two times for up to items entries, passing the alarm-out event
        /// type as the type value. A VNPR_RESPONSE_OK_LOGSEARCH reply is converted by LogViewData.
        /// </summary>
        public void Dataman_RequestLog(int starttime, int endtime, int items)
        {
            uint g = (uint)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_ALARM_OUT;
            
            // Server, Start Time, End Time, 개수 S E
            dataman.RequestLogSearch(g_serverGroupID,
                                     g,
                                     starttime,
                                     endtime, items);
        }

        /// <summary>
        /// Sends the initialization request with the caller's items value unchanged.
        /// </summary>
        public void Dataman_RequestSystemInit(int items)
        {
            // 시스템 초기화
            dataman.RequestSystemInitialization(g_serverGroupID, items);
        }

        /// <summary>
        /// Returns the NTP server object held by DataMan.
        /// </summary>
        public VNP_BASE_UNIT GetNtpServer()
        {
            return dataman.GetNtpServer(g_serverGroupID);
        }
        #endregion

        #region Live Camera
       /// <summary>
       /// Returns the camera with the given uid, or null if there is none. SingleOrDefault throws
       /// InvalidOperationException if two cameras share the uid.
       /// </summary>
       public VNP_CAMERA GetCamera(uint cameraID)
        {
            var cameraInfo = dataman.GetAllCameras(g_serverGroupID);
            VNP_CAMERA ret = (from i in cameraInfo where i.uid == cameraID select i).SingleOrDefault() as VNP_CAMERA;
            return ret;
        }
        #endregion

        #region Event Setup

        /// <summary>
        /// Returns every camera whose parent_p_uid equals the argument, that is, the cameras of one
        /// device.
        /// </summary>
        public List<VNP_BASE_UNIT> GetCameraFromDevice(uint cameraID)
        {
            // 디바이스 UID에 해당하는 카메라를 가져온다.
            var cameralist = dataman.GetAllCameras(g_serverGroupID);
            return (from i in cameralist where i.parent_p_uid == cameraID select i).ToList();
        }

        /// <summary>
        /// Lists cameras in activation-slot order. For each of the maxChannel slots, the uid in the
        /// NVR's camera_activate array is matched against the camera list. Slots with no matching
        /// camera are skipped, so the result can be shorter than maxChannel. Without DataMan it is
        /// an empty list.
        /// </summary>
        public System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> GetAllActivatedCameras()
        {
            System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> ret = new System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT>();

            if (dataman == null) 
                return ret;

            var cameralist = dataman.GetAllCameras(g_serverGroupID);
            // Uses the same uid-9 object as the NVR property.
            VNP_NVR vnp_nvr = dataman.GetObject(g_serverGroupID, (byte)0x09) as VNP_NVR;

            for (int i = 0; i < this.maxChannel ; i++)
            {
                DataMan.Structs.VNP_CAMERA uid = (from item in cameralist 
                                where item.uid == vnp_nvr.camera_activate[i] 
                                select item).SingleOrDefault() as DataMan.Structs.VNP_CAMERA;
                if(uid != null)
                    ret.Add(uid);
            }
            return ret;
        }

        /// <summary>
        /// Appends the cameras of one device to the caller's list, which must already exist.
        /// </summary>
        public void EventCameraData(ref System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> cameraList, uint deviceuid)
        {
            var cameras = new System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT>();
            cameras = dataman.GetAllCameras(g_serverGroupID, deviceuid);
            foreach (var camera in cameras)
            {
                cameraList.Add(camera);
            }
        }

        /// <summary>
        /// This overload replaces the caller's list with the full camera list instead of appending.
        /// </summary>
        public void EventCameraData(ref System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> cameraList)
        {
            cameraList = dataman.GetAllCameras(g_serverGroupID);
        }

        /// <summary>
        /// Replaces the caller's list with DataMan's device list.
        /// </summary>
        public void EventDeviceData(ref System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> deviceList)
        {
            deviceList = dataman.GetAllDevices(g_serverGroupID);
        }


        public void EventCameraAlarmData(ref System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT> AlarmList)
        {

        }

        /// <summary>
        /// Appends the sound files to the caller's list. Nothing is added when DataMan returns
        /// null.
        /// </summary>
        public void EventSoundFileData(ref List<VNP_BASE_UNIT> fileList)
        {
            var wavfiles = new System.Collections.Generic.List<DataMan.Structs.VNP_BASE_UNIT>();
            wavfiles = dataman.GetAllEventSoundFiles(g_serverGroupID);
            if (wavfiles != null)
            {
                foreach (var file in wavfiles)
                {
                    fileList.Add(file);
                }
            }
        }

        /// <summary>
        /// Appends every email object, cast to VNP_EMAIL. Each email method below does nothing
        /// without DataMan or when the source list is null.
        /// </summary>
        public void EventEmailListData(ref List<VNP_EMAIL> emaillist)
        {
            if (dataman == null)
                return;

            var emails = dataman.GetAllEmails(g_serverGroupID);
            if (emails != null)
            {
                foreach (var email in emails)
                {
                    emaillist.Add((VNP_EMAIL)email);
                }
            }
        }

        /// <summary>
        /// Appends the email-camera entries stored under the given uid.
        /// </summary>
        public void EmailCamerasData(ref List<VNP_EMAIL_CAMERA> list, uint uid)
        {
            if (dataman == null)
                return;

            var cameras = dataman.GetAllEmailCameras(g_serverGroupID, uid);
            if (cameras != null)
            {
                foreach (var camera in cameras)
                {
                    list.Add((VNP_EMAIL_CAMERA)camera);
                }
            }
        }

        /// <summary>
        /// Appends the email camera-alarm entries for the given uid.
        /// </summary>
        public void EmailCameraAlarmData(ref List<VNP_EMAIL_CAMERA_ALARM> list, uint uid)
        {
            if (dataman == null)
                return;

            var alarm = dataman.GetAllEmailCameraAlrams(g_serverGroupID, uid);
            if (alarm != null)
            {
                foreach (var al in alarm)
                {
                    list.Add((VNP_EMAIL_CAMERA_ALARM)al);
                }
            }
        }

        /// <summary>
        /// Appends the CC addresses for the given uid.
        /// </summary>
        public void EmailCCAddress(ref List<VNP_EMAIL_CC> list, uint uid)
        {
            if (dataman == null)
                return;

            var cc = dataman.GetAllEmailCCs(g_serverGroupID, uid);
            if (cc != null)
            {
                foreach (var c in cc)
                {
                    list.Add((VNP_EMAIL_CC)c);
                }
            }
        }

        /// <summary>
        /// Appends the receivers for the given uid.
        /// </summary>
        public void EmailToAddress(ref List<VNP_EMAIL_RECEIVER> list, uint uid)
        {
            if (dataman == null)
                return;

            var emailReceiver = dataman.GetAllEmailReceivers(g_serverGroupID, uid);
            if (emailReceiver != null)
            {
                foreach (var emailR in emailReceiver)
                {
                    list.Add((VNP_EMAIL_RECEIVER)emailR);
                }
            }
        }

        /// <summary>
        /// Sends the given email units for a test. The outcome comes back as the email-test
        /// responses in dm_Response.
        /// </summary>
        public void EmailTest(List<VNP_BASE_UNIT> list)
        {
            dataman.RequestTestEmail(g_serverGroupID, list);
        }

        /// <summary>
        /// Type 45 is the code dm_Response casts to VNP_EMAIL. The lookups below use 48, 51, 47 and
        /// 46 for email camera, camera alarm, CC and receiver, in the same way.
        /// </summary>
        public DataMan.Structs.VNP_BASE_UNIT EmailData(uint uid)
        {
            var ret = dataman.GetObject(g_serverGroupID, uid, (byte)45, 0);
            return ret;
        }

        public DataMan.Structs.VNP_BASE_UNIT EmailCameraData(uint uid)
        {
            var ret = dataman.GetObject(g_serverGroupID, uid, (byte)48, 0);
            return ret;
        }

        public DataMan.Structs.VNP_BASE_UNIT EmailCameraAlarmData(uint uid)
        {
            var ret = dataman.GetObject(g_serverGroupID, uid, (byte)51, 0);
            return ret;
        }

        public DataMan.Structs.VNP_BASE_UNIT EmailCcData(uint uid)
        {
            var ret = dataman.GetObject(g_serverGroupID, uid, (byte)47, 0);
            return ret;
        }

        public DataMan.Structs.VNP_BASE_UNIT EmailReceiverData(uint uid)
        {
            var ret = dataman.GetObject(g_serverGroupID, uid, (byte)46, 0);
            return ret;
        }

        #region PTZ Control

        /// <summary>
        /// Sends a set-preset command for the camera with index 0, an empty name and a fresh
        /// sequence number.
        /// </summary>
        public void PsetsetData(uint camera)
        {
            dataman.RequestPreset(g_serverGroupID, camera, (byte)PTZ_COMMAND.PTZ_COMMAND_SETPRESET, 0, "",
                                        DataMan.Seq.Increment());
        }

        /// <summary>
        /// Asks the server group to get ready for preset handling.
        /// </summary>
        public void ReadyToPreset()
        {
            dataman.RequestReadyToPreset(g_serverGroupID);
        }

        // Get Preset Function (uid=Camera UID)
        public System.Collections.Generic.List<int> GetPreset(uint cameraID)
        {
            // Copies the preset values DataMan returns into a list. A null array makes the List
            // constructor throw ArgumentNullException.
            int count;
            int[] value;

            dataman.GetPreset(g_serverGroupID, cameraID, out count, out value);
            var ret = new System.Collections.Generic.List<int>(value);            
            
            return ret;
        }

        #endregion
        #endregion

        /// <summary>
        /// Asks the server group to reconnect the device with the given uid.
        /// </summary>
        public void Dataman_Reconnect(uint uid)
        {
            dataman.RequestDeviceReconnection(g_serverGroupID, uid);
        }

        #region video function
        public void RequestMediaClose(int tileID)
        {
            // Clears _isRunning first, so the frame loop stops pulling frames before channel 1 is
            // closed and the buffer is cleared. The tile's media id is reset, MEDIACLOSE_OK
            // carries {tile id, 0}, and the tile's state is cleared last.
            _isRunning = false;
            var tileInfo = TileInfos.Instance.GetTileInfoToTileID(tileID);

            if (dataman != null)
            {
                dataman.RequestMediaClose(1, DataMan.Seq.Increment());
            }

            tileInfo._mediaID = 0;

            if (eh != null)
            {
                UIEventArgs emsg = new UIEventArgs();
                emsg.Description = UI_RESPONSE.MEDIACLOSE_OK;
                emsg.Data = new int[] { tileID, 0 };

                eh.Invoke(this, emsg);
            }
            ClearStreamBuffer(tileID);
        }

		public void Dm_RequestVideoOpen(uint cameraID, uint Profile)
		{
			// Resets tile 1 before opening, so the new stream's first key frame restarts timing
			// and its first frame raises MediaOpenOk. Frames flow only after the play response
			// sets _isRunning. The open targets tile 1 with the camera and profile, and its other
			// arguments are fixed values passed as they are.
			ClearStreamBuffer(1);
			dataman.RequestMediaOpen(1, g_serverGroupID, cameraID, Profile, 1, 0, 0, 0, -1, true, 0, DataMan.Seq.Increment());
        }
        #endregion

        #region --- Record ---

		public void Dm_StartRecording(uint cameraID)
		{
			// Starts recording on one camera. Dm_StopRecording stops it.
			dataman.RequestStartRecording(g_serverGroupID, cameraID);
		}

		public void Dm_StopRecording(uint cameraID)
		{
			dataman.RequestStopRecording(g_serverGroupID, cameraID);
		}

		public void Dm_DeleteRecordingFiles(VNP_DEVICE device)
		{
			// Asks the server to delete the recording files of the given device.
			dataman.RequestDeleteRecordingFiles(g_serverGroupID, device);
		}

		public void Dm_DeleteLogSearchResults(int startTime, int endTime, int items)
		{
			// Deletes log-search results over the same time range and count, with the same
			// alarm-out type value that Dataman_RequestLog sends.
			dataman.RequestDeleteLogSearchResults(g_serverGroupID, (uint)VNPE_EVENT_TYPE.VNPE_EVENT_TYPE_ALARM_OUT, startTime, endTime, items);
		}

        public void RequestCalculateData(uint[] cameraIDs, int startTime, int endTime, byte fileFormat)
        {
            // Asks for the size of a manual backup. The answer comes back as the backup-size
            // response, which dm_Response unpacks into VNP_BACKUP_MANUAL.
            dataman.RequestCalculateManualBackupSize(g_serverGroupID, cameraIDs, startTime, endTime, fileFormat);
        }

        public void RequestManualBackup(uint[] cameraIDs, int startTime, int endTime, byte device, byte[] filePath, byte fileFormat)
        {
            // Starts a manual backup of the cameras over the time range to the given device, path
            // and file format.
            dataman.RequestManualBackup(g_serverGroupID, cameraIDs, startTime, endTime, device, filePath, fileFormat);
        }
		#endregion
		#endregion

		#region --- 내부 함수 ---
		private void ClearStreamBuffer(int tileID)
		{
			// Resets one tile's decode state, so the next key frame restarts timing and the next
			// frame announces the stream again. It then empties the tile's buffer. Only tile id 1
			// indexes these one-slot arrays.
			_firstFrame[tileID - 1] = true;
            _NotSupportFrame[tileID - 1] = false;
			_curCodectype[tileID - 1] = 0;
            _Icount[tileID - 1] = 0;
			StreamBuffers.Instance.ClearStreamBuffer(tileID);
        }


        private SETUP_UI.Common.Structs.VideoInfo GetInfoData(VNP_VIDEO_INFO video_info)
        {
            SETUP_UI.Common.Structs.VideoInfo ret_video_info = new SETUP_UI.Common.Structs.VideoInfo();
            // Copies video info into the UI's own structures. It requires sCodecInfo and a
            // resolution_info_value of at least 1, because the current resolution entry is indexed
            // directly.
            ret_video_info.codec_count = video_info.codec_count;
            ret_video_info.current_codec_id = video_info.current_codec_id;
            ret_video_info.uid = video_info.uid;

            SETUP_UI.Common.Structs.CodecInfo new_codecInfo = new SETUP_UI.Common.Structs.CodecInfo();
            new_codecInfo.changed_Item = video_info.sCodecInfo.changed_Item;
            new_codecInfo.codec_id = video_info.sCodecInfo.codec_id;
            new_codecInfo.codec_type = video_info.sCodecInfo.codec_type;
            new_codecInfo.compression_count = video_info.sCodecInfo.compression_count;
            new_codecInfo.compression_value = video_info.sCodecInfo.compression_value;
            // resolution_info_value is 1-based, so one is subtracted to index resolutionList.
            int index = video_info.sCodecInfo.resolution_info_value - 1;
            VNP_RESOLUTION_INFO maxframe = video_info.sCodecInfo.resolutionList[index];
            // Takes the frame-rate count from the current resolution's framerate_max, cast to
            // byte.
            new_codecInfo.frame_rate_count = (byte)maxframe.framerate_max;

            // Only width and height are copied for each resolution. Bitrate and frame-rate limits
            // are left out.
            for (int i = 0; i < video_info.sCodecInfo.resolutionList.Count; i++)
            {
                new_codecInfo.resolutionInfoList.Add(new VNP_RESOLUTION_INFO()
                {
                    width = video_info.sCodecInfo.resolutionList[i].width,
                    height = video_info.sCodecInfo.resolutionList[i].height
                });
            }

            new_codecInfo.frame_rate_value = video_info.sCodecInfo.frame_rate_value;
            new_codecInfo.quality_count = video_info.sCodecInfo.quality_count;
            new_codecInfo.quality_value = video_info.sCodecInfo.quality_value;
            new_codecInfo.resolution_info_count = video_info.sCodecInfo.resolution_info_count;
            new_codecInfo.resolution_info_value = video_info.sCodecInfo.resolution_info_value;

            ret_video_info.sCodecInfo = new_codecInfo;

            return ret_video_info;

        }

		private void AutoDeviceScan(VNP_DEVICE_AUTOSCAN_EVENT AutoScanEvent)
		{
			// Converts the scan event's byte fields to strings for the scan screen and raises
			// AutoScan_OK. Support_ipinstall becomes the numeric value as text.
			SETUP_UI.HardwareSetup.DeviceAutoScanEvent ret = new SETUP_UI.HardwareSetup.DeviceAutoScanEvent();

			ret.Device_name = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.device_name);
			ret.Gateway_addr = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.gateway_addr);
			ret.Http_port = AutoScanEvent.http_port;
			ret.Ip_addr = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.ip_addr);
			ret.Mac_addr = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.mac_addr);
			ret.Model_name = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.model_name);
			ret.Model_type = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.model_type);
			ret.Uuid = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.uuid);
			ret.Nvr_uid = AutoScanEvent.nvr_uid;
			ret.Port = AutoScanEvent.port;
			ret.Scan_waittime = AutoScanEvent.scan_waittime;
			ret.Subnet_addr = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.subnet_addr);
			ret.Support_ipinstall = AutoScanEvent.support_ipinstall.ToString();
			ret.Vendor_name = ObjectByteArrayConverter.ByteArrayToString(AutoScanEvent.vendor_name);
			
			UIEventArgs d = new UIEventArgs();
			d.Description = UI_RESPONSE.AutoScan_OK;
			d.EventCode = EventCode.OBJECT_AUTOSCAN;
			d.Data = ret;
			eh.Invoke(this, d);
        }

        private void IPInstallPWDError(VNP_DEVICE_IPINSTALL ipInstallEvent)
        {
            // Only the MAC address is filled, so the screen can tell which device refused the
            // install password.
            SETUP_UI.HardwareSetup.DeviceAutoScanEvent ret = new SETUP_UI.HardwareSetup.DeviceAutoScanEvent();
            ret.Mac_addr = ObjectByteArrayConverter.ByteArrayToString(ipInstallEvent.mac_addr);

            UIEventArgs d = new UIEventArgs();
            d.Description = UI_RESPONSE.Authenticate_Failed_PasswordInvalid;
            d.EventCode = EventCode.IP_INSTALL_INFO;
            d.Data = ret;
            eh.Invoke(this, d);
        }

        private void Dm_CameraDataChanged(VNP_CAMERA camera)
        {
            // Sends the camera with the common subtype, the same request as the
            // CameraInfoChange_type path.
            dataman.RequestChangeObject(g_serverGroupID, camera, (byte)VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_CAMERA_COMMON);
        }

        public void Dataman_TestDDNS(DataMan.Structs.VNP_DDNS_INFO info)
        {
            // Sends the DDNS settings for a test. The result arrives as the DDNS-test responses in
            // dm_Response.
            dataman.RequestTestDDNS(g_serverGroupID, info);
        }

        public VNP_DDNS_INFO DDNSProperty(uint uid)
        {
            VNP_DDNS_INFO ret_vnp_ddns = new VNP_DDNS_INFO();
            // The explicit cast throws InvalidCastException if the object found is of another
            // class. A null result is returned as null.
            VNP_BASE_UNIT obj = dataman.GetObject(g_serverGroupID,uid, (byte)VNPE_OBJECT_TYPE.VNPE_OBJECT_TYPE_DDNS_INFO, 0);
            ret_vnp_ddns = (VNP_DDNS_INFO)obj;
            return ret_vnp_ddns;
        }

        public void ChangeNetworkInfo(VNP_NETWORK_INFO vnp_network_info)
        {
            // Announces MasterServerReconnectStart right after sending the network change, without
            // waiting for a reply.
            DataManObj.RequestChangeObject(g_serverGroupID, vnp_network_info, (byte)DataMan.Enumerations.VNPE_OBJECT_SUBTYPE.VNPE_OBJECT_SUBTYPE_NETWORK);
            if (eh != null)
            {
                UIEventArgs ar = new UIEventArgs();
                ar.Description = UI_RESPONSE.MasterServerReconnectStart;
                eh.Invoke(this, ar);
            }
        }
        #endregion

        #endregion
    }
}

/*
 * Manages a set of server-group connections and a set of display tiles, and routes each request to
 * the ServerGroup found by its ID or to the Tile found by its tile ID. Connect builds a
 * ServerGroup and wires its event, response, video and audio callbacks back into this class. Most
 * other public methods look up the group and forward the call, and they do nothing or return null
 * when no group has that ID. RequestMediaOpen and RequestMediaClose bind a tile to a camera stream
 * and let tiles showing the same camera under media type 1 share one server stream; OnVideo and
 * OnAudio fill tile queues by matching media IDs. Events and responses reach subscribers
 * asynchronously through a gate that holds back a new dispatch until an earlier handler call has
 * finished.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using DataMan;
using DataMan.Core;
using DataMan.EventArgs;
using DataMan.Diagnostics;
using DataMan.InterfaceParams;
using DataMan.Unmanage;
using DataMan.Utility;
using DataMan.Managed.Core;
using DataManStructs;

namespace DataMan
{
    /// <summary>
    /// Owns the group list and the tile list shared by every method below. Tiles are keyed by the
    /// caller's tile ID and groups by the caller's server-group ID. Neither key is checked for
    /// uniqueness, so every lookup uses List.Find and acts on the first match only.
    /// </summary>
    [ComVisible(false)]
    public class DataMan
    {
        /// <summary>
        /// Groups are added by Connect and removed by Disconnect, or by OnResponse after a connect
        /// or authentication failure. Every lookup by ID scans this list linearly.
        /// </summary>
        private List<ServerGroup> _serverGroupList = new List<ServerGroup>();
        /// <summary>
        /// Tiles are created on demand by RequestMediaOpen and are never removed by this class:
        /// closing a tile resets it in place, so a tile ID, once used, keeps its Tile object for
        /// the life of this instance.
        /// </summary>
        private List<Tile> _tileList = new List<Tile>();

        /// <summary>
        /// Gate for BeginFireDeviceEvent. It starts signalled so the first dispatch passes at once,
        /// and because it auto-resets, each later dispatch waits until an EndFireDeviceEvent call
        /// sets it again.
        /// </summary>
        private AutoResetEvent _waiter = new AutoResetEvent(true);
        /// <summary>
        /// Guards adding tiles, resetting tiles, and the loops in OnVideo and OnAudio that read
        /// tile fields while filling their frame queues.
        /// </summary>
        private object _thisLock = new object();

        /// <summary>
        /// True on a thread that is running a subscriber's handler.
        /// </summary>
        [ThreadStatic]
        private static bool _inHandler;

        /// <summary>
        /// Master-server discovery helper, separate from any server group; its events reach
        /// subscribers through OnEvent only after InitMasterServerAutoScan has subscribed it.
        /// </summary>
        private AutoSearchMasterServer AutoSearchMaster = new AutoSearchMasterServer();

        /// <summary>
        /// Raised with device events from every group and from master-server discovery. When it has
        /// no subscriber, OnEvent returns before any of its reconnect handling runs.
        /// </summary>
        public event DeviceEventSink Event;

        /// <summary>
        /// Raised with request responses, including the MediaOpen_OK and MediaClose_OK responses
        /// that this class creates itself for shared streams. When it has no subscriber, OnResponse
        /// returns at once.
        /// </summary>
        public event DeviceEventSink Response;

        /// <summary>
        /// Opens a connection for one group ID. The ServerGroup gets its callbacks before it
        /// connects, and it joins the list only after its Connect call returns.
        /// </summary>
        public void Connect(int serverGroupID, string address, int controlPort, string userID, string password, byte clientMode, int allowReconnect)
        {
            // Drops any group already registered under this ID, closing its tiles first, so a
            // reconnect replaces the old ServerGroup instead of adding a second one with the same
            // ID.
            Disconnect(serverGroupID);

            ServerGroup serverGroup = new ServerGroup(serverGroupID);
            // The four callbacks are attached before Connect runs, so any event, response or media
            // frame the group raises during or after connecting reaches this object.
            serverGroup.Event += OnEvent;
            serverGroup.Response += OnResponse;
            serverGroup.Video += OnVideo;
            serverGroup.Audio += OnAudio;
            serverGroup.Connect(address, controlPort, userID, password, clientMode, allowReconnect);
            // Because the group is added only after Connect returns, a lookup by this ID made from
            // inside that call, for example from OnResponse, finds no group.
            this._serverGroupList.Add(serverGroup);
        }

        /// <summary>
        /// Closes every tile bound to the group, then removes the group and disconnects it. An
        /// unknown ID does nothing.
        /// </summary>
        public void Disconnect(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            // Tiles are closed while the group is still in the list, because RequestMediaClose
            // looks the group up by the tile's ServerGroupID; after removal it would find none,
            // return 0 and leave the tile bound. Each close uses a fresh sequence number from
            // Seq.Increment.
            foreach (Tile tile in this._tileList)
            {
                if (tile.ServerGroupID == serverGroupID)
                {
                    this.RequestMediaClose(tile.TileID, Seq.Increment());
                }
            }

            // The group leaves the list before its own Disconnect runs, so callbacks raised during
            // the disconnect cannot find it by ID.
            this._serverGroupList.Remove(serverGroup);
            serverGroup.Disconnect();
        }

        /// <summary>
        /// Like most forwarding methods below, this one finds the group by ID, returns silently
        /// when none is connected, and passes the remaining arguments through unchanged.
        /// </summary>
        public void RequestObjectList(int serverGroupID, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestObjectList(seq);
        }

        /// <summary>
        /// serverID selects a server inside the group; it is passed through as given and is not
        /// checked here.
        /// </summary>
        public void RequestDiskInfoList(int serverGroupID, uint serverID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestDiskInfoList(serverID);
        }

        public void RequestRecAbleInfoList(int serverGroupID, uint serverID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestRecAbleInfoList(serverID);
        }

        /// <summary>
        /// subType is passed through unchanged; this class places no range on it.
        /// </summary>
        public void RequestSystemInformation(int serverGroupID, uint serverID, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestSystemInformation(serverID, subType);
        }

        /// <summary>
        /// Starts a storage-server scan inside one group, unlike RequestMasterServerAutoScan, which
        /// needs no group.
        /// </summary>
        public void RequestStorageServerAutoScan(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestStorageServerAutoScan();
        }

        /// <summary>
        /// Works whether or not any group is connected. Results arrive through OnEvent only when
        /// InitMasterServerAutoScan has been called first.
        /// </summary>
        public void RequestMasterServerAutoScan()
        {
            AutoSearchMaster.SerchMasterServer();
        }

        /// <summary>
        /// Subscribes OnEvent to the discovery helper and starts its work. Each call adds one more
        /// subscription, and every added subscription forwards each discovery event again.
        /// </summary>
        public void InitMasterServerAutoScan()
        {
            AutoSearchMaster.Event += OnEvent;
            AutoSearchMaster.DoWork();
        }
        
        /// <summary>
        /// duration is passed through as given; its unit and range are set by ServerGroup.
        /// </summary>
        public void RequestDeviceAutoScan(int serverGroupID, int duration)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestDeviceAutoScan(duration);
        }

        /// <summary>
        /// The raw byte structure is forwarded as is; no length or layout is checked here.
        /// </summary>
        public void RequestDeviceIpInstall(int serverGroupID, byte[] objStruct)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestDeviceIpInstall(objStruct);
        }

        /// <summary>
        /// filePath is a byte array, not a string, and goes to the group as given, together with
        /// the items value.
        /// </summary>
        public void RequestConfigImport(int serverGroupID, uint objectID, byte[] filePath, uint items)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestConfigImport(objectID, filePath, items);
        }

        public void RequestConfigExport(int serverGroupID, uint objectID, byte[] filePath)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestConfigExport(objectID, filePath);
        }

        /// <summary>
        /// seq is the caller's own sequence number, passed through so that the response can be
        /// matched to this request.
        /// </summary>
        public void RequestFirmwareUpgrade(int serverGroupID, uint objectID, byte[] filePath, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestFirmwareUpgrade(objectID, filePath, seq);
        }

        /// <summary>
        /// items is forwarded unchanged; its meaning is decided by ServerGroup.
        /// </summary>
        public void RequestSystemInitialization(int serverGroupID, int items)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestSystemInitialization(items);
        }

        public void RequestNtpServerStart(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestNtpServerStart();
        }

        public void RequestNtpServerStop(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestNtpServerStop();
        }

        /// <summary>
        /// Search and delete take the same argument list, so a delete can reuse the range and items
        /// used for the search that found the results.
        /// </summary>
        public void RequestLogSearch(int serverGroupID, uint serverID, int startTime, int endTime, int items)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestLogSearch(serverID, startTime, endTime, items);
        }

        public void DeleteLogSearchResults(int serverGroupID, uint serverID, int startTime, int endTime, int items)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.DeleteLogSearchResults(serverID, startTime, endTime, items);
        }

        /// <summary>
        /// The URL string is forwarded without any check.
        /// </summary>
        public void RequestInternetTime(int serverGroupID, string url)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.RequestInternetTime(url);
        }

        /// <summary>
        /// Generic form: the typed object goes to ServerGroup.CreateObject&lt;T&gt;, which handles
        /// its conversion; the byte[] overload below forwards an already built structure.
        /// </summary>
        public void CreateObject<T>(int serverGroupID, T obj, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.CreateObject<T>(obj, subType);
        }

        public void CreateObject(int serverGroupID, byte[] objStruct, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.CreateObject(objStruct, subType);
        }

        /// <summary>
        /// Deletion takes a VNP_BASE_UNIT, the base type that the GetObject overloads return, so an
        /// object read from the group can be passed back directly.
        /// </summary>
        public void DeleteObject(int serverGroupID, VNP_BASE_UNIT obj, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.DeleteObject(obj, subType);
        }

        /// <summary>
        /// Generic counterpart of the two byte[] overloads below; all three do nothing when the
        /// group is unknown.
        /// </summary>
        public void ChangeObject<T>(int serverGroupID, T obj, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.ChangeObject<T>(obj, subType);
        }

        public void ChangeObject(int serverGroupID, byte[] objStruct, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.ChangeObject(objStruct, subType);
        }

        /// <summary>
        /// Adds selVideoSource to the byte[] form; the value is forwarded unchanged.
        /// </summary>
        public void ChangeObject(int serverGroupID, byte[] objStruct, byte subType, int selVideoSource)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup == null)
            {
                return;
            }

            serverGroup.ChangeObject(objStruct, subType, selVideoSource);
        }

        /// <summary>
        /// Lookup by numeric object ID. Returns null both when the group is unknown and when the
        /// group itself returns null, so callers cannot tell these cases apart from the result.
        /// </summary>
        public VNP_BASE_UNIT GetObject(int serverGroupID, uint objectID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetObject(objectID);
            }

            return null;
        }

        /// <summary>
        /// authCamera is forwarded as given; this class neither copies nor checks it.
        /// </summary>
        public void ChangeUserGroup(int serverGroupID, VNP_USER user, List<uint> authCamera)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.ChangeUserGroup(user, authCamera);
            }
        }

        /// <summary>
        /// Narrows the lookup with type and subType in addition to the object ID.
        /// </summary>
        public VNP_BASE_UNIT GetObject(int serverGroupID, uint objectID, byte type, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetObject(objectID, type, subType);
            }

            return null;
        }

        /// <summary>
        /// Lookup by a byte-array identifier instead of a numeric ID.
        /// </summary>
        public VNP_BASE_UNIT GetObject(int serverGroupID, byte[] objectID2)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetObject(objectID2);
            }

            return null;
        }

        /// <summary>
        /// Like every GetAll method below, it returns null when the group is unknown and otherwise
        /// returns whatever list the group returns.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllStorageServers(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllStorageServers();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllDevices(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllDevices();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllCameras(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllCameras();
            }

            return null;
        }

        /// <summary>
        /// Overload that restricts the cameras to one device.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllCameras(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllCameras(deviceID);
            }

            return null;
        }

        /// <summary>
        /// Lists the videos under one camera ID.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllVideos(int serverGroupID, uint cameraID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllVideos(cameraID);
            }

            return null;
        }

        /// <summary>
        /// Three overloads, chosen by argument count: by device; by camera and type; by camera,
        /// email ID and type.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllAlarmIns(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllAlarmIns(deviceID);
            }

            return null;
        }
        
        /// <summary>
        /// Unlike the other GetAll methods this returns a list of plain IDs, for the user group
        /// given by userGroupUID.
        /// </summary>
        public List<uint> GetAllAuthCamera(int serverGroupID, uint userGroupUID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllAuthCamera(userGroupUID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(int serverGroupID, uint cameraID, byte type)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllAlarmIns(cameraID, type);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(int serverGroupID, uint cameraID, uint emailID, byte type)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllAlarmIns(cameraID, emailID, type);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmOuts(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllAlarmOuts();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllLayouts(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllLayouts();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllSchedules(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllSchedules();
            }

            return null;
        }

        /// <summary>
        /// Lines are selected by the schedule ID; the remote-backup form below takes the same
        /// arguments.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllScheduleLines(int serverGroupID, uint scheduleID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllScheduleLines(scheduleID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(int serverGroupID, uint scheduleID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllScheduleRemoteBackupLines(scheduleID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllHolidays(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllHolidays();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmails(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllEmails();
            }

            return null;
        }

        /// <summary>
        /// The receiver, CC, camera and camera-alarm lists are each selected by the same email ID.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllEmailReceivers(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllEmailReceivers(emailID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmailCCs(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllEmailCCs(emailID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameras(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllEmailCameras(emailID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameraAlrams(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllEmailCameraAlrams(emailID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllBackupCommon(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllBackupCommon();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllBackupSchedules(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllBackupSchedules();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllBackupRemotes(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllBackupRemotes();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllUserGroups(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllUserGroups();
            }

            return null;
        }

        /// <summary>
        /// Users are filtered by userGroupID inside the group.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllUsers(int serverGroupID, uint userGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllUsers(userGroupID);
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllDiskInfos(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllDiskInfos();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllIpFilters(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllIpFilters();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllDeviceSps(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllDeviceSps();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllVendors(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllVendors();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEventSounds(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllEventSounds();
            }

            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEventSoundFiles(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetAllEventSoundFiles();
            }

            return null;
        }

        /// <summary>
        /// The settings arrive as a packed byte array plus the VideoSource they apply to.
        /// </summary>
        public void ChangeVideoSettings(int serverGroupID, byte[] videoSettingStructs, VideoSource source)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.ChangeVideoSettings(videoSettingStructs, source);
            }
        }

        /// <summary>
        /// Returns the group's packed byte result for the camera and source, or null when the group
        /// is unknown.
        /// </summary>
        public byte[] GetVideoInfo(int serverGroupID, uint cameraID, VideoSource source)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetVideoInfo(cameraID, source);
            }

            return null;
        }

        /// <summary>
        /// Looks up by cameraUid; null when the group is unknown.
        /// </summary>
        public byte[] GetCodecType(int serverGroupID, uint cameraUid)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                return serverGroup.GetCodecType(cameraUid);
            }

            return null;
        }

		/// <summary>
		/// Forwards a packed system-settings structure to the group.
		/// </summary>
		public void RequestWindowsLogon(int serverGroupID, byte[] systemSettingStruct)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestWindowsLogon(systemSettingStruct);
            }
        }

        /// <summary>
        /// Only sends the request; the answer comes later through OnResponse.
        /// </summary>
        public void RequestGetSetupAuth(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestGetSetupAuth();
            }
        }

        public void RequestGetABSSetupAuth(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestGetABSSetupAuth();
            }
        }

        /// <summary>
        /// Binds a tile to a camera stream and returns -2 when the tile already shows this camera
        /// in this group, -1 when the tile is bound (to a new stream or to one shared with another
        /// tile), and 0 when the group or camera is missing or mediaType is not 1, 2 or 4. The tile
        /// is created when its ID is new and stays in the list whatever the result.
        /// </summary>
        public int   RequestMediaOpen(int tileID, int serverGroupID, uint cameraID, uint profile, int mediaType, int startTime, int endTime, int recordingIndex, bool listen, ushort seq)
        {
            // Only media type 1 checks for an existing binding and may share a stream that another
            // tile already has open.
            if (mediaType == 1)
            {
                // The search itself runs without the lock, which only wraps the Add below.
                Tile tile = this._tileList.Find(item => item.TileID == tileID);

                if (tile == null)
                {
                    tile = new Tile(tileID);
                    try
                    {
                        Monitor.Enter(_thisLock);

                        this._tileList.Add(tile);
                    }
                    finally
                    {
                        Monitor.Exit(_thisLock);
                    }
                }

                // Asking a tile to reopen what it already shows sends nothing and returns -2. A
                // newly created tile does not return here as long as its fields start at zero and
                // the camera ID is not zero.
                if (tile.ServerGroupID == serverGroupID && tile.CameraID == cameraID)
                {
                    return -2;
                }

                // Both halves of the test need CameraID != 0 and together cover every group, so
                // this reduces to CameraID != 0: any earlier binding is closed before the tile is
                // reused.
                if ((tile.ServerGroupID == serverGroupID && tile.CameraID != 0) || (tile.ServerGroupID != serverGroupID && tile.CameraID != 0))
                {
                    this.RequestMediaClose(tileID, Seq.Increment());
                }

                // Looks for another tile with the same group, camera and type 1. For example, when
                // tile 3 already shows camera 10 of group 1 with MediaID 55, opening camera 10 on
                // tile 5 copies MediaID 55 and the other stream fields into tile 5 and sends no
                // server request.
                foreach (Tile item in this._tileList)
                {
                    if (item.ServerGroupID == serverGroupID && item.CameraID == cameraID && item.MediaType == mediaType)
                    {
                        tile.ServerGroupID = item.ServerGroupID;
                        tile.ServerID = item.ServerID;
                        tile.CameraID = item.CameraID;
                        tile.CameraID2 = item.CameraID2;
                        tile.MediaID = item.MediaID;
                        tile.MediaType = item.MediaType;
                        tile.StartTime = item.StartTime;
                        tile.EndTime = item.EndTime;
                        tile.RecordingIndex = item.RecordingIndex;
                        tile.MulticastMediaID = item.MulticastMediaID;
                        tile.MulticastAddress = item.MulticastAddress;
                        tile.MulticastPort = item.MulticastPort;
                        // Listen, Seq and Profile come from this call, not from the tile being
                        // copied; every other field mirrors the tile already playing.
                        tile.Listen = listen;
                        tile.Seq = seq;
                        tile.Timezone = item.Timezone;
                        tile.Daylight = item.Daylight;
                        tile.Profile = profile;

                        // A multicast media ID, once set by OnResponse, takes precedence over the
                        // unicast one, matching how OnVideo and OnAudio pick the ID they compare
                        // against.
                        uint mediaID = tile.MulticastMediaID != 0 ? tile.MulticastMediaID : tile.MediaID;
                        // When the shared stream already has an ID, the open is confirmed at once
                        // with a locally built MediaOpen_OK carrying the caller's seq, because no
                        // server response will arrive for it. With ID 0 nothing is fired here.
                        if (mediaID != 0 && this.Response != null)
                        {
                            MediaItem _mediaItem = new MediaItem() { _tileID = tile.TileID, _serverGroupID = tile.ServerGroupID, _cameraID = tile.CameraID, _mediaType = tile.MediaType };
                            DeviceEventArgs args = new DeviceEventArgs() { Seq = seq, ResponseCode = ResponseCode.MediaOpen_OK, Data = _mediaItem };
                            this.BeginFireDeviceEvent(this.Response, tile.ServerGroupID, tile.ServerID, args);
                        }

                        // The shared binding is complete; the server is not contacted.
                        return -1;
                    }
                }

                // No existing stream to share, so the group must be connected and must know the
                // camera.
                ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

                if (serverGroup != null)
                {
                    // A cast yields null when the object is missing or is not a VNP_CAMERA; both
                    // cases return 0 below and leave the tile unbound.
                    VNP_CAMERA camera = serverGroup.GetObject(cameraID) as VNP_CAMERA;

                    if (camera != null)
                    {
                        uint mediaID = 0;

                        // mediaID is passed by reference and keeps 0 unless
                        // ServerGroup.RequestMediaOpen writes a value into it; that value is what
                        // OnVideo and OnAudio later match frames against.
                        serverGroup.RequestMediaOpen(cameraID, camera.oid, profile, ref mediaID, mediaType, startTime, endTime, recordingIndex, seq);
                        
                        tile.ServerGroupID = serverGroupID;
                        // The object with ID 9, when it is a VNP_NVR, supplies the tile's
                        // ServerID. If it is missing, ServerID keeps its earlier value.
                        VNP_NVR root = serverGroup.GetObject(9u) as VNP_NVR;
                        if (root != null)
                        {
                            tile.ServerID = root.uid;
                        }
                        tile.CameraID = cameraID;
                        // CameraID2 keeps the camera's oid; RequestMediaClose passes it back to
                        // the server, and OnResponse matches MediaOpen answers to tiles by
                        // comparing it byte for byte.
                        tile.CameraID2 = camera.oid;
                        tile.MediaID = mediaID;
                        tile.MediaType = mediaType;
                        tile.StartTime = startTime;
                        tile.EndTime = endTime;
                        tile.RecordingIndex = recordingIndex;
                        tile.Listen = listen;
                        tile.Seq = seq;

                        // Both stay 0 when the root object is missing; OnVideo and OnAudio
                        // overwrite them from each incoming frame.
                        int timezone = 0;
                        byte daylight = 0;

                        // The timezone is read from the root recorder when it was found. The tile
                        // fields are already assigned before this call.
                        if (root != null)
                        {
                            serverGroup.GetTimezoneInfo(root.uid, ref timezone, ref daylight);
                        }

                        tile.Timezone = timezone;
                        tile.Daylight = daylight;
                        tile.Profile = profile;

                        // Returns -1 whether or not the server gave a media ID.
                        return -1;
                    }

                    // The group is known but the camera is not; the tile keeps whatever the close
                    // above left in it.
                    return 0;
                }
            }
            else if (mediaType == 2 || mediaType == 4)
            {
                // Media types 2 and 4 never return -2 and never share a stream: every open closes
                // any earlier binding and sends its own server request.
                Tile tile = this._tileList.Find(item => item.TileID == tileID);

                if (tile == null)
                {
                    tile = new Tile(tileID);
                    try
                    {
                        Monitor.Enter(_thisLock);

                        this._tileList.Add(tile);
                    }
                    finally
                    {
                        Monitor.Exit(_thisLock);
                    }
                }

                // Same test as for type 1: it reduces to CameraID != 0.
                if (tile.ServerGroupID == serverGroupID && tile.CameraID != 0 || tile.ServerGroupID != serverGroupID && tile.CameraID != 0)
                {
                    this.RequestMediaClose(tileID, Seq.Increment());
                }

                // From here on, the steps match the type 1 server path above.
                ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

                if (serverGroup != null)
                {
                    VNP_CAMERA camera = serverGroup.GetObject(cameraID) as VNP_CAMERA;

                    if (camera != null)
                    {
                        uint mediaID = 0;

                        // mediaID stays 0 unless the group writes it, as for type 1.
                        serverGroup.RequestMediaOpen(cameraID, camera.oid, profile, ref mediaID, mediaType, startTime, endTime, recordingIndex, seq);

                        tile.ServerGroupID = serverGroupID;
                        // The same object ID 9 lookup as above supplies ServerID.
                        VNP_NVR root = serverGroup.GetObject(9u) as VNP_NVR;
                        if (root != null)
                        {
                            tile.ServerID = root.uid;
                        }
                        tile.CameraID = cameraID;
                        tile.CameraID2 = camera.oid;
                        tile.MediaID = mediaID;
                        tile.MediaType = mediaType;
                        tile.StartTime = startTime;
                        tile.EndTime = endTime;
                        tile.RecordingIndex = recordingIndex;
                        tile.Listen = listen;
                        tile.Seq = seq;

                        int timezone = 0;
                        byte daylight = 0;

                        // The timezone is read only when the root object was found.
                        if (root != null)
                        {
                            serverGroup.GetTimezoneInfo(root.uid, ref timezone, ref daylight);
                        }

                        tile.Timezone = timezone;
                        tile.Daylight = daylight;
                        tile.Profile = profile;

                        // As in the type 1 branch, -1 is returned whatever mediaID came back.
                        return -1;
                    }

                    return 0;
                }
            }

            // Reached for any other mediaType, and for type 1, 2 or 4 when the group is not
            // connected; no tile fields are changed in the last two cases.
            return 0;
        }

        /// <summary>
        /// Unbinds a tile. Returns -2 when the tile is unknown or holds no binding, -1 when the
        /// tile shared a type 1 stream that another tile keeps open, the group's own result after a
        /// server close, and 0 when the tile's group is no longer connected.
        /// </summary>
        public int   RequestMediaClose(int tileID, ushort seq)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile == null)
            {
                return -2;
            }

            // A reset tile, or one never bound, has group and camera 0, so there is nothing to
            // close.
            if (tile.ServerGroupID == 0 && tile.CameraID == 0)
            {
                return -2;
            }

            // For type 1, a stream still used by another tile is not closed on the server. For
            // example, with tiles 3 and 5 both on camera 10, closing tile 5 only resets tile 5 and
            // confirms locally; closing tile 3 afterwards finds no other tile and sends the real
            // close.
            if (tile.MediaType == 1)
            {
                foreach (Tile item in this._tileList)
                {
                    if (item != tile && item.ServerGroupID == tile.ServerGroupID && item.CameraID == tile.CameraID && item.MediaType == tile.MediaType)
                    {
                        // The MediaItem copies the tile's values before Reset clears them, so the
                        // response still names the closed tile and camera.
                        MediaItem _mediaItem = new MediaItem() { _tileID = tile.TileID, _serverGroupID = tile.ServerGroupID, _cameraID = tile.CameraID, _mediaType = tile.MediaType };
                        DeviceEventArgs args = new DeviceEventArgs() { Seq = seq, ResponseCode = ResponseCode.MediaClose_OK, Data = _mediaItem };
                        if (this.Response != null)
                        {
                            this.BeginFireDeviceEvent(this.Response, tile.ServerGroupID, tile.ServerID, args);
                        }

                        // MediaType is cleared before Reset, outside the lock.
                        tile.MediaType = 0;

                        try
                        {
                            Monitor.Enter(_thisLock);

                            tile.Reset();
                        }
                        finally
                        {
                            Monitor.Exit(_thisLock);
                        }

                        return -1;
                    }
                }
            }

            // The group is found through the tile's own ServerGroupID, so it must still be in the
            // list for a server close to happen.
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == tile.ServerGroupID);

            if (serverGroup != null)
            {
                // Sends the close with both camera IDs and the unicast MediaID; a multicast ID is
                // not passed.
                int result = serverGroup.RequestMediaClose(tile.CameraID, tile.CameraID2, tile.MediaID, tile.MediaType, seq);

                tile.MediaType = 0;

                try
                {
                    Monitor.Enter(_thisLock);

                    tile.Reset();
                }
                finally
                {
                    Monitor.Exit(_thisLock);
                }

                // Whatever the group returned is passed back to the caller unchanged.
                return result;
            }

            // When the group is gone the tile is left bound, and the next open on this tile will
            // try to close it again.
            return 0;
        }

        /// <summary>
        /// Seek and speed commands go to the stream bound to the tile, using its CameraID and
        /// unicast MediaID. An unknown tile or group does nothing.
        /// </summary>
        public void  RequestMediaControl(int tileID, byte seekType, int seekTime, int recordingIndex, sbyte playbackSpeed, uint syncRequired)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile == null)
            {
                return;
            }

            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == tile.ServerGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestMediaControl(tile.CameraID, tile.MediaID, seekType, seekTime, recordingIndex, playbackSpeed, syncRequired);
            }
        }

        /// <summary>
        /// Returns a new snapshot of the tile's binding and its last frame size and format, or null
        /// for an unknown tile. Multicast fields are not included.
        /// </summary>
        public MediaItem GetMediaItem(int tileID)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile != null)
            {
                MediaItem mediaItem = new MediaItem() {
                    _tileID = tile.TileID,
                    _serverGroupID = tile.ServerGroupID,
                    _cameraID = tile.CameraID,
                    _mediaType = tile.MediaType,
                    _frameWidth = tile.FrameWidth,
                    _frameHeight = tile.FrameHeight,
                    _videoFormat = tile.VideoFormat
                };

                return mediaItem;
            }

            return null;
        }

        /// <summary>
        /// Dequeues one frame from the tile and reports the timezone and daylight values last
        /// stored on it. An unknown tile gives null with both outputs 0.
        /// </summary>
        public byte[] GetNextVideoFrame(int tileID, out int timezone, out byte daylight)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile != null)
            {
                timezone = tile.Timezone;
                daylight = tile.Daylight;

                byte[] frame = tile.GetNextVideoFrame();

                // An empty queue also asks the tile's group to BeginReceiveSearchBackup for the
                // tile's server, so a caller polling this method repeats that request on each
                // empty poll.
                if (frame == null)
                {
                    ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == tile.ServerGroupID);

                    if (serverGroup != null)
                    {
                        serverGroup.BeginReceiveSearchBackup(tile.ServerID);
                    }
                }

                return frame;
            }
            else
            {
                timezone = 0;
                daylight = 0;

                return null;
            }
        }

        /// <summary>
        /// Same as the video form but without the extra request when the queue is empty.
        /// </summary>
        public byte[] GetNextAudioFrame(int tileID, out int timezone, out byte daylight)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile != null)
            {
                timezone = tile.Timezone;
                daylight = tile.Daylight;

                return tile.GetNextAudioFrame();
            }
            else
            { 
                timezone = 0;
                daylight = 0;

                return null;
            }
        }

        /// <summary>
        /// Recording is started by group and camera; the tile-based overload below resolves both
        /// from the tile.
        /// </summary>
        public void  StartRecording(int serverGroupID, uint cameraID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.StartRecording(cameraID);
            }
        }

        /// <summary>
        /// Uses the tile's current binding; on a reset tile that is group 0 and camera 0, which
        /// finds no group unless one was connected with ID 0.
        /// </summary>
        public void  StartRecording(int tileID)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile != null)
            {
                this.StartRecording(tile.ServerGroupID, tile.CameraID);
            }
        }

        public void  StopRecording(int serverGroupID, uint cameraID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.StopRecording(cameraID);
            }
        }

        /// <summary>
        /// Mirrors the tile-based StartRecording, with the same behaviour for a reset tile.
        /// </summary>
        public void StopRecording(int tileID)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile != null)
            {
                this.StopRecording(tile.ServerGroupID, tile.CameraID);
            }
        }

        /// <summary>
        /// state and seq are passed through; the answer arrives through OnResponse.
        /// </summary>
        public void  RequestSearchAuthority(int serverGroupID, uint serverID, bool state, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestSearchAuthority(serverID, state, seq);
            }
        }

        /// <summary>
        /// The day, time and event searches take the same camera array, range, packed timezone
        /// bytes and seq; the event search adds eventType.
        /// </summary>
        public void  RequestDaySearch(int serverGroupID, uint[] cameraIDs, int mediaType, int startTime, int endTime, byte[] timezone, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestDaySearch(cameraIDs, mediaType, startTime, endTime, timezone, seq);
            }
        }

        public void  RequestTimeSearch(int serverGroupID, uint[] cameraIDs, int mediaType, int startTime, int endTime, byte[] timezone, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestTimeSearch(cameraIDs, mediaType, startTime, endTime, timezone, seq);
            }
        }

        public void  RequestEventSearch(int serverGroupID, uint[] cameraIDs, int mediaType, int eventType, int startTime, int endTime, byte[] timezone, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestEventSearch(cameraIDs, mediaType, eventType, startTime, endTime, timezone, seq);
            }
        }

        /// <summary>
        /// Forwards the packed email structures for a test send.
        /// </summary>
        public void  TestEmail(int serverGroupID, byte[] objStructs)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.TestEmail(objStructs);
            }
        }

        public void TestDDNS(int serverGroupID, VNP_DDNS_INFO DDNSInfo)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.TestDDNS(DDNSInfo);
            }
        }

        /// <summary>
        /// Generic test of an FTP backup object, forwarded to ServerGroup.TestFTPBackup&lt;T&gt;.
        /// </summary>
        public void TestFTPBackup<T>(int serverGroupID, T obj, byte subType)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.TestFTPBackup<T>(obj, subType);
            }
        }

        /// <summary>
        /// Takes the same camera, recording and time range arguments as RequestManualBackup, so a
        /// size estimate can be made before the backup itself.
        /// </summary>
        public void  CalculateManualBackupSize(int serverGroupID, uint[] cameraIDs, int recId, int startTime, int endTime, byte fileFormat)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.CalculateManualBackupSize(cameraIDs, recId, startTime, endTime, fileFormat);
            }
        }

        public void  RequestManualBackup(int serverGroupID, uint[] cameraIDs, int recId, int startTime, int endTime, byte device, byte[] filePath, byte fileFormat)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestManualBackup(cameraIDs, recId, startTime, endTime, device, filePath, fileFormat);
            }
        }

        /// <summary>
        /// Cancels by group only; no backup ID is passed.
        /// </summary>
        public void  CancelManualBackup(int serverGroupID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.CancelManualBackup();
            }
        }

        /// <summary>
        /// The whole VNP_DEVICE object is forwarded.
        /// </summary>
        public void  DeleteRecordingFiles(int serverGroupID, VNP_DEVICE device)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.DeleteRecordingFiles(device);
            }
        }

        /// <summary>
        /// The PTZ, preset, auto-pan, scan and pattern methods below all address a camera by group
        /// and camera ID and forward their arguments unchanged.
        /// </summary>
        public void  PTZMenuControl(int serverGroupID, uint cameraID, byte direction)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.PTZMenuControl(cameraID, direction);
            }
        }

        public void PTZControl(int serverGroupID, uint cameraID, byte direction, int speed)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.PTZControl(cameraID, direction, speed);
            }
        }

        public void PowerPTZ(int serverGroupID, uint cameraID, int x, int y, uint zoom)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.PowerPTZ(cameraID, x, y, zoom);
            }
        }

        public void PowerPTZ_Zoom1x(int serverGroupID, uint cameraID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.PowerPTZ_Zoom1x(cameraID);
            }
        }

        /// <summary>
        /// Forwards the rectangle corners and the tw and th values unchanged; no scaling happens
        /// here.
        /// </summary>
        public void PowerPTZ_AreaZoom(int serverGroupID, uint cameraID, int x1, int y1, int x2, int y2, int tw, int th)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.PowerPTZ_AreaZoom(cameraID, x1, y1, x2, y2, tw, th);
            }
        }

        /// <summary>
        /// Preset, AutoPan, Scan and Pattern share one signature of action, index, name and seq.
        /// </summary>
        public void Preset(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.Preset(cameraID, action, index, name, seq);
            }
        }

        public void AutoPan(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.AutoPan(cameraID, action, index, name, seq);
            }
        }

        public void Scan(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.Scan(cameraID, action, index, name, seq);
            }
        }

        public void Pattern(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.Pattern(cameraID, action, index, name, seq);
            }
        }

        public void  RequestAutoDiskDistribution(int serverGroupID, bool applyAll)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestAutoDiskDistribution(applyAll);
            }
        }

        /// <summary>
        /// seq is forwarded so the matching response can be recognised.
        /// </summary>
        public void  RequestAlarmOutControl(int serverGroupID, uint alarmOutID, bool state, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestAlarmOutControl(alarmOutID, state, seq);
            }
        }

        public void  RequestDeviceConnection(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestDeviceConnection(deviceID);
            }
        }

        public void  RequestDeviceReconnection(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestDeviceReconnection(deviceID);
            }
        }

        /// <summary>
        /// Opens or closes the talk channel on a camera; SendAudioFrame below forwards frames to
        /// the same group and camera.
        /// </summary>
        public void  Talk(int serverGroupID, uint cameraID, bool state, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.Talk(cameraID, state, seq);
            }
        }

        public void  SendAudioFrame(int serverGroupID, uint cameraID, byte[] frame)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.SendAudioFrame(cameraID, frame);
            }
        }

        /// <summary>
        /// Starts a hidden process named ShutDown with the arguments -f -r -t 0, which on Windows
        /// forces a restart of the machine with no delay. The Process object is not awaited or
        /// disposed here.
        /// </summary>
        public void Restart()
        {
            Process process = new Process();

            process.StartInfo.FileName = "ShutDown";
            process.StartInfo.Arguments = "-f -r -t 0";
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            process.Start();
        }

        /// <summary>
        /// Both ref values stay as the caller passed them when the group is unknown.
        /// </summary>
        public void  GetTimezoneInfo(int serverGroupID, uint objectID, ref int timezone, ref byte daylight)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.GetTimezoneInfo(objectID, ref timezone, ref daylight);
            }
        }

        /// <summary>
        /// Tile form: copies the values last stored on the tile, or leaves both refs unchanged for
        /// an unknown tile.
        /// </summary>
        public void  GetTimezoneInfo(int tileID, ref int timezone, ref byte daylight)
        {
            Tile tile = this._tileList.Find(item => item.TileID == tileID);

            if (tile != null)
            {
                timezone = tile.Timezone;
                daylight = tile.Daylight;
            }
        }

        /// <summary>
        /// Only sends the request; the rules come back through OnResponse.
        /// </summary>
        public void RequestGetIVRule(int serverGroupID, uint cameraID, ushort seq)
        {
            ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

            if (serverGroup != null)
            {
                serverGroup.RequestGetIVRule(cameraID, seq);
            }
        }

        /// <summary>
        /// Receives events from every group and from master-server discovery, applies reconnect
        /// handling to the affected tiles, and then passes every event on, including the reconnect
        /// ones.
        /// </summary>
        public void OnEvent(int serverGroupID, uint serverID, DeviceEventArgs e)
        {
            // With no Event subscriber the method returns before the switch, so tiles are neither
            // closed nor reopened around a reconnect.
            if (this.Event == null)
            {
                return;
            }

            switch (e.EventCode)
            {
                // When a recorder starts reconnecting, every tile bound to it is closed on the server
                // and keeps its camera, group and server with MediaID 0, so that the reopen step at
                // StorageServerReconnectEnd finds it.
                case EventCode.StorageServerReconnectStart:

                    NiwDebug.WriteLine("<<<<< DataMan.OnEvent() - EventCode.StorageServerReconnectStart");

                    StackTrace str0 = new StackTrace();
                    NiwDebug.WriteLine(str0.ToString());
                    
                    // When the group is not found the close is skipped, but MediaID is still set
                    // to 0, so the tiles are reopened at StorageServerReconnectEnd if the group is
                    // back by then.
                    ServerGroup group = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);
                    foreach (Tile tile in this._tileList)
                    {
                        if (tile.ServerGroupID == serverGroupID && tile.ServerID == serverID)
                        {
                            if (group != null)
                                group.RequestMediaClose(tile.CameraID, tile.CameraID2, tile.MediaID, tile.MediaType, Seq.Increment());
                            tile.MediaID = 0;
                        }
                    }

                    break;

                case EventCode.StorageServerReconnectEnd:

                    NiwDebug.WriteLine("<<<<< DataMan.OnEvent() - EventCode.StorageServerReconnectEnd"); 
                    
                    StackTrace str = new StackTrace();
                    NiwDebug.WriteLine(str.ToString());

                    // Only tiles of this group and server whose MediaID is 0 are reopened; that
                    // includes tiles whose first open never received a media ID.
                    ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

                    if (serverGroup != null)
                    {
                        foreach (Tile tile in this._tileList)
                        {
                            if (tile.ServerGroupID == serverGroupID && tile.ServerID == serverID && tile.MediaID == 0)
                            {
                                uint mediaID = 0;
                                // The reopen reuses every stored field of the tile, including the
                                // seq of its original open request, and stores the new media ID
                                // the group writes back.
                                serverGroup.RequestMediaOpen  (tile.CameraID, tile.CameraID2, tile.Profile, ref mediaID, tile.MediaType, tile.StartTime, tile.EndTime, tile.RecordingIndex, tile.Seq);
                                tile.MediaID = mediaID;
                           }
                        }
                    }
                    break;
            }

            // The event goes to subscribers after the tiles are updated, so a handler sees the
            // tiles' new state.
            this.BeginFireDeviceEvent(this.Event, serverGroupID, serverID, e);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Receives responses from every group, applies group and tile changes for a few codes, and
        /// passes every response on.
        /// </summary>
        public void OnResponse(int serverGroupID, uint serverID, DeviceEventArgs e)
        {
            if (this.Response == null)
            {
                return;
            }

            switch (e.ResponseCode)
            {
                // A failed connect or login closes every tile of the group, each with a fresh
                // sequence number, before deciding whether to keep the group.
                case ResponseCode.Connect_Failed:
                case ResponseCode.Authenticate_Failed:
                    {
                        foreach (Tile tile in this._tileList)
                        {
                            if (tile.ServerGroupID == serverGroupID)
                            {
                                this.RequestMediaClose(tile.TileID, Seq.Increment());
                            }
                        }

                        ServerGroup serverGroup = this._serverGroupList.Find(item => item.ServerGroupID == serverGroupID);

                        if (serverGroup != null)
                        {
                            // The group is dropped from the list unless AllowReconnect is -1, in
                            // which case it stays so that it can keep trying. Removal here does
                            // not call the group's Disconnect.
                            if (serverGroup.AllowReconnect != -1)
                            {
                                this._serverGroupList.Remove(serverGroup);
                            }
                        }

                        this.BeginFireDeviceEvent(this.Response, serverGroupID, serverID, e);
                    }

                    break;

                case ResponseCode.MediaOpen_OK:
                case ResponseCode.MediaOpen_Failed:
                    {
                        // e.Data is expected to be a MediaItem for these two codes; a null cast
                        // would throw inside the Find predicate below when there is at least one
                        // tile.
                        MediaItem mediaItem = e.Data as MediaItem;

                        // The tile is matched by group, the byte-wise camera identifier and media
                        // type, not by media ID, because a new open has no ID known to the tile
                        // yet.
                        Tile tile = this._tileList.Find(item => item.ServerGroupID == serverGroupID &&
                                                                                BufferManipulations.CompareByteArrays(item.CameraID2, mediaItem._cameraID2) && 
                                                                                item.MediaType == mediaItem._mediaType);

                        if (tile != null)
                        {
                            // Multicast details are stored only when a multicast ID is present;
                            // OnVideo and OnAudio then match frames against that ID instead of
                            // MediaID.
                            if (mediaItem._multicastMediaID != 0)
                            {
                                tile.MulticastMediaID = mediaItem._multicastMediaID;
                                tile.MulticastAddress = mediaItem._multicastAddress;
                                tile.MulticastPort = mediaItem._multicastPort;
                            }

                            // The response is filled with the tile's ID, group and camera ID so
                            // the subscriber can tell which tile it concerns.
                            mediaItem._tileID = tile.TileID;
                            mediaItem._serverGroupID = tile.ServerGroupID;
                            mediaItem._cameraID = tile.CameraID;

                            this.BeginFireDeviceEvent(this.Response, serverGroupID, serverID, e);
                        }
                        else
                        {
                            // A response with no matching tile is still passed on, without tile
                            // details.
                            this.BeginFireDeviceEvent(this.Response, serverGroupID, serverID, e);
                        }
                    }

                    break;

                default:

                    this.BeginFireDeviceEvent(this.Response, serverGroupID, serverID, e);
                    
                    break;
            }

            // Forces a full garbage collection after every response, on the thread that delivered
            // it.
            GC.Collect();
        }
       
        /// <summary>
        /// Routes a video frame to the first tile, in list order, whose group, server and effective
        /// media ID match, stores the frame's size, format and time settings on that tile, and
        /// returns its AddVideoStream result. Returns -1 when no tile matches.
        /// </summary>
        public int   OnVideo(int serverGroupID, uint serverID, MediaEventArgs e)
        {
            VideoStream stream = e.MediaStream as VideoStream;

            lock (_thisLock)
            {
                foreach (Tile tile in this._tileList)
                {
                    // The effective ID is the multicast one when set, else MediaID; a tile with
                    // both at 0 matches only a frame with media ID 0.
                    uint mediaID = tile.MulticastMediaID != 0 ? tile.MulticastMediaID : tile.MediaID;

                    if (tile.ServerGroupID == serverGroupID && tile.ServerID == serverID && mediaID == stream.MediaID)
                    {
                        tile.FrameWidth = stream.FrameWidth;
                        tile.FrameHeight = stream.FrameHeight;
                        tile.VideoFormat = stream.VideoFormat;
                        tile.Timezone = e.Timezone;
                        tile.Daylight = e.Daylight;

                        return tile.AddVideoStream(stream);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Routes an audio frame to every matching tile, not just the first one, and returns -1 in
        /// all cases.
        /// </summary>
        public int   OnAudio(int serverGroupID, uint serverID, MediaEventArgs e)
        {
            AudioStream stream = e.MediaStream as AudioStream;

            lock (_thisLock)
            {
                foreach (Tile tile in this._tileList)
                {
                    uint mediaID = tile.MulticastMediaID != 0 ? tile.MulticastMediaID : tile.MediaID;

                    if (tile.ServerGroupID == serverGroupID && tile.ServerID == serverID && mediaID == stream.MediaID)
                    {
                       tile.Timezone = e.Timezone;
                       tile.Daylight = e.Daylight;

                       // Runs under the lock, so no tile can be added or reset while the frame is
                       // queued.
                       tile.AddAudioStream(stream);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Dispatches e to each delegate in dels on its own async call. Callers pass a non-null
        /// sink, since GetInvocationList is called on it without a check.
        /// </summary>
        private void BeginFireDeviceEvent(DeviceEventSink dels, int serverGroupID, uint serverID, DeviceEventArgs e)
        {
            // Each fire, except one made from inside a subscriber's handler, waits on an
            // auto-reset event that starts signalled, and only EndFireDeviceEvent sets it again.
            // So one async callback must finish before the next event or response is dispatched.
            // With a sink list of more than one delegate, the
            // second BeginInvoke of a later fire waits until any earlier callback completes.
            bool nested = _inHandler;
            if (!nested)
            {
                this._waiter.WaitOne();
            }

            // Each subscriber is called separately, so an exception in one handler surfaces only
            // in its own EndInvoke and does not stop the others.
            foreach (DeviceEventSink item in dels.GetInvocationList())
            {
                // A fresh local per iteration gives each wrapper its own target.
                DeviceEventSink target = item;
                // The wrapper marks the handler's thread for its duration, so a fire made from
                // inside that handler sees nested as true and skips the gate instead of waiting on
                // a set that only its own completion would make.
                DeviceEventSink call = (g, s, a) => { _inHandler = true; try { target(g, s, a); } finally { _inHandler = false; } };
                // nested travels as the async state so EndFireDeviceEvent knows whether this call
                // took the gate and must set it again.
                call.BeginInvoke(serverGroupID, serverID, e, new AsyncCallback(this.EndFireDeviceEvent), nested);
            }
        }

        /// <summary>
        /// Completion callback for each handler call started by BeginFireDeviceEvent.
        /// </summary>
        private void EndFireDeviceEvent(IAsyncResult ar)
        {
            // The async delegate here is the wrapper built in BeginFireDeviceEvent, so EndInvoke
            // rethrows any exception from the subscriber's handler.
            DeviceEventSink del = (DeviceEventSink)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;

            try
            {
                del.EndInvoke(ar);
            }
            finally
            {
                // This re-arms the gate that BeginFireDeviceEvent waits on, even when EndInvoke
                // throws. A fire made from inside a handler did not take the gate and leaves it.
                if (!(bool)ar.AsyncState)
                {
                    this._waiter.Set();
                }
            }

            // Forces a full collection after every handler call, after the gate has been set
            // again.
            GC.Collect();
        }

        //delegation
        public delegate void DeviceEventSink(int serverGroupID, uint serverID, DeviceEventArgs e);
    }
}

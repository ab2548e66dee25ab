/*
 * Joins one master server connection and the storage server it names into a single group. It
 * passes their events, responses and media on to subscribers, tagged with the group ID, and keeps
 * the pair connected. MasterConnect saves the login details and starts the master. When the master
 * returns its object list, the first NVR entry gives the address and ports for the storage
 * connection, and a MediaLink_OK from storage while both sides are connected marks the group
 * ready. A timer that ticks every five seconds retries the master, or drops it when storage stays
 * down, until a reconnect deadline passes; it then reports failure and disconnects. If either side
 * fails, the other is disconnected and the group switches to reconnect (Event) mode.
 */
#region USING
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.Diagnostics;
using DataMan.Enumerations;
using DataMan.EventArgs;
#endregion USING
#region NOT_USING
#endregion NOT_USING
namespace DataMan
{
    /// <summary>
    /// Owns at most one MasterServer and one StorageServer, each created on its first connect and
    /// reused by every later connect. OnTimer runs on a thread-pool thread and reads ConnectType,
    /// RestartTime and nDisCount, which the response handlers also write.
    /// </summary>
    sealed class ServerGroup
    {
        /// <summary>
        /// Invoked directly, without a null check, from the timer and the response handlers, so a
        /// subscriber must be attached before MasterConnect. Its arguments are the group ID, the
        /// server ID and the event.
        /// </summary>
        public event DeviceEventSink Event;
        /// <summary>
        /// Receives every master response. From storage it receives only codes other than connect,
        /// authenticate, disconnect and MediaLink_OK results, with Authenticate_OK dropped.
        /// </summary>
        public event DeviceEventSink Response;
        /// <summary>
        /// Both media events return the subscriber's Int32 to the storage server through OnVideo
        /// and OnAudio.
        /// </summary>
        public event MediaEventSink Video;
        public event MediaEventSink Audio;
        /// <summary>
        /// Passed to both servers when they are created, and read by SetReconnectTime to choose the
        /// length of the reconnect window.
        /// </summary>
        private Enumerations.VNPE_MODE ClientMode { get; set; }
        public int ServerGroupID { get; private set; }
        public uint StorageControlSessionID
        {
            get
            {
                // 0 until StorageConnect creates the storage server, which first happens when an
                // ObjectList_OK response contains an NVR.
                if (storageServer == null)
                    return 0;
                return storageServer.ControlSessionID;
            }
        }
        public byte LiveMediaProtocol
        {
            get
            {
                // 0 before the storage server exists, the same as the session ID.
                if (storageServer == null)
                    return 0;
                return storageServer.LiveMediaProtocol;
            }
        }
        public byte SearchMediaProtocol
        {
            get
            {
                // 0 before the storage server exists.
                if (storageServer == null)
                    return 0;
                return storageServer.SearchMediaProtocol;
            }
        }
        /// <summary>
        /// Deadline for reconnect attempts, in DateTime ticks. OnTimer retries while the current
        /// time is earlier and reports failure once it is not. Zero makes the next tick fail, and
        /// MediaLink_OK moves it to a far-future date so a ready group never times out.
        /// </summary>
        private long RestartTime { get; set; }
        /// <summary>
        /// Holds the DISK_INFO entries from the latest DiskInfoList_OK. The lock only covers
        /// reading the reference; a later response may swap the list or clear it in place.
        /// </summary>
        public List<VNP_BASE_UNIT> RecvBitrateList
        {
            get
            {
                lock (RecvBitrateLock)
                {
                    return _RecvBitrateList;
                }
            }
        }

        #region METHODS
        /// <summary>
        /// The single-argument Timer constructor sets an infinite due time and period, so no tick
        /// happens until MasterConnect schedules one.
        /// </summary>
        public ServerGroup( int serverGroupID )
        {
            this.ServerGroupID = serverGroupID;

            if (this.timer == null)
            {
                this.timer = new Timer(this.OnTimer);
            }
        }
        /// <summary>
        /// Every argument is saved because reconnects and StorageConnect reuse the values.
        /// SetReconnectTime runs only after ConnectType and ClientMode are stored, since it reads
        /// both. The MasterServer and its handlers are created on the first call only; later calls
        /// reconnect that same object with the new address and credentials.
        /// </summary>
        public void MasterConnect(string address, int controlPort, string userID, string password, Enumerations.VNPE_MODE clientMode, ConnectType connectType)
        {
            Address = address;
            ControlPort = controlPort;
            UserID = userID;
            Password = password;
            ClientMode = clientMode;
            ConnectType = connectType;

            SetReconnectTime();
            if (masterServer == null)
            {
                masterServer = new MasterServer(address, controlPort, userID, password, clientMode);
                masterServer.Event += OnEventFromMasterServer;
                masterServer.Response += OnResponseFromMasterServer;
            }
            masterServer.Connect(Address, ControlPort, UserID, Password);

            // The first tick is ten seconds from now, then one every five seconds. For a Register
            // connection RestartTime is zero, so unless MediaLink_OK moves the deadline within
            // those ten seconds, the first tick reports MasterServerReconnectFailed.
            timer.Change(10 * 1000, 5 * 1000);
        }

        /// <summary>
        /// Called while handling the master's ObjectList_OK. Setting IsFirstTimeEvent lets the next
        /// connection failure in Event mode reopen the reconnect window. serverID and multicastPort
        /// reach the StorageServer only when it is first created; later calls pass only the
        /// address, ports and credentials to Connect.
        /// </summary>
        private void StorageConnect(uint serverID, string address, int controlPort, int mediaPort, int multicastPort)
        {
            // A loopback address turns multicast off by passing port 0.
            if (address == "127.0.0.1")
                multicastPort = 0;
            this.MediaPort = mediaPort;
            this.IsFirstTimeEvent = true;
            if (storageServer == null)
            {
                storageServer = new StorageServer(serverID, address, controlPort, mediaPort, multicastPort, this.UserID, this.Password, this.ClientMode, -1);
                storageServer.Event += OnEventFromStorageServer;
                storageServer.Response += OnResponseFromStorageServer;
                storageServer.Video += OnVideo;
                storageServer.Audio += OnAudio;
            }
            storageServer.Connect(address, controlPort, mediaPort, this.UserID, this.Password);
        }

        /// <summary>
        /// Switches ConnectType to Disconnect, which OnTimer's switch does not handle. It then
        /// stops the timer and zeroes the deadline before closing both servers.
        /// </summary>
        public void Disconnect()
        {
            ConnectType = ConnectType.Disconnect;
            // -1 for both due time and period is Timeout.Infinite, so no further ticks are
            // scheduled.
            timer.Change(-1, -1);
            this.RestartTime = 0;
            if (masterServer != null)
            {
                masterServer.Disconnect();
            }
            if (storageServer != null)
            {
                storageServer.Disconnect();
            }
        }
        /// <summary>
        /// Register connections get no retry window, so the first timer tick after a failure ends
        /// them. The MODE_BRIBENEX client mode retries until 31 Dec 9999, which is effectively forever.
        /// Other modes retry for three minutes from now. For example, a call at 10:00:00 allows
        /// reconnect attempts until 10:03:00.
        /// </summary>
        private void SetReconnectTime()
        {
            if (ConnectType == ConnectType.Register)
                RestartTime = 0;
            else
            {
                if (ClientMode == Enumerations.VNPE_MODE.MODE_BRIBENEX)
                    RestartTime = new DateTime(9999, 12, 31).Ticks;
                else
                    RestartTime = DateTime.Now.AddMinutes(3.0).Ticks;
            }
        }

        /// <summary>
        /// Counts consecutive ticks on which the master is up but storage is down. Any other tick
        /// outcome resets it.
        /// </summary>
        private Int32 nDisCount = 0;

        /// <summary>
        /// Before the deadline, in Connect, Event or Register mode, a disconnected master is
        /// reconnected. Otherwise a disconnected storage server adds to nDisCount. After the
        /// deadline, the tick reports MasterServerReconnectFailed with the last recorded failure
        /// and calls Disconnect.
        /// </summary>
        private void OnTimer(object obj)
        {
            if (DateTime.Now.Ticks < this.RestartTime)
            {
                switch (ConnectType)
                {
                    case ConnectType.Connect:
                    case ConnectType.Event:
                    case ConnectType.Register:
                        {
                            if (masterServer != null && masterServer.IsConnected == false)
                            {                                
                                // Records when this attempt started. The log line gives the
                                // deadline and the seconds left; for example, a deadline of
                                // 10:03:00 seen at 10:01:30 prints 90.
                                masterConnectTime = DateTime.Now;
                                var time = new DateTime(RestartTime);
                                var str2 = string.Format("DM will attempt to reconnect to the {0} until {1}.  {2} seconds left.", Address, time, (Int64)time.Subtract(DateTime.Now).TotalSeconds);
                                SolralixDebug.WriteLine(str2);
                                masterServer.Connect(Address, ControlPort, UserID, Password);
                            }
                            else
                            {
                                if (storageServer != null && storageServer.IsConnected == false)
                                {
                                    nDisCount++;
                                    // Only a count greater than 3 acts. Ticks one to three just
                                    // count, and the fourth bad tick in a row, about 20 seconds at
                                    // a five-second period, disconnects the master.
                                    if (nDisCount > 3)
                                    {
                                        
                                        SolralixDebug.WriteLine("@@@ timer");
                                        masterServer.Disconnect();
                                    }
                                    // Returning here skips both resets, so the count keeps growing
                                    // across ticks. It returns to zero once storage is back or the
                                    // master itself is down.
                                    return;
                                }
                            }
                            nDisCount = 0;
                            break;
                        }
                }
            }
            else
            {
                // masterServer exists here because only MasterConnect starts the timer, and it
                // creates the master first. LastResponseCode and LastDescription come from the
                // master's last connect, authenticate or disconnect response.
                var dEvent = new DeviceEventArgs();
                {
                    dEvent.EventCode = Enumerations.EventCode.MasterServerReconnectFailed;
                    dEvent.ResponseCode = LastResponseCode;
                    dEvent.Description = LastDescription;
                };
                this.Event(this.ServerGroupID, this.masterServer.ServerID, dEvent);
                this.Disconnect();
            }
            // Reached after the switch in every mode, Disconnect included, so only the
            // storage-down path keeps the count.
            nDisCount = 0;
        }
        /// <summary>
        /// The ObjectEvent that ActivateChangeObject raises goes to subscribers through Event, not
        /// through this handler, so applying activations here does not loop back.
        /// </summary>
        private void OnEventFromMasterServer(UInt32 serverID, DeviceEventArgs e)
        {
            this.Event(this.ServerGroupID, serverID, e);
            // An NVR in an object event carries its activation slots (another client's activation):
            // the cameras follow them, as they do for this client's own change.
            if (e.EventCode == EventCode.ObjectEvent && e.Data is List<VNP_BASE_UNIT>)
                foreach (VNP_NVR nvr in ((List<VNP_BASE_UNIT>)e.Data).OfType<VNP_NVR>())
                    ActivateChangeObject(nvr, (byte)VNP_OBJECT_SUBTYPE.ACTIVATE_CAMERA);
        }
        /// <summary>
        /// Forwards every storage event. For a media info change it first asks the master for time
        /// zone info under a fresh sequence number.
        /// </summary>
        private void OnEventFromStorageServer(UInt32 serverID, DeviceEventArgs e)
        {
            switch (e.EventCode)
            {
                case EventCode.MediaInfoChangeEvent:
                    {
                        if (this.masterServer != null)
                            this.masterServer.RequestXml(VNPE_COMMAND_ID.CMD_GET_TIMEZONE_INFO, Seq.Increment());
                        break;
                    }
            }
            this.Event(this.ServerGroupID, serverID, e);
        }

        /// <summary>
        /// Written only by the master response handler for connect, authenticate and disconnect
        /// results, and reported when the reconnect deadline passes.
        /// </summary>
        public ResponseCode LastResponseCode;
        public Description LastDescription;
        /// <summary>
        /// Updates group state from the response, then forwards every master response to Response,
        /// including the ones it acted on.
        /// </summary>
        private void OnResponseFromMasterServer(UInt32 serverID, DeviceEventArgs e)
        {
            switch (e.ResponseCode)
            {
                case ResponseCode.Connect_Failed:
                case ResponseCode.Authenticate_Failed:
                case ResponseCode.Disconnect_OK:
                    {
                        // Losing the master, or being refused by it, takes storage down too. In
                        // Event mode, the first failure since the last StorageConnect reopens the
                        // reconnect window and raises MasterServerReconnectStart; later failures
                        // add nothing until StorageConnect runs again. A failure in Connect or
                        // Register mode switches to Event without reopening the window, so the
                        // deadline set by MasterConnect still applies.
                        LastResponseCode = e.ResponseCode;
                        LastDescription = e.Description;
                        if (this.storageServer != null && this.storageServer.IsConnected)
                            this.storageServer.Disconnect();

                        switch (ConnectType)
                        {
                            case ConnectType.Event:
                                if (IsFirstTimeEvent)
                                {
                                    this.SetReconnectTime();
                                    var dEvent = new DeviceEventArgs();
                                    dEvent.EventCode = Enumerations.EventCode.MasterServerReconnectStart;
                                    this.Event(this.ServerGroupID, this.masterServer.ServerID, dEvent);
                                }
                                break;
                        }
                        ConnectType = ConnectType.Event;
                        IsFirstTimeEvent = false;
                        break;
                    }
                case ResponseCode.ObjectList_OK:
                    {
                        // Only the first NVR entry is used. It is paired with the NETWORK_INFO
                        // entry that has the same uid to get its multicast port (0 if there is
                        // none), its address bytes are turned into a string, and the loop stops
                        // after storage connects. A list with no NVR leaves storage unconnected.
                        var list = e.Data as List<VNP_BASE_UNIT>;
                        foreach (var obj in list)
                        {
                            if ( (obj.type == (Byte)Enumerations.VNP_OBJECT_TYPE.NVR) )
                            {
                                var storage = obj as VNP_NVR;
                                if (storage == null)
                                    break;
                                int multicastPort = 0;
                                var netInfo = ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(list, delegate(VNP_BASE_UNIT item) { return item.uid == storage.uid && item.type == (Byte)Enumerations.VNP_OBJECT_TYPE.NETWORK_INFO; });
                                if (netInfo != null)
                                {
                                    multicastPort = (netInfo as VNP_NETWORK_INFO).multicast_port;
                                }
                                StorageConnect(storage.uid, ObjectByteArrayConverter.ByteArrayToString(storage.address), storage.storage_control_port, storage.storage_media_port, multicastPort);
                                break;
                            }
                        }
                        break;
                    }

                case ResponseCode.DeleteObject_OK:
                    {
                        // If the deleted objects include any NVR, the whole group disconnects;
                        // each further NVR in the list repeats the same Disconnect.
                        var list = e.Data as List<VNP_BASE_UNIT>;
                        var listNvr = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(list, delegate(VNP_BASE_UNIT obj) { return obj.type == (Byte)Enumerations.VNP_OBJECT_TYPE.NVR; });
                        foreach (var nvr in listNvr)
                        {
                            Disconnect();
                        }
                        break;
                    }

                case ResponseCode.ChangeObject_OK:
                case ResponseCode.ChangeObject_Failed:
                    {
                        // Finds the USER entry whose name matches the logged-in UserID. If its
                        // password differs from the stored one, the new password goes to both
                        // servers and to this group, so later reconnects log in with it. This runs
                        // for failed changes as well as successful ones.
                        var list = e.Data as List<VNP_BASE_UNIT>;
                        var user = ObjectByteArrayConverter.Find<VNP_BASE_UNIT>(list, delegate(VNP_BASE_UNIT item) { return item.type == (int)Enumerations.VNP_OBJECT_TYPE.USER && ObjectByteArrayConverter.ByteArrayToString(item.name) == this.UserID; }) as VNP_USER;
                        if (user != null)
                        {
                            string pw = ObjectByteArrayConverter.ByteArrayToString(user.password);
                            if (pw != this.Password)
                            {
                                masterServer.Password = pw;
                                if (storageServer != null)
                                    storageServer.Password = pw;

                                Password = pw;
                            }
                        }
                        break;
                    }

                case ResponseCode.DiskInfoList_OK:
                    {
                        // Keeps only DISK_INFO entries. A response with none clears the current
                        // list instead of replacing it, and null data leaves the list untouched
                        // while still being forwarded.
                        var diskInfoList = e.Data as List<VNP_BASE_UNIT>;
                        if (diskInfoList == null) break;
                        var l = ObjectByteArrayConverter.FindAll<VNP_BASE_UNIT>(diskInfoList, delegate(VNP_BASE_UNIT obj) { return obj.type == (byte)VNP_OBJECT_TYPE.DISK_INFO; });
                        lock (RecvBitrateLock)
                        {
                            if (l.Count > 0)
                                _RecvBitrateList = new List<VNP_BASE_UNIT>(l);
                            else
                                _RecvBitrateList.Clear();
                        }
                        break;
                    }
            }
            this.Response(this.ServerGroupID, serverID, e);
        }
        /// <summary>
        /// Preset indexes keyed by camera uid. RequestReadyToPreset seeds one empty list per
        /// camera, and Preset_OK fills only cameras already present.
        /// </summary>
        private Dictionary<uint, List<Int32>> presetDic = new Dictionary<uint, List<int>>();
        /// <summary>
        /// Unlike the master handler, this forwards only some codes: connect, authenticate,
        /// disconnect and MediaLink_OK results are handled here and not passed on.
        /// </summary>
        private void OnResponseFromStorageServer(UInt32 serverID, DeviceEventArgs e)
        {
            switch (e.ResponseCode)
            {
                case ResponseCode.Connect_Failed:
                case ResponseCode.Authenticate_Failed:
                case ResponseCode.Disconnect_OK:
                    // Storage failure mirrors the master case. The master is disconnected, and in
                    // Event mode the first failure since StorageConnect reopens the window and
                    // announces it. LastResponseCode is not updated here.
                    if (masterServer != null && masterServer.IsConnected)
                        this.masterServer.Disconnect();
                    switch (ConnectType)
                    {
                        case ConnectType.Event:
                            if (IsFirstTimeEvent)
                            {
                                this.SetReconnectTime();
                                var dEvent = new DeviceEventArgs();
                                dEvent.EventCode = Enumerations.EventCode.MasterServerReconnectStart;
                                this.Event(this.ServerGroupID, this.masterServer.ServerID, dEvent);
                            }
                            break;
                    }
                    ConnectType = ConnectType.Event;
                    IsFirstTimeEvent = false;
                    break;

                case ResponseCode.Authenticate_OK:
                    break;

                case ResponseCode.ConfigImport_OK:
                case ResponseCode.ConfigImport_InProgress:
                case ResponseCode.ConfigImport_Failed:
                case ResponseCode.ConfigExport_OK:
                case ResponseCode.ConfigExport_InProgress:
                case ResponseCode.ConfigExport_Failed:
                case ResponseCode.FirmwareUpgrade_OK:
                case ResponseCode.FirmwareUpgrade_InProgress:
                case ResponseCode.FirmwareUpgrade_Failed:
                    {
                        this.Response(this.ServerGroupID, serverID, e);
                        break;
                    }
                case ResponseCode.Preset_OK:
                    // Replaces a seeded camera's preset indexes with those in the reply. For
                    // example, a reply listing 1, 4 and 9 leaves exactly [1, 4, 9]. The reply is
                    // forwarded whether or not it was stored.
                    var list = e.Data as VNP_PTZ_LIST;
                    var camera = GetObject(list.uid) as VNP_CAMERA;
                    if (camera != null)
                    {
                        if (presetDic.ContainsKey(camera.uid))
                        {
                            presetDic[camera.uid].Clear();
                            foreach (var item in list.list)
                            {
                                presetDic[camera.uid].Add(item.index);
                            }
                        }
                    }
                    this.Response(this.ServerGroupID, serverID, e);
                    break;

                case ResponseCode.MediaLink_OK:
                    // Counts only while both servers report connected. The deadline moves far
                    // ahead so the timer never reports failure. A first connection (Register or
                    // Connect) becomes Event and raises MediaReadyEvent; a link in Event mode is a
                    // recovery and raises MasterServerReconnectSuccess.
                    if (masterServer != null && storageServer != null && masterServer.IsConnected && storageServer.IsConnected)
                    {
                        RestartTime = new DateTime(9999, 12, 31).Ticks;
                        switch (ConnectType)
                        {
                            case ConnectType.Register:
                            case ConnectType.Connect:
                                {
                                    ConnectType = ConnectType.Event;                                    
                                    var dEvent = new DeviceEventArgs();
                                    {
                                        dEvent.EventCode = Enumerations.EventCode.MediaReadyEvent;
                                    }
                                    this.Event(this.ServerGroupID, this.masterServer.ServerID, dEvent);
                                    break;
                                }
                            case ConnectType.Event:
                                {
                                    var dEvent = new DeviceEventArgs();
                                    {
                                        dEvent.EventCode = Enumerations.EventCode.MasterServerReconnectSuccess;
                                    }
                                    this.Event(this.ServerGroupID, this.masterServer.ServerID, dEvent);
                                    break;
                                }
                        }
                    }
                    break;
                default:
                    this.Response(this.ServerGroupID, serverID, e);
                    break;
            }
        }

        /// <summary>
        /// Start time of the latest reconnect attempt made by OnTimer.
        /// </summary>
        private DateTime masterConnectTime = DateTime.Now;

        /// <summary>
        /// Relays storage video under the group ID and returns the subscriber's result, or -1 when
        /// nobody has subscribed.
        /// </summary>
        public int OnVideo(UInt32 serverID, MediaEventArgs e)
        {
            if (this.Video != null)
                return this.Video(this.ServerGroupID, serverID, e);
            else
                return -1;
        }
        /// <summary>
        /// Same as OnVideo, for audio frames.
        /// </summary>
        public int OnAudio(UInt32 serverID, MediaEventArgs e)
        {
            if (this.Audio != null)
                return this.Audio(this.ServerGroupID, serverID, e);
            else
                return -1;
        }

        /// <summary>False when the master is not logged in.</summary>
        public bool RequestPassword(string userID)
        {
            return this.masterServer != null && this.masterServer.RequestPassword(userID);
        }
        /// <summary>
        /// Each RequestMaster overload passes its arguments unchanged to the master's RequestXml,
        /// and does nothing while no master exists.
        /// </summary>
        public void RequestMaster(VNPE_COMMAND_ID cmdID, UInt16 seq)
        {
            if (this.masterServer != null)
                this.masterServer.RequestXml(cmdID, seq);
        }
        public void RequestMaster(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, UInt16 seq)
        {
            if (this.masterServer != null)
                this.masterServer.RequestXml(cmdID, subCmdID, seq);
        }
        public void RequestMaster(VNPE_COMMAND_ID cmdID, Byte[] body, UInt16 seq)
        {
            if (this.masterServer != null)
                this.masterServer.RequestXml(cmdID, body, seq);
        }
        public void RequestMaster(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, Byte[] body, UInt16 seq)
        {
            if (this.masterServer != null)
                this.masterServer.RequestXml(cmdID, subCmdID, body, seq);
        }
        public void RequestMaster(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, Byte[] body, Byte[] data, UInt16 seq)
        {
            if (this.masterServer != null)
                this.masterServer.RequestXml(cmdID, subCmdID, body, data, seq);
        }
        /// <summary>
        /// Each RequestStorage overload passes its arguments unchanged to the storage server's
        /// RequestXml, and does nothing until an ObjectList_OK with an NVR has created it.
        /// </summary>
        public void RequestStorage(VNPE_COMMAND_ID cmdID, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, seq);
        }
        public void RequestStorage(VNPE_COMMAND_ID cmdID, Byte vnpe_sub_command_id, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, vnpe_sub_command_id, seq);
        }
        public void RequestStorage(VNPE_COMMAND_ID cmdID, Byte[] body, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, body, seq);
        }
        public void RequestStorage(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, subCmdID, seq);
        }
        public void RequestStorage(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, Byte[] body, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, subCmdID, body, seq);
        }
        public void RequestStorage(VNPE_COMMAND_ID cmdID, VNPE_SUB_COMMAND_ID subCmdID, Byte[] body, Byte[] data, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, subCmdID, body, data, seq);
        }
        public void RequestStorage(VNPE_COMMAND_ID cmdID, VNPE_SEARCH_SUBCMD subCmdID, Byte[] body, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, subCmdID, body, seq);
        }
        public void RequestStorage(VNPE_COMMAND_ID cmdID, Byte[] body, Byte[] data, UInt16 seq)
        {
            if (this.storageServer != null)
                this.storageServer.RequestXml(cmdID, body, data, seq);
        }
        /// <summary>
        /// Starts search-backup receiving on the group's single storage server; does nothing before
        /// storage exists.
        /// </summary>
        public void BeginReceiveSearchBackup(UInt32 serverID)
        {
            if (this.storageServer != null)
                this.storageServer.BeginReceiveSearchBackup();
        }
        /// <summary>
        /// Acts only when storage exists and items has the ADMIN_LOGIN_INFO bit set. It then
        /// replaces the group's and the storage server's credentials with fixed values that later
        /// reconnects will use. The master server's own credentials are not changed here.
        /// </summary>
        public void RequestSystemInitialization(Int32 items)
        {
            if ((storageServer != null) && ((items & (int)VNP_PRODUCT_INIT_ITEM_FLAG.ADMIN_LOGIN_INFO) != 0))
            {
                this.storageServer.UserID = "admin";
                this.storageServer.Password = "4321";
                this.UserID = "admin";
                this.Password = "4321";
            }
        }

        /// <summary>
        /// Resets presetDic to one empty list per known camera and sends each camera a PTZ_CONTROL
        /// request to storage with SCAN_PRESET_STOP, index 0 and an empty name; the Preset_OK
        /// replies then fill the lists. Camera uids must be distinct because Dictionary.Add throws
        /// on a repeated key. With no cameras, the old presets are kept.
        /// </summary>
        public void RequestReadyToPreset()
        {
            if (this.masterServer == null) return;
            var list = GetAllCameras();
            if (list.Count > 0)
            {
                presetDic.Clear();
                foreach (var camera in list)
                {
                    presetDic.Add(camera.uid, new List<int>());
                    XMLHelper xml = new XMLHelper("PTZ_CONTROL");
                    xml.SetAttribute("uid", camera.uid);
                    xml.SetAttribute("command_sub", (Int16)VNPE_PTZ_COMMAND_SUB.SCAN_PRESET_STOP);
                    xml.SetAttribute("index", 0);
                    xml.SetAttribute("name", "");
                    byte[] xbuff = xml.XmlToArray();
                    RequestStorage(VNPE_COMMAND_ID.CMD_PRESET, xbuff, Seq.Increment());
                }
            }
                
        }
        /// <summary>
        /// Acts only for an NVR with the ACTIVATE_CAMERA subtype. Each of the master's cameras is
        /// marked active or inactive by whether its uid appears in the NVR's camera_activate slots,
        /// and all cameras are then reported in one ObjectEvent.
        /// </summary>
        public void ActivateChangeObject( object obj, byte subType )
        {
            if (masterServer == null || subType != (byte)VNP_OBJECT_SUBTYPE.ACTIVATE_CAMERA || (!(obj is VNP_NVR)))
                return;
            List<VNP_BASE_UNIT> cameraList = masterServer.GetAllCameras();
            if (cameraList.Count <= 0)
                return;
            List<VNP_BASE_UNIT> list = new List<VNP_BASE_UNIT>();
            VNP_NVR nvr = obj as VNP_NVR;
            int idx;
            foreach(VNP_CAMERA camera in cameraList )
            {
                idx = Array.IndexOf(nvr.camera_activate, camera.uid);
                if(idx != -1)
                {
                    camera.is_activated = 1;
                    // Slot positions are 1-based. A uid at position 0 of camera_activate gets
                    // activate_index 1, one at position 2 gets 3, and a uid not found gets 0.
                    camera.activate_index = (Byte)(idx+1);
                    list.Add(camera);
                }
                else
                {
                    camera.is_activated = 0;
                    camera.activate_index = 0;
                    list.Add(camera);
                }
            }
            // Every camera is added in one branch or the other, so the list is empty only when the
            // master has no cameras, and that case returned earlier.
            if (list.Count <= 0)
                return;
            else
            {
                var dEvent = new DeviceEventArgs()
                {
                    EventCode = Enumerations.EventCode.ObjectEvent,
                    Data = list
                };
                Event(ServerGroupID, masterServer.ServerID, dEvent);
            }
            
        }
        /// <summary>
        /// The lookups from here on read the master's object data and return null while no master
        /// exists.
        /// </summary>
        public VNP_BASE_UNIT GetObject(UInt32 objectID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetObject(objectID);
            return null;
        }
        public VNP_BASE_UNIT GetObject(UInt32 objectID, Byte type, Byte subType)
        {
            if (this.masterServer != null)
                return this.masterServer.GetObject(objectID, type, subType);
            return null;
        }
        public VNP_BASE_UNIT GetObject(Byte[] objectID2)
        {
            if (this.masterServer != null)
                return this.masterServer.GetObject(objectID2);
            return null;
        }
        public VNP_BASE_UNIT GetContainingDevice(UInt32 objectID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetContainingDevice(objectID);
            return null;
        }

        public VNP_NVR GetNVR()
        {
            if (this.masterServer != null)
                return this.masterServer.GetNVR();
            return null;            
        }

        
        public VNP_BASE_UNIT GetContainingStorageServer(UInt32 objectID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetContainingStorageServer(objectID);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllStorageServers()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllStorageServers();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllDevices()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllDevices();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllCameras()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllCameras();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllCameras(UInt32 deviceID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllCameras(deviceID);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllVideos(UInt32 cameraID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllVideos(cameraID);
            return null;
        }

        public VNP_BASE_UNIT GetNtpServer()
        {
            if (this.masterServer != null)
                return this.masterServer.GetNtpServer();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(UInt32 deviceID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllAlarmIns(deviceID);
            return null;
        }
        public List<UInt32> GetAllAuthCamera(UInt32 userGroupUID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllAuthCamera(userGroupUID);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllAlarmIns(UInt32 cameraID, Byte type)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllAlarmIns(cameraID, type);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllAlarmIns(UInt32 cameraID, UInt32 emailID, Byte type)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllAlarmIns(cameraID, emailID, type);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllAlarmOuts()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllAlarmOuts();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllLayouts()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllLayouts();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllSchedules()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllSchedules();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllScheduleLines(UInt32 scheduleID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllScheduleLines(scheduleID);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(UInt32 scheduleID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllScheduleRemoteBackupLines(scheduleID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllHolidays()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllHolidays();
            return null;
        }

        
        public List<VNP_BASE_UNIT> GetAllEmails()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllEmails();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllEmailReceivers(UInt32 emailID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllEmailReceivers(emailID);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllEmailCCs(UInt32 emailID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllEmailCCs(emailID);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllEmailCameras(UInt32 emailID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllEmailCameras(emailID);
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllEmailCameraAlrams(UInt32 emailID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllEmailCameraAlrams(emailID);
            return null;
        }
        
        public List<VNP_BASE_UNIT> GetAllBackupCommon()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllBackupCommon();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllBackupSchedules()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllBackupSchedules();
            return null;
        }
        public List<VNP_BASE_UNIT> GetAllBackupRemotes()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllBackupRemotes();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllUserGroups()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllUserGroups();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllUsers(UInt32 userGroupID)
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllUsers(userGroupID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllDiskInfos()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllDiskInfos();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllIpFilters()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllIpFilters();
            return null;
        }
        
        public List<VNP_BASE_UNIT> GetAllDeviceSps()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllDeviceSps();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllVendors()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllVendors();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEventSounds()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllEventSounds();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEventSoundFiles()
        {
            if (this.masterServer != null)
                return this.masterServer.GetAllEventSoundFiles();
            return null;
        }
        /// <summary>
        /// Returns the master's ObjectList itself, not a filtered list.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllObjects()
        {
            if (this.masterServer != null)
                return this.masterServer.ObjectList;
            return null;
        }

        public VNP_VIDEO_INFO GetVideoInfo(UInt32 cameraID, VideoSource source)
        {
            if (this.masterServer != null)
                return this.masterServer.GetVideoInfo(cameraID, source);
            return null;
        }

        public List<VNP_CODEC_INFO> GetCodecType(UInt32 cameraUid)
        {
            if (this.masterServer != null)
                return this.masterServer.GetCodecType(cameraUid);
            return null;
        }
        /// <summary>
        /// Converts the camera uid to the camera's oid, which is what the storage server's
        /// StartAudioTransfer takes.
        /// </summary>
        public void StartAudioTransfer(UInt32 uid)
        {
            if (this.storageServer != null)
            {
                var camera = GetObject(uid) as VNP_CAMERA;
                this.storageServer.StartAudioTransfer(camera.oid);
            }
        }
        /// <summary>
        /// Passes only the frame to the storage server.
        /// </summary>
        public void SendAudioFrame(UInt32 cameraID, Byte[] frame)
        {
            if (this.storageServer != null)
            {
                this.storageServer.SendAudioFrame(frame);
            }
        }
        #endregion METHODS
        public String GetVersion()
        {
            return "";
        }
        /// <summary>
        /// Signature of Event and Response: group ID, the ID of the server that raised it, and the
        /// event data.
        /// </summary>
        public delegate void DeviceEventSink(int serverGroupID, UInt32 serverID, DeviceEventArgs e);
        /// <summary>
        /// The media sink returns an Int32 that OnVideo and OnAudio hand back to the storage
        /// server.
        /// </summary>
        public delegate Int32 MediaEventSink(int serverGroupID, UInt32 serverID, MediaEventArgs e);

        /// <summary>
        /// The login details saved by MasterConnect are reused for each reconnect and for
        /// StorageConnect. ChangeObject responses can replace Password, and
        /// RequestSystemInitialization can replace both UserID and Password.
        /// </summary>
        private String Address;
        private Int32 ControlPort;
        /// <summary>
        /// Set by StorageConnect from the NVR's storage media port.
        /// </summary>
        private Int32 MediaPort;
        private String UserID;
        private String Password;
        public List<VNP_BASE_UNIT> ObjList = new List<VNP_BASE_UNIT>();
        public List<VNP_CAMERA> CameraList = new List<VNP_CAMERA>();
        private MasterServer masterServer;
        private StorageServer storageServer;
        public Timer timer;
        /// <summary>
        /// True from StorageConnect until the next connect, authenticate or disconnect result from
        /// either server. It limits each connection cycle to one MasterServerReconnectStart.
        /// </summary>
        private Boolean IsFirstTimeEvent;
        /// <summary>
        /// MasterConnect sets Connect, Register or Event. Media ready or any failure switches it to
        /// Event, and Disconnect sets it to Disconnect. OnTimer, SetReconnectTime and both response
        /// handlers branch on it.
        /// </summary>
        private ConnectType ConnectType;
        /// <summary>
        /// Guards the reference swap and the Clear of _RecvBitrateList.
        /// </summary>
        private Object RecvBitrateLock = new Object();
        private List<VNP_BASE_UNIT> _RecvBitrateList = new List<VNP_BASE_UNIT>();

        /// <summary>
        /// A seeded camera gets the stored list itself, which later Preset_OK replies clear and
        /// refill. An unseeded camera gets a new empty list.
        /// </summary>
        public List<Int32> GetPreset( uint cameraID )
        {
            if (presetDic.ContainsKey(cameraID))
                return presetDic[cameraID];
            else
                return new List<int>();
        }
    }
}

/*
 * Spreads one client-facing API over a set of server connections: a master server that holds the
 * object list and settings, plus storage servers that the group opens on its own as the master
 * reports them. The public Connect must run first, because it clears the list and places the
 * master at index 0, and every lookup depends on that slot. Most requests go straight to the
 * master. Per-camera requests are routed by finding the object in the master's list, then picking
 * the connected storage server whose ServerID equals that object's uid. Events and responses from
 * all servers come back through private handlers, which may add or remove storage connections or
 * update the stored credentials before re-raising them, tagged with ServerGroupID, through four
 * events.
 */
using System;
using System.Collections.Generic;

using DataManStructs;
using DataMan.Diagnostics;
using DataMan.Utility;
using DataMan.InterfaceParams;
using DataMan.EventArgs;

namespace DataMan
{
    /// <summary>
    /// Owns the server list and the connection parameters for one group. Members read and change
    /// _serverList without any lock; only the four handler fields are updated atomically.
    /// </summary>
    internal class ServerGroup
    {
        /// <summary>
        /// Signature shared by device events and responses; every handler below passes this group's
        /// ServerGroupID as the first argument.
        /// </summary>
        public delegate void DeviceEventSink(int serverGroupID, uint serverID, DeviceEventArgs e);
        /// <summary>
        /// Media callbacks return an int, which OnVideo and OnAudio return to their caller; those
        /// two use -1 when nothing is subscribed.
        /// </summary>
        public delegate int MediaEventSink(int serverGroupID, uint serverID, MediaEventArgs e);
        /// <summary>
        /// Backing field for Event: null until the first subscriber, and read directly by the
        /// handlers that raise it.
        /// </summary>
        private DeviceEventSink _eventHandler = null;
        /// <summary>
        /// Explicit accessors update _eventHandler with a compare-and-swap loop instead of a lock.
        /// </summary>
        public event DeviceEventSink Event
        {
            // Combining with a null delegate yields the added handler itself, so the first
            // subscriber needs no special case.
            add
            {
                DeviceEventSink oldEvent;
                DeviceEventSink newEvent = _eventHandler;

                // Delegates are immutable, so each pass builds a new combined delegate from the
                // snapshot. CompareExchange publishes it only if the field still holds that
                // snapshot and returns the value it found. A mismatch means another thread changed
                // the field in between, so the loop retries from that newer value.
                do
                {
                    oldEvent = newEvent;
                    DeviceEventSink combinedEvent = (DeviceEventSink)Delegate.Combine(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _eventHandler, combinedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
            // Same retry loop for removal. Delegate.Remove returns null once the last handler is
            // gone, and it returns the list unchanged when the handler was never added.
            remove
            {
                DeviceEventSink oldEvent;
                DeviceEventSink newEvent = _eventHandler;
                do
                {
                    oldEvent = newEvent;
                    DeviceEventSink removedEvent = (DeviceEventSink)Delegate.Remove(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _eventHandler, removedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
        }
        /// <summary>
        /// Backing field for Response, raised for connection, authentication and request results
        /// from the master and the storage servers.
        /// </summary>
        private DeviceEventSink _responseHandler = null;
        /// <summary>
        /// Same compare-and-swap accessors as Event, applied to _responseHandler.
        /// </summary>
        public event DeviceEventSink Response
        {
            // Combine, compare, retry until no other thread raced the update.
            add
            {
                DeviceEventSink oldEvent;
                DeviceEventSink newEvent = _responseHandler;

                do
                {
                    oldEvent = newEvent;
                    DeviceEventSink combinedEvent = (DeviceEventSink)Delegate.Combine(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _responseHandler, combinedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
            // Removal mirrors add; a handler added twice must be removed twice.
            remove
            {
                DeviceEventSink oldEvent;
                DeviceEventSink newEvent = _responseHandler;
                do
                {
                    oldEvent = newEvent;
                    DeviceEventSink removedEvent = (DeviceEventSink)Delegate.Remove(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _responseHandler, removedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
        }
        /// <summary>
        /// Backing field for Video; OnVideo checks it for null before invoking it.
        /// </summary>
        private MediaEventSink _videoHandler = null;
        /// <summary>
        /// Same accessor pattern for MediaEventSink; invoking a combined delegate returns the int
        /// of the last subscriber in the list.
        /// </summary>
        public event MediaEventSink Video
        {
            add
            {
                MediaEventSink oldEvent;
                MediaEventSink newEvent = _videoHandler;

                do
                {
                    oldEvent = newEvent;
                    MediaEventSink combinedEvent = (MediaEventSink)Delegate.Combine(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _videoHandler, combinedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
            // Removal leaves the field null after the last handler, which makes OnVideo return -1.
            remove
            {
                MediaEventSink oldEvent;
                MediaEventSink newEvent = _videoHandler;
                do
                {
                    oldEvent = newEvent;
                    MediaEventSink removedEvent = (MediaEventSink)Delegate.Remove(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _videoHandler, removedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
        }
        /// <summary>
        /// Backing field for Audio, checked for null by OnAudio the same way.
        /// </summary>
        private MediaEventSink _audioHandler = null;
        public event MediaEventSink Audio
        {
            add
            {
                MediaEventSink oldEvent;
                MediaEventSink newEvent = _audioHandler;

                do
                {
                    oldEvent = newEvent;
                    MediaEventSink combinedEvent = (MediaEventSink)Delegate.Combine(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _audioHandler, combinedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
            // Same removal loop, over _audioHandler.
            remove
            {
                MediaEventSink oldEvent;
                MediaEventSink newEvent = _audioHandler;
                do
                {
                    oldEvent = newEvent;
                    MediaEventSink removedEvent = (MediaEventSink)Delegate.Remove(oldEvent, value);
                    newEvent = System.Threading.Interlocked.CompareExchange(ref _audioHandler, removedEvent, oldEvent);
                } while (newEvent != oldEvent);
            }
        }

        /// <summary>
        /// Set once by the constructor and passed as the first argument of every event and response
        /// the group raises.
        /// </summary>
        public int ServerGroupID { get; private set; }
        /// <summary>
        /// Index 0 holds the master after a successful Connect, and storage servers are appended
        /// after it. Lookups by ServerID search this whole list. Both Disconnect overloads remove
        /// an entry before calling its Disconnect.
        /// </summary>
        private List<Server> _serverList = new List<Server>();
        private string _address;
        private int _controlPort;
        /// <summary>
        /// _userID, _password and _clientMode are reused for every storage server opened later.
        /// RequestSystemInitialization and the ChangeObject response rewrite the credentials so
        /// that later connections use the current login.
        /// </summary>
        private string _userID;
        private string _password;
        private byte _clientMode;
        /// <summary>
        /// With -1, a master whose connect or login fails stays in the list. With any other value,
        /// the group drops the master and all storage servers. Storage servers are always created
        /// with -1.
        /// </summary>
        private int _allowReconnect;
        public int AllowReconnect { get { return _allowReconnect; } }

        /// <summary>
        /// Only records the ID; nothing connects until Connect is called.
        /// </summary>
        public ServerGroup(int serverGroupID)
        {
            ServerGroupID = serverGroupID;
        }

        /// <summary>
        /// Starts from an empty list, creates the master, places it at index 0, and only then saves
        /// the parameters. If the MasterServer constructor throws, the error is logged, the list
        /// stays empty and the earlier parameters remain, so every later call finds no master and
        /// does nothing.
        /// </summary>
        public void Connect(string address, int controlPort, string userID, string password, byte clientMode, int allowReconnect)
        {
            try
            {
                // Tears down any previous master and storage servers, so the list never holds two
                // masters.
                Disconnect();
                Server masterServer = new MasterServer(address, controlPort, userID, password, clientMode, allowReconnect);
                // Only Event and Response are wired for the master; Video and Audio subscriptions
                // are made on storage servers.
                masterServer.Event += OnEventFromMasterServer;
                masterServer.Response += OnResponseFromMasterServer;
                // Inserted at the front; GetMasterServer relies on this slot.
                _serverList.Insert(0, masterServer);

                _address = address;
                _controlPort = controlPort;
                _userID = userID;
                _password = password;
                _clientMode = clientMode;
                _allowReconnect = allowReconnect;
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(e);
            }
        }

        /// <summary>
        /// Opens a storage server that the master reported. A serverID already in the list is
        /// skipped, so repeated ObjectList or CreateObject responses do not open duplicates. The
        /// new connection takes the group's credentials and client mode, with -1 as its
        /// allowReconnect.
        /// </summary>
        private void Connect(uint serverID, string address, int controlPort, int mediaPort, int multicastPort)
        {
            try
            {
                Server storageServer = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; });
                if (storageServer != null)
                    return;

                if (address == "127.0.0.1") multicastPort = 0;
                storageServer = new StorageServer(serverID, address, controlPort, mediaPort, multicastPort, _userID, _password, _clientMode, -1);
                // All four callbacks are wired, unlike the master, so media frames reach OnVideo
                // and OnAudio.
                storageServer.Event += OnEventFromStorageServer;
                storageServer.Response += OnResponseFromStorageServer;
                storageServer.Video += OnVideo;
                storageServer.Audio += OnAudio;
                // Appended, never inserted, so index 0 keeps the master.
                _serverList.Add(storageServer);
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(e);
            }
        }

        /// <summary>
        /// Drops one server by ID and ignores unknown IDs. Because the entry is removed before
        /// Disconnect runs, any lookup made during that call no longer finds it.
        /// </summary>
        private void Disconnect(uint serverID)
        {
            Server server = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; });
            if (server != null)
            {
                _serverList.Remove(server);
                server.Disconnect();
            }
        }

        /// <summary>
        /// Empties the list from the end, so the storage servers close first and the master at
        /// index 0 closes last.
        /// </summary>
        public void Disconnect()
        {
            int count = _serverList.Count;
            // Count is read again after each Disconnect, so the loop still ends correctly if
            // entries were removed elsewhere during that call.
            while (count > 0)
            {
                Server server = _serverList[count - 1];
                _serverList.Remove(server);
                server.Disconnect();
                count = _serverList.Count;
            }
        }

        /// <summary>
        /// Master-only requests such as this one forward to GetMasterServer. They are silent no-ops
        /// when the list is empty or slot 0 is not a MasterServer.
        /// </summary>
        public void RequestObjectList(ushort seq)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestObjectList(seq);
        }

        public void RequestDiskInfoList(uint serverID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestDiskInfoList(serverID);
        }

        public void RequestRecAbleInfoList(uint serverID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestRecAbleInfoList(serverID);
        }

        /// <summary>
        /// serverID picks which server the master reports on; subType is passed through unchanged.
        /// </summary>
        public void RequestSystemInformation(uint serverID, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestSystemInformation(serverID, subType);
        }

        public void RequestStorageServerAutoScan()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestStorageServerAutoScan();
        }

        /// <summary>
        /// The scan duration is passed to the master as given.
        /// </summary>
        public void RequestDeviceAutoScan(int duration)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestDeviceAutoScan(duration);
        }

        /// <summary>
        /// The serialized device structure goes to the master untouched.
        /// </summary>
        public void RequestDeviceIpInstall(byte[] objStruct)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestDeviceIpInstall(objStruct);
        }

        /// <summary>
        /// Routes by object type. A storage-server object is configured through the master, while
        /// types 65 and 3, Camera and Device go to the storage server that GetStorageServer finds
        /// for the object. Any other type, an unknown ID or a missing connection sends nothing.
        /// </summary>
        public void RequestConfigImport(uint objectID, byte[] filePath, uint items)
        {
            VNP_BASE_UNIT obj = (VNP_BASE_UNIT)GetObject(objectID);
            if (obj != null)
            {
                if (obj.type == (byte)ObjectType.StorageServer)
                {
                    MasterServer masterServer = GetMasterServer();
                    if (masterServer != null)
                        masterServer.RequestConfigImport(obj, filePath, items);
                }
                else if ((obj.type == 65) || (obj.type == (byte)ObjectType.Camera) || (obj.type == (byte)ObjectType.Device) || (obj.type == 3))
                {
                    StorageServer storageServer = GetStorageServer(objectID);
                    if (storageServer != null)
                        storageServer.RequestConfigImport(obj, filePath, items);
                }
            }
        }

        /// <summary>
        /// Same type-based routing as RequestConfigImport, without the items argument.
        /// </summary>
        public void RequestConfigExport(uint objectID, byte[] filePath)
        {
            VNP_BASE_UNIT obj = (VNP_BASE_UNIT)GetObject(objectID);
            if (obj != null)
            {
                if (obj.type == (byte)ObjectType.StorageServer)
                {
                    MasterServer masterServer = GetMasterServer();
                    if (masterServer != null)
                        masterServer.RequestConfigExport(obj, filePath);
                }
                else if ((obj.type == 65) || (obj.type == (byte)ObjectType.Camera) || (obj.type == (byte)ObjectType.Device) || (obj.type == 3))
                {
                    StorageServer storageServer = GetStorageServer(objectID);
                    if (storageServer != null)
                        storageServer.RequestConfigExport(obj, filePath);
                }
            }
        }

        /// <summary>
        /// Upgrades always go through the storage server that owns the object, never the master.
        /// The object is resolved twice, once inside GetStorageServer and once here, so that the
        /// full object can be passed along.
        /// </summary>
        public void RequestFirmwareUpgrade(uint objectID, byte[] filePath, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(objectID);
            if (storageServer != null)
            {
                VNP_BASE_UNIT obj = (VNP_BASE_UNIT)GetObject(objectID);
                if (obj != null)
                    storageServer.RequestFirmwareUpgrade(obj, filePath, seq);
            }
        }

        /// <summary>
        /// Forwards to the master. Then, in the same call and without waiting for a reply, it
        /// rewrites the login on every listed server and in _userID and _password when the bit with
        /// value 32 is set. For example, items 33 gives 33 &amp; 32 = 32 and the login is
        /// rewritten; items 16 gives 0 and it is left alone.
        /// </summary>
        public void RequestSystemInitialization(int items)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
            {
                masterServer.RequestSystemInitialization(items);

                // 관리자 비밀번호 초기화가 성공하면 ServerGroup의 UserID와 Password도 변경하여 NewCA가 재접속할 수 있도록 한다.
                if ((items & 32) != 0)
                {
                    foreach (Server server in _serverList)
                    {
                        server.UserID = "admin";
                        server.Password = "4321";
                    }

                    _userID = "admin";
                    _password = "4321";
                }
            }
        }

        public void RequestNtpServerStart()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestNtpServerStart();
        }

        public void RequestNtpServerStop()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestNtpServerStop();
        }

        /// <summary>
        /// The time range and items mask pass through unchanged; DeleteLogSearchResults takes the
        /// same arguments.
        /// </summary>
        public void RequestLogSearch(uint serverID, int startTime, int endTime, int items)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestLogSearch(serverID, startTime, endTime, items);
        }

        public void DeleteLogSearchResults(uint serverID, int startTime, int endTime, int items)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.DeleteLogSearchResults(serverID, startTime, endTime, items);
        }

        /// <summary>
        /// The URL string goes to the master as given.
        /// </summary>
        public void RequestInternetTime(string url)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestInternetTime(url);
        }

        /// <summary>
        /// The generic and byte-array overloads accept either a typed structure or its serialized
        /// form; each goes to the matching master overload.
        /// </summary>
        public void CreateObject<T>(T obj, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.CreateObject(obj, subType);
        }

        /// <summary>
        /// Serialized form of the generic CreateObject above.
        /// </summary>
        public void CreateObject(byte[] objStruct, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.CreateObject(objStruct, subType);
        }

        public void DeleteObject(VNP_BASE_UNIT obj, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.DeleteObject(obj, subType);
        }

        /// <summary>
        /// ChangeObject comes in three forms: a typed object, raw bytes, or raw bytes with a
        /// selected video source. Each form maps one-to-one onto the master.
        /// </summary>
        public void ChangeObject<T>(T obj, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.ChangeObject(obj, subType);
        }

        public void ChangeObject(byte[] objStruct, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.ChangeObject(objStruct, subType);
        }

        /// <summary>
        /// selVideoSource is forwarded untouched; this group does not interpret it.
        /// </summary>
        public void ChangeObject(byte[] objStruct, byte subType, int selVideoSource)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.ChangeObject(objStruct, subType, selVideoSource);
        }

        /// <summary>
        /// Object lookups read the master's copy of the object list. All of them return null when
        /// there is no master, the same result as an unknown ID.
        /// </summary>
        public VNP_BASE_UNIT GetObject(uint objectID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetObject(objectID);
            return null;
        }

        public void ChangeUserGroup(VNP_USER user, List<uint> authCamera)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.ChangeUserGroup(user, authCamera);
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no master.
        /// </summary>
        public List<uint> GetAllAuthCamera(uint userGroupUID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllAuthCamera(userGroupUID);
            return null;
        }

        /// <summary>
        /// Narrows the lookup by type and subType as well as the ID; returns null without a master.
        /// </summary>
        public VNP_BASE_UNIT GetObject(uint objectID, byte type, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetObject(objectID, type, subType);
            return null;
        }

        /// <summary>
        /// Looks an object up by its oid byte array instead of the numeric ID. The storage-server
        /// response handler uses this to map oids back to uids.
        /// </summary>
        public VNP_BASE_UNIT GetObject(byte[] objectID2)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetObject(objectID2);
            return null;
        }

        /// <summary>
        /// The containing device is resolved by the master; returns null without one.
        /// </summary>
        public VNP_BASE_UNIT GetContainingDevice(uint objectID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetContainingDevice(objectID);
            return null;
        }

        /// <summary>
        /// The list getters below share one rule: they return null without a master and otherwise
        /// whatever the master returns. A caller iterating the result has to check for null first.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllStorageServers()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllStorageServers();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllDevices()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllDevices();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllCameras()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllCameras();
            return null;
        }

        /// <summary>
        /// Overload filtered by device ID.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllCameras(uint deviceID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllCameras(deviceID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllVideos(uint cameraID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllVideos(cameraID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint deviceID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllAlarmIns(deviceID);
            return null;
        }

        /// <summary>
        /// These overloads filter alarm inputs by camera and type, or by camera, email ID and type;
        /// the filtering happens in the master.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint cameraID, byte type)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllAlarmIns(cameraID, type);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllAlarmIns(uint cameraID, uint emailID, byte type)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllAlarmIns(cameraID, emailID, type);
            return null;
        }


        public List<VNP_BASE_UNIT> GetAllAlarmOuts()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllAlarmOuts();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllLayouts()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllLayouts();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllSchedules()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllSchedules();
            return null;
        }

        /// <summary>
        /// Schedule lines are fetched per schedule ID; remote-backup lines use the separate getter
        /// below.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllScheduleLines(uint scheduleID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllScheduleLines(scheduleID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(uint scheduleID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllScheduleRemoteBackupLines(scheduleID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllHolidays()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllHolidays();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmails()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllEmails();
            return null;
        }

        /// <summary>
        /// The email getters all key on emailID and return null without a master.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllEmailReceivers(uint emailID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllEmailReceivers(emailID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmailCCs(uint emailID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllEmailCCs(emailID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameras(uint emailID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllEmailCameras(emailID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEmailCameraAlrams(uint emailID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllEmailCameraAlrams(emailID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllBackupCommon()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllBackupCommon();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllBackupSchedules()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllBackupSchedules();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllBackupRemotes()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllBackupRemotes();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllUserGroups()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllUserGroups();
            return null;
        }

        /// <summary>
        /// Users are listed per user group ID.
        /// </summary>
        public List<VNP_BASE_UNIT> GetAllUsers(uint userGroupID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllUsers(userGroupID);
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllDiskInfos()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllDiskInfos();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllIpFilters()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllIpFilters();
            return null;
        }


        public List<VNP_BASE_UNIT> GetAllDeviceSps()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllDeviceSps();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllVendors()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllVendors();
            return null;
        }


        public List<VNP_BASE_UNIT> GetAllEventSounds()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllEventSounds();
            return null;
        }

        public List<VNP_BASE_UNIT> GetAllEventSoundFiles()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetAllEventSoundFiles();
            return null;
        }

        /// <summary>
        /// The serialized video settings and the source go to the master without change.
        /// </summary>
        public void ChangeVideoSettings(byte[] videoSettingStructs, VideoSource source)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.ChangeVideoSettings(videoSettingStructs, source);
        }

        /// <summary>
        /// Returns the raw info bytes from the master, or null without one.
        /// </summary>
        public byte[] GetVideoInfo(uint cameraID, VideoSource source)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
            {
                return masterServer.GetVideoInfo(cameraID, source);
            }
            return null;
        }

        /// <summary>
        /// Takes the camera uid and returns the codec bytes from the master, or null without one.
        /// </summary>
        public byte[] GetCodecType(uint cameraUid)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                return masterServer.GetCodecType(cameraUid);

            return null;
        }
        

        public void RequestGetSetupAuth()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestGetSetupAuth();
        }

        /// <summary>
        /// Separate from RequestGetSetupAuth, and also handled entirely by the master.
        /// </summary>
        public void RequestGetABSSetupAuth()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestGetABSSetupAuth();
        }

        /// <summary>
        /// The system settings structure goes to the master as raw bytes.
        /// </summary>
        public void RequestWindowsLogon(byte[] systemSettingStruct)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestWindowsLogon(systemSettingStruct);
        }

        /// <summary>
        /// Media sessions are routed to the storage server that owns cameraID. When none is found,
        /// the method returns 0 and leaves mediaID untouched. Otherwise both the return value and
        /// mediaID come from StorageServer.RequestMediaOpen.
        /// </summary>
        public int RequestMediaOpen(uint cameraID, byte[] cameraID2, uint profile, ref uint mediaID, int mediaType, int startTime, int endTime, int recordingIndex, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
                return storageServer.RequestMediaOpen(cameraID, cameraID2, profile, ref mediaID, mediaType, startTime, endTime, recordingIndex, seq);
            return 0;
        }

        /// <summary>
        /// Returns 0 when no storage server owns cameraID.
        /// </summary>
        public int RequestMediaClose(uint cameraID, byte[] cameraID2, uint mediaID, int mediaType, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
                return storageServer.RequestMediaClose(cameraID, cameraID2, mediaID, mediaType, seq);
            return 0;
        }

        /// <summary>
        /// cameraID only selects the storage server; the session itself is addressed by mediaID
        /// alone.
        /// </summary>
        public void RequestMediaControl(uint cameraID, uint mediaID, byte seekType, int seekTime, int recordingIndex, sbyte playbackSpeed, uint syncRequired)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
                storageServer.RequestMediaControl(mediaID, seekType, seekTime, recordingIndex, playbackSpeed, syncRequired);
        }

        /// <summary>
        /// Recording control needs both the storage server and the camera object, because the
        /// request carries the numeric ID and the camera's oid bytes. A non-camera ID sends
        /// nothing, since the as-cast yields null.
        /// </summary>
        public void StartRecording(uint cameraID)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.StartRecording(cameraID, camera.oid);
            }
        }

        /// <summary>
        /// Same lookups as StartRecording.
        /// </summary>
        public void StopRecording(uint cameraID)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.StopRecording(cameraID, camera.oid);
            }
        }

        /// <summary>
        /// Unlike the camera-routed calls, this finds the storage server by its own server ID. When
        /// that server is not connected, the group answers at once through Response with
        /// Authenticate_Failed and NotConnected, echoing seq so the reply can be matched to the
        /// request.
        /// </summary>
        public void RequestSearchAuthority(uint serverID, bool state, ushort seq)
        {
            StorageServer storageServer = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; }) as StorageServer;
            if (storageServer != null)
                storageServer.RequestSearchAuthority(state, seq);
            else
                _responseHandler.Invoke(ServerGroupID, serverID, new DeviceEventArgs() { Seq = seq, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.NotConnected });
        }

        /// <summary>
        /// Example: cameras 1, 2 and 3, where 1 and 3 belong to server A and 2 to server B, send A
        /// the list [oid1, oid3] and B the list [oid2], both with the same seq. Nothing is sent
        /// when no requested ID resolves to a camera.
        /// </summary>
        public void RequestDaySearch(uint[] cameraIDs, int mediaType, int startTime, int endTime, byte[] timezone, ushort seq)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
            {
                Dictionary<StorageServer, List<byte[]>> cameraIDs2 = GetCameraOIDsByStorageServer(masterServer, cameraIDs);
                if (cameraIDs2.Count == 0) return;

                // The search is sent to each storage server that owns some of the requested
                // cameras, with only that server's cameras.
                foreach (KeyValuePair<StorageServer, List<byte[]>> pair in cameraIDs2)
                    pair.Key.RequestDaySearch(pair.Value, mediaType, startTime, endTime, timezone, seq);
            }
        }

        /// <summary>
        /// The OIDs of the cameras the master knows, grouped by the storage server GetStorageServer
        /// gives for each; a camera it gives none for is left out.
        /// </summary>
        private Dictionary<StorageServer, List<byte[]>> GetCameraOIDsByStorageServer(MasterServer masterServer, uint[] cameraIDs)
        {
            // One bucket per StorageServer key. OIDs keep the input order, and a camera ID given
            // twice is added twice.
            Dictionary<StorageServer, List<byte[]>> cameraIDs2 = new Dictionary<StorageServer, List<byte[]>>();
            VNP_CAMERA camera;
            foreach (uint cameraID in cameraIDs)
            {
                camera = masterServer.GetObject(cameraID) as VNP_CAMERA;
                // GetStorageServer looks the ID up in the master again. It is only called for IDs
                // that resolved to a VNP_CAMERA, so alarm and device IDs are dropped here.
                StorageServer owner = (camera != null) ? GetStorageServer(cameraID) : null;
                if (owner != null)
                {
                    if (!cameraIDs2.ContainsKey(owner))
                        cameraIDs2[owner] = new List<byte[]>();
                    cameraIDs2[owner].Add(camera.oid);
                }
            }
            return cameraIDs2;
        }

        /// <summary>
        /// Same grouping and fan-out as RequestDaySearch, calling RequestTimeSearch on each storage
        /// server.
        /// </summary>
        public void RequestTimeSearch(uint[] cameraIDs, int mediaType, int startTime, int endTime, byte[] timezone, ushort seq)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
            {
                Dictionary<StorageServer, List<byte[]>> cameraIDs2 = GetCameraOIDsByStorageServer(masterServer, cameraIDs);
                if (cameraIDs2.Count == 0) return;

                foreach (KeyValuePair<StorageServer, List<byte[]>> pair in cameraIDs2)
                    pair.Key.RequestTimeSearch(pair.Value, mediaType, startTime, endTime, timezone, seq);
            }
        }

        /// <summary>
        /// Does not group by owner. For each storage server object the master lists, it collects
        /// the oids of every requested camera and sends that whole list to the matching connected
        /// server. A listed server with no connection is skipped, and nothing is sent when no ID
        /// resolves to a camera.
        /// </summary>
        public void RequestEventSearch(uint[] cameraIDs, int mediaType, int eventType, int startTime, int endTime, byte[] timezone, ushort seq)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
            {
                List<VNP_BASE_UNIT> storageServers = masterServer.GetAllStorageServers();
                foreach (VNP_BASE_UNIT currentObj in storageServers)
                {
                    // The list is rebuilt on each pass from the same inputs, so every server gets
                    // the same contents.
                    List<byte[]> cameraIDs2 = new List<byte[]>();
                    VNP_CAMERA camera;
                    foreach (uint cameraID in cameraIDs)
                    {
                        camera = masterServer.GetObject(cameraID) as VNP_CAMERA;
                        if (camera != null)
                        {
                            cameraIDs2.Add(camera.oid);
                        }
                    }
                    if (cameraIDs2.Count == 0)
                        continue;

                    // Matches the connection whose ServerID equals the listed object's uid, the
                    // same uid the ObjectList handler passes to Connect as serverID.
                    StorageServer storageServer = _serverList.Find(delegate(Server item) { return item.ServerID == currentObj.uid; }) as StorageServer;
                    if (storageServer != null)
                        storageServer.RequestEventSearch(cameraIDs2, mediaType, eventType, startTime, endTime, timezone, seq);
                }
            }
        }


        /// <summary>
        /// Email, DDNS and FTP tests are all carried out by the master.
        /// </summary>
        public void TestEmail(byte[] objStructs)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.TestEmail(objStructs);
        }

        public void TestDDNS(VNP_DDNS_INFO DDNSInfo)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.TestDDNS(DDNSInfo);
        }

        /// <summary>
        /// Generic like CreateObject; the master handles the concrete structure type.
        /// </summary>
        public void TestFTPBackup<T>(T obj, byte subType)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.TestFTPBackup(obj, subType);
        }

        /// <summary>
        /// Backup sizing and manual backup go through the master with the raw camera IDs; no
        /// per-server split is made here.
        /// </summary>
        public void CalculateManualBackupSize(uint[] cameraIDs, int recId, int startTime, int endTime, byte fileFormat)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.CalculateManualBackupSize(cameraIDs, recId, startTime, endTime, fileFormat);
        }

        public void RequestManualBackup(uint[] cameraIDs, int recId, int startTime, int endTime, byte device, byte[] filePath, byte fileFormat)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestManualBackup(cameraIDs, recId, startTime, endTime, device, filePath, fileFormat);
        }

        /// <summary>
        /// IV rules are read from the camera's storage server, addressed by its oid.
        /// </summary>
        public void RequestGetIVRule(uint cameraID, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.RequestGetIVRule(camera.oid, seq);
            }
        }

        /// <summary>
        /// Cancels through the master; no state in this group changes.
        /// </summary>
        public void CancelManualBackup()
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.CancelManualBackup();
        }
        
        public void DeleteRecordingFiles(VNP_DEVICE device)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.DeleteRecordingFiles(device);
        }

        /// <summary>
        /// PTZ-style commands follow one pattern: find the storage server for cameraID, resolve the
        /// camera, and send its oid. If either lookup fails, the command is dropped with no
        /// response.
        /// </summary>
        public void PTZMenuControl(uint cameraID, byte direction)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.PTZMenuControl(camera.oid, direction);
            }
        }

        public void PTZControl(uint cameraID, byte direction, int speed)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.PTZControl(camera.oid, direction, speed);
            }
        }

        /// <summary>
        /// Coordinates and zoom pass through unchanged.
        /// </summary>
        public void PowerPTZ(uint cameraID, int x, int y, uint zoom)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.PowerPTZ(camera.oid, x, y, zoom);
            }
        }

        public void PowerPTZ_Zoom1x(uint cameraID)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.PowerPTZ_Zoom1x(camera.oid);
            }
        }

        /// <summary>
        /// Sends the rectangle x1,y1 to x2,y2 together with tw and th as given.
        /// </summary>
        public void PowerPTZ_AreaZoom(uint cameraID, int x1, int y1, int x2, int y2, int tw, int th)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.PowerPTZ_AreaZoom(camera.oid, x1, y1, x2, y2, tw, th);
            }
        }

        /// <summary>
        /// Preset, AutoPan, Scan and Pattern share one signature. action and index choose the
        /// operation and slot; name and seq are passed through.
        /// </summary>
        public void Preset(uint cameraID, byte action, int index, string name, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.Preset(camera.oid, action, index, name, seq);
            }
        }

        public void AutoPan(uint cameraID, byte action, int index, string name, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.AutoPan(camera.oid, action, index, name, seq);
            }
        }

        public void Scan(uint cameraID, byte action, int index, string name, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.Scan(camera.oid, action, index, name, seq);
            }
        }

        public void Pattern(uint cameraID, byte action, int index, string name, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.Pattern(camera.oid, action, index, name, seq);
            }
        }
        

        /// <summary>
        /// applyAll is forwarded to the master unchanged.
        /// </summary>
        public void RequestAutoDiskDistribution(bool applyAll)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestAutoDiskDistribution(applyAll);
        }

        /// <summary>
        /// Alarm outputs are routed like cameras, but the object must be a VNP_ALARM_OUT to supply
        /// the oid.
        /// </summary>
        public void RequestAlarmOutControl(uint alarmOutID, bool state, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(alarmOutID);
            if (storageServer != null)
            {
                VNP_ALARM_OUT alarmOut = GetObject(alarmOutID) as VNP_ALARM_OUT;
                if (alarmOut != null)
                    storageServer.RequestAlarmOutControl(alarmOut.oid, state, seq);
            }
        }

        public void RequestDeviceConnection(uint deviceID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestDeviceConnection(deviceID);
        }

        /// <summary>
        /// Reconnection, like connection, is asked of the master by device ID.
        /// </summary>
        public void RequestDeviceReconnection(uint deviceID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
                masterServer.RequestDeviceReconnection(deviceID);
        }

        /// <summary>
        /// Talk state changes follow the camera pattern: storage server, then camera, then oid.
        /// </summary>
        public void Talk(uint cameraID, bool state, ushort seq)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
            {
                VNP_CAMERA camera = GetObject(cameraID) as VNP_CAMERA;
                if (camera != null)
                    storageServer.Talk(camera.oid, state, seq);
            }
        }

        /// <summary>
        /// The frame carries no camera reference here; cameraID only selects the storage server
        /// connection.
        /// </summary>
        public void SendAudioFrame(uint cameraID, byte[] frame)
        {
            StorageServer storageServer = GetStorageServer(cameraID);
            if (storageServer != null)
                storageServer.SendAudioFrame(frame);
        }

        /// <summary>
        /// When no storage server owns objectID, timezone and daylight keep whatever the caller
        /// set, so those initial values act as the fallback.
        /// </summary>
        public void GetTimezoneInfo(uint objectID, ref int timezone, ref byte daylight)
        {
            StorageServer storageServer = GetStorageServer(objectID);
            if (storageServer != null)
            {
                timezone = storageServer.Timezone;
                daylight = storageServer.Daylight;
            }
        }

        /// <summary>
        /// The master is whatever sits at index 0. Returns null when the list is empty or that
        /// entry is not a MasterServer.
        /// </summary>
        private MasterServer GetMasterServer()
        {
            if (_serverList.Count > 0)
                return _serverList[0] as MasterServer;
            else
                return null;
        }

        /// <summary>
        /// Routing takes two steps: resolve objectID in the master's object list, then find the
        /// connection whose ServerID equals that object's uid. Returns null without a master, for
        /// an unknown ID, or when the match is not a StorageServer, which includes a match on the
        /// master itself.
        /// </summary>
        private StorageServer GetStorageServer(uint objectID)
        {
            MasterServer masterServer = GetMasterServer();
            if (masterServer != null)
            {
                VNP_BASE_UNIT obj = masterServer.GetObject(objectID);
                if (obj != null)
                    return _serverList.Find(delegate(Server item) { return item.ServerID == obj.uid; }) as StorageServer;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// On MasterServerReconnectEnd every storage connection is closed and removed, and a later
        /// ObjectList_OK response can open them again through Connect. The event is forwarded
        /// afterwards in every case.
        /// </summary>
        void OnEventFromMasterServer(uint serverID, DeviceEventArgs e)
        {
            try
            {
                if (e.EventCode == EventCode.MasterServerReconnectEnd)
                {
                    StorageServer storageServer;
                    // Iterates over a copy because removing from _serverList inside a foreach over
                    // it would throw InvalidOperationException.
                    foreach (Server server in new List<Server>(_serverList))
                    {
                        storageServer = server as StorageServer;
                        if (storageServer != null)
                        {
                            // Here Disconnect runs before Remove, the reverse order of
                            // Disconnect(uint).
                            storageServer.Disconnect();
                            _serverList.Remove(storageServer);
                        }
                    }
                }
            }
            catch
            {
                // Exceptions are only logged, so the event below is still raised.
                NiwDebug.WriteLine("OnEventFromMasterServer");
            }
            // Raised outside the try, so subscribers get MasterServerReconnectEnd only after the
            // storage connections are gone.
            _eventHandler.Invoke(ServerGroupID, serverID, e);
        }

        /// <summary>
        /// Storage server events pass straight through, with the group ID added.
        /// </summary>
        void OnEventFromStorageServer(uint serverID, DeviceEventArgs e)
        {
            _eventHandler.Invoke(ServerGroupID, serverID, e);
        }

        /// <summary>
        /// Every master response is forwarded through Response. The two failure codes tear down
        /// connections before forwarding; the object-list, create and delete codes change storage
        /// connections after forwarding.
        /// </summary>
        void OnResponseFromMasterServer(uint serverID, DeviceEventArgs e)
        {
            if (e.ResponseCode == ResponseCode.Connect_OK)
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            else if (e.ResponseCode == ResponseCode.Connect_Failed)
            {
                // With allowReconnect other than -1, the failed master is removed from the list
                // first. The following Disconnect() then closes only the storage servers and never
                // calls the master's own Disconnect. With -1 the list is left intact.
                if (_allowReconnect != -1)
                {
                    Server masterServer = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; });
                    if (masterServer != null)
                        _serverList.Remove(masterServer);
                    Disconnect();
                }
                // Forwarded whether or not the teardown ran.
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            }
            else if (e.ResponseCode == ResponseCode.Authenticate_OK)
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            else if (e.ResponseCode == ResponseCode.Authenticate_Failed)
            {
                // Same teardown rule as Connect_Failed.
                if (_allowReconnect != -1)
                {
                    Server masterServer = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; });
                    if (masterServer != null)
                        _serverList.Remove(masterServer);
                    Disconnect();
                }
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            }
            else if (e.ResponseCode == ResponseCode.Disconnect_OK)
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            else if (e.ResponseCode == ResponseCode.ObjectList_OK)
            {
                // Forwarded before any storage server is opened, so subscribers receive the list
                // first.
                _responseHandler.Invoke(ServerGroupID, serverID, e);

                // Data holds the object list. Storage-server entries are collected first, then
                // each one is opened with its control and media ports.
                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                List<VNP_NVR> storageServers = new List<VNP_NVR>();
                foreach (VNP_BASE_UNIT obj in objs)
                {
                    // Both the type byte and the VNP_NVR cast must match; an entry with the right
                    // type but another class is skipped.
                    if (obj.type == (byte)ObjectType.StorageServer)
                    {
                        VNP_NVR storageServer = obj as VNP_NVR;
                        if (storageServer != null)
                            storageServers.Add(storageServer);
                    }
                };

                foreach (VNP_NVR storageServer in storageServers)
                {
                    int multicastPort = 0;
                    // The multicast port comes from a MulticastInfo object that shares the storage
                    // server's uid. For example, an NVR with uid 7 and a MulticastInfo with uid 7
                    // and multicast_port 5000 connects with 5000; without such an entry the port
                    // stays 0.
                    VNP_NETWORK_INFO multicastInfo = objs.Find(delegate(VNP_BASE_UNIT obj) { return (obj.uid == storageServer.uid) && (obj.type == (byte)ObjectType.MulticastInfo); }) as VNP_NETWORK_INFO;
                    if (multicastInfo != null)
                        multicastPort = multicastInfo.multicast_port;
                    // Connect skips IDs already in the list, so only newly reported storage
                    // servers are opened.
                    Connect(storageServer.uid, ObjectByteArrayConverter.ByteArrayToString(storageServer.address), storageServer.storage_control_port, storageServer.storage_media_port, multicastPort);
                }
            }
            else if (e.ResponseCode == ResponseCode.CreateObject_OK)
            {
                // Created objects are scanned the same way as an object list, so creating a
                // storage server opens its connection at once.
                _responseHandler.Invoke(ServerGroupID, serverID, e);

                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                List<VNP_NVR> storageServers = new List<VNP_NVR>();
                foreach (VNP_BASE_UNIT obj in objs)
                {
                    if (obj.type == (byte)ObjectType.StorageServer)
                    {
                        VNP_NVR storageServer = obj as VNP_NVR;
                        if (storageServer != null)
                            storageServers.Add(storageServer);
                    }
                };

                foreach (VNP_NVR storageServer in storageServers)
                {
                    int multicastPort = 0;
                    VNP_NETWORK_INFO multicastInfo = objs.Find(delegate(VNP_BASE_UNIT obj) { return (obj.uid == storageServer.uid) && (obj.type == (byte)ObjectType.MulticastInfo); }) as VNP_NETWORK_INFO;
                    if (multicastInfo != null)
                        multicastPort = multicastInfo.multicast_port;
                    Connect(storageServer.uid, ObjectByteArrayConverter.ByteArrayToString(storageServer.address), storageServer.storage_control_port, storageServer.storage_media_port, multicastPort);
                }
            }
            else if (e.ResponseCode == ResponseCode.DeleteObject_OK)
            {
                _responseHandler.Invoke(ServerGroupID, serverID, e);

                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                // Each deleted storage-server object closes its connection; Disconnect(uint)
                // ignores IDs with no connection.
                List<VNP_BASE_UNIT> storageServers = objs.FindAll(delegate(VNP_BASE_UNIT obj) { return obj.type == (byte)ObjectType.StorageServer; });
                foreach (VNP_BASE_UNIT storageServer in storageServers)
                {
                    Disconnect(storageServer.uid);
                }
            }
            else if ((e.ResponseCode == ResponseCode.ChangeObject_OK) || (e.ResponseCode == ResponseCode.ChangeObject_Failed))
            {
                // Runs on success and failure alike. If the returned objects include a User whose
                // name equals _userID and whose password differs from _password, every listed
                // server and the group take the new password.
                _responseHandler.Invoke(ServerGroupID, serverID, e);

                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                VNP_USER user = objs.Find(delegate(VNP_BASE_UNIT item) { return (item.type == (byte)ObjectType.User) && (ObjectByteArrayConverter.ByteArrayToString(item.name) == _userID); }) as VNP_USER;
                if (user != null)
                {
                    string password = ObjectByteArrayConverter.ByteArrayToString(user.password);
                    if (password != _password)
                    {
                        // Pushed to every listed Server, the master included.
                        foreach (Server server in _serverList)
                        {
                            server.Password = password;
                        }
                        _password = password;
                    }
                }
            }
            else
                _responseHandler.Invoke(ServerGroupID, serverID, e);
        }

        /// <summary>
        /// Connect_OK, Authenticate_OK and Disconnect_OK from storage servers are absorbed and
        /// never reach Response subscribers. Connection failures tear down the group, file-transfer
        /// progress gains the numeric object ID, and everything else passes through.
        /// </summary>
        void OnResponseFromStorageServer(uint serverID, DeviceEventArgs e)
        {
            if (e.ResponseCode == ResponseCode.Connect_OK)
                return;
            else if (e.ResponseCode == ResponseCode.Connect_Failed)
            {
                // The failing storage server is removed, then Disconnect() closes every remaining
                // server, the master included, before the failure is forwarded. If the ID is no
                // longer listed, nothing is closed but the failure is still forwarded.
                Server storageServer = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; });
                if (storageServer != null)
                {
                    _serverList.Remove(storageServer);
                    Disconnect();
                }
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            }
            else if (e.ResponseCode == ResponseCode.Authenticate_OK)
                return;
            else if (e.ResponseCode == ResponseCode.Authenticate_Failed)
            {
                // Same teardown as Connect_Failed, for a failed login.
                Server storageServer = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; });
                if (storageServer != null)
                {
                    _serverList.Remove(storageServer);
                    Disconnect();
                }
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            }
            else if (e.ResponseCode == ResponseCode.Disconnect_OK)
            {
                // Only an InvalidPacket description is logged; the response itself is not
                // forwarded.
                if (e.Description == Description.InvalidPacket)
                    NiwDebug.WriteLine("e.Description == Description.InvalidPacket");
            }
            else if ((e.ResponseCode == ResponseCode.ConfigImport_OK) ||
                     (e.ResponseCode == ResponseCode.ConfigImport_InProgress) ||
                     (e.ResponseCode == ResponseCode.ConfigImport_Failed) ||
                     (e.ResponseCode == ResponseCode.ConfigExport_OK) ||
                     (e.ResponseCode == ResponseCode.ConfigExport_InProgress) ||
                     (e.ResponseCode == ResponseCode.ConfigExport_Failed) ||
                     (e.ResponseCode == ResponseCode.FirmwareUpgrade_OK) ||
                     (e.ResponseCode == ResponseCode.FirmwareUpgrade_InProgress) ||
                     (e.ResponseCode == ResponseCode.FirmwareUpgrade_Failed))
            {
                // The transfer names its target by oid bytes. Resolving them through the master
                // fills _objectID with the uid before forwarding; if the oid is unknown, _objectID
                // keeps whatever it held.
                FileTransfer fileTransfer = e.Data as FileTransfer;
                VNP_BASE_UNIT obj = GetObject(fileTransfer._objectID2);
                if (obj != null)
                    fileTransfer._objectID = obj.uid;
                _responseHandler.Invoke(ServerGroupID, serverID, e);
            }
            else
                _responseHandler.Invoke(ServerGroupID, serverID, e);
        }

        /// <summary>
        /// Returns the subscriber's result, or -1 when nothing is subscribed. With several
        /// subscribers, the invocation returns the last one's value.
        /// </summary>
        public int OnVideo(uint serverID, MediaEventArgs e)
        {
            if (_videoHandler != null)
            {
                return _videoHandler.Invoke(ServerGroupID, serverID, e);
            }
            return -1;
        }

        /// <summary>
        /// Same return rule as OnVideo, for audio frames.
        /// </summary>
        public int OnAudio(uint serverID, MediaEventArgs e)
        {
            if (_audioHandler != null)
            {
                return _audioHandler.Invoke(ServerGroupID, serverID, e);
            }
            return -1;
        }
        /// <summary>
        /// Finds the storage server by server ID rather than object ID. Does nothing if that server
        /// is not connected or the match is the master.
        /// </summary>
        public void BeginReceiveSearchBackup(uint serverID)
        {
            StorageServer storageServer = _serverList.Find(delegate(Server item) { return item.ServerID == serverID; }) as StorageServer;
            if (storageServer != null)
                storageServer.BeginReceiveSearchBackup();
        }
    }
}

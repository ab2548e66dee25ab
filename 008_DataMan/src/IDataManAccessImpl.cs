/*
 * Exposes a COM-visible facade over one shared DataMan instance. Requests are forwarded to it.
 * Cached objects come back as packed byte arrays of fixed-layout structs. Incoming byte structs
 * are decoded by their type field before being passed on. Events and responses raised by DataMan
 * are re-marshaled into unmanaged EventParams or ResponseParams blocks, handed to the COM sinks,
 * and freed as soon as the sink returns. Per-instance state holds the camera sort settings used by
 * GetAllCameras and a preset index cache filled by ReadyToPreset together with the preset response
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Runtime.InteropServices;
using DataMan;
using DataMan.InterfaceParams;
using DataMan.EventArgs;
using DataMan.Diagnostics;
using DataMan.Utility;
using DataManStructs;

namespace DataMan
{
    /// <summary>
    /// COM class with a fixed CLSID. ClassInterfaceType.None exposes only the implemented
    /// IDataManAccess interface, with no generated class interface. ComSourceInterfaces lets COM
    /// clients connect to the Event and Response members through IDataManAccessEvents. The
    /// remaining members query local drives, the registry, INI settings, running processes and TCP
    /// ports directly, without going through DataMan.
    /// </summary>
    [Guid("ACE7A8B3-8AC0-45ff-B0EF-F0920FEECAFB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IDataManAccessEvents))]
    public class IDataManAccessImpl : IDataManAccess
    {
        /// <summary>
        /// Both sinks receive a single unmanaged pointer: OnEvent points it at an EventParams block
        /// and OnResponse at a ResponseParams block. The block and everything it points to is freed
        /// right after the sink returns, so a handler must copy whatever it wants to keep before
        /// returning.
        /// </summary>
        public delegate void EventSink(IntPtr lpParams);

        /// <summary>
        /// Raised only from OnEvent. When nothing is attached, OnEvent returns before allocating
        /// any unmanaged memory.
        /// </summary>
        public event EventSink Event;

        /// <summary>
        /// Raised only from OnResponse, with the same early return when nothing is attached.
        /// </summary>
        public event EventSink Response;

        /// <summary>
        /// Static, so every instance of this class shares one DataMan. The first constructor
        /// creates it; later constructors only add their own handlers to its events.
        /// </summary>
        private static DataMan _dataMan;
        /// <summary>
        /// Sort key for both GetAllCameras overloads, set by SetOrderBy: 0 orders by
        /// activate_index, 1 by decoded name. It starts at 0, so cameras are sorted by index until
        /// SetOrderBy is called.
        /// </summary>
        private int sortValue;
        /// <summary>
        /// Direction for the camera sort: 0 ascending, 1 descending. With any other sort or
        /// direction value, the device-filtered GetAllCameras returns cameras in DataMan's order,
        /// and the group-wide overload returns no cameras at all.
        /// </summary>
        private int orderValue;
        /// <summary>
        /// Maps a camera uid to the preset indexes reported for it. ReadyToPreset clears it and
        /// adds one empty list per camera; the Preset_OK branch of OnResponse appends only to uids
        /// already present; GetPreset hands out copies of the lists.
        /// </summary>
        private Dictionary<uint, List<int>> presetDic = new Dictionary<uint, List<int>>();

        /// <summary>
        /// Creates the shared DataMan only if no earlier instance did, then subscribes this
        /// instance's OnEvent and OnResponse to it, so each new instance becomes another
        /// subscriber. Any exception is logged and swallowed. If DataMan construction throws,
        /// _dataMan stays null and every later forwarding call on any instance will fail when it is
        /// used.
        /// </summary>
        public IDataManAccessImpl()
        {
            try
            {
                if (_dataMan == null)
                {
                    _dataMan = new DataMan();
                }
                if (_dataMan != null)
                {
                    // Events and responses from DataMan enter this class only through these two
                    // handlers, which then drive the COM-facing Event and Response sinks.
                    _dataMan.Event += OnEvent;
                    _dataMan.Response += OnResponse;
                }
            }
            catch (Exception ex)
            {
                NiwDebug.WriteLine(ex);
            }
        }

        public string Version
        {
            // Read from Control, not from the shared DataMan instance.
            get { return Control.GetVersion(); }
        }

        public ushort Sequence
        {
            // Each read calls Seq.Increment, the same counter ReadyToPreset uses for its preset
            // requests, so read the property once per request and reuse that value.
            get { return Seq.Increment(); }
        }

        public void Connect(int serverGroupID, string address, int controlPort, string userID, string password, byte clientMode, int allowReconnect)
        {
            // Forwarded unchanged. The serverGroupID given here is the key every later group-based
            // request takes, and OnEvent and OnResponse report it back with each callback.
            _dataMan.Connect(serverGroupID, address, controlPort, userID, password, clientMode, allowReconnect);
        }

        public void Disconnect(int serverGroupID)
        {
            _dataMan.Disconnect(serverGroupID);
        }

        public void RequestObjectList(int serverGroupID, ushort seq)
        {
            // The seq argument is passed straight through. ObjectList_OK is one of the response
            // codes that OnResponse delivers as an ObjectList of base-record structs.
            _dataMan.RequestObjectList(serverGroupID, seq);
        }

        public void RequestDiskInfoList(int serverGroupID, uint serverID)
        {
            // DiskInfoList_OK responses are delivered by OnResponse as VNP_DISK_INFO records
            // packed into an ObjectList.
            _dataMan.RequestDiskInfoList(serverGroupID, serverID);
        }

        public void RequestRecAbleInfoList(int serverGroupID, uint serverID)
        {
            _dataMan.RequestRecAbleInfoList(serverGroupID, serverID);
        }

        /// <summary>
        /// subType is passed as a raw byte with no checking or mapping here.
        /// </summary>
        public void RequestSystemInformation(int serverGroupID, uint serverID, byte subType)
        {
            _dataMan.RequestSystemInformation(serverGroupID, serverID, subType);
        }
        
        /// <summary>
        /// MasterServerAutoScan events are forwarded by OnEvent as a raw byte buffer, like the
        /// storage and device scan events.
        /// </summary>
        public void RequestMasterServerAutoScan()
        {
            _dataMan.RequestMasterServerAutoScan();
        }

        public void InitMasterServerAutoScan()
        {
            _dataMan.InitMasterServerAutoScan();
        }

        public void RequestStorageServerAutoScan(int serverGroupID)
        {
            _dataMan.RequestStorageServerAutoScan(serverGroupID);
        }

        /// <summary>
        /// duration is passed as given; the DeviceAutoScan event data reaches COM clients as raw
        /// bytes through OnEvent.
        /// </summary>
        public void RequestDeviceAutoScan(int serverGroupID, int duration)
        {
            _dataMan.RequestDeviceAutoScan(serverGroupID, duration);
        }

        /// <summary>
        /// The byte array is handed to DataMan as it is, without decoding it into a struct here.
        /// </summary>
        public void RequestDeviceIpInstall(int serverGroupID, int size, byte[] objStruct)
        {
            _dataMan.RequestDeviceIpInstall(serverGroupID, objStruct);
        }

        /// <summary>
        /// filePath travels as raw bytes. OnResponse marshals each ConfigImport_* code, including
        /// the in-progress one, as a FileTransfer struct.
        /// </summary>
        public void RequestConfigImport(int serverGroupID, uint objectID, int size, byte[] filePath, uint items)
        {
            _dataMan.RequestConfigImport(serverGroupID, objectID, filePath, items);
        }

        /// <summary>
        /// ConfigExport_* codes use the same FileTransfer marshaling in OnResponse as import and
        /// firmware upgrade.
        /// </summary>
        public void RequestConfigExport(int serverGroupID, uint objectID, int size, byte[] filePath)
        {
            _dataMan.RequestConfigExport(serverGroupID, objectID, filePath);
        }

        /// <summary>
        /// FirmwareUpgrade_OK, _InProgress and _Failed replies arrive through OnResponse as a
        /// FileTransfer struct.
        /// </summary>
        public void RequestFirmwareUpgrade(int serverGroupID, uint objectID, int size, byte[] filePath, ushort seq)
        {
            _dataMan.RequestFirmwareUpgrade(serverGroupID, objectID, filePath, seq);
        }

        /// <summary>
        /// items is passed as an int without interpretation here.
        /// </summary>
        public void RequestSystemInitialization(int serverGroupID, int items)
        {
            _dataMan.RequestSystemInitialization(serverGroupID, items);
        }

        /// <summary>
        /// NTPStatusEvent is among the events OnEvent forwards as raw bytes.
        /// </summary>
        public void RequestNtpServerStart(int serverGroupID)
        {
            _dataMan.RequestNtpServerStart(serverGroupID);
        }

        public void RequestNtpServerStop(int serverGroupID)
        {
            _dataMan.RequestNtpServerStop(serverGroupID);
        }

        public void RequestGetSetupAuth(int serverGroupID)
        {
            _dataMan.RequestGetSetupAuth(serverGroupID);
        }

		public void RequestGetABSSetupAuth(int serverGroupID)
		{
			_dataMan.RequestGetABSSetupAuth(serverGroupID);
		}

        /// <summary>
        /// LogSearch_OK and LogSearch_Failed replies are delivered as a LogList of VNP_LOG_ITEM
        /// records at a fixed stride.
        /// </summary>
        public void RequestLogSearch(int serverGroupID, uint serverID, int startTime, int endTime, int items)
        {
            _dataMan.RequestLogSearch(serverGroupID, serverID, startTime, endTime, items);
        }

        public void DeleteLogSearchResults(int serverGroupID, uint serverID, int startTime, int endTime, int items)
        {
            _dataMan.DeleteLogSearchResults(serverGroupID, serverID, startTime, endTime, items);
        }

        /// <summary>
        /// url is forwarded as a managed string; InternetTime_OK comes back as raw bytes with
        /// timezone and daylight.
        /// </summary>
        public void RequestInternetTime(int serverGroupID, string url)
        {
            _dataMan.RequestInternetTime(serverGroupID, url);
        }

        /// <summary>
        /// Get_IV_Rule_OK replies carry a VNP_IV_RULE_INFO struct through OnResponse.
        /// </summary>
        public void RequestGetIVRule(int serverGroupID, uint cameraID, ushort seq)
        {
            _dataMan.RequestGetIVRule(serverGroupID, cameraID, seq);
        }

        /// <summary>
        /// Reads the buffer twice: first as VNP_BASE_UNIT only to get its type field, then as the
        /// concrete struct chosen by that type, which goes to the generic CreateObject with a fixed
        /// subtype byte. For example, type 17 decodes as VNP_SCHEDULE and is sent with subtype 12.
        /// Types not listed fall to default and nothing is sent, with no error reported to the
        /// caller.
        /// </summary>
        public void CreateObject(int serverGroupID, int size, byte[] objStruct)
        {
            // objStruct must begin with the VNP_BASE_UNIT layout, because the concrete struct is
            // decoded from the same start of the buffer and only the base type field decides which
            // layout is used.
            VNP_BASE_UNIT temp = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BASE_UNIT)) as VNP_BASE_UNIT;
            switch (temp.type)
            {
                case 32:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_NVR)) as VNP_NVR;
                        _dataMan.CreateObject<VNP_NVR>(serverGroupID, obj, (byte)6);
                        break;
                    }
                // Four type values share the VNP_DEVICE layout and subtype 7.
                case 1:
                case 2:
                case 3:
                case 65:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_DEVICE)) as VNP_DEVICE;
                        _dataMan.CreateObject<VNP_DEVICE>(serverGroupID, obj, (byte)7);
                        break;
                    }
                case 17:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_SCHEDULE)) as VNP_SCHEDULE;
                        _dataMan.CreateObject<VNP_SCHEDULE>(serverGroupID, obj, (byte)12);
                        break;
                    }
                case 38:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_HOLIDAY)) as VNP_HOLIDAY;
                        _dataMan.CreateObject<VNP_HOLIDAY>(serverGroupID, obj, (byte)13);
                        break;
                    }
                case 45:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_EMAIL)) as VNP_EMAIL;
                        _dataMan.CreateObject<VNP_EMAIL>(serverGroupID, obj, (byte)14);
                        break;
                    }
                case 49:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_SCHEDULE)) as VNP_BACKUP_SCHEDULE;
                        _dataMan.CreateObject<VNP_BACKUP_SCHEDULE>(serverGroupID, obj, (byte)15);
                        break;
                    }
                case 55:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_REMOTE)) as VNP_BACKUP_REMOTE;
                        _dataMan.CreateObject<VNP_BACKUP_REMOTE>(serverGroupID, obj, (byte)40);
                        break;
                    }
                // Types 34 and 33 both decode as VNP_USER, but are sent with different subtypes,
                // 10 and 11.
                case 34:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_USER)) as VNP_USER;
                        _dataMan.CreateObject<VNP_USER>(serverGroupID, obj, (byte)10);
                        break;
                    }
                case 33:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_USER)) as VNP_USER;
                        _dataMan.CreateObject<VNP_USER>(serverGroupID, obj, (byte)11);
                        break;
                    }
                case 53:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_EVENT_SOUND_FILE)) as VNP_EVENT_SOUND_FILE;
                        _dataMan.CreateObject<VNP_EVENT_SOUND_FILE>(serverGroupID, obj, (byte)32);
                        break;
                    }
                case 61:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_SCHEDULE_REMOTE_BACKUP)) as VNP_SCHEDULE_REMOTE_BACKUP;
                        _dataMan.CreateObject<VNP_SCHEDULE_REMOTE_BACKUP>(serverGroupID, obj, (byte)45);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Same type-to-struct table and the same subtype for each type as CreateObject, routed to
        /// the non-generic DeleteObject. Unlisted types are ignored silently.
        /// </summary>
        public void DeleteObject(int serverGroupID, int size, byte[] objStruct)
        {
            VNP_BASE_UNIT temp = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BASE_UNIT)) as VNP_BASE_UNIT;
            switch (temp.type)
            {
                case 32:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_NVR)) as VNP_NVR;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)6);
                        break;
                    }
                case 1:
                case 2:
                case 3:
                case 65:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_DEVICE)) as VNP_DEVICE;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)7);
                        break;
                    }
                case 17:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_SCHEDULE)) as VNP_SCHEDULE;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)12);
                        break;
                    }
                case 38:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_HOLIDAY)) as VNP_HOLIDAY;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)13);
                        break;
                    }
                case 45:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_EMAIL)) as VNP_EMAIL;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)14);
                        break;
                    }
                case 49:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_SCHEDULE)) as VNP_BACKUP_SCHEDULE;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)15);
                        break;
                    }
                case 55:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_REMOTE)) as VNP_BACKUP_REMOTE;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)40);
                        break;
                    }
                case 34:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_USER)) as VNP_USER;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)10);
                        break;
                    }
                case 33:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_USER)) as VNP_USER;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)11);
                        break;
                    }
                case 53:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_EVENT_SOUND_FILE)) as VNP_EVENT_SOUND_FILE;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)32);
                        break;
                    }
                case 61:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_SCHEDULE_REMOTE_BACKUP)) as VNP_SCHEDULE_REMOTE_BACKUP;
                        _dataMan.DeleteObject(serverGroupID, obj, (byte)45);
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Looks the object up in DataMan's cache instead of decoding a buffer, so the caller needs
        /// only its id; if the id is not cached nothing is sent. Compared with the buffer overload,
        /// this one also accepts type 56, sent with subtype 56, and passes the cached object itself
        /// rather than a freshly decoded copy.
        /// </summary>
        public void DeleteObject(int serverGroupID, uint objectID)
        {
            VNP_BASE_UNIT temp = _dataMan.GetObject(serverGroupID, objectID);
            if (temp != null)
            {
                switch (temp.type)
                {
                    case 32:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)6);
                            break;
                        }
                    case 1:
                    case 2:
                    case 3:
                    case 65:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)7);
                            break;
                        }
                    case 17:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)12);
                            break;
                        }
                    case 38:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)13);
                            break;
                        }
                    case 45:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)14);
                            break;
                        }
                    case 49:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)15);
                            break;
                        }
                    case 55:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)40);
                            break;
                        }
                    case 34:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)10);
                            break;
                        }
                    case 33:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)11);
                            break;
                        }
                    case 56:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)56);
                            break;
                        }
                    case 53:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)32);
                            break;
                        }
                    case 61:
                        {
                            _dataMan.DeleteObject(serverGroupID, temp, (byte)45);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes by type like CreateObject but with its own subtype table: NVR, device and camera
        /// changes use 16, 21 and 22, while holiday, backup schedule, remote backup, type 33 user
        /// and sound file reuse their create subtypes. Types 17, 45 and 61 are not handled and are
        /// ignored like any other unlisted type.
        /// </summary>
        public void ChangeObject(int serverGroupID, int size, byte[] objStruct)
        {
            VNP_BASE_UNIT temp = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BASE_UNIT)) as VNP_BASE_UNIT;
            switch (temp.type)
            {
                case 32:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_NVR)) as VNP_NVR;
                        _dataMan.ChangeObject<VNP_NVR>(serverGroupID, obj, (byte)16);
                        break;
                    }
                case 1:
                case 2:
                case 3:
                case 65:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_DEVICE)) as VNP_DEVICE;
                        _dataMan.ChangeObject<VNP_DEVICE>(serverGroupID, obj, (byte)21);
                        break;
                    }
                // Camera structs can be changed but not created or deleted through the
                // type-switching methods above.
                case 4:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_CAMERA)) as VNP_CAMERA;
                        _dataMan.ChangeObject<VNP_CAMERA>(serverGroupID, obj, (byte)22);
                        break;
                    }
                case 38:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_HOLIDAY)) as VNP_HOLIDAY;
                        _dataMan.ChangeObject<VNP_HOLIDAY>(serverGroupID, obj, (byte)13);
                        break;
                    }
                case 49:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_SCHEDULE)) as VNP_BACKUP_SCHEDULE;
                        _dataMan.ChangeObject<VNP_BACKUP_SCHEDULE>(serverGroupID, obj, (byte)15);
                        break;
                    }
                case 55:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_REMOTE)) as VNP_BACKUP_REMOTE;
                        _dataMan.ChangeObject<VNP_BACKUP_REMOTE>(serverGroupID, obj, (byte)40);
                        break;
                    }
                case 34:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_USER)) as VNP_USER;
                        int count;
                        uint[] _auth;
                        // For type 34 the current camera authority list is fetched and resent with
                        // the decoded VNP_USER, so changing the group keeps its existing camera
                        // permissions. GetAllAuthCamera drops zero ids and returns a null array
                        // when none remain; count is then 0 and the loop never touches the array,
                        // giving an empty list.
                        GetAllAuthCamera(serverGroupID, obj.uid, out count, out _auth);
                        List<uint> auth = new List<uint>(count);
                        for (int i = 0; i < count; i++)
                        {   
                            auth.Add(_auth[i]);
                        }
                        _dataMan.ChangeUserGroup(serverGroupID, obj, auth);
                        break;
                    }
                case 33:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_USER)) as VNP_USER;
                        _dataMan.ChangeObject<VNP_USER>(serverGroupID, obj, (byte)11);
                        break;
                    }
                // The four info types 40 to 43 map to consecutive subtypes 17 to 20.
                case 40:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_DISK_INFO)) as VNP_DISK_INFO;
                        _dataMan.ChangeObject<VNP_DISK_INFO>(serverGroupID, obj, (byte)17);
                        break;
                    }
                case 41:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_RECORD_INFO)) as VNP_RECORD_INFO;
                        _dataMan.ChangeObject<VNP_RECORD_INFO>(serverGroupID, obj, (byte)18);
                        break;
                    }
                case 42:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_NETWORK_INFO)) as VNP_NETWORK_INFO;
                        _dataMan.ChangeObject<VNP_NETWORK_INFO>(serverGroupID, obj, (byte)19);
                        break;
                    }
                case 43:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_DDNS_INFO)) as VNP_DDNS_INFO;
                        _dataMan.ChangeObject<VNP_DDNS_INFO>(serverGroupID, obj, (byte)20);
                        break;
                    }
                case 54:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_SYSTEM_SETTING)) as VNP_SYSTEM_SETTING;
                        _dataMan.ChangeObject<VNP_SYSTEM_SETTING>(serverGroupID, obj, (byte)36);
                        break;
                    }
                case 52:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_EVENT_SOUND)) as VNP_EVENT_SOUND;
                        _dataMan.ChangeObject<VNP_EVENT_SOUND>(serverGroupID, obj, (byte)31);
                        break;
                    }
                case 53:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_EVENT_SOUND_FILE)) as VNP_EVENT_SOUND_FILE;
                        _dataMan.ChangeObject<VNP_EVENT_SOUND_FILE>(serverGroupID, obj, (byte)32);
                        break;
                    }
                case 66:
                    {
                        var obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_NTP)) as VNP_NTP;
                        _dataMan.ChangeObject<VNP_NTP>(serverGroupID, obj, (byte)49);
                        break;
                    }
                default:
                    break;
            }
        }

        public void ChangeObject(int serverGroupID, int size, byte[] objStruct, byte subType)
        {
            // The raw buffer and the caller's subtype go straight to DataMan with no type decoding
            // here, so matching the layout to the subtype is the caller's job.
            _dataMan.ChangeObject(serverGroupID, objStruct, subType);
        }

        public void ChangeObject(int serverGroupID, int size, byte[] objStruct, byte subType, int selVideoSource)
        {
            // Same as the overload above plus selVideoSource, which is forwarded as a plain int
            // rather than mapped to VideoSource as ChangeVideoSettings does.
            _dataMan.ChangeObject(serverGroupID, objStruct, subType, selVideoSource);
        }
                
        public void GetObject(int serverGroupID, uint objectID, out byte[] objStruct)
        {
            // The output array is sized by Marshal.SizeOf of the object's runtime type, so its
            // length follows the concrete struct, not VNP_BASE_UNIT. An unknown id yields a null
            // array rather than an empty one.
            VNP_BASE_UNIT temp = _dataMan.GetObject(serverGroupID, objectID);
            if (temp != null)
            {
                objStruct = new byte[Marshal.SizeOf(temp)];
                ObjectByteArrayConverter.ObjectToByteArray(temp, ref objStruct);
            }
            else
            {
                objStruct = null;
            }
        }

        public void GetObject(int serverGroupID, uint objectID, byte type, byte subType, out byte[] objStruct)
        {
            // Same output rules as the id lookup, but DataMan also receives type and subType to
            // select the object.
            VNP_BASE_UNIT temp = _dataMan.GetObject(serverGroupID, objectID, type, subType);
            if (temp != null)
            {
                objStruct = new byte[Marshal.SizeOf(temp)];
                ObjectByteArrayConverter.ObjectToByteArray(temp, ref objStruct);
            }
            else
            {
                objStruct = null;
            }
        }

        public void GetObject(int serverGroupID, int size, byte[] objectID2, out byte[] objStruct)
        {
            // Lookup by a byte-array key instead of a numeric id; output rules match the other
            // GetObject overloads.
            VNP_BASE_UNIT temp = _dataMan.GetObject(serverGroupID, objectID2);
            if (temp != null)
            {
                objStruct = new byte[Marshal.SizeOf(temp)];
                ObjectByteArrayConverter.ObjectToByteArray(temp, ref objStruct);
            }
            else
            {
                objStruct = null;
            }
        }

        /// <summary>
        /// Packs the list into one flat array of count records of SizeOf(VNP_NVR) bytes, record i
        /// starting at i times that size; three servers of S bytes give a 3S array with the third
        /// starting at 2S. An entry that is not a VNP_NVR keeps its slot as zeros, so count and
        /// offsets still line up. An empty list gives count 0 and a null array. The other GetAll
        /// methods follow this layout.
        /// </summary>
        public void GetAllStorageServers(int serverGroupID, out int count, out byte[] storageServers)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllStorageServers(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                storageServers = new byte[Marshal.SizeOf(typeof(VNP_NVR)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_NVR temp2 = temp[i] as VNP_NVR;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref storageServers, Marshal.SizeOf(typeof(VNP_NVR)) * i);
                    }
                }
            }
            else
            {
                storageServers = null;
            }
        }
        /// <summary>
        /// Same flat layout with VNP_DEVICE records; count is the number of entries DataMan
        /// returned, including any that were left zeroed.
        /// </summary>
        public void GetAllDevices(int serverGroupID, out int count, out byte[] devices)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllDevices(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                devices = new byte[Marshal.SizeOf(typeof(VNP_DEVICE)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_DEVICE temp2 = temp[i] as VNP_DEVICE;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref devices, Marshal.SizeOf(typeof(VNP_DEVICE)) * i);
                    }
                }
            }
            else
            {
                devices = null;
            }
        }

        /// <summary>
        /// Splits cameras into those with a nonzero activate_index and those with zero, sorts each
        /// group separately and appends the zero group last. Ascending index order with indexes 3
        /// and 1 plus zero-index uids 9 and 7 gives 1, 3, then uids 7, 9. Descending gives 3, 1,
        /// then uids 9, 7, so zero-index cameras stay at the end either way. Name sort also keeps
        /// the two groups apart.
        /// </summary>
        public void GetAllCameras(int serverGroupID, out int count, out byte[] cameras)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            List<VNP_BASE_UNIT> temp2 = _dataMan.GetAllCameras(serverGroupID);
            // Every entry must be a VNP_CAMERA here: Cast throws InvalidCastException on anything
            // else. Both queries are deferred and run when AddRange enumerates them.
            var res = from obj in temp2.Cast<VNP_CAMERA>() where obj.activate_index != 0 select obj; //좌측 정렬(1~X)
            var res2 = from obj in temp2.Cast<VNP_CAMERA>() where obj.activate_index == 0 select obj; //우측 정렬(null)이 맨뒤로 가도록 하기위함.

            if (sortValue == 0)
            {
                if (orderValue == 0)
                {
                    temp.AddRange(res.Cast<VNP_CAMERA>().OrderBy(obj => obj.activate_index));
                    temp.AddRange(res2.Cast<VNP_CAMERA>().OrderBy(obj => obj.uid));
                }
                else if (orderValue == 1)
                {
                    temp.AddRange(res.Cast<VNP_CAMERA>().OrderByDescending(obj => obj.activate_index));
                    temp.AddRange(res2.Cast<VNP_CAMERA>().OrderByDescending(obj => obj.uid));
                }
            }
            else if (sortValue == 1)
            {
                if (orderValue == 0)
                {
                    // Names are byte arrays, so each is decoded with ByteArrayToString and
                    // compared as a string by OrderBy's default comparer; zero-index cameras are
                    // again sorted only among themselves.
                    temp.AddRange(res.Cast<VNP_CAMERA>().OrderBy(obj => ObjectByteArrayConverter.ByteArrayToString(obj.name)));
                    temp.AddRange(res2.Cast<VNP_CAMERA>().OrderBy(obj => ObjectByteArrayConverter.ByteArrayToString(obj.name)));
                }
                else if (orderValue == 1)
                {
                    temp.AddRange(res.Cast<VNP_CAMERA>().OrderByDescending(obj => ObjectByteArrayConverter.ByteArrayToString(obj.name)));
                    temp.AddRange(res2.Cast<VNP_CAMERA>().OrderByDescending(obj => ObjectByteArrayConverter.ByteArrayToString(obj.name)));
                }
            }

            // If sortValue or orderValue hold anything other than 0 or 1, no branch adds cameras
            // and the result is count 0 with a null array.
            count = temp.Count;
            if (count > 0)
            {
                cameras = new byte[Marshal.SizeOf(typeof(VNP_CAMERA)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_CAMERA temp3 = temp[i] as VNP_CAMERA;
                    if (temp3 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp3, ref cameras, Marshal.SizeOf(typeof(VNP_CAMERA)) * i);
                    }
                }
            }
            else
            {
                cameras = null;
            }
        }

        /// <summary>
        /// Sorts only this device's cameras and, unlike the group-wide overload, does not move zero
        /// activate_index cameras to the end, so ascending index order puts them first. With sort
        /// or order values other than 0 and 1, DataMan's order is kept. Output uses the same flat
        /// VNP_CAMERA layout.
        /// </summary>
        public void GetAllCameras(int serverGroupID, uint deviceID, out int count, out byte[] cameraStructs)
        {
            List<VNP_BASE_UNIT> temp = _dataMan.GetAllCameras(serverGroupID, deviceID);
            if (sortValue == 0)
            {
                if (orderValue == 0)
                {
                    temp = temp.OrderBy(obj => (obj as VNP_CAMERA).activate_index).ToList();
                }
                else if (orderValue == 1)
                {
                    temp = temp.OrderByDescending(obj => (obj as VNP_CAMERA).activate_index).ToList();
                }
            }
            else if (sortValue == 1)
            {
                if (orderValue == 0)
                {
                    // Each camera's name bytes are decoded once per comparison key, then sorted as
                    // strings.
                    temp = temp.OrderBy(obj => ObjectByteArrayConverter.ByteArrayToString(obj.name)).ToList();
                }
                else if (orderValue == 1)
                {
                    temp = temp.OrderByDescending(obj => ObjectByteArrayConverter.ByteArrayToString(obj.name)).ToList();
                }
            }
            count = temp.Count;
            if (count > 0)
            {
                cameraStructs = new byte[Marshal.SizeOf(typeof(VNP_CAMERA)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_CAMERA temp2 = temp[i] as VNP_CAMERA;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref cameraStructs, Marshal.SizeOf(typeof(VNP_CAMERA)) * i);
                    }
                }
            }
            else
            {
                cameraStructs = null;
            }
        }

        /// <summary>
        /// Same flat layout with VNP_VIDEO records belonging to one camera.
        /// </summary>
        public void GetAllVideos(int serverGroupID, uint cameraID, out int count, out byte[] videoStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllVideos(serverGroupID, cameraID);
            count = temp.Count;
            if (count > 0)
            {
                videoStructs = new byte[Marshal.SizeOf(typeof(VNP_VIDEO)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_VIDEO temp2 = temp[i] as VNP_VIDEO;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref videoStructs, Marshal.SizeOf(typeof(VNP_VIDEO)) * i);
                    }
                }
            }
            else
            {
                videoStructs = null;
            }
        }

        /// <summary>
        /// Filtered by device id; records are VNP_ALARM_IN in the flat layout, with NiwDebug traces
        /// around each step to follow the count and every packed entry.
        /// </summary>
        public void GetAllAlarmIns(int serverGroupID, uint deviceID, out int count, out byte[] alarmInStructs)
        {
            NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 1 (deviceID)");
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllAlarmIns(serverGroupID, deviceID);
            count = temp.Count;
            NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 2 count[{0}", count);
            if (count > 0)
            {
                NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 3");
                alarmInStructs = new byte[Marshal.SizeOf(typeof(VNP_ALARM_IN)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_ALARM_IN temp2 = temp[i] as VNP_ALARM_IN;
                    NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 4 i[{0}] name[{1} type[{2}] uid[{3}]", i, ObjectByteArrayConverter.ByteArrayToString(temp2.name), temp2.type, temp2.uid);
                    if (temp2 != null)
                    {
                        NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 4-1");
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref alarmInStructs, Marshal.SizeOf(typeof(VNP_ALARM_IN)) * i);
                        NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 4-2");
                    }
                }
                NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 5");
            }
            else
            {
                NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 3 (null)");
                alarmInStructs = null;
            }
        }

        /// <summary>
        /// Filtered by camera id and type byte; otherwise identical output and tracing to the
        /// device overload.
        /// </summary>
        public void GetAllAlarmIns(int serverGroupID, uint cameraID, byte type, out int count, out byte[] alarmInStructs)
        {
            NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 1 (cameraID)");
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllAlarmIns(serverGroupID, cameraID, type);
            count = temp.Count;
            NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 2 count[{0}", count);
            if (count > 0)
            {
                NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 3");
                alarmInStructs = new byte[Marshal.SizeOf(typeof(VNP_ALARM_IN)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_ALARM_IN temp2 = temp[i] as VNP_ALARM_IN;
                    NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 4 i[{0}] name[{1} type[{2}] uid[{3}]", i, ObjectByteArrayConverter.ByteArrayToString(temp2.name), temp2.type, temp2.uid);
                    if (temp2 != null)
                    {
                        NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 4-1");
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref alarmInStructs, Marshal.SizeOf(typeof(VNP_ALARM_IN)) * i);
                        NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 4-2");
                    }
                }
                NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 5");
            }
            else
            {
                NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 3 (null)");
                alarmInStructs = null;
            }
        }

        /// <summary>
        /// Filtered by camera, email id and type; same VNP_ALARM_IN layout without per-entry
        /// tracing.
        /// </summary>
        public void GetAllAlarmIns(int serverGroupID, uint cameraID, uint emailID, byte type, out int count, out byte[] alarmInStructs)
        {
            NiwDebug.WriteLine("<<<<<<< Dataman.GetAllAlarmIns() - 1 (cameraID / emailID)");
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllAlarmIns(serverGroupID, cameraID, emailID, type);
            count = temp.Count;
            if (count > 0)
            {
                alarmInStructs = new byte[Marshal.SizeOf(typeof(VNP_ALARM_IN)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_ALARM_IN temp2 = temp[i] as VNP_ALARM_IN;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref alarmInStructs, Marshal.SizeOf(typeof(VNP_ALARM_IN)) * i);
                    }
                }
            }
            else
            {
                alarmInStructs = null;
            }
        }

        /// <summary>
        /// All alarm outputs of the group, packed as VNP_ALARM_OUT records.
        /// </summary>
        public void GetAllAlarmOuts(int serverGroupID, out int count, out byte[] alarmOutStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllAlarmOuts(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                alarmOutStructs = new byte[Marshal.SizeOf(typeof(VNP_ALARM_OUT)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_ALARM_OUT temp2 = temp[i] as VNP_ALARM_OUT;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref alarmOutStructs, Marshal.SizeOf(typeof(VNP_ALARM_OUT)) * i);
                    }
                }
            }
            else
            {
                alarmOutStructs = null;
            }
        }

        /// <summary>
        /// All layouts of the group, packed as VNP_LAYOUT records.
        /// </summary>
        public void GetAllLayouts(int serverGroupID, out int count, out byte[] layouts)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllLayouts(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                layouts = new byte[Marshal.SizeOf(typeof(VNP_LAYOUT)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_LAYOUT temp2 = temp[i] as VNP_LAYOUT;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref layouts, Marshal.SizeOf(typeof(VNP_LAYOUT)) * i);
                    }
                }
            }
            else
            {
                layouts = null;
            }
        }

        /// <summary>
        /// All schedules of the group as VNP_SCHEDULE records, the same struct CreateObject uses
        /// for type 17.
        /// </summary>
        public void GetAllSchedules(int serverGroupID, out int count, out byte[] schedules)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllSchedules(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                schedules = new byte[Marshal.SizeOf(typeof(VNP_SCHEDULE)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_SCHEDULE temp2 = temp[i] as VNP_SCHEDULE;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref schedules, Marshal.SizeOf(typeof(VNP_SCHEDULE)) * i);
                    }
                }
            }
            else
            {
                schedules = null;
            }
        }

        /// <summary>
        /// Lines of one schedule, packed as VNP_SCHEDULE_LINE records.
        /// </summary>
        public void GetAllScheduleLines(int serverGroupID, uint scheduleID, out int count, out byte[] scheduleLineStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllScheduleLines(serverGroupID, scheduleID);
            count = temp.Count;
            if (count > 0)
            {
                scheduleLineStructs = new byte[Marshal.SizeOf(typeof(VNP_SCHEDULE_LINE)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_SCHEDULE_LINE temp2 = temp[i] as VNP_SCHEDULE_LINE;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref scheduleLineStructs, Marshal.SizeOf(typeof(VNP_SCHEDULE_LINE)) * i);
                    }
                }
            }
            else
            {
                scheduleLineStructs = null;
            }
        }

        /// <summary>
        /// Lines of one remote backup schedule, packed as VNP_SCHEDULE_REMOTE_BACKUP_LINE records.
        /// </summary>
        public void GetAllScheduleRemoteBackupLines(int serverGroupID, uint scheduleID, out int count, out byte[] scheduleRemoteBackupLineStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllScheduleRemoteBackupLines(serverGroupID, scheduleID);
            count = temp.Count;
            if (count > 0)
            {
                scheduleRemoteBackupLineStructs = new byte[Marshal.SizeOf(typeof(VNP_SCHEDULE_REMOTE_BACKUP_LINE)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_SCHEDULE_REMOTE_BACKUP_LINE temp2 = temp[i] as VNP_SCHEDULE_REMOTE_BACKUP_LINE;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref scheduleRemoteBackupLineStructs, Marshal.SizeOf(typeof(VNP_SCHEDULE_REMOTE_BACKUP_LINE)) * i);
                    }
                }
            }
            else
            {
                scheduleRemoteBackupLineStructs = null;
            }
        }

        /// <summary>
        /// All holidays, packed as VNP_HOLIDAY records.
        /// </summary>
        public void GetAllHolidays(int serverGroupID, out int count, out byte[] holidayStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllHolidays(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                holidayStructs = new byte[Marshal.SizeOf(typeof(VNP_HOLIDAY)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_HOLIDAY temp2 = temp[i] as VNP_HOLIDAY;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref holidayStructs, Marshal.SizeOf(typeof(VNP_HOLIDAY)) * i);
                    }
                }
            }
            else
            {
                holidayStructs = null;
            }
        }

        /// <summary>
        /// All email settings, packed as VNP_EMAIL records; their receivers, CC entries and cameras
        /// are fetched separately by email id below.
        /// </summary>
        public void GetAllEmails(int serverGroupID, out int count, out byte[] emailStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllEmails(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                emailStructs = new byte[Marshal.SizeOf(typeof(VNP_EMAIL)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_EMAIL temp2 = temp[i] as VNP_EMAIL;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref emailStructs, Marshal.SizeOf(typeof(VNP_EMAIL)) * i);
                    }
                }
            }
            else
            {
                emailStructs = null;
            }
        }

        /// <summary>
        /// Receivers of one email entry, packed as VNP_EMAIL_RECEIVER records.
        /// </summary>
        public void GetAllEmailReceivers(int serverGroupID, uint emailID, out int count, out byte[] emailReceiverStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllEmailReceivers(serverGroupID, emailID);
            count = temp.Count;
            if (count > 0)
            {
                emailReceiverStructs = new byte[Marshal.SizeOf(typeof(VNP_EMAIL_RECEIVER)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_EMAIL_RECEIVER temp2 = temp[i] as VNP_EMAIL_RECEIVER;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref emailReceiverStructs, Marshal.SizeOf(typeof(VNP_EMAIL_RECEIVER)) * i);
                    }
                }
            }
            else
            {
                emailReceiverStructs = null;
            }
        }

        /// <summary>
        /// CC entries of one email entry, packed as VNP_EMAIL_CC records.
        /// </summary>
        public void GetAllEmailCCs(int serverGroupID, uint emailID, out int count, out byte[] emailCCStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllEmailCCs(serverGroupID, emailID);
            count = temp.Count;
            if (count > 0)
            {
                emailCCStructs = new byte[Marshal.SizeOf(typeof(VNP_EMAIL_CC)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_EMAIL_CC temp2 = temp[i] as VNP_EMAIL_CC;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref emailCCStructs, Marshal.SizeOf(typeof(VNP_EMAIL_CC)) * i);
                    }
                }
            }
            else
            {
                emailCCStructs = null;
            }
        }

        /// <summary>
        /// Cameras attached to one email entry, packed as VNP_EMAIL_CAMERA records.
        /// </summary>
        public void GetAllEmailCameras(int serverGroupID, uint emailID, out int count, out byte[] emailCameraStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllEmailCameras(serverGroupID, emailID);
            count = temp.Count;
            if (count > 0)
            {
                emailCameraStructs = new byte[Marshal.SizeOf(typeof(VNP_EMAIL_CAMERA)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_EMAIL_CAMERA temp2 = temp[i] as VNP_EMAIL_CAMERA;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref emailCameraStructs, Marshal.SizeOf(typeof(VNP_EMAIL_CAMERA)) * i);
                    }
                }
            }
            else
            {
                emailCameraStructs = null;
            }
        }

        /// <summary>
        /// Camera alarm entries of one email, packed as VNP_EMAIL_CAMERA_ALARM records.
        /// </summary>
        public void GetAllEmailCameraAlrams(int serverGroupID, uint emailID, out int count, out byte[] emailCameraAlramStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllEmailCameraAlrams(serverGroupID, emailID);
            count = temp.Count;
            if (count > 0)
            {
                emailCameraAlramStructs = new byte[Marshal.SizeOf(typeof(VNP_EMAIL_CAMERA_ALARM)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_EMAIL_CAMERA_ALARM temp2 = temp[i] as VNP_EMAIL_CAMERA_ALARM;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref emailCameraAlramStructs, Marshal.SizeOf(typeof(VNP_EMAIL_CAMERA_ALARM)) * i);
                    }
                }
            }
            else
            {
                emailCameraAlramStructs = null;
            }
        }

        /// <summary>
        /// Backup schedules, packed as VNP_BACKUP_SCHEDULE records.
        /// </summary>
        public void GetAllBackupSchedules(int serverGroupID, out int count, out byte[] backupScheduleStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllBackupSchedules(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                backupScheduleStructs = new byte[Marshal.SizeOf(typeof(VNP_BACKUP_SCHEDULE)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_BACKUP_SCHEDULE temp2 = temp[i] as VNP_BACKUP_SCHEDULE;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref backupScheduleStructs, Marshal.SizeOf(typeof(VNP_BACKUP_SCHEDULE)) * i);
                    }
                }
            }
            else
            {
                backupScheduleStructs = null;
            }
        }

        /// <summary>
        /// Common backup settings, packed as VNP_BACKUP_COMMON records.
        /// </summary>
        public void GetAllBackupCommon(int serverGroupID, out int count, out byte[] backupCommonStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllBackupCommon(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                backupCommonStructs = new byte[Marshal.SizeOf(typeof(VNP_BACKUP_COMMON)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_BACKUP_COMMON temp2 = temp[i] as VNP_BACKUP_COMMON;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref backupCommonStructs, Marshal.SizeOf(typeof(VNP_BACKUP_COMMON)) * i);
                    }
                }
            }
            else
            {
                backupCommonStructs = null;
            }
        }

        /// <summary>
        /// Remote backup entries, packed as VNP_BACKUP_REMOTE records.
        /// </summary>
        public void GetAllBackupRemotes(int serverGroupID, out int count, out byte[] backupRemoteStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllBackupRemotes(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                backupRemoteStructs = new byte[Marshal.SizeOf(typeof(VNP_BACKUP_REMOTE)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_BACKUP_REMOTE temp2 = temp[i] as VNP_BACKUP_REMOTE;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref backupRemoteStructs, Marshal.SizeOf(typeof(VNP_BACKUP_REMOTE)) * i);
                    }
                }
            }
            else
            {
                backupRemoteStructs = null;
            }
        }

        /// <summary>
        /// User groups are packed with the VNP_USER layout, the same struct CreateObject decodes
        /// for types 33 and 34.
        /// </summary>
        public void GetAllUserGroups(int serverGroupID, out int count, out byte[] userGroups)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllUserGroups(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                userGroups = new byte[Marshal.SizeOf(typeof(VNP_USER)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_USER temp2 = temp[i] as VNP_USER;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref userGroups, Marshal.SizeOf(typeof(VNP_USER)) * i);
                    }
                }
            }
            else
            {
                userGroups = null;
            }
        }

        /// <summary>
        /// Users of one group, also packed as VNP_USER records.
        /// </summary>
        public void GetAllUsers(int serverGroupID, uint userGroupID, out int count, out byte[] userStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllUsers(serverGroupID, userGroupID);
            count = temp.Count;
            if (count > 0)
            {
                userStructs = new byte[Marshal.SizeOf(typeof(VNP_USER)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_USER temp2 = temp[i] as VNP_USER;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref userStructs, Marshal.SizeOf(typeof(VNP_USER)) * i);
                    }
                }
            }
            else
            {
                userStructs = null;
            }
        }

        /// <summary>
        /// Disk information, packed as VNP_DISK_INFO records.
        /// </summary>
        public void GetAllDiskInfos(int serverGroupID, out int count, out byte[] diskInfoStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllDiskInfos(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                diskInfoStructs = new byte[Marshal.SizeOf(typeof(VNP_DISK_INFO)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_DISK_INFO temp2 = temp[i] as VNP_DISK_INFO;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref diskInfoStructs, Marshal.SizeOf(typeof(VNP_DISK_INFO)) * i);
                    }
                }
            }
            else
            {
                diskInfoStructs = null;
            }
        }

        /// <summary>
        /// Returns the camera ids the user group is authorized for. Zero ids are removed first, so
        /// count reflects only nonzero ids; if none remain the array is null. ChangeObject relies
        /// on this for type 34 changes.
        /// </summary>
        public void GetAllAuthCamera(int serverGroupID, uint userGroupUID, out int count, out uint[] cameraAuthStructs)
        {
            List<uint> temp = new List<uint>();
            temp = _dataMan.GetAllAuthCamera(serverGroupID, userGroupUID);
            temp.RemoveAll(value => value == 0);
            count = temp.Count; // 앞서 count 가 0 인 경우 버퍼 생성 방어.

            if (count > 0)
            {
                cameraAuthStructs = new uint[sizeof(uint) * count];
                for (int i = 0; i < count; i++)
                {
                    cameraAuthStructs[i] = temp[i];
                }
            }
            else
            {
                cameraAuthStructs = null;
            }
        }

        public void ChangeUserGroup(int serverGroupID, uint userGroupUID, int count, uint[] authCameraStructs)
        {
            // Exactly count ids are copied from the caller's array; Array.Copy throws if the array
            // is shorter than count, and count 0 sends an empty list.
            uint[] temp = new uint[count];
            System.Array.Copy(authCameraStructs, temp, count);
            // The group is looked up by uid in DataMan's cache, and its camera authority is
            // replaced by the copied list.
            VNP_USER user = _dataMan.GetObject(serverGroupID, userGroupUID) as VNP_USER;
            List<uint> auth = new List<uint>(temp);
            _dataMan.ChangeUserGroup(serverGroupID, user, auth);
        }

        /// <summary>
        /// Packed as VNP_DEVICE_SP records.
        /// </summary>
        public void GetAllDeviceSps(int serverGroupID, out int count, out byte[] objStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllDeviceSps(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                objStructs = new byte[Marshal.SizeOf(typeof(VNP_DEVICE_SP)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_DEVICE_SP temp2 = temp[i] as VNP_DEVICE_SP;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref objStructs, Marshal.SizeOf(typeof(VNP_DEVICE_SP)) * i);
                    }
                }
            }
            else
            {
                objStructs = null;
            }
        }

        /// <summary>
        /// Vendors, packed as VNP_VENDOR records.
        /// </summary>
        public void GetAllVendors(int serverGroupID, out int count, out byte[] objStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllVendors(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                objStructs = new byte[Marshal.SizeOf(typeof(VNP_VENDOR)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_VENDOR temp2 = temp[i] as VNP_VENDOR;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref objStructs, Marshal.SizeOf(typeof(VNP_VENDOR)) * i);
                    }
                }
            }
            else
            {
                objStructs = null;
            }
        }

        /// <summary>
        /// Event sound settings, packed as VNP_EVENT_SOUND records.
        /// </summary>
        public void GetAllEventSounds(int serverGroupID, out int count, out byte[] eventSoundStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllEventSounds(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                eventSoundStructs = new byte[Marshal.SizeOf(typeof(VNP_EVENT_SOUND)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_EVENT_SOUND temp2 = temp[i] as VNP_EVENT_SOUND;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref eventSoundStructs, Marshal.SizeOf(typeof(VNP_EVENT_SOUND)) * i);
                    }
                }
            }
            else
            {
                eventSoundStructs = null;
            }
        }

        /// <summary>
        /// Event sound files, packed as VNP_EVENT_SOUND_FILE records.
        /// </summary>
        public void GetAllEventSoundFiles(int serverGroupID, out int count, out byte[] eventSoundFileStructs)
        {
            List<VNP_BASE_UNIT> temp = new List<VNP_BASE_UNIT>();
            temp = _dataMan.GetAllEventSoundFiles(serverGroupID);
            count = temp.Count;
            if (count > 0)
            {
                eventSoundFileStructs = new byte[Marshal.SizeOf(typeof(VNP_EVENT_SOUND_FILE)) * count];
                for (int i = 0; i < count; i++)
                {
                    VNP_EVENT_SOUND_FILE temp2 = temp[i] as VNP_EVENT_SOUND_FILE;
                    if (temp2 != null)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(temp2, ref eventSoundFileStructs, Marshal.SizeOf(typeof(VNP_EVENT_SOUND_FILE)) * i);
                    }
                }
            }
            else
            {
                eventSoundFileStructs = null;
            }
        }

        public void ChangeVideoSettings(int serverGroupID, int size, int source, byte[] videoSettingStructs)
        {
            VideoSource videosource = VideoSource.NONE;

            // Maps the COM int to VideoSource: 1 alarm, 2 smart, 3 manual recording. Any other
            // value, including 0, becomes NONE and is still forwarded.
            switch (source)
            {
                case 1:
                    videosource = VideoSource.ALARM_RECORDING;
                    break;
                case 2:
                    videosource = VideoSource.SMART_RECORDING;
                    break;
                case 3:
                    videosource = VideoSource.MANUAL_RECORDING;
                    break;
                default:
                    videosource = VideoSource.NONE;
                    break;
            }

            _dataMan.ChangeVideoSettings(serverGroupID, videoSettingStructs, videosource);
        }

        public void GetVideoInfo(int serverGroupID, uint cameraID, int source, out byte[] videoInfoStruct)
        {
            VideoSource videosource = VideoSource.NONE;

            // Same int-to-VideoSource mapping as ChangeVideoSettings; the resulting byte array is
            // returned to the caller unchanged.
            switch (source)
            {
                case 1:
                    videosource = VideoSource.ALARM_RECORDING;
                    break;
                case 2:
                    videosource = VideoSource.SMART_RECORDING;
                    break;
                case 3:
                    videosource = VideoSource.MANUAL_RECORDING;
                    break;
                default:
                    videosource = VideoSource.NONE;
                    break;
            }

            videoInfoStruct = _dataMan.GetVideoInfo(serverGroupID, cameraID, videosource);
        }

        public void GetCodecType(int serverGroupID, uint cameraUid, out int count, out byte[] codecType)
        {
            codecType = _dataMan.GetCodecType(serverGroupID, cameraUid);
            // count mirrors the array length, and a null array gives count 0 so COM callers can
            // test count instead of the pointer.
            count = codecType == null ? 0 : codecType.Length;
        }

        public void RequestWindowsLogon(int serverGroupID, int size, byte[] systemSettingStruct)
        {
            // WindowsLogon_OK and _Failed replies arrive as raw bytes in OnResponse.
            _dataMan.RequestWindowsLogon(serverGroupID, systemSettingStruct);
        }

        public int RequestMediaOpen(int tileID, int serverGroupID, uint cameraID, uint profile, int mediaType, int startTime, int endTime, int recordingIndex, bool listen, ushort seq)
        {
            // tileID keys the media session: close, control, frame retrieval, tile-based recording
            // and tile timezone calls all take the same id. DataMan's int result is returned
            // unchanged.
            return _dataMan.RequestMediaOpen(tileID, serverGroupID, cameraID, profile, mediaType, startTime, endTime, recordingIndex, listen, seq);
        }
        
        public int RequestMediaClose(int tileID, ushort seq)
        {
            return _dataMan.RequestMediaClose(tileID, seq);
        }

        public void RequestMediaControl(int tileID, byte seekType, int seekTime, int recordingIndex, sbyte playbackSpeed, uint syncRequired)
        {
            _dataMan.RequestMediaControl(tileID, seekType, seekTime, recordingIndex, playbackSpeed, syncRequired);
        }

        public void GetMediaItem(int tileID, out byte[] mediaItemStruct)
        {
            // Returns the tile's MediaItem as one struct-sized byte array, or null when DataMan
            // has no item for that tile.
            MediaItem temp = _dataMan.GetMediaItem(tileID);
            if (temp != null)
            {
                mediaItemStruct = new byte[Marshal.SizeOf(typeof(MediaItem))];
                ObjectByteArrayConverter.ObjectToByteArray(temp, ref mediaItemStruct);
            }
            else
            {
                mediaItemStruct = null;
            }
        }

        public void GetNextVideoFrame(int tileID, out int timezone, out byte daylight, out int size, out byte[] mediaBuf)
        {
            // The frame is copied into a fresh array so the caller never holds DataMan's buffer;
            // timezone and daylight are filled by the same DataMan call. No frame gives size 0 and
            // a null buffer.
            byte[] temp = _dataMan.GetNextVideoFrame(tileID, out timezone, out daylight);
            if (temp != null)
            {
                size = temp.Length;
                mediaBuf = new byte[size];
                temp.CopyTo(mediaBuf, 0);
            }
            else
            {
                size = 0;
                mediaBuf = null;
            }
        }

        public void GetNextAudioFrame(int tileID, out int timezone, out byte daylight, out int size, out byte[] mediaBuf)
        {
            // Same copy-out behavior as video frames, for audio.
            byte[] temp = _dataMan.GetNextAudioFrame(tileID, out timezone, out daylight);
            if (temp != null)
            {
                size = temp.Length;
                mediaBuf = new byte[size];
                temp.CopyTo(mediaBuf, 0);
            }
            else
            {
                size = 0;
                mediaBuf = null;
            }
        }

        public void StartRecording(int serverGroupID, uint cameraID)
        {
            // Recording can be started by camera within a server group or by the tile id of an
            // open media session; OnResponse delivers StartRecording_* replies as a VNP_RECORD
            // struct.
            _dataMan.StartRecording(serverGroupID, cameraID);
        }

        public void StartRecording(int tileID)
        {
            _dataMan.StartRecording(tileID);
        }

        public void StopRecording(int serverGroupID, uint cameraID)
        {
            // StopRecording_* replies use the same VNP_RECORD marshaling as start.
            _dataMan.StopRecording(serverGroupID, cameraID);
        }

        public void StopRecording(int tileID)
        {
            _dataMan.StopRecording(tileID);
        }

        public void RequestSearchAuthority(int serverGroupID, uint serverID, bool state, ushort seq)
        {
            // In the reply, OnResponse encodes the boolean result directly in the data pointer as
            // 1 or 0.
            _dataMan.RequestSearchAuthority(serverGroupID, serverID, state, seq);
        }

        public void RequestDaySearch(int serverGroupID, int size, uint[] cameraIDs, int mediaType, int startTime, int endTime, int size2, byte[] timezone, ushort seq)
        {
            // DaySearch_OK and _Failed replies arrive as raw bytes with timezone and daylight.
            _dataMan.RequestDaySearch(serverGroupID, cameraIDs, mediaType, startTime, endTime, timezone, seq);
        }

        public void RequestTimeSearch(int serverGroupID, int size, uint[] cameraIDs, int mediaType, int startTime, int endTime, int size2, byte[] timezone, ushort seq)
        {
            // TimeSearch_OK and _Failed replies arrive as raw bytes with timezone and daylight.
            _dataMan.RequestTimeSearch(serverGroupID, cameraIDs, mediaType, startTime, endTime, timezone, seq);
        }

        public void RequestEventSearch(int serverGroupID, int size, uint[] cameraIDs, int mediaType, int eventType, int startTime, int endTime, int size2, byte[] timezone, ushort seq)
        {
            // eventType is forwarded as an int; EventSearch replies use the same raw-byte path.
            _dataMan.RequestEventSearch(serverGroupID, cameraIDs, mediaType, eventType, startTime, endTime, timezone, seq);
        }

        public void TestEmail(int serverGroupID, int size, byte[] objStructs)
        {
            // The buffer goes to DataMan undecoded, unlike TestDDNS, which decodes it first.
            _dataMan.TestEmail(serverGroupID, objStructs);
        }

        public void TestDDNS(int serverGroupID, int size, byte[] DDNSInfoStruct)
        {
            // The buffer is decoded as VNP_DDNS_INFO with no type check, so it must already be in
            // that layout.
            VNP_DDNS_INFO obj = ObjectByteArrayConverter.ByteArrayToObject(DDNSInfoStruct, typeof(VNP_DDNS_INFO)) as VNP_DDNS_INFO;
            _dataMan.TestDDNS(serverGroupID, obj);
        }

        public void TestFTPBackup(int serverGroupID, int size, byte[] objStruct)
        {
            // Accepts only backup schedule (type 49, subtype 15) and remote backup (type 55,
            // subtype 40) structs, the same pairs CreateObject uses; any other type is ignored
            // without a reply.
            VNP_BASE_UNIT temp = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BASE_UNIT)) as VNP_BASE_UNIT;
            if (temp.type == 49)
            {
                VNP_BACKUP_SCHEDULE obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_SCHEDULE)) as VNP_BACKUP_SCHEDULE;
                _dataMan.TestFTPBackup(serverGroupID, obj, (byte)15);
            }
            else if (temp.type == 55)
            {
                VNP_BACKUP_REMOTE obj = ObjectByteArrayConverter.ByteArrayToObject(objStruct, typeof(VNP_BACKUP_REMOTE)) as VNP_BACKUP_REMOTE;
                _dataMan.TestFTPBackup(serverGroupID, obj, (byte)40);
            }
        }

        public void CalculateManualBackupSize(int serverGroupID, int size, uint[] cameraIDs, int startTime, int endTime, byte fileFormat)
        {
            // Passes -1 as the recording id; the overload with the 2 suffix passes the caller's id
            // instead.
            _dataMan.CalculateManualBackupSize(serverGroupID, cameraIDs, -1, startTime, endTime, fileFormat);
        }

        public void CalculateManualBackupSize2(int serverGroupID, int size, uint[] cameraIDs, int nRecID, int startTime, int endTime, byte fileFormat)
        {
            _dataMan.CalculateManualBackupSize(serverGroupID, cameraIDs, (int)nRecID, startTime, endTime, fileFormat);
        }

        public void RequestManualBackup(int serverGroupID, int size, uint[] cameraIDs, int startTime, int endTime, byte device, int size2, byte[] filePath, byte fileFormat)
        {
            // Also passes -1 as the recording id; RequestManualBackup2 supplies a caller-chosen
            // one. Progress and result arrive as the ManualBackup_* raw-byte replies.
            _dataMan.RequestManualBackup(serverGroupID, cameraIDs, -1, startTime, endTime, device, filePath, fileFormat);
        }

        public void RequestManualBackup2(int serverGroupID, int recId, int size, uint[] cameraIDs, int startTime, int endTime, byte device, int size2, byte[] filePath, byte fileFormat)
        {
            _dataMan.RequestManualBackup(serverGroupID, cameraIDs, recId, startTime, endTime, device, filePath, fileFormat);
        }

        public void CancelManualBackup(int serverGroupID)
        {
            _dataMan.CancelManualBackup(serverGroupID);
        }

        public void DeleteRecordingFiles(int serverGroupID, int size, byte[] deviceStruct)
        {
            // The buffer is decoded as VNP_DEVICE with no type check before it is forwarded.
            VNP_DEVICE device = ObjectByteArrayConverter.ByteArrayToObject(deviceStruct, typeof(VNP_DEVICE)) as VNP_DEVICE;
            _dataMan.DeleteRecordingFiles(serverGroupID, device);
        }

        public void PTZMenuControl(int serverGroupID, uint cameraID, byte direction)
        {
            _dataMan.PTZMenuControl(serverGroupID, cameraID, direction);
        }

        public void PTZControl(int serverGroupID, uint cameraID, byte direction, int speed)
        {
            _dataMan.PTZControl(serverGroupID, cameraID, direction, speed);
        }

        public void PowerPTZ(int serverGroupID, uint cameraID, int x, int y, uint zoom)
        {
            _dataMan.PowerPTZ(serverGroupID, cameraID, x, y, zoom);
        }

        public void Preset(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            // A Preset request with action 5 is what ReadyToPreset sends; its Preset_OK reply also
            // feeds presetDic in OnResponse.
            _dataMan.Preset(serverGroupID, cameraID, action, index, name, seq);
        }

        public void AutoPan(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            _dataMan.AutoPan(serverGroupID, cameraID, action, index, name, seq);
        }

        public void Scan(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            _dataMan.Scan(serverGroupID, cameraID, action, index, name, seq);
        }

        public void Pattern(int serverGroupID, uint cameraID, byte action, int index, string name, ushort seq)
        {
            _dataMan.Pattern(serverGroupID, cameraID, action, index, name, seq);
        }

        public void RequestAutoDiskDistribution(int serverGroupID, bool applyAll)
        {
            _dataMan.RequestAutoDiskDistribution(serverGroupID, applyAll);
        }

        public void RequestAlarmOutControl(int serverGroupID, uint alarmOutID, bool state, ushort seq)
        {
            // state is forwarded as a bool; AlarmOutControl_OK comes back as raw bytes.
            _dataMan.RequestAlarmOutControl(serverGroupID, alarmOutID, state, seq);
        }

        public void RequestDeviceConnection(int serverGroupID, uint deviceID)
        {
            _dataMan.RequestDeviceConnection(serverGroupID, deviceID);
        }

        public void RequestDeviceReconnection(int serverGroupID, uint deviceID)
        {
            _dataMan.RequestDeviceReconnection(serverGroupID, deviceID);
        }

        public void Talk(int serverGroupID, uint cameraID, bool state, ushort seq)
        {
            // state switches talk on or off for the camera; SendAudioFrame then sends audio
            // buffers for the same camera.
            _dataMan.Talk(serverGroupID, cameraID, state, seq);
        }

        public void SendAudioFrame(int serverGroupID, uint cameraID, int size, byte[] mediaBuf)
        {
            _dataMan.SendAudioFrame(serverGroupID, cameraID, mediaBuf);
        }

        public void Restart()
        {
            _dataMan.Restart();
        }

        public void GetTimezoneInfo(int serverGroupID, uint objectID, out int timezone, out byte daylight)
        {
            // The out values are zeroed first because they are passed on by ref, which needs
            // definite assignment; if DataMan leaves them untouched the caller gets 0 and 0.
            timezone = 0;
            daylight = 0;

            _dataMan.GetTimezoneInfo(serverGroupID, objectID, ref timezone, ref daylight);
        }

        public void GetTimezoneInfo(int tileID, out int timezone, out byte daylight)
        {
            // Same zero defaults, looked up by tile instead of by object.
            timezone = 0;
            daylight = 0;

            _dataMan.GetTimezoneInfo(tileID, ref timezone, ref daylight);
        }

        /// <summary>
        /// Converts a DataMan event into unmanaged memory for the COM sink. EventCode selects the
        /// payload shape: raw bytes, an ObjectList of structs, a LogList, or nothing. An
        /// EventParams block points at it, Event is invoked synchronously, and every block is freed
        /// in finally. Exceptions during marshaling or from the sink are logged, not rethrown, so a
        /// failing handler does not reach DataMan.
        /// </summary>
        public void OnEvent(int serverGroupID, uint serverID, DeviceEventArgs e)
        {
            if (Event == null)
                return;

            if (e.EventCode == EventCode.None)
                return;

            // These scan, IP-install and NTP events carry raw bytes copied verbatim into one
            // unmanaged buffer; unlike the device and media branch, no timezone or daylight is
            // attached.
            if (e.EventCode == EventCode.StorageServerAutoScan
                || e.EventCode == EventCode.DeviceAutoScan
                || e.EventCode == EventCode.DeviceIpInstall
                || e.EventCode == EventCode.MasterServerAutoScan
                || e.EventCode == EventCode.NTPStatusEvent)
            {
                // e.Data must be a byte array for these codes; the buffers are allocated before
                // the try so that finally can free them.
                byte[] data = e.Data as byte[];
                IntPtr pData = Marshal.AllocHGlobal(data.Length);
                IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EventParams)));

                try
                {
                    Marshal.Copy(data, 0, pData, data.Length);
                    var das = new EventParams() { _serverGroupID = serverGroupID, _eventCode = e.EventCode, _desc = e.Description, _data = pData };
                    // fDeleteOld is false because pEvent is fresh memory with no earlier structure
                    // to release.
                    Marshal.StructureToPtr(das, pEvent, false);
                    Event(pEvent);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pEvent);
                    Marshal.FreeHGlobal(pData);
                }
            }
            else if (e.EventCode == EventCode.DiskRemoveEvent)
            {
                // The object list is packed as VNP_DISK_INFO records. An entry of any other type
                // is skipped and does not advance the slot index, so disk records fill slots from
                // 0 upward while _count keeps the full list count.
                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                ObjectList dasObjs = new ObjectList() { _count = objs.Count };

                if (objs.Count > 0)
                {
                    dasObjs._objs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_DISK_INFO)) * objs.Count);
                }

                IntPtr pDasList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ObjectList)));
                IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_DISK_INFO))];
                    int i = 0;
                    foreach (VNP_BASE_UNIT obj in objs)
                    {
                        VNP_DISK_INFO das = obj as VNP_DISK_INFO;
                        if (das != null)
                        {
                            ObjectByteArrayConverter.ObjectToByteArray(das, ref temp);
                            // Slot i starts at _objs plus i times SizeOf(VNP_DISK_INFO), so the
                            // third disk lands at _objs plus twice that size.
                            Marshal.Copy(temp, 0, (IntPtr)((int)dasObjs._objs + Marshal.SizeOf(typeof(VNP_DISK_INFO)) * i++), Marshal.SizeOf(typeof(VNP_DISK_INFO)));
                        }
                    }

                    // The ObjectList header is written only after its slots are filled; the sink
                    // walks _count records from its _objs pointer.
                    Marshal.StructureToPtr(dasObjs, pDasList, false);
                    var eventParams = new EventParams() { _serverGroupID = serverGroupID, _eventCode = e.EventCode, _desc = e.Description, _data = pDasList };
                    Marshal.StructureToPtr(eventParams, pEvent, false);
                    Event(pEvent);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pEvent);
                    Marshal.FreeHGlobal(pDasList);
                    // _objs is still IntPtr.Zero when the list was empty, which FreeHGlobal
                    // accepts, so one finally covers both the empty and the filled case.
                    Marshal.FreeHGlobal(dasObjs._objs);
                }
            }
            else if (e.EventCode == EventCode.ObjectEvent
                 || e.EventCode == EventCode.RecordDiskChangeEvent)
            {
                // Objects of mixed concrete types go into fixed-stride slots of
                // SizeOf(VNP_BASE_UNIT) bytes, so the sink receives an array of base records
                // whatever the concrete types were.
                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                ObjectList dasObjs = new ObjectList();
                dasObjs._count = objs.Count;

                if (dasObjs._count > 0)
                {
                    dasObjs._objs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_BASE_UNIT)) * dasObjs._count);
                }

                IntPtr pDasList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ObjectList)));
                IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EventParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_BASE_UNIT))];
                    for (int i = 0; i < dasObjs._count; i++)
                    {
                        // Each object is serialized in full, and temp grows when an object is
                        // larger than the current buffer. Only the base-sized prefix is copied
                        // out, so leftover tail bytes from a larger earlier object never reach the
                        // sink.
                        int size = Marshal.SizeOf(objs[i]);
                        if (size > temp.Length)
                        {
                            temp = new byte[size];
                        }
                        ObjectByteArrayConverter.ObjectToByteArray(objs[i], ref temp);
                        Marshal.Copy(temp, 0, (IntPtr)((int)dasObjs._objs + Marshal.SizeOf(typeof(VNP_BASE_UNIT)) * i), Marshal.SizeOf(typeof(VNP_BASE_UNIT)));
                    }

                    Marshal.StructureToPtr(dasObjs, pDasList, false);
                    var obj = new EventParams() { _serverGroupID = serverGroupID, _eventCode = e.EventCode, _desc = e.Description, _data = pDasList };
                    Marshal.StructureToPtr(obj, pEvent, false);
                    Event(pEvent);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pEvent);
                    Marshal.FreeHGlobal(pDasList);
                    Marshal.FreeHGlobal(dasObjs._objs);
                }
            }
            else if (e.EventCode == EventCode.DeviceEvent
                 || e.EventCode == EventCode.MediaEvent
                 || e.EventCode == EventCode.VideoInfoChangeEvent
                 || e.EventCode == EventCode.InvalidLicense)
            {
                // Same raw-byte handling as the scan branch, but e.Timezone and e.Daylight are
                // also copied into _tzone and _dst.
                byte[] data = e.Data as byte[];
                IntPtr pData = Marshal.AllocHGlobal(data.Length);
                IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EventParams)));

                try
                {
                    Marshal.Copy(data, 0, pData, data.Length);
                    var das = new EventParams() { _serverGroupID = serverGroupID, _eventCode = e.EventCode, _desc = e.Description, _tzone = e.Timezone, _dst = e.Daylight, _data = pData };
                    Marshal.StructureToPtr(das, pEvent, false);
                    Event(pEvent);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pEvent);
                    Marshal.FreeHGlobal(pData);
                }
            }
            else if (e.EventCode == EventCode.DiskFull
                || e.EventCode == EventCode.DiskFailure
                || e.EventCode == EventCode.InsufficientDiskSpace
                || e.EventCode == EventCode.SystemLogEvent)
            {
                // Log-carrying events pack each VNP_LOG_ITEM at a fixed stride into _logs; every
                // element is written, since this loop does not filter by type.
                List<VNP_LOG_ITEM> logs = e.Data as List<VNP_LOG_ITEM>;
                LogList dasLogs = new LogList() { _count = logs.Count };

                if (logs.Count > 0)
                {
                    dasLogs._logs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_LOG_ITEM)) * logs.Count);
                }

                IntPtr pDasLogList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LogList)));
                IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EventParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_LOG_ITEM))];
                    int i = 0;
                    foreach (VNP_LOG_ITEM log in logs)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(log, ref temp);
                        Marshal.Copy(temp, 0, (IntPtr)((int)dasLogs._logs + Marshal.SizeOf(typeof(VNP_LOG_ITEM)) * i++), Marshal.SizeOf(typeof(VNP_LOG_ITEM)));
                    }

                    Marshal.StructureToPtr(dasLogs, pDasLogList, false);
                    var das = new EventParams() { _serverGroupID = serverGroupID, _eventCode = e.EventCode, _desc = e.Description, _data = pDasLogList };
                    Marshal.StructureToPtr(das, pEvent, false);
                    Event(pEvent);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pEvent);
                    Marshal.FreeHGlobal(pDasLogList);
                    Marshal.FreeHGlobal(dasLogs._logs);
                }
            }
            else if (e.EventCode == EventCode.MaxPreRecChangeEvent)
            {
                // The buffer is sized for one VNP_NVR followed by one VNP_RECORD_INFO, and the
                // copy length is data.Length, so e.Data has to fit in that sum.
                IntPtr pObjs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_NVR)) + Marshal.SizeOf(typeof(VNP_RECORD_INFO)));
                IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EventParams)));

                try
                {
                    byte[] data = e.Data as byte[];
                    Marshal.Copy(data, 0, pObjs, data.Length);
                    var das = new EventParams() { _serverGroupID = serverGroupID, _eventCode = e.EventCode, _desc = e.Description, _data = pObjs };
                    Marshal.StructureToPtr(das, pEvent, false);
                    Event(pEvent);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pEvent);
                    Marshal.FreeHGlobal(pObjs);
                }
            }
            else
            {
                // All other codes send only the group, code and description; _data keeps its
                // default value.
                IntPtr pEvent = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(EventParams)));

                try
                {
                    var das = new EventParams() { _serverGroupID = serverGroupID, _eventCode = e.EventCode, _desc = e.Description };
                    Marshal.StructureToPtr(das, pEvent, false);
                    Event(pEvent);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pEvent);
                }
            }
        }

        /// <summary>
        /// Mirror of OnEvent for replies. ResponseCode selects the payload layout, which is wrapped
        /// in a ResponseParams block that also carries e.Seq. Response is invoked synchronously and
        /// the memory is freed in finally. The Preset_OK branch additionally updates presetDic
        /// before the sink runs, and RecExpHourInfo_OK with null data raises nothing at all.
        /// </summary>
        public void OnResponse(int serverGroupID, uint serverID, DeviceEventArgs e)
        {
            if (Response == null)
                return;

            if (e.ResponseCode == ResponseCode.None)
                return;

            // Object-list replies, including ChangeObject_Failed and DeviceConnection_Failed, use
            // the same fixed-stride base-record packing as ObjectEvent in OnEvent.
            if (e.ResponseCode == ResponseCode.ObjectList_OK
                || e.ResponseCode == ResponseCode.CreateObject_OK
                || e.ResponseCode == ResponseCode.DeleteObject_OK
                || e.ResponseCode == ResponseCode.ChangeObject_OK
                || e.ResponseCode == ResponseCode.ChangeObject_Failed
                || e.ResponseCode == ResponseCode.DeviceConnection_OK
                || e.ResponseCode == ResponseCode.DeviceConnection_Failed)
            {
                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                ObjectList dasObjs = new ObjectList();
                dasObjs._count = objs.Count;

                if (dasObjs._count > 0)
                {
                    dasObjs._objs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_BASE_UNIT)) * dasObjs._count);
                }

                IntPtr pDasList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ObjectList)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_BASE_UNIT))];
                    for (int i = 0; i < dasObjs._count; i++)
                    {
                        // temp grows to fit the largest object seen so far; only
                        // SizeOf(VNP_BASE_UNIT) bytes of each object enter its slot.
                        int size = Marshal.SizeOf(objs[i]);
                        if (size > temp.Length)
                        {
                            temp = new byte[size];
                        }
                        ObjectByteArrayConverter.ObjectToByteArray(objs[i], ref temp);
                        Marshal.Copy(temp, 0, (IntPtr)((int)dasObjs._objs + Marshal.SizeOf(typeof(VNP_BASE_UNIT)) * i), Marshal.SizeOf(typeof(VNP_BASE_UNIT)));
                    }

                    Marshal.StructureToPtr(dasObjs, pDasList, false);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pDasList };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pDasList);
                    Marshal.FreeHGlobal(dasObjs._objs);
                }
            }
            else if (e.ResponseCode == ResponseCode.DiskInfoList_OK)
            {
                // Packed like DiskRemoveEvent: only VNP_DISK_INFO entries fill slots, starting
                // from slot 0.
                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                ObjectList dasObjs = new ObjectList() { _count = objs.Count };

                if (objs.Count > 0)
                {
                    dasObjs._objs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_DISK_INFO)) * objs.Count);
                }

                IntPtr pDasList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ObjectList)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_DISK_INFO))];
                    int i = 0;
                    foreach (VNP_BASE_UNIT obj in objs)
                    {
                        VNP_DISK_INFO das = obj as VNP_DISK_INFO;
                        if (das != null)
                        {
                            ObjectByteArrayConverter.ObjectToByteArray(das, ref temp);
                            Marshal.Copy(temp, 0, (IntPtr)((int)dasObjs._objs + Marshal.SizeOf(typeof(VNP_DISK_INFO)) * i++), Marshal.SizeOf(typeof(VNP_DISK_INFO)));
                        }
                    }

                    Marshal.StructureToPtr(dasObjs, pDasList, false);
                    var responseParams = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pDasList };
                    Marshal.StructureToPtr(responseParams, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pDasList);
                    Marshal.FreeHGlobal(dasObjs._objs);
                }
            }
            else if (e.ResponseCode == ResponseCode.MediaOpen_OK
                || e.ResponseCode == ResponseCode.MediaOpen_Failed
                || e.ResponseCode == ResponseCode.MediaClose_OK
                || e.ResponseCode == ResponseCode.MediaClose_Failed)
            {
                // For these four media codes, e.Data must be a MediaItem; it is marshaled as a
                // struct into its own block, and _data points at that block.
                MediaItem temp = e.Data as MediaItem;
                IntPtr pMedia = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MediaItem)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    Marshal.StructureToPtr(temp, pMedia, false);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pMedia };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pMedia);
                }
            }
            else if (e.ResponseCode == ResponseCode.StartRecording_OK
                || e.ResponseCode == ResponseCode.StartRecording_Failed
                || e.ResponseCode == ResponseCode.StopRecording_OK
                || e.ResponseCode == ResponseCode.StopRecording_Failed)
            {
                // Recording replies carry a VNP_RECORD, marshaled into its own block the same way.
                VNP_RECORD temp = e.Data as VNP_RECORD;
                IntPtr pRecord = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_RECORD)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    Marshal.StructureToPtr(temp, pRecord, false);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pRecord };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pRecord);
                }
            }
            else if (e.ResponseCode == ResponseCode.Authenticate_OK
                || e.ResponseCode == ResponseCode.WindowsLogon_OK
                || e.ResponseCode == ResponseCode.WindowsLogon_Failed
                || e.ResponseCode == ResponseCode.DaySearch_OK
                || e.ResponseCode == ResponseCode.DaySearch_Failed
                || e.ResponseCode == ResponseCode.TimeSearch_OK
                || e.ResponseCode == ResponseCode.TimeSearch_Failed
                || e.ResponseCode == ResponseCode.EventSearch_OK
                || e.ResponseCode == ResponseCode.EventSearch_Failed
                || e.ResponseCode == ResponseCode.TestEmail_OK
                || e.ResponseCode == ResponseCode.TestEmail_Failed
                || e.ResponseCode == ResponseCode.TestDDNS_OK
                || e.ResponseCode == ResponseCode.TestDDNS_Failed
                || e.ResponseCode == ResponseCode.TestFTPBackup_OK
                || e.ResponseCode == ResponseCode.TestFTPBackup_Failed
                || e.ResponseCode == ResponseCode.CalculateManualBackupSize_OK
                || e.ResponseCode == ResponseCode.ManualBackup_OK
                || e.ResponseCode == ResponseCode.ManualBackup_InProgress
                || e.ResponseCode == ResponseCode.ManualBackup_Canceled
                || e.ResponseCode == ResponseCode.ManualBackup_Failed
                || e.ResponseCode == ResponseCode.CancelManualBackup_OK
                || e.ResponseCode == ResponseCode.CancelManualBackup_Failed
                || e.ResponseCode == ResponseCode.InternetTime_OK
                || e.ResponseCode == ResponseCode.DeleteRecordingFiles_OK
                || e.ResponseCode == ResponseCode.PTZMenuControl_OK
                || e.ResponseCode == ResponseCode.PTZControl_OK
                || e.ResponseCode == ResponseCode.PowerPTZ_OK
                || e.ResponseCode == ResponseCode.AutoPan_OK
                || e.ResponseCode == ResponseCode.Scan_OK
                || e.ResponseCode == ResponseCode.Pattern_OK
                || e.ResponseCode == ResponseCode.AlarmOutControl_OK)
            {
                // Most command acknowledgements carry raw bytes plus timezone and daylight, copied
                // exactly as in the device branch of OnEvent.
                byte[] data = e.Data as byte[];
                IntPtr pData = Marshal.AllocHGlobal(data.Length);
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    Marshal.Copy(data, 0, pData, data.Length);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _tzone = e.Timezone, _dst = e.Daylight, _data = pData };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pData);
                }
            }
            else if (e.ResponseCode == ResponseCode.SearchAuthority_OK
                || e.ResponseCode == ResponseCode.SearchAuthority_Failed)
            {
                // The bool is unboxed directly, so e.Data must be a boxed bool. Its value travels
                // as the pointer itself, 1 or 0, so nothing extra is allocated or freed.
                bool data = (bool)e.Data;
                IntPtr pData = (IntPtr)(data ? 1 : 0);
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pData };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                }
            }
            else if (e.ResponseCode == ResponseCode.ConfigImport_OK
                || e.ResponseCode == ResponseCode.ConfigImport_InProgress
                || e.ResponseCode == ResponseCode.ConfigImport_Failed
                || e.ResponseCode == ResponseCode.ConfigExport_OK
                || e.ResponseCode == ResponseCode.ConfigExport_InProgress
                || e.ResponseCode == ResponseCode.ConfigExport_Failed
                || e.ResponseCode == ResponseCode.FirmwareUpgrade_OK
                || e.ResponseCode == ResponseCode.FirmwareUpgrade_InProgress
                || e.ResponseCode == ResponseCode.FirmwareUpgrade_Failed)
            {
                // Import, export and firmware-upgrade replies carry a FileTransfer marshaled into
                // its own block; the in-progress codes use this path too.
                FileTransfer temp = e.Data as FileTransfer;
                IntPtr pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FileTransfer)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    Marshal.StructureToPtr(temp, pFile, false);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pFile };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pFile);
                }
            }
            else if (e.ResponseCode == ResponseCode.LogSearch_OK
                || e.ResponseCode == ResponseCode.LogSearch_Failed)
            {
                // Log search results are packed at a fixed stride of SizeOf(VNP_LOG_ITEM), the
                // same layout as the log-carrying events.
                List<VNP_LOG_ITEM> logs = e.Data as List<VNP_LOG_ITEM>;
                LogList dasLogs = new LogList() { _count = logs.Count };

                if (logs.Count > 0)
                {
                    dasLogs._logs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_LOG_ITEM)) * logs.Count);
                }

                IntPtr pDasLogList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(LogList)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_LOG_ITEM))];
                    int i = 0;
                    foreach (VNP_LOG_ITEM log in logs)
                    {
                        ObjectByteArrayConverter.ObjectToByteArray(log, ref temp);
                        Marshal.Copy(temp, 0, (IntPtr)((int)dasLogs._logs + Marshal.SizeOf(typeof(VNP_LOG_ITEM)) * i++), Marshal.SizeOf(typeof(VNP_LOG_ITEM)));
                    }

                    Marshal.StructureToPtr(dasLogs, pDasLogList, false);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pDasLogList };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pDasLogList);
                    Marshal.FreeHGlobal(dasLogs._logs);
                }
            }
            else if (e.ResponseCode == ResponseCode.Preset_OK)
            {
                // 카메라유니트의 경우, 일반 TLV로 처리하기가 번ㅇ거로움
                // 따라서, 별도 처리
                Preset temp = e.Data as Preset;
                // For action 5, the raw _data holds VNP_PTZ_UNIT records starting at byte 14, one
                // every SizeOf(VNP_PTZ_UNIT) bytes while the start offset stays below the length.
                // With a 14 + 2S byte buffer, records are read at offsets 14 and 14 + S. This
                // parsing sits outside the try, so an exception here leaves OnResponse before
                // anything is allocated.
                if (temp._action == 5)
                {
                    List<VNP_PTZ_UNIT> objs = new List<VNP_PTZ_UNIT>();
                    for (int st = 14; temp._data.Length > st; st += Marshal.SizeOf(typeof(VNP_PTZ_UNIT)))
                    {
                        objs.Add(ObjectByteArrayConverter.ByteArrayToObject(temp._data, st, typeof(VNP_PTZ_UNIT)) as VNP_PTZ_UNIT);
                    }

                    VNP_PTZ_UNIT[] result = objs.ToArray();
                    for (int i = 0; i < result.Count(); i++)
                    {
                        // Index 0 entries are skipped. Each positive index is looked up by its
                        // unit_id to find the owning camera and appended to that camera's list
                        // only if ReadyToPreset registered its uid, so presets for unregistered
                        // cameras are dropped.
                        if (result[i].index > 0)
                        {
                            VNP_CAMERA camera = _dataMan.GetObject(serverGroupID, result[i].unit_id) as VNP_CAMERA;
                            if (presetDic.ContainsKey(camera.uid))
                            {
                                presetDic[camera.uid].Add((int)result[i].index);
                            }
                        }
                    }
                }

                // The sink receives the Preset struct itself, not the list parsed above.
                IntPtr pPresetInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Preset)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));
                try
                {
                    Marshal.StructureToPtr(temp, pPresetInfo, false);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pPresetInfo };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pPresetInfo);
                }
            }
            else if (e.ResponseCode == ResponseCode.AutoDiskDistribution_OK)
            {
                // The reply's object list is packed as VNP_CAMERA records; other entries are
                // skipped without advancing the slot index.
                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                ObjectList dasObjs = new ObjectList() { _count = objs.Count };

                if (objs.Count > 0)
                {
                    dasObjs._objs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_CAMERA)) * objs.Count);
                }

                IntPtr pDasList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ObjectList)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_CAMERA))];
                    int i = 0;
                    foreach (VNP_BASE_UNIT obj in objs)
                    {
                        VNP_CAMERA das = obj as VNP_CAMERA;
                        if (das != null)
                        {
                            ObjectByteArrayConverter.ObjectToByteArray(das, ref temp);
                            Marshal.Copy(temp, 0, (IntPtr)((int)dasObjs._objs + Marshal.SizeOf(typeof(VNP_CAMERA)) * i++), Marshal.SizeOf(typeof(VNP_CAMERA)));
                        }
                    }

                    Marshal.StructureToPtr(dasObjs, pDasList, false);
                    var responseParams = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pDasList };
                    Marshal.StructureToPtr(responseParams, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pDasList);
                    Marshal.FreeHGlobal(dasObjs._objs);
                }
            }
            else if (e.ResponseCode == ResponseCode.Get_IV_Rule_OK)
            {
                // VNP_IV_RULE_INFO is marshaled into its own block, and _data points at that
                // block.
                VNP_IV_RULE_INFO temp = e.Data as VNP_IV_RULE_INFO;
                IntPtr pIvRule = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Preset)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    Marshal.StructureToPtr(temp, pIvRule, false);
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pIvRule };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pIvRule);
                }
            }
            else if (e.ResponseCode == ResponseCode.RecExpHourInfo_OK)
            {
                // A RecExpHourInfo_OK with null data returns without calling Response, so the sink
                // never sees that reply.
                if (e.Data == null)
                    return;

                // Entries are packed as VNP_CAMERA_EXP_HOUR records; other entries are skipped
                // without advancing the slot index.
                List<VNP_BASE_UNIT> objs = e.Data as List<VNP_BASE_UNIT>;
                ObjectList dasObjs = new ObjectList() { _count = objs.Count };

                if (objs.Count > 0)
                {
                    dasObjs._objs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(VNP_CAMERA_EXP_HOUR)) * objs.Count);
                }

                IntPtr pDasList = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ObjectList)));
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    byte[] temp = new byte[Marshal.SizeOf(typeof(VNP_CAMERA_EXP_HOUR))];
                    int i = 0;
                    foreach (VNP_BASE_UNIT obj in objs)
                    {
                        VNP_CAMERA_EXP_HOUR das = obj as VNP_CAMERA_EXP_HOUR;
                        if (das != null)
                        {
                            ObjectByteArrayConverter.ObjectToByteArray(das, ref temp);
                            Marshal.Copy(temp, 0, (IntPtr)((int)dasObjs._objs + Marshal.SizeOf(typeof(VNP_CAMERA_EXP_HOUR)) * i++), Marshal.SizeOf(typeof(VNP_CAMERA_EXP_HOUR)));
                        }
                    }

                    Marshal.StructureToPtr(dasObjs, pDasList, false);
                    var responseParams = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description, _data = pDasList };
                    Marshal.StructureToPtr(responseParams, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                    Marshal.FreeHGlobal(pDasList);
                    Marshal.FreeHGlobal(dasObjs._objs);
                }
            }
            else
            {
                // Unlisted codes send only the group, sequence, code and description, with no data
                // block.
                IntPtr pResponse = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResponseParams)));

                try
                {
                    var das = new ResponseParams() { _serverGroupID = serverGroupID, _seq = e.Seq, _responseCode = e.ResponseCode, _desc = e.Description };
                    Marshal.StructureToPtr(das, pResponse, false);
                    Response(pResponse);
                }
                catch (Exception ex)
                {
                    NiwDebug.WriteLine(ex);
                }
                finally
                {
                    Marshal.FreeHGlobal(pResponse);
                }
            }
        }

        /// <summary>
        /// Sets rtValue to 1 when port appears in the local TCP port list from PortCheck and to 0
        /// otherwise. When the web viewer runs as a Win32 service, its own HTTP port is removed
        /// from the list first, so asking about that port returns 0. With viewer port 8080 and
        /// listed ports 80 and 8080, port 8080 gives 0 and port 80 gives 1.
        /// </summary>
        public void CheckPort(int port, out int rtValue)
        {
            //기본적으로 웹뷰어 포트를 계산에서 제외시킨다는 룰이 있지만, NVR 에서만 그러한 처리가 필요하고 다른 시스템에서는
            //모든 포트를 검출해야 한다.

            if (WebViewerSetting.IsRunningWin32Service())
            {
                int validPort = WebViewerSetting.GetHTTPPort();
                List<int> ports  = PortCheck.GetTcpPort();
                // List.Remove drops only the first matching entry, so a viewer port listed twice
                // still counts as in use.
                ports.Remove(validPort);
                
                rtValue = ports.Contains(port) ? 1: 0;
                               
                string str = string.Format("port({0}), rtValue({1}), validPort({2}), Contains({3}), Count({4})", port, rtValue, validPort, ports.Contains(port), ports.Count);
                NiwDebug.WriteLine(str);
                // When a clash is found, every remaining port is written to the debug log.
                if (rtValue == 1)
                {
                    foreach (int x in ports)
                    {
                        NiwDebug.WriteLine("wow port : " + x);
                    }
                }
            }
            else
            {
                List<int> ports = PortCheck.GetTcpPort();
                rtValue = ports.Contains(port) ? 1 : 0;
                string str = string.Format("port({0}), rtValue({1}), Contains({2}), Count({3})", port, rtValue, ports.Contains(port), ports.Count);
                NiwDebug.WriteLine(str);
            }
        }
        
        public void SetOrderBy(int sort, int order) 
        {
            // Stored per instance without validation; the values take effect on the next
            // GetAllCameras call.
            sortValue = sort;
            orderValue = order;
        }

        /// <summary>
        /// Resets presetDic to one empty list per camera, then sends a Preset request with action
        /// 5, index 0 and an empty name for each camera, each with a new sequence number. Replies
        /// arrive later through the Preset_OK branch of OnResponse, which fills those lists, so
        /// GetPreset returns complete data only once the replies have come in.
        /// </summary>
        public void ReadyToPreset(int serverGroupID)
        {
            List<VNP_BASE_UNIT> cameras = _dataMan.GetAllCameras(serverGroupID);

            NiwDebug.WriteLine("<<<<<<ReadyToPreset() - 1 count[{0}", cameras.Count);

            presetDic.Clear();
            if (cameras.Count > 0)
            {
                foreach (VNP_BASE_UNIT camera in cameras)
                {
                    NiwDebug.WriteLine("<<<<<<ReadyToPreset() - 2 camera.uid[{0}", camera.uid);
                    // Dictionary.Add throws on a duplicate uid, which would stop the loop before
                    // later cameras are registered or queried.
                    presetDic.Add(camera.uid, new List<int>());
                    _dataMan.Preset(serverGroupID, camera.uid, 5, 0, "", Seq.Increment());
                    NiwDebug.WriteLine("<<<<<<ReadyToPreset() - 3");
                }
            }
        }

        public void GetPreset(int serverGroupID, uint cameraID, out int count, out int[] presetList)
        {
            // An unknown camera, or one not registered by ReadyToPreset, gives count 0 and a null
            // list.
            count = 0;
            presetList = null;
            if (presetDic.ContainsKey(cameraID))
            {
                // A copy is returned, so later Preset_OK updates do not change an array already
                // handed out.
                presetList = (int[]) (presetDic[cameraID].ToArray().Clone());
                count = presetList.Length;
            }
        }

        // 1: 문제없이 사용 가능
        // 0: NVR 서비스 없음
        public int GetWareStatus()
        {
            // Returns 0 when none of the three master-side process names is running, or when none
            // of the three storage-side names is; it returns 1 only when at least one process from
            // each side is found. GetProcessesByName matches by name alone, so any process with
            // one of these names counts.
            int state = 1;
            string nameMaster = "NiwMasterService";
            string nameStorage = "NiwStorageService";
            string nameMasterApp = "NiwMasterServiceApp";
            string nameStorageApp = "NiwStorageServiceApp";
            string nameMasterAppVs = "NiwMasterServiceApp.vshost";
            string nameStorageAppVs = "NiwStorageServiceApp.vshost";


            System.Diagnostics.Process[] processMaster = System.Diagnostics.Process.GetProcessesByName(nameMaster);           //서비스 시작
            System.Diagnostics.Process[] processStorage = System.Diagnostics.Process.GetProcessesByName(nameStorage);
            System.Diagnostics.Process[] processMasterApp = System.Diagnostics.Process.GetProcessesByName(nameMasterApp);      //서비스 어플리케이션 시작
            System.Diagnostics.Process[] processStorageApp = System.Diagnostics.Process.GetProcessesByName(nameStorageApp);
            System.Diagnostics.Process[] processMasterAppVs = System.Diagnostics.Process.GetProcessesByName(nameMasterAppVs);
            System.Diagnostics.Process[] processStorageAppVs = System.Diagnostics.Process.GetProcessesByName(nameStorageAppVs);

            if (processMaster.Count().Equals(0) && processMasterApp.Count().Equals(0) && processMasterAppVs.Count().Equals(0))
                return 0;       // NVR이 아닌 시스템

            if (processStorage.Count().Equals(0) && processStorageApp.Count().Equals(0) && processStorageAppVs.Count().Equals(0))
                return 0;       // NVR이 아닌 시스템

            return state;
        }

        public void SetLanguage(int iStringID)
        {
            // iStringID indexes LangID.Languages directly; an index outside that table throws
            // before the language is assigned, so the current language stays as it was.
            LangLib.MultilingualOperation.Language = LangLib.LangID.Languages[iStringID];
        }

        public void GetTransText(int textID, out int size, out byte[] text)
        {
            try
            {
                // On any failure the caller still gets a one-byte zero array with size 0, so a COM
                // caller never receives a null buffer from this call.
                text = LangLib.MultilingualOperation.GetText(textID);
                size = text.Length;
            }
            catch (Exception ex)
            {
                size = 0;
                text = new byte[1];
                NiwDebug.WriteLine(ex);
            }            
        }

        public void GetBackupPath(out int size, out byte[] path)
        {
            try
            {
                // Shows a modal folder picker and returns the chosen path in the system default
                // code page with one trailing zero byte.
                System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();

                if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    byte[] temp = System.Text.Encoding.Default.GetBytes(fd.SelectedPath);
                    // size counts the trailing zero, so a 9-byte path such as D:\Backup gives size
                    // 10; cancelling, or any exception, yields size 0 and a single zero byte.
                    size = temp.Length + 1;     // EOS

                    byte[] temp2 = new byte[size];
                    Array.Copy(temp, temp2, temp.Length);
                    path = temp2;
                }
                else
                {
                    size = 0;
                    path = new byte[1];
                }
            }
            catch
            {
                size = 0;
                path = new byte[1];
            }
        }
        
        public int HasNetworkDrive()
        {
            // Mapped drives are read from HKCU\Network subkeys. If that key is missing, OpenSubKey
            // returns null and 0 is returned.
            using (Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Network"))
            {
                // The result is the number of mapped-drive subkeys, not a 0/1 flag; two mapped
                // drives return 2.
                return reg == null ? 0 : reg.SubKeyCount;
            }
        }

        public int IsNetworkDrive(char letter)
        {
            // Matches the letter case-insensitively as a substring of each subkey name under
            // HKCU\Network. It returns 1 on the first hit and 0 if the key is missing or nothing
            // matches.
            using (Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Network"))
            {
                if (reg == null)
                {
                    return 0;
                }
                string[] subKeyNames = reg.GetSubKeyNames();
                foreach (string sub in subKeyNames)
                {
                    string temp = string.Format("{0}", letter).ToLower();
                    if (sub.ToLower().Contains(temp))
                    {
                        return 1;
                    }
                }
            }
            return 0;
        }

        public void GetNVRLanguage(out int size, out byte[] language)
        {
            // The terminating zero is appended to the string before encoding, so size includes it;
            // an empty value still yields a one-byte array.
            language = System.Text.Encoding.Default.GetBytes(NiwLib.NiwInfo.NiwInfoManager.IniReadValue
                            (NiwLib.NiwInfo.NiwInfoManager.CommonSession, "Language") + "\0");
            size = language.Length;
        }

        public void SetNVRLanguage(string language)
        {
            // Writes the Language key in the same common section that GetNVRLanguage reads.
            NiwLib.NiwInfo.NiwInfoManager.IniWriteValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "Language", language);
        }
        
        public int GetToolRestartPeriod() {
            // Int32.Parse throws if the INI value is not a valid integer, and the exception
            // propagates to the COM caller.
            return Int32.Parse(NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.SetupToolSession, "RestartPeriod"));
        }

        public int GetNVRMasterPort()
        {
            // Parsed with Int32.Parse like the other numeric INI getters, so a non-numeric value
            // throws to the caller.
            return Int32.Parse(NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "MasterPort"));
        }

        public int GetNVRTcpUserMaxCount()
        {
            // Read from the common section and parsed with Int32.Parse, with the same failure
            // behavior.
            return Int32.Parse(NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "TcpUserMaxCount"));
        }

        public int GetNVRMulUserMaxCount()
        {
            // Reads the key MulUseMaxCount from the common section, parsed like the other counts.
            return Int32.Parse(NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "MulUseMaxCount"));
        }

        public void GetNVRExecutePath(out int size, out byte[] path)
        {
            // Unlike the language and model getters, no terminating zero byte is added, so size is
            // exactly the encoded path length.
            path = System.Text.Encoding.Default.GetBytes(NiwLib.NiwInfo.NiwInfoManager.Path);
            size = path.Length;
        }
        
        public void GetNVRModelName(out int size, out byte[] modelname)
        {
            byte[] model = System.Text.Encoding.Default.GetBytes(NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "Model"));
            // The output is one byte longer than the encoded model name, and that last byte stays
            // zero; size counts it, so a 5-byte name gives size 6.
            modelname = new byte[model.Length + 1];		 // last char should be NULL
            Array.Clear(modelname, 0, modelname.Length); 
            Array.Copy(model, modelname, model.Length);
            size = modelname.Length;
        }
        
        public int IsUSB(string letter)
        {
            // Returns 1 only when letter is a single character, the drive reports Removable, and
            // WMI lists that letter among logical disks on USB-interface disk drives; anything
            // else returns 0.
            if (letter.Length != 1)
            {
                return 0;
            }

            List<char> letterList = new List<char>();

            // The WMI walk goes from disk drive to partition to logical disk, keeping the
            // upper-cased first character of each logical disk Name.
            using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
            {
                foreach (ManagementObject drive in search.Get())
                {
                    foreach (ManagementObject partition in drive.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject disk in partition.GetRelated("Win32_LogicalDisk"))
                        {
                            letterList.Add(disk["Name"].ToString().ToUpper()[0]);
                        }
                    }
                }

                // DriveInfo accepts a bare letter; a non-letter character makes it throw
                // ArgumentException, which is not caught here. The letter is upper-cased before
                // the list lookup, so e and E behave the same.
                var dInfo = new System.IO.DriveInfo(letter);
                if (dInfo.DriveType.Equals(System.IO.DriveType.Removable) && letterList.Contains(letter.ToUpper()[0]))
                {
                    return 1;
                }
            }
            return 0;
        }

        public int IsDVD(string letter)
        {
            // Only the DriveInfo type is checked, with no WMI lookup.
            if (letter.Length != 1)
            {
                return 0;
            }

            var dInfo = new System.IO.DriveInfo(letter);
            if (dInfo.DriveType.Equals(System.IO.DriveType.CDRom))
            {
                return 1;
            }
            return 0;
        }

        public int IsExternalHDD(string letter)
        {
            // Builds the same USB letter list as IsUSB, but requires DriveType Fixed instead of
            // Removable, so a given USB letter can satisfy at most one of IsUSB and IsExternalHDD.
            if (letter.Length != 1)
            {
                return 0;
            }

            List<char> letterList = new List<char>();
            using (ManagementObjectSearcher search = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'"))
            {
                foreach (ManagementObject drive in search.Get())
                {
                    foreach (ManagementObject partition in drive.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject disk in partition.GetRelated("Win32_LogicalDisk"))
                        {
                            letterList.Add(disk["Name"].ToString().ToUpper()[0]);
                        }
                    }
                }

                var dInfo = new System.IO.DriveInfo(letter);
                if (dInfo.DriveType.Equals(System.IO.DriveType.Fixed) && letterList.Contains(letter.ToUpper()[0]))
                {
                    return 1;
                }
            }
            return 0;
        }

        public int IsNetwork(string letter)
        {
            // Unlike IsNetworkDrive, which searches HKCU\Network, this asks DriveInfo for the
            // drive's current type.
            if (letter.Length != 1)
            {
                return 0;
            }

            var dInfo = new System.IO.DriveInfo(letter);
            if (dInfo.DriveType.Equals(System.IO.DriveType.Network))
            {
                return 1;
            }
            return 0;
        }
    }
}

#pragma warning disable 0618

using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

using DataMan.Diagnostics;
using DataMan.EventArgs;
using DataMan.Enumerations;
using DataMan.Information;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.InterfaceParams;

namespace DataMan
{
    [ComVisible(true)]
    public sealed partial class DataMan
    {
        private const int MAX_TILE_COUNT            = 160;
        
        private System.Collections.Generic.List<ServerGroup> _serverGroupList          = new System.Collections.Generic.List<ServerGroup>();
        
        private Utility.AutoSearchMasterServer AutoSearchMaster = new Utility.AutoSearchMasterServer();

        #region component DataMan
        public delegate void    DeviceEventSink(int serverGroupID, uint serverID, EventArgs.DeviceEventArgs e);
        public delegate int     VideoEventSink(uint medaiID, VideoStream videoStream);
        public delegate int     AudioEventSink(uint medaiID, AudioStream audioStream);

        public event DeviceEventSink Event;      // Event raised when occurred event.
        public event DeviceEventSink Response;   // EventArgs raised when request command.
        public event VideoEventSink Video;
        public event AudioEventSink Audio;
        #endregion

        private Tile[] _tileList        = new Tile[MAX_TILE_COUNT];

        public DataMan()
        {
            String msg;
            msg = String.Format("DataMan Silverlight Loading {0}.{1}", DataManInfo.com_majorversion, DataManInfo.com_minorversion);
            SolralixDebug.WriteLine(msg);

            AutoSearchMaster.Event += new DeviceEventSink(OnEvent);
            AutoSearchMaster.DoWork();

            for (int i = 0; i < MAX_TILE_COUNT; ++i)
                _tileList[i] = new Tile(i);
        }

        public void OnEvent(int serverGroupID, uint serverID, EventArgs.DeviceEventArgs e)
        {
            ServerGroup serverGroup;

            if (Event == null)
                return;

            switch (e.EventCode)
            {
                case EventCode.StorageServerReconnectStart:
                    {
                        foreach (Tile tile in _tileList)
                        {
                            if (tile.ServerGroupID == serverGroupID &&
                                tile.ServerID == serverID)
                                RequestMediaClose(tile.TileID, Seq.Increment());
                        }
                    }
                    break;
                case EventCode.StorageServerReconnectSuccess:
                    {
                        serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
                        if (serverGroup == null)
                            return;

                        foreach (Tile tile in _tileList)
                        {
                            if (tile.ServerGroupID == serverGroupID &&
                                tile.ServerID == serverID &&
                                tile.MediaID == 0)
                            {
                                UInt32 mediaID = (serverGroup.StorageControlSessionID << 16) + (ushort)tile.TileID;
                                tile.MediaID = mediaID;
                            }
                        }
                    }
                    break;
                case EventCode.ObjectEvent:
                    {
                        System.Collections.Generic.List<VNP_BASE_UNIT> objList = e.Data as System.Collections.Generic.List<VNP_BASE_UNIT>;

                        foreach (VNP_BASE_UNIT item in objList)
                        {
                            if (item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA)
                            {
                                if (((item.status & (ushort)VNPE_DEVICE_STATUS.VNP_OSTATUS_ACTIVATE) == 0) ||
                                    ((item.status & (ushort)VNPE_DEVICE_STATUS.VNP_OSTATUS_NOVIDEO) != 0) ||
                                    ((item.status & (ushort)VNPE_DEVICE_STATUS.VNP_OSTATUS_MASTER_DELETE) != 0))
                                {
                                    foreach (Tile tile in _tileList)
                                    {
                                        if (tile != null && tile.CameraID == item.uid)
                                        {
                                            RequestMediaClose(tile.TileID, Seq.Increment());
                                        }
                                    }
                                }
                            }
                        }

                        BeginFireDeviceEvent(Event, serverGroupID, serverID, e);
                    }
                    break;
                default:
                    {
                        BeginFireDeviceEvent(Event, serverGroupID, serverID, e);
                    }
                    break;
            }
        }
        public void OnResponse(int serverGroupID, uint serverID, EventArgs.DeviceEventArgs e)
        {
            if (Response == null)
                return;

            switch (e.ResponseCode)
            {
                case ResponseCode.Connect_Failed:
                case ResponseCode.Authenticate_Failed:
                    {
                        foreach (Tile tile in _tileList)
                        {
                            if (tile.ServerGroupID == serverGroupID)
                                RequestMediaClose(tile.TileID, Seq.Increment());
                        }
                        BeginFireDeviceEvent(Response, serverGroupID, serverID, e);
                    }
                    break;
                case ResponseCode.MediaOpen_OK:
                case ResponseCode.MediaOpen_Failed:
                    {
                        MediaItem item = e.Data as MediaItem;
                        Tile tile = _tileList[item._tileID];
                        if (tile != null)
                        {
                            if (item._multicastMediaID != 0)
                            {
                                tile.MulticastMediaID = item._multicastMediaID;
                                tile.MulticastAddress = item._multicastAddress;
                                tile.MulticastPort = item._multicastPort;
                            }
                            item._tileID        = tile.TileID;
                            item._serverGroupID = tile.ServerGroupID;
                            item._cameraID      = tile.CameraID;

                            BeginFireDeviceEvent(Response, serverGroupID, serverID, e);
                        }
                        else
                            BeginFireDeviceEvent(Response, serverGroupID, serverID, e);
                    }
                    break;
                default:
                    {
                        BeginFireDeviceEvent(Response, serverGroupID, serverID, e);
                    }
                    break;
            }
        }
        public int OnVideo(int serverGroupID, uint serverID, EventArgs.MediaEventArgs e)
        {
            VideoStream videoStream = e.MediaStream as VideoStream;            
            Tile tile               = _tileList[(byte)videoStream.MediaID];
            uint targetMediaID      = (tile.MulticastMediaID == 0) ? tile.MediaID : tile.MulticastMediaID;
                        
            if (targetMediaID == videoStream.MediaID)
            {                
                tile.FrameWidth     = videoStream.FrameWidth;
                tile.FrameHeight    = videoStream.FrameHeight;
                tile.VideoFormat    = videoStream.VideoFormat;
                tile.AddVideoStream(videoStream);
                return 1;
            }
            else
                return -1;
        }

        public int OnAudio(int serverGroupID, uint serverID, EventArgs.MediaEventArgs e)
        {
            AudioStream audioStream = e.MediaStream as AudioStream;
            Tile tile               = _tileList[(byte)audioStream.MediaID];
            uint targetMediaID      = (tile.MulticastMediaID == 0) ? tile.MediaID : tile.MulticastMediaID;
                        
            if (targetMediaID == audioStream.MediaID)
            {                
                tile.AddAudioStream(audioStream);
                
                return 1;
            }
            else
                return -1;
        }

        // one thread raises the events one at a time, in order, as Silverlight's one UI dispatcher did
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> _eventQueue = new System.Collections.Concurrent.BlockingCollection<Action>();

        static DataMan()
        {
            new System.Threading.Thread(() => { foreach (Action fire in _eventQueue.GetConsumingEnumerable()) fire(); }) { IsBackground = true }.Start();
        }

        private void BeginFireDeviceEvent(DeviceEventSink dels, int serverGroupID, uint serverID, EventArgs.DeviceEventArgs e)
        {
            try
            {
                _eventQueue.Add(() => dels(serverGroupID, serverID, e));
            }
            catch (Exception ex)
            {
                SolralixDebug.WriteLine(String.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
            }
        }

        private XMLHelper GetXMLHelper(ServerGroup serverGroup, Object obj, byte subType)
        {
            XMLHelper helper = null;

            switch ((VNPE_SUB_COMMAND_ID)subType)
            {
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_RECORD:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_NETWORK:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DDNS:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_SOUND:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_SETTING:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_LOG:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_COMMON:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP:
                    {
                        if (obj is VNP_NVR)
                        {
                            VNP_NVR nvr = obj as VNP_NVR;

                            switch ((VNPE_SUB_COMMAND_ID)subType)
                            {
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_REGISTER:
                                    {
                                        helper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    }
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE:
                                    {
                                        helper = XMLHelperEx.ObjToXml(nvr, "NVR");

                                        UInt32[] activateCameraUID = nvr.camera_activate;

                                        for (int index = 0; index < activateCameraUID.Length; ++index)
                                        {
                                            helper.BeginNode("ACTIVATE_CAMERA");
                                            helper.SetAttribute("index", index);
                                            helper.SetAttribute("uid", activateCameraUID[index]);
                                            helper.EndNode();
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            VNP_NVR nvr = serverGroup.GetObject(9) as VNP_NVR;
                            switch ((VNPE_SUB_COMMAND_ID)subType)
                            {
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_SETTING:
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_LOG:
                                    VNP_SYSTEM_SETTING systemSetting = obj as VNP_SYSTEM_SETTING;

                                    helper              = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    helper.BeginNode("SYSTEM_SETTING", systemSetting);

                                    Int32 i             = 0;
                                    Int32 arrayIndex    = 0;
                                    while (i < 10)
                                    {
                                        Byte[] ipAddr   = new Byte[129];
                                        Array.Copy(systemSetting.allowed_ip, arrayIndex, ipAddr, 0, ipAddr.Length);
                                        String strIP    = ObjectByteArrayConverter.ByteArrayToString(ipAddr);
                                        if (strIP.Length <= 0)
                                            break;

                                        helper.BeginNode("ALLOWED_IP");
                                        helper.SetAttribute("allowed_ip", strIP);
                                        helper.EndNode();

                                        arrayIndex += 129;
                                        ++i;
                                    }
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_RECORD:
                                    helper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    helper.BeginNode("RECORD_INFO", obj);
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_NETWORK:
                                    helper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    helper.BeginNode("NETWORK_INFO", obj);
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DDNS:
                                    helper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    helper.BeginNode("DDNS_INFO", obj);
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_COMMON:
                                    helper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    helper.BeginNode("BACKUP_COMMON", obj);
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_SOUND:
                                    helper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    helper.BeginNode("EVENT_SOUND", obj);
                                    break;
                                case VNPE_SUB_COMMAND_ID.CMD_SUB_SYSTEM_NTP:
                                    helper = XMLHelperEx.ObjToXml(nvr, "NVR");
                                    helper.BeginNode("NTP", obj);
                                    break;
                            }
                        }
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE_REGISTER:
                    helper = XMLHelperEx.ObjToXml(obj, "DEVICE");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA:
                    helper = XMLHelperEx.ObjToXml(obj, "CAMERA");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_AV:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_REC_EVENT:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_SCHEDULE:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_EVENT:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_RECORD:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_DISK:
                    {
                        if (obj is System.Collections.Generic.List<VNP_BASE_UNIT>)
                        {
                            System.Collections.Generic.List<VNP_BASE_UNIT> objList = obj as System.Collections.Generic.List<VNP_BASE_UNIT>;

                            // CAMERA_LIST > CAMERA - ALARM
                            System.Collections.Generic.List<VNP_BASE_UNIT> camList = ObjectByteArrayConverter.FindAll(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA; });

                            helper = new XMLHelper("CAMERA_LIST");
                            foreach (VNP_BASE_UNIT camera in camList)
                            {
                                helper.BeginNode("CAMERA", camera);
                                System.Collections.Generic.List<VNP_BASE_UNIT> lst = ObjectByteArrayConverter.FindAll(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_ALARM_IN && camera.uid == item.parent_l_uid; });
                                foreach (VNP_BASE_UNIT alarm in lst)
                                {
                                    helper.BeginNode("ALARM", alarm);
                                    helper.EndNode();
                                }
                                helper.EndNode();
                            }
                        }
                        else
                        {
                            helper = new XMLHelper("CAMERA_LIST");
                            helper.BeginNode("CAMERA", obj);
                        }
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_VIDEO_INFO:
                    {
                        helper = new XMLHelper("VIDEO_INFO");
                        helper.BeginNode("VIDEO_SETTING", obj);
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EVENT_ALARM_PRESET:
                    {
                        helper = new XMLHelper("ALARM_PRESET");
                        helper.BeginNode("ALARM_IN", obj);
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC:
                    helper = XMLHelperEx.ObjToXml(obj, "DISK_INFO");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE:
                    if (obj is System.Collections.Generic.List<VNP_BASE_UNIT>)
                    {
                        System.Collections.Generic.List<VNP_BASE_UNIT> objList = obj as System.Collections.Generic.List<VNP_BASE_UNIT>;
                        VNP_BASE_UNIT schedule                                  = ObjectByteArrayConverter.Find(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE; });
                        System.Collections.Generic.List<VNP_BASE_UNIT> lineList = ObjectByteArrayConverter.FindAll(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE_LINE; });

                        helper = XMLHelperEx.ObjToXml(schedule, "SCHEDULE");
                        foreach (VNP_BASE_UNIT line in lineList)
                        {
                            helper.BeginNode("SCHEDULE_LINE", line);
                            helper.EndNode();
                        }
                    }
                    else
                    {
                        helper = XMLHelperEx.ObjToXml(obj, "SCHEDULE");
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_HOLIDAY:
                    helper = XMLHelperEx.ObjToXml(obj, "HOLIDAY");
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL:
                    {
                        if (obj is System.Collections.Generic.List<VNP_BASE_UNIT>)
                        {
                            System.Collections.Generic.List<VNP_BASE_UNIT> objList = obj as System.Collections.Generic.List<VNP_BASE_UNIT>;
                            VNP_BASE_UNIT email                                    = ObjectByteArrayConverter.Find(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL; });
                            System.Collections.Generic.List<VNP_BASE_UNIT> recvList = ObjectByteArrayConverter.FindAll(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER; });
                            System.Collections.Generic.List<VNP_BASE_UNIT> ccList   = ObjectByteArrayConverter.FindAll(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CC; });
                            System.Collections.Generic.List<VNP_BASE_UNIT> camList  = ObjectByteArrayConverter.FindAll(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA; });

                            helper = XMLHelperEx.ObjToXml(email, "EMAIL");
                            foreach (VNP_BASE_UNIT recv in recvList)
                            {
                                helper.BeginNode("RECEIVER", recv);
                                helper.EndNode();
                            }

                            foreach (VNP_BASE_UNIT cc in ccList)
                            {
                                helper.BeginNode("CC", cc);
                                helper.EndNode();
                            }

                            foreach (VNP_BASE_UNIT camItem in camList)
                            {
                                VNP_BASE_UNIT camera = camItem;

                                helper.BeginNode("CAMERA", camera);
                                System.Collections.Generic.List<VNP_BASE_UNIT> lst = ObjectByteArrayConverter.FindAll(objList, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA_ALRAM && (item as VNP_EMAIL_CAMERA_ALARM).parent_l_uid == (camera as VNP_EMAIL_CAMERA).camera_uid; });
                                
                                foreach (VNP_BASE_UNIT alarm in lst)
                                {
                                    helper.BeginNode("ALARM", alarm);
                                    helper.EndNode();
                                }
                                helper.EndNode();
                            }
                        }
                        else
                        {
                            helper = XMLHelperEx.ObjToXml(obj, "EMAIL");
                        }
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_BACKUP_SCHEDULE:
                    {
                        VNP_BACKUP_SCHEDULE backupSchedule = obj as VNP_BACKUP_SCHEDULE;

                        helper = XMLHelperEx.ObjToXml(obj, "BACKUP_SCHEDULE");
                        foreach (uint cameraID in backupSchedule.cam_uid)
                        {
                            helper.BeginNode("CAMERA");
                            helper.SetAttribute("uid", cameraID);
                            helper.EndNode();
                        }
                    }
                    break;
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP:
                case VNPE_SUB_COMMAND_ID.CMD_SUB_USER:
                    helper = XMLHelperEx.ObjToXml(obj, "USER_GROUP");
                    break;
            }

            return helper;
        }
    }
}

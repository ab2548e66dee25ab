using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows;

using DataMan.Diagnostics;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using DataMan.Utility;
using DataMan.Information;
using DataMan.InterfaceParams;

namespace DataMan
{
    public sealed partial class DataMan
    {
        #region Seqeucne Dispenser system
        public UInt16 Sequence
        {
            get { return Seq.Increment(); }
        }
        #endregion

        #region Bitrate
        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllRecvBitrate(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                return serverGroup.RecvBitrateList;
            }

            return new System.Collections.Generic.List<VNP_BASE_UNIT>();
        }
        #endregion

        #region VNP_BASE_UNIT
        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllObjects(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllObjects();
            else
                return new System.Collections.Generic.List<VNP_BASE_UNIT>();
        }

        public String GetVersion(int serverGroupID) 
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetVersion();
            else
                return null;
        }

        public VNP_BASE_UNIT GetObject(int serverGroupID, uint objectID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetObject(objectID);
            else
                return null;
        }

        public VNP_BASE_UNIT GetObject(int serverGroupID, uint objectID, byte type, byte subType)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetObject(objectID, type, subType);
            else
                return null;
        }
        
        public VNP_BASE_UNIT GetObject(int serverGroupID, Byte[] objectID2)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetObject(objectID2);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllStorageServers(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllStorageServers();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllDevices(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllDevices();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllCameras(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllCameras();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllCameras(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllCameras(deviceID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllVideos(int serverGroupID, uint cameraID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllVideos(cameraID);
            else
                return null;
        }

        public VNP_BASE_UNIT GetNtpServer(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetNtpServer();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllAlarmIns(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllAlarmIns(deviceID);
            else
                return null;
        }

        public System.Collections.Generic.List<UInt32> GetAllAuthCamera(int serverGroupID, UInt32 userGroupUID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllAuthCamera(userGroupUID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllAlarmIns(int serverGroupID, uint cameraID, byte type)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllAlarmIns(cameraID, type);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllAlarmIns(int serverGroupID, uint cameraID, uint emailID, byte type)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllAlarmIns(cameraID, emailID, type);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllAlarmOuts(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllAlarmOuts();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllLayouts(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllLayouts();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllSchedules(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllSchedules();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllScheduleLines(int serverGroupID, UInt32 scheduleID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllScheduleLines(scheduleID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(int serverGroupID, UInt32 scheduleID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllScheduleRemoteBackupLines(scheduleID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllHolidays(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllHolidays();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllEmails(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllEmails();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllEmailReceivers(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllEmailReceivers(emailID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllEmailCCs(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllEmailCCs(emailID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllEmailCameras(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllEmailCameras(emailID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllEmailCameraAlrams(int serverGroupID, uint emailID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllEmailCameraAlrams(emailID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllBackupCommon(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllBackupCommon();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllBackupSchedules(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllBackupSchedules();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllBackupRemotes(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllBackupRemotes();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllUserGroups(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllUserGroups();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllUsers(int serverGroupID, UInt32 userGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllUsers(userGroupID);
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllDiskInfos(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllDiskInfos();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllIpFilters(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllIpFilters();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllDeviceSps(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllDeviceSps();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllVendors(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllVendors();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllEventSounds(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllEventSounds();
            else
                return null;
        }

        public System.Collections.Generic.List<VNP_BASE_UNIT> GetAllEventSoundFiles(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetAllEventSoundFiles();
            else
                return null;
        }
        #endregion

        #region Etc
        public VNP_VIDEO_INFO GetVideoInfo(int serverGroupID, uint cameraID, VideoSource source)
        {
            if (cameraID == 0)
                return null;

            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetVideoInfo(cameraID, source);
            else
                return null;
        }
        
        public System.Collections.Generic.List<VNP_CODEC_INFO> GetCodecType(int serverGroupID, uint cameraUid)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                return serverGroup.GetCodecType(cameraUid);
            else
                return null;
        }
        
        public int GetTileID(uint mid)
        {
            int tileID = (int)(mid & 0x00003F);

            return tileID;
        }

        public int GetTileID(int serverGroupID, uint cameraID)
        {
            Tile tile = _tileList.FirstOrDefault(obj => obj.ServerGroupID == serverGroupID && obj.CameraID == cameraID);
            if (tile != null)
                return tile.TileID;

            return -1;
        }

        public int GetAvailableTileID()
        {
            System.Collections.Generic.List<Tile> lst = _tileList.Where(obj => obj.CameraID == 0).ToList();

            if (lst.Count > 0)
                return lst[0].TileID;

            return -1;
        }

        public MediaItem GetMediaItem(int tileID)
        {
            Tile tile = _tileList[tileID];
            if (tile != null)
            {
                MediaItem item = new MediaItem();

                item._tileID            = tile.TileID;
                item._serverGroupID     = tile.ServerGroupID;
                item._cameraID          = tile.CameraID;
                item._mediaType         = tile.MediaType;
                item._frameWidth        = tile.FrameWidth;
                item._frameHeight       = tile.FrameHeight;
                item._videoFormat       = tile.VideoFormat;

                return item;
            }

            return null;
        }

        public Tile GetTile(int tileID)
        {
            return _tileList[tileID];
        }

        public Byte[] GetNextVideoFrame(int tileID, out int timezone, out byte daylight)
        {
            timezone = 0;
            daylight = 0;

            if (tileID < 0) return null;

            Tile tile = _tileList[tileID];

            if (tile != null)
            {
                Byte[] videoFrame = tile.GetNextVideoFrame();
                if (videoFrame == null)
                {
                    ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == tile.ServerGroupID);
                    if (serverGroup != null)
                        serverGroup.BeginReceiveSearchBackup(tile.ServerID);
                }
                return videoFrame;
            }

            timezone = 0;
            daylight = 0;
            return null;
        }

        public Byte[] GetNextAudioFrame(int tileID, out int timezone, out byte daylight)
        {
            timezone = 0;
            daylight = 0;

            if (tileID < 0) return null;

            Tile tile = _tileList[tileID];

            if (tile != null)
            {
                return tile.GetNextAudioFrame();
            }

            timezone = 0;
            daylight = 0;
            return null;
        }

        public void GetTimezoneInfo(int serverGroupID, uint objectID, ref VNP_RES_TIMEZONE_INFO timeZoneInfo)
        {
        }

        public void GetPreset(int serverGroupID, uint cameraID, out int count, out int[] presetList)
        {
            count = 0;
            presetList = null;

            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                presetList = serverGroup.GetPreset(cameraID).ToArray();
                count = presetList.Length;
            }
        }

        public int GetTileIDByXnsMID(uint xnsID)
        {
            foreach (Tile tile in _tileList)
            {
                if (tile.XnsMediaID == xnsID)
                    return tile.TileID;
            }

            return -1;
        }
        #endregion

        #region Request Get Command
        public void RequestObjectList(int serverGroupID, UInt16 seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_GET_OBJECT, VNPE_SUB_COMMAND_ID.CMD_SUB_ALL_OBJ_LIST, seq);
        }
        
        public void RequestDiskInfoList(int serverGroupID, uint serverID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_NVR nvr     = GetObject(serverGroupID, serverID) as VNP_NVR;
                XMLHelper msg   = new XMLHelper("RequestDiskInfoList");
                msg.SetAttribute("uid", nvr.uid);
                msg.SetAttribute("type", (Int16)nvr.type);

                Byte[] buff     = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_GET_OBJECT, VNPE_SUB_COMMAND_ID.CMD_SUB_NVR_DISK_ALLOC, buff, Seq.Increment());
            }
        }
        
        public void RequestRecAbleInfoList(int serverGroupID, uint serverID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_NVR nvr     = GetObject(serverGroupID, serverID) as VNP_NVR;
                XMLHelper msg   = new XMLHelper("CAMERA_REC_EXP_HOUR_INFO_LIST");
                msg.SetAttribute("uid", nvr.uid);
                msg.SetAttribute("type", (Int16)nvr.type);

                Byte[] buff     = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_GET_OBJECT, VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_REC_EXP_HOUR, buff, Seq.Increment());
            }
        }
        #endregion

        #region Request Auto Scan & Connect
        public void RequestStorageServerAutoScan(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_AUTO_SCAN, VNPE_SUB_COMMAND_ID.CMD_SUB_NVR, Seq.Increment());
        }

        public void RequestMasterServerAutoScan(Int32 nScanDuration)
        {

        }

        public void RequestDeviceAutoScan(int serverGroupID, int duration)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("DEVICE_SCAN");
                msg.SetAttribute("scan_waittime", duration);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_AUTO_SCAN, VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE, buff, Seq.Increment());
            }
        }

        public void RequestDeviceIpInstall(int serverGroupID, VNP_DEVICE_IPINSTALL deviceIpInstall)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("DEVICE_IP_INSTALL");
                msg.SetAttribute("vendor_name",     ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.vendor_name));
                msg.SetAttribute("model_name",      ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.model_name));
                msg.SetAttribute("device_name",     ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.device_name));
                msg.SetAttribute("mac_addr",        ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.mac_addr));
                msg.SetAttribute("ip_addr",         ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.ip_addr));
                msg.SetAttribute("subnet_addr",     ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.subnet_addr));
                msg.SetAttribute("gateway_addr",    ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.gateway_addr));
                msg.SetAttribute("port",            deviceIpInstall.port);
                msg.SetAttribute("http_port",       deviceIpInstall.http_port);
                msg.SetAttribute("password",        Encrypt.EncryptString(ObjectByteArrayConverter.ByteArrayToString(deviceIpInstall.password)));

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_IP_INSTALL, VNPE_SUB_COMMAND_ID.CMD_SUB_DEVICE, buff, Seq.Increment());
            }
        }

        public void RequestSystemInitialization(int serverGroupID, int items)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestSystemInitialization(items);

                XMLHelper msg = new XMLHelper("RequestSystemInitialization");
                msg.SetAttribute("initialize_item", items);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_SYSTEM_INIT, VNPE_SUB_COMMAND_ID.CMD_SUB_NVR, buff, Seq.Increment());
            }
        }

        public void RequestNtpServerStart(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_NTP_SERVER_START, Seq.Increment());
            }
        }

        public void RequestNtpServerStop(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_NTP_SERVER_STOP, Seq.Increment());
            }
        }

        public void RequestLogSearch(int serverGroupID, uint serverID, int startTime, int endTime, int items)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("SYSTEM_LOG");
                msg.SetAttribute("storage_uid",     serverID);
                msg.SetAttribute("start_time",      startTime);
                msg.SetAttribute("end_time",        endTime);
                msg.SetAttribute("log_filter",      items);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_LOG_SEARCH, VNPE_SUB_COMMAND_ID.CMD_SUB_NVR, buff, Seq.Increment());
            } 
        }

        public void RequestDeleteLogSearchResults(int serverGroupID, uint serverID, int startTime, int endTime, int items)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("DeleteLogSearchResults");
                msg.SetAttribute("storage_uid",     serverID);
                msg.SetAttribute("start_time",      startTime);
                msg.SetAttribute("end_time",        endTime);
                msg.SetAttribute("log_filter",      items);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_LOG_DELETE, VNPE_SUB_COMMAND_ID.CMD_SUB_NVR, buff, Seq.Increment());
            }
        }
        
        public void RequestCreateObject<T>(int serverGroupID, T obj, Byte subType)
        { 
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper helper = GetXMLHelper(serverGroup, obj, subType);
                
                Byte[] buff = helper.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_ADD_OBJECT, (VNPE_SUB_COMMAND_ID)subType, buff, Seq.Increment());
            }
        }

        public void RequestDeleteObject(int serverGroupID, VNP_BASE_UNIT obj, Byte subType)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("DeleteObject");
                msg.SetAttribute("uid", obj.uid);
                msg.SetAttribute("type", (Int16)obj.type);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_DELETE_OBJECT, (VNPE_SUB_COMMAND_ID)subType, buff, Seq.Increment());
            }
        }
        
        public void RequestChangeUserGroup(int serverGroupID, VNP_USER user, System.Collections.Generic.List<uint> authCamera)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("USER");
                msg.SetAttribute("uid",                     user.uid);
                msg.SetAttribute("type",                    (Int16)user.type);
                msg.SetAttribute("name",                    ObjectByteArrayConverter.ByteArrayToString(user.name));
                msg.SetAttribute("description",             ObjectByteArrayConverter.ByteArrayToString(user.description));
                msg.SetAttribute("depth_l",                 (Int16)user.depth_l);
                msg.SetAttribute("parent_l_uid",            user.parent_l_uid);
                msg.SetAttribute("password",                Encrypt.EncryptString(ObjectByteArrayConverter.ByteArrayToString(user.password)));
                msg.SetAttribute("phone",                   user.phone);
                msg.SetAttribute("email",                   user.email);
                msg.SetAttribute("func_permission",         user.func_permission);

                msg.SetAttribute("auth_cam_count", authCamera.Count);
                foreach (uint item in authCamera)
                {
                    msg.BeginNode("CAMERA");
                    msg.SetAttribute("uid", item);
                    msg.EndNode();
                }

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_UPDATE_OBJECT, VNPE_SUB_COMMAND_ID.CMD_SUB_USERGROUP, buff, Seq.Increment());
            }
        }
        
       public void RequestCalculateManualBackupSize(int serverGroupID, uint[] cameraIDs, int startTime, int endTime, byte fileFormat)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("CalculateManualBackupSize");
                msg.SetAttribute("range_start_time",    startTime);
                msg.SetAttribute("range_end_time",      endTime);
                msg.SetAttribute("file_format",         (Int16)fileFormat);

                foreach (uint cameraID in cameraIDs)
                {
                    msg.BeginNode("CAMERA");
                    msg.SetAttribute("uid", cameraID);
                    msg.EndNode();
                }

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_BACKUP_CALCULATE, buff, Seq.Increment());
            }
        }

       public void RequestManualBackup(int serverGroupID, uint[] cameraIDs, int startTime, int endTime, byte device, byte[] filePath, byte fileFormat)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("BACKUP_MANUAL");
                msg.SetAttribute("range_start_time",    startTime);
                msg.SetAttribute("range_end_time",      endTime);
                msg.SetAttribute("file_format",         (Int16)fileFormat);
                msg.SetAttribute("device",              (Int16)device);
                msg.SetAttribute("path",                ObjectByteArrayConverter.ByteArrayToString(filePath));

                foreach (uint cameraID in cameraIDs)
                {
                    msg.BeginNode("CAMERA");
                    msg.SetAttribute("uid", cameraID);
                    msg.EndNode();
                }

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_BACKUP_MANUAL, buff, Seq.Increment());
            }
        }

       public void RequestCancelManualBackup(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_BACKUP_CANCEL, Seq.Increment());
            }
        }

        public void RequestDeleteRecordingFiles(int serverGroupID, VNP_DEVICE device)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("DeleteRecordingFiles");
                msg.SetAttribute("uid", device.uid);
                msg.SetAttribute("type", (Int16)device.type);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_DELETE_RECORD_DATA, buff, Seq.Increment());
            }
        }
        
        public void RequestAutoDiskDistribution(int serverGroupID, bool applyAll)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_AUTO_DISK_DIST, VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_DISK, Seq.Increment());
        }
        
       public void RequestDeviceConnection(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_DEVICE device = GetObject(serverGroupID, deviceID) as VNP_DEVICE;
                if (device == null)
                    return;

                device.reconnect = 1;

                XMLHelper buff = XMLHelperEx.ObjToXml(device, "DEVICE");

                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_DEVICE_CONNECT, buff.XmlToArray(), Seq.Increment());
            }
        }
        
        public void RequestDeviceReconnection(int serverGroupID, uint deviceID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_DEVICE device = GetObject(serverGroupID, deviceID) as VNP_DEVICE;
                if (device == null)
                    return;

                device.reconnect = 1;

                XMLHelper buff = XMLHelperEx.ObjToXml(device, "DEVICE");

                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_DEVICE_RECONNECT, buff.XmlToArray(), Seq.Increment());
            }
        }

        public void RequestTestEmail(int serverGroupID, System.Collections.Generic.List<VNP_BASE_UNIT> list)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_BASE_UNIT email                                     = ObjectByteArrayConverter.Find(list, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL; });
                System.Collections.Generic.List<VNP_BASE_UNIT> recvList = ObjectByteArrayConverter.FindAll(list, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_RECEIVER; });
                System.Collections.Generic.List<VNP_BASE_UNIT> ccList   = ObjectByteArrayConverter.FindAll(list, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CC; });
                System.Collections.Generic.List<VNP_BASE_UNIT> camList  = ObjectByteArrayConverter.FindAll(list, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA; });

                XMLHelper buff = XMLHelperEx.ObjToXml(email, "EMAIL");
                foreach (VNP_BASE_UNIT recv in recvList)
                {
                    buff.BeginNode("RECEIVER", recv);
                    buff.EndNode();
                }

                foreach (VNP_BASE_UNIT cc in ccList)
                {
                    buff.BeginNode("CC", cc);
                    buff.EndNode();
                }

                foreach (VNP_BASE_UNIT camera in camList)
                {
                    buff.BeginNode("CAMERA", camera);
                    System.Collections.Generic.List<VNP_BASE_UNIT> lst = ObjectByteArrayConverter.FindAll(list, delegate(VNP_BASE_UNIT item) { return item.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL_CAMERA_ALRAM && (item as VNP_EMAIL_CAMERA_ALARM).parent_l_uid == (camera as VNP_EMAIL_CAMERA).camera_uid; });

                    foreach (VNP_BASE_UNIT alarm in lst)
                    {
                        buff.BeginNode("ALARM", alarm);
                        buff.EndNode();
                    }
                    buff.EndNode();
                }                

                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_EMAIL_TEST, buff.XmlToArray(), Seq.Increment());
            }
        }

        public void RequestTestDDNS(int serverGroupID, VNP_DDNS_INFO DDNSInfo)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_NVR nvr = serverGroup.GetObject(9) as VNP_NVR;
                XMLHelper buff = XMLHelperEx.ObjToXml(nvr, "NVR");
                buff.BeginNode("DDNS_INFO", DDNSInfo);
                                
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_DDNS_TEST, buff.XmlToArray(), Seq.Increment());
            }
        }

        public void RequestGetTimeZoneInformation(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_GET_TIMEZONE_INFO, Seq.Increment());
            }
        }

        public void RequestGetSetupAuth(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_GET_SETUP_AUTH, Seq.Increment());
            }
        }

        public void RequestRetSetupAuth(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_RET_SETUP_AUTH, Seq.Increment());
            }
        }

        public void RequestGetABSSetupAuth(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_GET_ABS_SETUP_AUTH, Seq.Increment());
            }
        }
        
        public void RequestConfigImport(int serverGroupID, uint objectID, uint items, Byte[] filePath, FileStream stream)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_BASE_UNIT baseUnit = GetObject(serverGroupID, objectID);
                if (baseUnit != null)
                {
                    Stream inStream = stream;
                    Byte[] buff = new Byte[inStream.Length];
                    inStream.Read(buff, 0, buff.Length);

                    switch((VNPE_DEVICE_TYPE)baseUnit.type)
                    {
                        case VNPE_DEVICE_TYPE.VNP_OTYPE_NVR:
                            {
                                XMLHelper helper = new XMLHelper("RequestConfigImport");
                                helper.SetAttribute("type",         (Int16)baseUnit.type);                                
                                helper.SetAttribute("file_size",    inStream.Length);
                                helper.SetAttribute("item",         items);
                                helper.SetAttribute("file_name",    ObjectByteArrayConverter.ByteArrayToString(filePath));                                
                                
                                if (baseUnit.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR)
                                {
                                    VNP_NVR nvr         = baseUnit as VNP_NVR;
                                    if (nvr != null)
                                        helper.SetAttribute("oid", XMLHelperEx.oidString(nvr.oid));
                                }

                                Byte[] xmlData          = helper.XmlToArray();
                                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_CONFIG_IMPORT, VNPE_SUB_COMMAND_ID.CMD_SUB_NVR, xmlData, buff, Seq.Increment());
                            }
                            break;
                    }

                    inStream.Close();
                }
            }
        }

        public void RequestConfigExport(int serverGroupID, uint objectID, Byte[] filePath)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_BASE_UNIT baseUnit = GetObject(serverGroupID, objectID);
                if (baseUnit != null)
                {
                    if (baseUnit.type == (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_NVR)
                    {
                        XMLHelper helper = new XMLHelper("RequestConfigExport");
                        helper.SetAttribute("file_name", ObjectByteArrayConverter.ByteArrayToString(filePath));

                        Byte[] xmlData = helper.XmlToArray();
                        serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_CONFIG_EXPORT, VNPE_SUB_COMMAND_ID.CMD_SUB_NVR, xmlData, Seq.Increment());
                    }
                }
            }
        }
        #endregion
        
        #region UPDATE
        public void RequestChangeObject(int serverGroupID, Object obj, Byte subType)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper xmlHelper = GetXMLHelper(serverGroup, obj, subType);
                Byte[] buff = xmlHelper.XmlToArray();

                serverGroup.ActivateChangeObject(obj, subType);
                serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_UPDATE_OBJECT, (VNPE_SUB_COMMAND_ID)subType, xmlHelper.XmlToArray(), Sequence);
            }
        }

        public void RequestChangeVideoSettings(int serverGroupID, VNP_VIDEO_SETTING videoSetting, VideoSource videoSource)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                VNP_CAMERA camera = serverGroup.GetObject(videoSetting.uid) as VNP_CAMERA;
                if (camera != null)
                {
                    byte videoSourceID = 0;
                    switch (videoSource)
                    {
                        case VideoSource.Live:
                            videoSourceID = camera.live_video_source;
                            break;
                        case VideoSource.Live2:
                            videoSourceID = camera.live_video_source2;
                            break;
                        case VideoSource.Record:
                            videoSourceID = camera.record_video_source;
                            break;
                    }

                    System.Collections.Generic.List<VNP_BASE_UNIT> lst = serverGroup.GetAllVideos(camera.uid);
                    foreach (VNP_VIDEO item in lst)
                    {
                        if (item.oid[8] == videoSourceID)
                        {
                            videoSetting.uid = item.uid;
                            break;
                        }                        
                    }

                    XMLHelper buff = new XMLHelper("VIDEO_INFO");
                    buff.BeginNode("VIDEO_SETTING", videoSetting);
                    buff.EndNode();

                    Byte[] xmlData = buff.XmlToArray();
                    serverGroup.RequestMaster(VNPE_COMMAND_ID.CMD_UPDATE_OBJECT, VNPE_SUB_COMMAND_ID.CMD_SUB_VIDEO_INFO, xmlData, Sequence);
                }
            }
        }
        #endregion
        
        #region REQUEST Get Seuence
        public void RequestPTZMenuControl(int serverGroupID, uint cameraID, byte direction)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)direction);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_MENU, buff, Seq.Increment());
            }
        }

        public void RequestPTZControl(int serverGroupID, uint cameraID, byte direction, int speed)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)direction);
                msg.SetAttribute("value", speed);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ, buff, Seq.Increment());
            }
        }
        
        public void RequestPowerPTZ(int serverGroupID, uint cameraID, int x, int y, uint zoom)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("x", x);
                msg.SetAttribute("y", y);
                msg.SetAttribute("zoom", zoom);
                
                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_PWR, buff, Seq.Increment());
            }
        }
                
        public void RequestPreset(int serverGroupID, uint cameraID, byte action, int index, String name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)action);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", name);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PRESET, buff, seq);
            }
        }

        public void RequestAutoPan(int serverGroupID, uint cameraID, byte action, int index, String name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)action);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", name);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_AUTOPAN, buff, seq);
            }
        }

        public void RequestScan(int serverGroupID, uint cameraID, byte action, int index, String name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)action);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", name);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_SCAN, buff, seq);
            }
        }

        public void RequestPattern(int serverGroupID, uint cameraID, byte action, int index, String name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)action);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", name);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PATTERN, buff, seq);
            }
        }

        public void RequestPowerPTZ_AreaZoom(int serverGroupID, uint cameraID, int x1, int y1, int x2, int y2, int tw, int th, int fw, int fh)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("x1", x1);
                msg.SetAttribute("y1", y1);
                msg.SetAttribute("x2", x2);
                msg.SetAttribute("y2", y2);
                msg.SetAttribute("tile_width", tw);
                msg.SetAttribute("tile_height", th);
                msg.SetAttribute("frame_width", fw);
                msg.SetAttribute("frame_height", fh);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_AREA_ZOOM, buff, Seq.Increment());
            }
        }

        public void RequestPowerPTZ_Zoom1x(int serverGroupID, uint cameraID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_ZOOM_1x, buff, Seq.Increment());
            }
        }

        public void RequestSwing(int serverGroupID, uint cameraID, byte action, int index, String name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)action);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", name);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_SWING, buff, seq);
            }
        }

        public void RequestTour(int serverGroupID, uint cameraID, byte action, int index, String name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)action);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", name);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_TOUR, buff, seq);
            }
        }

        public void RequestPowerPTZ_AreaZoomABS(int serverGroupID, uint cameraID, int pan, int tilt, int zoom, int reserved)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("pan", pan);
                msg.SetAttribute("tilt", tilt);
                msg.SetAttribute("zoom", zoom);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_AREA_ZOOM_ABSOLUTE, buff, Seq.Increment());
            }
        }
        
        public void RequestAutoRun(int serverGroupID, uint cameraID, byte action, int index, String name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("command_sub", (Int16)action);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", name);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_AUTORUN, buff, seq);
            }
        }

        public int RequestMediaOpen(int tileID, int serverGroupID, uint cameraID, uint profile, int mediaType, int startTime, int endTime, int recordingIndex, int track_id, bool listen, int pause, ushort seq)
        {
            if (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_LIVE_VIDEO)
            {
                Tile tile = _tileList[tileID];
                if (tile == null)
                    _tileList[tileID] = tile = new Tile(tileID);

                if (tile.ServerGroupID == serverGroupID &&
                    tile.CameraID == cameraID)
                    return -2;

                if (tile.CameraID != 0)
                    RequestMediaClose(tileID, Seq.Increment());

                Tile zeroTile = _tileList[tileID];
                if (zeroTile.CameraID == cameraID && 
                    zeroTile.MediaType == mediaType)
                {
                    tile.ServerGroupID          = zeroTile.ServerGroupID;
                    tile.ServerID               = zeroTile.ServerID;
                    tile.CameraID               = zeroTile.CameraID;
                    tile.CameraID2              = zeroTile.CameraID2;
                    tile.MediaID                = zeroTile.MediaID;
                    tile.MediaType              = zeroTile.MediaType;
                    tile.StartTime              = zeroTile.StartTime;
                    tile.EndTime                = zeroTile.EndTime;
                    tile.RecordingIndex         = zeroTile.RecordingIndex;
                    tile.MulticastMediaID       = zeroTile.MulticastMediaID;
                    tile.MulticastAddress       = zeroTile.MulticastAddress;
                    tile.MulticastPort          = zeroTile.MulticastPort;
                    tile.Listen                 = listen;
                    tile.Seq                    = seq;
                    tile.Profile                = profile;
                    tile.TrackID                = track_id;

                    uint mediaID                = (tile.MulticastMediaID == 0) ? tile.MediaID : tile.MulticastMediaID;
                    if (mediaID != 0)
                    {
                        MediaItem mediaItem = new MediaItem();
                        mediaItem._tileID           = tile.TileID;
                        mediaItem._serverGroupID    = tile.ServerGroupID;
                        mediaItem._cameraID         = tile.CameraID;
                        mediaItem._mediaType        = tile.MediaType;

                        EventArgs.DeviceEventArgs e = new EventArgs.DeviceEventArgs();
                        e.Seq           = seq;
                        e.ResponseCode  = ResponseCode.MediaOpen_OK;
                        e.Data          = mediaItem;

                        BeginFireDeviceEvent(Response, tile.ServerGroupID, tile.ServerID, e);
                    }

                    return -1;
                }
                            
                ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
                if (serverGroup != null)
                {
                    VNP_CAMERA camera = serverGroup.GetObject(cameraID) as VNP_CAMERA;
                    if (camera != null)
                    {
                        uint mediaSessionID = (serverGroup.StorageControlSessionID << 16) + (ushort)tileID;

                        XMLHelper buff = new XMLHelper("CMD_MEDIA_REQUEST");
                        buff.SetAttribute("uid", camera.uid);
                        buff.SetAttribute("media_session_id", mediaSessionID);
                        buff.SetAttribute("parent_pid", camera.parent_p_uid);
                        buff.SetAttribute("mtype", (Int16)mediaType);
                        buff.SetAttribute("protocol", (Int16)((mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_LIVE_VIDEO) ? serverGroup.LiveMediaProtocol : serverGroup.SearchMediaProtocol));
                        buff.SetAttribute("cmd", (Int16)XNSE_MCMD.XMDE_MCMD_MEDIA_START);
                        buff.SetAttribute("profile_id", (Int16)(byte)profile);
                        buff.SetAttribute("time_start", startTime);
                        buff.SetAttribute("time_end", endTime);
                        buff.SetAttribute("record_id", (uint)recordingIndex);
                        buff.SetAttribute("track_id", track_id);
                        buff.SetAttribute("pause", pause);
                        
                        serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_MEDIA_REQUEST, buff.XmlToArray(), seq);
                        tile.ServerGroupID          = serverGroupID;
                        VNP_NVR nvr                 = serverGroup.GetNVR();
                        if (nvr != null)
                            tile.ServerID           = nvr.uid;
                        tile.CameraID               = cameraID;
                        tile.CameraID2              = camera.oid;
                        tile.MediaID                = mediaSessionID;
                        tile.MediaType              = mediaType;
                        tile.StartTime              = startTime;
                        tile.EndTime                = endTime;
                        tile.RecordingIndex         = recordingIndex;
                        tile.Listen                 = listen;
                        tile.Seq                    = seq;
                        tile.Profile                = profile;
                        tile.TrackID                = track_id;

                        return -1;
                    }
                    else
                        return 0;
                }
            }
            else if (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO || mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_XNS_LIVE_VIDEO)
            {
                Tile tile = _tileList[tileID];
                if (tile == null)
                    _tileList[tileID] = tile = new Tile(tileID);

                if (tile.CameraID != 0)
                    RequestMediaClose(tileID, Seq.Increment());

                ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
                if (serverGroup != null)
                {
                    VNP_CAMERA camera = serverGroup.GetObject(cameraID) as VNP_CAMERA;
                    if (camera != null)
                    {
                        uint mediaSessionID = (serverGroup.StorageControlSessionID << 16) + 0x8000 + (ushort)tileID;

                        XMLHelper buff = new XMLHelper("CMD_MEDIA_REQUEST");
                        buff.SetAttribute("uid", camera.uid);
                        buff.SetAttribute("media_session_id", mediaSessionID);
                        buff.SetAttribute("parent_pid", camera.parent_p_uid);
                        buff.SetAttribute("mtype", (Int16)mediaType);
                        buff.SetAttribute("protocol", (Int16)((mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_LIVE_VIDEO) ? serverGroup.LiveMediaProtocol : serverGroup.SearchMediaProtocol));
                        buff.SetAttribute("cmd", (Int16)XNSE_MCMD.XMDE_MCMD_MEDIA_START);
                        buff.SetAttribute("profile_id", (Int16)(byte)profile);
                        buff.SetAttribute("time_start", startTime);
                        buff.SetAttribute("time_end", endTime);
                        buff.SetAttribute("record_id", (uint)recordingIndex);
                        buff.SetAttribute("track_id", track_id);
                        buff.SetAttribute("pause", pause);

                        serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_MEDIA_REQUEST, buff.XmlToArray(), seq);
                        tile.ServerGroupID          = serverGroupID;
                        VNP_NVR nvr                 = serverGroup.GetContainingStorageServer(cameraID) as VNP_NVR;
                        if (nvr != null)
                            tile.ServerID           = nvr.uid;
                        tile.CameraID               = cameraID;
                        tile.CameraID2              = camera.oid;
                        tile.MediaID                = mediaSessionID;
                        tile.MediaType              = mediaType;
                        tile.StartTime              = startTime;
                        tile.EndTime                = endTime;
                        tile.RecordingIndex         = recordingIndex;
                        tile.Listen                 = listen;
                        tile.Seq                    = seq;
                        tile.Profile                = profile;

                        return -1;
                    }
                    else
                        return 0;
                }
            }

            return 0;
        }

        public int RequestMediaClose(int tileID, UInt16 seq)
        {
            if (tileID < 0) return (int)ClientResultCode.ERR_INVALID_PARAMS;

            Tile tile = _tileList[tileID];
            if (tile == null) return (int)ClientResultCode.ERR_INVALID_PARAMS;

            if (tile.CameraID == 0) return (int)ClientResultCode.ERR_INVALID_PARAMS;
            
            if (tile.MediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_LIVE_VIDEO)
            {
                Tile zeroTile = _tileList[tileID];
                if (zeroTile != tile &&
                    zeroTile.CameraID == tile.CameraID && 
                    zeroTile.MediaType == tile.MediaType)
                {
                    MediaItem mediaItem = new MediaItem();
                    mediaItem._tileID           = tile.TileID;
                    mediaItem._serverGroupID    = tile.ServerGroupID;
                    mediaItem._cameraID         = tile.CameraID;
                    mediaItem._mediaType        = tile.MediaType;

                    EventArgs.DeviceEventArgs e = new EventArgs.DeviceEventArgs();
                    e.Seq           = seq;
                    e.ResponseCode  = ResponseCode.MediaClose_OK;
                    e.Data          = mediaItem;

                    tile.Reset();
                    BeginFireDeviceEvent(Response, tile.ServerGroupID, tile.ServerID, e);

                    return -1;
                }                
            }

            {
                ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == tile.ServerGroupID);
                if (serverGroup != null)
                {
                    XMLHelper msg = new XMLHelper("CMD_MEDIA_REQUEST");
                    msg.SetAttribute("uid", tile.CameraID);
                    msg.SetAttribute("media_session_id", tile.MediaID);
                    msg.SetAttribute("mtype", (Int16)(byte)tile.MediaType);
                    msg.SetAttribute("cmd", (Int16)XNSE_MCMD.XMDE_MCMD_MEDIA_STOP);

                    Byte[] buff = msg.XmlToArray();

                    tile.Reset();
                    serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_MEDIA_REQUEST, buff, seq);

                    return -1;
                }
                else
                    return 0;
            }
        }
        
        public void RequestDaySearch(int serverGroupID, UInt32[] cameraIDs, int mediaType, int startTime, int endTime, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("SEARCH_CALENDAR");
                msg.SetAttribute("mode", (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO) ? (int)SearchMode.VIDEO : (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_XNS_PLAYBACK_VIDEO)? (int)SearchMode.ARCHIVE : (int)SearchMode.VIDEO);
                msg.SetAttribute("start", startTime);
                msg.SetAttribute("end", endTime);
                
                foreach (uint cameraID in cameraIDs)
                {
                    msg.BeginNode("CAMERA");
                    msg.SetAttribute("uid", cameraID);
                    msg.EndNode();
                }

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_DATA_SEARCH, VNPE_SEARCH_SUBCMD.CALENDAR_SEARCH, buff, seq);
            }
        }

        public void RequestTimeSearch(int serverGroupID, UInt32[] cameraIDs, int mediaType, int startTime, int endTime, int trackID, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("SEARCH_TIME");
                msg.SetAttribute("mode", (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO) ? (int)SearchMode.VIDEO : (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_XNS_PLAYBACK_VIDEO) ? (int)SearchMode.ARCHIVE : (int)SearchMode.VIDEO);
                msg.SetAttribute("start", startTime);
                msg.SetAttribute("end", endTime);
                msg.SetAttribute("track_id", trackID);

                foreach (uint cameraID in cameraIDs)
                {
                    msg.BeginNode("CAMERA");
                    msg.SetAttribute("uid", cameraID);
                    msg.EndNode();
                }

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_DATA_SEARCH, VNPE_SEARCH_SUBCMD.DAYTIME_SEARCH, buff, seq);
            }
        }

        public void RequestEventSearch(int serverGroupID, UInt32[] cameraIDs, int mediaType, int eventType, int startTime, int endTime, int trackID, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                uint iv_evt_type  = 0;
                switch (eventType)
                {
                    case (int)XNSE_IV_EVENT.XNSE_IV_EVENT_OBJECT_SIZE:      iv_evt_type = (uint)XNSE_IV_EVENT_TYPE.XNSE_IV_EVENT_TYPE_OBJECT_SIZE;     break;
                    case (int)XNSE_IV_EVENT.XNSE_IV_EVENT_OBJECT_DIRECTION: iv_evt_type = (uint)XNSE_IV_EVENT_TYPE.XNSE_IV_EVENT_TYPE_OBJECT_DIRECT;   break;
                    case (int)XNSE_IV_EVENT.XNSE_IV_EVENT_OBJECT_SPEED:     iv_evt_type = (uint)XNSE_IV_EVENT_TYPE.XNSE_IV_EVENT_TYPE_OBJECT_SPEED;    break;
                    case (int)XNSE_IV_EVENT.XNSE_IV_EVENT_DWELL_TIME:       iv_evt_type = (uint)XNSE_IV_EVENT_TYPE.XNSE_IV_EVENT_TYPE_DWELL_TIME;      break;
                    case (int)XNSE_IV_EVENT.XNSE_IV_EVENT_STOPPED_OBJECT:   iv_evt_type = (uint)XNSE_IV_EVENT_TYPE.XNSE_IV_EVENT_TYPE_OBJECT_STOPPED;   break;
                    case (int)XNSE_IV_EVENT.XNSE_IV_EVENT_COUNTING:         iv_evt_type = (uint)XNSE_IV_EVENT_TYPE.XNSE_IV_EVENT_TYPE_COUNTING;        break;
                }
                
                uint type = (uint)XNSE_RTYPE.XNSE_RTYPE_IV_EVENT;
                if (iv_evt_type == 0)
                {
                    switch ((XNSE_IV_EVENT)eventType)
                    {
                        case XNSE_IV_EVENT.XNSE_RTYPE_NONE:                 type = (uint)XNSE_RTYPE.XNSE_RTYPE_NONE;                break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_PANIC:                type = (uint)XNSE_RTYPE.XNSE_RTYPE_PANIC;               break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_MOTION:               type = (uint)XNSE_RTYPE.XNSE_RTYPE_MOTION;              break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_ALARM:                type = (uint)XNSE_RTYPE.XNSE_RTYPE_ALARM;               break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_VIDEOLOSS:            type = (uint)XNSE_RTYPE.XNSE_RTYPE_VIDEOLOSS;           break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_MANUAL:               type = (uint)XNSE_RTYPE.XNSE_RTYPE_MANUAL;              break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_SCHEDULE:             type = (uint)XNSE_RTYPE.XNSE_RTYPE_SCHEDULE;            break;

                        case XNSE_IV_EVENT.XNSE_RTYPE_EVENT:                type = (uint)XNSE_RTYPE.XNSE_RTYPE_EVENT;               break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_BOOKMARK:             type = (uint)XNSE_RTYPE.XNSE_RTYPE_BOOKMARK;            break;

                        case XNSE_IV_EVENT.XNSE_RTYPE_IV_EVENT:             type = (uint)XNSE_RTYPE.XNSE_RTYPE_EVENT;               break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_TRACKING:             type = (uint)XNSE_RTYPE.XNSE_RTYPE_TRACKING;            break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_FACE_DECTION:         type = (uint)XNSE_RTYPE.XNSE_RTYPE_FACE_DECTION;        break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_NETWORK_DISCONNECT:   type = (uint)XNSE_RTYPE.XNSE_RTYPE_NETWORK_DISCONNECT; break;
                        case XNSE_IV_EVENT.XNSE_RTYPE_NORMAL:               type = (uint)XNSE_RTYPE.XNSE_RTYPE_NORMAL;              break;
                        default:                                            type = (uint)eventType;                                 break;
                    }
                }

                XMLHelper msg = new XMLHelper("SEARCH_TIME");
                msg.SetAttribute("mode", (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_PLAYBACK_VIDEO) ? (int)SearchMode.VIDEO : (mediaType == (byte)XNSE_MTYPE.XNSE_MTYPE_XNS_PLAYBACK_VIDEO) ? (int)SearchMode.ARCHIVE : (int)SearchMode.VIDEO);
                msg.SetAttribute("start", startTime);
                msg.SetAttribute("end", endTime);
                msg.SetAttribute("type", type);
                msg.SetAttribute("iv_evt_type", iv_evt_type);
                msg.SetAttribute("track_id", trackID);

                foreach (uint cameraID in cameraIDs)
                {
                    msg.BeginNode("CAMERA");
                    msg.SetAttribute("uid", cameraID);
                    msg.EndNode();
                }

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_DATA_SEARCH, VNPE_SEARCH_SUBCMD.EVENT_SEARCH, msg.XmlToArray(), seq);
            }
        }
        
        public void RequestStartRecording(int serverGroupID, uint cameraID, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("RECORD");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("record_type", (int)RecordType.MANUAL);
                msg.SetAttribute("mode", (int)RecordMode.MANUAL_ENABLE);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_RECORD, buff, seq);
            }
        }

        public void RequestStartRecording(int serverGroupID, uint cameraID)
        {
            RequestStartRecording(serverGroupID, cameraID, Seq.Increment());
        }
        
        public void RequestStartRecording(int tileID)
        {
            Tile tile = _tileList[tileID];
            if (tile != null)
            {
                RequestStartRecording(tile.ServerGroupID, tile.CameraID, Seq.Increment());
            }
        }

        public void RequestStopRecording(int serverGroupID, uint cameraID, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("RECORD");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("record_type", (int)RecordType.MANUAL);
                msg.SetAttribute("mode", (int)RecordMode.MANUAL_DISABLE);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_RECORD, buff, seq);
            }
        }
        
        public void RequestStopRecording(int serverGroupID, uint cameraID)
        {
            RequestStopRecording(serverGroupID, cameraID, Seq.Increment());
        }
        
        public void RequestStopRecording(int tileID)
        {
            Tile tile = _tileList[tileID];
            if (tile != null)
            {
                RequestStopRecording(tile.ServerGroupID, tile.CameraID, Seq.Increment());
            }
        }
        
        public void RequestAlarmOutControl(int serverGroupID, uint alarmOutID, bool state, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("ALARM_OUT");
                msg.SetAttribute("uid", alarmOutID);
                msg.SetAttribute("event_status", (state == true) ? 0x01 : 0x00);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_ALARM_OUT_CONTROL, buff, seq);
            }
        }

        public void RequestTalk(int serverGroupID, uint cameraID, bool state, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("RequestTalk");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("cmd", (state == true) ? (int)ClientTalkCmdEvent.start : (int)ClientTalkCmdEvent.pause);
                
                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_MEDIA_TALK_CONTROL, buff, seq);
                serverGroup.StartAudioTransfer(cameraID);
            }
        }

        public void RequestOverlapTrackNum(int serverGroupID, uint startTime, uint endTime, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("OVERLAP_TRACK");
                msg.SetAttribute("start", startTime);
                msg.SetAttribute("end", endTime);

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_OVERLAP_TRACK_NUM, msg.XmlToArray(), seq);
            }
        }

        public void RequestExternalControl(int serverGroupID, uint cameraID, ushort type, ushort status, ushort index, char[] name, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("EXTERNAL_CONTROL");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("type", type);
                msg.SetAttribute("status", status);
                msg.SetAttribute("index", index);
                msg.SetAttribute("name", new String(name));

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_EXTERNAL_CONTROL, msg.XmlToArray(), seq);
            }
        }

        public void RequestSetPTZPos(int serverGroupID, uint cameraID, int mode, int pan, int tilt, int zoom, int flip, int ceiling, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_SET_POS");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("pan", pan);
                msg.SetAttribute("tilt", tilt);
                msg.SetAttribute("zoom", zoom);

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_SET_POS, msg.XmlToArray(), seq);
            }
        }

        public void RequestGetPTZPos(int serverGroupID, uint cameraID, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_GET_POS");
                msg.SetAttribute("uid", cameraID);

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_GET_POS, msg.XmlToArray(), seq);
            }
        }

        public void RequestGetPtzPositionSpeed(int serverGroupID, uint cameraID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_GET_POS_SPEED");
                msg.SetAttribute("uid", cameraID);

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_GET_POS_SPEED, msg.XmlToArray(), Seq.Increment());
            }
        }

        public void RequestSetPtzPositionSpeed(int serverGroupID, uint cameraID, VNP_PTZ_POS vnpPtzPosition)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("PTZ_SET_POS_SPEED");
                msg.SetAttribute("uid", cameraID);
                msg.SetAttribute("pan", vnpPtzPosition.pan);
                msg.SetAttribute("tilt", vnpPtzPosition.tilt);
                msg.SetAttribute("zoom", vnpPtzPosition.zoom);
                msg.SetAttribute("speed", vnpPtzPosition.speed);

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_PTZ_SET_POS_SPEED, msg.XmlToArray(), Seq.Increment());
            }
        }

        public void RequestReadyToPreset(int serverGroupID)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestReadyToPreset();
            }
        }

        public void RequestSearchAuthority(int serverGroupID, uint serverID, bool state, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_DATA_SEARCH_TOKEN, (byte)((state) ? VNPE_SEARCH_SUBCMD.AUTHORITY_OPEN : VNPE_SEARCH_SUBCMD.AUTHORITY_CLOSE), seq);
            }
        }

        public void RequestMediaControl(int tileID, byte seekType, long seekTime, int recordingIndex, sbyte playbackSpeed, uint syncRequired, int trackID)
        {
            Tile tile = _tileList[tileID];
            if (tile == null)
                return;

            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == tile.ServerGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("CMD_MEDIA_CONTROL");
                msg.SetAttribute("mid", tile.MediaID);
                msg.SetAttribute("cmd", (Int16)seekType);
                msg.SetAttribute("speed", playbackSpeed);
                msg.SetAttribute("time_pos", seekTime);
                msg.SetAttribute("record_id", recordingIndex);
                msg.SetAttribute("track_id", trackID);

                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_MEDIA_CONTROL, msg.XmlToArray(), 0);
            }
        }

        public void RequestFirmwareUpgrade(int serverGroupID, uint objectID, byte[] filePath, byte[] fileData, UInt16 seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("SW_UPGRADE");
                msg.SetAttribute("uid", objectID);
                msg.SetAttribute("file_size", fileData.Length);
                msg.SetAttribute("file_name", ObjectByteArrayConverter.ByteArrayToString(filePath));

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_SW_UPGRADE, buff, fileData, seq);
            }
        }

        public void RequestSendAudioFrame(int serverGroupID, uint cameraID, byte[] frame)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                int headerSize = Marshal.SizeOf(typeof(MEDIA_AUDIO_HEADER));
                serverGroup.SendAudioFrame(cameraID, frame);
            }
        }        
        
        public void RequestGetIVRule(int serverGroupID, uint cameraID, ushort seq)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                XMLHelper msg = new XMLHelper("IV_RULE_INFO");
                msg.SetAttribute("uid", cameraID);

                Byte[] buff = msg.XmlToArray();
                serverGroup.RequestStorage(VNPE_COMMAND_ID.CMD_GET_IV_RULE, buff, seq);
            }
        }
        #endregion

        public void Connect(int serverGroupID, String address, int controlPort, String userID, String password, VNPE_MODE clientMode, ConnectType connectType, bool IsWriteLog)
        {
            if (IsWriteLog == false)
                DataManInfo.IsWriteLog = false;

            // The Silverlight build kept controlPort as "systemport" in the plug-in's site settings;
            // .NET has no such store and nothing here reads it back.
                        
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup == null)
            {
                serverGroup = new ServerGroup(serverGroupID);

                serverGroup.Event += new ServerGroup.DeviceEventSink(this.OnEvent);
                serverGroup.Response += new ServerGroup.DeviceEventSink(this.OnResponse);
                serverGroup.Video += new ServerGroup.MediaEventSink(this.OnVideo);
                serverGroup.Audio += new ServerGroup.MediaEventSink(this.OnAudio);

                _serverGroupList.Add(serverGroup);
            }
            else
            {
                Disconnect(serverGroupID);
                _serverGroupList.Add(serverGroup);
            }

            serverGroup.MasterConnect(address, controlPort, userID, password, clientMode, connectType);
        }

        public void Connect(int serverGroupID, String address, int controlPort, String userID, String password, VNPE_MODE clientMode, ConnectType connectType)
        {
            Connect(serverGroupID, address, controlPort, userID, password, clientMode, connectType, true);
        }

        public void Disconnect(int serverGroupID, bool IsWriteLog)
        {
            if (IsWriteLog == false)
                DataManInfo.IsWriteLog = false;

            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null)
            {
                foreach (Tile tile in _tileList)
                {
                    if (tile != null && tile.ServerGroupID == serverGroupID)
                        RequestMediaClose(tile.TileID, Seq.Increment());
                }

                serverGroup.Disconnect();
                _serverGroupList.Remove(serverGroup);
            }
        }

        public void Disconnect(int serverGroupID)
        {
            Disconnect(serverGroupID, true);
        }
        
        public void Restart()
        {

        }

        /// <summary>
        /// Asks the master of the group for the user's password (it travels, encrypted, with the
        /// user in the object list): GetPassword_OK with the password as Data, or GetPassword_Failed.
        /// A group not logged in asks the master of this machine (127.0.0.1:port) on a connection
        /// of its own (CMD_GET_PASSWORD, answered before a login to local programs only).
        /// </summary>
        public void RequestMetadata(int serverGroupID, String userID, int port)
        {
            ServerGroup serverGroup = ObjectByteArrayConverter.Find(_serverGroupList, item => item.ServerGroupID == serverGroupID);
            if (serverGroup != null && serverGroup.RequestPassword(userID))
                return;
            string password = MasterControlSession.QueryPassword("127.0.0.1", port, userID);
            OnResponse(serverGroupID, 0, new DeviceEventArgs { ResponseCode = password != null ? ResponseCode.GetPassword_OK : ResponseCode.GetPassword_Failed, Data = password });
        }
    }
}

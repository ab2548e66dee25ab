namespace DataMan
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.ServiceProcess;
    using System.Runtime.InteropServices;


    using DataManStructs;

    using DataMan.EventArgs;
    using DataMan.Network;
    using DataMan.Utility;
    using DataMan.InterfaceParams;
    using DataMan.Diagnostics;

    using DataMan.Security;
    using DataMan.Security.Cryptography;

    using DataMan.SystemConfigSync;

    
#if WINDOWS_PHONE
#endif
    internal partial class MasterControlSession : ControlSession
    {
        //--------------------------------------------------
        // delegate OnResult....
        // Command Response
        //--------------------------------------------------
        /// <summary>
        /// 검증 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToAuthenticate(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)   // Success
            {
                SetTimer();


                SessionID = hdr.session;

                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[hdr.length];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);

                byte[] res_login = new byte[Marshal.SizeOf(typeof(VNP_RES_LOGIN))];
                byte[] res_timeInfo = new byte[Marshal.SizeOf(typeof(VNP_RES_TIMEZONE_INFO))];
                int offset_ = 0;
                Array.Copy(body, offset_, res_login, 0, res_login.Length);
                offset_ += res_login.Length;
                VNP_RES_LOGIN dev_db = (VNP_RES_LOGIN)ObjectByteArrayConverter.ByteArrayToObject(res_login, typeof(VNP_RES_LOGIN)); 
                Array.Copy(body, offset_, res_timeInfo, 0, res_timeInfo.Length);
                offset_ += res_timeInfo.Length;
                ObjectByteArrayConverter.ByteArrayToObject(res_timeInfo, typeof(VNP_RES_TIMEZONE_INFO));

                for (int i = 0; i < dev_db.model_cap_count; ++i )
                {
                    byte[] model_cap = new byte[Marshal.SizeOf(typeof(VNP_MODEL_CAP))];
                    Array.Copy(body, offset_, model_cap, 0, model_cap.Length);
                    offset_ += model_cap.Length;
                    ObjectByteArrayConverter.ByteArrayToObject(model_cap, typeof(VNP_MODEL_CAP));
                }
                
                authCamera.Clear();
                while (body.Length > offset_)
                {
                    byte[] user = new byte[Marshal.SizeOf(typeof(VNP_USER))];
                    Array.Copy(body, offset_, user, 0, user.Length);
                    offset_ += user.Length;
                    VNP_USER _user = ObjectByteArrayConverter.ByteArrayToObject(user, typeof(VNP_USER)) as VNP_USER;
                    authCamera.Add(_user.uid, new List<uint>());
                    for (int i = 0; i < _user.auth_cam_count; ++i)
                    {
                        uint cam = BitConverter.ToUInt32(body, offset_);
                        offset_ += 4;
                        authCamera[_user.uid].Add(cam);
                    }

                }
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_OK, Data = body });

                return;
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_AUTHENTICATE_NOT_FOUND_USER)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.UserNotFound });
                Disconnect();
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_AUTHENTICATE_INVALID_PASSWD)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.PasswordInvalid });
                Disconnect();
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_AUTHENTICATE_MAX_CONNECT)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.UserCountExceeded });
                Disconnect();
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_AUTHENTICATE_DUPLICATE_CONNECT)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.UserAlreadyConnected });
                Disconnect();
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_AUTHENTICATE_PERMISSION_DENY)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.NoUserPermissions });
                Disconnect();
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_AUTHENTICATE_ACCEPT_IP)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.AddressNotIncluded });
                Disconnect();
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_AUTHENTICATE_VERSION_MISMATCH)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.VersionMismatch });
                Disconnect();
            }
            else
            {
                if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_SS_DISCONNECT)
                {
                    FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.NotConnected });
                    Disconnect();
                }
                else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_SERVER_INVALID_LICENSE)
                {
                    FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.InvalidLicense });
                    Disconnect();
                }
                else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_SERVER_SERVICE_NOT_ACTIVE)
                {
                    FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed, Description = Description.ServiceStart });
                    Disconnect();
                }
                else
                {
                    FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.Authenticate_Failed });
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// 끊기 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToDisconnect(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                _socketConnection.Disconnect();
                _socketConnection.CloseWorker();
            }
            else
            {
                _socketConnection.Disconnect();
                _socketConnection.CloseWorker();
            }
        }
        
        /// <summary>
        /// 저장장치 정보 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestObjectList(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                List<VNP_BASE_UNIT> ItemList;
                
                lock (_thisLock)
                {
                    ParseObjectList(ref _objList, ref _videoInfoList, packet.PacketStream,
                    Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                    packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                    ItemList = new List<VNP_BASE_UNIT>(_objList);


                    SolralixDebug.WriteLine(string.Format("<<<<<< DM.OnResultToRequestObjectList()  rescode[{0}]", (VNPE_RESPONSE_CODE)hdr.rescode));

                    foreach (VNP_BASE_UNIT item in _objList)
                    {
                        if (item.type == (byte)VNPE_DEVICE_TYPE.VNPE_DT_IPCAMERA)
                        {
                            SolralixDebug.WriteLine(string.Format("<<<<<< item name[{0}] type[{1}] status[{2}]", ObjectByteArrayConverter.ByteArrayToString(item.name), (VNPE_DEVICE_TYPE)item.type, item.status));
                        }
                    }
                }
                
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ObjectList_OK, 
                                                   Data = ItemList });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ObjectList_Failed });
            }
        }

        /// <summary>
        /// 디스크 정보 요청 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestDiskInfoList(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                List<VNP_BASE_UNIT> tmplist = new List<VNP_BASE_UNIT>();
                List<VideoInfo> tmpVideoInfoList = new List<VideoInfo>();
                
                ParseObjectList(ref tmplist, ref tmpVideoInfoList, packet.PacketStream,
                Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                if (tmplist.Count > 0)
                {
                    uint serverID = tmplist[0].uid; 
                    lock (_thisLock)
                    {
                        _objList.RemoveAll(item => item.uid == serverID && item.type == (byte)VNPE_DEVICE_TYPE.VNPE_DT_DISK);
                        _objList.RemoveAll(item => item.type == (byte)VNPE_DEVICE_TYPE.VNPE_DT_COUNTER);
                    }

                    UpdateObjectList(tmplist, tmpVideoInfoList, hdr.command_sub);
                    tmplist.RemoveAll(item => item.type == (byte)VNPE_DEVICE_TYPE.VNPE_DT_COUNTER);
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.DiskInfoList_OK, Data = tmplist });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.DiskInfoList_Failed });
            }
        }


        private void OnRequestRecAbleInfoList(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                List<VNP_BASE_UNIT> tmplist = new List<VNP_BASE_UNIT>();
                List<VideoInfo> tmpVideoInfoList = new List<VideoInfo>();

                ParseObjectList(ref tmplist, ref tmpVideoInfoList, packet.PacketStream,
                Marshal.SizeOf(typeof(VNP_CMD_HEADER)),
                packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)));

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.RecExpHourInfo_OK, Data = tmplist, Command = hdr.command, SubCommand = hdr.command_sub });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.RecExpHourInfo_Failed, Command = hdr.command, SubCommand = hdr.command_sub });
            }
        }
        
        /// <summary>
        /// 저장장치 자동 검색 정보 요청 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestStorageServerAutoScan(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[hdr.length];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.StorageServerAutoScan_OK, Data = body });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.StorageServerAutoScan_Failed });
            }
        }
        
        /// <summary>
        /// 장치 자동 검색 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestDeviceAutoScan(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.DeviceAutoScan_OK });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.DeviceAutoScan_Failed });
            }
        }

        /// <summary>
        /// 네트워크 카메라 IP 설치 명령
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestDeviceIpInstall(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.DeviceIpInstall_OK });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.DeviceIpInstall_Failed });
            }
        }

        /// <summary>
        /// 설정 불러오기 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestConfigImport(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_IMPORT info = (VNP_CONFIG_IMPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_IMPORT));

                FileTransfer result = new FileTransfer();
                result._progress = 100;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigImport_OK, Data = result });
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_CONFIG_IMPORT_INVALID_FILE)
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_IMPORT info = (VNP_CONFIG_IMPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_IMPORT));

                FileTransfer result = new FileTransfer();
                result._progress = info.progress;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigImport_Failed, Description = Description.InvalidFile, Data = result });
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_CONFIG_IMPORT_IN_PROCESS)
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_IMPORT info = (VNP_CONFIG_IMPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_IMPORT));

                FileTransfer result = new FileTransfer();
                result._progress = info.progress;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigImport_InProgress, Data = result });
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_CONFIG_IMPORT_RESTART)
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_IMPORT info = (VNP_CONFIG_IMPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_IMPORT));

                FileTransfer result = new FileTransfer();
                result._progress = 100;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigImport_OK, Description = Description.UseSystemRestart, Data = result });
            }
            else
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_IMPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_IMPORT info = (VNP_CONFIG_IMPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_IMPORT));

                FileTransfer result = new FileTransfer();
                result._progress = info.progress;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }


                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigImport_Failed, Data = result });
            }
        }

        /// <summary>
        /// 설정 내보내기 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestConfigExport(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_EXPORT info = (VNP_CONFIG_EXPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_EXPORT));
                WriteFile(ObjectByteArrayConverter.ByteArrayToString(info.file_name), packet.PacketStream,
                    Marshal.SizeOf(typeof(VNP_CMD_HEADER))
                    + Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT)),
                    (int)(hdr.length - Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))));

                FileTransfer result = new FileTransfer();
                result._progress = 100;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigExport_OK, Data = result });
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_CONFIG_IMPORT_IN_PROCESS)
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_EXPORT info = (VNP_CONFIG_EXPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_EXPORT));

                FileTransfer result = new FileTransfer();
                result._progress = 0;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigExport_InProgress, Data = result });
            }
            else
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[Marshal.SizeOf(typeof(VNP_CONFIG_EXPORT))];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                VNP_CONFIG_EXPORT info = (VNP_CONFIG_EXPORT)ObjectByteArrayConverter.ByteArrayToObject(body, typeof(VNP_CONFIG_EXPORT));

                FileTransfer result = new FileTransfer();
                result._progress = 0;
                VNP_BASE_UNIT unit = GetObject(info.oid);
                if (unit != null)
                {
                    result._objectID = unit.uid;
                }

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.ConfigExport_Failed, Data = result });
            }
        }
        
        /// <summary>
        /// 초기화 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestSystemInitialization(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)   // Success
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, Description = Description.Default, ResponseCode = ResponseCode.SystemInitialization_OK });
            }
            else if (hdr.rescode == (short)VNPE_RESPONSE_CODE.VNPE_MASTER_RESTART_NEED)
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, Description = Description.UseSystemRestart, ResponseCode = ResponseCode.SystemInitialization_OK });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.SystemInitialization_Failed });
            }
        }

        /// <summary>
        /// 로그 검색 요청 명령 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestLogSearch(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)
            {
                List<VNP_LOG_ITEM> logList = new List<VNP_LOG_ITEM>();

                ParseLogList(ref logList, packet.PacketStream,
                             Marshal.SizeOf(typeof(VNP_CMD_HEADER)) + Marshal.SizeOf(typeof(VNP_SYSTEM_LOG)),
                             packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)) - Marshal.SizeOf(typeof(VNP_SYSTEM_LOG)));


                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.LogSearch_OK, Data = logList });
            }
            else
            {
                List<VNP_LOG_ITEM> logList = new List<VNP_LOG_ITEM>();


                ParseLogList(ref logList, packet.PacketStream,
                             Marshal.SizeOf(typeof(VNP_CMD_HEADER)) + Marshal.SizeOf(typeof(VNP_SYSTEM_LOG)),
                             packet.PacketStreamLength - Marshal.SizeOf(typeof(VNP_CMD_HEADER)) - Marshal.SizeOf(typeof(VNP_SYSTEM_LOG)));

                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.LogSearch_Failed, Data = logList });
            }
        }

        /// <summary>
        /// 로그 리스트 삭제 요청
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToDeleteLogSearchResults(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            DeviceEventArgs result = new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.DeleteLogSearchResults_OK };
            if ( hdr.rescode != 0 )
            {
                result.ResponseCode = ResponseCode.DeleteLogSearchResults_Failed;
            }

            FireResponse(result);
        }
        /// <summary>
        /// Internet 시간 요청 응답
        /// </summary>
        /// <param name="packet"></param>
        protected void OnResultToRequestInternetTime(Packet<VNP_CMD_HEADER> packet)
        {
            VNP_CMD_HEADER hdr = packet.PacketHeader;
            if (hdr.rescode == 0)   // Success
            {
                int offset = Marshal.SizeOf(typeof(VNP_CMD_HEADER));
                byte[] body = new byte[hdr.length];
                Array.Copy(packet.PacketStream, offset, body, 0, body.Length);
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.InternetTime_OK, Data = body });
            }
            else
            {
                FireResponse(new DeviceEventArgs { Seq = hdr.sequence, ResponseCode = ResponseCode.InternetTime_Failed });
            }
        }

    }
}

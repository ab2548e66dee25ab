/*
 * Wraps one MasterControlSession to the master server. The constructor builds the session,
 * subscribes to its Event and Response notifications and starts the first connection; nearly every
 * public method then forwards to that session. Responses come back through OnResponse, which keeps
 * the shared flags _connecting, _connected, _reconnecting and _disconnecting consistent, decides
 * whether each response reaches the base class, and calls SetTimer or KillTimer. OnTimer closes
 * the session worker and calls Connect again, so a dropped link is retried in rounds of up to
 * RECONNECT_COUNT attempts. Most request methods silently drop the call unless the session is
 * authenticated and no connection attempt is running.
 */
#region 引用

using System;


using DataMan;
using DataMan.EventArgs;

#endregion


namespace DataMan
{
    /// <summary>
    /// 类描述：
    /// </summary>
    class MasterServer : Server
    {
        #region 内部常量

        /// <summary>
        /// 重连次数
        /// </summary>
        const int RECONNECT_COUNT = 12;

        /// <summary>
        /// 重连间隔
        /// </summary>
        const int INTERVAL = 15000;

        #endregion

        #region 内部字段

        /// <summary>
        /// 控制会话
        /// </summary>
        protected MasterControlSession _controlSession;

        #endregion

        #region 构造 & 析构

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="controlPort">控制端口</param>
        /// <param name="userID">用户ID</param>
        /// <param name="password">密码</param>
        /// <param name="clientMode"></param>
        /// <param name="allowReconnect"></param>
        public MasterServer(string address, int controlPort, string userID, string password, byte clientMode, int allowReconnect)
        {
            // The try only logs what it catches. If the MasterControlSession constructor throws,
            // _controlSession stays null, and the properties and most methods here dereference it
            // without a check; Disconnect is the one member that tests for null.
            try
            {
                // Both handlers are attached before Connect is called, so responses produced by
                // that first attempt already reach OnResponse.
                _controlSession = new MasterControlSession(address, controlPort, userID, password, clientMode);
                // 设置设备事件回调
                _controlSession.Event += new ControlSession.DeviceEventSink(OnEvent);
                // 设置设备响应回调
                _controlSession.Response += new ControlSession.DeviceEventSink(OnResponse);

                // _allowReconnect chooses the retry policy. -1 and -2 both start in reconnect mode
                // here, but only -1 starts a fresh round after a round of failures runs out (see
                // OnResponse); any other value leaves _reconnecting untouched here.
                _allowReconnect = allowReconnect;
                // _connecting is raised before Connect so that the request methods stay gated, and
                // so that a Disconnect_OK arriving mid-attempt is handled as the drop of a live
                // link.
                _connecting = true;
                _controlSession.Connect();

                // These fields are assigned after Connect has been called. _connectionRetries
                // starts at 1 so the initial Connect counts as attempt one. Example with _count
                // 12: each Connect_Failed or Authenticate_Failed pre-increments the counter, so
                // failures move it to 2, 3 … 11 and each re-arms the timer; the eleventh failure
                // reaches 12, which is not below 12, and the round ends with a
                // ConnectionCloseEvent.
                if (_allowReconnect == (-1))
                {
                    _count = RECONNECT_COUNT;
                    _interval = INTERVAL;
                    _reconnecting = true;
                    _connectionRetries = 1;
                }
                else if (_allowReconnect == (-2))
                {
                    // Sets exactly the same state as the -1 branch; the two policies differ only
                    // at the end of a failed round in OnResponse.
                    _count = RECONNECT_COUNT;
                    _interval = INTERVAL;
                    _reconnecting = true;
                    _connectionRetries = 1;
                }
            }
            catch (Exception ext)
            {
                // Only logged; the caller gets a constructed object with no sign that connecting
                // failed to start.
                Diagnostics.NiwDebug.WriteLine(ext.ToString());
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 与服务器相关的属性
        /// </summary>

        /// <summary>
        /// 获取服务器IP地址
        /// </summary>
        public String Address
        {
            get
            {
                return _controlSession.Address;
            }
        }

        /// <summary>
        /// 获取服务器控制端口
        /// </summary>
        public int ControlPort
        {
            get
            {
                // Reflects the session's current port, which OnTimer may rewrite from the
                // MasterPort setting for a local address, so it can differ from the controlPort
                // given to the constructor.
                return _controlSession.Port;
            }
        }

        /// <summary>
        /// 获取或设置用户ID
        /// </summary>
        public override String UserID
        {
            get
            {
                // No copy is kept here; reads and writes go straight to the session's own UserID.
                return _controlSession.UserID;
            }
            set
            {
                _controlSession.UserID = value;
            }
        }

        /// <summary>
        /// 获取或设置密码
        /// </summary>
        public override String Password
        {
            get
            {
                // Like UserID, the password lives only in the session; setting it here changes the
                // session's value directly.
                return _controlSession.Password;
            }
            set
            {
                _controlSession.Password = value;
            }
        }

        #endregion

        #region 公有方法

        /// <summary>
        /// 与服务器相关的方法
        /// </summary>

        /// <summary>
        /// 连接到服务器
        /// </summary>
        /// <param name="address">地址</param>
        /// <param name="controlPort">控制端口</param>
        /// <param name="userID">用户ID</param>
        /// <param name="password">密码</param> 
        public override void Connect(String address, int controlPort, String userID, String password)
        {
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public override void Disconnect()
        {
            // _disconnecting marks the next Disconnect_OK as requested, so OnResponse clears state
            // and forwards it instead of starting a reconnect round. Clearing _reconnecting makes
            // any pending OnTimer tick just kill the timer.
            _disconnecting = true;
            _reconnecting = false;

            // The null check covers a constructor that failed before the session was assigned.
            if (_controlSession != null)
            {
                _controlSession.Disconnect();
            }

            // The timer is killed after the session is told to disconnect; KillTimer does nothing
            // when no timer exists.
            KillTimer();
        }

        /// <summary>
        /// 请求对象列表
        /// </summary>
        /// <param name="seq">序列号</param>
        public void RequestObjectList(UInt16 seq)
        {
            // Gate shared by most request methods. A call made while a connection attempt runs, or
            // before Authenticate_OK has set _connected, returns without sending and without any
            // error, so the caller cannot tell the request was dropped.
            if (_connecting || !_connected)
            {
                return;
            }

            // seq is passed to the session unchanged.
            _controlSession.RequestObjectList(seq);
        }

        /// <summary>
        /// 请求磁盘信息列表
        /// </summary>
        /// <param name="serverID">服务器ID</param>
        public void RequestDiskInfoList(UInt32 serverID)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // serverID selects the server whose disk list the session requests; it is forwarded
            // unchanged.
            _controlSession.RequestDiskInfoList(serverID);
        }

        /// <summary>
        /// 请求可使用磁盘信息列表
        /// </summary>
        /// <param name="serverID">服务器ID</param>
        public void RequestRecAbleInfoList(UInt32 serverID)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.RequestRecAbleInfoList(serverID);
        }

        /// <summary>
        /// 请求系统信息
        /// </summary>
        /// <param name="serverID">服务器ID</param>
        /// <param name="subType">信息类型</param>
        public void RequestSystemInformation(UInt32 serverID, byte subType)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // subType is forwarded as given; its allowed values are not checked here.
            _controlSession.RequestSystemInformation(serverID, subType);
        }

        /// <summary>
        /// 请求存储服务器自动扫描
        /// </summary>
        public void RequestStorageServerAutoScan()
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Takes no arguments; only the connection gate stands between the caller and the
            // session.
            _controlSession.RequestStorageServerAutoScan();
        }

        /// <summary>
        /// 请求设备自动扫描
        /// </summary>
        /// <param name="duration">持续时间</param>
        public void RequestDeviceAutoScan(int duration)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // duration is handed to the session unchanged; no range check is made here.
            _controlSession.RequestDeviceAutoScan(duration);
        }

        /// <summary>
        /// 请求设备IP安装
        /// </summary>
        /// <param name="objStruct">设备IP安装结构体</param>
        public void RequestDeviceIpInstall(Byte[] objStruct)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // The byte array is forwarded as given; its layout is not checked here.
            _controlSession.RequestDeviceIpInstall(objStruct);
        }


        

        /// <summary>
        /// 请求配置导入
        /// </summary>
        /// <param name="obj">结构体</param> 
        /// <param name="filePath">文件路径</param>
        /// <param name="items">相关系统选项</param>
        public void RequestConfigImport(DataManStructs.VNP_BASE_UNIT obj, Byte[] filePath, UInt32 items)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // obj, filePath and items pass through unchanged; filePath is already a byte array at
            // this point.
            _controlSession.RequestConfigImport(obj, filePath, items);
        }

        /// <summary>
        /// 请求配置导出
        /// </summary>
        /// <param name="obj">结构体</param>
        /// <param name="filePath">文件路径</param>
        public void RequestConfigExport(DataManStructs.VNP_BASE_UNIT obj, Byte[] filePath)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.RequestConfigExport(obj, filePath);
        }

        /// <summary>
        /// 系统初始化
        /// </summary>
        /// <param name="items">系统选项</param>
        public void RequestSystemInitialization(int items)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Unlike the other requests, this one is followed at once by a
            // MasterServerReconnectStart event. It is raised without waiting for any response and
            // without setting _reconnecting; a reconnect round itself is still started only by
            // OnResponse, for example on an unexpected Disconnect_OK.
            _controlSession.RequestSystemInitialization(items);


            Diagnostics.NiwDebug.WriteLine("<<<<< DataMan.MasterServer.RequestSystemInitialization()   then OnEvent(EventCode.MasterServerReconnectStart)");
            // The stack trace is captured and logged so the log shows which caller led to the
            // reconnect-start event.
            System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace();
            Diagnostics.NiwDebug.WriteLine(t.ToString());

            // Raised through base.OnEvent, bypassing this class's OnEvent override, which only
            // forwards anyway.
            base.OnEvent(new DeviceEventArgs() { EventCode = EventCode.MasterServerReconnectStart });
        }

        /// <summary>
        /// 请求日志搜索
        /// </summary>
        /// <param name="serverID">服务器ID</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="items">相关系统选项</param>
        public void RequestLogSearch(UInt32 serverID, int startTime, int endTime, int items)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.RequestLogSearch(serverID, startTime, endTime, items);
        }

        /// <summary>
        /// 请求NTP服务启动
        /// </summary>
        public void RequestNtpServerStart()
        {
            // The NTP start and stop requests skip the connection gate and reach the session in
            // any connection state.
            _controlSession.RequestNtpServerStart();
        }

        /// <summary>
        /// 请求NTP服务停止
        /// </summary>
        public void RequestNtpServerStop()
        {
            _controlSession.RequestNtpServerStop();
        }

        /// <summary>
        /// 删除日志搜索结果
        /// </summary>
        /// <param name="serverID">服务器ID</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="items">相关系统选项</param>
        public void DeleteLogSearchResults(UInt32 serverID, int startTime, int endTime, int items)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Gated like the search request, with the same four arguments forwarded unchanged.
            _controlSession.DeleteLogSearchResults(serverID, startTime, endTime, items);
        }

        /// <summary>
        /// 请求互联网时间
        /// </summary>
        /// <param name="url">网址</param>
        public void RequestInternetTime(String url)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // url is forwarded as given; no format check is made here.
            _controlSession.RequestInternetTime(url);
        }

        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="subType">类型</param>
        public void CreateObject<T>(T obj, Byte subType)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // The generic overloads hand the session a typed structure, while the byte[] overloads
            // take an already built structure; both share the same gate.
            _controlSession.CreateObject<T>(obj, subType);
        }

        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="objStruct">结构体</param>
        /// <param name="subType">类型</param>
        public void CreateObject(byte[] objStruct, Byte subType)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.CreateObject(objStruct, subType);
        }

        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="subType">类型</param>
        public void DeleteObject(DataManStructs.VNP_BASE_UNIT obj, Byte subType)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.DeleteObject(obj, subType);
        }

        /// <summary>
        /// 修改对象
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="subType">类型</param>
        public void ChangeObject<T>(T obj, Byte subType)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.ChangeObject<T>(obj, subType);
        }

        /// <summary>
        /// 修改对象
        /// </summary>
        /// <param name="objStruct">结构体</param>
        /// <param name="subType">类型</param>
        public void ChangeObject(byte[] objStruct, Byte subType)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.ChangeObject(objStruct, subType);
        }

        /// <summary>
        /// This overload adds selVideoSource, passed unchanged to the matching session overload.
        /// </summary>
        public void ChangeObject(byte[] objStruct, Byte subType, Int32 selVideoSource)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.ChangeObject(objStruct, subType, selVideoSource);
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="objectID">对象ID</param>
        public DataManStructs.VNP_BASE_UNIT GetObject(UInt32 objectID)
        {
            // Lookups such as GetObject and the GetAll... methods are not gated: they call the
            // session directly, whatever the connection state, even during a reconnect round.
            return _controlSession.GetObject(objectID);
        }

        /// <summary>
        /// Gated like the other change requests; the authCamera list is passed on as the same list
        /// object.
        /// </summary>
        public void ChangeUserGroup(DataManStructs.VNP_USER user,
            System.Collections.Generic.List<UInt32> authCamera)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.ChangeUserGroup(user, authCamera);
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="objectID">对象ID</param>
        /// <param name="type">类型</param>
        /// <param name="subType">子类型</param>
        public DataManStructs.VNP_BASE_UNIT GetObject(UInt32 objectID, Byte type, Byte subType)
        {
            // This overload adds type and subType; like the other lookups it is not gated.
            return _controlSession.GetObject(objectID, type, subType);
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="objectID2">对象ID2</param>
        public DataManStructs.VNP_BASE_UNIT GetObject(byte[] objectID2)
        {
            return _controlSession.GetObject(objectID2);
        }

        /// <summary>
        /// 获取所属设备
        /// </summary>
        /// <param name="objectID">对象ID</param>
        public DataManStructs.VNP_BASE_UNIT GetContainingDevice(UInt32 objectID)
        {
            // Ungated lookup; objectID is forwarded unchanged.
            return _controlSession.GetContainingDevice(objectID);
        }

        /// <summary>
        /// 获取存储服务器
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllStorageServers()
        {
            return _controlSession.GetAllStorageServers();
        }

        /// <summary>
        /// 获取设备
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllDevices()
        {
            // Ungated like the other GetAll lookups; the list comes straight from the session.
            return _controlSession.GetAllDevices();
        }

        /// <summary>
        /// 获取相机
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllCameras()
        {
            return _controlSession.GetAllCameras();
        }

        /// <summary>
        /// 获取相机
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllCameras(UInt32 deviceID)
        {
            // Same as GetAllCameras() but with a deviceID argument forwarded to the session.
            return _controlSession.GetAllCameras(deviceID);
        }

        /// <summary>
        /// 获取视频
        /// </summary>
        /// <param name="cameraID">相机ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllVideos(UInt32 cameraID)
        {
            return _controlSession.GetAllVideos(cameraID);
        }

        /// <summary>
        /// 获取报警输入
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllAlarmIns(UInt32 deviceID)
        {
            return _controlSession.GetAllAlarmIns(deviceID);
        }

        /// <summary>
        /// Returns plain uint IDs rather than VNP_BASE_UNIT objects, unlike the other GetAll
        /// lookups, and is not gated.
        /// </summary>
        public System.Collections.Generic.List<uint> GetAllAuthCamera(uint userGroupUID)
        {
            return _controlSession.GetAllAuthCamera(userGroupUID);
        }

        /// <summary>
        /// 获取报警输入
        /// </summary>
        /// <param name="cameraID">相机ID</param>
        /// <param name="type">类型</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllAlarmIns(UInt32 cameraID, Byte type)
        {
            // The GetAllAlarmIns overloads differ only in which arguments they forward.
            return _controlSession.GetAllAlarmIns(cameraID, type);
        }

        /// <summary>
        /// 获取报警输入
        /// </summary>
        /// <param name="cameraID">相机ID</param>
        /// <param name="emailID">邮件ID</param>
        /// <param name="type">类型</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllAlarmIns(UInt32 cameraID, UInt32 emailID, Byte type)
        {
            return _controlSession.GetAllAlarmIns(cameraID, emailID, type);
        }

        /// <summary>
        /// 获取报警输出
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllAlarmOuts()
        {
            return _controlSession.GetAllAlarmOuts();
        }

        /// <summary>
        /// 获取布局
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllLayouts()
        {
            return _controlSession.GetAllLayouts();
        }

        /// <summary>
        /// 获取计划表
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllSchedules()
        {
            return _controlSession.GetAllSchedules();
        }

        /// <summary>
        /// 获取预定的重复计划行
        /// </summary>
        /// <param name="scheduleID">计划表ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllScheduleLines(UInt32 scheduleID)
        {
            // scheduleID is forwarded unchanged; not gated.
            return _controlSession.GetAllScheduleLines(scheduleID);
        }

        /// <summary>
        /// 获取计划表备份
        /// </summary>
        /// <param name="scheduleID">计划表ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllScheduleRemoteBackupLines(UInt32 scheduleID)
        {
            return _controlSession.GetAllScheduleRemoteBackupLines(scheduleID);
        }

        /// <summary>
        /// 获取节假日
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllHolidays()
        {
            return _controlSession.GetAllHolidays();
        }

        /// <summary>
        /// 获取邮箱
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllEmails()
        {
            return _controlSession.GetAllEmails();
        }

        /// <summary>
        /// 获取邮箱接收
        /// </summary>
        /// <param name="emailID">邮箱ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllEmailReceivers(UInt32 emailID)
        {
            return _controlSession.GetAllEmailReceivers(emailID);
        }

        /// <summary>
        /// 获取邮箱抄送
        /// </summary>
        /// <param name="emailID">邮箱ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllEmailCCs(UInt32 emailID)
        {
            return _controlSession.GetAllEmailCCs(emailID);
        }

        /// <summary>
        /// 获取邮箱相机
        /// </summary>
        /// <param name="emailID">邮箱ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllEmailCameras(UInt32 emailID)
        {
            return _controlSession.GetAllEmailCameras(emailID);
        }

        /// <summary>
        /// 获取邮箱相机报警
        /// </summary>
        /// <param name="emailID">邮箱ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllEmailCameraAlrams(UInt32 emailID)
        {
            return _controlSession.GetAllEmailCameraAlrams(emailID);
        }

        /// <summary>
        /// 获取备份公共
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllBackupCommon()
        {
            return _controlSession.GetAllBackupCommon();
        }

        /// <summary>
        /// 获取备份计划
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllBackupSchedules()
        {
            return _controlSession.GetAllBackupSchedules();
        }

        /// <summary>
        /// 获取备份远程
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllBackupRemotes()
        {
            return _controlSession.GetAllBackupRemotes();
        }

        /// <summary>
        /// 获取用户组
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllUserGroups()
        {
            // Ungated; the user groups come from the session whatever the connection state.
            return _controlSession.GetAllUserGroups();
        }

        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="userGroupID">用户组ID</param>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllUsers(UInt32 userGroupID)
        {
            // userGroupID is forwarded unchanged; not gated.
            return _controlSession.GetAllUsers(userGroupID);
        }

        /// <summary>
        /// 获取磁盘信息
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllDiskInfos()
        {
            return _controlSession.GetAllDiskInfos();
        }

        /// <summary>
        /// 获取IP过滤器
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllIpFilters()
        {
            return _controlSession.GetAllIpFilters();
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllDeviceSps()
        {
            return _controlSession.GetAllDeviceSps();
        }

        /// <summary>
        /// 获取厂商
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllVendors()
        {
            return _controlSession.GetAllVendors();
        }

        /// <summary>
        /// 获取声音
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllEventSounds()
        {
            return _controlSession.GetAllEventSounds();
        }

        /// <summary>
        /// 获取声音文件
        /// </summary>
        /// <returns>返回列表</returns>
        public System.Collections.Generic.List<DataManStructs.VNP_BASE_UNIT> GetAllEventSoundFiles()
        {
            return _controlSession.GetAllEventSoundFiles();
        }

        /// <summary>
        /// 修改视频设置
        /// </summary>
        /// <param name="videoSettingStructs">视频设置结构体数组</param>
        /// <param name="source">视频源</param>
        public void ChangeVideoSettings(Byte[] videoSettingStructs, DataManStructs.VideoSource source)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Gated, unlike GetVideoInfo below; source is forwarded with the settings array
            // unchanged.
            _controlSession.ChangeVideoSettings(videoSettingStructs, source);
        }

        /// <summary>
        /// 获取视频信息
        /// </summary>
        /// <param name="cameraID">相机ID</param>
        /// <param name="source">视频源</param>
        public Byte[] GetVideoInfo(UInt32 cameraID, DataManStructs.VideoSource source)
        {
            // Not gated; the byte array comes straight from the session.
            return _controlSession.GetVideoInfo(cameraID, source);
        }

        /// <summary>
        /// 请求获得设置权限
        /// </summary>
        public void RequestGetSetupAuth()
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Gated like the other requests, so a request made during a reconnect round is dropped
            // without notice.
            _controlSession.RequestGetSetupAuth();
        }

        /// <summary>
        /// 请求获得远程设置权限
        /// </summary>
        public void RequestGetABSSetupAuth()
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.RequestGetABSSetupAuth();
        }

        /// <summary>
        /// 获取编码类型
        /// </summary>
        public Byte[] GetCodecType(UInt32 cameraUid)
        {
            // Not gated, unlike the setup and setting requests around it.
            return _controlSession.GetCodecType(cameraUid);
        }

        /// <summary>
        /// 请求Windows登录设置
        /// </summary>
        /// <param name="systemSettingStruct">系统设置结构体</param>
        public void RequestWindowsLogon(Byte[] systemSettingStruct)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // The settings structure is forwarded as a raw byte array, unchecked here.
            _controlSession.RequestWindowsLogon(systemSettingStruct);
        }

        /// <summary>
        /// 请求测试邮箱
        /// </summary>
        /// <param name="objStructs">发送？结构数组</param>
        public void TestEmail(Byte[] objStructs)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            _controlSession.TestEmail(objStructs);
        }

        /// <summary>
        /// 请求测试DDNS
        /// </summary>
        /// <param name="DDNSInfo">DDNS结构体</param>
        public void TestDDNS(DataManStructs.VNP_DDNS_INFO DDNSInfo)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Gated; the DDNS structure is passed through unchanged.
            _controlSession.TestDDNS(DDNSInfo);
        }

        /// <summary>
        /// 测试FTP备份
        /// </summary>
        /// <param name="obj">结构体</param>
        /// <param name="subType">相关子类型</param>
        public void TestFTPBackup<T>(T obj, Byte subType)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Generic like CreateObject<T>: the typed object and subType go to the session
            // unchanged.
            _controlSession.TestFTPBackup<T>(obj, subType);
        }

        /// <summary>
        /// 计算手动备份大小
        /// </summary>
        /// <param name="cameraIDs">相机ID数组</param>
        /// <param name="recId">录制ID</param> 
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="fileFormat">文件格式</param>
        public void CalculateManualBackupSize(UInt32[] cameraIDs, int recId, int startTime, int endTime, Byte fileFormat)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // All five arguments are forwarded unchanged under the same gate as
            // RequestManualBackup.
            _controlSession.CalculateManualBackupSize(cameraIDs, recId, startTime, endTime, fileFormat);
        }

        /// <summary>
        /// 请求手动备份
        /// </summary>
        /// <param name="cameraIDs">相机ID数组</param>
        /// <param name="recId">录制ID</param>
        /// <param name="startTime">起始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="device">设备</param>
        /// <param name="filePath">文件路径</param>
        /// <param name="fileFormat">文件格式</param>
        public void RequestManualBackup(UInt32[] cameraIDs, int recId, int startTime, int endTime,
            Byte device, Byte[] filePath, Byte fileFormat)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Seven arguments are forwarded in the same order; nothing is checked here beyond the
            // connection gate.
            _controlSession.RequestManualBackup(cameraIDs, recId, startTime, endTime, device, filePath, fileFormat);
        }

        /// <summary>
        /// 请求手动备份取消
        /// </summary>
        public void CancelManualBackup()
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Cancelling is gated too, so a cancel issued while connecting or before
            // authentication is dropped.
            _controlSession.CancelManualBackup();
        }

        /// <summary>
        /// 删除录制文件
        /// </summary>
        /// <param name="device">设备</param>
        public void DeleteRecordingFiles(DataManStructs.VNP_DEVICE device)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // The device structure is forwarded unchanged under the connection gate.
            _controlSession.DeleteRecordingFiles(device);
        }

        /// <summary>
        /// 请求自动磁盘分配
        /// </summary>
        /// <param name="applyAll">是否使所有</param>
        public void RequestAutoDiskDistribution(bool applyAll)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // applyAll is forwarded as given.
            _controlSession.RequestAutoDiskDistribution(applyAll);
        }

        /// <summary>
        /// 请求设备连接
        /// </summary>
        /// <param name="deviceID">设备ID</param>
        public void RequestDeviceConnection(UInt32 deviceID)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // This device request, like RequestDeviceReconnection, leaves this class's own master
            // reconnect state untouched.
            _controlSession.RequestDeviceConnection(deviceID);
        }

        /// <summary>
        /// 请求设备重新连接
        /// </summary>
        /// <param name="deviceID">设备ID</param> 
        public void RequestDeviceReconnection(UInt32 deviceID)
        {
            if (_connecting || !_connected)
            {
                return;
            }

            // Gated like every device request; deviceID is forwarded unchanged.
            _controlSession.RequestDeviceReconnection(deviceID);
        }




        #endregion

        #region 回调方法

        /// <summary>
        /// 与回调相关的方法
        /// </summary>

        /// <summary>
        /// Event回调
        /// </summary>
        /// <param name="e">设备事件参数</param>
        public override void OnEvent(DeviceEventArgs e)
        {
            // Session events pass through unchanged; the reconnect events are raised separately
            // via base.OnEvent from OnResponse and RequestSystemInitialization.
            base.OnEvent(e);
        }

        /// <summary>
        /// Response回调
        /// </summary>
        /// <param name="e">设备事件参数</param>
        public override void OnResponse(DeviceEventArgs e)
        {
            // A response reaches base.OnResponse only where a case calls it. Failures inside a
            // round that still has retries left, Connect_OK during a round, an unexpected
            // Disconnect_OK, and a Disconnect_OK with neither connection nor request pending are
            // swallowed, so subscribers see only how a round ends.
            switch (e.ResponseCode)
            {
                case ResponseCode.Connect_OK:

                    // The timer is killed as soon as a connection succeeds. During a round, the
                    // response is not forwarded and the round waits for Authenticate_OK or
                    // Authenticate_Failed to finish it.
                    KillTimer();
                    if (!_reconnecting)
                    {
                        base.OnResponse(e);
                        return;
                    }

                    break;

                case ResponseCode.Connect_Failed:

                    // A ConnectionNotEstablished failure clears _disconnecting, so a later
                    // Disconnect_OK while connecting or connected is handled as an unexpected drop
                    // rather than a requested close.
                    if (e.Description == Description.ConnectionNotEstablished)
                    {
                        _disconnecting = false;
                    }

                    if (_reconnecting)
                    {
                        // Pre-increment, then compare. With _count 12 and a round begun by an
                        // unexpected Disconnect_OK (_connectionRetries 0), failures take it to 1 …
                        // 11 and each re-arms the timer; the twelfth failure reaches 12 and ends
                        // the round.
                        if (++_connectionRetries < _count)
                        {
                            // Flags are cleared so the next OnTimer Connect starts from a known
                            // state; the failure response is not forwarded.
                            _connecting = false;
                            _connected = false;

                            SetTimer();
                            return;
                        }
                        else
                        {
                            // On multiple reconnection failures, fire Connection-Close event
                            // also, on multiple reconnection failures, re-attempt re-connection.

                            base.OnEvent(new DeviceEventArgs() { EventCode = EventCode.ConnectionCloseEvent });

                            // Ending the round: the ConnectionCloseEvent was raised just above,
                            // and only then are the flags cleared and the failure response
                            // forwarded, so subscribers get the close event first.
                            _connecting = false;
                            _connected = false;
                            _reconnecting = false;

                            base.OnResponse(e);

                            // Only policy -1 starts a new round here, resetting _connectionRetries
                            // to 1 and arming the timer again; with any other value reconnection
                            // stops after this round.
                            if (_allowReconnect == (-1))
                            {
                                _count = RECONNECT_COUNT;
                                _interval = INTERVAL;
                                _reconnecting = true;
                                _connectionRetries = 1;

                                SetTimer();
                            }

                            return;
                        }
                    }
                    else
                    {
                        // Outside a round, a failed connect is final: flags are cleared, any timer
                        // is killed and the response is forwarded.
                        _connecting = false;
                        _connected = false;

                        KillTimer();
                        base.OnResponse(e);
                        return;
                    }

                case ResponseCode.Authenticate_OK:

                    // MasterServerReconnectEnd is raised only when authentication succeeds inside
                    // a round, matching the MasterServerReconnectStart raised when an unexpected
                    // Disconnect_OK starts one.
                    if (_reconnecting)
                    {
                        base.OnEvent(new DeviceEventArgs() { EventCode = EventCode.MasterServerReconnectEnd });
                    }

                    _connecting = false;
                    // In this class this is the only place _connected becomes true, which opens
                    // the gate on the request methods.
                    _connected = true;
                    _reconnecting = false;

                    KillTimer();
                    base.OnResponse(e);
                    return;

                case ResponseCode.Authenticate_Failed:
                    // Same retry accounting as Connect_Failed, except that _disconnecting is left
                    // as it is.
                    if (_reconnecting)
                    {
                        if (++_connectionRetries < _count)
                        {
                            _connecting = false;
                            _connected = false;

                            SetTimer();
                            return;
                        }
                        else
                        {
                            // On multiple reconnection failure, fire Connection-Close event
                            // also, on multiple reconnection failures, re-attempt re-connection.

                            base.OnEvent(new DeviceEventArgs() { EventCode = EventCode.ConnectionCloseEvent });

                            _connecting = false;
                            _connected = false;
                            _reconnecting = false;

                            base.OnResponse(e);

                            if (_allowReconnect == (-1))
                            {
                                _count = RECONNECT_COUNT;
                                _interval = INTERVAL;
                                _reconnecting = true;
                                _connectionRetries = 1;

                                SetTimer();
                            }

                            return;
                        }
                    }
                    else
                    {
                        // Outside a round, an authentication failure is final and forwarded, as
                        // for Connect_Failed.
                        _connecting = false;
                        _connected = false;

                        KillTimer();
                        base.OnResponse(e);
                        return;
                    }

                case ResponseCode.Disconnect_OK:

                    // With a live or pending connection, _disconnecting decides the meaning: if
                    // Disconnect() set it, this is a requested close; otherwise the link dropped.
                    if (_connecting || _connected)
                    {
                        if (_disconnecting)
                        {
                            // Requested close: every flag is cleared and the response is
                            // forwarded, with no reconnect.
                            _connecting = false;
                            _connected = false;

                            _disconnecting = false;
                            _reconnecting = false;

                            base.OnResponse(e);
                            return;
                        }


                        _count = RECONNECT_COUNT; // this is to set maximum retries
                        _interval = INTERVAL; // this is to set re-connection interval

                        SetTimer(); // if need to re-connect, start the re-conection timer

                        // The timer is armed before these flags are updated.
                        _connecting = false;
                        _connected = false;

                        _reconnecting = true;

                        // Zero, not 1 as in the constructor, makes the first OnTimer tick take the
                        // branch that closes the worker inside a try/catch without refreshing the
                        // port. It also allows this round one more failure than a constructor
                        // round: 12 against 11.
                        _connectionRetries = 0;


                        // The stack trace records the call path that delivered this Disconnect_OK.
                        Diagnostics.NiwDebug.WriteLine("<<<<< DataMan.MasterServer.OnResponse() - ResponseCode.Disconnect_OK    then OnEvent(EventCode.MasterServerReconnectStart)");
                        System.Diagnostics.StackTrace st1 = new System.Diagnostics.StackTrace();
                        Diagnostics.NiwDebug.WriteLine(st1.ToString());

                        // The Disconnect_OK itself is not forwarded; subscribers learn of the drop
                        // only through MasterServerReconnectStart.
                        base.OnEvent(new DeviceEventArgs() { EventCode = EventCode.MasterServerReconnectStart });
                        return;
                    }
                    else
                    {
                        // Neither connecting nor connected: only a requested close is completed
                        // here, with ConnectionCloseEvent raised first if a round is still marked
                        // active. Without _disconnecting the response reaches the break and is
                        // swallowed.
                        if (_disconnecting)
                        {
                            if (_reconnecting)
                            {
                                base.OnEvent(new DeviceEventArgs() { EventCode = EventCode.ConnectionCloseEvent });
                            }

                            _connecting = false;
                            _connected = false;

                            _disconnecting = false;
                            _reconnecting = false;

                            base.OnResponse(e);
                            return;
                        }
                    }

                    break;

                default:

                    // All other response codes are forwarded without touching connection state.
                    base.OnResponse(e);
                    break;
            }
        }

        /// <summary>
        /// 与计时器相关的方法
        /// </summary>
        private void KillTimer()
        {
            // KillTimer is called from many paths (Connect_OK, authentication success, failures,
            // Disconnect, idle ticks); the null check makes repeated calls no-ops.
            if (_timer == null)
            {
                return;
            }

            // The timer is disabled and stopped before Dispose, and the reference is then dropped
            // so the next null check sees no timer.
            _timer.Enabled = false;
            _timer.Stop();
            _timer.Dispose();
            _timer = null;
        }

        /// <summary>
        /// 计时器回调
        /// </summary>
        /// <param name="sender">发送方</param>
        /// <param name="e">计时器事件参数</param>
        protected override void OnTimer(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // get master port, also, if Address is 127.0.0.1 then _controlSession.Port might have been changed

            if (_reconnecting)
            {
                // _connectionRetries is 0 only on the first tick of a round started by
                // Disconnect_OK. CloseWorker is wrapped in a try/catch here; in the other branch,
                // exceptions from CloseWorker, from reading the setting or from Int32.Parse are
                // not caught in this method.
                if (_connectionRetries == 0)
                {
                    try
                    {
                        _controlSession.CloseWorker();
                        Diagnostics.NiwDebug.WriteLine("OnTimer");
                    }
                    catch (Exception ex)
                    {
                        Diagnostics.NiwDebug.WriteLine(ex);
                    }

                    // _connecting is raised before Connect so the request methods stay gated
                    // during the attempt.
                    _connecting = true;
                    _controlSession.Connect();
                }
                else
                {
                    // For a local master, the port is re-read on every later retry tick from the
                    // MasterPort value of the common session in the ini, so a local port change is
                    // picked up; any other address keeps its port.
                    if (_controlSession.Address == "127.0.0.1")
                    {
                        // Int32.Parse throws on a null or non-numeric value, and nothing in this
                        // method catches it.
                        int masterPort = Int32.Parse(NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "MasterPort"));

                        if (_controlSession.Port != masterPort)
                        {
                            _controlSession.Port = masterPort;
                        }
                    }

                    _controlSession.CloseWorker();
                    _connecting = true;
                    _controlSession.Connect();
                }
            }
            else
            {
                // A tick outside a reconnect round, such as one after Disconnect cleared
                // _reconnecting, only stops the timer.
                KillTimer();
            }
        }

        #endregion
    }
}

/*
 * Runs as a Windows service that starts and stops the service modules through SystemControl and
 * watches for USB device arrival and removal. OnStart first registers a Win32 control handler and
 * a device-interface notification, then starts the modules. The handler closes its handles and
 * stops the service on a stop or shutdown control. On device arrival or removal-complete it
 * restarts the license check timer and raises the health-check drive change event. OnStop disposes
 * the USB license object before stopping the modules, and three fields carry the delegate and
 * handles from registration to the handler.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.ServiceProcess;

using CommonLib.Control;
using DllLicenseMan;
using DllHealthChkMan;
namespace MasterService
{
    /// <summary>
    /// Description : USB HASP 드라이발을 인식하기 위한 Service 클래스 
    /// </summary>
    public class MasterService : ServiceBase
    {
        #region USB License 구현관련...
        /// <summary>
        /// Matches the Win32 HandlerEx callback signature, so ServiceControlHandler can be handed
        /// to RegisterServiceCtrlHandlerEx and return 0 for NO_ERROR.
        /// </summary>
        public delegate int ServiceControlHandlerEx(int control, int eventType, IntPtr eventData, IntPtr context);

        /// <summary>
        /// Combined with DEVICE_NOTIFY_ALL_INTERFACE_CLASSES as 1 | 4 = 5, telling Windows the
        /// recipient is a service status handle and that every interface class should be reported.
        /// </summary>
        public const int DEVICE_NOTIFY_SERVICE_HANDLE = 1;
        public const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;

        //
        // Various control codes needed for Windows division.
        //
        public const int SERVICE_CONTROL_STOP = 1;
        /// <summary>
        /// The handler does not compare against this code; any control other than stop or shutdown
        /// goes to the eventType switch.
        /// </summary>
        public const int SERVICE_CONTROL_DEVICEEVENT = 11;
        public const int SERVICE_CONTROL_SHUTDOWN = 5;

        //
        // Miscellaneous...
        //
        public const uint GENERIC_READ = 0x80000000;
        public const uint OPEN_EXISTING = 3;
        public const uint FILE_SHARE_READ = 0x00000001;
        public const uint FILE_SHARE_WRITE = 0x00000002;
        public const uint FILE_SHARE_DELETE = 0x4;
        public const uint FILE_ATTRIBUTE_NORMAL = 0x80;
        public const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        public static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

        /// <summary>
        /// Written into dbcc_devicetype of the filter so notifications are for device interfaces.
        /// </summary>
        public const Int32 DBT_DEVTYP_DEVICEINTERFACE = 5;
        public const Int32 DBT_DEVTYP_HANDLE = 6;
        /// <summary>
        /// These DBT values arrive as eventType in the handler, not as the control code.
        /// </summary>
        public const Int32 DBT_DEVICEARRIVAL = 0x8000;  // system detected a new device        
        public const Int32 DBT_DEVICEQUERYREMOVE = 0x8001;  // wants to remove, may fail
        public const Int32 DBT_DEVICEREMOVECOMPLETE = 0x8004;  // device is gone      
        public const Int32 WM_DEVICECHANGE = 0x0219;

        //--------------------------------------------------------- USB 정보 구조체 -------------------------------------------------------//

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            /// <summary>
            /// Filled from Marshal.SizeOf of the whole struct, which includes both fixed-size
            /// arrays.
            /// </summary>
            public Int32 dbcc_size;
            public Int32 dbcc_devicetype;
            public Int32 dbcc_reserved;
            /// <summary>
            /// The 16-byte class GUID stays zero; with the all-interface-classes flag Windows does
            /// not filter on it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.U1)]
            public byte[] dbcc_classguid;
            /// <summary>
            /// 128 Unicode characters, as set by the struct's CharSet.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public char[] dbcc_name;
        }

        //-----------------------------------------------------------------------------------------------------------------------------//

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr IntPtr, IntPtr NotificationFilter, Int32 Flags);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr UnregisterDeviceNotification(IntPtr IntPtr);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern IntPtr RegisterServiceCtrlHandlerEx(string lpServiceName, ServiceControlHandlerEx cbex, IntPtr context);

        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        #endregion USB License 구현관련...

        /// <summary>
        /// Created in InitializeComponent and released by Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Shared by OnStart and OnStop so both act through the same SystemControl.
        /// </summary>
        private SystemControl m_SysCtrl = new SystemControl();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ServiceName must equal the installed service name, because RegisterServiceCtrlHandlerEx
        /// looks the service up by it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            this.ServiceName = SystemControl.m_strServiceName;                  // 서비스 이름을 설정한다.    
        }

        /// <summary>
        /// Generic constructor for a service.
        /// </summary>
        public MasterService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Description : 서비스가 실행될때 호출되는 함수
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            // Call master service manager to start service
            RegisterDeviceNotification();
            // Runs after the device notification is registered, so license events are caught while
            // the modules start.
            m_SysCtrl.StartService();
        }

        /// <summary>
        /// Description : 서비스가 중지될때 호출되는 함수
        /// </summary>
        protected override void OnStop()
        {
            // The license object is released before the modules are told to stop.
            USBLicense.Dispose();
            m_SysCtrl.StopService();
        }

        /// <summary>
        /// Description : Windows 서비스 관리자에서 보낸 제어 요청을 처리
        /// </summary>
        /// <param name="control"></param>
        /// <param name="eventType"></param>
        /// <param name="eventData"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private int ServiceControlHandler(int control, int eventType, IntPtr eventData, IntPtr context)
        {
            NVRUtil.OutputDebugString(1, this, "ServiceControlHandler************************** " + "control : " + control.ToString() + "eventType : " + eventType.ToString());

            // Stop and shutdown both close the handler handle, drop the device notification and
            // call ServiceBase.Stop, which leads to OnStop.
            if (control == SERVICE_CONTROL_STOP || control == SERVICE_CONTROL_SHUTDOWN)
            {
                CloseHandle(RegisterService);
                UnregisterDeviceNotification(deviceEventHandle);
                Stop();
            }
            else
            {
                // Only device events carry a DBT code here; any other eventType falls to default
                // and does nothing.
                switch (eventType)
                {
                    // Removal and arrival are handled the same way: the license timer is restarted
                    // and subscribers are told the drives changed.
                    case DBT_DEVICEREMOVECOMPLETE:
                        // USB HASP 라이센스 삽입/삭제 Notify
                        USBLicense.Set_LicenseCheckTimer();
                        // The event delegate is null when nothing has subscribed, so it is only
                        // invoked when set.
                        if (HealthChkManager.GetInstance().driveChangeEvent != null)
                        {
                            HealthChkManager.GetInstance().driveChangeEvent();
                        }
                        break;
                    case DBT_DEVICEARRIVAL:
                        // USB HASP 라이센스 삽입/삭제 Notify
                        USBLicense.Set_LicenseCheckTimer();
                        if (HealthChkManager.GetInstance().driveChangeEvent != null)
                        {
                            HealthChkManager.GetInstance().driveChangeEvent();
                        }
                        break;
                    default:
                        break;
                }
            }

            return 0; // NO_ERROR
        }

        /// <summary>
        /// Order matters: the delegate is stored, the control handler is registered, then the
        /// filter is built and registered against ServiceHandle.
        /// </summary>
        private void RegisterDeviceNotification()
        {
            // Stored in a field so the delegate stays reachable while native code holds its
            // function pointer.
            usbCallback = new ServiceControlHandlerEx(ServiceControlHandler);

            RegisterService = RegisterServiceCtrlHandlerEx(ServiceName, usbCallback, IntPtr.Zero);

            //Register usb change event            
            DEV_BROADCAST_DEVICEINTERFACE broadcastInterface = new DEV_BROADCAST_DEVICEINTERFACE();
            // The size must be known before allocating unmanaged memory and is also written into
            // dbcc_size.
            Int32 size = Marshal.SizeOf(broadcastInterface);
            broadcastInterface.dbcc_size = size;
            broadcastInterface.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;

            IntPtr devBroadcastDeviceInterfaceBuffer = new System.IntPtr();
            devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(size);
            // Copies the managed struct into the unmanaged buffer that RegisterDeviceNotification
            // reads.
            Marshal.StructureToPtr(broadcastInterface, devBroadcastDeviceInterfaceBuffer, true);

            // The returned handle is kept in deviceEventHandle so stop handling can unregister it.
            deviceEventHandle = RegisterDeviceNotification(ServiceHandle, devBroadcastDeviceInterfaceBuffer, DEVICE_NOTIFY_SERVICE_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);

        }

        /// <summary>
        /// Releases only the device notification, not the control handler handle.
        /// </summary>
        private void UnRegisterDeviceNotification()
        {
            UnregisterDeviceNotification(deviceEventHandle);
        }



        #region USB License 구현관련...
        /// <summary>
        /// Keeps the callback delegate alive for as long as the service runs.
        /// </summary>
        private ServiceControlHandlerEx usbCallback;
        private IntPtr deviceEventHandle;
        private IntPtr RegisterService;
        #endregion USB License 구현관련...

    }
}

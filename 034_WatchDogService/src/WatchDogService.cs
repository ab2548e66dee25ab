/*
 * Hosts the watchdog as a Windows service. Start and stop requests from the service control
 * manager are forwarded to one SystemControl instance, which does all the monitoring and
 * restarting.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Configuration.Install;
using System.ComponentModel;
using System.Net.Sockets;
using CommonLib.Control;
using ServerCheck;
using PipeLibrary;
using NiwLib.Control.Service;
using NiwLib.Diagnostics.NIW;
using NiwLib.Control.Application;
using NiwLib.Units;
using NiwLib.Diagnostics;
using NiwLib.Win32API;
using CommonLib;
using CommonUtil;
using NiwLib.NiwInfo;

namespace WatchDogService
{       
    public class WatchDogService : ServiceBase
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 사용중인 모든 리소스를 정리합니다.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);            
        }

        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.CanStop = true;
            this.CanPauseAndContinue = false;
            this.AutoLog = true;
            this.ServiceName = "NET-iware Watchdog";
        }

        /// <summary>
        /// System Control Object
        /// </summary>
        private SystemControl m_SysCtrl = new SystemControl();

        /// <summary>
        /// Construct
        /// </summary>
        public WatchDogService()
        {
            // m_SysCtrl is a field initializer, so SystemControl's constructor runs before this
            // call and before OnStart. That constructor reads the ini file, wires the pipes and
            // creates the idle timer.
            InitializeComponent();                        
        }        

        /// <summary> 
        /// 서비스를 시작합니다.
        /// </summary>
        protected override void OnStart(string[] args)
        {          
            // An exception from StartService, such as a duplicate MAC in the NIC list, propagates
            // out of OnStart and makes the service start fail.
            m_SysCtrl.StartService();
        }

        /// <summary> 
        /// 서비스를 중지합니다.
        /// </summary>
        protected override void OnStop()
        {            
            // Stopping does not wait for a watchdog tick that is already running.
            m_SysCtrl.StopService();
        }

        /// <summary> 
        /// Callback for Service
        /// </summary>
        private void OnStartCallback(Object obj)
        {
            m_SysCtrl.StartService();
        }
    }
}

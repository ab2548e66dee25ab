using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Drawing;
using System.Runtime.InteropServices;

using NiwLib.Diagnostics;

using LangLib;
using ServiceManagerApp.Properties;
using CommonLib.Control;

using System.Security.Policy;
using System.Security.Principal;
using System.Linq;

namespace ServiceManagerApp
{
    public class PropertiesForm : Form
    {
        public PropertiesForm()
        {
            InitializeComponent();
            KeyPreview = true;
            LoadTextList();

            // 서비스 모니터링 타이머
            m_hTimer = new System.Timers.Timer();
            m_hTimer.Interval = 5000;
            m_hTimer.AutoReset = false;
            m_hTimer.Elapsed += new ElapsedEventHandler(OnTimer);

            Tab3Msg.MaximumSize = new System.Drawing.Size(350, 52);
            Load += new EventHandler(PropertiesForm_Load);
        }

        ~PropertiesForm()
        {
        }

        private void PropertiesForm_Load(object sender, EventArgs e)
        {
            Tab3btnRemove.Click += new EventHandler(Tab3btnRemove_Click);
            ShowKeyList();
        }

        #region -- NativeMethods Copy from Site Manager --

        private const int CP_NOCLOSE_BUTTON = 0x200;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                return cp;
            }
        }

        private void LoadTextList()
        {
            if (!m_SysCtrl.IsChangedLanguage()) // 언어가 변경되지 않은 상태라면...
                return;

            if (!m_SysCtrl.LoadTextList())
                return;

            this.Text = m_SysCtrl.GetText(StringID.ServiceNameMain);
            this.BtnApply.Text = m_SysCtrl.GetText(StringID.Common_Q_APPLY);
            this.BtnHide.Text = m_SysCtrl.GetText(StringID.Common_Q_CLOSE);

            this.TabPage1.Text = m_SysCtrl.GetText(StringID.MAIN_SERVICESSTARTUP);
            this.TabPage2.Text = m_SysCtrl.GetText(StringID.MAIN_SERVICESETTING);
            this.TabPage3.Text = m_SysCtrl.GetText(StringID.Tab_Product_Key);
            this.TabPage4.Text = m_SysCtrl.GetText(StringID.MAIN_SEVERVERSIONINFO);

            //TabPage1
            this.SvcManMenuItem1.Text =
            this.Tab1BtnStartService.Text =
            m_SysCtrl.GetText(StringID.MAIN_STARTSERVICE);

            this.SvcManMenuItem2.Text =
            this.Tab1BtnStopService.Text =
            m_SysCtrl.GetText(StringID.MAIN_STOPSERVICE);

            this.SvcManMenuItem3.Text = m_SysCtrl.GetText(StringID.MAIN_VIEWSERVICE);
            this.SvcManMenuItem4.Text = m_SysCtrl.GetText(StringID.MAIN_RUNSYSTEMSETUP);
            this.SvcManMenuItem5.Text = m_SysCtrl.GetText(StringID.MAIN_RUNUPDATER);
            this.SvcManMenuItem6.Text = m_SysCtrl.GetText(StringID.MAIN_EXIT);

            this.Tab1LblWatchdog.Text = m_SysCtrl.GetText(StringID.MAIN_WATCHDOGSERVICE) + " :";
            this.Tab1LblMaster.Text = m_SysCtrl.GetText(StringID.MAIN_MASTERSERVICE) + " :";
            this.Tab1LblStorage.Text = m_SysCtrl.GetText(StringID.MAIN_STORAGESERVICE) + " :";
            this.Tab1LblLicensing.Text = m_SysCtrl.GetText(StringID.MAIN_LICENSING) + " :";

            //TabPage2

            this.Tab2BtnAutoRunService.Text = m_SysCtrl.GetText(StringID.MAIN_RUN_SERVICE_BOOTUP);
            this.Tab2BtnAutoRunUpdate.Text = m_SysCtrl.GetText(StringID.MAIN_RUN_UPDATER_BOOTUP);

            //TabPage3
            this.Tab3lvProductKey.Columns[1].Text = m_SysCtrl.GetText(StringID.Tab_lv_ProductKey);
            this.Tab3lvProductKey.Columns[2].Text = m_SysCtrl.GetText(StringID.TabPage3_lv_Channel);
            this.Tab3btnAdd.Text = m_SysCtrl.GetText(StringID.Tab_Add_BTN);
            this.Tab3btnRemove.Text = m_SysCtrl.GetText(StringID.MAIN_SERVICE_REMOVE);

            //TabPage4
            this.Tab4LblModel.Text = m_SysCtrl.GetText(StringID.MAIN_MODEL) + " :";
            this.Tab4LblModel2.Text = NVRUtil.GetModelName();
            this.Tab4LblVersion.Text = m_SysCtrl.GetText(StringID.MAIN_VERSION) + " :";
            this.Tab4LblVersion2.Text = NVRUtil.GetVersion();


            this.SvcManNotifyIcon.BalloonTipText =
            this.SvcManNotifyIcon.Text = m_SysCtrl.GetText(StringID.Title_ServiceManager);
        }

        private void PropertiesForm_Shown(object sender, EventArgs e)
        {
            if (!m_bInit)
            {
                m_bInit = true;

                // 최초 실행시(NVR 부팅시 호출됨)
                // NIW Controller의 UI status를 갱신하고 NIW Controller 윈도우 핸들을 화면에 보이지않도록 한다.
                ResetUIStatus();
                this.Hide();

                if (m_SysCtrl.GetProperties().m_bAutoRunUpdate)
                    SvcManMenuItem5_Click(this, null);
            }
        }

        private void PropertiesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_hTimer.Stop();

            // 강제로 닫지 않는 경우 화면에 보이지않도록 한다.
            // 특별한 경우를 제외하고는 윈도우 화면을 닫는 경우는 없다.
            // WindowsShutDown은 OS 종료시 발생하는 이벤트로서 윈도우 창이 보이지 않게 하기 위해 building block도 취소 요청
            if (!m_DoClose && e.CloseReason != CloseReason.WindowsShutDown)
            {
                e.Cancel = true;             // 폼을 닫지 않도록 금지시킨다.
                this.Hide();                // Hide를 호출
            }
        }

        private void PropertiesForm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5 &&
                e.Modifiers == (Keys.Shift | Keys.Control | Keys.Alt))
            {
                // Shift + Ctrl + Alt + F5 버튼이 Release 되면
                // admin 패스워드 원복

#if DEBUG
                Debug.WriteLine(string.Format("--> KeyValue({0}), KeyCode({1}), Modifier({2}), Shift({3})", e.KeyValue, e.KeyCode, e.Modifiers, e.Shift));
#endif

                string strCaption = m_SysCtrl.GetText(StringID.Kill_The_Serice);
                string strText = m_SysCtrl.GetText(StringID.Kill_The_Question);
                if (DialogResult.Yes == MessageBox.Show(strText, strCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                {
                    m_SysCtrl.StopService();
                    Thread.Sleep(30000); // 서비스 정지 될 때까지 Wait

                    m_SysCtrl.ResetRootPassword();

                    m_SysCtrl.StartService();
                }
            }
        }

        private void ResetUIStatus()
        {
            ServiceProperties serviceProp = m_SysCtrl.GetProperties();

            this.Tab2BtnAutoRunService.Checked = serviceProp.m_bAutoRunService;
            this.Tab2BtnAutoRunUpdate.Checked = serviceProp.m_bAutoRunUpdate;

            this.BtnApply.Enabled = true;
        }

        private void UpdateServiceStatus()
        {
            #region update Tab
            ServiceControllerStatus statusWatchdog;
            bool m_bMasterActivated = false;
            bool bAllStopped = false;

            try
            {
                statusWatchdog = SystemControl.GetStatusWin32Service(SystemControl.m_strWatchdogServiceName);
                var procList = Process.GetProcesses().Select(proc => new { ProcessName = NiwLib.Control.Service.Win32Service.GetProgramName(proc) }).ToArray();

                if (procList.Where(obj => obj.ProcessName.Equals("NiwWatchDogService")).Count() == 0)
                {
                    if (procList.Where(obj => obj.ProcessName.Equals("NiwStorageService")).Count() == 0)
                    {
                        if (procList.Where(obj => obj.ProcessName.Equals("NiwMasterService")).Count() == 0)
                        {
                            if ((statusWatchdog = SystemControl.GetStatusWin32Service(SystemControl.m_strWatchdogServiceName)) != ServiceControllerStatus.Running)
                            {
                                if ((statusWatchdog = SystemControl.GetStatusWin32Service(SystemControl.m_strStorageServiceName)) != ServiceControllerStatus.Running)
                                {
                                    if ((statusWatchdog = SystemControl.GetStatusWin32Service(SystemControl.m_strMasterServiceName)) != ServiceControllerStatus.Running)
                                    {
                                        this.Tab1BtnStartService.Enabled = true;
                                        this.SvcManMenuItem1.Enabled = true;

                                        this.Tab1BtnStopService.Enabled = false;
                                        this.SvcManMenuItem2.Enabled = false;

                                        this.Tab3btnAdd.Enabled = true;

                                        bAllStopped = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (!bAllStopped)
                {
                    if (procList.Where(obj => obj.ProcessName.Equals("NiwWatchDogService")).Count() >= 1)
                    {
                        this.Tab1BtnStartService.Enabled = false;
                        this.SvcManMenuItem1.Enabled = false;

                        this.Tab1BtnStopService.Enabled = true;
                        this.SvcManMenuItem2.Enabled = true;

                        this.Tab3btnAdd.Enabled = false;
                        this.Tab3btnRemove.Enabled = false;
                    }
                    else
                    {
                        this.Tab1BtnStartService.Enabled = false;
                        this.SvcManMenuItem1.Enabled = false;

                        this.Tab1BtnStopService.Enabled = false;
                        this.SvcManMenuItem2.Enabled = false;

                        this.Tab3btnAdd.Enabled = false;
                        this.Tab3btnRemove.Enabled = false;
                    }
                }

                ShowMsg();

                if (statusWatchdog.ToString() == ServiceControllerStatus.Running.ToString())
                {
                    this.Tab1LblWatchdog2.Text = m_SysCtrl.GetText(StringID.MAIN_RUNNING);
                }
                else
                {
                    this.Tab1LblWatchdog2.Text = m_SysCtrl.GetText(StringID.MAIN_STOPPED);
                }

                if (SystemControl.GetStatusWin32Service(SystemControl.m_strMasterServiceName).ToString() == ServiceControllerStatus.Running.ToString())
                {
                    this.Tab1LblMaster2.Text = m_SysCtrl.GetText(StringID.MAIN_RUNNING);
                    m_bMasterActivated = true;
                }
                else
                {
                    this.Tab1LblMaster2.Text = m_SysCtrl.GetText(StringID.MAIN_STOPPED);
                    m_bMasterActivated = false;
                }


                if (SystemControl.GetStatusWin32Service(SystemControl.m_strStorageServiceName).ToString() == ServiceControllerStatus.Running.ToString())
                {
                    this.Tab1LblStorage2.Text = m_SysCtrl.GetText(StringID.MAIN_RUNNING);
                }
                else
                {
                    this.Tab1LblStorage2.Text = m_SysCtrl.GetText(StringID.MAIN_STOPPED);
                }


                if (m_bMasterActivated && m_SysCtrl.IsLicenseActivated())
                {
                    this.Tab1LblLicensing2.Text = m_SysCtrl.GetText(StringID.MAIN_ACTIVATED);
                }
                else
                {
                    this.Tab1LblLicensing2.Text = m_SysCtrl.GetText(StringID.MAIN_DEACTIVATED);
                }
            }
            catch (Exception exp)
            {
                Debug.WriteLine("[EXCEPTION] NiwServiceManager's UpdateServiceStatus() : " + exp.Message);
            }

            #endregion
        }

        private void SvcManNotifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            LoadTextList();
            UpdateServiceStatus();
        }

        private void SvcManMenuItem1_Click(object sender, EventArgs e)
        {
            m_SysCtrl.StartService();
            Thread.Sleep(5000); // 서비스 시작 될 때까지 Wait
            UpdateServiceStatus();
        }

        private void SvcManMenuItem2_Click(object sender, EventArgs e)
        {
            m_SysCtrl.StopService();
            Thread.Sleep(5000); // 서비스 정지 될 때까지 Wait
            UpdateServiceStatus();
        }

        private void SvcManMenuItem3_Click(object sender, EventArgs e)
        {
            ResetUIStatus();

            if (this.WindowState != FormWindowState.Normal)
                this.WindowState = FormWindowState.Normal;
            this.Show();
            this.BringToFront();

            m_hTimer.Start();
        }

        private void SvcManMenuItem4_Click(object sender, EventArgs e)
        {
            m_SysCtrl.ExecuteSetupApp();
        }

        private void SvcManMenuItem5_Click(object sender, EventArgs e)
        {
            m_SysCtrl.ExecuteUpdater();
        }

        private void SvcManMenuItem6_Click(object sender, EventArgs e)
        {
            m_DoClose = true;
            Close();
        }



        private void Tab1BtnStartService_Click(object sender, EventArgs e)
        {
            m_SysCtrl.StartService();
            Thread.Sleep(5000); // 서비스 시작 될 때까지 Wait
            UpdateServiceStatus();
        }

        private void Tab1BtnStopService_Click(object sender, EventArgs e)
        {
            m_SysCtrl.StopService();
            Thread.Sleep(5000); // 서비스 정지 될 때까지 Wait
            UpdateServiceStatus();
        }

        private void Tab2_CheckedChanged(object sender, EventArgs e)
        {
            m_SysCtrl.SetTempPropAutoRunService(this.Tab2BtnAutoRunService.Checked);
            m_SysCtrl.SetTempPropAutoRunUpdater(this.Tab2BtnAutoRunUpdate.Checked);
        }

        private void BtnApply_Click(object sender, EventArgs e)
        {
            m_SysCtrl.Apply();
        }

        private void BtnHide_Click(object sender, EventArgs e)
        {
            this.Hide();
            m_hTimer.Stop();
        }

        private void TabPage1_Layout(object sender, LayoutEventArgs e)
        {
            UpdateServiceStatus();
        }

        private void OnTimer(object sender, ElapsedEventArgs e)
        {
            try
            {
                // 서비스 상태 업데이트
                DeleUpdateServiceStatus deleUpdate = new DeleUpdateServiceStatus(UpdateServiceStatus);
                Invoke(deleUpdate);
            }
            catch
            {
            }
            finally
            {
                // 타이머 다시 시작
                m_hTimer.Start();
            }
        }

        void Tab3lvProductKey_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (SystemControl.GetStatusWin32Service(SystemControl.m_strWatchdogServiceName) != ServiceControllerStatus.Running)
            {
                Tab3btnRemove.Enabled = e.IsSelected;
            }
        }

        void PropertyTabCtrl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            TabControl tab_sender = sender as TabControl;
            if (tab_sender.SelectedIndex == 2)
            {
                Tab3btnRemove.Enabled = false;
            }
        }
        #endregion



        #region Form Definitions

        /// <summary>
        /// NiwServiceManager 전반을 관리,제어하는 객체.
        /// </summary>
        SystemControl m_SysCtrl = new SystemControl();

        List<string> m_ListKey = new List<string>();

        /// <summary>
        /// 서비스를 모니터링하기 위한 타이머 객체.
        /// </summary>
        System.Timers.Timer m_hTimer;

        bool m_bInit;

        bool m_DoClose;

        #region USB dongle
        #region defines
        public struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
        }

        private const int DBT_DEVTYP_VOLUME = 0x00000002;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DBT_DEVTYP_HANDLE = 6;
        private const int BROADCAST_QUERY_DENY = 0x424D5144;
        #endregion
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            //Check if this is a device change notification:
            if (m.Msg == WM_DEVICECHANGE)
            {
                int devType;

                switch (m.WParam.ToInt32())
                {
                    case DBT_DEVICEARRIVAL:
                        {
                            devType = Marshal.ReadInt32(m.LParam, 4);
                            if (devType == DBT_DEVTYP_VOLUME)
                            {
                                Thread tUpdateNetworkDriveInfo = new Thread(new ThreadStart(UpdateNetworkDriveInfo));
                                tUpdateNetworkDriveInfo.Start();
                            }
                            break;
                        }
                    case DBT_DEVICEREMOVECOMPLETE:
                        {
                            devType = Marshal.ReadInt32(m.LParam, 4);
                            if (devType == DBT_DEVTYP_VOLUME)
                            {
                                Thread tUpdateNetworkDriveInfo = new Thread(new ThreadStart(UpdateNetworkDriveInfo));
                                tUpdateNetworkDriveInfo.Start();
                            }
                        }
                        break;
                }
            }
        }

        public void UpdateNetworkDriveInfo()
        {
            SystemControl.SaveNetworkDriveInfo();
        }


        const int WM_DEVICECHANGE = 0x0219;
        const int DBT_DEVICEARRIVAL = 0x8000;
        const int DBT_DEVICEQUERYREMOVE = 0x8001;
        const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        #endregion

        static private char DriveMaskToLetter(int mask)
        {
            char letter;
            string drives = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            //1 = A
            //2 = B
            //4 = C...
            int cnt = 0;
            int pom = mask / 2;
            while (pom != 0)
            {   // while there is any bit set in the mask 
                // shift it to the righ...         
                pom = pom / 2;
                cnt++;
            }

            if (cnt < drives.Length)
                letter = drives[cnt];
            else
                letter = '?';

            return letter;
        }



        private delegate void DeleUpdateServiceStatus();
        void ShowKeyList()
        {
            this.Tab3lvProductKey.Items.Clear();
            string eKey = DllLicenseMan.USBLicense.GetCdkeyFromFile();

            if (DllLicenseMan.USBLicense.IsNum(eKey))
            {
                string key = DllLicenseMan.USBLicense.readFile();
                ListViewItem item = new ListViewItem();
                string masterKeyString = key.Substring(0, 4) + " - " + key.Substring(4, 6) + " - " + key.Substring(10, 6) + " - " + key.Substring(16, 6) + " - " + key.Substring(22, 4);
                item.SubItems.Add(masterKeyString);

                Tab3lvProductKey.Items.Add(item);
            }

            if (DllLicenseMan.AddLicense.InitKeyFromFile() == true)
            {
                m_ListKey = DllLicenseMan.AddLicense.ListKey;

                if (m_ListKey.Count > 0)
                {
                    string licenseKey = m_ListKey[0];



                    if (DllLicenseMan.Utility.KeyGeneration.GetInfo(licenseKey).Substring(2, 2).Equals("03"))
                    {
                        // 체험판에는 라이센스 등록 불능
                        this.PropertyTabCtrl1.TabPages.Remove(TabPage3);
                        return;
                    }
                    else
                    {
                        if (DllLicenseMan.USBLicense.IsSNR(m_ListKey[0]))
                        {
                            SvcManContextMenu.Items.Remove(SvcManMenuItem5);
                        }
                    }
                }

                foreach (string key in m_ListKey)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = DongleKeyType.AdditionalKey;

                    string additionalKeyString = key.Substring(0, 4) + " - " + key.Substring(4, 6) + " - " + key.Substring(10, 6) + " - " + key.Substring(16, 6) + " - " + key.Substring(22, 4);
                    item.SubItems.Add(additionalKeyString);

                    item.SubItems.Add(DllLicenseMan.USBLicense.GetChannelNoCheck(key).ToString());

                    Tab3lvProductKey.Items.Add(item);
                }

                ShowMsg();
            }
        }

        void ShowMsg()
        {
            if (Tab3lvProductKey.Items.Count > 0)
            {
                Tab3lvProductKey.Items[0].Text = DongleKeyType.MasterKey;

                if (SystemControl.GetStatusWin32Service(SystemControl.m_strWatchdogServiceName) != ServiceControllerStatus.Running)
                {
                    this.Tab3Msg.Text = m_SysCtrl.GetText(StringID.MsgLicenseRegistered).Replace("\\r\\n", "\r\n");
                }
                else
                {
                    this.Tab3Msg.Text = m_SysCtrl.GetText(StringID.MsgKeyInformation).Replace("\\r\\n", "\r\n");
                }


                string masterKey = DllLicenseMan.USBLicense.GetCdkeyFromFile();

                if (DllLicenseMan.AddLicense.IsSpecial())
                {
                    this.Tab3lbSubChannels.Text = m_SysCtrl.GetText(StringID.Licensed_Channels).Replace("##", DllLicenseMan.AddLicense.GetSpecialChannel().ToString());
                    return;
                }

                if (masterKey != "" && DllLicenseMan.USBLicense.GetProductType(masterKey) == "r")
                {
                    this.Tab3lbSubChannels.Text = m_SysCtrl.GetText(StringID.Licensed_Channels).Replace("##", DllLicenseMan.AddLicense.Channels.ToString());
                    return;
                }
                else
                {
                    if (DllLicenseMan.USBLicense.IsNum(masterKey))
                    {
                        string sModel = NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "Model");

                        NIWDebug.WriteLine("#######" + sModel, ModuleName.NULL, ServiceName.NULL, Level.Info);

                        if( ! sModel.Equals("") && sModel.StartsWith("SNS-SF"))
                            this.Tab3lbSubChannels.Text = m_SysCtrl.GetText(StringID.Licensed_Channels).Replace("##", sModel.Substring(7));
                        return;
                    }
                }
            }
            else
            {
                this.Tab3lbSubChannels.Text = "";
                this.Tab3Msg.Text = "";
            }

            return;
        }

        private void Tab3btnRemove_Click(object sender, EventArgs e)
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                MessageBox.Show("Before you install the dongle license, you have to restart ServiceManager as administrator or to disable UAC.");
                return;
            }

            if (this.Tab3lvProductKey.SelectedItems.Count > 0)
            {
                if (this.Tab3lvProductKey.SelectedItems[0].Index == 0)
                {
                    MessageBox.Show(m_SysCtrl.GetText(StringID.MsgNotRemove), "BribeNex ware", MessageBoxButtons.OK);
                    return;
                }

                while (DllLicenseMan.USBLicense.checkLicense() == false)
                {
                    if (MessageBox.Show(m_SysCtrl.GetText(StringID.MsgUSBDisconnected), "BribeNex ware", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        return;
                }

                string key = m_ListKey[this.Tab3lvProductKey.SelectedItems[0].Index];

                AddRemoveForm dlg = new AddRemoveForm(key);
                dlg.ExpirKey = DllLicenseMan.Utility.KeyGeneration.makeKey(1, "enon");
                dlg.IsAdd = false;
                dlg.m_SysCtrl = m_SysCtrl;
                dlg.ShowDialog();

                ShowKeyList();
            }
        }

        private void Tab3btnAdd_Click(object sender, EventArgs e)
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                MessageBox.Show("Before you install the dongle license, you have to restart ServiceManager as administrator or to disable UAC.");
                return;
            }

            Tab3btnRemove.Enabled = false;
            while (DllLicenseMan.USBLicense.checkLicense() == false)
            {
                if (MessageBox.Show(m_SysCtrl.GetText(StringID.MsgUSBDisconnected), "BribeNex ware", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    return;
            }

            AddRemoveForm dlg = new AddRemoveForm();
            dlg.ExpirKey = DllLicenseMan.Utility.KeyGeneration.makeKey(1, "enon");
            dlg.IsAdd = true;
            dlg.m_SysCtrl = m_SysCtrl;
            dlg.ShowDialog();

            ShowKeyList();
        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesForm));
            this.SvcManNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.SvcManContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SvcManMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.SvcManMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.SvcManMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.SvcManMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.SvcManMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.SvcManMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.BtnHide = new System.Windows.Forms.Button();
            this.BtnApply = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.PropertyTabCtrl1 = new System.Windows.Forms.TabControl();
            this.TabPage1 = new System.Windows.Forms.TabPage();
            this.Tab1LblLicensing2 = new System.Windows.Forms.Label();
            this.Tab1LblLicensing = new System.Windows.Forms.Label();
            this.Tab1LblStorage2 = new System.Windows.Forms.Label();
            this.Tab1LblStorage = new System.Windows.Forms.Label();
            this.Tab1LblMaster2 = new System.Windows.Forms.Label();
            this.Tab1LblMaster = new System.Windows.Forms.Label();
            this.Tab1LblWatchdog2 = new System.Windows.Forms.Label();
            this.Tab1LblWatchdog = new System.Windows.Forms.Label();
            this.Tab1BtnStopService = new System.Windows.Forms.Button();
            this.Tab1BtnStartService = new System.Windows.Forms.Button();
            this.TabPage2 = new System.Windows.Forms.TabPage();
            this.Tab2BtnAutoRunUpdate = new System.Windows.Forms.CheckBox();
            this.Tab2BtnAutoRunService = new System.Windows.Forms.CheckBox();
            this.TabPage3 = new System.Windows.Forms.TabPage();
            this.Tab3lbSubChannels = new System.Windows.Forms.Label();
            this.Tab3tbSubChannels = new System.Windows.Forms.TextBox();
            this.Tab3Msg = new System.Windows.Forms.Label();
            this.Tab3btnRemove = new System.Windows.Forms.Button();
            this.Tab3btnAdd = new System.Windows.Forms.Button();
            this.Tab3lvProductKey = new System.Windows.Forms.ListView();
            this.Type = new System.Windows.Forms.ColumnHeader();
            this.Key = new System.Windows.Forms.ColumnHeader();
            this.Channels = new System.Windows.Forms.ColumnHeader();
            this.TabPage4 = new System.Windows.Forms.TabPage();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.Tab4LblCopyRight = new System.Windows.Forms.Label();
            this.Tab4LblVersion2 = new System.Windows.Forms.Label();
            this.Tab4LblModel2 = new System.Windows.Forms.Label();
            this.Tab4LblModel = new System.Windows.Forms.Label();
            this.Tab4LblVersion = new System.Windows.Forms.Label();
            this.SvcManContextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.PropertyTabCtrl1.SuspendLayout();
            this.TabPage1.SuspendLayout();
            this.TabPage2.SuspendLayout();
            this.TabPage3.SuspendLayout();
            this.TabPage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // SvcManNotifyIcon
            // 
            this.SvcManNotifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.SvcManNotifyIcon.BalloonTipText = "BribeNex ware Service Manager";
            this.SvcManNotifyIcon.ContextMenuStrip = this.SvcManContextMenu;
            this.SvcManNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("SvcManNotifyIcon.Icon")));
            this.SvcManNotifyIcon.Text = "BribeNex ware Service Manager";
            this.SvcManNotifyIcon.Visible = true;
            this.SvcManNotifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SvcManNotifyIcon_MouseClick);
            // 
            // SvcManContextMenu
            // 
            this.SvcManContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SvcManMenuItem1,
            this.SvcManMenuItem2,
            this.toolStripSeparator1,
            this.SvcManMenuItem3,
            this.SvcManMenuItem4,
            this.SvcManMenuItem5,
            this.toolStripSeparator2,
            this.SvcManMenuItem6});
            this.SvcManContextMenu.Name = "SvcManContextMenu";
            this.SvcManContextMenu.Size = new System.Drawing.Size(290, 148);
            // 
            // SvcManMenuItem1
            // 
            this.SvcManMenuItem1.Name = "SvcManMenuItem1";
            this.SvcManMenuItem1.Size = new System.Drawing.Size(289, 22);
            this.SvcManMenuItem1.Text = "Start Services";
            this.SvcManMenuItem1.Click += new System.EventHandler(this.SvcManMenuItem1_Click);
            // 
            // SvcManMenuItem2
            // 
            this.SvcManMenuItem2.Name = "SvcManMenuItem2";
            this.SvcManMenuItem2.Size = new System.Drawing.Size(289, 22);
            this.SvcManMenuItem2.Text = "Stop Services";
            this.SvcManMenuItem2.Click += new System.EventHandler(this.SvcManMenuItem2_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(286, 6);
            // 
            // SvcManMenuItem3
            // 
            this.SvcManMenuItem3.Name = "SvcManMenuItem3";
            this.SvcManMenuItem3.Size = new System.Drawing.Size(289, 22);
            this.SvcManMenuItem3.Text = "View the service properties";
            this.SvcManMenuItem3.Click += new System.EventHandler(this.SvcManMenuItem3_Click);
            // 
            // SvcManMenuItem4
            // 
            this.SvcManMenuItem4.Name = "SvcManMenuItem4";
            this.SvcManMenuItem4.Size = new System.Drawing.Size(289, 22);
            this.SvcManMenuItem4.Text = "View the BribeNex ware Tool";
            this.SvcManMenuItem4.Click += new System.EventHandler(this.SvcManMenuItem4_Click);
            // 
            // SvcManMenuItem5
            // 
            this.SvcManMenuItem5.Name = "SvcManMenuItem5";
            this.SvcManMenuItem5.Size = new System.Drawing.Size(289, 22);
            this.SvcManMenuItem5.Text = "Start the BribeNex ware Update Manager";
            this.SvcManMenuItem5.Click += new System.EventHandler(this.SvcManMenuItem5_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(286, 6);
            // 
            // SvcManMenuItem6
            // 
            this.SvcManMenuItem6.Name = "SvcManMenuItem6";
            this.SvcManMenuItem6.Size = new System.Drawing.Size(289, 22);
            this.SvcManMenuItem6.Text = "Exit";
            this.SvcManMenuItem6.Click += new System.EventHandler(this.SvcManMenuItem6_Click);
            // 
            // BtnHide
            // 
            this.BtnHide.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnHide.Location = new System.Drawing.Point(307, 312);
            this.BtnHide.Name = "BtnHide";
            this.BtnHide.Size = new System.Drawing.Size(75, 27);
            this.BtnHide.TabIndex = 1;
            this.BtnHide.Text = "Close";
            this.BtnHide.UseVisualStyleBackColor = true;
            this.BtnHide.Click += new System.EventHandler(this.BtnHide_Click);
            // 
            // BtnApply
            // 
            this.BtnApply.Location = new System.Drawing.Point(226, 312);
            this.BtnApply.Name = "BtnApply";
            this.BtnApply.Size = new System.Drawing.Size(75, 27);
            this.BtnApply.TabIndex = 1;
            this.BtnApply.Text = "Apply";
            this.BtnApply.UseVisualStyleBackColor = true;
            this.BtnApply.Click += new System.EventHandler(this.BtnApply_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(298, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(80, 31);
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // PropertyTabCtrl1
            // 
            this.PropertyTabCtrl1.Controls.Add(this.TabPage1);
            this.PropertyTabCtrl1.Controls.Add(this.TabPage2);
            this.PropertyTabCtrl1.Controls.Add(this.TabPage3);
            this.PropertyTabCtrl1.Controls.Add(this.TabPage4);
            this.PropertyTabCtrl1.Location = new System.Drawing.Point(12, 42);
            this.PropertyTabCtrl1.Name = "PropertyTabCtrl1";
            this.PropertyTabCtrl1.SelectedIndex = 0;
            this.PropertyTabCtrl1.Size = new System.Drawing.Size(370, 269);
            this.PropertyTabCtrl1.TabIndex = 8;
            this.PropertyTabCtrl1.SelectedIndexChanged += new System.EventHandler(this.PropertyTabCtrl1_SelectedIndexChanged);
            // 
            // TabPage1
            // 
            this.TabPage1.BackColor = System.Drawing.Color.White;
            this.TabPage1.Controls.Add(this.Tab1LblLicensing2);
            this.TabPage1.Controls.Add(this.Tab1LblLicensing);
            this.TabPage1.Controls.Add(this.Tab1LblStorage2);
            this.TabPage1.Controls.Add(this.Tab1LblStorage);
            this.TabPage1.Controls.Add(this.Tab1LblMaster2);
            this.TabPage1.Controls.Add(this.Tab1LblMaster);
            this.TabPage1.Controls.Add(this.Tab1LblWatchdog2);
            this.TabPage1.Controls.Add(this.Tab1LblWatchdog);
            this.TabPage1.Controls.Add(this.Tab1BtnStopService);
            this.TabPage1.Controls.Add(this.Tab1BtnStartService);
            this.TabPage1.Location = new System.Drawing.Point(4, 23);
            this.TabPage1.Name = "TabPage1";
            this.TabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage1.Size = new System.Drawing.Size(362, 242);
            this.TabPage1.TabIndex = 0;
            this.TabPage1.Text = "Services Startup";
            this.TabPage1.UseVisualStyleBackColor = true;
            // 
            // Tab1LblLicensing2
            // 
            this.Tab1LblLicensing2.AutoSize = true;
            this.Tab1LblLicensing2.Location = new System.Drawing.Point(239, 117);
            this.Tab1LblLicensing2.Name = "Tab1LblLicensing2";
            this.Tab1LblLicensing2.Size = new System.Drawing.Size(59, 14);
            this.Tab1LblLicensing2.TabIndex = 5;
            this.Tab1LblLicensing2.Text = "Activated";
            // 
            // Tab1LblLicensing
            // 
            this.Tab1LblLicensing.AutoSize = true;
            this.Tab1LblLicensing.Location = new System.Drawing.Point(22, 117);
            this.Tab1LblLicensing.Name = "Tab1LblLicensing";
            this.Tab1LblLicensing.Size = new System.Drawing.Size(118, 14);
            this.Tab1LblLicensing.TabIndex = 4;
            this.Tab1LblLicensing.Text = "Status of Licensing :";
            // 
            // Tab1LblStorage2
            // 
            this.Tab1LblStorage2.AutoSize = true;
            this.Tab1LblStorage2.Location = new System.Drawing.Point(239, 87);
            this.Tab1LblStorage2.Name = "Tab1LblStorage2";
            this.Tab1LblStorage2.Size = new System.Drawing.Size(54, 14);
            this.Tab1LblStorage2.TabIndex = 3;
            this.Tab1LblStorage2.Text = "Stopped";
            // 
            // Tab1LblStorage
            // 
            this.Tab1LblStorage.AutoSize = true;
            this.Tab1LblStorage.Location = new System.Drawing.Point(22, 87);
            this.Tab1LblStorage.Name = "Tab1LblStorage";
            this.Tab1LblStorage.Size = new System.Drawing.Size(155, 14);
            this.Tab1LblStorage.TabIndex = 3;
            this.Tab1LblStorage.Text = "Status of Storage Service :";
            // 
            // Tab1LblMaster2
            // 
            this.Tab1LblMaster2.AutoSize = true;
            this.Tab1LblMaster2.Location = new System.Drawing.Point(239, 56);
            this.Tab1LblMaster2.Name = "Tab1LblMaster2";
            this.Tab1LblMaster2.Size = new System.Drawing.Size(54, 14);
            this.Tab1LblMaster2.TabIndex = 3;
            this.Tab1LblMaster2.Text = "Stopped";
            // 
            // Tab1LblMaster
            // 
            this.Tab1LblMaster.AutoSize = true;
            this.Tab1LblMaster.Location = new System.Drawing.Point(22, 56);
            this.Tab1LblMaster.Name = "Tab1LblMaster";
            this.Tab1LblMaster.Size = new System.Drawing.Size(148, 14);
            this.Tab1LblMaster.TabIndex = 3;
            this.Tab1LblMaster.Text = "Status of Master Service :";
            // 
            // Tab1LblWatchdog2
            // 
            this.Tab1LblWatchdog2.AutoSize = true;
            this.Tab1LblWatchdog2.Location = new System.Drawing.Point(239, 24);
            this.Tab1LblWatchdog2.Name = "Tab1LblWatchdog2";
            this.Tab1LblWatchdog2.Size = new System.Drawing.Size(54, 14);
            this.Tab1LblWatchdog2.TabIndex = 3;
            this.Tab1LblWatchdog2.Text = "Stopped";
            // 
            // Tab1LblWatchdog
            // 
            this.Tab1LblWatchdog.AutoSize = true;
            this.Tab1LblWatchdog.Location = new System.Drawing.Point(22, 24);
            this.Tab1LblWatchdog.Name = "Tab1LblWatchdog";
            this.Tab1LblWatchdog.Size = new System.Drawing.Size(169, 14);
            this.Tab1LblWatchdog.TabIndex = 3;
            this.Tab1LblWatchdog.Text = "Status of Watchdog Service :";
            // 
            // Tab1BtnStopService
            // 
            this.Tab1BtnStopService.Enabled = false;
            this.Tab1BtnStopService.Location = new System.Drawing.Point(64, 190);
            this.Tab1BtnStopService.Name = "Tab1BtnStopService";
            this.Tab1BtnStopService.Size = new System.Drawing.Size(241, 34);
            this.Tab1BtnStopService.TabIndex = 2;
            this.Tab1BtnStopService.Text = "Stop BribeNex ware Services";
            this.Tab1BtnStopService.UseVisualStyleBackColor = true;
            this.Tab1BtnStopService.Click += new System.EventHandler(this.Tab1BtnStopService_Click);
            // 
            // Tab1BtnStartService
            // 
            this.Tab1BtnStartService.Location = new System.Drawing.Point(64, 149);
            this.Tab1BtnStartService.Name = "Tab1BtnStartService";
            this.Tab1BtnStartService.Size = new System.Drawing.Size(241, 34);
            this.Tab1BtnStartService.TabIndex = 2;
            this.Tab1BtnStartService.Text = "Start BribeNex ware Services";
            this.Tab1BtnStartService.UseVisualStyleBackColor = true;
            this.Tab1BtnStartService.Click += new System.EventHandler(this.Tab1BtnStartService_Click);
            // 
            // TabPage2
            // 
            this.TabPage2.Controls.Add(this.Tab2BtnAutoRunUpdate);
            this.TabPage2.Controls.Add(this.Tab2BtnAutoRunService);
            this.TabPage2.Location = new System.Drawing.Point(4, 23);
            this.TabPage2.Name = "TabPage2";
            this.TabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage2.Size = new System.Drawing.Size(362, 242);
            this.TabPage2.TabIndex = 1;
            this.TabPage2.Text = "Settings";
            this.TabPage2.UseVisualStyleBackColor = true;
            // 
            // Tab2BtnAutoRunUpdate
            // 
            this.Tab2BtnAutoRunUpdate.AutoSize = true;
            this.Tab2BtnAutoRunUpdate.Location = new System.Drawing.Point(20, 49);
            this.Tab2BtnAutoRunUpdate.Name = "Tab2BtnAutoRunUpdate";
            this.Tab2BtnAutoRunUpdate.Size = new System.Drawing.Size(314, 18);
            this.Tab2BtnAutoRunUpdate.TabIndex = 1;
            this.Tab2BtnAutoRunUpdate.Text = "Run BribeNex ware Update Manager, when booting OS.";
            this.Tab2BtnAutoRunUpdate.UseVisualStyleBackColor = true;
            this.Tab2BtnAutoRunUpdate.Click += new System.EventHandler(this.Tab2_CheckedChanged);
            // 
            // Tab2BtnAutoRunService
            // 
            this.Tab2BtnAutoRunService.AutoSize = true;
            this.Tab2BtnAutoRunService.Location = new System.Drawing.Point(20, 23);
            this.Tab2BtnAutoRunService.Name = "Tab2BtnAutoRunService";
            this.Tab2BtnAutoRunService.Size = new System.Drawing.Size(268, 18);
            this.Tab2BtnAutoRunService.TabIndex = 0;
            this.Tab2BtnAutoRunService.Text = "Run BribeNex ware Services, when booting OS.";
            this.Tab2BtnAutoRunService.UseVisualStyleBackColor = true;
            this.Tab2BtnAutoRunService.Click += new System.EventHandler(this.Tab2_CheckedChanged);
            // 
            // TabPage3
            // 
            this.TabPage3.Controls.Add(this.Tab3lbSubChannels);
            this.TabPage3.Controls.Add(this.Tab3tbSubChannels);
            this.TabPage3.Controls.Add(this.Tab3Msg);
            this.TabPage3.Controls.Add(this.Tab3btnRemove);
            this.TabPage3.Controls.Add(this.Tab3btnAdd);
            this.TabPage3.Controls.Add(this.Tab3lvProductKey);
            this.TabPage3.Location = new System.Drawing.Point(4, 23);
            this.TabPage3.Name = "TabPage3";
            this.TabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage3.Size = new System.Drawing.Size(362, 242);
            this.TabPage3.TabIndex = 3;
            this.TabPage3.Text = "제품 키";
            this.TabPage3.UseVisualStyleBackColor = true;
            // 
            // Tab3lbSubChannels
            // 
            this.Tab3lbSubChannels.AutoSize = true;
            this.Tab3lbSubChannels.BackColor = System.Drawing.SystemColors.MenuBar;
            this.Tab3lbSubChannels.Location = new System.Drawing.Point(8, 128);
            this.Tab3lbSubChannels.Name = "Tab3lbSubChannels";
            this.Tab3lbSubChannels.Size = new System.Drawing.Size(38, 14);
            this.Tab3lbSubChannels.TabIndex = 5;
            this.Tab3lbSubChannels.Text = "label1";
            // 
            // Tab3tbSubChannels
            // 
            this.Tab3tbSubChannels.BackColor = System.Drawing.SystemColors.MenuBar;
            this.Tab3tbSubChannels.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Tab3tbSubChannels.Location = new System.Drawing.Point(6, 124);
            this.Tab3tbSubChannels.Name = "Tab3tbSubChannels";
            this.Tab3tbSubChannels.ReadOnly = true;
            this.Tab3tbSubChannels.Size = new System.Drawing.Size(350, 22);
            this.Tab3tbSubChannels.TabIndex = 4;
            // 
            // Tab3Msg
            // 
            this.Tab3Msg.AutoSize = true;
            this.Tab3Msg.Location = new System.Drawing.Point(6, 151);
            this.Tab3Msg.Name = "Tab3Msg";
            this.Tab3Msg.Size = new System.Drawing.Size(195, 14);
            this.Tab3Msg.TabIndex = 3;
            this.Tab3Msg.Text = "제품 키가 등록되어 있지 않습니다.";
            // 
            // Tab3btnRemove
            // 
            this.Tab3btnRemove.Location = new System.Drawing.Point(184, 204);
            this.Tab3btnRemove.Name = "Tab3btnRemove";
            this.Tab3btnRemove.Size = new System.Drawing.Size(75, 23);
            this.Tab3btnRemove.TabIndex = 2;
            this.Tab3btnRemove.Text = "Remove";
            this.Tab3btnRemove.UseVisualStyleBackColor = true;
            // 
            // Tab3btnAdd
            // 
            this.Tab3btnAdd.Location = new System.Drawing.Point(103, 204);
            this.Tab3btnAdd.Name = "Tab3btnAdd";
            this.Tab3btnAdd.Size = new System.Drawing.Size(75, 23);
            this.Tab3btnAdd.TabIndex = 1;
            this.Tab3btnAdd.Text = "Add";
            this.Tab3btnAdd.UseVisualStyleBackColor = true;
            this.Tab3btnAdd.Visible = false;
            // 
            // Tab3lvProductKey
            // 
            this.Tab3lvProductKey.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Type,
            this.Key,
            this.Channels});
            this.Tab3lvProductKey.FullRowSelect = true;
            this.Tab3lvProductKey.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.Tab3lvProductKey.Location = new System.Drawing.Point(6, 6);
            this.Tab3lvProductKey.Name = "Tab3lvProductKey";
            this.Tab3lvProductKey.Size = new System.Drawing.Size(350, 119);
            this.Tab3lvProductKey.TabIndex = 0;
            this.Tab3lvProductKey.UseCompatibleStateImageBehavior = false;
            this.Tab3lvProductKey.View = System.Windows.Forms.View.Details;
            this.Tab3lvProductKey.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.Tab3lvProductKey_ItemSelectionChanged);
            // 
            // Type
            // 
            this.Type.Text = "";
            this.Type.Width = 25;
            // 
            // Key
            // 
            this.Key.Text = "제품 키 목록";
            this.Key.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Key.Width = 255;
            // 
            // Channels
            // 
            this.Channels.Text = "채널";
            this.Channels.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Channels.Width = 66;
            // 
            // TabPage4
            // 
            this.TabPage4.Controls.Add(this.pictureBox2);
            this.TabPage4.Controls.Add(this.Tab4LblCopyRight);
            this.TabPage4.Controls.Add(this.Tab4LblVersion2);
            this.TabPage4.Controls.Add(this.Tab4LblModel2);
            this.TabPage4.Controls.Add(this.Tab4LblModel);
            this.TabPage4.Controls.Add(this.Tab4LblVersion);
            this.TabPage4.Location = new System.Drawing.Point(4, 23);
            this.TabPage4.Name = "TabPage4";
            this.TabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage4.Size = new System.Drawing.Size(362, 242);
            this.TabPage4.TabIndex = 4;
            this.TabPage4.Text = "S/W Version";
            this.TabPage4.UseVisualStyleBackColor = true;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(21, 28);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(32, 32);
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            // 
            // Tab4LblCopyRight
            // 
            this.Tab4LblCopyRight.AutoSize = true;
            this.Tab4LblCopyRight.Location = new System.Drawing.Point(18, 94);
            this.Tab4LblCopyRight.Name = "Tab4LblCopyRight";
            this.Tab4LblCopyRight.Size = new System.Drawing.Size(251, 14);
            this.Tab4LblCopyRight.TabIndex = 9;
            this.Tab4LblCopyRight.Text = "Copyright (C) Example Vision Co.,Ltd.";
            // 
            // Tab4LblVersion2
            // 
            this.Tab4LblVersion2.AutoSize = true;
            this.Tab4LblVersion2.Location = new System.Drawing.Point(140, 50);
            this.Tab4LblVersion2.Name = "Tab4LblVersion2";
            this.Tab4LblVersion2.Size = new System.Drawing.Size(89, 14);
            this.Tab4LblVersion2.TabIndex = 8;
            this.Tab4LblVersion2.Text = "V1.00_090731";
            // 
            // Tab4LblModel2
            // 
            this.Tab4LblModel2.AutoSize = true;
            this.Tab4LblModel2.Location = new System.Drawing.Point(140, 27);
            this.Tab4LblModel2.Name = "Tab4LblModel2";
            this.Tab4LblModel2.Size = new System.Drawing.Size(67, 14);
            this.Tab4LblModel2.TabIndex = 7;
            this.Tab4LblModel2.Text = "SNS-SF032";
            // 
            // Tab4LblModel
            // 
            this.Tab4LblModel.AutoSize = true;
            this.Tab4LblModel.Location = new System.Drawing.Point(70, 27);
            this.Tab4LblModel.Name = "Tab4LblModel";
            this.Tab4LblModel.Size = new System.Drawing.Size(47, 14);
            this.Tab4LblModel.TabIndex = 6;
            this.Tab4LblModel.Text = "Model :";
            // 
            // Tab4LblVersion
            // 
            this.Tab4LblVersion.AutoSize = true;
            this.Tab4LblVersion.Location = new System.Drawing.Point(70, 50);
            this.Tab4LblVersion.Name = "Tab4LblVersion";
            this.Tab4LblVersion.Size = new System.Drawing.Size(55, 14);
            this.Tab4LblVersion.TabIndex = 5;
            this.Tab4LblVersion.Text = "Version :";
            // 
            // PropertiesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(394, 353);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.PropertyTabCtrl1);
            this.Controls.Add(this.BtnHide);
            this.Controls.Add(this.BtnApply);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropertiesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BribeNex ware Service Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PropertiesForm_FormClosing);
            this.Shown += new System.EventHandler(this.PropertiesForm_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PropertiesForm_KeyUp);
            this.SvcManContextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.PropertyTabCtrl1.ResumeLayout(false);
            this.TabPage1.ResumeLayout(false);
            this.TabPage1.PerformLayout();
            this.TabPage2.ResumeLayout(false);
            this.TabPage2.PerformLayout();
            this.TabPage3.ResumeLayout(false);
            this.TabPage3.PerformLayout();
            this.TabPage4.ResumeLayout(false);
            this.TabPage4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.NotifyIcon SvcManNotifyIcon;
        private System.Windows.Forms.ContextMenuStrip SvcManContextMenu;
        private System.Windows.Forms.ToolStripMenuItem SvcManMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem SvcManMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem SvcManMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem SvcManMenuItem6;
        private System.Windows.Forms.Button BtnHide;
        private System.Windows.Forms.Button BtnApply;
        private System.Windows.Forms.ToolStripMenuItem SvcManMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem SvcManMenuItem5;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TabControl PropertyTabCtrl1;
        private System.Windows.Forms.TabPage TabPage1;
        private System.Windows.Forms.Label Tab1LblLicensing2;
        private System.Windows.Forms.Label Tab1LblLicensing;
        private System.Windows.Forms.Label Tab1LblStorage2;
        private System.Windows.Forms.Label Tab1LblStorage;
        private System.Windows.Forms.Label Tab1LblMaster2;
        private System.Windows.Forms.Label Tab1LblMaster;
        private System.Windows.Forms.Label Tab1LblWatchdog2;
        private System.Windows.Forms.Label Tab1LblWatchdog;
        private System.Windows.Forms.Button Tab1BtnStopService;
        private System.Windows.Forms.Button Tab1BtnStartService;
        private System.Windows.Forms.TabPage TabPage2;
        private System.Windows.Forms.CheckBox Tab2BtnAutoRunUpdate;
        private System.Windows.Forms.CheckBox Tab2BtnAutoRunService;
        private System.Windows.Forms.TabPage TabPage3;
        private System.Windows.Forms.ListView Tab3lvProductKey;
        private System.Windows.Forms.ColumnHeader Type;
        private System.Windows.Forms.ColumnHeader Key;
        private System.Windows.Forms.ColumnHeader Channels;
        private System.Windows.Forms.TabPage TabPage4;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label Tab4LblCopyRight;
        private System.Windows.Forms.Label Tab4LblVersion2;
        private System.Windows.Forms.Label Tab4LblModel2;
        private System.Windows.Forms.Label Tab4LblModel;
        private System.Windows.Forms.Label Tab4LblVersion;
        private System.Windows.Forms.Button Tab3btnRemove;
        private System.Windows.Forms.Button Tab3btnAdd;
        private System.Windows.Forms.Label Tab3Msg;
        private System.Windows.Forms.TextBox Tab3tbSubChannels;
        private System.Windows.Forms.Label Tab3lbSubChannels;

        #endregion

    }
}

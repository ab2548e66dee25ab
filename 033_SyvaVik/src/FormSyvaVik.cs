/*
 * Runs a tray-resident updater window that checks an HTTP update server, picks a newer package
 * from a downloaded history file, downloads it, stops two related programs and launches the
 * package as the installer. Work starts either from the UI or from a timer. HTTPServerCheck runs
 * on a worker thread, then hands control back to the form's thread through WndProc with
 * UM_START_UPGRADE, where UpdateProcess runs the steps in order: lock check, history download,
 * analysis, then UpdateBribeNexProcess. The flags m_bUpgrading and m_fCloseUpdater are shared by
 * these paths to block re-entry, closing and UI re-enabling while an update runs. Progress and log
 * lines reach controls through Invoke-aware helpers, and a thread-local CBT hook translates the
 * buttons of message boxes.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CommonLib.Control;
using LangLib;
using NiwLib.NiwInfo;
using UpdateCommon;

namespace SyvaVik
{
    public partial class FormSyvaVik : Form
    {
        #region "Constants"

        /// <summary>
        /// Passed to SetWindowsHookEx as the hook type, and CBTHookProc also compares incoming hook
        /// codes against this value.
        /// </summary>
        public const int WH_CBT = 5;
        /// <summary>
        /// Cap on entries in listBoxHistory; DisplayMessage drops the oldest entry once this count
        /// is reached.
        /// </summary>
        private const int MAX_LOG_LINE_COUNT = 100;
        /// <summary>
        /// Custom window message handled in WndProc, whose wParam selects the action to run.
        /// </summary>
        private const int UM_NOTIFYINTERNALCONFIGCHANGED = 0x7EB; //2027
        /// <summary>
        /// Posted to this form from the worker thread once the server answers, so that
        /// UpdateProcess runs on the form's thread.
        /// </summary>
        private const int UM_START_UPGRADE = 0x800; //2048
        
        /// <summary>
        /// Indices into imageTray for the tray menu item icons.
        /// </summary>
        private const int IMAGE_SHOW = 0;
        private const int IMAGE_HIDE = 1;
        private const int IMAGE_TOP = 2;
        private const int IMAGE_CHECK = 3;
        private const int IMAGE_SETUP = 4;
        private const int IMAGE_EXIT = 5;
        private const int IMAGE_INFO = 6;
        
        #endregion

        #region "Enum"

        /// <summary>
        /// Delegates used to re-enter the matching helper through Invoke when it is called off the
        /// UI thread.
        /// </summary>
        private delegate void SetTrayEnable(bool fOnOff);
        private delegate void SetMainFormEnable(bool fOnOff);
        private delegate void SetDisplayItems(int nLevel, string szMessage);

        #endregion

        #region "Member Variables"

        /// <summary>
        /// Signature of the native CBT hook callback registered with SetWindowsHookEx.
        /// </summary>
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Window handle captured on first activation and used as the target of the
        /// UM_START_UPGRADE message built in HTTPServerCheck.
        /// </summary>
        IntPtr m_nHandle = IntPtr.Zero;

        /// <summary>
        /// HTTP client for the update server, created with the server address resolved at
        /// construction; MenuItemSetup_Click replaces it after the settings are saved.
        /// </summary>
        ClassUpdateHTTP updateHTTP = new ClassUpdateHTTP(GetServerIP());
        String m_szPrevLanguage = "";
        /// <summary>
        /// Remote folder path joined from the group name and the Layer2–Layer5 settings with "/",
        /// then passed to SetHTTPModel at the start of each update.
        /// </summary>
        String m_szUpdateFolder = "";
        /// <summary>
        /// Local download folder read from settings; the constructor normalizes it to end with
        /// exactly one backslash before any file names are appended.
        /// </summary>
        String m_szDownloadPath = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "DownloadFolder");
        /// <summary>
        /// Progress window created lazily by DisplayProcess and closed when a download reports
        /// fOnOff false.
        /// </summary>
        Form frmProgress;

        /// <summary>
        /// Set when the target package file already exists locally, and handed to Download as its
        /// resume flag.
        /// </summary>
        bool m_bResumeFile { get; set; }
        
        FormBribeNexSetup frmSetup = new FormBribeNexSetup();
        /// <summary>
        /// Holds the confirmation dialog built by UserUpdateConfirm; its Tag carries the
        /// release-note file name that ButtonRelease_Click and DownloadProgram read back.
        /// </summary>
        Form frmMessage = new Form();
        Label labelProgress = new Label();
        ProgressBar progressHTTP = new ProgressBar();
        ClassFileLog m_FileLog = new ClassFileLog(NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "DownloadFolder") + "\\Log\\update_log_");
        /// <summary>
        /// Set by ReleaseNoteDownload when the note was fetched or none is listed, then passed to
        /// Download.
        /// </summary>
        bool m_bReleaseNote { get; set; }
        /// <summary>
        /// Set after the installer has started and the form has closed, so UpdateProcess skips its
        /// result message and UI re-enabling.
        /// </summary>
        bool m_fCloseUpdater = false;

        /// <summary>
        /// Keeps the hook delegate referenced by the form so the garbage collector does not reclaim
        /// it while the native hook still calls it.
        /// </summary>
        private HookProc CBTHookProcedure;
        /// <summary>
        /// Static because CBTHookProc is static and needs this handle for CallNextHookEx; it is
        /// zero until the first activation installs the hook.
        /// </summary>
        private static int m_hCBTHook = 0;

        /// <summary>
        /// Worker thread that runs HTTPServerCheck; a new one is created for each check.
        /// </summary>
        private Thread m_thHTTPServer;
        /// <summary>
        /// True until the first Activated event has finished; while set, the error and info message
        /// boxes in the update steps stay hidden.
        /// </summary>
        private bool m_fFirstTime = true;
        /// <summary>
        /// Guards against overlapping updates: set at the start of UpdateProcess, and checked by
        /// the timer, the check entry points, WndProc and FormClosing.
        /// </summary>
        private bool m_bUpgrading;

        #endregion

        #region "Libaray Method"

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hwnd, int wMsg, int wParam, int lParam);
        
        /// <summary>
        /// Used with WH_CBT and the current thread id, so the hook sees only windows created on the
        /// UI thread, including message boxes.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Replaces the text of a dialog control by its id; CBTHookProc uses it on standard message
        /// box buttons.
        /// </summary>
        [DllImport("user32")]
        public static extern int SetDlgItemText(IntPtr hDlg, int nIDDlgItem, string lpString);

        #endregion

        #region "Constructural Method"

        /// <summary>
        /// Loads the message table before any text is needed, builds the remote folder path and
        /// prepares the local download and log folders. An empty DownloadFolder setting makes the
        /// Substring call throw here.
        /// </summary>
        public FormSyvaVik()
        {
            this.InitializeComponent();

            m_bReleaseNote = false;
            m_bReleaseNote = false;

            ClassDefine.AllocMessage();
            // With Layer2..Layer5 set to a, b, c, d, this gives the group name followed by
            // /a/b/c/d.
            m_szUpdateFolder = ClassDefine.BRIBENEX_GROUP_NAME + "/" + NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "Layer2")
                + "/" + NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "Layer3")
                + "/" + NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "Layer4")
                + "/" + NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "Layer5");

            MenuItemShow.Image = imageTray.Images[IMAGE_SHOW];
            MenuItemSetup.Image = imageTray.Images[IMAGE_SETUP];
            MenuItemExit.Image = imageTray.Images[IMAGE_EXIT];
            
            // A trailing backslash is removed first so the folder checks below see a plain path,
            // and the separator is added back once at the end.
            if (m_szDownloadPath.Substring(m_szDownloadPath.Length - 1, 1) == "\\")
            {
                m_szDownloadPath = m_szDownloadPath.Substring(0, m_szDownloadPath.Length - 1);
            }
            if (!Directory.Exists(m_szDownloadPath))
            {
                Directory.CreateDirectory(m_szDownloadPath);
            }
            if (!Directory.Exists(m_szDownloadPath + "\\Log"))
            {
                Directory.CreateDirectory(m_szDownloadPath + "\\Log");
            }
            // From here on m_szDownloadPath always ends in a backslash, and later code appends
            // file names to it directly.
            m_szDownloadPath += "\\";

            this.SetLastUpdateInfo();
        }

        #endregion

        #region "Callback Event"

        private void FormSyvaVik_Activated(object sender, EventArgs e)
        {
            // Activated fires on every activation; the flag limits the one-time setup to the first
            // one.
            if (m_fFirstTime)
            {
                this.CBTHookProcedure = new HookProc(CBTHookProc);
                // Installs a thread-local CBT hook on the UI thread so later message boxes get
                // localized button texts.
                m_hCBTHook = SetWindowsHookEx(WH_CBT, this.CBTHookProcedure, (IntPtr)0, AppDomain.GetCurrentThreadId());

                // Hides the window straight after it first appears, leaving only the tray icon,
                // and clears the progress callback.
                this.ButtonHide_Click(sender, e);
               
                // The handle is captured here because HTTPServerCheck builds its message from it
                // on another thread.
                m_nHandle = this.Handle;
                this.SetScreenLanguage();
                
                // With AutoCheck set to Y, a check starts immediately; DoEvents lets the hide and
                // language changes paint before the worker thread starts.
                if (NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "AutoCheck") == "Y")
                {
                    Application.DoEvents();
                    this.CheckUpdateInformation(false);
                }

                // The periodic timer starts only after the first check is launched, and
                // timerCycle_Tick also checks AutoCheck on every tick.
                this.timerCycle.Enabled = true;
                this.timerCycle.Start();

                m_fFirstTime = false;
            }
        }

        private void FormSyvaVik_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while an update is running; UpdateBribeNexProcess clears
            // m_bUpgrading before it calls Close so its own close goes through.
            if (m_bUpgrading)
            {
                e.Cancel = true;
                return;
            }

            ClassDefine.ReleaseMessage();

            // Removes the CBT hook installed on first activation.
            UnhookWindowsHookEx(m_hCBTHook);
        }
                
        private void TrayIcon_DoubleClick(object sender, EventArgs e)
        {
            // The tray double-click shows the window while the Show menu item is enabled and hides
            // it otherwise.
            if (MenuItemShow.Enabled)
            {
                MenuItemShow_Click(sender, e);
            }
            else
            {
                this.ButtonHide_Click(sender, e);
            }
        }

        private void MenuItemShow_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            frmSetup.Hide();
            this.Show();
            this.BringToFront();
            this.Activate();
            // Attaching DisplayProcess here is what lets downloads show a progress window;
            // ButtonHide_Click sets the callback back to null.
            this.updateHTTP.ProgressView = new ClassUpdateHTTP.DisplayProgress(this.DisplayProcess);
        }

        private void MenuItemSetup_Click(object sender, EventArgs e)
        {
            this.ButtonHide_Click(sender, e);
            if (!frmSetup.Visible)
            {
                frmSetup.TopMost = true;
                // Shown modally; on OK the HTTP client is rebuilt so a changed server address or
                // type is used by the next check.
                if (frmSetup.ShowDialog() == DialogResult.OK)
                {
                    // The new client has no progress callback until MenuItemShow_Click assigns
                    // one; the main window is hidden at this point.
                    this.updateHTTP = null;
                    this.updateHTTP = new ClassUpdateHTTP(GetServerIP());
                }
            }
        }

        private void MenuItemExit_Click(object sender, EventArgs e)
        {
            // If the confirmation box itself throws, the error is written to debug output and the
            // form still closes.
            try
            {
                DialogResult dResult = MessageBox.Show(ClassDefine.GetMessage(30) + Environment.NewLine + ClassDefine.GetMessage(31), ClassDefine.GetMessage(32), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                if (dResult == DialogResult.Cancel) return;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Close Message Error : " + ex.Message);
            }

            this.Close();
        }
                
        private void ButtonView_Click(object sender, EventArgs e)
        {
            // An empty LastReleaseNote setting means no note is known, so the user gets a message
            // instead of a viewer.
            if (NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "LastReleaseNote") == "")
            {
                MessageBox.Show(ClassDefine.GetMessage(33), ClassDefine.GetMessage(90), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            this.ViewReleaseNote(NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "LastReleaseNote"));
        }

        private void ButtonUpdate_Click(object sender, EventArgs e)
        {
            // Shows the window first so the progress callback is attached before the check begins.
            this.MenuItemShow_Click(sender, e);
            this.CheckUpdateInformation(true);
        }

        private void ButtonLogDel_Click(object sender, EventArgs e)
        {
            this.listBoxHistory.Items.Clear();
        }

        private void ButtonHide_Click(object sender, EventArgs e)
        {
            // A minimized or maximized window is shown before it is hidden.
            if (this.WindowState != FormWindowState.Normal)
            {
                this.Show();
            }
            this.Hide();
            // Without a callback the HTTP client has no progress window to drive while the form is
            // hidden.
            this.updateHTTP.ProgressView = null;
        }

        #endregion

        #region "User Method"

        /// <summary>
        /// Adds an indented line to the history list and the file log, marshaling to the UI thread
        /// when needed. Each level adds six dots, so level 2 with text X becomes ............X.
        /// When the list already holds 100 entries the oldest is removed before adding, and the new
        /// last item is selected so the list scrolls to it.
        /// </summary>
        private void DisplayMessage(int nLevel, String szMessage)
        {
            if (listBoxHistory.InvokeRequired)
            {
                SetDisplayItems SetDisplay = new SetDisplayItems(DisplayMessage);

                object[] objList = { nLevel, szMessage };

                Invoke(SetDisplay, objList);
            }
            else
            {
                string szGap = "";

                for (int i = 0; i < nLevel; i++)
                {
                    szGap += "......";
                }

                if (listBoxHistory.Items.Count >= MAX_LOG_LINE_COUNT)
                {
                    listBoxHistory.Items.RemoveAt(0);
                }

                listBoxHistory.Items.Add(szGap + szMessage);
                listBoxHistory.SetSelected(listBoxHistory.Items.Count - 1, true);

                m_FileLog.WriteLog(szGap + szMessage);
            }
        }

        /// <summary>
        /// Enables or disables the whole tray menu, marshaling to the UI thread when called from
        /// the worker.
        /// </summary>
        private void TrayIconEnable(bool fOnOff)
        {
            if (trayMenu.InvokeRequired)
            {
                SetTrayEnable SetTray = new SetTrayEnable(TrayIconEnable);

                object[] objList = { fOnOff };

                Invoke(SetTray, objList);
            }
            else
            {
                trayMenu.Enabled = fOnOff;
            }
        }

        /// <summary>
        /// Enables or disables the four buttons together; HTTPServerCheck turns them off and the
        /// end of the check or update turns them back on.
        /// </summary>
        private void MainFormEnable(bool fOnOff)
        {
            if (ButtonUpdate.InvokeRequired)
            {
                SetMainFormEnable SetMain = new SetMainFormEnable(MainFormEnable);

                object[] objList = { fOnOff };

                Invoke(SetMain, objList);
            }
            else
            {
                ButtonView.Enabled = fOnOff;
                ButtonUpdate.Enabled = fOnOff;
                ButtonLogDel.Enabled = fOnOff;
                ButtonHide.Enabled = fOnOff;
            }
        }

        private void DisplayErrorMessage(String szMessage)
        {
            Debug.WriteLine(szMessage);
        }

        /// <summary>
        /// Progress callback for the HTTP client. A call with fOnOff false closes the progress
        /// window; any other call creates it on first use and then sets the bar to nCur out of
        /// nMax.
        /// </summary>
        private void DisplayProcess(String szFileName, bool fOnOff, int nMax, int nCur, long nFileSize, DateTime dtStartTime)
        {
            if (!fOnOff)
            {
                this.frmProgress.Close();
                return;
            }

            // A new window is built whenever the previous one was closed, because Close disposes a
            // form that was opened with Show.
            if (frmProgress == null || frmProgress.IsDisposed)
            {
                frmProgress = new Form();
                frmProgress.Controls.Clear();
                frmProgress.WindowState = FormWindowState.Normal;
                frmProgress.StartPosition = FormStartPosition.CenterScreen;
                frmProgress.TopMost = true;
                frmProgress.Text = ClassDefine.GetMessage(105);
                frmProgress.ControlBox = false;
                frmProgress.Width = 350;
                frmProgress.Height = 100;
                frmProgress.SizeGripStyle = SizeGripStyle.Hide;
                frmProgress.FormBorderStyle = FormBorderStyle.Fixed3D;
                                
                this.labelProgress = new Label();
                this.labelProgress.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
                this.labelProgress.Left = 10;
                this.labelProgress.Top = 10;
                this.labelProgress.Width = this.frmProgress.Width - 20;
                this.labelProgress.Height = 20;
                this.labelProgress.TextAlign = ContentAlignment.MiddleRight;
                this.labelProgress.AutoSize = false;
                this.labelProgress.AutoEllipsis = true;

                this.labelProgress.Text = szFileName;
                this.frmProgress.Controls.Add(this.labelProgress);
                this.progressHTTP = new ProgressBar();
                this.progressHTTP.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
                this.progressHTTP.Left = 10;
                this.progressHTTP.Top = 40;
                this.progressHTTP.Width = this.frmProgress.Width - 30;
                this.progressHTTP.Height = 10;
                this.frmProgress.Controls.Add(this.progressHTTP);

                frmProgress.Show();
                // DoEvents lets the new window paint before the download continues on this thread.
                Application.DoEvents();
            }
            // Maximum is set before Value; with nMax 200 and nCur 50 the bar shows a quarter.
            this.progressHTTP.Maximum = nMax;
            this.progressHTTP.Minimum = 0;
            this.progressHTTP.Value = nCur;
        }

        private void SetLastUpdateInfo()
        {
            DateTime dtUpdate = ClassDefine.DTFormat(NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "LastUpdateDate"));

            // The version label keeps only the characters from index 10 on; AnalysisUpdateHistory
            // compares this label text with the versions in the history file.
            labelVersion.Text = NVRUtil.GetVersion().Substring(10);
            labelDate.Text = dtUpdate.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Entry point for manual, timed and first-start checks; it starts a worker only when no
        /// update is running and a server address is known.
        /// </summary>
        private void CheckUpdateInformation(bool fView)
        {
            if (m_bUpgrading)
            {
                return;
            }

            // An empty address, whether from settings or a failed URL lookup, logs a message and
            // starts no thread.
            if (GetServerIP() != "")
            {
                this.m_thHTTPServer = new Thread(new ThreadStart(this.HTTPServerCheck));
                this.m_thHTTPServer.Start();
            }
            else
            {
                DisplayMessage(1, ClassDefine.GetMessage(78));
            }
        }
                
        /// <summary>
        /// Runs the update steps in order on the UI thread, stopping at the first step that returns
        /// false. Any exception from a step is written to debug output, and the UI is re-enabled
        /// afterwards unless the installer has already been launched and the form closed.
        /// </summary>
        private void UpdateProcess()
        {
            m_bUpgrading = true;
            bool bResult = true;
            // Starts as true but AnalysisUpdateHistory resets it to false first, and sets it again
            // only when the user declines the confirmation or the stop of running programs; it
            // then picks which of the two result messages is logged.
            bool bNet_i = true;

            try
            {
                // Points the client at the current server and remote folder before any download,
                // since either may have changed in setup.
                updateHTTP.SetHTTPModel(GetServerIP(), m_szUpdateFolder);

                DisplayMessage(0, "Start BribeNex ware Update... [" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]");

                // 다운로드중인지 체크
                if (bResult)
                {
                    bResult = this.LockingCheck();
                }

                // 정보파일 다운로드
                if (bResult)
                {
                    bResult = this.HistoryFileDownload();
                }
                // 이력 분석
                if (bResult)
                {
                    bResult = this.AnalysisUpdateHistory(ref bNet_i);
                }

                // After the installer has launched, m_fCloseUpdater is set, so neither result
                // message nor the UI re-enabling below runs.
                if (bResult && !m_fCloseUpdater)
                {
                    if (bNet_i)
                    {
                        DisplayMessage(1, ClassDefine.GetMessage(87));
                    }
                    else
                    {
                        DisplayMessage(1, ClassDefine.GetMessage(88));
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Update Error : " + ex.Message);
            }

            if (!m_fCloseUpdater)
            {
                this.DisplayMessage(0, "");
            
                m_bUpgrading = false;

                this.TrayIconEnable(true);
                this.MainFormEnable(true);
            }
        }

        /// <summary>
        /// Fails the update when the server reports a lock, logging the reason one level deeper.
        /// </summary>
        private bool LockingCheck()
        {
            DisplayMessage(1, ClassDefine.GetMessage(35));
            if (updateHTTP.IsLocking())
            {
                DisplayMessage(2, ClassDefine.GetMessage(36));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches the history file into the download folder, where AnalysisUpdateHistory reads it
        /// next. On failure it logs and, once first activation is over, also shows a message box.
        /// </summary>
        private bool HistoryFileDownload()
        {
            DisplayMessage(1, ClassDefine.GetMessage(37));
            if (!updateHTTP.BlockDownload(ClassDefine.INFO_FILE_NAME, m_szDownloadPath + ClassDefine.INFO_FILE_NAME))
            {
                DisplayMessage(2, ClassDefine.GetMessage(38).Replace("%s", ClassDefine.INFO_FILE_NAME));
                DisplayMessage(1, ClassDefine.GetMessage(39));
                DisplayErrorMessage("Information File Load Error : " + updateHTTP.LastMessage);

                if (!m_fFirstTime)
                {
                    MessageBox.Show(ClassDefine.GetMessage(38).Replace("%s", ClassDefine.INFO_FILE_NAME) + Environment.NewLine + ClassDefine.GetMessage(39) + Environment.NewLine + updateHTTP.LastMessage, ClassDefine.GetMessage(40), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Chooses which history line to install and runs UpdateBribeNexProcess for it; returns
        /// that call's result, or true when no line is newer. Field 0 is the version, 3 says
        /// install now, and 4 marks a line that may be installed without asking.
        /// </summary>
        private bool AnalysisUpdateHistory(ref bool fSkip)
        {
            bool fStatus = false;
            bool fResult = true;
            fSkip = false;

            Collection<String> strBuf = new Collection<String>();

            DisplayMessage(1, ClassDefine.GetMessage(41));

            // Read in the system's default encoding, with all lines loaded into memory before
            // parsing.
            StreamReader rdInfo = new StreamReader(m_szDownloadPath + ClassDefine.INFO_FILE_NAME, Encoding.Default);

            String szLineBuf = "";
            while ((szLineBuf = rdInfo.ReadLine()) != null)
            {
                strBuf.Add(szLineBuf);
            }
            rdInfo.Close();

            bool fNeed = false;
            bool fConf = false;
            int nPos = 0;

            for (int i = 0; i < strBuf.Count; i++)
            {
                // A line with fewer than five fields throws here, and the exception ends the whole
                // update in UpdateProcess's catch.
                String[] szToken = strBuf[i].Split(ClassDefine.UPDATE_DELIMETER);

                // Versions are compared as text, not numbers, after trimming, with the file's
                // value lowercased; only lines newer than the installed version are considered.
                if (labelVersion.Text.Trim().CompareTo(szToken[0].ToLower().Trim()) < 0)
                {
                    // A newer line flagged Y in field 3 is installed at once. It needs no
                    // confirmation if any newer line up to it, including itself, had Y in field 4.
                    fNeed = (szToken[3].ToUpper() == "Y" ? true : false);
                    // nPos keeps the latest newer line flagged in field 4, which is installed
                    // without a prompt if no line forces an update earlier.
                    if (szToken[4].ToUpper() == "Y")
                    {
                        fConf = true;
                        nPos = i;
                    }
                    if (fNeed)
                    {
                        fStatus = true;
                        fResult = this.UpdateBribeNexProcess(!fConf, szToken, ref fSkip);
                        break;

                    }
                    else
                    {
                        if (i == strBuf.Count - 1)
                        {
                            fStatus = true;
                            if (fConf)
                            {
                                String[] szConfirmBuf = strBuf[nPos].Split(ClassDefine.UPDATE_DELIMETER);
                                fResult = this.UpdateBribeNexProcess(false, szConfirmBuf, ref fSkip);
                                break;
                            }
                            else
                            {
                                fResult = this.UpdateBribeNexProcess(true, szToken, ref fSkip);
                                break;
                            }
                        }
                        else 
                        {
                            continue;
                        }
                    }
                }
            }

            // Nothing was installed, so the up-to-date message is logged.
            if (!fStatus)
            {
                DisplayMessage(2, ClassDefine.GetMessage(99));
            }

            return fResult;
        }

        /// <summary>
        /// Installs one history line in order: release note, optional user confirmation, package
        /// download, consent to stop running programs, stopping them, then launching the package. A
        /// user refusal sets fCancel and returns true, so the caller treats it as a normal end; a
        /// download or stop failure returns false.
        /// </summary>
        private bool UpdateBribeNexProcess(bool fConfirm, String[] szToken, ref bool fCancel)      // 업데이트
        {
            bool fResult = true;
            // Fields 1 and 2 are joined and parsed as the update date and time.
            DateTime dtUpdate = ClassDefine.DTFormat(szToken[1] + szToken[2]);
            // Only the file name part of fields 5 and 6 is kept, so a value like pkg/setup.exe is
            // stored locally as setup.exe.
            String szFileType = Path.GetFileName(szToken[5]);
            String szReleaseNote = Path.GetFileName(szToken[6]);
            String szUpdateDate = dtUpdate.ToString("yyyy-MM-dd HH:mm:ss");
            
            DisplayMessage(2, ClassDefine.GetMessage(42).Replace("%s", szToken[0]));
            this.ReleaseNoteDownload(szToken[0], szReleaseNote);
            // The note is fetched before the prompt so the dialog's release-note button can open
            // it.
            if (fConfirm)
            {
                if (!this.UserUpdateConfirm(szToken[0], szReleaseNote))
                {
                    fCancel = true;
                    return true;
                }
            }
            if (!this.DownloadProgram(szToken[0], szFileType))
            {
                return false;
            }

            // The user must agree before the running programs are stopped; declining ends the
            // update as a cancel.
            if (!this.ModelKillConfirm())
            {
                fCancel = true;
                return true;
            }

            if (!ModelProcessKill())
            {
                return false;
            }

            // If the launch fails, the failure is logged and true is still returned.
            if (this.ExecuteUpdateFile(m_szDownloadPath + szFileType))
            {
                DisplayMessage(2, "[" + szToken[0] + "] " + szFileType + ClassDefine.GetMessage(43));

                if (szReleaseNote.Trim() != "")
                {

                    // The local note path is remembered, or cleared when the line lists no note.
                    NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "LastReleaseNote ", m_szDownloadPath + szReleaseNote);
                }
                else
                {
                    NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "LastReleaseNote ", "");
                }

                // m_bUpgrading is cleared first so FormClosing allows this Close; m_fCloseUpdater
                // then tells UpdateProcess the form is already closing.
                this.m_bUpgrading = false;                
                this.Close();
                this.m_fCloseUpdater = true;
            }
            else
            {
                DisplayMessage(2, "[" + szToken[0] + "] " + szFileType + ClassDefine.GetMessage(44));
                DisplayMessage(2, "[" + szToken[0] + ClassDefine.GetMessage(45));
            }

            return fResult;
        }

        /// <summary>
        /// Builds and shows a modal Yes/No dialog with an optional release-note button, and returns
        /// true only for Yes. The dialog has no control box, so ButtonYes_Click and ButtonNo_Click
        /// are the ways to end it.
        /// </summary>
        private bool UserUpdateConfirm(String szVersion, String szRelease)
        {
            frmMessage = new Form();
            frmMessage.Controls.Clear();
            frmMessage.WindowState = FormWindowState.Normal;
            frmMessage.StartPosition = FormStartPosition.CenterParent;
            frmMessage.TopMost = true;
            frmMessage.Text = ClassDefine.GetMessage(53);
            frmMessage.ControlBox = false;
            frmMessage.MinimizeBox = false;
            frmMessage.Width = 440;
            // The form grows by 30 pixels when a release-note button is added below the two answer
            // buttons.
            frmMessage.Height = 175 + ((szRelease.Trim() == "") ? 0 : 30);
            frmMessage.SizeGripStyle = SizeGripStyle.Hide;
            
            Label messageDesc = new Label();
            messageDesc.Top = 20;
            messageDesc.Left = 20;
            messageDesc.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            messageDesc.Width = frmMessage.Width - 20;
            messageDesc.Height = 20;
            messageDesc.TextAlign = ContentAlignment.MiddleLeft;
            messageDesc.Text = ClassDefine.GetMessage(46);

            frmMessage.Controls.Add(messageDesc);

            Label messageDetail = new Label();
            messageDetail.Top = 35;
            messageDetail.Left = 20;
            messageDetail.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            messageDetail.Width = frmMessage.Width - 40;
            messageDetail.Height = 40;
            messageDetail.TextAlign = ContentAlignment.MiddleLeft;
            messageDetail.Text = ClassDefine.GetMessage(51).Replace("%s", szVersion);
            frmMessage.Controls.Add(messageDetail);

            Button button1 = new Button();
            button1.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
            button1.Top = 75;
            button1.Left = 4;
            button1.Width = frmMessage.Width - 15;
            button1.Height = 25;
            button1.Text = ClassDefine.GetMessage(89);
            button1.TabIndex = 0;
            button1.Click += new EventHandler(this.ButtonYes_Click);

            frmMessage.Controls.Add(button1);

            Button button2 = new Button();
            button2.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
            button2.Top = 105;
            button2.Left = 4;
            button2.Width = frmMessage.Width - 15;
            button2.Height = 25;
            button2.Text = ClassDefine.GetMessage(91);
            button2.TabIndex = 1;
            button2.Click += new EventHandler(this.ButtonNo_Click);

            frmMessage.Controls.Add(button2);

            if (szRelease.Trim() != "")
            {
                Button button3 = new Button();
                button3.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
                button3.Top = 135;
                // Centers the 200-pixel button: 440 / 2 - 100 = 120.
                button3.Left = frmMessage.Width / 2 - 200 / 2;
                button3.Width = 200;
                button3.Height = 25;
                button3.Text = ClassDefine.GetMessage(90);
                button3.TabIndex = 2;
                // The note file name is kept in Tag for ButtonRelease_Click and for the later
                // DownloadProgram call.
                frmMessage.Tag = szRelease;

                button3.Click += new EventHandler(this.ButtonRelease_Click);

                frmMessage.Controls.Add(button3);
            }
            else
            {
                frmMessage.Tag = "";
            }
            
            button1.Focus();
            // Any result other than Yes is a refusal.
            if (frmMessage.ShowDialog() == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the stored DownloadVersion is at least szVersion by text comparison,
        /// logging a message if fOnOff is set. A missing local file counts as an empty stored
        /// version, which is lower than any non-empty version.
        /// </summary>
        private bool CheckDownloadVersion(String szFilename, String szVersion, bool fOnOff)
        {
            String FILE_NAME = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "DownloadVersion");

            if (!File.Exists(szFilename))
            {
                FILE_NAME = "";
            }

            if (FILE_NAME.ToLower().Trim().CompareTo(szVersion.ToLower().Trim()) >= 0)
            {
                if (fOnOff)
                {
                    DisplayMessage(2, ClassDefine.GetMessage(98));
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same text comparison as the other overload, without checking that a file exists.
        /// </summary>
        private bool CheckDownloadVersion(String szVersion, bool fOnOff)
        {
            String FILE_NAME = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "DownloadVersion");

            if (FILE_NAME.ToLower().Trim().CompareTo(szVersion.ToLower().Trim()) >= 0)
            {
                if (fOnOff)
                {
                    DisplayMessage(2, ClassDefine.GetMessage(98));
                }
                return true;
            }

            return false;
        }

        private bool ModelKillConfirm()
        {
            DialogResult dResult = MessageBox.Show(ClassDefine.GetMessage(94) + Environment.NewLine + ClassDefine.GetMessage(95) + Environment.NewLine + ClassDefine.GetMessage(96), ClassDefine.GetMessage(97), MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (dResult == DialogResult.Yes)
            {
                return true;
            } 
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stops every running process whose program name, compared in lowercase, is one of the two
        /// listed. The first exception, for example a refused Kill, ends the loop, shows a warning
        /// and returns false, so the update stops before launching the package.
        /// </summary>
        private bool ModelProcessKill()
        {
            DisplayMessage(2, ClassDefine.GetMessage(55));
            try
            {
                Process[] prs = Process.GetProcesses();
                foreach (Process pr in prs)
                {
                    // Mono names every program's process "mono-sgen": the name is taken from its command line.
                    string name = NiwLib.Control.Service.Win32Service.GetProgramName(pr);
                    if (name.ToLower() == "setupapp" || name.ToLower() == "niwservicemanagerapp")
                    {
                        DisplayMessage(3, "[" + name + "] Process Stop...");
                        pr.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage("Process Kill Error : " + ex.Message);
                MessageBox.Show(ClassDefine.GetMessage(56) + Environment.NewLine + ClassDefine.GetMessage(57), ClassDefine.GetMessage(58), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Downloads the package into the download folder and records its version as
        /// DownloadVersion only after success.
        /// </summary>
        private bool DownloadProgram(String szVersion, String szFileName)
        {
            DisplayMessage(2, "[" + szVersion + "] " + szFileName + " Download...");
            // An existing local file turns on resume for this and every later download in this
            // session.
            if (File.Exists(m_szDownloadPath + szFileName))
            {
                m_bResumeFile = true;
            }

            // The release-note path comes from frmMessage.Tag; when no prompt was shown the Tag is
            // null, and Convert.ToString turns that into an empty string, so only the folder path
            // is passed.
            if (!updateHTTP.Download(szFileName, m_szDownloadPath + szFileName, labelVersion.Text, szVersion, this.m_bResumeFile, this.m_bReleaseNote, m_szDownloadPath + Convert.ToString(frmMessage.Tag)))
            {
                DisplayMessage(2, ClassDefine.GetMessage(59).Replace("%s", szFileName));
                DisplayMessage(2, ClassDefine.GetMessage(60));
                DisplayErrorMessage("Program File Load Error : " + updateHTTP.LastMessage);
                return false;
            }

            NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "DownloadVersion", szVersion);
            return true;
        }

        /// <summary>
        /// Starts the downloaded package as a new process. A start failure shows a message box once
        /// first activation is over, and returns false.
        /// </summary>
        private bool ExecuteUpdateFile(String szExeFile)
        {
            try
            {
                Process.Start(szExeFile);
            }
            catch (Exception ex)
            {
                if (!m_fFirstTime)
                {
                    MessageBox.Show(ClassDefine.GetMessage(62) + Environment.NewLine + ClassDefine.GetMessage(63) + Environment.NewLine + ex.Message, ClassDefine.GetMessage(64), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the current time as LastUpdateDate in yyyyMMddHHmmss form and refreshes the
        /// labels from it.
        /// </summary>
        private void SetUpdateValue(String szVersion)
        {
            String szUpdateDate = DateTime.Now.ToString("yyyyMMddHHmmss");

            NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "LastUpdateDate", szUpdateDate);

            this.SetLastUpdateInfo();
        }

        private void CheckSubModelUpdate()
        {
            DisplayMessage(1, "Start NET-iware Equipment Firmware Update...");
            DisplayMessage(2, "NET-iware Equipment Firmware Update Completed");
        }

        /// <summary>
        /// Fetches the release note named by the history line. A failure is logged and reported but
        /// does not stop the update; m_bReleaseNote is set only on success or when no note is
        /// listed.
        /// </summary>
        private void ReleaseNoteDownload(String szVersion, String szRelease)
        {
            if (szRelease.Trim() != "")
            {
                DisplayMessage(2, "[" + szVersion + "] " + szRelease + " Download...");
                if (!updateHTTP.BlockDownload(szRelease, m_szDownloadPath + szRelease))
                {
                    DisplayMessage(2, ClassDefine.GetMessage(65).Replace("%s", szRelease));
                    DisplayMessage(2, ClassDefine.GetMessage(66));
                    DisplayErrorMessage("Release Note Load Error : " + updateHTTP.LastMessage);
                    if (!m_fFirstTime)
                    {
                        MessageBox.Show(ClassDefine.GetMessage(65).Replace("%s", szRelease) + Environment.NewLine + ClassDefine.GetMessage(66) + Environment.NewLine + updateHTTP.LastMessage, ClassDefine.GetMessage(61), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    this.m_bReleaseNote = true;
                }
            }
            else
            {
                this.m_bReleaseNote = true;
            }
        }

        /// <summary>
        /// Chooses a viewer type from the extension, compared in lowercase: .txt and .xls pass
        /// their own name without the dot, .html and .htm both pass html. Any other extension gets
        /// an information box once first activation is over.
        /// </summary>
        private void ViewReleaseNote(String szRelease)
        {
            FileInfo fi = new FileInfo(szRelease);

            if (fi.Extension.ToLower() == ".txt" || fi.Extension.ToLower() == ".xls")
            {
                ClassDefine.PreviewReleaseNote(fi.FullName, fi.Extension.ToLower().Replace(".", ""), ClassDefine.GetMessage(70), ClassDefine.GetMessage(71), ClassDefine.GetMessage(72));
                return;
            }
            else if (fi.Extension.ToLower() == ".html" || fi.Extension.ToLower() == ".htm")
            {
                ClassDefine.PreviewReleaseNote(fi.FullName, "html", ClassDefine.GetMessage(70), ClassDefine.GetMessage(71), ClassDefine.GetMessage(72));
            }
            else
            {
                if (!m_fFirstTime)
                {
                    MessageBox.Show(ClassDefine.GetMessage(67) + Environment.NewLine + ClassDefine.GetMessage(68), ClassDefine.GetMessage(69), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        #endregion

        /// <summary>
        /// Ends the confirmation dialog with Yes, which UserUpdateConfirm turns into true.
        /// </summary>
        private void ButtonYes_Click(object sender, EventArgs e)
        {
            this.frmMessage.DialogResult = DialogResult.Yes;
            this.frmMessage.Close();
        }

        /// <summary>
        /// Opens the note named in the dialog's Tag from the download folder without closing the
        /// dialog.
        /// </summary>
        private void ButtonRelease_Click(object sender, EventArgs e)
        {
            this.ViewReleaseNote(m_szDownloadPath + frmMessage.Tag.ToString());
        }

        /// <summary>
        /// Logs the refusal and ends the dialog with No.
        /// </summary>
        private void ButtonNo_Click(object sender, EventArgs e)
        {
            DisplayMessage(2, "Cancel BribeNex ware update");
            this.frmMessage.DialogResult = DialogResult.No;
            this.frmMessage.Close();
        }

        /// <summary>
        /// Worker-thread body: disables the tray menu and buttons, then probes the server. On
        /// success it runs the update through WndProc on the form's thread; on failure or exception
        /// it re-enables the UI itself.
        /// </summary>
        private void HTTPServerCheck()
        {
            // Checked again on the worker because an update may have started after the thread was
            // created.
            if (this.m_bUpgrading)
            {
                return;
            }

            this.TrayIconEnable(false);
            this.MainFormEnable(false);

            try
            {
                DisplayMessage(0, "Server [" + GetServerName() + "] Connect Checking...");
                Application.DoEvents();
                if (this.updateHTTP.CheckHTTPServer())
                {
                    // Running on Linux: Mono's windows take no user32 SendMessage; the message is handed to WndProc on the form's thread.
                    Message msgUpgrade = Message.Create(m_nHandle, UM_START_UPGRADE, IntPtr.Zero, IntPtr.Zero);
                    // Invoke blocks until WndProc, and therefore the whole UpdateProcess, has
                    // finished on the UI thread.
                    this.Invoke(new MethodInvoker(delegate { this.WndProc(ref msgUpgrade); }));
                }
                else
                {
                    DisplayMessage(1, ClassDefine.GetMessage(21));
                    this.DisplayMessage(0, "");
                    this.TrayIconEnable(true);
                    this.MainFormEnable(true);

                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Server Check Error : " + ex.Message);
                this.TrayIconEnable(true);
                this.MainFormEnable(true);
            }

            // Ends this worker thread by aborting itself once the check and any update it started
            // have returned.
            this.m_thHTTPServer.Abort();
        }
        
        /// <summary>
        /// Starts a scheduled check at most once per minute, when the current time matches the
        /// configured cycle. It does nothing during an update or unless AutoCheck is Y.
        /// </summary>
        private void timerCycle_Tick(object sender, EventArgs e)
        {
            bool fCheckUpdate = false;
            if (this.m_bUpgrading)
            {
                return;
            }

            if (NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "AutoCheck") != "Y")
            {
                return;
            }
            
            DateTime dtNow = DateTime.Now;

            // Seconds are forced to 00, so all ticks within one minute produce the same stamp.
            String szBaseTime = dtNow.ToString("yyyyMMddHHmm00");
            String szLastCheckDate = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "LastCheckCycle");
            String szCheckValue1 = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "CheckValue1");
            String szCheckValue2 = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "CheckValue2");
            try
            {
                // With no previous check recorded, a fixed early timestamp is used so the first
                // comparison always passes.
                if (szLastCheckDate == "")
                {
                    szLastCheckDate = "20000101000000";
                }

                // Compares the yyyyMMddHHmm parts; a check already made in this minute blocks
                // further ones.
                if (szBaseTime.Substring(0, 12).CompareTo(szLastCheckDate.Substring(0, 12)) > 0)
                {
                    // CheckCycle 1 is daily, 2 weekly, 3 monthly; any other value schedules
                    // nothing. A missing or non-numeric value throws and is caught below.
                    switch (Convert.ToInt32(NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "CheckCycle")))
                    {
                        case 1: // 매일
                            // Characters 8 to 11 are HHmm; at 09:30 they are 0930 and must equal
                            // the first four characters of CheckValue2.
                            if (szBaseTime.Substring(8, 4).CompareTo(szCheckValue2.Substring(0, 4)) == 0)
                            {
                                fCheckUpdate = true;
                            }
                            break;
                        case 2: // 매주
                            // DayOfWeek counts Sunday as 0, so CheckValue1 is one-based: 2 matches
                            // Monday.
                            if ((int)dtNow.DayOfWeek == Convert.ToInt32(szCheckValue1) - 1 && szBaseTime.Substring(8, 4).CompareTo(szCheckValue2.Substring(0, 4)) == 0)
                            {
                                fCheckUpdate = true;
                            }
                            break;
                        case 3: // 매월
                            // CheckValue1 is the day of the month, for example 15 for the
                            // fifteenth.
                            if (dtNow.Day == Convert.ToInt32(szCheckValue1) && szBaseTime.Substring(8, 4).CompareTo(szCheckValue2.Substring(0, 4)) == 0)
                            {
                                fCheckUpdate = true;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Check Cycle Error : " + ex.Message);
                return;
            }

            // The stamp is saved after the check starts, which keeps the later ticks of the same
            // minute from starting it again.
            if (fCheckUpdate)
            {
                this.CheckUpdateInformation(true);
                // This value is the minute stamp, with seconds set to 00.
                NiwInfoManager.IniWriteValue(NiwInfoManager.UpdateSession, "LastCheckCycle", szBaseTime);
            }
        }
                
        /// <summary>
        /// Returns the address used for connections: a URL setting is resolved with
        /// GetURLIPaddress, otherwise the ServerIP setting is used. Both are trimmed, and an empty
        /// result stops CheckUpdateInformation.
        /// </summary>
        private static String GetServerIP()
        {
            String szIPinfo = "";
            if (NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "ServerType") == ClassDefine.SERVER_ADDRESS_TYPE_URL)
            {
                szIPinfo = ClassDefine.GetURLIPaddress(NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "ServerURL")).Trim();
            }
            else
            {
                szIPinfo = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "ServerIP").Trim();
            }
            return szIPinfo;
        }

        /// <summary>
        /// Same choice as GetServerIP but returns the URL unresolved, for display in the log.
        /// </summary>
        private static String GetServerName()
        {
            String szIPinfo = "";
            if (NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "ServerType") == ClassDefine.SERVER_ADDRESS_TYPE_URL)
            {
                szIPinfo = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "ServerURL").Trim();
            }
            else
            {
                szIPinfo = NiwInfoManager.IniReadValue(NiwInfoManager.UpdateSession, "ServerIP").Trim();
            }
            return szIPinfo;
        }
               
        #region "Language Method"

        /// <summary>
        /// Applies the current language to this form, the tray and the setup form. Exceptions are
        /// written to debug output only.
        /// </summary>
        private void SetScreenLanguage()
        {
            try
            {
                String szLanguage = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "Language");

                // An unchanged language skips the work; an empty setting matches the initial empty
                // value, so nothing is applied.
                if (m_szPrevLanguage == szLanguage)
                {
                    return;
                }
                m_szPrevLanguage = szLanguage;

                // Set before the texts are fetched so GetMessage returns strings in the new
                // language.
                MultilingualOperation.Language = szLanguage;

                this.Text = "BribeNex ware Update Manager";

                frmSetup.Text = ClassDefine.GetMessage(104);
                this.label2.Text = ClassDefine.GetMessage(1);
                this.TrayIcon.Text = ClassDefine.GetMessage(1);
                frmSetup.grpCycle.Text = ClassDefine.GetMessage(3);
                frmSetup.ButtonSave.Text = ClassDefine.GetMessage(5);
                frmSetup.ButtonCancel.Text = ClassDefine.GetMessage(6);
                frmSetup.checkBoxUse.Text = ClassDefine.GetMessage(7);
                frmSetup.groupBoxCycle.Text = ClassDefine.GetMessage(8);
                frmSetup.radioButtonCycle1.Text = ClassDefine.GetMessage(9);
                frmSetup.radioButtonCycle2.Text = ClassDefine.GetMessage(10);
                frmSetup.radioButtonCycle3.Text = ClassDefine.GetMessage(11);
                frmSetup.groupBoxTime.Text = ClassDefine.GetMessage(12);
                frmSetup.labelDay.Text = ClassDefine.GetMessage(13);
                frmSetup.labelTime.Text = ClassDefine.GetMessage(14);
                MenuItemShow.Text = ClassDefine.GetMessage(73);
                ButtonHide.Text = ClassDefine.GetMessage(74);
                ButtonUpdate.Text = ClassDefine.GetMessage(75);
                MenuItemSetup.Text = ClassDefine.GetMessage(76);
                MenuItemExit.Text = ClassDefine.GetMessage(77);
                ButtonLogDel.Text = ClassDefine.GetMessage(79);

                toolTipUpdater.RemoveAll();
                toolTipUpdater.SetToolTip(this.ButtonUpdate, this.ButtonUpdate.Text);
                toolTipUpdater.SetToolTip(this.ButtonLogDel, this.ButtonLogDel.Text);
                toolTipUpdater.SetToolTip(this.ButtonHide, this.ButtonHide.Text);
                toolTipUpdater.SetToolTip(this.ButtonView, ClassDefine.GetMessage(90));

                // Refreshes the setup form's tooltips after its control texts were replaced.
                frmSetup.ReloadToolTip();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Set language Error : " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Handles the configuration-change message by wParam: 1 reapplies the language, 6 shows
        /// the window, 7 opens setup unless an update runs, 8 starts an update, or only shows the
        /// window while one runs. UM_START_UPGRADE runs the whole update here, and every message
        /// then reaches the base handler.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == UM_NOTIFYINTERNALCONFIGCHANGED)
            {
                IntPtr wParamValue = msg.WParam;
                // Other wParam values fall through with no action.
                switch (wParamValue.ToInt32())
                {
                    case 1: // 언어 변경
                        this.SetScreenLanguage();
                        break;
                    case 6: // Updater창 팝업
                        this.MenuItemShow_Click(this, new EventArgs());
                        break;
                    case 7: // Setup창 팝업
                        if (!m_bUpgrading)
                        {
                            if (!frmSetup.Visible)
                            {
                                this.MenuItemSetup_Click(this, new EventArgs());
                            }
                            frmSetup.BringToFront();
                            frmSetup.Activate();
                        }
                        else
                        {
                            MessageBox.Show(ClassDefine.GetMessage(80), ClassDefine.GetMessage(81), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                    case 8: // Update창 팝업
                        if (!m_bUpgrading)
                        {
                            this.ButtonUpdate_Click(this, new EventArgs());
                        }
                        else
                        {
                            this.MenuItemShow_Click(this, new EventArgs());
                        }
                        break;
                }
            }
            // UpdateProcess runs synchronously, so the form's thread handles no other messages
            // until it returns, apart from those pumped by its dialogs and DoEvents.
            if (msg.Msg == UM_START_UPGRADE)
            {
                this.UpdateProcess();
            }
            base.WndProc(ref msg);
        }

        /// <summary>
        /// CBT hook code 5 is window activation, and wParam then holds the window being activated.
        /// The standard button texts of that window are replaced with localized ones; the ids 1, 2,
        /// 6 and 7 are the standard OK, Cancel, Yes and No control ids.
        /// </summary>
        public static int CBTHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            switch (nCode)
            {
                case WH_CBT:
                    #region "Button Language"

                    // A window without one of these controls is simply left unchanged for that id.
                    const int IDOK = 1;
                    const int IDCANCEL = 2;
                    const int IDYES = 6;
                    const int IDNO = 7;

                    SetDlgItemText(wParam, IDOK, ClassDefine.GetMessage(100));             // OK
                    SetDlgItemText(wParam, IDCANCEL, ClassDefine.GetMessage(101));         // Cancel
                    SetDlgItemText(wParam, IDYES, ClassDefine.GetMessage(102));            // Yes
                    SetDlgItemText(wParam, IDNO, ClassDefine.GetMessage(103));             // No

                    #endregion
                    break;
            }
            // Every hook code, handled or not, is passed on to the next hook in the chain.
            return CallNextHookEx(m_hCBTHook, nCode, wParam, lParam);
        }
    }
}

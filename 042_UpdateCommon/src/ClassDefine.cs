/*
 * Shared static helpers for the updater: registry value names and server constants, a language
 * picker, date-string parsing, file-association, MAC and DNS lookups, a debug logger, a LangLib
 * text reader with an unmanaged buffer, and a modal release-note preview. The preview uses one
 * static Form that each call clears and refills. The Stop handler closes that same form, so
 * ShowDialog returns and the form can be shown again. AllocMessage and ReleaseMessage share one
 * static pointer and must be paired, allocation first. GetExtensionProgram and GetURLIPaddress
 * catch their own exceptions, write to debug output and return what they have so far.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using LangLib;
using System.Net;
using System.Management;
using System.Drawing;

namespace UpdateCommon
{
    public static class ClassDefine
    {
        public static string PROGRAM_NAME = "BribeNex ware";

        /// <summary>
        /// Registry value names for the server connection settings; each string is a value name,
        /// not a registry path.
        /// </summary>
        public static string SV_REG_SERVER_TYPE = "ServerType";
        public static string SV_REG_SERVER_URL = "ServerURL";
        public static string SV_REG_SERVER_IP = "ServerIP";
        public static string SV_REG_MANAGER_ID = "ManagerID";
        public static string SV_REG_MANAGER_PW = "ManagerPW";
        public static string SV_REG_MANAGER_VERSION = "ManagerVersion";

        /// <summary>
        /// Fixed port that ClassUpdateHTTP puts into every root URL it builds.
        /// </summary>
        public static int HTTP_SERVER_PORT_NO = 80;
        public static string BRIBENEX_GROUP_NAME = "Windows";
        /// <summary>
        /// Value names for model, feature, language and destination; changing a string changes
        /// which registry value is looked up.
        /// </summary>
        public static string BRIBENEX_REG_MODEL_TITLE = "ModelTitle";
        public static string BRIBENEX_REG_MODEL = "Layer2";
        public static string BRIBENEX_REG_FEATURE = "Layer3";
        public static string BRIBENEX_REG_LANGUAGE = "Layer4";
        public static string BRIBENEX_REG_DESTINATION = "Layer5";
        public static string BRIBENEX_REG_LAST_UPDATEDATE = "LastUpdateDate";
        public static string BRIBENEX_REG_AUTO_CHECK = "AutoCheck";
        public static string BRIBENEX_REG_CHECK_CYCLE = "CheckCycle";
        public static string BRIBENEX_REG_CHECK_VALUE_1 = "CheckValue1";
        public static string BRIBENEX_REG_CHECK_VALUE_2 = "CheckValue2";
        public static string BRIBENEX_REG_LAST_CHECK_CYCLE = "LastCheckCycle";
        public static string BRIBENEX_REG_LAST_RELEASE_NOTE = "LastReleaseNote";
        public static string BRIBENEX_REG_DOWNLOAD_FOLDER = "DownloadFolder";
        public static string BRIBENEX_REG_DOWNLOAD_VERSION = "DownloadVersion";
        public static string BRIBENEX_REG_DOWNLOAD_FILE = "DownloadFile";

        /// <summary>
        /// Name of the file that ClassUpdateHTTP.IsLocking treats as a lock whenever the server can
        /// serve it.
        /// </summary>
        public static string LOCK_FILE_NAME = "Upgrade.lock";
        public static string INFO_FILE_NAME = "UpgradeHistory.info";

        /// <summary>
        /// Single-character separator array in the form string.Split accepts.
        /// </summary>
        public static char[] UPDATE_DELIMETER = {','};

        /// <summary>
        /// Tags for how the server address is given; the IP form is tagged with the text FTP.
        /// </summary>
        public static string SERVER_ADDRESS_TYPE_URL = "URL";
        public static string SERVER_ADDRESS_TYPE_IP = "FTP";

        /// <summary>
        /// Win32 window calls; nCmdShow takes the standard SW_ show-state codes.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern void BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern void SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Builds a new, unplaced ComboBox holding fifteen three-letter language codes, with ENG at
        /// index 0; the caller sets position, size and selection.
        /// </summary>
        public static ComboBox ComboBoxLanguage()
        {
            ComboBox cboLanguage = new ComboBox();
            cboLanguage.Items.Add("ENG");
            cboLanguage.Items.Add("KOR");
            cboLanguage.Items.Add("CHN");
            cboLanguage.Items.Add("CZE");
            cboLanguage.Items.Add("DAN");
            cboLanguage.Items.Add("DUT");
            cboLanguage.Items.Add("FRE");
            cboLanguage.Items.Add("GER");
            cboLanguage.Items.Add("ITA");
            cboLanguage.Items.Add("JAP");
            cboLanguage.Items.Add("POL");
            cboLanguage.Items.Add("POR");
            cboLanguage.Items.Add("RUS");
            cboLanguage.Items.Add("SPA");
            cboLanguage.Items.Add("TUR");

            return cboLanguage;
        }

        /// <summary>
        /// Parses a digits-only timestamp chosen by its trimmed length: 14 is yyyyMMddHHmmss, 8 is
        /// yyyyMMdd at midnight, and 6 is HHmmss on today's date. Any other length, 7 included,
        /// returns DateTime.Now. Non-digit text makes Convert.ToInt32 throw, out-of-range parts
        /// make the DateTime constructor throw, and null throws at Trim.
        /// </summary>
        public static DateTime DTFormat(string szDateTime)
        {
            DateTime sDate = DateTime.Now;
            DateTime dt;

            switch(szDateTime.Trim().Length)
            {
                case 14:
                    sDate = new DateTime(Convert.ToInt32(szDateTime.Substring(0, 4)),
                        Convert.ToInt32(szDateTime.Substring(4, 2)),
                        Convert.ToInt32(szDateTime.Substring(6, 2)),
                        Convert.ToInt32(szDateTime.Substring(8, 2)),
                        Convert.ToInt32(szDateTime.Substring(10, 2)),
                        Convert.ToInt32(szDateTime.Substring(12, 2)));
                    break;
                case 8:
                    sDate = new DateTime(Convert.ToInt32(szDateTime.Substring(0, 4)),
                        Convert.ToInt32(szDateTime.Substring(4, 2)),
                        Convert.ToInt32(szDateTime.Substring(6, 2)));
                    break;
                // Example: "093000" gives today at 09:30:00.
                case 6:
                    dt = DateTime.Now;
                    sDate = new DateTime(dt.Year,
                        DateTime.Now.Month,
                        DateTime.Now.Day,
                        Convert.ToInt32(szDateTime.Substring(0, 2)),
                        Convert.ToInt32(szDateTime.Substring(2, 2)),
                        Convert.ToInt32(szDateTime.Substring(4, 2)));
                    break;
                case 7:
                    break;
            }

            return sDate;
        }

        /// <summary>
        /// Finds the open command registered for a file extension in two registry hops. The default
        /// value of HKEY_CLASSES_ROOT\.ext names a file type, and that type's shell\open\command
        /// default value holds the command line.
        /// </summary>
        public static string GetExtensionProgram(string szExt)
        {
            // Accepts "txt" or ".txt" alike; an empty string throws here, outside the try.
            if (szExt.Substring(0, 1) != ".")
                szExt = "." + szExt;

            string szValue = "";

            try
            {
                szValue = Registry.GetValue(@"HKEY_CLASSES_ROOT\" + szExt, "", "") as string;
                // Registry.GetValue returns null when the key does not exist, and "as string"
                // keeps that null. So the method can return null as well as an empty string.
                szValue = Registry.GetValue(@"HKEY_CLASSES_ROOT\" + szValue + @"\shell\open\command", "", "") as string;
            }
            catch (Exception e)
            {
                Debug.WriteLine("Get Extension Program Error : " + e.Message);
            }

            return szValue;
        }

        /// <summary>
        /// Writes a timestamped line only to debug output, which builds without the DEBUG symbol
        /// drop; nothing goes to a file.
        /// </summary>
        public static void WriteUpdateLog(string szProcess, string strMsg)
        {
            string strLog = string.Format("[{0}]-[{1}] {2}\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), szProcess, strMsg);
            Debug.WriteLine(strLog);
        }

        /// <summary>
        /// Queries WMI for network adapters and returns the MAC address of the first enumerated one
        /// that has an address and AdapterTypeID 0. Returns an empty string when none matches; WMI
        /// errors are not caught here.
        /// </summary>
        public static string GetMACAddress()
        {
            string szMACAddress = "";

            ObjectQuery query = new ObjectQuery("SELECT MACAddress, AdapterTypeID FROM Win32_NetworkAdapter");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
            foreach (ManagementObject mo in searcher.Get())
            {
                if (mo["MACAddress"] != null && mo["AdapterTypeID"].ToString() == "0")
                {
                    szMACAddress = mo["MACAddress"].ToString();
                    break;
                }
            }

            return szMACAddress;
        }

        /// <summary>
        /// Unmanaged 1024-byte block handled by AllocMessage and ReleaseMessage; GetMessage does
        /// not touch it.
        /// </summary>
        private static IntPtr m_pMessage;

        public static string GetMessage(int nLngIndex)
        {
            // LangLib hands the text over as zero-terminated bytes (Encoding.Default).
            return Encoding.Default.GetString(MultilingualOperation.GetText(nLngIndex)).TrimEnd('\0');
        }

        /// <summary>
        /// Must run before ReleaseMessage, which frees whatever pointer this stored.
        /// </summary>
        public static void AllocMessage()
        {
            m_pMessage = Marshal.AllocHGlobal(1024);
        }

        /// <summary>
        /// The pointer keeps its value after freeing, so call this once per AllocMessage.
        /// </summary>
        public static void ReleaseMessage()
        {
            Marshal.FreeHGlobal(m_pMessage);
        }

        /// <summary>
        /// Resolves a host name through DNS and returns the text of the first address in the list
        /// that is not blank. On a lookup failure it logs to debug output and returns an empty
        /// string.
        /// </summary>
        public static string GetURLIPaddress(string szDDNS)
        {
            string szIP = "";
            try
            {
                IPHostEntry l = Dns.GetHostEntry(szDDNS);
                for (int i = 0; i < l.AddressList.Length; i++)
                {
                    szIP = l.AddressList[i].ToString();
                    if (szIP.Trim() != "")
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("Get Address Error : " + e.Message);
            }

            return szIP;
        }

        /// <summary>
        /// One form shared by every preview; it is not disposed between calls, so its settings
        /// persist while its controls are rebuilt each time.
        /// </summary>
        private static Form frmDialog = new Form();

        public static void PreviewReleaseNote (string szFileName, string szExtension, string sz70, string sz71, string sz72)
        {
            // Removes the previous call's controls before new ones are added to the same form.
            frmDialog.Controls.Clear();
            frmDialog.WindowState = FormWindowState.Normal;
            frmDialog.StartPosition = FormStartPosition.CenterParent;
            frmDialog.TopMost = true;
            frmDialog.Text = "Release Note Preview";
            frmDialog.MaximizeBox = false;
            frmDialog.MinimizeBox = false;
            // The layout below derives from this 800 by 600 size. The title is 780 wide, and the
            // content area is 770 by 495 (600 - 30 - 40 - 35) at top 30. The button sits at top
            // 530, left 350 (800 / 2 - 50).
            frmDialog.Width = 800;
            frmDialog.Height = 600;
            frmDialog.SizeGripStyle = SizeGripStyle.Hide;

            // Title
            Label lblTitle = new Label();
            lblTitle.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
            lblTitle.Left = 10;
            lblTitle.Top = 10;
            lblTitle.Width = frmDialog.Width - 20;
            lblTitle.Height = 20;
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitle.Text = "Release Note : " + szFileName;
            frmDialog.Controls.Add(lblTitle);

            // Plain-text notes are read into a read-only TextBox; any other extension is shown in
            // a WebBrowser pointed at the file.
            if (szExtension == "txt")
            {
                string szContents = "";
                if (szExtension == "txt")
                {
                    try
                    {
                        string szLine;
                        StreamReader sr = new StreamReader(szFileName, Encoding.Default);
                        while ((szLine = sr.ReadLine()) != null)
                        {
                            // Lines are rejoined with Environment.NewLine, added only once some
                            // text exists, so leading empty lines vanish and no trailing newline
                            // is added.
                            szContents = szContents + (szContents != "" ? System.Environment.NewLine : "") + szLine;
                        }
                        sr.Close();
                    }
                    catch (Exception ex)
                    {
                        // A read failure shows sz70 plus the exception text under the caption
                        // sz71, and the dialog still opens with whatever text was read.
                        MessageBox.Show(sz70 + System.Environment.NewLine + ex.Message, sz71, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                TextBox txtReleaseNote = new TextBox();
                txtReleaseNote.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
                txtReleaseNote.Top = 30;
                txtReleaseNote.Left = 10;
                txtReleaseNote.Width = lblTitle.Width - 10;
                txtReleaseNote.Height = frmDialog.Height - 30 - 40 - 35;
                txtReleaseNote.Multiline = true;
                txtReleaseNote.WordWrap = false;
                txtReleaseNote.ScrollBars = ScrollBars.Both;
                txtReleaseNote.Text = szContents;
                txtReleaseNote.TabIndex = 1;
                txtReleaseNote.ReadOnly = true;
                frmDialog.Controls.Add(txtReleaseNote);
            }
            else
            {
                WebBrowser myWebBrowser = new WebBrowser();
                myWebBrowser.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
                myWebBrowser.Top = 30;
                myWebBrowser.Left = 10;
                myWebBrowser.Width = lblTitle.Width - 10;
                myWebBrowser.Height = frmDialog.Height - 30 - 40 - 35;
                // UriKind.Absolute makes a relative szFileName throw UriFormatException here,
                // before the dialog is shown.
                myWebBrowser.Url = new Uri(szFileName, UriKind.Absolute);
                myWebBrowser.TabIndex = 1;
                frmDialog.Controls.Add(myWebBrowser);
            }

            // STOP button
            Button btnStop = new Button();
            btnStop.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            btnStop.Top = frmDialog.Height - 30 - 40;
            btnStop.Left = frmDialog.Width / 2 - 50;
            btnStop.Width = 100;
            btnStop.Height = 25;
            btnStop.Text = sz72;
            // TabIndex 0 puts the Stop button ahead of the content control at index 1 in tab
            // order.
            btnStop.TabIndex = 0;
            // The handler is attached to this new button on each call; Controls.Clear discards the
            // button on the next call.
            btnStop.Click += new EventHandler(ButtonPreviewStop_Click);
            frmDialog.Controls.Add(btnStop);
            btnStop.Focus();

            // Blocks until the form closes, either by the Stop button or by the window's close
            // box.
            frmDialog.ShowDialog();
        }

        /// <summary>
        /// Closing a form shown with ShowDialog hides it without disposing it, which lets the
        /// shared form serve the next preview.
        /// </summary>
        public static void ButtonPreviewStop_Click(object sender, EventArgs e)
        {
            frmDialog.DialogResult = DialogResult.Cancel;
            frmDialog.Close();
        }
    }
}

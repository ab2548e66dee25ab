using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace UpdateCommon
{
    /// <summary>
    /// The download dialog of the updater (ClassUpdateHTTP.Download): fetches szURL + szName into
    /// szLocalFile with a progress bar. With fResumDownload an existing part of the file is kept
    /// and only the rest is asked for (HTTP Range). ShowDialog() gives OK once the whole file is
    /// there, Cancel when it failed or was cancelled.
    /// </summary>
    public class FormDownload : Form
    {
        private string m_szHTTP_PATH = "";
        private string m_szURL = "";
        private string m_szName = "";
        private string m_szFileName = "";
        private string m_szReleaseNote = "";
        private long m_nFileSize = 0;
        private bool m_fResumDownload = false;
        private int m_nTimeout = 20000;
        private volatile bool m_fCancel = false;
        private int m_nProgress = -1;

        private Label labelVersion = new Label();
        private Label labelFile = new Label();
        private ProgressBar progressDownload = new ProgressBar();
        private Button ButtonRelease = new Button();
        private Button ButtonCancel = new Button();

        public FormDownload(string szHTTP_Path, string szOldVersion, string szNewVersion, string szURL, string szDownloadName,
            string szFileName, long nFileSize, bool fResumDownload, bool fRelease, string szReleaseNote)
        {
            m_szHTTP_PATH = szHTTP_Path;
            m_szURL = szURL;
            m_szName = szDownloadName;
            m_szFileName = szFileName;
            m_nFileSize = nFileSize;
            m_fResumDownload = fResumDownload;
            m_szReleaseNote = szReleaseNote;

            this.Text = ClassDefine.GetMessage(105);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // There is no close box. The dialog ends only when the download thread sets
            // DialogResult, and Cancel just raises m_fCancel.
            this.ControlBox = false;
            this.TopMost = true;
            this.ClientSize = new Size(400, 125);

            labelVersion.SetBounds(10, 10, 380, 20);
            labelVersion.Text = "[" + szOldVersion + "] -> [" + szNewVersion + "]";
            labelFile.SetBounds(10, 32, 380, 20);
            labelFile.AutoEllipsis = true;
            labelFile.Text = m_szHTTP_PATH + m_szName;
            progressDownload.SetBounds(10, 57, 380, 18);
            // The bar counts in tenths of a percent.
            progressDownload.Maximum = 1000;

            ButtonRelease.SetBounds(10, 88, 185, 25);
            ButtonRelease.Text = ClassDefine.GetMessage(90);
            // The button is shown only when the release note file is on disk.
            ButtonRelease.Visible = fRelease && File.Exists(szReleaseNote);
            ButtonRelease.Click += new EventHandler(this.ButtonRelease_Click);
            ButtonCancel.SetBounds(205, 88, 185, 25);
            ButtonCancel.Text = ClassDefine.GetMessage(101);
            ButtonCancel.Click += new EventHandler(this.ButtonCancel_Click);

            this.Controls.AddRange(new Control[] { labelVersion, labelFile, progressDownload, ButtonRelease, ButtonCancel });
            this.Shown += new EventHandler(this.FormDownload_Shown);
        }

        /// <summary>
        /// The thread starts on Shown, so the window handle that BeginInvoke needs already exists.
        /// </summary>
        private void FormDownload_Shown(object sender, EventArgs e)
        {
            Thread thDownload = new Thread(new ThreadStart(this.DownloadThread));
            thDownload.IsBackground = true;
            thDownload.Start();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // The download checks this after each chunk. A read that is blocked can take up to
            // m_nTimeout before the cancel is seen.
            m_fCancel = true;
            ButtonCancel.Enabled = false;
        }

        private void ButtonRelease_Click(object sender, EventArgs e)
        {
            // The extension is lowercased without its dot, and "htm" is passed on as "html".
            string szExt = Path.GetExtension(m_szReleaseNote).ToLower().Replace(".", "");
            ClassDefine.PreviewReleaseNote(m_szReleaseNote, (szExt == "htm") ? "html" : szExt,
                ClassDefine.GetMessage(70), ClassDefine.GetMessage(71), ClassDefine.GetMessage(72));
        }

        private void DownloadThread()
        {
            bool fResult = false;
            try
            {
                fResult = this.DownloadFile();
            }
            catch (Exception e)
            {
                ClassDefine.WriteUpdateLog("HTTP", "File Download Error : " + e.Message);
            }

            // Any exception is logged and ends as Cancel. Setting DialogResult on the UI thread
            // closes the modal dialog.
            this.BeginInvoke(new MethodInvoker(delegate
            {
                this.DialogResult = fResult ? DialogResult.OK : DialogResult.Cancel;
            }));
        }

        private bool DownloadFile()
        {
            long nOffset = 0;
            // With m_nFileSize zero or less the size is unknown, so an existing file is always
            // resumed from its length. With a known size, an equal file needs no request, and a
            // larger one is fetched again from the start.
            if (m_fResumDownload && File.Exists(m_szFileName))
            {
                nOffset = new FileInfo(m_szFileName).Length;
                if (m_nFileSize > 0 && nOffset == m_nFileSize)
                {
                    return true;
                }
                if (m_nFileSize > 0 && nOffset > m_nFileSize)
                {
                    nOffset = 0;
                }
            }

            HttpWebRequest downReq = (HttpWebRequest)WebRequest.Create(m_szURL + m_szName);
            downReq.Timeout = m_nTimeout;
            downReq.ReadWriteTimeout = m_nTimeout;
            if (nOffset > 0)
            {
                downReq.AddRange(nOffset);
            }

            using (HttpWebResponse downRes = (HttpWebResponse)downReq.GetResponse())
            {
                // A server that ignores the range sends the whole file again.
                if (downRes.StatusCode != HttpStatusCode.PartialContent)
                {
                    nOffset = 0;
                }

                using (Stream httpStream = downRes.GetResponseStream())
                using (FileStream outputStream = new FileStream(m_szFileName, (nOffset > 0) ? FileMode.Append : FileMode.Create))
                {
                    byte[] buffer = new byte[2048];
                    long nLoadSize = nOffset;
                    int readCount;
                    while ((readCount = httpStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (m_fCancel)
                        {
                            // The partial file stays on disk, so a later resume can continue it.
                            return false;
                        }
                        outputStream.Write(buffer, 0, readCount);
                        nLoadSize += readCount;
                        this.DisplayProgress(nLoadSize);
                    }
                    // With an unknown size, any finished stream counts as success. Otherwise the
                    // exact total is needed; for example, 400 bytes already on disk plus 600
                    // received gives 1000 for a 1000-byte file.
                    return m_nFileSize <= 0 || nLoadSize == m_nFileSize;
                }
            }
        }

        private void DisplayProgress(long nLoadSize)
        {
            if (m_nFileSize <= 0)
            {
                return;
            }
            // For example, 512 of 2048 bytes gives 250. Min caps the value when more arrives than
            // expected.
            int nValue = (int)Math.Min(1000, nLoadSize * 1000 / m_nFileSize);
            // The UI update is posted only when the value changes, so 2048-byte reads do not flood
            // the message queue.
            if (nValue == m_nProgress)
            {
                return;
            }
            m_nProgress = nValue;
            this.BeginInvoke(new MethodInvoker(delegate { progressDownload.Value = nValue; }));
        }
    }
}

/*
 * Talks to an update server over plain HTTP on the port from ClassDefine, building every URL as
 * root plus an optional sub-path plus a file name. SetHTTPModel sets that sub-path, so calls made
 * after only the constructor address files at the server root. IsLocking and CheckHTTPServer issue
 * a GET and judge only whether a response arrives, while GetFileSize reads the response length.
 * BlockDownload streams a file to disk, reporting progress and polling for cancellation through
 * the two delegate fields, and Download hands the whole transfer to a FormDownload dialog.
 * CheckHTTPServer, BlockDownload and GetFileSize keep their last error text in LastMessage.
 */
using System;
using System.Net;
using System.IO;
using System.Diagnostics;
using UpdateCommon;
using System.Windows.Forms;

namespace UpdateCommon
{
    public class ClassUpdateHTTP
    {
        /// <summary>
        /// Progress callback: fVisible false hides the display, and nCurValue is measured against
        /// nMaxValue, which BlockDownload passes as 1000 while showing progress.
        /// </summary>
        public delegate void DisplayProgress(string szFileName, bool fVisible, int nMaxValue, 
            int nCurValue, long nFileSize, DateTime dtStartTime);
        /// <summary>
        /// Returns true to stop BlockDownload before its next read.
        /// </summary>
        public delegate bool CheckCancelProcess();

        public DisplayProgress ProgressView = null;
        public CheckCancelProcess CheckCancel = null;

        private string m_szHTTP_IP = "";
        private string m_szHTTP_ROOT = "";
        private string m_szHTTP_PATH = "";
        private string m_szLastMessage = "";
        /// <summary>
        /// Milliseconds, applied as the request Timeout everywhere except CheckHTTPServer, where it
        /// becomes the ReadWriteTimeout.
        /// </summary>
        private int m_nTimeout = 20000;

        public string RootPath
        {
            get { return m_szHTTP_ROOT; }
        }

        public string LastMessage
        {
            get { return m_szLastMessage; }
        }

        public ClassUpdateHTTP(string szServerIP)
        {
            m_szHTTP_IP = szServerIP;
            m_szHTTP_ROOT = "http://" + szServerIP + ":" + ClassDefine.HTTP_SERVER_PORT_NO.ToString() + "/";
        }

        public void SetTimeout(int nTimeout)
        {
            m_nTimeout = nTimeout;
        }

        public void SetHTTPModel(string szServerIP, string szHTTP_Path)
        {
            m_szHTTP_IP = szServerIP;
            m_szHTTP_ROOT = "http://" + szServerIP + ":" + ClassDefine.HTTP_SERVER_PORT_NO.ToString() + "/";
            m_szHTTP_PATH = szHTTP_Path + "/";
        }

        /// <summary>
        /// Reports locked whenever the lock file can be fetched. A 404 or other error status makes
        /// GetResponse throw, which reads as unlocked, and so does an unreachable server.
        /// </summary>
        public bool IsLocking()
        {
            bool fLocked = false;
            StreamReader sr1 = null;

            try
            {
                HttpWebRequest downReq = (HttpWebRequest)WebRequest.Create(m_szHTTP_ROOT + m_szHTTP_PATH + ClassDefine.LOCK_FILE_NAME);
                downReq.Timeout = m_nTimeout;
                downReq.Method = "GET";
                HttpWebResponse downRes = (HttpWebResponse)downReq.GetResponse();
                sr1 = new StreamReader(downRes.GetResponseStream());
                fLocked = true;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            finally
            {
                if (sr1 != null)
                    sr1.Close();
            }
            return fLocked;
        }

        public bool CheckHTTPServer()
        {
            bool fResult = false;
            StreamReader sr1 = null;

            try
            {
                // Only the root URL is requested; any success status counts as reachable.
                HttpWebRequest downReq = (HttpWebRequest)WebRequest.Create(m_szHTTP_ROOT);
                downReq.ReadWriteTimeout = m_nTimeout;
                // Waiting for the response may take up to five minutes, while m_nTimeout bounds
                // the reads.
                downReq.Timeout = 300000;
                downReq.Method = "GET";
                HttpWebResponse downRes = (HttpWebResponse)downReq.GetResponse();
                sr1 = new StreamReader(downRes.GetResponseStream());
                fResult = true;
            }
            catch (Exception e)
            {
                ClassDefine.WriteUpdateLog("HTTP", "Connect Check Error : " + e.Message);
                m_szLastMessage = e.Message;
            }
            finally
            {
                if (sr1 != null)
                    sr1.Close();
            }

            return fResult;
        }

        public bool BlockDownload(string szDownloadName, string szFileName)
        {
            long nFileSize = 0;
            DateTime dtStartTime = DateTime.Now;

            if (ProgressView != null)
            {
                // Sizing costs an extra GET, so it runs only when a progress display is attached.
                nFileSize = GetFileSize(szDownloadName);
                ProgressView(szFileName, true, 1000, 0, nFileSize, dtStartTime);
            }

            bool fResult = false;
            bool fCanceled = false;
            Stream ftpStream = null;
            FileStream outputStream = null;
            StreamReader ftpReader = null;

            try
            {
                HttpWebRequest downReq = (HttpWebRequest)WebRequest.Create(m_szHTTP_ROOT + m_szHTTP_PATH + szDownloadName);
                downReq.Timeout = m_nTimeout;
                HttpWebResponse downRes = (HttpWebResponse)downReq.GetResponse();
                ftpStream = downRes.GetResponseStream();
                // An empty final path segment, as when szDownloadName is empty or ends in a slash,
                // skips writing any file and still reports success.
                string cl = Path.GetFileName(downReq.RequestUri.AbsolutePath);
                if (cl.Length == 0)
                {
                    ftpReader = new StreamReader(ftpStream);
                }
                else
                {
                    outputStream = File.Create(szFileName);

                    byte[] buffer = new byte[2048];

                    int readCount;
                    long dLoadSize = 0;
                    // Cancellation is polled before every 2048-byte read; a cancel leaves the
                    // partial file on disk and makes the result false.
                    while (true)
                    {
                        if (CheckCancel != null)
                        {
                            if (CheckCancel())
                            {
                                fCanceled = true;
                                break;
                            }
                        }

                        readCount = ftpStream.Read(buffer, 0, buffer.Length);
                        if (readCount == 0)
                        {
                            break;
                        }

                        outputStream.Write(buffer, 0, readCount);

                        if (ProgressView != null)
                        {
                            dLoadSize += readCount;
                            // Scales bytes read onto 0..1000: 2048 of 10,000 bytes gives 2048 *
                            // 1000 / 10000 = 204. Long arithmetic keeps large files from
                            // overflowing before the division.
                            ProgressView(szFileName, true, 1000, (int)(((long)dLoadSize * (long)1000) / nFileSize), nFileSize, dtStartTime);
                        }
                    }
                }
                fResult = !fCanceled;
            }
            catch (Exception e)
            {
                ClassDefine.WriteUpdateLog("HTTP", "File Download Error : " + e.Message);
                m_szLastMessage = e.Message;
            }
            finally
            {
                // Closing the reader also closes the response stream under it, so only one of the
                // two needs closing.
                if (ftpReader != null)
                {
                    ftpReader.Close();
                }
                else if (ftpStream != null)
                {
                    ftpStream.Close();
                }

                if (outputStream != null)
                    outputStream.Close();
            }

            // This final call with fVisible false hides the progress display whether the download
            // succeeded, failed or was canceled.
            if (ProgressView != null)
                ProgressView(szFileName, false, 0, 0, nFileSize, dtStartTime);

            return fResult;
        }

        /// <summary>
        /// Sizes the file, then lets the modal FormDownload perform the transfer; only an OK dialog
        /// result counts as success. A failed size lookup passes 0 to the dialog.
        /// </summary>
        public bool Download(string szDownloadName, string szFileName, string szOldVersion, string szNewVersion, bool fResumDownload, bool fRelease, string szReleaseNote)
        {
            long nFileSize = GetFileSize(szDownloadName);

            FormDownload frmDownload = new FormDownload(m_szHTTP_PATH, szOldVersion, szNewVersion, m_szHTTP_ROOT + m_szHTTP_PATH,
                szDownloadName, szFileName, nFileSize, fResumDownload, fRelease, szReleaseNote);

            if (frmDownload.ShowDialog() == DialogResult.OK)
                return true;
            
            return false;
        }

        /// <summary>
        /// Runs a full GET but reads only the Content-Length header before closing the stream.
        /// Returns 0 on any error and -1 when the server sends no length.
        /// </summary>
        public long GetFileSize(string szFilename)
        {
            long nFileSize = 0;
            Stream ftpStream = null;

            try
            {
                HttpWebRequest downReq = (HttpWebRequest)WebRequest.Create(m_szHTTP_ROOT + m_szHTTP_PATH + szFilename);
                downReq.Timeout = m_nTimeout;
                downReq.Method = "GET";
                HttpWebResponse downRes = (HttpWebResponse)downReq.GetResponse();
                ftpStream = downRes.GetResponseStream();
                nFileSize = downRes.ContentLength;
            }
            catch (Exception e)
            {
                ClassDefine.WriteUpdateLog("HTTP", "Get File Size Error : " + e.Message);
                m_szLastMessage = e.Message;
            }
            finally
            {
                if (ftpStream != null)
                {
                    ftpStream.Close();
                }
            }

            return nFileSize;
        }
    }
}

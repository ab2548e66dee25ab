/*
 * Wraps an FTP server for an update process through the FtpWebRequest API: listing directories and
 * files, checking that the server answers, creating, removing and renaming directories, uploading,
 * downloading and deleting files, and keeping a lock marker file. Every request uses the stored
 * login ID, password and timeout. Each public operation returns a bool instead of throwing, and on
 * failure it logs the exception and stores its message in LastMessage. Upload and Download stream
 * in 2048-byte chunks. Before each chunk they poll the CheckCancel delegate, and they report
 * per-mille progress through the ProgressView delegate. Lock, Unlock and IsLocking place the
 * marker under the model path set by SetFTPModel, so that call should come before them.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;

namespace UpdateCommon
{
    public class ClassUpdateFTP
    {
        /// <summary>
        /// Server address as passed in; used only to rebuild m_szFTP_ROOT.
        /// </summary>
        private string m_szFTP_IP = "";
        private string m_szFTP_ROOT = "";
        /// <summary>
        /// Model subfolder with a trailing slash, or empty until SetFTPModel is called, in which
        /// case the lock file sits directly under the root.
        /// </summary>
        private string m_szFTP_URL = "";
        /// <summary>
        /// Message of the most recently caught exception; a later successful call does not clear
        /// it.
        /// </summary>
        private string m_szLastMessage = "";
        private string m_szLoginID = "";
        private string m_szLoginPW = "";
        /// <summary>
        /// Timeout in milliseconds, copied onto every request's Timeout property.
        /// </summary>
        private int m_nTimeout = 5000;

        // 외부 인터페이스
        public DisplayProgress  ProgressView;      // 작업 중인 파일명을 표시해주는 폼 (파일명, 보여주기, 최대값, 현재값)
        /// <summary>
        /// Polled before every chunk is read in Upload and Download; returning true stops the
        /// transfer.
        /// </summary>
        public CheckCancelProcess CheckCancel;     // 작업 취소 여부를 확인

        public string RootPath
        {
            get { return m_szFTP_ROOT; }
        }

        public string LastMessage
        {
            get { return m_szLastMessage; }
        }

        // FTP 초기화
        public ClassUpdateFTP(string szServerIP, string szLoginID, string szLoginPW)
        {
            m_szFTP_IP = szServerIP;
            m_szLoginID = szLoginID;
            m_szLoginPW = szLoginPW;

            m_szFTP_ROOT = "ftp://" + m_szFTP_IP + "/";
        }

        // Timout 설정 (기본 5초)
        public void SetTimeout(int nTimeout)
        {
            // Affects only requests created after this call.
            m_nTimeout = nTimeout;
        }

        // FTP Path 설정
        public void SetFTPModel(string szServerIP, string szFTP_Path)
        {
            m_szFTP_IP  = szServerIP;
            m_szFTP_ROOT = "ftp://" + m_szFTP_IP + "/";
            m_szFTP_URL = szFTP_Path + "/";
        }

        // 업데이트 중인지 체크한다.
        public bool IsLocking()
        {
            // Reports locked only when listing the lock file's full URL succeeds and returns at
            // least one line; a failed listing counts as unlocked and also sets LastMessage.
            Collection<string> refList = new Collection<string>();

            if (ListFile(m_szFTP_ROOT + m_szFTP_URL + ClassDefine.LOCK_FILE_NAME, ref refList))
            {
                if (refList.Count > 0) return true;
            }

            return false;
        }

        // DIR 리스트 가져오기
        public bool ListDirectory(string szRootPath, ref Collection<string> szDirectoryList)
        {
            bool fResult = false;

            // Cleared first, so a failed call leaves the caller with an empty list rather than
            // stale entries.
            szDirectoryList.Clear();

            StreamReader streamReader = null;

            try
            {
                FtpWebRequest loRequest = (FtpWebRequest)WebRequest.Create(szRootPath);
                loRequest.Timeout = m_nTimeout;
                // Asks for the detailed listing because the directory test below reads the
                // permission column.
                loRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                loRequest.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);

                FtpWebResponse loFTPResponse = (FtpWebResponse)loRequest.GetResponse();
                streamReader = new StreamReader(loFTPResponse.GetResponseStream());

                char[] chrarSplitExpression;        //Expression that is used to split the string
                string[] strarTokenizedresult;      //Contains the list of directories

                chrarSplitExpression = new char[] { ' ' };

                // Peek returns -1 at end of stream, so the loop reads one listing line at a time
                // until the data runs out.
                while (streamReader.Peek() > 0)
                {
                    strarTokenizedresult = streamReader.ReadLine().Split(chrarSplitExpression);

                    // In a Unix-style detail line the first token is the permission string, and a
                    // leading 'd' marks a directory. The name is taken as the last space-separated
                    // token.
                    if (strarTokenizedresult[0].Substring(0, 1) == "d")
                    {
                        szDirectoryList.Add(strarTokenizedresult[strarTokenizedresult.Length - 1]);
                    }
                }

                fResult = true;
            }
            catch (UriFormatException ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "List Get Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            catch (WebException ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "List Get Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            finally
            {
                if (streamReader != null) streamReader.Close();
            }

            return fResult;                              
        }

        // 서버 연결 확인
        public bool CheckFTPServer(string szServerIP)
        {
            bool fResult = false;

            StreamReader streamReader = null;

            try
            {
                // Tests the address given here, not the stored one, but uses the stored
                // credentials.
                FtpWebRequest loRequest = (FtpWebRequest)WebRequest.Create("ftp://" + szServerIP + "/");
                // Sets ReadWriteTimeout as well as Timeout, so a stalled data stream fails within
                // the same limit.
                loRequest.ReadWriteTimeout = m_nTimeout;
                loRequest.Timeout = m_nTimeout;
                loRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                loRequest.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);

                // Success means the server accepted the login and answered a name listing; the
                // listing itself is never read.
                FtpWebResponse loFTPResponse = (FtpWebResponse)loRequest.GetResponse();
                streamReader = new StreamReader(loFTPResponse.GetResponseStream());

                fResult = true;
            }
            catch (UriFormatException ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "Connect Check Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            catch (WebException ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "Connect Check Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            finally
            {
                if (streamReader != null) streamReader.Close();
            }

            return fResult;
        }

        // 파일 리스트 가져오기
        public bool ListFile(string szListName, ref Collection<string> szFileList)
        {
            bool fResult = false;

            szFileList.Clear();

            StreamReader streamReader = null;

            try
            {
                // szListName is a full URL. IsLocking passes the lock file's own URL to see
                // whether that one name is listed.
                FtpWebRequest loRequest = (FtpWebRequest)WebRequest.Create(szListName);
                loRequest.Timeout = m_nTimeout;
                loRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                loRequest.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);

                FtpWebResponse loFTPResponse = (FtpWebResponse)loRequest.GetResponse();
                streamReader = new StreamReader(loFTPResponse.GetResponseStream());

                // Each line of the plain name listing becomes one entry, in server order.
                while (!streamReader.EndOfStream)
                {
                    szFileList.Add(streamReader.ReadLine());
                }
                fResult = true;
            }
            catch (UriFormatException ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "List Get Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            catch (WebException ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "List Get Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            finally
            {
                if (streamReader != null) streamReader.Close();
            }

            return fResult;
        }

        // DIR 생성
        public bool CreateDirectory(string szDirectory)
        {
            return SendFTPCommand(WebRequestMethods.Ftp.MakeDirectory, szDirectory, "");
        }

        // DIR 삭제
        public bool RemoveDirectory(string szDirectory)
        {
            return SendFTPCommand(WebRequestMethods.Ftp.RemoveDirectory, szDirectory, "");
        }


        // DIR 이름 변경
        public bool RenameDirectory(string szDirectory, string szNewName)
        {
            // szNewName is handed to the server unchanged as the rename target.
            return SendFTPCommand(WebRequestMethods.Ftp.Rename, szDirectory, szNewName);
        }


        // FTP 커맨드 보내기
        private bool SendFTPCommand(string szCommand, string szDirectory, string szNewName)
        {
            bool fResult = false;

            FtpWebResponse response = null;

            try
            {
                // new Uri throws on a malformed address, and the broad catch below turns that into
                // a false return.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(szDirectory));
                request.Timeout = m_nTimeout;
                request.Method = szCommand;
                request.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);
                // A null Proxy sends the request directly to the server.
                request.Proxy = null;

                // Only the rename command needs a target name.
                if (szCommand == WebRequestMethods.Ftp.Rename)
                {
                    request.UseBinary = true;
                    request.RenameTo = szNewName;
                }

                response = (FtpWebResponse)request.GetResponse();

                Stream responseStream = response.GetResponseStream();
                // Nothing useful comes back for these commands; the stream is closed only to
                // finish the exchange.
                responseStream.Close();
                
                fResult = true;
            }
            catch (Exception ee)
            {
                ClassDefine.WriteUpdateLog("FTP", szCommand + " Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            finally
            {
                if (response != null) response.Close();
            }
            return fResult;
        }

        
        // 파일 UPLOAD
        // 업로드할 파일이 없을 때는 빈 파일을 생성한다.
        // szUpLoadFile : Local File Path
        // szFileName : Server File Path
        public bool Upload(string szUploadFile, string szFileName)
        {
            // The file length is read only when progress is shown and a local file exists, which
            // are exactly the cases where it serves as the divisor below.
            long lRestCount = 0;

            // PC에서 다운로드 하는 파일이 표시되는 폼에 파일 managerInfo을 보내준다.
            if (ProgressView != null && szUploadFile != "")
            {
                FileInfo fileInfo = new FileInfo(szUploadFile);
                lRestCount = fileInfo.Length;

                // Progress runs from 0 to 1000, i.e. per mille of the file.
                ProgressView(szUploadFile, true, 1000, 0);
            }

            bool fResult = false;

            Stream requestStream = null;
            FileStream fileStream = null;
            FtpWebResponse response = null;

            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(m_szFTP_ROOT + szFileName);
                request.Timeout = m_nTimeout;
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);
                request.Proxy = null;

                // Opening the request stream starts the transfer, so any connection or login
                // failure surfaces here in the catch.
                requestStream = request.GetRequestStream();
                bool fCanceled = false;

                // An empty local path uploads a zero-length file; Lock relies on this to create
                // the marker.
                if (szUploadFile != "")
                {
                    // 업로드 파일
                    fileStream = File.Open(szUploadFile, FileMode.Open);

                    byte[] buffer = new byte[2048];
                    int bytesRead;
                    long lCompleteCount = 0;

                    while (true)
                    {
                        if (CheckCancel != null)
                        {
                            if (CheckCancel()) { fCanceled = true; break; }
                        }

                        bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                        if (bytesRead == 0) break;

                        // 서버에 업로드
                        requestStream.Write(buffer, 0, bytesRead);

                        // PC에서 다운로드 하는 파일이 표시되는 폼에 파일 managerInfo을 보내준다.
                        if (ProgressView != null)
                        {
                            if (szUploadFile != "")
                            {
                                lCompleteCount += bytesRead;

                                // The product is computed in long before dividing to avoid int
                                // overflow on large files. For example, a 5000-byte file after the
                                // first 2048-byte chunk reports 2048*1000/5000 = 409.
                                ProgressView(szUploadFile, true, 1000, (int)((lCompleteCount * (long)1000) / lRestCount));
                            }
                        }
                    }
                }
                else
                {
                    // 아무것도 업로드 하지 않는다.
                    byte[] buffer = new byte[0];
                    requestStream.Write(buffer, 0, 0);
                }

                // On cancel the request is aborted and the partial server file is deleted; fResult
                // stays false.
                if (fCanceled)
                {
                    request.Abort();
                    DeleteFile(szFileName);
                }
                else
                {
                    // The request stream must be closed before GetResponse, or the server does not
                    // see the end of the upload.
                    requestStream.Close();
                    response = (FtpWebResponse)request.GetResponse();

                    // UpLoad 성공
                    fResult = true;
                }
            }
            catch (Exception ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "File Upload Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            finally
            {
                if (response != null) response.Close();
				if (fileStream != null) fileStream.Close();
                if (requestStream != null) requestStream.Close();
           }

            // The final call with false and zeros tells the progress form to hide, whether the
            // upload succeeded, failed or was canceled.
            if (ProgressView != null) ProgressView(szUploadFile, false, 0, 0);

            return fResult;
        }


        // 파일 DOWNLOAD 받기
        // szDownloadName : Server File Path
        // szFileName : Local File Path
        public bool Download(string szDownloadName, string szFileName)
        {
            long lRestCount = 0;

            // PC에서 다운로드 하는 파일이 표시되는 폼에 파일 managerInfo을 보내준다.
            if (ProgressView != null)
            {
                // The size costs one extra SIZE request and is fetched only when progress is
                // shown. A failure yields 0, which turns off the per-chunk updates below.
                lRestCount = GetFileSize(szDownloadName);
                ProgressView(szFileName, true, 1000, 0);
            }

            bool fResult = false;

            Stream requestStream = null;
            FileStream fileStream = null;
            StreamReader readStream = null;
            bool fCanceled = false;

            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(m_szFTP_ROOT + szDownloadName);
                request.Timeout = m_nTimeout;
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);
            
                FtpWebResponse response = (FtpWebResponse)request.GetResponse();

                requestStream = response.GetResponseStream();
                // Takes the last segment of the request path. An empty name, as for a URL ending
                // in "/", skips the local write entirely.
                String strName = Path.GetFileName(request.RequestUri.AbsolutePath);

                if (strName.Length == 0)
                {
                    readStream = new StreamReader(requestStream);
                }
                else
                {
                    // PC에 다운로드 파일
                    fileStream = File.Create(szFileName);

                    byte[] buffer = new byte[2048];
                    int bytesRead;
                    long lCompleteCount = 0;

                    while (true)
                    {
                        if (CheckCancel != null)
                        {
                            if (CheckCancel()) { fCanceled = true; break; }
                        }
                        
                        bytesRead = requestStream.Read(buffer, 0, buffer.Length);
                        if (bytesRead == 0) break;
                        
                        // PC에 다운로드 파일
                        fileStream.Write(buffer, 0, bytesRead);

                        // PC에서 다운로드 하는 파일이 표시되는 폼에 파일 managerInfo을 보내준다.
                        if (ProgressView != null && lRestCount > 0)
                        {
                            lCompleteCount += bytesRead;
                            ProgressView(szFileName, true, 1000, (int)((lCompleteCount * (long)1000) / lRestCount));
                        }
                    }
                }
                // A canceled download returns false. Unlike Upload, nothing is deleted, so the
                // partly written local file remains.
                fResult = !fCanceled;
            }
            catch (Exception ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "File Download Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            finally
            {
                // Closing the reader also closes the response stream it wraps, so only one of the
                // two is closed.
                if (readStream != null) readStream.Close();
                else if (requestStream != null) requestStream.Close();
                
                if (fileStream != null) fileStream.Close();
            }

            if (ProgressView != null) ProgressView(szFileName, false, 0, 0);

            return fResult;
        }

        // 파일 삭제
        public bool DeleteFile(string szFileName)
        {
            bool fResult = false;
            FtpWebResponse response = null;

            try
            {
                // szFileName is relative to the root; Upload calls this to remove a canceled
                // upload.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(m_szFTP_ROOT + szFileName));
                request.Timeout = m_nTimeout;
                request.Method = WebRequestMethods.Ftp.DeleteFile;
                request.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);
                request.Proxy = null;
                request.UseBinary = true;

                response = (FtpWebResponse)request.GetResponse();

                Stream responseStream = response.GetResponseStream();
                responseStream.Close();
                
                fResult = true;
            }
            catch (Exception ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "Delete File Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }
            finally
            {
                if (response != null) response.Close();
            }

            return fResult;
        }

        // Lock 파일 UPLOAD
        public bool Lock()
        {
            // Returns true without uploading when a marker already exists, so the result does not
            // tell whether this client or another one placed it.
            if (IsLocking()) return true;

		    return Upload("", m_szFTP_URL + ClassDefine.LOCK_FILE_NAME);
        }

        // Lock 파일 Delete
        public bool Unlock()
        {
            // Deletes the marker without checking who placed it; if it is already gone, the delete
            // fails and returns false.
            return DeleteFile(m_szFTP_URL + ClassDefine.LOCK_FILE_NAME);
        }

        // 파일 사이즈 구하기
        private long GetFileSize(string szFilename)
        {
            FtpWebRequest reqFTP;
            long lResult = 0;

            try
            {
                // The path is relative to the root, like Download's argument.
                reqFTP = (FtpWebRequest)WebRequest.Create(new Uri(m_szFTP_ROOT + szFilename));
                reqFTP.Timeout = m_nTimeout;
                reqFTP.Method = WebRequestMethods.Ftp.GetFileSize;
                reqFTP.UseBinary = true;
                reqFTP.Credentials = new NetworkCredential(m_szLoginID, m_szLoginPW);

                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                
                // The SIZE reply is carried in ContentLength; it stays 0 if the request throws.
                lResult = response.ContentLength;

                ftpStream.Close();
                response.Close();
            }
            catch (Exception ee)
            {
                ClassDefine.WriteUpdateLog("FTP", "Get File Size Error : " + ee.Message);
				m_szLastMessage = ee.Message;
            }

            return lResult;
        }

        /// <summary>
        /// ProgressView is called with (name, true, 1000, 0) at the start, (name, true, 1000,
        /// per-mille) after each chunk, and (name, false, 0, 0) at the end.
        /// </summary>
        public delegate void DisplayProgress(string szFileName, bool fVisible, int nMaxValue, int nCurValue);
        /// <summary>
        /// Returns true to ask the running transfer to stop before it reads the next chunk.
        /// </summary>
        public delegate bool CheckCancelProcess();
    }
}

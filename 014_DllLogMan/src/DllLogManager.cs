using System;
using System.Collections.Generic;
using System.Threading;
using System.Management;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Principal;
using PipeLibrary;
using PipeLibrary.PipeUtility;
using NiwLib.NiwInfo;
using DllLogMan;

/*
 * System.Diagnostics.Trace.WriteLine() 사용하여 디버깅 메시지 출력
 */
namespace DllLogMan
{
    /// <summary>
    /// Receives log lines over the "NiwLogManager" pipe, buffers them, and flushes them to CSV
    /// files under Log\Repository with size, count, retention and disk-space limits.
    /// </summary>
    public class DllLogManager
    {
        #region Field

        /// <summary>
        /// Compared against whole gigabytes after integer division, so the free space must be at
        /// least 3 GB to count as enough.
        /// </summary>
        public const long MIN_SYS_DISK_FREE_SPACE = 2;  //단위 : Giga Byte
        private String DocumentPath { get; set; }
        private String strLogBackupDirPath { get; set; }
        private String currentOutputFilePath { get; set; }

        /// <summary>
        /// IOLock guards lstBuffer and lstOutputFile; file writes in the flush path happen outside
        /// it.
        /// </summary>
        private Mutex mutex = new Mutex();
        private object IOLock = new object();
        private object FlushLock = new object();

        private IDictionary<String, String> ConfigInformation = new Dictionary<String, String>();

        //flush할 주기
        private const int FLUSH_PERIOD = 10000;
        //flush할 문자열 개수 하한치
        private const int FLUSH_COUNT = 1000;
        //Log 관련 고정 파일 점검 주기
        private const int CHECK_PERIOD = 600000;
        //출력 파일 크기 상한치(byte 단위)
        private const int OUTPUTFILE_SIZELIMIT = 1024 * 1024;
        //출력 파일 개수 상한치
        private const int MAX_OUTPUTFILE_COUNT = 3000;

        //출력 파일의 목록에 대한 참조
        private List<String> lstOutputFile = new List<String>();
        //Log Data들이 저장된 Buffer
        private List<String> lstBuffer = new List<String>();

        /// <summary>
        /// 일정주기마다 로그저장하기,저장주기=flush_period
        /// </summary>
        private System.Threading.Timer flushTimer;

        /// <summary>
        /// 로그 관련해서 점검하는 일정주기를 둔다. 주기=CHECK_PERIOD=600,000ms=10분
        /// </summary>
        private System.Threading.Timer checkTimer;

        /// <summary>
        /// 미리지정된 이름의 파이프로부터 로그 받을 파이프 생성
        /// </summary>
        private NiwPipe Pipe;

        private bool IsAutoStart { get; set; }

        private int RetentionPeriod { get; set; }


        #endregion

        /// <summary>
        /// 자동으로로그 저장할지, 파일보존기간 가져오기.
        /// </summary>
        private void ReadINIFile()
        {
            IsAutoStart = true;
            RetentionPeriod = 30;//default 30. 30일.

            String filename = NiwInfoManager.Path + "Log\\Config.ini";
            // OpenOrCreate means a missing file is created and then filled with the defaults
            // below.
            FileStream file = File.Open(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            if (file.Length == 0)
            {
                ConfigInformation["autostart"] = "yes";
                ConfigInformation["retention_period"] = "30";

                using (StreamWriter sw = new StreamWriter(file))
                {
                    sw.WriteLine("autostart=" + ConfigInformation["autostart"]);
                    sw.WriteLine("retention_period=" + ConfigInformation["retention_period"]);
                }
            }
            else
            {
                using (StreamReader sr = new StreamReader(file))
                {
                    while (!sr.EndOfStream)
                    {
                        // Only the first "=" splits key and value; any text after a second "=" is
                        // dropped, and lines without "=" are ignored.
                        String[] tempConfig = sr.ReadLine().Split('=');
                        if (tempConfig.Length >= 2)
                        {
                            ConfigInformation[tempConfig[0]] = tempConfig[1];
                        }
                    }
                    if (ConfigInformation.ContainsKey("autostart"))
                    {
                        String strIsAutoStart = ConfigInformation["autostart"];
                        // Only the exact lowercase "yes" enables autostart.
                        IsAutoStart = strIsAutoStart == "yes" ? true : false;
                    }
                    if (ConfigInformation.ContainsKey("retention_period"))
                    {
                        // A value outside Int16 range or non-numeric throws here and leaves the
                        // startup sequence without the timer setup that follows.
                        RetentionPeriod = Convert.ToInt16(ConfigInformation["retention_period"]);
                        // Clamped to 1..365 days; the corrected value is kept in memory only, not
                        // written back to the file.
                        if (RetentionPeriod < 1)
                        {
                            RetentionPeriod = 1;
                            ConfigInformation["retention_period"] = "1";
                        }
                        else if (RetentionPeriod > 365)
                        {
                            RetentionPeriod = 365;
                            ConfigInformation["retention_period"] = "365";
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 일정주기마다 점검하기 ,주기=CHECK_PERIOD=600,000ms=10분
        /// </summary>
        private void checkTimer_Elapsed(object sender)
        {
            try
            {

                // File names embed yyyyMMdd_HHmmss, so ordinal string order equals time order; a
                // name sorting before "NIWLog_<cutoff date>" is older than the cutoff day.
                lock (IOLock)
                {
                    //보존기한을 넘어선 파일을 삭제한다.
                    String lastDayToSave = "NIWLog_" + DateTime.Today.AddDays(-1 * RetentionPeriod).ToString("yyyyMMdd");

                    //보존기간을 넘긴 파일들을 모두 삭제
                    List<String> deleteFilePaths = (from file in lstOutputFile
                                                    select new
                                                    {
                                                        file,
                                                        filePath = Path.GetFileName(file)
                                                    } into l
                                                    where(String.Compare(l.filePath, lastDayToSave) < 0)
                                                    select l.file).ToList();

                    foreach (var file in deleteFilePaths)
                    {
                        //삭제후 list에서 삭제
                        lstOutputFile.Remove(file);
                        // Removed from the list first, so a failed delete leaves the file on disk
                        // but no longer tracked or rotated.
                        File.Delete(file);
                    }
                }
            }
            catch (Exception err)
            {
                LogUtil.WriteErrorLog(err.ToString());
            }
        }

        /// <summary>
        /// 일정주기마다 로그저장. 주기=FLUSH_PERIOD;10,000ms
        /// </summary>
        private void flushTimer_Elapsed(object sender)
        {
            lock (FlushLock)
            try
            {
                //로그 버퍼에 아무 로그메시지도 없으면 파일 저장은 수행하지 않는다.
                if (lstBuffer.Count == 0)
                {
                    // This count is read without the lock, so the check is only a cheap early
                    // exit.
                    return;
                }

                bool isTruncate = false;
                String[] output;

                //로그 저장하기 위해 버퍼에 있는 내용 가져오기.
                lock (IOLock)
                {
                    // Swapped out under the lock so receivers can keep adding while the file is
                    // written.
                    output = lstBuffer.ToArray();
                    lstBuffer.Clear();
                }

                // Null here means no file yet, the last file is from an earlier day, or it passed
                // the 1 MB limit.
                currentOutputFilePath = GetLastOutputFile(); // 출력 파일 얻어오기

                //출력 파일을 얻어오지 못했을 경우
                if (currentOutputFilePath == null)
                {
                    //몇개 이상 파일 누적된 후에 디스크용량 check.
                    if (lstOutputFile.Count < 10)//누적된 파일수<10
                    {
                        currentOutputFilePath = CreateFile(); //출력 파일 만들기
                    }
                    else
                    {
                        //디스크 용량이 충분할 경우
                        if (LogUtil.IsEnoughSpace() && (lstOutputFile.Count < MAX_OUTPUTFILE_COUNT))
                        {
                            currentOutputFilePath = CreateFile(); //출력 파일 만들기   
                        }
                        else // 그렇지 않을 경우
                        {
                            // Recycles the oldest file under a new name, so the total stays
                            // bounded when space or MAX_OUTPUTFILE_COUNT runs out.
                            currentOutputFilePath = GetOverwriteFile(); //파일 요?덮어쓰기 : overwrite

                            //덮어쓰기을 수행하고난 경우
                            isTruncate = true;
                        }
                    }
                }

                // Retries once with a fresh file after an I/O failure; if that or CreateFile
                // fails, the exception escapes to the outer catch and the buffered lines are
                // lost.
                bool retried = false;
                while (true)
                {
                    try
                    {
                        if (!Directory.Exists(DocumentPath))
                        {
                            Directory.CreateDirectory(DocumentPath);
                        }
                        if (!Directory.Exists(strLogBackupDirPath))
                        {
                            Directory.CreateDirectory(strLogBackupDirPath);
                        }

                        //출력 파일에 쓰기
                        using (StreamWriter outfile = new StreamWriter(currentOutputFilePath, !isTruncate, Encoding.Unicode))
                        {
                            //append가 false(덮어쓰기)일 때 첫 번째 1회만 덮어쓰기, append가 true(이어쓰기)일 때에는 항상 덮어쓰기, 한글깨짐I에러 고려
                            isTruncate = false;

                            foreach (String eachOut in output)
                            {
                                outfile.WriteLine(DebugLogDataStruct.SetLogData(eachOut));
                            }
                        }

                        break;
                    }
                    catch (Exception e)//I/O problem
                    {
                        if (retried)
                        {
                            throw;
                        }
                        retried = true;
                        currentOutputFilePath = CreateFile(); //출력 파일 만들기
                    }
                }
            }
            catch (Exception err)
            {
                LogUtil.WriteErrorLog(err.ToString());

            }



        }

        /// <summary>
        /// 출력 파일을 얻어옴. 만약 가장 마지막 출력 파일이 존재하지 않거나 지정된 사이즈(OUTPUTFILE_SIZELIMIT)을 넘으면 NULL을 반환
        /// </summary>
        /// <returns></returns>
        private String GetLastOutputFile()
        {
            //가장 최근출력파일존재,파일크기정상
            lock (IOLock)
            {
                // The list is kept sorted by name, so the last entry is the newest file.
                if (lstOutputFile.Count > 0)
                {
                    String file = lstOutputFile.Last();
                    FileInfo fileInfo = new FileInfo(file);

                    //마지막 저장 파일이 오늘자 파일이 아니면
                    if (!Path.GetFileName(file).Contains(DateTime.Today.ToString("yyyyMMdd")))
                    {
                        return null;
                    }
                    else if (fileInfo.Exists && fileInfo.Length > OUTPUTFILE_SIZELIMIT)
                    {
                        //최대 파일크기도달
                        return null;
                    }
                    else
                    {
                        return file;
                    }


                }
            }
            return null;
        }

        /// <summary>
        /// 출력 파일을 생성후 반환함
        /// </summary>
        /// <returns></returns>
        private String CreateFile()
        {
            // Second resolution: two creations within the same second reuse one name.
            String path = String.Format("{0}\\NIWLog_{1}.csv",
                strLogBackupDirPath,
                DateTime.Now.ToString("yyyyMMdd_HHmmss"));

            //새로운 파일을 만들어 닫는다.
            System.IO.File.Create(path).Close();

            lock (IOLock)
            {
                lstOutputFile.Add(path); // List에 파일 추가
            }
            return path;
        }

        /// <summary>
        /// 덮어쓰기를 수행할 파일을 획득하는 코드 : overwrite
        /// </summary>
        /// <returns>출력해야 될 파일의 경로를 String 타입으로 반환한다.</returns>
        public String GetOverwriteFile()
        {
            //grobal 정의된 최대 개수를 넘은 경우
            //이어 쓰는것이므로 첫 번째 파일을 제일 마지막으로 이동시킨 뒤에 덮어쓴다.
            String path = String.Format("{0}\\NIWLog_{1}.csv",
                       strLogBackupDirPath,
                DateTime.Now.ToString("yyyyMMdd_HHmmss"));

            // With an empty list this stays null and the FileInfo constructor throws, which
            // propagates to the flush handler.
            String fileBeforeRename = null;

            lock (IOLock)
            {
                if (lstOutputFile.Count > 0)
                {
                    fileBeforeRename = lstOutputFile.First();
                    lstOutputFile.Remove(fileBeforeRename);
                }
            }

            FileInfo fileInfoBeforeRename = new FileInfo(fileBeforeRename);
            if (fileInfoBeforeRename.Exists)
            {
                // Renaming the oldest file to a current timestamp places it at the end of the
                // sorted order; its old content is then overwritten by the truncating write.
                fileInfoBeforeRename.MoveTo(path);
            }
            else
            {
                FileInfo newFile = new FileInfo(path);
                newFile.Create().Close();
            }

            lock (IOLock)
            {
                lstOutputFile.Add(path);
            }

            return path;

        }

        /// <summary>
        /// 로그 수집 하기
        /// </summary>
        /// <param name="array"></param>
        private void pipeA_OnReceive(byte[] array)
        {
            String strMsg = StringManager.ByteToString(array);
            // Buffered on the pipe's thread, so lines keep the order the pipe hands them on in.
            OnMessage(strMsg);
        }

        /// <summary>
        /// 로그 수집
        /// </summary>
        /// <param name="message"></param>
        private void OnMessage(object message)
        {
            try
            {
                lock (IOLock)
                {
                    lstBuffer.Add((String)message);//Buffer에 로그 쌓기
                }

                // Count is read outside the lock, so two workers can both trigger an early flush;
                // the second finds little or nothing left.
                if (lstBuffer.Count >= FLUSH_COUNT)
                {
                    flushTimer_Elapsed(null);
                    // Restarts the periodic timer so a size-triggered flush is not followed by an
                    // immediate timed one.
                    flushTimer.Change(FLUSH_PERIOD, FLUSH_PERIOD);
                }

                System.Diagnostics.Trace.WriteLine((String)message);
            }
            catch (Exception err)
            {
                LogUtil.WriteErrorLog(String.Format("### DllLogManager::DebugMonitor_OnOutputDebugString() - {0}", err.ToString()));
            }
        }

        /// <summary>
        /// NIW Prg간의 Tracer 로그 수집
        /// </summary>
        public DllLogManager()
        {
            DocumentPath = NiwInfoManager.Path + "Log";
            strLogBackupDirPath = NiwInfoManager.Path + "Log\\Repository";

            if (!Directory.Exists(DocumentPath))
            {
                Directory.CreateDirectory(DocumentPath);
            }
            if (!Directory.Exists(strLogBackupDirPath))
            {
                Directory.CreateDirectory(strLogBackupDirPath);
            }

            // Created disarmed; StartService sets their periods.
            flushTimer = new Timer(this.flushTimer_Elapsed);
            checkTimer = new Timer(this.checkTimer_Elapsed);

            Pipe = new NiwPipe("NiwLogManager"
                                                             , false
                                                             , 10);

            Pipe.OnReceive += pipeA_OnReceive;

            // Runs the WMI snapshot off the constructing thread because the queries can be slow.
            ThreadPool.QueueUserWorkItem(LogUtil.WriteSystemInfo);
        }

        /// <summary>
        /// 로그 서비스 시작하기
        /// </summary>
        public void StartService()
        {
            //1)로그 지정하기.
            if (!Directory.Exists(DocumentPath))
            {
                Directory.CreateDirectory(DocumentPath);
            }
            if (!Directory.Exists(strLogBackupDirPath))
            {
                Directory.CreateDirectory(strLogBackupDirPath);
            }

            //2)Log파일 개수 유지가 가능하도록 Log파일이 있는지 확인
            lock (IOLock)
            {
                currentOutputFilePath = null; //출력파일있는경기로그백업폴더내모든NIWLog파일명List에저장후정렬(ex.파일명20160530_1030,20160531_0210,20160601_1,...)

                // Reload existing files so rotation and retention cover files from earlier runs;
                // AddRange on repeated starts would list them twice.
                lstOutputFile.AddRange(Directory.GetFiles(strLogBackupDirPath, "NIWLog_*", SearchOption.TopDirectoryOnly));
                if (lstOutputFile.Count > 0)
                {
                    // Sort gives oldest-first order, which GetOverwriteFile and GetLastOutputFile
                    // rely on.
                    lstOutputFile.Sort();
                    currentOutputFilePath = lstOutputFile.Last();
                }
            }

            ReadINIFile();//2)ini파일에서 IsAutostart, RetentionPeriod값 읽기

            if (IsAutoStart == true)//ini파일에서 읽은 IsAutoStart가true
            {
                flushTimer.Change(FLUSH_PERIOD, FLUSH_PERIOD);
            }
            else
            {
                // With autostart off, messages still accumulate and are written only when
                // FLUSH_COUNT is reached.
                flushTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }

            // Retention cleanup runs every 10 minutes regardless of autostart.
            checkTimer.Change(CHECK_PERIOD, CHECK_PERIOD);
        }

        /// <summary>
        /// 로그 서비스 종료하기
        /// </summary>
        public void StopService()
        {
            flushTimer.Change(Timeout.Infinite, Timeout.Infinite);
            checkTimer.Change(Timeout.Infinite, Timeout.Infinite);

        }
    }


    public class LogUtil
    {
        //쓰기lock
        private static object errLock = new object();

        public static void WriteErrorLog(String errorMsg)
        {
            Trace.WriteLine(errorMsg);
        }

        /// <summary>
        /// 디스크의 여유 공간이 DllLogManager.MIN_SYS_DISK_FREE_SPACE, 즉 2 GB 이상인지 확인하여 그에 맞는 Boolean을 반환한다.
        /// </summary>
        /// <returns>충분한 양의 디스크 공간이 있을 경우 true, 부족할 경우 false</returns>
        public static Boolean IsEnoughSpace()
        {

            // Takes the drive root such as "C:\" ("/" here) from the base path; a UNC path will not
            // match any drive, giving false.
            String systemDrive = Path.GetPathRoot(NiwInfoManager.Path);

            foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
            {
                String inputDrive = driveInfo.RootDirectory.Name;
                if (systemDrive.ToLower() == inputDrive.ToLower())
                {
                    Int64 aFreeSpace = driveInfo.AvailableFreeSpace;

                    // Integer division truncates, e.g. 2.9 GB becomes 2 and fails the strict
                    // greater-than test.
                    if (aFreeSpace / 1024 / 1024 / 1024 > DllLogManager.MIN_SYS_DISK_FREE_SPACE)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
            }

            // No matching drive counts as insufficient space, pushing the flusher into overwrite
            // mode.
            return false;

        }

        //System 정보 저장.
        public static void WriteSystemInfo(Object obj)
        {
            Action<StringBuilder, String> Quary2String = (sb, query) =>
            {
                // Mono implements no WMI (NotImplementedException): the query is listed without rows.
                try {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject wmi_HD in searcher.Get())
                    {
                        sb.AppendLine("----------------------------------------------------------------");
                        foreach (PropertyData property in wmi_HD.Properties)
                        {
                            // Each property line is tagged with its query so rows from different
                            // WMI classes can be told apart.
                            sb.AppendFormat("[{0}] - [{1}] : {2}\r\n", query, property.Name, property.Value);
                        }
                    }
                }
                } catch (NotImplementedException) { sb.AppendFormat("[{0}] - not available\r\n", query); }
            };

            StringBuilder infoBuilder = new StringBuilder();
            WindowsPrincipal wp = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            infoBuilder.AppendLine("----------------------------------------------------------------");
            
            if (wp.IsInRole(WindowsBuiltInRole.Administrator))
            {
                infoBuilder.AppendFormat("Role : Administrator\r\n");
            }
            else
            {
                infoBuilder.AppendFormat("Role : No Administrator\r\n");
            }
            
            infoBuilder.AppendLine("----------------------------------------------------------------");
            infoBuilder.AppendFormat("Environment.OSVersion : {0}\r\n", Environment.OSVersion);
            infoBuilder.AppendLine("----------------------------------------------------------------");
            infoBuilder.AppendFormat("Environment.UserName : {0}\r\n", Environment.UserName);

            // CPU 정보 쿼리
            Quary2String(infoBuilder, "SELECT * FROM Win32_Processor");
            // RAM 정보 쿼리
            Quary2String(infoBuilder, "SELECT * FROM Win32_MemoryArray");
            // 그래픽 정보 쿼리
            Quary2String(infoBuilder, "SELECT * FROM Win32_VideoController");
            // 저장장치 정보 쿼리
            Quary2String(infoBuilder, "SELECT * FROM Win32_DiskPartition");
            Quary2String(infoBuilder, "SELECT * FROM Win32_LogicalDisk");

            String systemInfoPath = NiwInfoManager.Path + "Log\\SystemInfo.ini";
            // Overwrites the snapshot on each construction rather than appending.
            using (StreamWriter sw = new StreamWriter(systemInfoPath))
            {
                var outstring = infoBuilder.ToString();
                sw.WriteLine(outstring);
            }
        }
    }
}

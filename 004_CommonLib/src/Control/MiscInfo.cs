using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace CommonLib.Control
{
    #region RecordInfo

    //###작성요령
    //class에서 int는 Int32로 표현할 수 있다
    //->  1 바이트의 정수
    //Int16-> 2 바이트의 정수
    //Int32-> 4 바이트의 정수
    //Int64-> 8 바이트의 정수
    //unsigned 일 경우 UInt라고 표시
    //ex>) UInt8, UInt16, UInt32, UInt64
    //format="hhX2" 1 byte로 16진수 형식으로 치환(Hex 덤프)
    //format="{0:X2}" 1 byte로 치환
    //format="{0:D2}" 2 byte로 치환
    //format="{0:D4}" 4 byte로 치환

    //###작성요령
    //클래스 내에서 관리되지 않는 자원을 사용하면 Dispose~ 를 선언해야 됨.
    //managed 상태에선 GC에 의해 자원이 정리되나 unmanaged 상태일 경우 코드에 의해 자원을 정리해주 있어야 한다.
    //ie..OS에서 자원을 가져오는 static 메서드,API 메서드를 통한 자원정리에 사용함
    //인터페이스를 상속받음으로서 멤버 구현할 수 있음
    //외부적으로 커밋 할 수 있는 Dispose() 생성, 
    //Dispose(bool)를 통하여 커밋되기 전의 자원에 대한 정리,
    //내부적으로 커밋 할 수 있는 Finalize() 생성
    //소멸자를 통하여 Finalize() 가 호출되지만 비 확정적(non-deterministic) 이므로
    //내부에서 Dispose() 메서드를 호출하여 자원을 바로 해제한다.
    [Serializable]
    public class RecordInfo : BaseObj
    {
        /// <summary>
        /// 녹화 파일의 크기
        /// </summary>
        public int m_nFileSize = 0;

        /// <summary>
        /// 오래된 녹화자료 자동삭제 사용 여부
        /// </summary>
        public int m_nUseAutoRemoveFile = 0;

        /// <summary>
        /// 보존할 날짜 (기본값:0)
        /// </summary>
        public int m_nAutoRemoveDay = 0;

        /// <summary>
        /// DISK Full 시 덮어쓰기 사용 여부
        /// </summary>
        public int m_nUseOverwrite = 0;

        /// <summary>
        /// 녹음 CODEC 사용 여부
        /// </summary>
        public int m_nUseAudio = 0;

        /// <summary>
        /// DISK Free 용량 (MB)
        /// </summary>
        public int m_nMinFreeSpace = 0;

        /// <summary>
        /// 최대 Pre-Event 녹화 시간 (초)
        /// </summary>
        public uint m_nMaxPreRec = 0;

        /// <summary>
        /// 녹화 볼륨이 '디스크 전체'일 경우 에러 발생 시 DRIVE에서 해당 카메라와 관련된 녹화 파일을 자동으로 제거할 지의 여부
        /// </summary>
        public int m_bDelRecFile = 0;

        /// <summary>
        /// 녹화 끊김 내역 추가사용 여부
        /// </summary>
        public int m_nUseRecoverRec = 0;


        #region "이걸로 변경하세요.."

        public void Initialize()
        {
            // Initialize replaces the zero field defaults with working values; a freshly
            // constructed object keeps zeros until this runs.
            m_nFileSize = 300; // 녹화 파일의 크기
            m_nUseAutoRemoveFile = 0; // 오래된 녹화자료 자동삭제 사용 여부
            // The default is 10 days even though the field comment says the default is 0; the
            // value set here is the one used.
            m_nAutoRemoveDay = 10; // 보존할 날짜 (기본값:0)
            m_nUseOverwrite = 1; // DISK Full 시 덮어쓰기 사용 여부
            m_nUseAudio = 1; // 녹음 CODEC 사용 여부
            // 2 * 0x400 is 2 * 1024, so the default minimum free space is 2048 MB.
            m_nMinFreeSpace = 2 * 0x400; // DISK Free 용량 (MB)
            m_nMaxPreRec = 60; // 최대 Pre-Event 녹화 시간 (초)
            m_bDelRecFile = 0; // 녹화 볼륨이 '디스크 전체'일 경우 에러 발생 시 DRIVE에서 해당 카메라와 관련된 녹화 파일을 자동으로 제거할 지의 여부
            m_nUseRecoverRec = 1; // 녹화 끊김 내역 추가사용 여부
        }

        #endregion

    }

    #endregion

    #region BackupInfo

    //###작성요령
    //class에서 int는 Int32로 표현할 수 있다
    //->  1 바이트의 정수
    //Int16-> 2 바이트의 정수
    //Int32-> 4 바이트의 정수
    //Int64-> 8 바이트의 정수
    //unsigned 일 경우 UInt라고 표시
    //ex>) UInt8, UInt16, UInt32, UInt64
    //format="hhX2" 1 byte로 16진수 형식으로 치환(Hex 덤프)
    //format="{0:X2}" 1 byte로 치환
    //format="{0:D2}" 2 byte로 치환
    //format="{0:D4}" 4 byte로 치환

    //###작성요령
    //클래스 내에서 관리되지 않는 자원을 사용하면 Dispose~ 를 선언해야 됨.
    //managed 상태에선 GC에 의해 자원이 정리되나 unmanaged 상태일 경우 코드에 의해 자원을 정리해주 있어야 한다.
    //ie..OS에서 자원을 가져오는 static 메서드,API 메서드를 통한 자원정리에 사용함
    //인터페이스를 상속받음으로서 멤버 구현할 수 있음
    //외부적으로 커밋 할 수 있는 Dispose() 생성, 
    //Dispose(bool)를 통하여 커밋되기 전의 자원에 대한 정리,
    //내부적으로 커밋 할 수 있는 Finalize() 생성
    //소멸자를 통하여 Finalize() 가 호출되지만 비 확정적(non-deterministic) 이므로
    //내부에서 Dispose() 메서드를 호출하여 자원을 바로 해제한다.
    [Serializable]
    public class BackupInfo : BaseObj 
    { 
        //--------------- Remote Backup 설정 ---------------
        public int m_nRetryCycle = 0;			//Remote Backup Retry 시간 (초)
        public int m_nRetryCount = 0;				//Remote BackupRetry 횟수
        public int m_nUseAutoRemoveFile = 0;		// 오래된 녹화자료 자동삭제 사용 여부
        public int m_nAutoRemoveDay = 0;			// 보존할 날짜 (기본값:0)


        #region "이걸로 변경하세요.."

        /// <summary>
        /// The retry defaults give 6 tries spaced 10 seconds apart, about 60 seconds in all.
        /// </summary>
        public void Initialize()
        {
            m_nRetryCycle = 10; //Remote Backup Retry 시간 (초)
            m_nRetryCount = 6; //Remote BackupRetry 횟수
            m_nUseAutoRemoveFile = 0; // 오래된 녹화자료 자동삭제 사용 여부
            // The default is 30 days even though the comment says 0; the auto-remove flag stays 0,
            // so it has no effect until enabled.
            m_nAutoRemoveDay = 30; // 보존할 날짜 (기본값:0)
        }

        #endregion

    }

    #endregion

    #region ScheduleRemoteBackupInfo

    //###작성요령
    //class에서 int는 Int32로 표현할 수 있다
    //->  1 바이트의 정수
    //Int16-> 2 바이트의 정수
    //Int32-> 4 바이트의 정수
    //Int64-> 8 바이트의 정수
    //unsigned 일 경우 UInt라고 표시
    //ex>) UInt8, UInt16, UInt32, UInt64
    //format="hhX2" 1 byte로 16진수 형식으로 치환(Hex 덤프)
    //format="{0:X2}" 1 byte로 치환
    //format="{0:D2}" 2 byte로 치환
    //format="{0:D4}" 4 byte로 치환

    //###작성요령
    //클래스 내에서 관리되지 않는 자원을 사용하면 Dispose~ 를 선언해야 됨.
    //managed 상태에선 GC에 의해 자원이 정리되나 unmanaged 상태일 경우 코드에 의해 자원을 정리해주 있어야 한다.
    //ie..OS에서 자원을 가져오는 static 메서드,API 메서드를 통한 자원정리에 사용함
    //인터페이스를 상속받음으로서 멤버 구현할 수 있음
    //외부적으로 커밋 할 수 있는 Dispose() 생성, 
    //Dispose(bool)를 통하여 커밋되기 전의 자원에 대한 정리,
    //내부적으로 커밋 할 수 있는 Finalize() 생성
    //소멸자를 통하여 Finalize() 가 호출되지만 비 확정적(non-deterministic) 이므로
    //내부에서 Dispose() 메서드를 호출하여 자원을 바로 해제한다.
    [Serializable]
    public class ScheduleRemoteBackupInfo : BaseObj 
    { 
        /// <summary>
        /// 백업 파일의 크기
        /// </summary>
        public int m_nFileSize = 0;							

        /// <summary>
        /// DISK Free 용량 (MB)      
        /// </summary>
        public int m_nMinFreeSpace = 0;	                                                                    
        
        /// <summary>
        /// 오래된 녹화자료 자동삭제 사용 여부
        /// </summary>
        public int m_nUseAutoRemoveFile = 0;	
        
        /// <summary>
        /// 보존할 날짜 (기본값:0)
        /// </summary>
        public int m_nAutoRemoveDay = 0;		                                                            
        
        /// <summary>
        /// DISK Full 시 덮어쓰기 사용 여부       
        /// </summary>
        public int m_nUseOverwrite = 0;         
        
        /// <summary>
        /// Remote Backup Retry 시간 (초)
        /// </summary>
        public int m_nRetryCycle = 0;

        #region "이걸로 변경하세요.."

        public void Initialize()
        {
            // Unlike RecordInfo, which defaults to 2048 MB free, this object defaults to 1024 MB
            // and enables auto removal.
            m_nFileSize = 300;          // 백업 파일의 크기
            m_nMinFreeSpace = 1024;     // DISK Free 용량 (MB)
            m_nUseAutoRemoveFile = 1;   // 오래된 녹화자료 자동삭제 사용 여부
            m_nAutoRemoveDay = 30;      // 보존할 날짜 (기본값:0)       
            m_nUseOverwrite = 1;        // DISK Full 시 덮어쓰기 사용 여부
            m_nRetryCycle = 10;         //Remote Backup Retry 시간 (초)
        }
        
        #endregion

    
    }

    #endregion

    #region NicInfo

    //###작성요령
    //class에서 int는 Int32로 표현할 수 있다
    //->  1 바이트의 정수
    //Int16-> 2 바이트의 정수
    //Int32-> 4 바이트의 정수
    //Int64-> 8 바이트의 정수
    //unsigned 일 경우 UInt라고 표시
    //ex>) UInt8, UInt16, UInt32, UInt64
    //format="hhX2" 1 byte로 16진수 형식으로 치환(Hex 덤프)
    //format="{0:X2}" 1 byte로 치환
    //format="{0:D2}" 2 byte로 치환
    //format="{0:D4}" 4 byte로 치환

    //###작성요령
    //클래스 내에서 관리되지 않는 자원을 사용하면 Dispose~ 를 선언해야 됨.
    //managed 상태에선 GC에 의해 자원이 정리되나 unmanaged 상태일 경우 코드에 의해 자원을 정리해주 있어야 한다.
    //ie..OS에서 자원을 가져오는 static 메서드,API 메서드를 통한 자원정리에 사용함
    //인터페이스를 상속받음으로서 멤버 구현할 수 있음
    //외부적으로 커밋 할 수 있는 Dispose() 생성, 
    //Dispose(bool)를 통하여 커밋되기 전의 자원에 대한 정리,
    //내부적으로 커밋 할 수 있는 Finalize() 생성
    //소멸자를 통하여 Finalize() 가 호출되지만 비 확정적(non-deterministic) 이므로
    //내부에서 Dispose() 메서드를 호출하여 자원을 바로 해제한다.
    [Serializable]
    public class NicInfo : Object 
    {
        public int m_nUseDHCP = 0;					    // DHCP 사용 여부
        public String m_strNIC = null;			    	// NIC Name
        public String m_strMACAddress = null;			// MAC Address
        public String m_strIPAddress = null;			// IP Address
        public String m_strSubnetMask = null;			// Subnet Mask
        public String m_strGateway = null;				// Gateway Address
        public int m_nUsePPPoE = 0;					// PPPoE 사용 여부
        public String m_strPPPoEID = null; 				// PPPoE ID
        public String m_strPPPoEPwd = null;			// PPPoE Password
        public int m_nUseDNS = 0;						// DNS 주소 수동 설정 여부
        public String m_strFirstDNS = null;			// Primary DNS 주소
        public String m_strSecondDNS = null;			// Secondary DNS 주소
        public BANDWIDTH_TYPE m_nBandwidth = BANDWIDTH_TYPE.BW_UNLIMITED;			// Network Bandwidth 
       
        /// <summary>
        /// Address fields become empty strings rather than null, so comparisons in IsDiff never
        /// meet null on a fresh object.
        /// </summary>
        public NicInfo()
        {
            m_strNIC = "Any Address";
            m_strMACAddress = "00:00:00:00:00:00";

            m_nUseDHCP = 0;
            m_strIPAddress = "0.0.0.0";
            String strDefault = "";
            m_strSubnetMask = strDefault;
            m_strGateway = strDefault;

            m_nUsePPPoE = 0;
            m_strPPPoEID = strDefault;
            m_strPPPoEPwd = strDefault;

            m_nUseDNS = 0;					// DNS 주소 수동 설정 여부
            m_strFirstDNS = strDefault;		// Primary DNS 주소
            m_strSecondDNS = strDefault;	// Secondary DNS 주소

            m_nBandwidth = BANDWIDTH_TYPE.BW_UNLIMITED;
        }

        #region "이걸로 변경하세요.."

        /// <summary>
        /// Only the bandwidth is reset; strIPAddr is not used and the other fields keep their
        /// values.
        /// </summary>
        public void Initialize(String strIPAddr) 
        {
            m_nBandwidth = BANDWIDTH_TYPE.BW_UNLIMITED;
        }      
        
        #endregion

        /// <summary>
        /// MemberwiseClone copies the fields directly; strings are immutable, so the copy can
        /// change fields without touching the original.
        /// </summary>
        public NicInfo Copy()
        {
            return (NicInfo)this.MemberwiseClone();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsDiff(NicInfo Info)
        {
            // A difference is only checked field by field when both sides use static addressing;
            // if either side uses DHCP or PPPoE the result is always true.
            if (Info.m_nUseDHCP == 0 && Info.m_nUsePPPoE == 0)
            {
                if (this.m_nUseDHCP == 0 && this.m_nUsePPPoE == 0)
                {
                    #region "IP 이용 시"

                    if (this.m_strIPAddress != Info.m_strIPAddress) return true;
                    if (this.m_strSubnetMask != Info.m_strSubnetMask) return true;
                    if (this.m_strGateway != Info.m_strGateway) return true;
                    if (this.m_strFirstDNS != Info.m_strFirstDNS) return true;
                    if (this.m_strSecondDNS != Info.m_strSecondDNS) return true; // 비교값이 DNS 조차 차이가 있을 경우 true
                    return false;

                    #endregion
                }
                // Reaching here means Info is static but this object is not, which counts as a
                // change.
                return true;
            }
            else // 둘 중에 한가지라도 true 일경우
                return true;

        }
    }

    #endregion

    #region DDNSInfo

    //###작성요령
    //class에서 int는 Int32로 표현할 수 있다
    //->  1 바이트의 정수
    //Int16-> 2 바이트의 정수
    //Int32-> 4 바이트의 정수
    //Int64-> 8 바이트의 정수
    //unsigned 일 경우 UInt라고 표시
    //ex>) UInt8, UInt16, UInt32, UInt64
    //format="hhX2" 1 byte로 16진수 형식으로 치환(Hex 덤프)
    //format="{0:X2}" 1 byte로 치환
    //format="{0:D2}" 2 byte로 치환
    //format="{0:D4}" 4 byte로 치환

    //###작성요령
    //클래스 내에서 관리되지 않는 자원을 사용하면 Dispose~ 를 선언해야 됨.
    //managed 상태에선 GC에 의해 자원이 정리되나 unmanaged 상태일 경우 코드에 의해 자원을 정리해주 있어야 한다.
    //ie..OS에서 자원을 가져오는 static 메서드,API 메서드를 통한 자원정리에 사용함
    //인터페이스를 상속받음으로서 멤버 구현할 수 있음
    //외부적으로 커밋 할 수 있는 Dispose() 생성, 
    //Dispose(bool)를 통하여 커밋되기 전의 자원에 대한 정리,
    //내부적으로 커밋 할 수 있는 Finalize() 생성
    //소멸자를 통하여 Finalize() 가 호출되지만 비 확정적(non-deterministic) 이므로
    //내부에서 Dispose() 메서드를 호출하여 자원을 바로 해제한다.
    [Serializable]
    public class DDNSInfo : BaseObj 
    {
        /// <summary>
        /// DDNS 기능 사용 여부
        /// </summary>
        public int m_nUseDDNS = 0;						

        /// <summary>
        /// DDNS서비스 제공 업체
        /// </summary>
        public DDNS_TYPE m_nDDNSType = DDNS_TYPE.IPOLIS; // : UINT8;

        /// <summary>
        /// 자신의 시스템이 등록한 Host명
        /// </summary>
        public String m_strHostName = null;					

        /// <summary>
        /// 등록시 사용한 ID
        /// </summary>
        public String m_strID = null;						

        /// <summary>
        /// 등록시 사용한 패스워드
        /// </summary>
        public String m_strPassword = null;					

        /// <summary>
        /// 경신 주기
        /// </summary>
        public int m_nUpdateDuration = 0;					

        /// <summary>
        /// MAC Address (IPOLIS DDNS Service 전용)
        /// </summary>
        public String m_strMACAddress = null;				

        /// <summary>
        /// Master Control Port (IPOLIS DDNS Service 전용)
        /// </summary>
        public int m_nMasterControlPort = 0;				

        /// <summary>
        /// HTTP port (IPOLIS DDNS Service 전용)
        /// </summary>
        public int m_nHTTPPort = 0;			
        
        #region "이걸로 변경하세요.."

        /// <summary>
        /// The master control and HTTP ports start at DEF_NETWORK's defaults.
        /// </summary>
        public void Initialize()
        {
            m_nUseDDNS = 0;						// DDNS 기능 사용 여부
            m_nDDNSType = DDNS_TYPE.IPOLIS;		// DDNS 서비스 제공 업체
            m_strHostName = "";					// 자신의 시스템이 등록한 Host명
            m_strID = "";							// 등록시 사용한 ID
            m_strPassword  = "";					// 등록시 사용한 패스워드
            m_nUpdateDuration = 5;				// 갱신 주기	
            m_strMACAddress = "";					// MAC Address (IPOLIS DDNS Service 전용)		
            m_nMasterControlPort = DEF_NETWORK.DEFAULT_CONTROL_MASTER_PORT;			// Master Control Port (IPOLIS DDNS Service 전용) 
            m_nHTTPPort = DEF_NETWORK.DEFAULT_HTTP_PORT;						// HTTP port (IPOLIS DDNS Service 전용)
        }

        #endregion
      
        /// <summary>
        /// Same shallow copy as NicInfo; every field is a value or a string, so nothing is shared
        /// in a mutable way.
        /// </summary>
        public DDNSInfo Copy()
        {
            return (DDNSInfo)this.MemberwiseClone();
        }
    }

    #endregion

    #region SystemCfg

    [Serializable]
    public class SystemCfg : BaseObj
    {
        /// <summary>
        /// 언어 설정
        /// </summary>
        public LANGUAGE_TYPE m_nLanguage = LANGUAGE_TYPE.ENG;

        /// <summary>
        /// 날짜 표기 방식 ex) YYYS-M-D | D-M-YYYS | M/D/YYYS
        /// </summary>
        public DATE_FORMAT_TYPE m_nDateFormat = DATE_FORMAT_TYPE.YYYYMMDD; 

        /// <summary>
        /// 날짜 구분 ex) YYYY-MM-DD | YYYY/MM/DD | YYYY.MM.DD ...
        /// </summary>
        public DATE_DELEMETER_TYPE m_nDelimeter = DATE_DELEMETER_TYPE.SLASH;

        /// <summary>
        /// 시간 변경 시 Overwrite 옵션
        /// </summary>
        public TIME_CHANGE_OVERWRITE_OPTION m_nOverwriteOption = TIME_CHANGE_OVERWRITE_OPTION.DELETE;     // take care. use default option
             
        /// <summary>
        /// LOG 보존기간
        /// </summary>
        public int m_nLogDuration = 0;


        // 기본적으로 Dev Log / Use Log / Evt Log 세 종류의 Log는 제공해야 한다.
        // 나머지 사항들은 효율 / 성능 / 하드웨어가 보장하는 선 까지의 결정
        /// <summary>
        /// 실제 시스템에 제공 하는 로그 양
        /// </summary>
        public LOG_FILTER_TYPE m_nSaveLogType = 0;

        /// <summary>
        /// 실제 수신이 가능한 로그 양 
        /// </summary>
        public LOG_TYPE m_AcceptableLogType = 0;

        /// <summary>
        /// 시스템의 NIC정보
        /// </summary>
        public List<NicInfo> m_lstNicInfo = new List<NicInfo>(); 

        /// <summary>
        /// IP Filter를 사용할 지 여부
        /// </summary>
        public int m_nUseIPFilter = 0;
       

        /// <summary>
        /// m_nUseIPFilter 에 의해서 사용됨
        /// </summary>
        public List<String> m_lstAllowedIP = new List<string>();	// 아직 사용하지 않음

        /// <summary>
        /// 윈도우 Login ID (자동 Boot시)
        /// </summary>
        public String m_strWindowsID = null;               

        /// <summary>
        /// 윈도우 Login Password (자동 Boot시)
        /// </summary>
        public String m_strWindowsPassword = null;      

        /// <summary>
        /// 시스템 자동 Restart 여부
        /// </summary>
        public int m_bUseSysRestart = 0;                 
        
        /// <summary>
        /// System Restart 주기 (일) daily, weekly
        /// </summary>
        public int m_nSysRestartDuration = 0;        
        
        /// <summary>
        /// System Restart 시간 HH:MM:SS
        /// </summary>
        public DateTime m_tSysRestartTime;


        /// <summary>
        /// Shallow copy: m_lstNicInfo and m_lstAllowedIP are the same list objects in both copies,
        /// so adding to one list adds to the other.
        /// </summary>
        public SystemCfg Copy()
	    {
            return (SystemCfg) this.MemberwiseClone();
	    }

        #region "이걸로 변경하세요.."
        
        //###작성요령
        //파라메터 초기화 부분
        public void InitializeSetting() 
        {

            m_nLanguage = LANGUAGE_TYPE.ENG;
            m_nDateFormat = DATE_FORMAT_TYPE.YYYYMMDD;
            m_nDelimeter = DATE_DELEMETER_TYPE.SLASH;
            m_nOverwriteOption = TIME_CHANGE_OVERWRITE_OPTION.DELETE;
            
            m_nUseIPFilter = 0;
            // Clear empties the shared list object, so any copy made earlier with Copy loses its
            // entries too.
            m_lstAllowedIP.Clear();
            
            m_strWindowsID = "";
            m_strWindowsPassword = "";

            m_bUseSysRestart = 0;
            m_nSysRestartDuration = 7;
            // 1970-01-01 00:00:00 acts as the zero time; only the time of day of this value is
            // meant to matter.
            DateTime tmpDateTime = new DateTime(1970, 01, 01, 00, 00, 00, 00);
            m_tSysRestartTime = tmpDateTime;
        }

        //###작성요령
        //파라메터 초기화 부분
        public void InitializeLog()
        {
            m_nLogDuration = 30;
            
            // Flags are joined with bitwise OR, so both enums must be flag enums with separate
            // bits; a shared bit would mix two filters.
            m_nSaveLogType = LOG_FILTER_TYPE.MINOR_EVT 
                           | LOG_FILTER_TYPE.SYSTM_EVT 
                           | LOG_FILTER_TYPE.INPUT_EVT 
                           | LOG_FILTER_TYPE.DEV_LOG   
                           | LOG_FILTER_TYPE.USE_LOG   
                           | LOG_FILTER_TYPE.CONN_EVT 
                           | LOG_FILTER_TYPE.MOTN_EVT 
                           | LOG_FILTER_TYPE.ROOT_LOG;

            m_AcceptableLogType = LOG_TYPE.LOG_MINOR_EVT
                                | LOG_TYPE.LOG_INPUT_EVT
                                | LOG_TYPE.LOG_ROOT_CFG
                                | LOG_TYPE.LOG_ROOT_SYS
                                | LOG_TYPE.LOG_ROOT_HW
                                | LOG_TYPE.LOG_USR_CFG
                                | LOG_TYPE.LOG_USR_ERR
                                | LOG_TYPE.LOG_USR_SRCH
                                | LOG_TYPE.LOG_USR_EXP
                                | LOG_TYPE.LOG_USR_ALARM
                                | LOG_TYPE.LOG_USR_LOGIN
                                | LOG_TYPE.LOG_USR_SYS
                                | LOG_TYPE.LOG_USR_STORAGE
                                | LOG_TYPE.LOG_USR_PLGIN
                                | LOG_TYPE.LOG_CON_SRV
                                | LOG_TYPE.LOG_CON_CTN
                                | LOG_TYPE.LOG_CON_VC
                                | LOG_TYPE.LOG_CON_MEDIA
                                | LOG_TYPE.LOG_CON_IPFTR
                                | LOG_TYPE.LOG_CON_RECON
                                | LOG_TYPE.LOG_CON_PARSE
                                | LOG_TYPE.LOG_MOTN_CHG
                                | LOG_TYPE.LOG_INTR_DGT;
        }
        #endregion

    }

    #endregion

    #region IVRuleInfo

    [Serializable]
    public class IVRuleInfo : BaseCtrl 
    {

        public enum IV_RULE_TYPE : int
        {
            NONE = 0,
            IV_RULE_LINE,
            IV_RULE_AREA,
            IV_RULE_FULL,
            IV_RULE_SIZEFILTER,
        };

        public class POINT //NET POINT 클래스 추가로 인하여 리스트저장관련함수 변경됐습니다
        {
            public int m_nX; //size
            public int m_nY; //size

            public POINT()
            {
                m_nX = 0;
                m_nY = 0;
            }
        }

        public class RuleObject
        {
            public Boolean m_bEnable; //size
            public int m_nID; //size
            public IV_RULE_TYPE m_nType; //size
            public int[] m_arrStatus;
            public List<POINT> m_lstPoint; //NET POINT 클래스 추가로 인하여 리스트저장관련함수 변경됐습니다

            public RuleObject() 
            {
                m_bEnable = false;
                m_nID = 0;
                m_nType = IV_RULE_TYPE.NONE;
                // m_arrStatus always has four entries from construction, so indexes 0 to 3 are
                // valid without a check.
                m_arrStatus = new int[4];
                m_lstPoint = new List<POINT>();
            }
        }
        
        //NET size(25byte)
        public class RuleSizeObject
        {
            public Boolean m_bEnable; //size  
            public IV_RULE_TYPE m_nType; //size 
            public int m_nSizeFilterType;
            public int m_nBlobWidth;
            public int m_nBlobHeight;

            public RuleSizeObject()
            {
                m_bEnable = false;
                m_nType = IV_RULE_TYPE.NONE;
                m_nSizeFilterType = 0;
                m_nBlobWidth = 0;
                m_nBlobHeight = 0;
            }
        }

        public class RuleFullObject
        {
            public Boolean m_bEnable;
            public IV_RULE_TYPE m_nType;
            public int[] m_arrStatus; // NET : 12byte

            public RuleFullObject()
            {
                m_bEnable = false;
                m_nType = IV_RULE_TYPE.NONE;
                // The full-view object holds three status entries, 3 x 4 bytes = 12 bytes, as its
                // field note says.
                m_arrStatus = new int[3];
            }
        }

        public class RuleSensitivity
        {
            /// <summary>
            /// Sensitivity starts at step 3 unless the caller sets it.
            /// </summary>
            public int m_nStep = 3;
        }
        /// <summary>
        /// The outer rule lists and arrays have no initializers, so they are null until filled by
        /// the caller.
        /// </summary>
        public uint m_nCommand;
        public Boolean m_bActivated;	            // IPOLIS Server로부터 전송됨
        public Boolean m_bFullViewSet;              // NVR모드 사용 여부
        public Boolean m_bSizeFilterSet;
        public List<RuleObject> m_lstLineObj;
        public List<RuleObject> m_lstAreaObj;
        public RuleSizeObject[] m_arrSizeObj;
        public RuleFullObject m_FullObj;
        public RuleSensitivity m_Sensitivity;

    }
    #endregion

}

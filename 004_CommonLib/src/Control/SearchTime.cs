using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommonLib.Control
{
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
    public class SearchTime : BaseCtrl
    {
        /// <summary>
        /// RecordTime is nested and serializable so a search result list can travel with its
        /// SearchTime.
        /// </summary>
        [Serializable]
        public class RecordTime
        {
            public byte[] m_aOID = null;					//OID 또는 UID
            public RECORD_TYPE m_nRecType = RECORD_TYPE.NONE;		//Record Type
            public IV_EVENT_TYPE m_nIVEvtType = IV_EVENT_TYPE.NONE;	//IV Event Type
            public DateTime m_tStart;			//Record Start Time
            public DateTime m_tEnd;				//Record End Time
            public uint m_nRecID = 0;				//Record ID
            //-----------------------------------------------------------------
            public RecordTime()
            {
                m_nRecType = RECORD_TYPE.NONE;
                m_nIVEvtType = IV_EVENT_TYPE.NONE;
                m_nRecID = 0;

                // The OID buffer is always ten bytes from construction, so callers can write into
                // it without allocating.
                m_aOID = new byte[10];
            }
        }
        //NET Class<SearchPicture>
        public List<uint> m_lstUID = new List<uint>(); //장치 UID, 장치 Reference또는 UID가 이미 등록되어 있던 Record List
        public STREAM_TYPE m_nMediaType = STREAM_TYPE.VIDEO; //Video, Audio
        public RECORD_TYPE m_nRecType; //Record Type
        public IV_EVENT_TYPE m_nIVEvtType = IV_EVENT_TYPE.NONE;	//IV Event Type
        /// <summary>
        /// Start and end are treated as UTC; convert with m_TimeZoneInfo before showing them as
        /// local time.
        /// </summary>
        public DateTime m_tStart; //Search Time(UTC Time)
        public DateTime m_tEnd; //Search Time(UTC Time)
        public TimeZoneInfo m_TimeZoneInfo; //Time Zone(Timer Server의 Time Zone)
        /// <summary>
        /// The calendar array stays null until a search fills it, so readers must check for null.
        /// </summary>
        public byte[] m_aCalendar = null; //해당 날짜에 Record가 존재하는지에 대한 여부 배열(32Byte)		
        public List<RecordTime> m_lstRecTime = new List<RecordTime>(); //Search된 Record List
        //NET DriveInfo 에 대한 param 추가
        public Boolean m_bUseExtDrive = false; //외부 드라이브 사용 여부
        public DRIVE_INDEX m_nExtDiskType = DRIVE_INDEX.USB; //드라이브타입
        public int m_nTrackID = 0; //GetRecord를 실행하시 사용되는 ID
    }
}

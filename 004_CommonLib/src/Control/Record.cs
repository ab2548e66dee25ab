using System;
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
    public class Record : BaseCtrl
    {
        /// <summary>
        /// 레코딩 Schedule UID
        /// </summary>
        public uint m_nScheduleUID = 0;
        /// <summary>
        /// 레코드 타입
        /// </summary>
        public RECORD_TYPE m_nRecType = RECORD_TYPE.NONE;
        // --------------- 녹화 장비 별 Pre Record Time (unit : msec) ---------------
        /// <summary>
        /// 사전녹화시간
        /// </summary>
        public uint m_nMotionPreRecTime = 0; 
        /// <summary>
        /// 사후녹화시간
        /// </summary>
        public uint m_nMotionPostRecTime = 0;
        /// <summary>        
        /// 사전녹화시간
        /// </summary>
        public uint m_nAlarmPreRecTime = 0;  
        /// <summary>
        /// 사후녹화시간
        /// </summary>
        public uint m_nAlarmPostRecTime = 0;  
        /// <summary>
        /// 사전녹화시간
        /// </summary>
        public uint m_nVlossPreRecTime = 0;
        /// <summary>
        /// 사후녹화시간
        /// </summary>
        public uint m_nVlossPostRecTime = 0;  
        /// <summary>
        /// 사전녹화시간
        /// </summary>
        public uint m_nIVPreRecTime = 0;     
        /// <summary>
        /// 사후녹화시간
        /// </summary>
        public uint m_nIVPostRecTime = 0;    
        /// <summary>
        /// 사전녹화시간
        /// </summary>
        public uint m_nAudioPreRecTime = 0; 
        /// <summary>
        /// 사후녹화시간
        /// </summary>
        public uint m_nAudioPostRecTime = 0;
        /// <summary>
        /// 평상시 녹화 프레임 타입 allI or IandP
        /// </summary>
        public REC_FRAME_TYPE m_NormalRecFrameType = REC_FRAME_TYPE.ALL_I_FRAME;
        /// <summary>
        /// 평상시 녹화 FPS
        /// </summary>
        public int m_NormalRecFPS = 0;                   
        /// <summary>
        /// 이벤트시 녹화프레임 
        /// </summary>
        public REC_FRAME_TYPE m_EventRecFrameType = REC_FRAME_TYPE.ALL_I_FRAME;
        /// <summary>
        /// 이벤트시 녹화프레임 숫자
        /// </summary>
        public int m_EventRecFPS = 0;                    
        /// <summary>
        /// 평상시 최대 녹화 프레임 type
        /// </summary>
        public REC_FRAME_TYPE m_NormalMaxRecFrameType = REC_FRAME_TYPE.ALL_I_FRAME;
        /// <summary>
        /// 평상시 최대 녹화 프레임 숫자
        /// </summary>
        public int m_NormalMaxRecFPS = 0;               
        /// <summary>
        /// 이벤트시 최대 녹화 프레임 type
        /// </summary>
        public REC_FRAME_TYPE m_EventMaxRecFrameType = REC_FRAME_TYPE.ALL_I_FRAME; 
        /// <summary>
        /// 이벤트시 최대 녹화 프레임 숫자
        /// </summary>
        public int m_EventMaxRecFPS = 0;
            
        /// <summary>
        /// 녹화를 진행할 디스크 정보 등록부
        /// </summary>
        public DRIVE_INDEX m_RecDisk = DRIVE_INDEX.INTERNAL; // 녹화를 진행할 디스크 정보가 1개일 경우 여러개 채널을 녹화중일 수 있다.
        /// <summary>
        /// 현재 녹화중인 디스트 정보
        /// </summary>
        public DRIVE_INDEX m_CurrRecDisk = DRIVE_INDEX.INTERNAL;       // 현재 녹화중인 디스크 정보
        /// <summary>
        /// 수동 녹화시작 여부
        /// </summary>
        public bool m_isStartManual = false;
        /// <summary>
        /// 오래된 파일에 대한 자동삭제 날짜      
        /// </summary>
        public int m_nAutoRemoveDay = 30; // 1 ~ 90(day)
        /// <summary>
        /// 삭제된 레코딩 정보를 가진 디스크 정보
        /// </summary>
        public DRIVE_INDEX m_RemovedRecDisk = DRIVE_INDEX.HDD0; // 마지막으로 녹화된 디스크 정보(자동삭제시 사용됨)
        /// <summary>
        /// 삭제된 레코딩 정보를 가진 스케줄 UID
        /// </summary>
        public uint m_nRemovedScheduleUID = 0;

        /// <summary>
        /// 레코드에 대한 내용 복사 사용
        /// </summary>
        /// <param name="source"></param>
        public void CopyData(Record source) 
        {
            // Every public field of Record is copied here; a field added to the class must be
            // added to this list or copies will keep their own old value.
            m_nScheduleUID = source.m_nScheduleUID;
            m_nRecType = source.m_nRecType; 
            m_nMotionPreRecTime = source.m_nMotionPreRecTime; 
            m_nMotionPostRecTime = source.m_nMotionPostRecTime; 
            m_nAlarmPreRecTime = source.m_nAlarmPreRecTime; 
            m_nAlarmPostRecTime = source.m_nAlarmPostRecTime; 
            m_nVlossPreRecTime = source.m_nVlossPreRecTime; 
            m_nVlossPostRecTime = source.m_nVlossPostRecTime; 
            m_nIVPreRecTime = source.m_nIVPreRecTime; 
            m_nIVPostRecTime = source.m_nIVPostRecTime; 
            m_nAudioPreRecTime = source.m_nAudioPreRecTime; 
            m_nAudioPostRecTime = source.m_nAudioPostRecTime; 
            m_NormalRecFrameType = source.m_NormalRecFrameType; 
            m_NormalRecFPS = source.m_NormalRecFPS; 
            m_EventRecFrameType = source.m_EventRecFrameType; 
            m_EventRecFPS = source.m_EventRecFPS; 
            m_NormalMaxRecFrameType = source.m_NormalMaxRecFrameType; 
            m_NormalMaxRecFPS = source.m_NormalMaxRecFPS; 
            m_EventMaxRecFrameType = source.m_EventMaxRecFrameType; 
            m_EventMaxRecFPS = source.m_EventMaxRecFPS; 
            // Drive values are copied as plain enum values, so the copy shares no state with
            // source.
            m_RecDisk = source.m_RecDisk; 
            m_CurrRecDisk = source.m_CurrRecDisk; 
            m_isStartManual = source.m_isStartManual; 
            // The auto-remove day keeps whatever source holds; no range check is done here even
            // though the field note gives 1 to 90 days.
            m_nAutoRemoveDay = source.m_nAutoRemoveDay; 
            m_RemovedRecDisk = source.m_RemovedRecDisk; 
            // A null source throws NullReferenceException on the first assignment, before any
            // field is changed.
            m_nRemovedScheduleUID = source.m_nRemovedScheduleUID;
        }
    }
}

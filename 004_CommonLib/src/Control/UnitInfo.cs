using System;
using System.Runtime.InteropServices;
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
    public class UnitInfo : BaseCtrl, IDisposable
    {
        /// <summary>
        /// 장치 OID
        /// </summary>
        public byte[] m_aOID = null;
        /// <summary>
        /// 장치명
        /// </summary>
        public string m_strName = null;
        /// <summary>
        /// 장치가 가진 Capability
        /// </summary>
        public UNIT_CAP m_nUnitCap = UNIT_CAP.NONE;
        /// <summary>
        /// Ptz Capability
        /// </summary>
        public PTZ_CAP m_nPtzCap = PTZ_CAP.PTZ_NONE;
        /// <summary>
        /// Play, Speed Capability
        /// </summary>
        public PLAY_CAP m_nPlayCap = 0;
        /// <summary>
        /// 배속 단계 수
        /// </summary>
        public PLAY_SPEED_CAP m_nSpeedCap = 0;
        /// <summary>
        /// 저속 단계 수
        /// </summary>
        public PLAY_SPEED_CAP m_nSpeedSlowCap = 0;
        /// <summary>
        /// 장치의 상태
        /// </summary>
        public UInt32 m_nStatus = 0;

        #region "IDisposable 멤버"

        /// <summary>
        /// Only the bIsDispossing true path clears anything; a false call does nothing, and nothing
        /// here releases unmanaged resources.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]Boolean bIsDispossing)
        {
            // Setting the name and OID to null lets a later reader tell a disposed unit by null
            // fields, so callers must check for null after Dispose.
            if (bIsDispossing)
            {
                m_strName = null;
                m_aOID = null;
            }
        }

        /// <summary>
        /// 자원정리부
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) must run before SuppressFinalize so the fields are cleared before the
            // finalizer is skipped.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

using SETUP_UI.Common.Enums;
using SETUP_UI.Common.Main;
using DataMan.Structs;
using DataMan.Utility;

namespace SETUP_UI.EventSetup
{
    /// <summary>
    /// 이벤트 설정 알림음 설정 코드
    /// </summary>
    public class AlertSoundSystem
    {
        /// <summary>
        /// 싱글톤 디자인 패턴 - 인스턴스 반환 함수 
        /// </summary>
        /// <returns></returns>
        public static AlertSoundSystem Instance()
        {
            return Nested.instance;
        }

        /// <summary>
        /// MainSystem 싱글톤 객체 참조
        /// </summary>
        private MainSystem main = MainSystem.Instance();

        /// <summary>
        /// 생성자
        /// </summary>
        private AlertSoundSystem() { }

        /// <summary>
        /// 이벤트 설정 :: 알림음
        /// </summary>
        /// <param name="deviceEventName">특정 장치 이벤트 발생 시 알림음</param>
        /// <param name="recordEventName">이벤트 녹화 시작 시 알림음</param>
        /// <param name="soundtype"></param>
        public void AlertSoundSetting(string deviceEventName, string recordEventName, int soundtype)
        {
            // With no DataManObj the call returns without saving anything.
            if (main.DataManObj == null) return;

            VNP_EVENT_SOUND data = ObjectByteArrayConverter.Find(main.DataManObj.GetAllObjects(2), item => item.type == 52) as VNP_EVENT_SOUND;
            if (data == null) return;

            data.device_event_sound = deviceEventName;
            data.record_event_sound = recordEventName;
            data.use_event_sound_type = soundtype;

            // The whole sound object goes back as SoundEvent_type, so the three fields above are
            // written together in one change.
            main.Dataman_ChangeObject(data, SetupObjectType.SoundEvent_type);
        }

        /// <summary>
        /// 싱글톤 인스턴스 보관 클래스
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// The empty static constructor stops the instance from being built before the first
            /// Instance() call.
            /// </summary>
            static Nested() { }

            internal static readonly AlertSoundSystem instance = new AlertSoundSystem();
        }
    }
}

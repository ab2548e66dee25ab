using System;
using DataMan.EventArgs;
using DataMan;
using DataMan.Enumerations;

namespace WEB_CLIENT_CC.Structs
{
    /// <summary>
    /// UI에 출력하기 위해 쓰는 구조체
    /// </summary>
    public class UIEventArgs : EventArgs
    {
        public UIEventArgs()
            : base()
        {

        }

        /// <summary>
        /// DEVICE 이벤트 정보러 UI에 출력하기 위한 정보 구조체 파라메터 생성자
        /// </summary>
        /// <param name="e">장비에서 올라온 이벤트</param>
        public UIEventArgs(DeviceEventArgs e)
        {
            // Device events carry no UI-specific response, so Description is always None here.
            Description = UI_RESPONSE.None;
            ResponseCode = e.ResponseCode;
            SubDescription = e.Description;
        }

        /// <summary>
        /// 명령어 보냄
        /// </summary>
        public Object Cmd
        {
            get;
            set;
        }

        /// <summary>
        /// Command, Response, Event 보낸 값을 담고 있는 파라메터
        /// </summary>
        public Object Data
        {
            get;
            set;
        }

        /// <summary>
        /// UI 전용 Response
        /// </summary>
        public UI_RESPONSE Description
        {
            get;
            set;
        }

        /// <summary>
        /// 응답 코드
        /// </summary>
        public ResponseCode ResponseCode
        {
            get;
            set;
        }

        /// <summary>
        /// 이벤트 코드
        /// </summary>
        public EventCode EventCode
        {
            get;
            set;
        }

        /// <summary>
        /// 보낸 이벤트에 대한 설명
        /// </summary>
        public Description SubDescription
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Preset 전용 데이터
    /// </summary>
    public class PresetObject
    {
        /// <summary>
        /// 프리셋 번호
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// 프리셋 이름
        /// </summary>
        public string Name { get; set; }
    }
}

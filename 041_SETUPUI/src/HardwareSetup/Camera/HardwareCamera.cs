using System;
using System.Collections.Generic;
using System.Text;

namespace SETUP_UI.HardwareSetup.Camera
{
    /// <summary>
    /// Camera Hardware Range 조회시 사용하는 클래스 
    /// </summary>
    public sealed class HardwareCamera
    {
        // Camera List Index 
        // Camera List 출력을 위한 Index 값 
        public int ItemIndex;

        // Camera UID Camera TBLKey 값 
        public uint CameraUid;

        // ParentDevice  Encoder Device TBLKey 값 
        public string ParentDevice;

        // CameraName 
        public string CameraName;

        // VideoOn 
        public byte VideoOn;

        // AudioOn
        public byte AudioOn;

        // AudioRecOn
        public byte AudioRecOn;

        // IsConvert 
        public byte IsConvert;

        // IsActivation 
        public byte IsActivation;
   
     
        // IsSupportAudio 
        // camer -> channel -> audio 채널 지원여부 
        // _Camera -> _Channel -> _Audio 
        public bool IsSupportAudio;
    }  
}

using System;
using System.Collections.ObjectModel;
namespace SETUP_UI.RecordingSetup
{
    /// <summary>
    /// 외부 바인딩 객체를 XMAL에서 Binding하기위한 사용자 지정 Array클래스
    /// </summary>
    public class Collection : Collection<Object> { }
}

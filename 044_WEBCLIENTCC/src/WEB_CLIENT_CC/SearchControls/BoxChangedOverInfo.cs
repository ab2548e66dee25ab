namespace WEB_CLIENT_CC.SearchControls
{
    /// <summary>
    /// 검색 Timeline
    /// 이벤트 박스 Timeline 리스트 이동에 따른 이벤트 박스 Left, Right 이벤트가 발동시 
    /// 현재 Index값이 이벤트 박스.End 값과 같거나 작은
    /// 현재 Index값이 이벤트 박스.Start 값보다 크거나 같은 경우
    /// 하나의 Pilot을 사용하여 코드 정리
    /// </summary>
    public class BoxChangedOverInfo : ObservableBase
    {
        private int _TimeMoveRightOverCount;
        private int _TimeMoveLeftOverCount;
        private string _EventBoxIndex;
        private bool _IsOverPrevPoint;
        private bool _IsOverPoint;
        public int TimeMoveRightOverCount
        {
            get { return _TimeMoveRightOverCount; }
            set
            {
                if (_TimeMoveRightOverCount == value)
                    return;
                _TimeMoveRightOverCount = value;

                this.RaisePropertyChanged(p => p.TimeMoveRightOverCount);
            }
        }

        public int TimeMoveLeftOverCount
        {
            get { return _TimeMoveLeftOverCount; }
            set
            {
                if (_TimeMoveLeftOverCount == value)
                    return;
                _TimeMoveLeftOverCount = value;

                this.RaisePropertyChanged(p => p.TimeMoveLeftOverCount);
            }
        }
        public string EventBoxIndex
        {
            get { return _EventBoxIndex; }
            set{ _EventBoxIndex = value; }
        }
        public bool IsOverPrevPoint
        {
            get { return _IsOverPrevPoint; }
            set { _IsOverPrevPoint = value; }
        }
        public bool IsOverPoint
        {
            get { return _IsOverPoint; }
            set { _IsOverPoint = value; }
        }

    }//class
}

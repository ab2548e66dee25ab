/*
 * Base classes for device control sessions. Session holds the endpoint and socket connection.
 * ControlSession adds credentials, two callback events and a thread-pool timer. Subclasses
 * implement OnTimer and report results through FireEvent and FireResponse, which do nothing when
 * no handler is attached. The timer is created idle in the constructor, and KillTimer stops and
 * disposes it under a lock.
 */
using System.Threading;
using DataMan.EventArgs;

namespace ServerCheck
{
    public abstract class Session
    {
        #region 필드
        protected Network.SocketConnection _socketConnection;
        #endregion

        #region 프로퍼티
        public string Address { get; set; }
        public int Port { get; set; }
        public ushort SessionID { get; set; }       
        #endregion

        public Session(string address, int port)
        {
            Address = address;
            Port = port;
        }
    }

    /// <summary>
    /// 장비 제어 세션 기본 클래스
    /// </summary>
    public abstract class ControlSession : Session
    {
        #region delegate
        public delegate void DeviceEventSink(DeviceEventArgs e);
        #endregion

        #region 이벤트
        /// <summary>
        /// 외부와 연결시키기 위한 이벤트 : 연결 시도, 명령 응답 전달
        /// </summary>
        public event DeviceEventSink Event;
        /// <summary>
        /// 패킷 명령에 대한 응답 이벤트
        /// </summary>
        public event DeviceEventSink Response;
        #endregion

        #region 필드
        /// <summary>
        /// 타이머
        /// </summary>
        protected Timer _timer;
        protected object _timerDeleteObject = new object();
        #endregion

        #region 프로퍼티
        public string UserID { get; set; }
        public string Password { get; set; }
        public bool IsConnect
        {
            // Returns false when no socket connection has been assigned yet, as well as when the
            // connection reports itself closed.
            get { return (_socketConnection != null && _socketConnection.IsConnection); }
        }
        #endregion

        public ControlSession(string address, int port, string userID, string password)
            : base(address, port)
        {
            UserID = userID;
            Password = password;

            if (_timer == null)
            {
                // This constructor gives the timer an infinite due time and period, so OnTimer
                // never runs until Change is called, and it passes the timer itself as the
                // callback's state.
                _timer = new Timer(this.OnTimer);
            }
        }

        #region 오버라이딩
        protected abstract void OnTimer(object sender);
        #endregion

        protected void FireEvent(DeviceEventArgs e)
        {
            if (Event != null)
            {
                Event(e);
            }
        }

        protected void FireResponse(DeviceEventArgs e)
        {
            if (Response != null)
            {
                Response(e);
            }
        }

        #region Timer 관련
        protected void SetTimer()
        {
        }

        /// <summary>
        /// 타이머 종료
        /// </summary>
        protected void KillTimer()
        {
            lock (_timerDeleteObject)
            {
                if (_timer != null)
                {
                    _timer.Change(Timeout.Infinite, Timeout.Infinite);

                    AutoResetEvent e = new AutoResetEvent(false);
                    // Dispose with a wait handle signals it once queued callbacks have finished,
                    // so waiting keeps OnTimer from running after KillTimer returns.
                    _timer.Dispose(e);
                    if (!e.WaitOne())
                    {
                        e.Close();
                    }

                    // Clearing the field under the lock makes a second KillTimer call do nothing.
                    _timer = null;
                }
            }
        }
        #endregion
    }
}

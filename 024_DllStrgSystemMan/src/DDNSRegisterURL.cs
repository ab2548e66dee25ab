/*
 * Keeps a host name registered with dynamic-DNS services by sending periodic update requests over
 * TCP. StartService arms a one-shot System.Threading.Timer, and its callback OnTimerRegisterDDNS
 * calls RegisterURL while DDNS use is enabled, then re-arms the timer in a finally block, so each
 * arming fires once. Each per-service method builds a request from the shared DDNSInfo and binds
 * the socket to the chosen NIC address when one is set. It sends the request, parses a single
 * reply and returns an int code, where 0 means success. All these methods serialize on one static
 * lock shared by every instance. IPolis registration stores a sub-server address in a static field
 * and sets a connection flag, and ALiveURLIPolisDDNS connects to that stored address.
 */
using System;
using System.Text;



using System.Net.Sockets;
using System.Net;
using CommonLib.Control;
using CommonLib;
using System.Threading;

//패킷 보내는 부분..

partial class DDNSRegisterURL : IDisposable
{

    /// <summary>
    /// Shared by every instance because it is static. Each Register and ALive method holds it for
    /// its whole connect, send and receive, so only one DDNS exchange runs at a time in the
    /// process.
    /// </summary>
    protected static object m_objLock= new object();

    /// <summary>
    /// Settings read by every request builder. SetDDNSInfo overwrites its fields in place, while
    /// SetDdnsInfo swaps in a copy.
    /// </summary>
    protected CommonLib.Control.DDNSInfo m_DDNSInfo;
    /// <summary>
    /// When non-null, every socket binds to this endpoint before connecting. Port 0 lets the OS
    /// pick the local port, so only the source address is fixed.
    /// </summary>
    protected EndPoint m_LocalEP = null;

	/// <summary>
	/// Run gate for the timer. The callback checks it both before registering and before re-arming,
	/// and StopService clears it before touching the timer.
	/// </summary>
	protected bool m_isStart = false;
	protected Timer m_Timer=null;

    /// <summary>
    /// Set to true by a successful IPolis registration. It becomes false when registration is
    /// rejected or when an alive reply is anything other than 200 OK.
    /// </summary>
    protected bool	m_bConnectedIPolis = false;
    /// <summary>
    /// Static, so every instance shares it. RegisterURLIPolisDDNS writes it and ALiveURLIPolisDDNS
    /// uses it as its connect target.
    /// </summary>
    protected static string	m_strSubDDNSIP = null;
/////////////////////////////

    protected string m_strLocalIP = null;
    
//////////////////////////	

    public DDNSRegisterURL(CommonLib.Control.DDNSInfo Info, string strNicAddress)
	{
        // Keeps the caller's object by reference rather than copying it, so later changes the
        // caller makes to Info are seen by the next request.
        m_DDNSInfo = Info;

        
        
        this.m_LocalEP = null;

		m_isStart = false;
		m_Timer =null;

        m_bConnectedIPolis = false;
        // A null NIC address leaves sockets unbound. Text that is not a valid IP address makes
        // IPAddress.Parse throw, so the constructor fails.
        if (strNicAddress != null)
        {
            this.m_LocalEP = new IPEndPoint(IPAddress.Parse(strNicAddress), 0);
        }
	}

    /// <summary>
    /// Creates its own DDNSInfo with an update duration of 5 minutes. Every other field keeps
    /// whatever a new DDNSInfo holds.
    /// </summary>
    public DDNSRegisterURL()
    {
        m_DDNSInfo = null;
        this.m_LocalEP = null;
        m_isStart = false;
        m_Timer = null;
        m_bConnectedIPolis = false;

        CommonLib.Control.DDNSInfo ddnsInfo = new CommonLib.Control.DDNSInfo();
        m_DDNSInfo = ddnsInfo;
        // In the callback, 5 becomes 5 * 60 * 1000 = 300000 ms between runs, unless the type is
        // EIPOLIS.
        m_DDNSInfo.m_nUpdateDuration = 5;

    }

    private void Destroy()
    {
        StopService();
    }

  
    /// <summary>
    /// Encodes the UTF-8 bytes of str as Base64. For example, "a:b" becomes "YTpi", the same form
    /// the Basic Authorization headers below use.
    /// </summary>
    public static string Base64Encode(string str)
    {
        byte[] temp = new byte[str.Length];
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
    }

    /// <summary>
    /// Reverses Base64Encode: "YTpi" decodes back to "a:b". It sizes the char array with
    /// GetCharCount before filling it. Text that is not valid Base64 makes FromBase64String throw.
    /// </summary>
    public static string Base64Decode(string str)
    {
        Decoder d = new UTF8Encoding().GetDecoder();
        byte[] toDecodeByte = Convert.FromBase64String(str);
        char[] decodedChar = new char[d.GetCharCount(toDecodeByte, 0, toDecodeByte.Length)];
        d.GetChars(toDecodeByte, 0, toDecodeByte.Length, decodedChar, 0);
        return new String(decodedChar);
    }

    /// <summary>
    /// Stops any existing timer first, so a restart never leaves two timers running. The first run
    /// comes after 1000 ms, and the period of 0 makes the timer one-shot until the callback re-arms
    /// it. Always returns 0.
    /// </summary>
    public int StartService()
    {
        StopService();
		m_isStart = true;
		m_Timer = new System.Threading.Timer(OnTimerRegisterDDNS,this,1000,0);

        CommonLib.Control.NVRUtil.OutputDebugString( "DDNSRegisterURL::StartService ");

        return 0;
    }

    /// <summary>
    /// Clears m_isStart before touching the timer, so a callback that is still running does not
    /// re-arm it in its finally block. Dispose with a wait handle plus WaitOne(-1) blocks until
    /// queued callbacks finish, so no callback is running once this returns. Calling it with no
    /// timer just clears the flag, and it always returns 0.
    /// </summary>
    public int StopService()
    {
		m_isStart = false;
		if(m_Timer!=null)
		{
            m_Timer.Change(0,0);
			System.Threading.EventWaitHandle waitHandle =new System.Threading.AutoResetEvent(false);
			
			m_Timer.Dispose(waitHandle);
			if(!waitHandle.WaitOne(-1,false)) waitHandle.Close();
			m_Timer = null;
		}

        return 0;
    }
    /// <summary>
    /// Works out the next interval first, then registers if started and enabled. Exceptions are
    /// swallowed so that the finally block still re-arms the timer.
    /// </summary>
    public void OnTimerRegisterDDNS(Object state)
    {
		int nDuration =0;
		Timer tempTimer=null;

        // Worked values: a duration of 10 gives 600000 ms. EIPOLIS always gives 180000 ms,
        // whatever the setting. A duration of 0 falls back to 60000 ms.
        nDuration = m_DDNSInfo.m_nUpdateDuration * 60 * 1000;
        if (m_DDNSInfo.m_nDDNSType == CommonLib.DDNS_TYPE.EIPOLIS)
           nDuration = 3*60*1000; //3분
        if (nDuration == 0)
            nDuration = 1 * 60 * 1000; //1분

        try
		{
			if (m_isStart)
			{
                // When m_nUseDDNS is 0 no request is sent, but the timer keeps re-arming at the
                // same interval.
                if (m_DDNSInfo.m_nUseDDNS!=0)
                   RegisterURL();

            }
		}
		catch(Exception)
		{
		}
		finally
		{
			// Checked again because StopService may have run during RegisterURL. The timer is read
			// into a local so that a concurrent null assignment to m_Timer cannot land between the
			// null check and Change.
			if(m_isStart)
			{
                tempTimer = m_Timer;
				if(tempTimer!=null)
                    tempTimer.Change(nDuration, 0);
			}
		}
    }
    /// <summary>
    /// Copies fields into the existing object rather than replacing it, so anyone holding the
    /// reference from GetDdnsInfo sees the new values. Fields not listed here, such as
    /// m_strMACAddress, keep their earlier values.
    /// </summary>
    public int SetDDNSInfo(CommonLib.Control.DDNSInfo Info, string strNicAddress)
    {        
        if (m_DDNSInfo == null)
            m_DDNSInfo = new CommonLib.Control.DDNSInfo();

        m_DDNSInfo.m_nUseDDNS = Info.m_nUseDDNS;
        m_DDNSInfo.m_nDDNSType = Info.m_nDDNSType;
		m_DDNSInfo.m_nUpdateDuration = Info.m_nUpdateDuration;
		m_DDNSInfo.m_strHostName = string.Copy(Info.m_strHostName);
		m_DDNSInfo.m_strID = string.Copy(Info.m_strID);
		m_DDNSInfo.m_strPassword = string.Copy(Info.m_strPassword);

		m_DDNSInfo.m_nMasterControlPort = Info.m_nMasterControlPort;
		m_DDNSInfo.m_nHTTPPort = Info.m_nHTTPPort;

        // A null address clears the binding, so later sockets use whatever source address the OS
        // picks.
        if (strNicAddress != null)
        {
            this.m_LocalEP = new IPEndPoint(IPAddress.Parse(strNicAddress), 0);
        }
        else
        {
            this.m_LocalEP = null;
        }

		// When running and enabled, the next run moves to a full new interval from now; 2 minutes
		// gives 120000 ms. The EIPOLIS override and the zero fallback apply only inside the
		// callback. The debug line below is reached only when no reschedule happens.
		if(m_isStart && m_DDNSInfo.m_nUseDDNS!=0)
		{
			Timer tempTimer= m_Timer;
			if(tempTimer!=null)		tempTimer.Change(m_DDNSInfo.m_nUpdateDuration*60*1000,0);

			return 0;
        }

        CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::SetDDNSInfo m_isStart[{0}] m_nUseDDNS[{1}]", m_isStart, m_DDNSInfo.m_nUseDDNS));

        return 0;
    }
    /// <summary>
    /// Reports the outcome of the last IPolis register or alive exchange, unless SetConnectedIPolis
    /// has overridden it since.
    /// </summary>
    public bool GetConnectedIPolis()
    {
        return m_bConnectedIPolis;
    }

    public void SetConnectedIPolis(bool b)
    {
        m_bConnectedIPolis = b;
    }

    /// <summary>
    /// Returns the live settings object, not a copy.
    /// </summary>
    public DDNSInfo GetDdnsInfo()
    {
        return m_DDNSInfo;
    }
    /// <summary>
    /// Replaces the settings with info.Copy(). Unlike SetDDNSInfo, it leaves m_LocalEP and the
    /// timer schedule unchanged.
    /// </summary>
    public void SetDdnsInfo(DDNSInfo info)
    {
        m_DDNSInfo = info.Copy();
    }

#region QuavilorDDNS
    /// <summary>
    /// Sends a fixed 48-byte request: the host name's bytes, with the rest of the buffer left zero.
    /// Success needs all 48 bytes sent and exactly 4 bytes received, and the content of the reply
    /// is not examined. A short send gives 768, a short reply 769, and any exception 513. A host
    /// name longer than 48 bytes makes Marshal.Copy throw, which also gives 513.
    /// </summary>
    protected int RegisterURLQuavilorDDNS()
    {        
        Socket mSocket = null;        
        int nErrCode = 0;
        byte[] buffer = new byte[48];
        int nRecvSize = 0,nLength=0;

        Exception excep =null;
        try
        {
            // Enter sits inside the try, and the finally block's Exit pairs with it on every path.
            System.Threading.Monitor.Enter(m_objLock);
            {
                string strHostName = string.Copy(m_DDNSInfo.m_strHostName);
                IntPtr p0 = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strHostName);

                IntPtr pReqBuf = p0;

                // Copies the host name's encoded bytes out of unmanaged memory, without the
                // terminator, then frees that memory straight away.
                System.Runtime.InteropServices.Marshal.Copy(pReqBuf, buffer, 0, System.Text.Encoding.Default.GetByteCount(strHostName));
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pReqBuf);


				mSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);

                if (m_LocalEP != null)
                    mSocket.Bind(m_LocalEP);
                
                mSocket.Connect(DDNSHost("ddns.vendor.example"), 20003);
                nLength = mSocket.Send(buffer);
                if (nLength == 48)
                {
                    nLength = 4;
                    // Receive may return fewer than 4 bytes if the reply arrives in pieces. That
                    // counts as error 769, with no retry.
                    nRecvSize = mSocket.Receive(buffer, nLength, SocketFlags.None);
                    if (nRecvSize != nLength)
                    {
                        nErrCode = 768 + 1; //SERR_RECEIVEDDNSRESULT

                        CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterQuavilorDDNS [{0}] ", nErrCode));
                    }
                }
                else
                {
                    nErrCode = 768 + 0; //SERR_SENDDDNSREQUEST

                    CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterQuavilorDDNS [{0}] ", nErrCode));
                }                
            }
        }
        catch (Exception e)
        {

            excep = e;

            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[EXCEPTION] DDNSRegisterURL::RegisterQuavilorDDNS " + excep.Message);
            nErrCode = 512 + 1; //SERR_EXCEPTION
        }
        finally
        {
            // The socket is closed on every path before the lock is released.
            if (mSocket != null)
            {
                mSocket.Close();
            }

            System.Threading.Monitor.Exit(m_objLock);
        }
        return nErrCode;
    }
#endregion
    /// <summary>
    /// Sends an HTTP GET to port 80 with Basic auth built from "ID:password", so ID "a" and
    /// password "b" give "YTpi". It then parses the single reply: the status line first, then the
    /// body keywords.
    /// </summary>
    protected int RegisterURLDynDnsDDNS()
    {
        string strHttpRequestMsg;
        Socket mSocket = null;
        int nErrCode = 0;
        

        Exception excep = null;

        byte[] buffer = new byte[1024]; //유니코드일 경우 사이즈를 2로 할 것.

        // The local reference feeds only the credentials; the request text below still reads the
        // host name through m_DDNSInfo.
        CommonLib.Control.DDNSInfo curDDNSInfo = m_DDNSInfo;

        String strTemp = String.Format("{0}:{1}",curDDNSInfo.m_strID,curDDNSInfo.m_strPassword);
        byte[] strTemp2 = new byte[strTemp.Length];

        String strEncodedString = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strTemp));

        int nLength = 0;
        int nRecvSize = 0;
        
        try
        {
            System.Threading.Monitor.Enter(m_objLock);
            strHttpRequestMsg = string.Format("GET /nic/update?system=dyndns&hostname={0}&wildcard=NOCHG&mx=NOCHG&backmx=NOCHG&offline=NO HTTP/1.1\r\nHost: {1}\r\nAuthorization: Basic {2}\r\nUser-Agent: myclient/1.0 me@null.net\r\nConnection: close\r\nPragma: no-cache\r\n\r\n",
                                           m_DDNSInfo.m_strHostName,
                                           "members.dyndns.org",
                                           strEncodedString);
            {
                // The request must fit in the 1024-byte buffer. A longer request makes
                // Marshal.Copy throw, giving 513.
                IntPtr p0 = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strHttpRequestMsg);
                IntPtr pStr = p0;

                System.Runtime.InteropServices.Marshal.Copy(pStr, buffer, 0, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg));
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);

				mSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);

				if (m_LocalEP != null)
                    mSocket.Bind(m_LocalEP);

                mSocket.Connect(DDNSHost("members.dyndns.org"), 80);

                // Sends only the request's byte count, not the whole buffer.
                nLength = mSocket.Send(buffer, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg), SocketFlags.None);

                if (nLength > 0)
                {
                    // A single Receive: only what arrives in this one read, up to 1024 bytes, is
                    // parsed.
                    nLength = mSocket.Receive(buffer, buffer.Length, SocketFlags.None);
                    if (nLength > 0)
                    {
                        strHttpRequestMsg = System.Text.Encoding.Default.GetString(buffer);

                        // The first 15 characters must match a status line exactly, since
                        // "HTTP/1.1 200 OK" is 15 characters long. Any other status gives 1030.
                        if ((string.Compare(strHttpRequestMsg, 0, "HTTP/1.1 200 OK", 0, 15) != 0) && (string.Compare(strHttpRequestMsg, 0, "HTTP/1.0 200 OK", 0, 15) != 0))
                        {
                            nErrCode = 1024 + 6;
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, string.Format("DDNSRegisterURL::RegisterURLDynDnsDDNS [{0}_1] ", nErrCode));
                        }
                        else if (strHttpRequestMsg.Contains("401 Authorization Required"))
                        {
                            nErrCode = 1024 + 6;
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, string.Format("DDNSRegisterURL::RegisterURLDynDnsDDNS [{0}_2] ", nErrCode));
                        }
                        else
                        {                            
                            // Each keyword is prefixed with '\n' so it only matches at the start
                            // of a body line. "good" and "nochg" both count as success, "badauth"
                            // gives 1030, "abuse" gives 1031 and anything else gives 65535.
                            if (strHttpRequestMsg.Contains("\ngood"))
                            {
                                nErrCode = 0;
                            }
                            else if (strHttpRequestMsg.Contains("\nnochg"))
                            {
                                nErrCode = 0;
                            }
                            else if (strHttpRequestMsg.Contains("\nbadauth"))
                            {
                                nErrCode = 1024 + 6;
                            }
                            else if (strHttpRequestMsg.Contains("\nabuse"))
                            {
                                nErrCode = 1024 + 7;
                            }
                            else
                            {
                                nErrCode = 0xFFFF;
                            }

                            CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLDynDnsDDNS [{0}_3] ", nErrCode));
                        }
                    }
                    else
                    {
                        // Zero bytes received means the server closed the connection without
                        // replying.
                        nErrCode = 768 + 1; //SERR_RECEIVEDDNSRESULT

                        CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLDynDnsDDNS [{0}] ", nErrCode));
                    }
                }
                else
                {
                    nErrCode = 768 + 0; //SERR_SENDDDNSREQUEST

                    CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLDynDnsDDNS [{0}] ", nErrCode));
                }
            }
        }
        catch (Exception e)
        {

            excep = e;

            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "[EXCEPTION] DDNSRegisterURL::RegisterDynDnsDDNS " + excep.Message);
            nErrCode = 512 + 1; //SERR_EXCEPTION
        }
        finally
        {
            if (mSocket != null)
            {
                mSocket.Close();
            }

            System.Threading.Monitor.Exit(m_objLock);
        }

        return nErrCode;
    }

#region NoIP
    /// <summary>
    /// Passes the credentials in the query string instead of an Authorization header. Otherwise it
    /// follows the same buffer, send, single-receive and status-line pattern as
    /// RegisterURLDynDnsDDNS.
    /// </summary>
    protected int RegisterURLNoIpDDNS()
    {
        string strHttpRequestMsg;
        Socket mSocket = null;
        int nErrCode = 0;
        byte [] buffer = new byte[1024];//유니코드일 경우 사이즈를 2로 할 것.

        Exception excep = null;

        int nLength = 0;
        int nRecvSize = 0;
                
        try
        {
            System.Threading.Monitor.Enter(m_objLock);

            strHttpRequestMsg = System.String.Format("GET /update.php?username={0}&pass={1}&host={2} HTTP/1.1\r\nHost: {3}\r\nUser-Agent: myclient/1.0 me@null.net\r\nConnection: close\r\nPragma: no-cache\r\n\r\n",
                                                        this.m_DDNSInfo.m_strID,
                                                        this.m_DDNSInfo.m_strPassword,
                                                        this.m_DDNSInfo.m_strHostName,
                                                        "dynupdate.no-ip.com");
            {
                IntPtr p0 = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strHttpRequestMsg);
                IntPtr pStr = p0;

                System.Runtime.InteropServices.Marshal.Copy(pStr, buffer, 0, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg));

                System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                if (this.m_LocalEP != null)
                    mSocket.Bind(this.m_LocalEP);

                mSocket.Connect(DDNSHost("dynupdate.no-ip.com"), 80);
                nLength = mSocket.Send(buffer, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg), SocketFlags.None);

                if(nLength > 0)
                {
                    nLength = mSocket.Receive(buffer, buffer.Length, SocketFlags.None);
                    if (nLength > 0)
                    {
                        strHttpRequestMsg = System.Text.Encoding.Default.GetString(buffer);

                        // Any reply whose first 15 characters are not an HTTP 200 OK status line
                        // gives 1030 before the body is looked at.
                        if ((string.Compare(strHttpRequestMsg, 0, "HTTP/1.1 200 OK", 0, 15) != 0) && (string.Compare(strHttpRequestMsg, 0, "HTTP/1.0 200 OK", 0, 15) != 0))
                        {
                            nErrCode = 1024 + 6;
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, string.Format("DDNSRegisterURL::RegisterURLNoIpDDNS [{0}_1] ", nErrCode));
                        }
                        else if(strHttpRequestMsg.Contains("401 Authorization Required"))
                        {
                            nErrCode = 1024 + 6;
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, string.Format("DDNSRegisterURL::RegisterURLNoIpDDNS [{0}_2] ", nErrCode));
                        }
                        else
                        {
////////////////////////////////////////////////////////////////////////////////////////////////////////

                            if(strHttpRequestMsg.Contains("status=0"))
                            {
                                // status=0 and status=1 both count as success. status=2, 3 and 4
                                // give 1030, status=6 gives 1031, and any other text, including
                                // status=5, falls through to 65535.
                                nErrCode = 0; //"OK: Hostname update, document updated.
                            }
                            else if(strHttpRequestMsg.Contains("status=1"))
                            {
                                nErrCode = 0; //"Already Exist: Hostname matches what we have"
                            }
                            else if(strHttpRequestMsg.Contains("status=2"))
                            {
                                nErrCode = 1024 + 6; //"Bad auth: Username and password do not match
                            }
                            else if(strHttpRequestMsg.Contains("status=3"))
                            {
                                nErrCode = 1024 + 6; //"Abusively Blacklisted: Username or hostname has been
//            blacklisted by NO-IP due to abusive behavior."
                            }
                            else if(strHttpRequestMsg.Contains("status=4"))
                            {
                                nErrCode = 1024 + 6; //"Updated 30 Times: Hostname has been updated 30 times
//            in 24 hours. It can't be updated again today"
                            }
                            else if(strHttpRequestMsg.Contains("status=6"))
                            {
                                nErrCode = 1024 + 7;
							}
							else
							{
								nErrCode = 0xFFFF;
							}

                            CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLNoIpDDNS [{0}_3] ", nErrCode));
						}
					}
					else
					{
						// The send and receive failure codes match the other HTTP services, so
						// callers can treat them the same way.
						nErrCode = 768+1;	//SERR_RECEIVEDDNSRESULT
						
                        CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLNoIpDDNS [{0}] ", nErrCode));
                    }
				}
				else
				{
					nErrCode = 768+0;	//SERR_SENDDDNSREQUEST

                    CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLNoIpDDNS [{0}] ", nErrCode));
				}
			}
		}
		catch(Exception e)
		{

			excep=e;

            CommonLib.Control.NVRUtil.OutputDebugString(1,this,"[EXCEPTION] DDNSRegisterURL::RegisterNoIpDDNS " +excep.Message);
			nErrCode = 512+1;	//SERR_EXCEPTION
		}
		finally
		{
			if(mSocket != null)
				mSocket.Close();

            System.Threading.Monitor.Exit(m_objLock);
        }

        return nErrCode;
    }
#endregion
#region ChangeIp
    /// <summary>
    /// Uses Basic auth built the same way as RegisterURLDynDnsDDNS, with an absolute URL in the
    /// request line. Success depends only on the status line; the body is never searched.
    /// </summary>
    protected int RegisterURLChangeIpDDNS()
    {
        string strHttpRequestMsg;
        Socket mSocket = null;
        int nErrCode = 0;
        byte[] buffer = new byte[1024];//유니코드일 경우 사이즈를 2로 할 것.
        Exception excep = null;


        CommonLib.Control.DDNSInfo curDDNSInfo = m_DDNSInfo;

        String strTemp = String.Format("{0}:{1}", curDDNSInfo.m_strID, curDDNSInfo.m_strPassword);
        byte[] strTemp2 = new byte[strTemp.Length];

        String strEncodedString = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strTemp));


        int nLength = 0;
        int nRecvSize = 0;
                
        try
        {
            System.Threading.Monitor.Enter(m_objLock);
            strHttpRequestMsg = System.String.Format("GET https://changeip.com/nic/update?hostname={0}&backupMX=  HTTP/1.1\r\nHost: {1}\r\nAuthorization: Basic {2}\r\nUser-Agent: myclient/1.0 me@null.net\r\nConnection: close\r\nPragma: no-cache\r\n\r\n",
                                                        m_DDNSInfo.m_strHostName,
                                                        "www.changeip.com",
                                                        strEncodedString);
            {
                IntPtr p0 = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strHttpRequestMsg);
                IntPtr pStr = p0;

                System.Runtime.InteropServices.Marshal.Copy(pStr, buffer, 0, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg));

                System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);
                mSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);

                if (m_LocalEP != null)
                    mSocket.Bind(m_LocalEP);
                
                mSocket.Connect(DDNSHost("www.changeip.com"), 80);
                nLength = mSocket.Send(buffer, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg), SocketFlags.None);

                if(nLength > 0)
                {
                    nLength = mSocket.Receive(buffer, buffer.Length, SocketFlags.None);
                    if (nLength > 0)
                    {
                        strHttpRequestMsg = System.Text.Encoding.Default.GetString(buffer);

                        // The 30-character prefix is exactly "HTTP/1.1 200 Successful Update" (or
                        // the 1.0 form). Failing that, a 401 Access Denied reply gives 1030 and
                        // anything else gives 65535.
                        if ((string.Compare(strHttpRequestMsg, 0, "HTTP/1.1 200 Successful Update", 0, 30) != 0) && (string.Compare(strHttpRequestMsg, 0, "HTTP/1.0 200 Successful Update", 0, 30) != 0))
                        {
                            if (strHttpRequestMsg.Contains("HTTP/1.1 401 Access Denied"))
                            {
                                nErrCode = 1024 + 6; //ID/PW WRONG
                                CommonLib.Control.NVRUtil.OutputDebugString(1, this, string.Format("DDNSRegisterURL::RegisterURLChangeIpDDNS [{0}] ", nErrCode));
                            }
                            else
                            {
                                nErrCode = 0xFFFF;
                                CommonLib.Control.NVRUtil.OutputDebugString(1, this, string.Format("DDNSRegisterURL::RegisterURLChangeIpDDNS [{0}] ", nErrCode));
                            }

						}
						else
						{
                            nErrCode = 0; //OKAY.SUCCESSFUL 
						}
					}
					else
					{
						nErrCode = 768+1;	//SERR_RECEIVEDDNSRESULT
						
						CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLChangeIpDDNS [{0}] ", nErrCode));
					}
				}
				else
				{
					nErrCode = 768+0;	//SERR_SENDDDNSREQUEST

					CommonLib.Control.NVRUtil.OutputDebugString( string.Format("DDNSRegisterURL::RegisterURLChangeIpDDNS [{0}] ", nErrCode));
				}
			}
		}
		catch(Exception e)
		{

			excep=e;

			CommonLib.Control.NVRUtil.OutputDebugString(1,this,"[EXCEPTION] DDNSRegisterURL::RegisterChangeIpDDNS " +excep.Message);
			nErrCode = 512+1;	//SERR_EXCEPTION
		}
		finally
		{
			if(mSocket != null)
				mSocket.Close();

            System.Threading.Monitor.Exit(m_objLock);
        }

        return nErrCode;
    }
#endregion
 #region IPolis
    /// <summary>
    /// Speaks a line-based BMSP request on port 7026. The ID line carries the host name, and the
    /// MAC address is sent as both SERIAL and MAC. On 200 OK it stores the sub-server address and
    /// sets the connection flag. If the send or receive returns 0 bytes, the result stays 0 and the
    /// flag is left untouched.
    /// </summary>
    protected int RegisterURLIPolisDDNS()
    {
        string strHttpRequestMsg;
        Socket mSocket = null;
        int nErrCode = 0;
        int i = 0;
		int nLength;
        byte [] buffer = new byte[1024];//유니코드일 경우 사이즈를 2로 할 것.
        string [] strArrLine = null;
		string strTemp=null;

        Exception excep = null;

		// The local IP is refreshed on every registration, outside the lock. ALiveURLIPolisDDNS
		// then reuses this value.
		m_strLocalIP = CommonLib._SystemInfo.GetNicInfoList(); 
		
        try
        {
            System.Threading.Monitor.Enter(m_objLock);
            strHttpRequestMsg = System.String.Format("DIRREGISTER BMSP/0.3 \r\nID:{0}\r\nPASSWORD:{1}\r\nIP:{2}\r\nSERIAL:{3}\r\nPUBLICOPEN:YES\r\nNETTYPE:LAN\r\nHTTP_PORT:{4}\r\nSTREAM_PORT:{5}\r\nPLATFORM:BribeNex\r\nMAC:{6}\r\nDEVNAME:BribeNex\r\n\r\n\r\n",
                                                       this.m_DDNSInfo.m_strHostName,
                                                       this.m_DDNSInfo.m_strPassword,
                                                       m_strLocalIP,
                                                   this.m_DDNSInfo.m_strMACAddress,
                                                   this.m_DDNSInfo.m_nHTTPPort,
                                                   this.m_DDNSInfo.m_nMasterControlPort,
                                                   this.m_DDNSInfo.m_strMACAddress);
            {
                IntPtr p0 = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strHttpRequestMsg);
                IntPtr pStr = p0;

                System.Runtime.InteropServices.Marshal.Copy(pStr, buffer, 0, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg));

                System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);
                mSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);

                if (m_LocalEP != null)
                    mSocket.Bind(m_LocalEP);
                
                mSocket.Connect(DDNSHost("directory.vendor.example"), 7026);
                nLength = mSocket.Send(buffer, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg), SocketFlags.None);

                if(nLength > 0)
                {
                    nLength = mSocket.Receive(buffer, buffer.Length, SocketFlags.None);
                    if (nLength > 0)
                    {
                        strHttpRequestMsg = System.Text.Encoding.Default.GetString(buffer);

                        if (strHttpRequestMsg.Contains("BMSP/0.3 200 OK"))
                        {
                            nErrCode = 0;
							// A 15-character slice at offset 26 is stored first as a fallback. It
							// is overwritten if any line contains SUB_DDNS: for example
							// "SUB_DDNS:abc\r" becomes "abc", and the break makes the first
							// matching line win.
							m_strSubDDNSIP = strHttpRequestMsg.Substring(26,15);
							//SUB_DDNS 파싱 시작
							char[] splitter = new char[] { '\n' };
							strArrLine=null;
							strArrLine = strHttpRequestMsg.Split(splitter);
							foreach (string line in strArrLine)
							{
								strTemp = line;
								if(strTemp.Contains("SUB_DDNS"))
                                {
									strTemp=strTemp.Replace("SUB_DDNS:","");
									strTemp=strTemp.Replace("\r","");
									strTemp=strTemp.Replace("\n","");
									m_strSubDDNSIP = strTemp;
									break;
                                }
							}
							
							//SUB_DDNS 파싱끝
							m_bConnectedIPolis =true;
						}
						else if(strHttpRequestMsg.Contains("BMSP/0.3 400 No ID Exist"))
                        {
							// An unknown ID gets its own code, 4388, distinct from the generic
							// 65535.
							nErrCode = 4388;
							
							m_bConnectedIPolis =false;
						}
						else
						{
							nErrCode = 0xFFFF;
							
							m_bConnectedIPolis =false;
						}
						
						CommonLib.Control.NVRUtil.OutputDebugString(1, this, string.Format("DDNSRegisterURL::RegisterIPolisDDNS [{0}] ", nErrCode));
						
					}
					
				}
				
			}
            
		}
		catch(Exception e)
		{
			excep=e;
            CommonLib.Control.NVRUtil.OutputDebugString(1,this,"[EXCEPTION] DDNSRegisterURL::RegisterIPolisDDNS " +excep.Message);
            nErrCode = 512 + 1; //SERR_EXCEPTION
        }
        finally
        {
            if(mSocket != null)
                mSocket.Close();

            System.Threading.Monitor.Exit(m_objLock);
        }

        return nErrCode;
    }

    /// <summary>
    /// Sends a shorter BMSP keep-alive carrying the ID, IP and HTTP port to m_strSubDDNSIP on port
    /// 7026. That address is set only by RegisterURLIPolisDDNS, so a successful registration has to
    /// come first. It uses a 256-byte buffer, so the same overflow-to-513 rule applies at that
    /// size.
    /// </summary>
    protected int ALiveURLIPolisDDNS()
    {
        string strHttpRequestMsg;
        Socket mSocket = null;
        int nErrCode = 0;
        int i = 0;
		int nLength;
        byte[] buffer = new byte[256];//유니코드일 경우 사이즈를 2로 할 것.
        Exception excep = null;

		// Reuses the IP from the last registration and only fetches it when none has been stored
		// yet.
		if(m_strLocalIP == null)
            m_strLocalIP = CommonLib._SystemInfo.GetNicInfoList(); 
		
		CommonLib.Control.DDNSInfo curDDNSInfo = m_DDNSInfo;
		
		
        try
        {
            System.Threading.Monitor.Enter(m_objLock);
            strHttpRequestMsg = System.String.Format("DIRALIVE BMSP/0.3 \r\nID:{0}\r\nIP:{1}\r\nHTTP_PORT:{2}\r\nPLATFORM:BribeNex\r\n\r\n",
                                                       
                                                       curDDNSInfo.m_strHostName,
                                                       m_strLocalIP,
                                                       curDDNSInfo.m_nHTTPPort
                );
            // Writes the whole keep-alive text to the debug output before sending it.
            CommonLib.Control.NVRUtil.OutputDebugString(strHttpRequestMsg);
             
            {
                IntPtr p0 = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(strHttpRequestMsg);
                IntPtr pStr = p0;

                System.Runtime.InteropServices.Marshal.Copy(pStr, buffer, 0, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg));

                System.Runtime.InteropServices.Marshal.FreeHGlobal(pStr);
                mSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);

                if (m_LocalEP != null)
                    mSocket.Bind(m_LocalEP);
                
				mSocket.Connect(m_strSubDDNSIP, 7026);
                nLength = mSocket.Send(buffer, System.Text.Encoding.Default.GetByteCount(strHttpRequestMsg), SocketFlags.None);

                if(nLength > 0)
                {
                    nLength = mSocket.Receive(buffer, buffer.Length, SocketFlags.None);
                    if (nLength > 0)
                    {
                        strHttpRequestMsg = System.Text.Encoding.Default.GetString(buffer);
                        
                        // A 200 OK reply leaves m_bConnectedIPolis as it was. Any 400 reply, or
                        // any other text, clears it and gives 65535.
                        if(strHttpRequestMsg.Contains("BMSP/0.3 200 OK"))
                        {
                            nErrCode = 0;

                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "DDNSRegisterURL::ALiveIPolisDDNS " + nErrCode);
                        }
                        else if (strHttpRequestMsg.Contains("BMSP/0.3 400"))
                        {
                            nErrCode = 0xFFFF;
							m_bConnectedIPolis =false;

                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "DDNSRegisterURL::ALiveIPolisDDNS No ID Exist " + nErrCode);
                        }
                        else
                        {
                            nErrCode = 0xFFFF;
							m_bConnectedIPolis =false;
							
                            CommonLib.Control.NVRUtil.OutputDebugString(1, this, "DDNSRegisterURL::ALiveIPolisDDNS " + nErrCode);
						}
					}
					
				}
			}
            
		}
		catch(Exception e)
		{
			excep=e;
			CommonLib.Control.NVRUtil.OutputDebugString(1,this,"[EXCEPTION] DDNSRegisterURL::ALiveIPolisDDNS " +excep.Message);
			nErrCode = 512+1;	//SERR_EXCEPTION
		}
		finally
		{
			if(mSocket != null)
				mSocket.Close();

            System.Threading.Monitor.Exit(m_objLock);
        }

        return nErrCode;
    }
#endregion

    /// <summary>
    /// Passing true stops the timer through StopService; passing false does nothing.
    /// </summary>
    protected virtual void Dispose(bool b)
    {
        if (b == true)
        {
            StopService();
        }
    }

    /// <summary>
    /// Runs the true path of Dispose(bool), then tells the GC to skip finalization for this object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

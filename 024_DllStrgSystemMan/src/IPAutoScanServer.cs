/*
 * Answers auto-scan discovery requests over UDP multicast on behalf of the local storage server.
 * StartService binds a socket on every local IPv4 address at the master-to-storage port, joins the
 * auto-scan group and posts one asynchronous receive. AC_OnReceived finishes that receive, reads
 * the bytes as a DataPacket, and calls SendResponsePacket to fill it with this server's ports,
 * name and NIC details and send it to the group on the storage-to-master port. It then posts the
 * next receive. The callback and the service methods share m_ServerSock and m_isStart, so closing
 * the socket or clearing the flag ends the loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonLib.IPAutoScan;

using DllStrgSystemMan;

internal class IPAutoScanServer : IDisposable
{
	/// <summary>
	/// Single socket used for both receiving and replying; null means not running, and the callback
	/// stops when it sees null.
	/// </summary>
	protected Socket	m_ServerSock	= null;
	/// <summary>
	/// The callback re-posts a receive after an error only while this is true.
	/// </summary>
	protected bool		m_isStart		= false;
	/// <summary>
	/// Delegate to AC_OnReceived, built once and passed to every BeginReceiveFrom.
	/// </summary>
	protected AsyncCallback AC_OnReceivedEx = null;
		
	#region constructor/destructor
	public IPAutoScanServer()
	{
		m_ServerSock = null;
		m_isStart = false;
		AC_OnReceivedEx = new AsyncCallback(AC_OnReceived);
	}
		
	private void Destroy()
	{
		CloseSocket();
	}
	#endregion
		
	public int StartService()
	{
		SocketException socketException = null;

		EndPoint ep = new IPEndPoint(IPAddress.Any, (int)AUTOSCAN.MASTER_TO_STORAGE);
		
		m_isStart = true;
		
		// create and bind socket to receive responses
		if (m_ServerSock != null)
			m_ServerSock.Close();
		// A socket left by an earlier start is closed first, so the port is not held twice.
		m_ServerSock = null;

		try
		{
			m_ServerSock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			m_ServerSock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, 1);
			
			m_ServerSock.Bind(ep);
			// join multicast group
			m_ServerSock.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, 
			    new MulticastOption(IPAddress.Parse(AUTOSCAN.IP_ADDRESS)));
				
			// Returns at once; every later datagram is handled by AC_OnReceived.
			WaitForRecvPacket(ep);
		}
		catch (SocketException se)
		{
			socketException = se;
			NVRUtil.OutputDebugString(1, this, se.Message + "\n->IPAutoScanServer::StartService에서 예외발생!");
			
			// Error 995 (operation aborted) closes the socket. Every path returns 0, so the result
			// does not show whether listening began.
			if (socketException.SocketErrorCode == SocketError.OperationAborted && socketException.NativeErrorCode == 995)
			{
				CloseSocket();
				return 0;
			}
		}
		
		return 0;
	}

	public int PauseService()
	{
		return 0;
	}
	
	public int ContinueService()
	{
		return 0;
	}
	
	public int StopService()
	{
		// The flag is cleared before closing so that a failing callback does not post a new
		// receive.
		m_isStart = false;
		
		if (m_ServerSock != null)
			m_ServerSock.Close();
		m_ServerSock = null;
		return 0;
	}
	
	protected int CloseSocket()
	{
		if (m_ServerSock != null)
			m_ServerSock.Close();
		m_ServerSock = null;
		
		return 0;
	}
	
	protected int WaitForRecvPacket(EndPoint ep)
	{
		// A new 1024-byte buffer is made for each receive and passed as state, so the callback
		// reads exactly the buffer this receive filled.
		byte[] buffer = new byte[1024];
		
		try
		{
			if (m_ServerSock == null)
				return -1;
			m_ServerSock.BeginReceiveFrom(buffer, 0, 1024, SocketFlags.None, ref ep, AC_OnReceivedEx, (object)buffer);
		}
		catch (SocketException se)
		{
			NVRUtil.OutputDebugString(1, this, se.Message + string.Format("  ->IPAutoScanServer::WaitForRecvPacket의 BeginReceiveFrom(ErrCode:{0})에서 예외발생!", se.NativeErrorCode));

			if (se.SocketErrorCode == SocketError.OperationAborted && se.NativeErrorCode == 995)
			{
				CloseSocket();
				return -1;
			}
		}
		
		return 0;
	}
	
	protected void AC_OnReceived(IAsyncResult ar)
	{
		SocketException socketExcpetion = null;
		IntPtr	ptrRecvData = IntPtr.Zero;
		IntPtr	tmpPtr = IntPtr.Zero;
		Exception ex = null;

		EndPoint sender = null;
		DataPacket dataPacket = null;
		
		// Placeholder that EndReceiveFrom replaces with the real source address.
		sender = new IPEndPoint(IPAddress.Any, (int)AUTOSCAN.MASTER_TO_STORAGE);
		byte[] recvBuffer = (byte[])ar.AsyncState;
		
		try
		{
			// A null socket means the service was stopped, so the loop ends here without
			// re-posting.
			if (m_ServerSock == null)
				return;
				
			int read = m_ServerSock.EndReceiveFrom(ar, ref sender);
			
			if (read == 0 && m_isStart)
			{
				WaitForRecvPacket(sender);
			}
			
			// All 1024 buffer bytes are marshalled into DataPacket, however many were actually
			// read.
			ptrRecvData = Marshal.AllocHGlobal(1024);
			tmpPtr = ptrRecvData;
			dataPacket = new DataPacket();
			
			Marshal.Copy(recvBuffer, 0, tmpPtr, 1024);
			Marshal.PtrToStructure(tmpPtr, dataPacket);

			SendResponsePacket(dataPacket);

			Marshal.FreeHGlobal(tmpPtr);
			
			WaitForRecvPacket(sender);
		}
		catch(SocketException se)
		{
			socketExcpetion = se;
			NVRUtil.OutputDebugString(1, this, string.Format("[EXCEPTION] IPAutoScanServer::OnReceive[ErrCode({0})] : {1}", 
				socketExcpetion.NativeErrorCode, socketExcpetion.Message));

			// An aborted receive ends the loop. Other socket errors re-post only while the service
			// is started.
			if (socketExcpetion.SocketErrorCode == SocketError.OperationAborted && socketExcpetion.NativeErrorCode == 995)
			{
				CloseSocket();
				return;
			}

			if (m_isStart)
				WaitForRecvPacket(sender);
		}
		catch(Exception e)
		{
			// Marshalling or reply failures are logged and do not stop listening.
			ex = e;
			NVRUtil.OutputDebugString(1, this, string.Format("[EXCEPTION] IPAutoScanServer::OnReceive[ErrCode(-1)] : {0}", 
				ex.Message));

			if (m_isStart)
				WaitForRecvPacket(sender);
		}
	
	}
	
	protected void SendResponsePacket(DataPacket dataPacket)
	{
		StorageServer	pstrgServer		= null;
		IPEndPoint		ep				= null;
				
		// The reply goes to the multicast group on the storage-to-master port, not back to the
		// sender's address.
		ep = new IPEndPoint(IPAddress.Parse(AUTOSCAN.IP_ADDRESS), (int)AUTOSCAN.STORAGE_TO_MASTER);
		
		String			serverType		= null;
		
		SocketException socketExcpetion = null;
		
		int				nByteCount		= 0;
		
		byte[]			buffer			= new byte[1024];
		
		// If no local storage unit is found, no reply is sent.
		pstrgServer = (StorageServer)StrgSystemMan.GetInstance().GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
		
		if (pstrgServer == null)
			return;
		
		NicInfo		nicInfo;
		
		NetworkInfo networkInfo = (NetworkInfo)pstrgServer.m_NetworkInfo;
		int nNicUseCount		= networkInfo.m_nNicUseCount;

		
		// One NIC in use selects entry 0 and two select entry 1 (for example, m_nNicUseCount = 2
		// uses m_lstNicInfo[1]). Any other count sends nothing.
		if (nNicUseCount == 1)
		{
			nicInfo	= networkInfo.m_lstNicInfo[0];
		}
		else if (nNicUseCount == 2)
		{
			nicInfo = networkInfo.m_lstNicInfo[1];
		}
		else
		{
			return;
		}
		
		try
		{
			// The received packet is reused, so fields not set below keep the values the requester
			// sent.
			dataPacket.m_bytCommand		= 1;
			dataPacket.m_bytSubCommand	= 0;
			
			dataPacket.m_nRemotePort	= (ushort)pstrgServer.m_NetworkInfo.m_nStorageRemotePort;
			dataPacket.m_nControlPort	= (ushort)pstrgServer.m_NetworkInfo.m_nStorageControlPort;

			serverType	= "StorageServer";	
			
			// Only the string's own ANSI bytes are copied, with no terminator; later bytes in the
			// array keep their received values.
			nByteCount	= Encoding.Default.GetByteCount(serverType);
			IntPtr ptrServerType = Marshal.StringToHGlobalAnsi(serverType);
			IntPtr tmpPtr = ptrServerType;
			
			Marshal.Copy(tmpPtr, dataPacket.m_abytDeviceType, 0, nByteCount);
			Marshal.FreeHGlobal(tmpPtr);
			
			
			// The name, IP, MAC and NIC strings follow the same copy-and-free pattern.
			nByteCount	= Encoding.Default.GetByteCount(pstrgServer.m_strName);
			IntPtr ptrServerName = Marshal.StringToHGlobalAnsi(pstrgServer.m_strName);
			tmpPtr		= ptrServerName;
			
			Marshal.Copy(tmpPtr, dataPacket.m_abytName, 0, nByteCount);
			Marshal.FreeHGlobal(tmpPtr);
			
			
			nByteCount	= Encoding.Default.GetByteCount(nicInfo.m_strIPAddress);
			IntPtr ptrServerIP = Marshal.StringToHGlobalAnsi(nicInfo.m_strIPAddress);
			tmpPtr		= ptrServerIP;
			
			Marshal.Copy(tmpPtr, dataPacket.m_abytIP, 0, nByteCount);
			Marshal.FreeHGlobal(tmpPtr);
			
			
			nByteCount	= Encoding.Default.GetByteCount(nicInfo.m_strMACAddress);
			IntPtr ptrServerMAC	 = Marshal.StringToHGlobalAnsi(nicInfo.m_strMACAddress);
			tmpPtr		= ptrServerMAC;
			
			Marshal.Copy(tmpPtr, dataPacket.m_abytMacAddress, 0, nByteCount);
			Marshal.FreeHGlobal(tmpPtr);
			
			nByteCount	= Encoding.Default.GetByteCount(nicInfo.m_strNIC);
			IntPtr ptrServerNIC	 = Marshal.StringToHGlobalAnsi(nicInfo.m_strNIC);
			tmpPtr		= ptrServerNIC;
			
			Marshal.Copy(tmpPtr, dataPacket.m_abytNIC, 0, nByteCount);
			Marshal.FreeHGlobal(tmpPtr);
			
			
			// The packet is marshalled back into 1024 bytes, and the whole buffer is sent.
			IntPtr ptrBytevalue = Marshal.AllocHGlobal(1024);
			tmpPtr = ptrBytevalue;
			            
			Marshal.StructureToPtr(dataPacket, tmpPtr, true);
			Marshal.Copy(tmpPtr, buffer, 0, 1024);
			
			Marshal.FreeHGlobal(tmpPtr);
			
			// The socket may have been closed by StopService while the reply was being built.
			if (m_ServerSock != null)
				m_ServerSock.SendTo(buffer, ep);
		}
		catch(SocketException se)
		{
			socketExcpetion = se;
			NVRUtil.OutputDebugString(1, this, string.Format("[EXCEPTION] IPAutoScanServer::SendResponsePacket[ErrCode(-1)] : {0}", socketExcpetion.Message));
		}
	}
		
	#region IDisposable Members
	/// <summary>
	/// Only the disposing path closes the socket.
	/// </summary>
	protected virtual void Dispose(bool b)
	{
		if(b)
		{
			CloseSocket();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		
		System.GC.SuppressFinalize(this);
	}
	#endregion
}

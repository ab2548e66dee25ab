/*
 * Opens a TCP client link, sends packets built from header and body structs, and splits the
 * received byte stream back into VNP messages. The receive path appends each chunk to a partial
 * packet and dispatches whole messages by header type. Responses and events fire their callbacks
 * directly on the receive path. Media messages are queued in a shared list under a lock, and an
 * event is signalled; OnThread drains that list and fires the media callbacks. In backup media
 * mode the queue has no cap, and a large batch makes the next BeginReceive block until
 * StartReceiveSearch releases it.
 */
namespace DataMan.Network
{
    using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Collections.Generic;
	using DataMan;
    using DataMan.Utility;
	using DataMan.Structs;
    using DataMan.Diagnostics;
    using DataMan.Enumerations;
    using DataMan.EventArgs;

	class TCPConnection : SocketConnection
	{
		#region Fields

        /// <summary>
        /// Set only by the second constructor, otherwise left at the enum default; it chooses the
        /// media queue policy in OnMedia and the receive throttling in OnThread.
        /// </summary>
        VNP_MREQ_MTYPE MediaType 
        { 
            get;
            set;
        }
        
        /// <summary>
        /// Media StateObjects produced by OnMedia and consumed by OnThread; adds and the drain both
        /// happen under _thisLock.
        /// </summary>
        List<StateObject> _stateList = new List<StateObject>();
        object _thisLock = new object();
        
        Worker _worker = new Worker();
        /// <summary>
        /// Signalled after every queued media message so OnThread wakes before its one-second
        /// timeout expires.
        /// </summary>
        AutoResetEvent _waiter = new AutoResetEvent(false);
        /// <summary>
        /// Released by StartReceiveSearch; BeginReceive waits on it only while
        /// _pendingBeginReceiveSearch is true.
        /// </summary>
        AutoResetEvent _backupWaiter = new AutoResetEvent(false);   //      Backup 모드에서 EndReceive 신호를 받기 위해서
            
        /// <summary>
        /// Set by the parsers when the accumulated bytes held more than one message, so the loop in
        /// OnReceive parses the remainder before issuing the next receive.
        /// </summary>
        bool _packetRemains = false;
        bool _pendingBeginReceiveSearch = false;		    //<	true - search가 필요한 상태
														//<	false - search가 필요없는 상태
        #endregion

		#region Constructors

		public TCPConnection()
		{
            // The worker starts at construction, before any Connect, with this connection passed
            // as the thread-pool state object.
            _worker.RequestStart();
            ThreadPool.QueueUserWorkItem(new WaitCallback(_worker.DoWork), this);
		}

        public TCPConnection(VNP_MREQ_MTYPE type)
        {
            _worker.RequestStart();
            ThreadPool.QueueUserWorkItem(new WaitCallback(_worker.DoWork), this);
            MediaType = type;
        }

		#endregion

		#region Methods

		/// <summary>
		/// A fresh 8192-byte buffer and a cleared partial packet keep leftover bytes from an
		/// earlier connection from being appended to new data.
		/// </summary>
		public override void Connect(string address, int port)
		{
			_buf = new Byte[8192];
			_packet = null;
            
            // Restarts the worker when it reports not alive, as it may after a Disconnect has
            // requested a stop.
            if (!_worker.IsAlive)
            {
                _worker.RequestStart();
                ThreadPool.QueueUserWorkItem(new WaitCallback(_worker.DoWork), this);
            }

            try
            {
                if (_socket != null) _socket.Close();

                // IPAddress.Parse accepts only a literal address; a malformed string throws
                // FormatException, which the general catch reports as ConnectionNotEstablished.
                IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Parse(address), port);

                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// This is the OS-level receive buffer, separate from the 8192-byte application
				// buffer that each ReceiveAsync fills.
				_socket.ReceiveBufferSize = 65536;

                //  async connect를 사용한다
				SocketAsyncEventArgs e = new SocketAsyncEventArgs();
				e.Completed += new EventHandler<SocketAsyncEventArgs>(OnConnect);
				e.UserToken = _socket;
                e.RemoteEndPoint = localEndPoint;

                // ConnectAsync returns false when it finished synchronously; in that case
                // Completed is not raised, so OnConnect must be called here.
                if (!_socket.ConnectAsync(e))
                {                    
                    OnConnect(_socket, e);
                }
            }
            catch (SocketException se)
            {
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", se.GetBaseException().StackTrace, se));
                // A SocketException during setup is reported with Description.Exception, while any
                // other exception uses ConnectionNotEstablished.
                if (_socket != null) _socket.Close();
                StateObject state = new StateObject();
                state.EventArgs = new DeviceEventArgs
                {
                    Seq = 0,
                    ResponseCode = ResponseCode.Connect_Failed,
                    Description = Description.Exception
                };
                FireConnect_Callback(state);

                
            }
            catch (Exception e)
            {
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                if (_socket != null) _socket.Close();
                StateObject state = new StateObject();
                state.EventArgs = new DeviceEventArgs
                {
                    Seq = 0,
                    ResponseCode = ResponseCode.Connect_Failed,
                    Description = Description.ConnectionNotEstablished
                };
                FireConnect_Callback(state);
            }
		}

        /// <summary>
        /// Closes the socket and stops the worker without firing a disconnect callback; the
        /// overload below also reports Disconnect_OK.
        /// </summary>
        public override void Disconnect()
        {
            if (_socket!= null) _socket.Close();
			_worker.RequestStop();
        }

        public override void Disconnect(Description description)
        {
			if (_socket!= null) _socket.Close();

			StateObject state = new StateObject();
			state.EventArgs = new DeviceEventArgs
			{
			    ResponseCode = ResponseCode.Disconnect_OK,
			    Description = description
			};
			FireDisconnect_Callback(state);

            _worker.RequestStop();
        }

		public override void BeginSend<T>(T packetHeader)
		{
			// A null socket passes this check, and the resulting exception inside the try is
			// turned into a disconnect.
			if (_socket != null && !_socket.Connected)
			{
                Disconnect(Description.Exception);
				return;
			}

			try
			{
				// The packet serializes the header into PacketStream, and the whole stream is
				// handed to a single SendAsync.
				Packet<T> packet = new Packet<T>(packetHeader);
				byte[] byteArray = packet.PacketStream;

				SocketAsyncEventArgs e = new SocketAsyncEventArgs();
				e.Completed += new EventHandler<SocketAsyncEventArgs>(OnSend);
				e.SetBuffer(byteArray, 0, byteArray.Length);

				_socket.SendAsync(e);
			}
			catch (Exception e)
			{
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                Disconnect(Description.Exception);
			}
		}
		/// <summary>
		/// Same flow as the header-only overload, with the body serialized after the header.
		/// </summary>
		public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody)
		{
            if (!_socket.Connected)
			{
                Disconnect(Description.Exception);
				return;
			}

			try
			{
				Packet<T1,T2> packet = new Packet<T1,T2>(packetHeader, packetBody);
                byte[] byteArray = packet.PacketStream;

				SocketAsyncEventArgs e = new SocketAsyncEventArgs();
                e.Completed += new EventHandler<SocketAsyncEventArgs>(OnSend);
                e.SetBuffer(byteArray, 0, byteArray.Length);
                
                _socket.SendAsync(e);
			}
			catch (Exception e)
			{
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
				Disconnect(Description.Exception);
			}
		}
		
		/// <summary>
		/// Same again, with extendedData passed to the packet after the header and body.
		/// </summary>
		public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody, byte[] extendedData)
		{
			if (!_socket.Connected)
			{
                Disconnect(Description.Exception);
				return;
			}

			try
			{
				Packet<T1,T2> packet = new Packet<T1,T2>(packetHeader, packetBody, extendedData);
                byte[] byteArray = packet.PacketStream;

                SocketAsyncEventArgs e = new SocketAsyncEventArgs();
				e.Completed += new EventHandler<SocketAsyncEventArgs>(OnSend);
                e.SetBuffer(byteArray, 0, byteArray.Length);
				
				_socket.SendAsync(e);
			}
			catch (Exception e)
			{
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                Disconnect(Description.Exception);
			}
		}

        /// <summary>
        /// Every receive writes from offset 0 of _buf, so each chunk must be copied into _packet
        /// before the next receive is issued; OnConnect and OnReceive both request the full 8192
        /// bytes.
        /// </summary>
        protected override void BeginReceive(int size)
		{
			if (!_socket.Connected) return;

			//<	EndReceiveSearch()의 호출 없이 다시 BeginReceive를 호출하면
			//<	앞선 BeginReceive가 완료되기 전에 BeginReceive가 중복 호출된다 (Soket Exception 발생)
			if (_pendingBeginReceiveSearch)
			{
				// The waiting thread is the one that issued the receive, usually the previous
				// receive completion, so reading stays paused until StartReceiveSearch sets the
				// event.
				_backupWaiter.WaitOne();
			}

			try
            {
                if (size > _buf.Length) size = _buf.Length;

				SocketAsyncEventArgs e = new SocketAsyncEventArgs();
				e.Completed += new EventHandler<SocketAsyncEventArgs>(OnReceive);
                e.SetBuffer(_buf, 0, size);

				// On synchronous completion OnReceive runs on this stack, and it calls
				// BeginReceive again, so repeated synchronous completions nest.
				if (!_socket.ReceiveAsync(e)) OnReceive(_socket, e);
            }
			catch (Exception e)
			{
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                Disconnect(Description.Exception);
			}
		}
			
        /// <summary>
        /// The error is read before the args are disposed. On success the Connect_OK callback fires
        /// first, and only then is the first receive started.
        /// </summary>
        private void OnConnect(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                SocketError error = e.SocketError;
                e.Dispose();

                if (error != SocketError.Success)
                {
                    NiwDebug.WriteLine("[TCPConnection.OnConnect]" + error.ToString());
                    if (_socket != null) _socket.Close();
                    StateObject state = new StateObject();
                    state.EventArgs = new DeviceEventArgs
                    {
                        Seq = 0,
                        ResponseCode = ResponseCode.Connect_Failed,
                        Description = Description.ConnectionNotEstablished
                    };
                    FireConnect_Callback(state);
                }
                else
                {
                    StateObject state = new StateObject();
                    state.EventArgs = new DeviceEventArgs
                    {
                        ResponseCode = ResponseCode.Connect_OK,
                        Description = Description.Default
                    };
                    FireConnect_Callback(state);

                    BeginReceive(_buf.Length);
                }
            }
            catch (SocketException se)
            {
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", se.GetBaseException().StackTrace, se));
                if(_socket != null) _socket.Close();

                // A SocketException is reported only after a three-second pause, and
                // AddressAlreadyInUse is mapped to Description.SocketFull.
                Thread.Sleep(3000);

                StateObject state = new StateObject();
                if (se.SocketErrorCode == SocketError.AddressAlreadyInUse)
                {
                    state.EventArgs = new DeviceEventArgs
                    {
                        Seq = 0,
                        ResponseCode = ResponseCode.Connect_Failed,
                        Description = Description.SocketFull
                    };
                    FireConnect_Callback(state);
                }
                else
                {
                    state.EventArgs = new DeviceEventArgs
                    {
                        Seq = 0,
                        ResponseCode = ResponseCode.Connect_Failed,
                        Description = Description.ConnectionNotEstablished
                    };
                    FireConnect_Callback(state);
                } 
            }
            catch (Exception ex)
            {
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
                if (_socket != null) _socket.Close();
                StateObject state = new StateObject();
                state.EventArgs = new DeviceEventArgs
                {
                    Seq = 0,
                    ResponseCode = ResponseCode.Connect_Failed,
                    Description = Description.ConnectionNotEstablished
                };
                FireConnect_Callback(state);
            }
        }

        private void OnDisconnect(object sender, SocketAsyncEventArgs e)
        {
            e.Dispose();
        }
		/// <summary>
		/// Only disposes the args; the send result is not inspected, so send errors are not
		/// reported here.
		/// </summary>
		private void OnSend(object sender, SocketAsyncEventArgs e)
		{
            e.Dispose();
		}

        /// <summary>
        /// Zero bytes transferred means the peer closed the stream; that branch reports
        /// GracefulShutdown and does not re-arm the receive.
        /// </summary>
        private void OnReceive(object sender, SocketAsyncEventArgs e)
		{
			try
			{
                int bufferSize = e.BytesTransferred;
                e.Dispose();

				if (bufferSize == 0)
				{
					//<	graceful shutdown
                    NiwDebug.WriteLine("[SP.TCPConnection] graceful shutdown");
                    if (_socket != null) _socket.Close();
					StateObject state = new StateObject();
					state.EventArgs = new DeviceEventArgs
					{
						ResponseCode = ResponseCode.Disconnect_OK,
						Description = Description.GracefulShutdown
					};
					FireDisconnect_Callback(state);
				}
				else
				{
		    		// If the last message ended exactly at the end of a chunk, the new chunk
		    		// starts a new packet. Otherwise it is appended: 10 bytes left of a 40-byte
		    		// response plus a 30-byte chunk gives 40 bytes to parse.
		    		if (_packetComplete)
					{
						_packet = new Packet<VNP_HEADER>(_buf, bufferSize);
					}
		    		else
		    		{
						if (_packet == null)
						{
                            _packet = new Packet<VNP_HEADER>(_buf, bufferSize);
						}
                        else
                        {
                            _packet.Append(_buf, bufferSize);
                        }
					}

					// Each handler consumes one message. When bytes remain, it replaces _packet
					// with them and sets _packetRemains, so the next pass reads the following
					// header. A short remainder clears the flag and is kept for the next append.
					do
					{
						VNP_HEADER vnp_header = _packet.PacketHeader;

						if (vnp_header.type == VNP_MESSAGE_TYPE.MT_VNP_CMD_RESPONSE)
						{
							OnResponse();
							//<	do nothing
						}
						else if (vnp_header.type == VNP_MESSAGE_TYPE.MT_VNP_EVT)
						{
							OnEvent();
							//<	do nothing
						}
						else if (vnp_header.type == VNP_MESSAGE_TYPE.MT_VNP_MEDIA_DATA)
						{
							OnMedia();
						}
						else
						{
						    //except ('V','N','P')
							if (_packet.PacketStreamLength < 3)
							{
							    //<	do nothing
							}
							else if (_packet.PacketStream[0] == 'V' && 
							         _packet.PacketStream[1] == 'N' && 
							         _packet.PacketStream[2] == 'P')
							{
							    //<	OnResponse()에서 일부 packet이 날아가서 진입

							    //<	do nothing
							}
							else
							{
							    //<	unknown packet
								NiwDebug.WriteLine("[SP.TCPConnection] Invalid packet");

								// Any other leading bytes are treated as an invalid stream: the
								// partial packet is dropped, the socket is closed, and
								// InvalidPacket is reported.
								_packet = null;
                                if (_socket != null) _socket.Close();

								StateObject state = new StateObject();
								state.EventArgs = new DeviceEventArgs
								{
									ResponseCode = ResponseCode.Disconnect_OK,
									Description = Description.InvalidPacket
								};
								FireDisconnect_Callback(state);
							}
							break;
						}
					} while (_packetRemains);

					// The next receive is issued from inside this completion, after all whole
					// messages have been dispatched.
					BeginReceive(_buf.Length);
				}
			}
			catch (Exception ex)
			{
                NiwDebug.WriteLine(String.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
				// Any failure while parsing or in a response or event callback drops the partial
				// packet and reports Disconnect_OK with Description.Exception.
				_packet = null;
                if (_socket != null) _socket.Close();

				StateObject state = new StateObject();
				state.EventArgs = new DeviceEventArgs
				{
					ResponseCode = ResponseCode.Disconnect_OK,
					Description = Description.Exception
				};
				FireDisconnect_Callback(state);								
			}
		}

		/// <summary>
		/// bodySize is the marshalled header size plus the header's length field. With a 20-byte
		/// header whose length is 12, bodySize is 32. A 50-byte stream fires one response, and the
		/// 18 leftover bytes become the new _packet with _packetRemains set. A 25-byte stream waits
		/// for more data.
		/// </summary>
		private void OnResponse()
		{
			//	packet size보다 작으면 return
			if(_packet.PacketStreamLength < Marshal.SizeOf(typeof(VNP_CMD_HEADER)))
			{
				_packetComplete = false;
				_packetRemains = false;
			}
			else
			{
				VNP_CMD_HEADER vnp_header = (VNP_CMD_HEADER)ObjectByteArrayConverter.ByteArrayToObject(_packet.PacketStream, typeof(VNP_CMD_HEADER));
				int bodySize = (int)(Marshal.SizeOf(typeof(VNP_CMD_HEADER)) + vnp_header.length); 
				
				//	body size보다 작으면 return
				if(_packet.PacketStreamLength < bodySize)
				{
					_packetComplete = false;
					_packetRemains = false;
				}
				else
				{
					//<	packet's perfect fit
					if(_packet.PacketStreamLength == bodySize)
					{
						_packetComplete = true;
						_packetRemains = false;

						StateObject state = new StateObject();
						// The response packet is built from the stream with bodySize as its
						// length, so trailing bytes of the next message are not passed along.
						state.Packet = new Packet<VNP_CMD_HEADER>(_packet.PacketStream, bodySize);
						FireResponse_Callback(state);
					}
					//<	packet includes more than one packet
					else
					{										
						_packetComplete = false;
						_packetRemains = true;

						StateObject state = new StateObject();
						state.Packet = new Packet<VNP_CMD_HEADER>(_packet.PacketStream, bodySize);
						FireResponse_Callback(state);

						//<	create RemainsPacket
						int remainsLength = _packet.PacketStreamLength - bodySize;
                        byte[] remainsArray = new byte[remainsLength];
						Array.Copy(_packet.PacketStream, bodySize, remainsArray, 0, remainsLength);

						_packet = new Packet<VNP_HEADER>(remainsArray, remainsLength);
					}
				}
			}
		}

		/// <summary>
		/// Same framing rules as OnResponse, using VNP_EVT_HEADER, with FireEvent_Callback running
		/// on the receive thread.
		/// </summary>
		private void OnEvent()
		{
			//	packet size보다 작으면 return
			if(_packet.PacketStreamLength < Marshal.SizeOf(typeof(VNP_EVT_HEADER)))
			{
				_packetComplete = false;
				_packetRemains = false;
			}
			else
			{
				VNP_EVT_HEADER vnp_header = (VNP_EVT_HEADER)ObjectByteArrayConverter.ByteArrayToObject(_packet.PacketStream, typeof(VNP_EVT_HEADER));
				int bodySize = (int)(Marshal.SizeOf(typeof(VNP_EVT_HEADER)) + vnp_header.length); 
				
				//	body size보다 작으면 return
				if(_packet.PacketStreamLength < bodySize)
				{
					_packetComplete = false;
					_packetRemains = false;
				}
				else
				{
					//<	packet's perfect fit
					if(_packet.PacketStreamLength == bodySize)
					{
						_packetComplete = true;
						_packetRemains = false;

						StateObject state = new StateObject();
						state.Packet = new Packet<VNP_EVT_HEADER>(_packet.PacketStream, bodySize);
						FireEvent_Callback(state);
					}
					//<	packet includes more than one packet
					else
					{										
						_packetComplete = false;
						_packetRemains = true;

						StateObject state = new StateObject();
						state.Packet = new Packet<VNP_EVT_HEADER>(_packet.PacketStream, bodySize);
						FireEvent_Callback(state);

						//<	create RemainsPacket
						int remainsLength = _packet.PacketStreamLength - bodySize;
                        byte[] remainsArray = new byte[remainsLength];
						Array.Copy(_packet.PacketStream, bodySize, remainsArray, 0, remainsLength);

						_packet = new Packet<VNP_HEADER>(remainsArray, remainsLength);
					}
				}
			}
		}

		/// <summary>
		/// Same framing as OnResponse, using VNP_MEDIA_HEADER, but complete messages are queued for
		/// OnThread instead of firing a callback here.
		/// </summary>
		private void OnMedia()
		{
			//	packet size보다 작으면 return
			if(_packet.PacketStreamLength < Marshal.SizeOf(typeof(VNP_MEDIA_HEADER)))
			{
				_packetComplete = false;
				_packetRemains = false;
			}
			else
			{
				VNP_MEDIA_HEADER vnp_header = (VNP_MEDIA_HEADER)ObjectByteArrayConverter.ByteArrayToObject(_packet.PacketStream, typeof(VNP_MEDIA_HEADER));
				int bodySize = (int)(Marshal.SizeOf(typeof(VNP_MEDIA_HEADER)) + vnp_header.length); 
				
				//	body size보다 작으면 return
				if(_packet.PacketStreamLength < bodySize)
				{
					_packetComplete = false;
					_packetRemains = false;
				}
				else
				{
					//<	packet's perfect fit
					if(_packet.PacketStreamLength == bodySize)
					{
						_packetComplete = true;
						_packetRemains = false;

						StateObject state = new StateObject();
						state.Packet = new Packet<VNP_MEDIA_HEADER>(_packet.PacketStream, bodySize);

                        lock (_thisLock)
                        {
                            if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                            {
                                _stateList.Add(state);      //  Backup 모드에서는 유실되서는 안되는 영상 데이터있다.
                            }
                            else
                            {
                                // Outside backup mode the queue stops at 255 entries, and further
                                // complete media messages are dropped until OnThread drains it.
                                if (_stateList.Count < 255) _stateList.Add(state);
                            }
                        }

                        _waiter.Set();
					}
					//<	packet includes more than one packet
					else
					{										
						_packetComplete = false;
						_packetRemains = true;

						StateObject state = new StateObject();
						state.Packet = new Packet<VNP_MEDIA_HEADER>(_packet.PacketStream, bodySize);

                        lock (_thisLock)
                        {
                            if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP)
                            {
                                _stateList.Add(state);      //  Backup 모드에서는 유실되서는 안되는 영상 데이터있다.
                            }
                            else
                            {
                                if (_stateList.Count < 255) _stateList.Add(state);
                            }
                        }

                        // The signal comes before the remainder is split off, so OnThread may
                        // already be draining while parsing continues.
                        _waiter.Set();

						//<	create RemainsPacket
						int remainsLength = _packet.PacketStreamLength - bodySize;
                        byte[] remainsArray = new byte[remainsLength];
						Array.Copy(_packet.PacketStream, bodySize, remainsArray, 0, remainsLength);

						_packet = new Packet<VNP_HEADER>(remainsArray, remainsLength);
					}
				}
			}
		}

		/// <summary>
		/// Waits up to 1000 ms, then copies and clears the queue under the lock. The callbacks run
		/// outside the lock, so OnMedia can keep queueing meanwhile.
		/// </summary>
		public override void OnThread()
		{						
			//<	wait event
			_waiter.WaitOne(1000);

            if (_stateList.Count > 0)
            {                
                List<StateObject> packetList = new List<StateObject>();
                lock (_thisLock)
                {
                    packetList.AddRange(_stateList);
                    _stateList.Clear();
                }

                if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP && packetList.Count > 250) EndReceiveSearch();

                foreach (StateObject p in packetList)
                {
                    FireMedia_Callback(p);
                }
		    
                if (MediaType == VNP_MREQ_MTYPE.MREQ_BACKUP) StartReceiveSearch();
            }
		}

        /// <summary>
        /// The event is set before the flag is cleared, which releases a BeginReceive already
        /// waiting on _backupWaiter.
        /// </summary>
        public override void StartReceiveSearch()
        {
            _backupWaiter.Set();
            _pendingBeginReceiveSearch = false;
        }

        /// <summary>
        /// Only sets the flag, so it affects the next BeginReceive call, not a receive already in
        /// progress.
        /// </summary>
        public override void EndReceiveSearch()
        {
            _pendingBeginReceiveSearch = true;  //<	외부에서 donw backup socket을 호출한다는 신호를 받으면  
                                                //<	router에서 socket을 활성화하고
        }

		#endregion
	}
}

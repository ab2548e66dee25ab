/*
 * Receives media packets from a UDP multicast group on its own socket, while a wrapped
 * UDPConnection handles connecting and sending and has its callbacks forwarded unchanged.
 * StartMulticast creates and binds the socket and arms an asynchronous receive. Each completed
 * receive parses the packet header, queues media packets in a list guarded by _thisLock, signals
 * _waiter and re-arms the next receive. OnThread waits on that signal, swaps the queue out under
 * the lock and raises the media callback for each packet. JoinMulticastGroup and
 * DropMulticastGroup act on the socket, so StartMulticast must run first. Setup or receive
 * failures close the socket and stop and join the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;

namespace DataMan.Network
{
	internal class MulticastConnection : SocketConnection
	{
		/// <summary>
		/// Wrapped connection that carries control traffic and all sends. It is created in Connect,
		/// so Disconnect and the send methods need Connect to have run first.
		/// </summary>
		private UDPConnection _UDPConnection = null;
		/// <summary>
		/// Queue shared between the receive callback, which adds to it, and OnThread, which drains
		/// it. Both sides touch it only inside _thisLock.
		/// </summary>
		private List<StateObject> _stateList = new List<StateObject>();
		private object _thisLock = new Object();
		Worker _worker = new Worker();
		private System.Threading.Thread _thread = null;
		/// <summary>
		/// Set once per queued media packet. Because it is auto-reset, several Sets before a wait
		/// wake OnThread only once, but that call takes the whole queue anyway.
		/// </summary>
		private AutoResetEvent _waiter = new AutoResetEvent(false);
		/// <summary>
		/// Starts as the bound local endpoint. BeginReceiveFrom and EndReceiveFrom then overwrite
		/// it by ref with each datagram's source.
		/// </summary>
		private EndPoint _sender = null;

		/// <summary>
		/// The worker thread starts here, before any Connect or StartMulticast, and receives this
		/// instance as its argument.
		/// </summary>
		public MulticastConnection()
		{
			_thread = new System.Threading.Thread(new ParameterizedThreadStart(_worker.DoWork));
			_thread.Start(this);
		}

		/// <summary>
		/// Handlers are attached before Connect is called, so callbacks raised during connection
		/// are already forwarded.
		/// </summary>
		public override void Connect(string address, int port)
		{
			_UDPConnection = new UDPConnection();
			_UDPConnection.Connect_Callback += new SocketEventSink(OnConnect);
			_UDPConnection.Disconnect_Callback += new SocketEventSink(OnDisconnect);
			_UDPConnection.Send_Callback += new SocketEventSink(OnSend);
			_UDPConnection.Response_Callback += new SocketEventSink(OnResponse);
			_UDPConnection.Media_Callback += new SocketEventSink(OnMedia);
			_UDPConnection.Connect(address, port);
		}

		/// <summary>
		/// Join blocks until the worker thread ends, so this must not be called from that thread.
		/// </summary>
		public override void Disconnect()
		{
			_UDPConnection.Disconnect();
			if (_socket != null)
				_socket.Close();
			_worker.RequestStop();
			_thread.Join();
		}

		public override void ChangeNetworkEndPoint()
		{
			_UDPConnection.ChangeNetworkEndPoint();
		}

		/// <summary>
		/// ReuseAddress is set before Bind so other sockets can bind the same port. Binding to
		/// IPAddress.Any on multicastPort with a 64 KB receive buffer accepts group traffic on
		/// every interface. On failure the worker is stopped and false is returned, so this
		/// instance can no longer deliver media.
		/// </summary>
		public override bool StartMulticast(int multicastPort)
		{
			try
			{
				_socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 1024 * 64);
				_socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				_sender = new IPEndPoint(IPAddress.Any, multicastPort);
				_socket.Bind(_sender);
				BeginReceive(_buf.Length);
				return true;
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString(), "[MulticastConnection.StartMulticast]");
				if (_socket != null)
					_socket.Close();
				_worker.RequestStop();
				_thread.Join();
				return false;
			}
		}

		public override void JoinMulticastGroup(IPAddress multicastAddress)
		{
			try
			{
				// Membership is requested on any local interface. Failures are only written to the
				// debug log, so the caller gets no error.
				_socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(multicastAddress, IPAddress.Any));
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString(), "[MulticastConnection.JoinMulticastGroup]");
			}
		}

		public override void DropMulticastGroup(IPAddress multicastAddress)
		{
			try
			{
				_socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(multicastAddress));
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString(), "[MulticastConnection.DropMulticastGroup]");
			}
		}

		public override void BeginSend<T>(T packetHeader)
		{
			_UDPConnection.BeginSend<T>(packetHeader);
		}

		public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody)
		{
			_UDPConnection.BeginSend<T1, T2>(packetHeader, packetBody);
		}

		public override void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody, byte[] extendedData)
		{
			_UDPConnection.BeginSend<T1, T2>(packetHeader, packetBody, extendedData);
		}

		protected override void BeginReceive(int size)
		{
			try
			{
				// Clamps the request so one receive never writes past _buf.
				if (size > _buf.Length)
					size = _buf.Length;
				_socket.BeginReceiveFrom(_buf, 0, size, SocketFlags.None, ref _sender, new AsyncCallback(OnReceive), null);
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString(), "[MulticastConnection.BeginReceive]");
				if (_socket != null)
					_socket.Close();
				_worker.RequestStop();
				_thread.Join();
			}
		}

		private void OnReceive(IAsyncResult ar)
		{
			try
			{
				// Every path except an exception arms the next receive, so the socket keeps
				// listening until an error or Disconnect closes it.
				int received = _socket.EndReceiveFrom(ar, ref _sender);
				// A zero-length datagram carries no packet; it is skipped and the receive is
				// re-armed.
				if (received == 0)
				{
					BeginReceive(_buf.Length);
				}
				else
				{
					Packet<Structs.VNP_HEADER> packet1 = new Packet<Structs.VNP_HEADER>(_buf, received);
					Structs.VNP_HEADER packetHeader = packet1.PacketHeader;
					// Only Media packets are queued. Control, Response and MediaControl packets,
					// and any other type, are read and dropped.
					switch (packetHeader.type)
					{
						case (byte)Enumerations.PacketType.Control: break;
						case (byte)Enumerations.PacketType.Response: break;
						case (byte)Enumerations.PacketType.MediaControl: break;
						case (byte)Enumerations.PacketType.Media:
							// The media packet is built from the outer packet's stream, so its
							// header is parsed from the bytes after the VNP_HEADER.
							Packet<Structs.VNP_MEDIA_HEADER> packet2 = new Packet<Structs.VNP_MEDIA_HEADER>(packet1.PacketStream, packet1.PacketStreamLength);
							StateObject state = new StateObject() { Packet = packet2 };
							lock (_thisLock)
							{
								_stateList.Add(state);
							}
							_waiter.Set();
							break;
					}
					BeginReceive(_buf.Length);
				}
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString(), "[MulticastConnection.OnReceive]");
				if (_socket != null)
					_socket.Close();
				_worker.RequestStop();
				_thread.Join();
			}
		}

		private void OnConnect(StateObject state)
		{
			FireConnect_Callback(state);
		}

		private void OnDisconnect(StateObject state)
		{
			FireDisconnect_Callback(state);
		}

		private void OnSend(StateObject state)
		{
			FireSend_Callback(state);
		}

		private void OnResponse(StateObject state)
		{
			FireResponse_Callback(state);
		}

		private void OnMedia(StateObject state)
		{
			FireMedia_Callback(state);
		}

		public override void OnThread()
		{
			// Waits at most one second, so the loop also runs when no packet arrived.
			_waiter.WaitOne(1000, false);
			// Count is read without the lock as a quick check. A packet queued just after it is
			// picked up on a later call.
			if (_stateList.Count > 0)
			{
				// Copying under the lock and raising callbacks outside it keeps the receive
				// callback from waiting on slow media handlers.
				List<StateObject> newList = new List<StateObject>();
				lock (_thisLock)
				{
					newList.AddRange(_stateList);
					_stateList.Clear();
				}
				foreach (StateObject item in newList)
					FireMedia_Callback(item);
			}
		}

		/// <summary>
		/// Same teardown as Disconnect(). The description argument is not used.
		/// </summary>
		public override void Disconnect(Enumerations.Description description)
		{
			_UDPConnection.Disconnect();
			if (_socket != null)
				_socket.Close();
			_worker.RequestStop();
			_thread.Join();
		}
	}
}

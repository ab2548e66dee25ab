/*
 * An abstract base for a device server. Subclasses override Connect and Disconnect and call the
 * On* methods, which pass device events, command responses, and video and audio media on to
 * subscribers. Each call is tagged with ServerID, so one handler can serve several servers. Each
 * event keeps its own private delegate field, and the On* methods read that field directly.
 */
using System;
using System.ComponentModel;
using DataMan.EventArgs;

namespace DataMan
{
	internal abstract class Server
	{
		//==================================================================//
		//  delegates																														//
		//==================================================================//
		public delegate void DeviceEventSink(uint serverID, DeviceEventArgs e);
		/// <summary>
		/// Media handlers return an int, which OnVideo and OnAudio hand back to their caller.
		/// </summary>
		public delegate int MediaEventSink(uint serverID, MediaEventArgs e);

		//==================================================================//
		//  events																															//
		//==================================================================//
		private DeviceEventSink _eventSink;
		/// <summary>
		/// The explicit accessors keep the delegate in a private field, so OnEvent can check it for
		/// null before invoking it.
		/// </summary>
		public event DeviceEventSink Event
		{
			add		{ _eventSink			= (DeviceEventSink)Delegate.Combine(_eventSink      , value); }
			remove	{ _eventSink			= (DeviceEventSink)Delegate.Remove (_eventSink      , value); }
		}

		private DeviceEventSink _responseSink;
		public event DeviceEventSink Response
		{
			add		{ _responseSink			= (DeviceEventSink)Delegate.Combine(_responseSink   , value); }
			remove	{ _responseSink			= (DeviceEventSink)Delegate.Remove (_responseSink   , value); }
		}

		private MediaEventSink _videoSink;
		public event MediaEventSink Video
		{
			add		{ _videoSink			= (MediaEventSink)Delegate.Combine(_videoSink       , value); }
			remove	{ _videoSink			= (MediaEventSink)Delegate.Remove (_videoSink       , value); }
		}

		private MediaEventSink _audioSink;
		public event MediaEventSink Audio
		{
			add		{ _audioSink			= (MediaEventSink)Delegate.Combine(_audioSink       , value); }
			remove	{ _audioSink			= (MediaEventSink)Delegate.Remove (_audioSink       , value); }
		}

		//==================================================================//
		//  properties																													//
		//==================================================================//
		[DefaultValue(0)]
		public uint ServerID { get; private set; }

		public abstract string UserID { get; set; }
		public abstract string Password { get; set; }

		/// <summary>
		/// Starts at 0 and is read-only to outside code; only subclasses can change it.
		/// </summary>
		protected int _allowReconnect = 0;
		public int AllowReconnect { get { return _allowReconnect; } }

		//==================================================================//
		//  constructor / destructor																						//
		//==================================================================//
		public Server() { }

		/// <summary>
		/// ServerID is only set here; the parameterless constructor leaves it at 0.
		/// </summary>
		public Server(uint serverID)
		{
			ServerID = serverID;
		}

		//==================================================================//
		//  public methods																											//
		//==================================================================//
		public virtual void Connect(string address, int controlPort, string userID, string password)
		{
		}

		/// <summary>
		/// Takes a separate media port as well as the control port; the base version does nothing.
		/// </summary>
		public virtual void Connect(string address, int controlPort, int mediaPort, string userID, string password)
		{
		}

		public virtual void Disconnect()
		{
		}

		public virtual void OnEvent(DeviceEventArgs e)
		{
			if(_eventSink != null)
			{
				// Invokes every subscribed handler in turn with this server's ID.
				_eventSink(ServerID, e);
			}
		}

		public virtual void OnResponse(DeviceEventArgs e)
		{
			if(_responseSink != null)
			{
				_responseSink(ServerID, e);
			}
		}

		/// <summary>
		/// With several subscribers, the value from the last one invoked is returned, so handlers
		/// returning 0 and then 5 yield 5; with none, the result is -1.
		/// </summary>
		public virtual int OnVideo(MediaEventArgs e)
		{
			if(_videoSink != null)
			{
				return _videoSink(ServerID, e);
			}
			else
			{
				return -1;
			}
		}

		/// <summary>
		/// Works like OnVideo for audio, returning -1 when nothing is subscribed.
		/// </summary>
		public virtual int OnAudio(MediaEventArgs e)
		{
			if(_audioSink != null)
			{
				return _audioSink(ServerID, e);
			}
			else
			{
				return -1;
			}
		}
	}
}

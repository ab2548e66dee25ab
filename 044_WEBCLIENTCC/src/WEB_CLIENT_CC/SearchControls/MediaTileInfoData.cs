/*
 * Holds one tile's playback state (camera, play state, speed, time, track) and keeps all tiles in
 * one static collection shared across the application.
 */
using System;
using System.Collections.ObjectModel;

using CommonClassLibrary;
using WEB_CLIENT_CC.Structs;

namespace WEB_CLIENT_CC.SearchControls
{
	public class MediaTileInfoData : ObservableBase
	{
		/// <summary>
		/// Static, so every reader sees the same items.
		/// </summary>
		public static ObservableCollection<MediaTileInfoData> MediaTileInfoMetaData =
			new ObservableCollection<MediaTileInfoData>();

		private uint cameraID;
		/// <summary>
		/// These setters only assign the field and raise no change notification.
		/// </summary>
		public uint CameraID
		{
			get { return cameraID; }
			set { cameraID = value; }
		}

		private byte playState;
		public byte PlayState
		{
			get { return playState; }
			set { playState = value; }
		}


		private int playSpeed;
		public int PlaySpeed
		{
			get { return playSpeed; }
			set { playSpeed = value; }
		}


		private DateTime playTime;
		public DateTime PlayTime
		{
			get { return playTime; }
			set { playTime = value; }
		}


		private int trackID;
		public int TrackID
		{
			get { return trackID; }
			set { trackID = value; }
		}
	}
}

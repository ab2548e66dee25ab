/*
 * Holds the display state of one video tile as public fields. Only the status goes through a
 * property, so InfoChange listeners hear about status changes.
 */
using System.Windows.Threading;

namespace SETUP_UI.Common.Main
{
	public class TileInfo
	{
		public delegate void InfoChangeHandler(object sender);
		public event InfoChangeHandler InfoChange;

		//################################################################################################
		// public Variant
		//################################################################################################

		public int _tileID;
		public int _showtileID;             // 실제 display 되고있는 타일번호(Channel Name 표시 목적)
		public int _cameraID;               // display 되고있는 camera number
		public int _activeIndex;
		public int _mediaID;

		TILE_STATUS status;
		public TILE_STATUS _status
		{
			get { return status; }
			// Raises InfoChange only when the new status differs from the current one, so
			// assigning the same value twice notifies once.
			set
			{ 
				if (status != value)
				{
					status = value;
					if (InfoChange != null)
						InfoChange(this);
				}
			}
		}

		public string _name;
		public bool _click;
		public bool _recording;

		public bool _isMute;
		public bool _isAudio;
		public double _volume;

		public int _ptzcap;

		public TileInfo()
		{
			_volume = 0.5;
		}

		/// <summary>
		/// Resets display, audio and PTZ state so the tile can be reused. _tileID, _mediaID and
		/// _click keep their values, and the status assignment fires InfoChange unless the tile was
		/// already EMPTY.
		/// </summary>
		public void Init()
		{
			_showtileID = 0;
			_cameraID = 0;
			_activeIndex = 0;

			_status = TILE_STATUS.EMPTY;

			_name = "";
			_recording = false;

			_isMute = false;
			_isAudio = false;
			_volume = 0.5;

			_ptzcap = 0;
		}
	}
}
